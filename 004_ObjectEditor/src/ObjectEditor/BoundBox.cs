using System.IO;
using System.Drawing;
using CoreLib.Io;
using System.Windows;

namespace ObjectEditor
{
	public sealed class BoundBox
	{
		/// <summary>
		/// Indexed directly by province id, so valid ids run from zero to MaxProvinceNumber minus
		/// one.
		/// </summary>
		public Rectangle this[int id]
		{
			get
			{
				return boundList[id];
			}
		}

		public BoundBox(string path)
		{
			int? maxProvince = MapUtility.Settings.GetMaxProvNumber();
			if (!maxProvince.HasValue)
			{
				MessageBox.Show("Missing MaxProvinceNumber entry in settings.txt. Now exiting!");
				Application.Current.Shutdown();
				return;
			}

			// The table holds four Int32 values per province, left, top, right and bottom, so a
			// file shorter than sixteen bytes per province ends the read early, and the provinces
			// after its end keep empty bounds.
			boundList = new Rectangle[maxProvince.Value];
			using (BinaryStream reader = new BinaryStream(new FileStream(path, FileMode.Open, FileAccess.Read)))
			{
				for (int i = 0; i < maxProvince && reader.Position + 16 <= reader.Length; i++)
				{
					var x = reader.ReadInt32();
					var y = reader.ReadInt32();
					var right = reader.ReadInt32();
					var bottom = reader.ReadInt32();
					boundList[i] = Rectangle.FromLTRB(x, y, right, bottom);
				}
			}
		}

		Rectangle[] boundList;
	}
}
