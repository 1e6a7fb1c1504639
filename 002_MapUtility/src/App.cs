using System;
using System.Windows;
using CoreLib;

namespace MapUtility {
    /// <summary>
    /// Starts MapViewer: opens the log, points Global at the game's map folder and runs the Display window.
    /// </summary>
    public static class App {
        [STAThread]
        public static void Main() {
            Log.Load();
            Global.RootPath = Settings.GamePath + "/map";
            new Application().Run(new Display());
            Log.Save();
        }
    }
}
