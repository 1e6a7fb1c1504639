using System;
using System.Collections.Generic;
using System.Threading;

namespace CoreLib
{
    /// <summary>
    /// Runs queued tasks on a fixed set of worker threads, one per processor. Add only queues;
    /// StartWork starts the workers and FinishAll waits until every task has run. A task that
    /// throws is logged and the others go on.
    /// </summary>
    public sealed class TaskQueue
    {
        private readonly Queue<Task> tasks = new Queue<Task>();
        private readonly List<Thread> workers = new List<Thread>();

        public void Add(Task task)
        {
            lock (tasks) tasks.Enqueue(task);
        }

        public void StartWork()
        {
            for (int i = 0; i < Environment.ProcessorCount; i++)
            {
                var worker = new Thread(Work) { IsBackground = true };
                workers.Add(worker);
                worker.Start();
            }
        }

        public void FinishAll()
        {
            foreach (var worker in workers)
                worker.Join();
            workers.Clear();
        }

        private void Work()
        {
            while (true)
            {
                Task task;
                lock (tasks)
                {
                    if (tasks.Count == 0)
                        return;
                    task = tasks.Dequeue();
                }
                try
                {
                    task.TaskOverride();
                }
                catch (Exception ex)
                {
                    Log.WriteLine("Task failed: " + task.Description);
                    Log.WriteException(ex);
                }
            }
        }
    }
}
