/*
 * Common base of IStreamReader and IStreamWriter: a settable position, a read-only length,
 * explicit closing and disposal.
 */
using System;

namespace CoreLib.Io
{
	public interface IStreamOperations : IDisposable
	{
		int Position { get; set; }

		int Length { get; }

		void Close();
	}
}
