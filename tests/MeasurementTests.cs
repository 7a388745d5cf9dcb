/*
 * Check measurement setup and data retrieval on the S21 trace Channel1:Measurement2: parameter
 * checks, scaling, formatted and complex data, memory traces, calculated functions and trace hold.
 * Formatted sets the display format and fetches in one step. Each call to it therefore also leaves
 * that format on the trace for the calls that follow.
 */
using System;
using System.Linq;
using BELVEVEX.Instruments;
using Xunit;

namespace BELVEVEX.Instruments.Tests
{
	public class MeasurementTests
	{
		private const string Trace = "Channel1:Measurement2";

		private static (double[] First, double[] Second) Formatted(NetworkAnalyzer na, int format, int points)
		{
			var first = new double[points];
			var second = new double[points];
			na.Ok(na.SetAttributeViInt32(Trace, Attributes.MeasurementFormat, format));
			na.Ok(na.MeasurementFetchFormatted(Trace, first, out int count, second, out _));
			Assert.Equal(points, count);
			return (first, second);
		}

		[Fact]
		public void MeasurementParameterAndScale()
		{
			using var na = Analyzer.OpenS21(Trace, 201);
			na.Ok(na.MeasurementGetParameter(Trace, out int type, out int receiver, out int source));
			Assert.Equal((Constants.MeasurementTypeSParam, 2, 1), (type, receiver, source));
			// Receiver 5 and source 0 both fall outside ports 1..4.
			Assert.Contains("must be 1..4", na.Fails(na.MeasurementSetParameter(Trace, Constants.MeasurementTypeSParam, 5, 1)));
			Assert.Contains("must be 1..4", na.Fails(na.MeasurementSetParameter(Trace, Constants.MeasurementTypeSParam, 1, 0)));

			na.Ok(na.MeasurementAutoScale(Trace));
			na.Ok(na.GetAttributeViReal64(Trace, Attributes.MeasurementScaleDiv, out double scale));
			na.Ok(na.GetAttributeViReal64(Trace, Attributes.MeasurementRefValue, out double reference));
			var trace = Formatted(na, Constants.MeasurementFormatLogMag, 201).First;
			// Every point must fit within the ten divisions around the reference, and the full
			// scale must be less than 1.2 times the trace's peak-to-peak.
			Assert.All(trace, v => Assert.InRange(v, reference - 5 * scale, reference + 5 * scale));
			Assert.True(10 * scale < 1.2 * (trace.Max() - trace.Min()));

			na.Ok(na.SetAttributeViReal64(Trace, Attributes.MeasurementScaleDiv, 1));
			// With the scale fixed at 1, only the reference moves, to the midpoint of the trace's
			// minimum and maximum.
			na.Ok(na.MeasurementAutoRefValue(Trace));
			na.Ok(na.GetAttributeViReal64(Trace, Attributes.MeasurementRefValue, out reference));
			Assert.Equal((trace.Max() + trace.Min()) / 2, reference, 9);
			na.Ok(na.ClearAverage(Trace));
		}

		[Fact]
		public void FormatsFollowTheComplexData()
		{
			using var na = Analyzer.OpenS21(Trace, 5);
			var x = new double[5];
			var re = new double[5];
			var im = new double[5];
			na.Ok(na.MeasurementFetchX("Channel1", x, out _));
			na.Ok(na.MeasurementFetchComplex(Trace, re, out _, im, out _));
			for (int i = 0; i < 5; i++)
			{
				Assert.Equal(Analyzer.Resonator(x[i], false).Re, re[i], 12);
				Assert.Equal(Analyzer.Resonator(x[i], false).Im, im[i], 12);
			}

			var logMag = Formatted(na, Constants.MeasurementFormatLogMag, 5);
			var polar = Formatted(na, Constants.MeasurementFormatPolarLin, 5);
			var smith = Formatted(na, Constants.MeasurementFormatSmithComplex, 5);
			var admittance = Formatted(na, Constants.MeasurementFormatSmithAdmittance, 5);
			for (int i = 0; i < 5; i++)
			{
				var s = new System.Numerics.Complex(re[i], im[i]);
				// The Smith values are expected as the impedance 50(1+s)/(1−s). The admittance
				// form's second value is expected as the imaginary part of 1/z.
				var z = 50 * (1 + s) / (1 - s);
				Assert.Equal(20 * Math.Log10(s.Magnitude), logMag.First[i], 9);
				Assert.Equal(0, logMag.Second[i]);
				Assert.Equal(s.Magnitude, polar.First[i], 12);
				Assert.Equal(s.Phase * 180 / Math.PI, polar.Second[i], 9);
				Assert.Equal(z.Real, smith.First[i], 9);
				Assert.Equal(z.Imaginary, smith.Second[i], 9);
				Assert.Equal((1 / z).Imaginary, admittance.Second[i], 12);
			}
			var delay = Formatted(na, Constants.MeasurementFormatGroupDelay, 5).First;
			// The middle of five points from 1 to 3 GHz is 2 GHz, where the resonator's group
			// delay is largest.
			Assert.True(delay[2] > delay[0] && delay[2] > delay[4]);
		}

		[Fact]
		public void MemoryFunctionsAndHold()
		{
			using var na = Analyzer.OpenS21(Trace, 201);
			var re = new double[201];
			var im = new double[201];
			Assert.Contains("No memory data", na.Fails(na.MeasurementFetchMemoryFormatted(Trace, re, out _, im, out _)));
			na.Ok(na.MeasurementDataToMemory(Trace));
			// The memory stays as stored after the sweep moves. Index 100 is still the 2 GHz
			// point, 0.9+0j.
			na.Ok(na.ConfigureFrequencyStartStop("Channel1", 5e9, 6e9));
			na.Ok(na.MeasurementFetchMemoryComplex(Trace, re, out int count, im, out _));
			Assert.Equal((201, 0.9, 0.0), (count, Math.Round(re[100], 12), Math.Round(im[100], 12)));
			na.Ok(na.MeasurementFetchMemoryFormatted(Trace, re, out _, im, out _));
			Assert.Equal(20 * Math.Log10(0.9), re[100], 9);

			na.Ok(na.ConfigureFrequencyStartStop("Channel1", 1e9, 3e9));
			var response = new double[4];
			var stimulus = new double[4];
			na.Ok(na.SetAttributeViInt32(Trace, Attributes.FunctionType, Constants.FunctionMaximum));
			na.Ok(na.FunctionExecute(Trace));
			na.Ok(na.GetCalculatedFunctionData(Trace, response, stimulus, out count));
			Assert.Equal((1, 20 * Math.Log10(0.9), 2e9), (count, response[0], stimulus[0]));
			na.Ok(na.SetAttributeViInt32(Trace, Attributes.FunctionType, Constants.FunctionAllTarget));
			na.Ok(na.SetAttributeViReal64(Trace, Attributes.FunctionTargetLevel, -10));
			// With the domain ending at 2 GHz, only the lower −10 dB crossing is found, between
			// 1.7 and 2 GHz.
			na.Ok(na.SetAttributeViBoolean(Trace, Attributes.FunctionDomainState, true));
			na.Ok(na.SetAttributeViReal64(Trace, Attributes.FunctionDomainStop, 2e9));
			na.Ok(na.FunctionExecute(Trace));
			na.Ok(na.GetCalculatedFunctionData(Trace, response, stimulus, out count));
			Assert.Equal(1, count);
			Assert.InRange(stimulus[0], 1.7e9, 2e9);

			na.Ok(na.GetMaxChannelCount(out int channels));
			na.Ok(na.GetMaxTraceCount(out int traces));
			Assert.Equal((16, 16), (channels, traces));

			na.Ok(na.SetAttributeViInt32(Trace, Attributes.DisplayTraceHoldType, Constants.TraceHoldMax));
			// Index 100 is 2 GHz here. After the move to 5–6 GHz, hold keeps that peak; once
			// restarted, the point reads the 5.5 GHz value, about −28.5 dB.
			double peak = Formatted(na, Constants.MeasurementFormatLogMag, 201).First[100];
			na.Ok(na.ConfigureFrequencyStartStop("Channel1", 5e9, 6e9));
			Assert.Equal(peak, Formatted(na, Constants.MeasurementFormatLogMag, 201).First[100]);
			na.Ok(na.TraceHoldRestart(Trace));
			Assert.True(Formatted(na, Constants.MeasurementFormatLogMag, 201).First[100] < peak - 10);
			na.Ok(na.DisplaySetDefaults());
			na.Ok(na.GetAttributeViInt32(Trace, Attributes.DisplayTraceHoldType, out int hold));
			Assert.Equal(Constants.TraceHoldOff, hold);

			// Measurement17 lies past the 16 traces reported above.
			Assert.Contains("repeated capability", na.Fails(na.MeasurementFetchFormatted("Channel1:Measurement17", re, out _, im, out _)));
		}
	}
}
