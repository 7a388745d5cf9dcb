// Stand-in for the IVI Foundation's Ivi.Driver assembly (not served by any registry here):
// only the member that BELVEVEX.Instruments calls.
using System;

namespace Ivi.Driver
{
	/// <summary>
	/// An instrument I/O failure, such as a session that could not be opened.
	/// </summary>
	public class IOException : Exception
	{
		public IOException(string message) : base(message)
		{ }
	}
}
