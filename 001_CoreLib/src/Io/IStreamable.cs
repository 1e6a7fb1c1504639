using System;

namespace CoreLib.Io
{
	/// <summary>
	/// Data that can write itself to a stream.
	/// </summary>
	[CLSCompliant(false)]
	public interface IStreamable
	{
		void Write(IStreamWriter stream);
	}
}
