/*
 * These are event arguments for a profile change: the change type, section, entry and value. All
 * four are set once through private setters in the constructor. ProfileChangingArgs adds a Cancel
 * flag that a handler can set and the code raising the event can read afterwards.
 */
using System;

namespace CoreLib.Io
{
    public class ProfileChangedArgs : EventArgs
    {
        /// <summary>
        /// The values are stored exactly as given, and null is accepted for every argument.
        /// </summary>
        public ProfileChangedArgs(ProfileChangeType changeType, string section, string entry, Object value)
        {
            ChangeType = changeType;
            Section = section;
            Entry = entry;
            Value = value;
        }

        #region Properties
        ProfileChangeType changeType;
        public ProfileChangeType ChangeType
        {
            get { return changeType; }
            private set { changeType = value; }
        }

        string section;
        public string Section
        {
            get { return section; }
            private set { section = value; }
        }

        string entry;
        public string Entry
        {
            get { return entry; }
            private set { entry = value; }
        }

        /// <summary>
        /// The value is typed as Object, so it can hold a value of any type, boxed if it is a value
        /// type.
        /// </summary>
        Object value;
        public Object Value
        {
            get { return value; }
            private set { this.value = value; }
        }
        #endregion
    }
    public sealed class ProfileChangingArgs : ProfileChangedArgs
    {
        public ProfileChangingArgs(ProfileChangeType changeType, string section, string entry, Object value)
            : base(changeType, section, entry, value)
        {
        }
        /// <summary>
        /// Cancel starts as false.
        /// </summary>
        bool cancel;
        /// <summary>
        /// Cancel is the only member with a public setter, so it is the one value a handler can
        /// change.
        /// </summary>
        public bool Cancel
        {
            get { return cancel; }
            set { cancel = value; }
        }
    }
}
