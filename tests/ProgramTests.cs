/*
 * Run the program's private RunMeasurement by reflection on a simulated session and check its
 * printed output. The header must match, and the 21 rows from 1 to 3 GHz must match the
 * resonator's reflection, 1 − S21.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BELVEVEX.Instruments;
using Xunit;

namespace BELVEVEX.Instruments.Tests
{
	public class ProgramTests
	{
		[Fact]
		public void RunMeasurementPrintsTheSweepOfS11()
		{
			// The analyzer that Main opens, handed to the program's own RunMeasurement.
			var na = new NetworkAnalyzer("PXI1Slot2", false, true, "Visible=true, Simulate=true");
			var run = Type.GetType("TestIvi.net.Program, TestIvi.net", true)
				.GetMethod("RunMeasurement", BindingFlags.NonPublic | BindingFlags.Static);
			var output = new StringWriter();
			var console = Console.Out;
			// Console output is captured, and the finally block restores it and closes the session
			// even if the call throws.
			Console.SetOut(output);
			int status;
			try { status = (int)run.Invoke(null, new object[] { na }); }
			finally { Console.SetOut(console); na.Close(); }

			Assert.Equal(0, status);
			// Splitting on '\n' and trimming each line also drops any '\r'.
			var lines = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()).ToList();
			Assert.Equal(new[] { "LogicalName: PXI1Slot2", "Serial: SIM-0102", "Number of Ports: 4", "Frequency Start: 1000000000",
				"Frequency Stop: 3000000000", "Points: 21" }, lines.Take(6));
			// The rows start after the "Frequencies:" line, each holding the frequency, real part
			// and imaginary part.
			var rows = lines.Skip(lines.FindIndex(l => l.StartsWith("Frequencies:")) + 1).ToList();
			Assert.Equal(21, rows.Count);
			for (int i = 0; i < 21; i++)
			{
				var cells = rows[i].Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(double.Parse).ToArray();
				var expected = Analyzer.Resonator(1e9 + i * 1e8, true);
				Assert.Equal(1e9 + i * 1e8, cells[0], 3);
				Assert.Equal(expected.Re, cells[1], 9);
				Assert.Equal(expected.Im, cells[2], 9);
			}
		}
	}
}
