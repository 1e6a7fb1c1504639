namespace CoreLib
{
    /// <summary>
    /// A typed <see cref="System.ICloneable"/>.
    /// </summary>
    public interface ICloneable<T> : System.ICloneable
    {
        new T Clone();
    }
}
