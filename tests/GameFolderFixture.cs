using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace MapTools.Tests
{
	/// <summary>
	/// A working folder with the stand-in game folder, made once; the map classes read their
	/// settings.txt from it, so every test that runs the map code in this process shares it.
	/// </summary>
	public sealed class GameFolderFixture
	{
		public string WorkingFolder { get; private set; }
		public string MapFolder { get { return Path.Combine(WorkingFolder, "game", "map"); } }

		public GameFolderFixture()
		{
			WorkingFolder = NewFolder();
			Directory.SetCurrentDirectory(WorkingFolder);
			GameFolder.Program.Main(new[] { "game" });
		}

		public static string NewFolder()
		{
			var folder = Path.Combine(Path.GetTempPath(), "maptools-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}

		/// <summary>
		/// Runs one of the built programs under Mono in the given folder and returns what it printed.
		/// </summary>
		public static string Run(string folder, string program, params string[] args)
		{
			var info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, program) + "\" " + string.Join(" ", args))
			{
				WorkingDirectory = folder,
				UseShellExecute = false,
				RedirectStandardOutput = true,
				RedirectStandardInput = true,
			};
			using (var process = Process.Start(info))
			{
				process.StandardInput.Close();
				var output = process.StandardOutput.ReadToEndAsync();
				Assert.True(process.WaitForExit(120000), program + " did not finish");
				return output.Result;
			}
		}
	}

	[CollectionDefinition("Game folder")]
	public sealed class GameFolderCollection : ICollectionFixture<GameFolderFixture>
	{
	}
}
