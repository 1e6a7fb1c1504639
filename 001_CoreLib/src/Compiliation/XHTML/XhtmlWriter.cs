/*
 * Serializes a document by letting each top-level child append itself to one shared builder, and
 * can save the result as text at a file path.
 */
using System.Text;
using CoreLib.Io;

namespace CoreLib.Compiliation.XHTML
{
    public static class XhtmlWriter
    {
        public static void Save(XhtmlDocument document, string filePath)
        {
            File.WriteAllText(filePath, Write(document));
        }

        public static string Write(XhtmlDocument document)
        {
            StringBuilder sb = new StringBuilder();
            
            document.Children.ForEach(child => child.Write(sb, 0));

            return sb.ToString();
        }
    }
}
