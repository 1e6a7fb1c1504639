/*
 * Wraps one semicolon-separated province line and exposes one ViewableInstance per configured
 * ViewableObject, with X, Y and an optional Index read from that object's columns. The raw field
 * array is kept so GetSaveString can write edited values back into their columns and leave every
 * other field as it was.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ObjectEditor
{
    public class ProvinceEntry : ObservableCollection<ViewableInstance>
    {
        private string[] values;
        
        public int ID { get; private set; }
        public string Name { get; private set; }

        public ProvinceEntry(string line, Dictionary<string,string> provNames)
        {
            values = line.Split(';');

            ID = int.Parse(values[0]);

            foreach (var obj in ViewableObjects.Instance)
            {
                var instance = new ViewableInstance(obj);
                Add(instance);

                int val;
                // A field that does not parse leaves val at 0, so blank or bad coordinates load as
                // 0 instead of throwing; a column beyond the line's fields still throws.
                int.TryParse(values[obj.XColumn], out val);
                instance.X = val;

                int.TryParse(values[obj.YColumn], out val);
                instance.Y = val;

                // provNames maps the raw name field to a display name, and unknown keys keep the
                // raw text. Name is set inside the object loop, so it stays null if no objects are
                // configured.
                if (!provNames.ContainsKey(values[ViewableObjects.Instance.ProvinceNameColumn]))
                {
                    Name = values[ViewableObjects.Instance.ProvinceNameColumn];
                }
                else
                {
                    Name = provNames[values[ViewableObjects.Instance.ProvinceNameColumn]];
                }

                if (obj.IndexColumn != null)
                {
                    int.TryParse(values[obj.IndexColumn.Value], out val);
                    instance.Index = val;
                }
            }
        }

        /// <summary>
        /// Overwrites the stored fields in place before joining, so edits persist in this entry
        /// between calls.
        /// </summary>
        public string GetSaveString()
        {
            foreach (var instance in this)
            {
                values[instance.Source.XColumn] = instance.X.ToString();
                values[instance.Source.YColumn] = instance.Y.ToString();
                if (instance.Source.IndexColumn != null)
                {
                    values[instance.Source.IndexColumn.Value] = instance.Index.ToString();
                }
            }
            return string.Join(";", values);

        }
    }
}
