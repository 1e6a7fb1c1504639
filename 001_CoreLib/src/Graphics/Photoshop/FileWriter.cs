using CoreLib.Io;
using CoreLib;

namespace CoreLib.Graphics.Photoshop
{
    /// <summary>
    /// Represents the psd file format that can be exported.
    /// </summary>
    public sealed class FileWriter : PsdFile
    {
    }
}
