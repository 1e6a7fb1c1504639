using System.Text;

namespace CoreLib.Compiliation.Dorrarix
{
    /// <summary>
    /// A named part of a Dorrarix tree: a branch, twig or leaf.
    /// </summary>
    public abstract class TreePart
    {
        public string Key { get; private set; }

        protected TreePart(string key)
        {
            Key = key;
        }

        public abstract void GetSaveString(ref StringBuilder source, int depth);

        public abstract void GetDebugString(ref StringBuilder source, int depth);
    }
}
