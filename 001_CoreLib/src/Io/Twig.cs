/*
 * A keyed list of strings saved as one tab-indented line, e.g. key "a" with values x and y at
 * depth 1 gives "\ta = { x y }" and CRLF.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CoreLib.Io
{
	public class Twig : TreePart
	{
		public List<string> values = new List<string>();

		public Twig(string Key, int Depth)
			: base(Key, Depth)
		{
		}

		public override void GetSaveString(ref StringBuilder source)
		{
			for (int i = 0; i < Depth; ++i)
			{
				source.Append("\t");
			}

			source.Append(Key);
			source.Append(" = { ");
			foreach (string value in values)
			{
				source.Append(value + " ");
			}
			source.Append("}\r\n");
		}
	}
}
