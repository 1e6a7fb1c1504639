namespace CoreLib
{
    /// <summary>
    /// A piece of work that a <see cref="TaskQueue"/> runs.
    /// </summary>
    public abstract class Task
    {
        protected Task(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }

        public virtual string Description
        {
            get { return Id; }
        }

        public abstract void TaskOverride();
    }
}
