using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ObjectEditor
{
	/// <summary>
	/// The game's province.csv: each line that starts with a province id becomes a ProvinceEntry;
	/// Save writes those lines back from their entries and every other line as it was read.
	/// </summary>
	public sealed class ProvinceTable
	{
		private readonly string path;
		private readonly string[] lines;
		private readonly Dictionary<int, ProvinceEntry> entriesByLine = new Dictionary<int, ProvinceEntry>();

		public ProvinceTable(string path)
		{
			this.path = path;
			lines = System.IO.File.ReadAllLines(path, Encoding.Default);
			for (int i = 0; i < lines.Length; i++)
			{
				int id;
				if (int.TryParse(lines[i].Split(';')[0], out id))
				{
					entriesByLine[i] = new ProvinceEntry(lines[i], new Dictionary<string, string>());
				}
			}
		}

		public ProvinceEntry FindByID(int id)
		{
			return entriesByLine.Values.FirstOrDefault(entry => entry.ID == id);
		}

		public void Save()
		{
			foreach (var entry in entriesByLine)
			{
				lines[entry.Key] = entry.Value.GetSaveString();
			}
			System.IO.File.WriteAllLines(path, lines, Encoding.Default);
		}
	}
}
