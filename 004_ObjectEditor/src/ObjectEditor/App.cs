using System;
using System.Windows;
using CoreLib;
using MapUtility;

namespace ObjectEditor
{
	/// <summary>
	/// Starts ObjectEditor: opens the log, points Global at the game's map folder and runs
	/// Window1.
	/// </summary>
	public static class App
	{
		[STAThread]
		public static void Main()
		{
			Log.Load();
			Global.RootPath = Settings.GamePath + "/map";
			new Application().Run(new Window1());
			Log.Save();
		}
	}
}
