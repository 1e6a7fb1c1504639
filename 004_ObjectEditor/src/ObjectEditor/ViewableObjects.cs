/*
 * Builds one shared collection of viewable objects from objects.txt on first access. The file text
 * goes to DorrarixReader, the ProvinceNameColumn leaf is parsed as an integer, and each "object"
 * branch becomes one ViewableObject, added in the order the reader returns them.
 */
using System;
using System.Linq;

namespace ObjectEditor
{
    public sealed class ViewableObjects : System.Collections.ObjectModel.ObservableCollection<ViewableObject>
    {
        #region Variables
        private const string ObjectsPath = "objects.txt";

        private static ViewableObjects instance;

        private int provinceNameColumn;
        #endregion
        #region Properties
        public int ProvinceNameColumn
        {
            get { return provinceNameColumn; }

            private set { provinceNameColumn = value; }
        }
        #endregion
        //---------------------Constructor----------------------
        #region Singleton
        private ViewableObjects()
        {
            if (!System.IO.File.Exists(ObjectsPath))
            {
                // The process is killed after the message, so no partial collection is ever built.
                System.Windows.MessageBox.Show($"Missing {ObjectsPath}! Will now exit");
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }

            var reader = new CoreLib.Compiliation.Dorrarix.DorrarixReader(System.IO.File.ReadAllText(ObjectsPath));
            var values = reader.GetBranches("object").ToArray();

            // Int32.Parse throws on text that is not an integer, so construction fails and
            // Instance stays null.
            this.ProvinceNameColumn = System.Int32.Parse(reader.GetLeafValue("ProvinceNameColumn"));
            
            for(int i = 0; i < values.Length; i++)
            {
                this.Add(new ViewableObject(values[i]));
            }
        }

        public static ViewableObjects Instance 
        {
            get
            {
                // The first read builds and caches the collection; later reads return that same
                // instance.
                if (instance == null) instance = new ViewableObjects();
                return instance;
            }    
        }
        #endregion
    }
}
