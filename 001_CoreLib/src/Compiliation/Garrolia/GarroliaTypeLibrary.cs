/*
 * Declares an empty internal class; it holds no members or behavior.
 */
namespace CoreLib.Compiliation.Garrolia
{
    internal class GarroliaTypeLibrary
    {
    }
}
