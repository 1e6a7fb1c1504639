/*
 * Loads a key/value table for one language from a file whose name is a fixed relative path with
 * the extension appended. The file starts with an entry count, used as the dictionary's initial
 * capacity, and then alternates key and value strings until a read returns null.
 */
using System;
using System.Collections.Generic;
using CoreLib.Io;

namespace CoreLib.Localization
{
    public class CompiledLanguageFile
    {
        const string BasePath = "localization\\compiled.";

        private Dictionary<string, string> defs;
        private string FilePath;
        public CompiledLanguageFile(string LanguageExtension)
        {
            FilePath = BasePath + LanguageExtension;
            if (!File.Exists(FilePath))
            {
                throw new Exception("file not found: " + FilePath);
            }

            StringReader reader = new StringReader(FilePath);
            defs = new Dictionary<string, string>(int.Parse(reader.ReadNextString()));
            bool first = true;
            string key = null;
            for (; ; )
            {
                if (first)
                {
                    key = reader.ReadNextString();
                    if (key == null)
                    {
                        break;
                    }
                }
                else
                {
                    string value = reader.ReadNextString();
                    if (value == null)
                    {
                        break;
                    }
                    // Add throws on a repeated key, and a final key with no value after it is
                    // dropped.
                    defs.Add(key, value);
                }

                first = !first;
            }
        }
    }
}
