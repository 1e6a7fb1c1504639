/*
 * Shows one output panel per thread in a WPF window that runs on its own thread with its own
 * Application. The first read of Instance starts that thread and builds the window there; the
 * static members all go through Instance, so any of them can trigger the start. Calls to add or
 * remove a console or to set the inner orientation from other threads are passed to the window's
 * dispatcher with Invoke, so the console list and the stack's children change only on the window's
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.ComponentModel;
using ThreadConsole = CoreLib.Threading.ThreadOutput;

namespace CoreLib.Threading
{
    public partial class MultiThreadConsole : Window, INotifyPropertyChanged
    {
        Orientation stackOrientation;
        Orientation innerStackOrientation;
        /// <summary>
        /// instance and app are assigned on the window thread and read by other threads through
        /// Instance and Shutdown.
        /// </summary>
        static MultiThreadConsole instance;
        List<ThreadConsole> consoles = new List<ThreadConsole>();
        static Application app;

        /// <summary>
        /// Only Instance creates the window. The first console is added to the list but not to the
        /// stack's children, so it receives orientation changes while not placed in the stack.
        /// </summary>
        private MultiThreadConsole()
        {
            this.InitializeComponent();

            consoles.Add(new ThreadConsole());
        }

        /// <summary>
        /// Sizes the window to the stack's RenderSize, which comes from the stack's last arrange
        /// pass.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            stack.Measure(availableSize);
            return stack.RenderSize;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public Orientation StackOrientation
        {
            get
            {
                return stackOrientation;
            }

            // Raises PropertyChanged on every set, including one with an unchanged value.
            set
            {
                stackOrientation = value;
                NotifyPropertyChanged("StackOrientation");
            }
        }

        public Orientation InnerStackOrientation
        {
            get
            {
                return innerStackOrientation;
            }

            set
            {
                // The consoles belong to the window's thread, so another thread's change is
                // made there.
                if (!Dispatcher.CheckAccess())
                {
                    Dispatcher.Invoke(() => InnerStackOrientation = value);
                    return;
                }
                // Consoles are updated only on a real change, but the notification is raised
                // either way.
                if (innerStackOrientation != value)
                    consoles.ForEach(console => console.Orientation = value);
                innerStackOrientation = value;
                NotifyPropertyChanged("InnerStackOrientation");
            }
        }

        public ThreadConsole AddThreadConsole()
        {
            // Thread.CurrentThread is read here, before any Invoke, so the console tracks the
            // caller and not the window's thread.
            return AddThreadConsole(Thread.CurrentThread);
        }
        /// <summary>
        /// Returns null, not the existing console, when this thread already has one, so callers
        /// must handle null on a repeated call. A call from another thread is made on the
        /// window's thread, one at a time.
        /// </summary>
        public ThreadConsole AddThreadConsole(Thread thread)
        {
            if (!Dispatcher.CheckAccess())
                return Dispatcher.Invoke(() => AddThreadConsole(thread));
            ThreadConsole thread_console;
            if (consoles.Find(item => item.TrackingThread == thread) != null)
                return null;
            thread_console = new ThreadConsole();
            thread_console.TrackingThread = thread;
            consoles.Add(thread_console);
            // The console goes into both the tracking list and the visible stack, and the two are
            // removed together below.
            stack.Children.Add(thread_console);
            return thread_console;
        }

        public void RemoveThreadConsole()
        {
            RemoveThreadConsole(Thread.CurrentThread);
        }

        /// <summary>
        /// If the thread has no console, Find yields null and both Remove calls do nothing. A call
        /// from another thread is made on the window's thread.
        /// </summary>
        public void RemoveThreadConsole(Thread thread)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => RemoveThreadConsole(thread));
                return;
            }
            ThreadConsole console = consoles.Find(output => output.TrackingThread == thread);
            consoles.Remove(console);
            stack.Children.Remove(console);
        }


        /// <summary>
        /// Does nothing; Open calls it only so that Instance is read.
        /// </summary>
        private void Nothing() { }

        /// <summary>
        /// locker makes the one-time start run once even when several threads read Instance
        /// together.
        /// </summary>
        static object locker = new object();
        static bool loaded = false;

        public static MultiThreadConsole Instance
        {
            get
            {
                lock (locker)
                {
                    if (!loaded)
                    {
                        // loaded is set before the thread starts, so later readers get the
                        // existing instance and never start a second window.
                        loaded = true;


                        Thread thread = new Thread(() =>
                        {
                            app = new Application();

                            instance = new MultiThreadConsole();
                            app.Run(instance);
                        });

                        // WPF needs a single-threaded apartment for its UI thread.
                        thread.SetApartmentState(ApartmentState.STA);
                        thread.Start();
                        // Join returns only when the thread ends or after 5000 ms, and the thread
                        // ends only when the application stops, so the first read usually waits
                        // the full 5 seconds while holding the lock; instance is still null if the
                        // window isn't built by then.
                        thread.Join(5000);
                    }
                    return instance;
                }
            }
        }

        public static Orientation Orientation
        {
            get
            {
                return Instance.StackOrientation;
            }
            set
            {
                Instance.StackOrientation = value;
            }
        }

        public static Orientation InnerOrientation
        {
            get
            {
                return Instance.InnerStackOrientation;
            }
            set
            {
                Instance.InnerStackOrientation = value;
            }
        }
        public static ThreadConsole GetConsole()
        {
            return Instance.AddThreadConsole();
        }
        public static ThreadConsole AddConsole(Thread thread)
        {
            return Instance.AddThreadConsole(thread);
        }
        public static void CloseConsole()
        {
            Instance.RemoveThreadConsole();
        }
        public static void RemoveConsole(Thread thread)
        {
            Instance.RemoveThreadConsole(thread);
        }
        /// <summary>
        /// Starts the window without adding a console.
        /// </summary>
        public static void Open()
        {
            Instance.Nothing();
        }
        public static void Shutdown()
        {
            // Throws if Instance was never touched, because app is only assigned on the UI thread.
            // The application belongs to that thread, so the shutdown is made there.
            app.Dispatcher.Invoke(() => app.Shutdown());
        }

    }
}
