/*
 * Joins the stream reading and writing interfaces into one type.
 */
using System;

namespace CoreLib.Io
{
	[CLSCompliant(false)]
	public interface IStreamReaderWriter : IStreamReader, IStreamWriter
	{
	}
}
