using System;
using System.IO;
using BELVEVEX.Instruments;
using Xunit;

namespace BELVEVEX.Instruments.Tests
{
	/// <summary>
	/// Opens the simulated analyzer as the program does and checks statuses with their text.
	/// </summary>
	internal static class Analyzer
	{
		public static NetworkAnalyzer Open() => new NetworkAnalyzer("PXI1Slot2", false, true, "Simulate=true");

		/// <summary>S21 on the trace over 1 to 3 GHz: the resonator peaks at 2 GHz with 20 log 0.9 dB.</summary>
		public static NetworkAnalyzer OpenS21(string trace, int points)
		{
			var na = Open();
			na.Ok(na.ConfigureSweep("Channel1", points, Constants.SweepTypeLinFrequency));
			na.Ok(na.ConfigureFrequencyStartStop("Channel1", 1e9, 3e9));
			na.Ok(na.MeasurementSetParameter(trace, Constants.MeasurementTypeSParam, 2, 1));
			return na;
		}

		public static void Ok(this NetworkAnalyzer na, int status)
		{
			if (status == 0) return;
			na.ErrorMessage(status, out string text);
			Assert.Fail($"status {status}: {text}");
		}

		public static string Fails(this NetworkAnalyzer na, int status)
		{
			Assert.NotEqual(0, status);
			na.ErrorMessage(status, out string text);
			return text;
		}

		public static string TempFile(string extension) =>
			Path.Combine(Path.GetTempPath(), "ellevik-" + Guid.NewGuid().ToString("N") + extension);

		/// <summary>The simulated resonator between two ports, and the reflection 1 - S21.</summary>
		public static (double Re, double Im) Resonator(double f, bool reflection)
		{
			var s21 = 0.9 / new System.Numerics.Complex(1, 10 * (f / 2e9 - 2e9 / f));
			var s = reflection ? 1 - s21 : s21;
			return (s.Real, s.Imaginary);
		}
	}
}
