/*
 * Drive the analysis functions of NetworkAnalyzer against the S21 trace that Analyzer.OpenS21 sets
 * up over 1 to 3 GHz, where the resonator peaks at 2 GHz. Each test opens its own session and
 * changes marker, time-domain, limit or ripple settings through driver calls. It then compares
 * what the driver reports with values worked out from the same resonator formula. Every call goes
 * through Ok or Fails, so an unexpected status fails the test with the driver's own text, and
 * expected failures are matched on part of that text.
 */
using System;
using System.IO;
using System.Linq;
using BELVEVEX.Instruments;
using Xunit;

namespace BELVEVEX.Instruments.Tests
{
	public class AnalysisTests
	{
		private const string Trace = "Channel1:Measurement1";
		private const string Marker1 = Trace + ":Marker1";
		private const string Marker2 = Trace + ":Marker2";

		/// <summary>
		/// The expected stimuli below assume Marker2 stays where the previous search left it, so
		/// the order of these calls matters.
		/// </summary>
		private static double Search(NetworkAnalyzer na, int type)
		{
			na.Ok(na.SetAttributeViInt32(Marker2, Attributes.MarkerSearchType, type));
			na.Ok(na.MarkerFunctionExecute(Marker2));
			na.Ok(na.GetAttributeViReal64(Marker2, Attributes.MarkerStimulus, out double stimulus));
			return stimulus;
		}

		[Fact]
		public void MarkerSearchesAndMath()
		{
			using var na = Analyzer.OpenS21(Trace, 201);
			// A marker whose stimulus was never set cannot be read, so this first read must fail.
			Assert.Contains("Marker is not placed", na.Fails(na.GetMarkerValue(Marker1, out _, out _)));
			na.Ok(na.SetAttributeViReal64(Marker1, Attributes.MarkerStimulus, 2e9));
			na.Ok(na.GetMarkerValue(Marker1, out double value, out double second));
			// At 2 GHz, S21 is 0.9/(1 + j·0) = 0.9, so the log-magnitude value is 20·log10(0.9) ≈
			// -0.915 dB, and the second value is 0 in this format.
			Assert.Equal(20 * Math.Log10(0.9), value, 12);
			Assert.Equal(0, second);
			na.Ok(na.SetAttributeViBoolean(Trace, Attributes.MarkerPropertiesDiscrete, true));
			// With 201 points the grid spacing is 2e9/200 = 10 MHz, so in discrete mode 2.004 GHz
			// snaps to the 2 GHz point and reads the same value.
			na.Ok(na.SetAttributeViReal64(Marker1, Attributes.MarkerStimulus, 2.004e9));
			na.Ok(na.GetMarkerValue(Marker1, out double discrete, out _));
			Assert.Equal(value, discrete);
			na.Ok(na.SetAttributeViReal64(Marker1, Attributes.MarkerStimulus, 2e9));

			// The lowest point is the 1 GHz end (-24.5 dB, against -19.4 dB at 3 GHz). From there,
			// the nearest peak to the right and the global maximum are both the 2 GHz resonance.
			Assert.Equal(1e9, Search(na, Constants.MarkerSearchTypeMinimum));
			Assert.Equal(2e9, Search(na, Constants.MarkerSearchTypePeakRight));
			Assert.Equal(2e9, Search(na, Constants.MarkerSearchTypeMaximum));
			// From 2 GHz there is no peak to the left, because the trace only rises up to the
			// resonance.
			na.Ok(na.SetAttributeViInt32(Marker2, Attributes.MarkerSearchType, Constants.MarkerSearchTypePeakLeft));
			Assert.Contains("no match", na.Fails(na.MarkerFunctionExecute(Marker2)));
			na.Ok(na.SetAttributeViReal64(Marker2, Attributes.MarkerSearchTargetValue, -10));
			// C# evaluates these declarators left to right, so the left search runs last and
			// leaves Marker2 at the lower -10 dB crossing, where the plain target search is
			// expected to land. The crossings lie between -16.4 dB at 1.5 GHz and -0.9 dB at 2
			// GHz, and between -0.9 dB and -14.2 dB at 2.5 GHz.
			double right = Search(na, Constants.MarkerSearchTypeTargetRight), left = Search(na, Constants.MarkerSearchTypeTargetLeft);
			Assert.InRange(left, 1.5e9, 2e9);
			Assert.InRange(right, 2e9, 2.5e9);
			Assert.Equal(left, Search(na, Constants.MarkerSearchTypeTarget));
			// Above 2.5 GHz the trace keeps falling from -14.2 dB, so a search range that starts
			// there holds no -10 dB crossing.
			na.Ok(na.SetAttributeViBoolean(Marker2, Attributes.MarkerSearchRange, true));
			na.Ok(na.SetAttributeViReal64(Marker2, Attributes.MarkerSearchStart, 2.5e9));
			Assert.Contains("no match", na.Fails(na.MarkerFunctionExecute(Marker2)));

			// Half power needs 10(f/2e9 − 2e9/f) = ±1. With x = f/2e9 this gives x ≈ 1.05125 and x
			// ≈ 0.95125, exactly 0.1·2e9 = 200 MHz apart. Their midpoint is about 2.0025 GHz, and
			// Q is about 10.
			na.Ok(na.QueryMarkerMathBandwidth(Marker1, out double bandwidth, out double center, out double q, out double loss));
			Assert.Equal(200e6, bandwidth, tolerance: 1e6);
			Assert.Equal(2e9, center, tolerance: 5e6);
			Assert.Equal(10, q, 1);
			Assert.Equal(20 * Math.Log10(0.9), loss, 12);

			var trace = new double[201];
			na.Ok(na.MeasurementFetchFormatted(Trace, trace, out _, new double[201], out _));
			// The expected deviation is the population form, dividing by all 201 points.
			na.Ok(na.QueryMarkerMathStatistics(Marker1, out double mean, out double sdev, out double peakPeak));
			Assert.Equal(trace.Average(), mean, 9);
			Assert.Equal(trace.Max() - trace.Min(), peakPeak, 9);
			Assert.Equal(Math.Sqrt(trace.Select(v => (v - mean) * (v - mean)).Average()), sdev, 9);
			// On the 10 MHz grid, 2.5 GHz is index 150 and 3 GHz is index 200. So the span is 5e8
			// Hz, the gain is the start point's value and the slope is the end-to-end change per
			// hertz.
			na.Ok(na.SetAttributeViReal64(Marker1, Attributes.MarkerMathFlatnessStart, 2.5e9));
			na.Ok(na.SetAttributeViReal64(Marker1, Attributes.MarkerMathFlatnessStop, 3e9));
			na.Ok(na.QueryMarkerMathFlatness(Marker1, out double span, out double gain, out double slope, out double flatness));
			Assert.Equal((5e8, trace[150]), (span, gain));
			Assert.Equal((trace[200] - trace[150]) / 5e8, slope, 15);
			Assert.InRange(flatness, 0.01, 1);

			na.Ok(na.SetAttributeViReal64(Marker2, Attributes.MarkerStimulus, 2.5e9));
			var stimulus = new double[4];
			var values = new double[4];
			// Only the two placed markers are listed, in marker order, into buffers with room for
			// four.
			na.Ok(na.QueryMarkerTableData(Trace, out int placed, stimulus, values, new double[4]));
			Assert.Equal((2, 2e9, 2.5e9), (placed, stimulus[0], stimulus[1]));
			na.Ok(na.MarkerFunctionsMarkerRefValue(Marker1));
			na.Ok(na.GetAttributeViReal64(Trace, Attributes.MeasurementRefValue, out double reference));
			Assert.Equal(values[0], reference);
			// The resonator's phase is −atan(10(f/f0 − f0/f)). Its slope at f0 gives a group delay
			// of 10/(π·f0), about 1.59 ns at 2 GHz, which becomes the electrical delay.
			na.Ok(na.MarkerFunctionsMarkerDelay(Marker1));
			na.Ok(na.GetAttributeViReal64(Trace, Attributes.MeasurementElecDelay, out double delay));
			Assert.Equal(10 / (Math.PI * 2e9), delay, 11);
			// Start goes to Marker1 at 2 GHz and stop to Marker2 at 2.5 GHz, a 0.5 GHz span.
			// Centring on Marker2 keeps that span, so start becomes 2.5 − 0.25 = 2.25 GHz.
			na.Ok(na.MarkerFunctionsMarkerStart(Marker1));
			na.Ok(na.MarkerFunctionsMarkerStop(Marker2));
			na.Ok(na.GetAttributeViReal64("Channel1", Attributes.StimulusFrequencySpan, out double sweepSpan));
			Assert.Equal(0.5e9, sweepSpan);
			na.Ok(na.MarkerFunctionsMarkerCenter(Marker2));
			na.Ok(na.GetAttributeViReal64("Channel1", Attributes.StimulusFrequencyStart, out double start));
			Assert.Equal(2.25e9, start);
		}

		[Fact]
		public void TimeDomainAndGating()
		{
			using var na = Analyzer.OpenS21(Trace, 200);
			// Start −1 ns and stop 4 ns give a 5 ns span. Center 2 ns with a 2 ns span then gives
			// start 1 ns.
			na.Ok(na.ConfigureTimeDomainStartStop(Trace, -1e-9, 4e-9));
			na.Ok(na.GetAttributeViReal64(Trace, Attributes.TimeDomainSpan, out double span));
			Assert.Equal(5e-9, span, 15);
			na.Ok(na.ConfigureTimeDomainCenterSpan(Trace, 2e-9, 2e-9));
			na.Ok(na.GetAttributeViReal64(Trace, Attributes.TimeDomainStart, out double start));
			Assert.Equal(1e-9, start, 15);

			na.Ok(na.ConfigureFrequencyStartStop("Channel1", 1e9, 20e9));
			// Low-pass mode puts the sweep on a harmonic grid: 200 points up to 20 GHz make the
			// start 20e9/200 = 100 MHz.
			na.Ok(na.TimeDomainSetFrequencyLowPass(Trace));
			na.Ok(na.GetAttributeViReal64("Channel1", Attributes.StimulusFrequencyStart, out double low));
			Assert.Equal(20e9 / 200, low);

			// A notch gate from 0 to 1 ns is centred at 0.5 ns. A bandpass gate centred at 3 ns
			// with a 2 ns span stops at 4 ns.
			na.Ok(na.ConfigureGatingStartStop(Trace, 0, 1e-9, Constants.TimeDomainGatingNotch));
			na.Ok(na.GetAttributeViReal64(Trace, Attributes.TimeDomainGatingCenter, out double center));
			na.Ok(na.GetAttributeViInt32(Trace, Attributes.TimeDomainGatingType, out int type));
			Assert.Equal((0.5e-9, Constants.TimeDomainGatingNotch), (center, type));
			na.Ok(na.ConfigureGatingCenterSpan(Trace, 3e-9, 2e-9, Constants.TimeDomainGatingBandpass));
			na.Ok(na.GetAttributeViReal64(Trace, Attributes.TimeDomainGatingStop, out double stop));
			Assert.Equal(4e-9, stop, 15);
			Assert.Contains("gating type 2", na.Fails(na.ConfigureGatingCenterSpan(Trace, 0, 1e-9, 2)));
		}

		[Fact]
		public void LimitLinesReportTheFailingPoints()
		{
			using var na = Analyzer.OpenS21(Trace, 5);	// -24.5, -16.4, -0.9, -14.2, -19.4 dB
			// A 0 dB maximum and a −30 dB minimum over the whole sweep enclose every point from
			// −24.5 to −0.9 dB, so the test passes.
			na.Ok(na.SetLimitTestData(Trace, new[] { Constants.AnalysisLimitLineMax, Constants.AnalysisLimitLineMin }, new[] { 1e9, 1e9 },
				new[] { 3e9, 3e9 }, new[] { 0.0, -30 }, new[] { 0.0, -30 }));
			na.Ok(na.GetLimitTestStatus(Trace, out bool pass));
			Assert.True(pass);

			// This table has a flat −10 dB maximum from 1 to 3 GHz and a minimum rising from −20
			// dB at 1.5 GHz to −10 dB at 2.5 GHz. It is saved, cleared with empty arrays and
			// restored from the file.
			na.Ok(na.SetLimitTestData(Trace, new[] { Constants.AnalysisLimitLineMax, Constants.AnalysisLimitLineMin }, new[] { 1e9, 1.5e9 },
				new[] { 3e9, 2.5e9 }, new[] { -10.0, -20 }, new[] { -10.0, -10 }));
			string file = Analyzer.TempFile(".lim");
			na.Ok(na.SaveLimitTable(Trace, file));
			na.Ok(na.SetLimitTestData(Trace, new int[0], new double[0], new double[0], new double[0], new double[0]));
			na.Ok(na.RestoreLimitTable(Trace, file));
			File.Delete(file);
			var type = new int[3];
			var begin = new double[3];
			na.Ok(na.GetLimitTestData(Trace, out int segments, type, begin, new double[3], new double[3], new double[3]));
			Assert.Equal((2, Constants.AnalysisLimitLineMin, 1.5e9), (segments, type[1], begin[1]));
			Assert.Contains("File not found", na.Fails(na.RestoreLimitTable(Trace, file)));

			// Against this table, 2 GHz (−0.9 dB) is over the −10 dB maximum and 2.5 GHz (−14.2
			// dB) is under the −10 dB minimum.
			na.Ok(na.GetLimitTestStatus(Trace, out pass));
			Assert.False(pass);
			var failing = new double[5];
			na.Ok(na.GetLimitTestReport(Trace, out int points, failing));
			Assert.Equal((2, 2e9, 2.5e9), (points, failing[0], failing[1]));
			var stimulus = new double[5];
			var result = new int[5];
			var upper = new double[5];
			var lower = new double[5];
			na.Ok(na.GetLimitTestReportAll(Trace, stimulus, result, upper, lower));
			// A result of 1 marks a passing point and 0 a failing one. Where no minimum segment
			// covers a point, as at 1 and 3 GHz, the lower limit reads 0; at 2 GHz it is
			// interpolated to −15 dB.
			Assert.Equal(new[] { 1, 1, 0, 0, 1 }, result);
			Assert.Equal(new[] { 0.0, -20, -15, -10, 0 }, lower);

			// The marker's -24.5 dB at 1 GHz moves both lines down by as much: every point is then over the maximum.
			na.Ok(na.SetAttributeViReal64(Marker1, Attributes.MarkerStimulus, 1e9));
			na.Ok(na.MarkerSetLimitLineResponseOffset(Marker1));
			na.Ok(na.GetAttributeViReal64(Trace, Attributes.LimitLineResponseOffset, out double offset));
			var (re, im) = Analyzer.Resonator(1e9, false);
			// The offset equals the log magnitude at 1 GHz, 10·log10(|S21|²) ≈ −24.46 dB.
			Assert.Equal(10 * Math.Log10(re * re + im * im), offset, 9);
			na.Ok(na.GetLimitTestReport(Trace, out points, failing));
			Assert.Equal(5, points);
		}

		[Fact]
		public void RippleLimitsPerBand()
		{
			using var na = Analyzer.OpenS21(Trace, 5);
			// There is one array per column and one entry per band. Band 2 is off, so only band 1
			// (2.5 to 3 GHz, 6 dB) and band 3 (1 to 2 GHz, 20 dB) are tested.
			na.Ok(na.SetRippleLimitData(Trace, new[] { Constants.AnalysisRippleLimitOn, Constants.AnalysisRippleLimitOff, Constants.AnalysisRippleLimitOn },
				new[] { 2.5e9, 1e9, 1e9 }, new[] { 3e9, 3e9, 2e9 }, new[] { 6.0, 0, 20 }));
			string file = Analyzer.TempFile(".rip");
			na.Ok(na.SaveRippleLimitTable(Trace, file));
			na.Ok(na.ClearRippleLimitTable(Trace));
			na.Ok(na.GetRippleLimitData(Trace, out int segments, new int[3], new double[3], new double[3], new double[3]));
			Assert.Equal(0, segments);
			na.Ok(na.RestoreRippleLimitTable(Trace, file));
			File.Delete(file);
			var type = new int[3];
			var limit = new double[3];
			na.Ok(na.GetRippleLimitData(Trace, out segments, type, new double[3], new double[3], limit));
			Assert.Equal((3, Constants.AnalysisRippleLimitOff, 20.0), (segments, type[1], limit[2]));
			Assert.Contains("File not found", na.Fails(na.RestoreRippleLimitTable(Trace, file)));

			na.Ok(na.GetRippleLimitTestStatus(Trace, out bool pass));
			Assert.False(pass);
			var bands = new int[3];
			var ripple = new double[3];
			var results = new int[3];
			na.Ok(na.GetRippleLimitTestReport(Trace, out int count, bands, ripple, results));
			// Only bands that are on are reported, by band number.
			Assert.Equal((2, 1, 3), (count, bands[0], bands[1]));
			// Band 1 runs from −14.19 dB to −19.39 dB, a 5.2049 dB ripple within its 6 dB limit.
			// Band 3 runs from −24.46 dB to −0.92 dB, 23.5411 dB, over its 20 dB limit; hence
			// results 1 then 0, with the third slot left 0.
			Assert.Equal((5.2049, 23.5411), (Math.Round(ripple[0], 4), Math.Round(ripple[1], 4)));
			Assert.Equal(new[] { 1, 0, 0 }, results);
			// In margin mode each value is the limit minus the ripple: 6 − 5.2049 = 0.7951 and 20
			// − 23.5411 = −3.5411, negative where the band fails.
			na.Ok(na.SetAttributeViInt32(Trace, Attributes.AnalysisRippleValueType, Constants.AnalysisRippleValueMargin));
			na.Ok(na.GetRippleLimitTestReport(Trace, out count, bands, ripple, results));
			Assert.Equal((0.7951, -3.5411), (Math.Round(ripple[0], 4), Math.Round(ripple[1], 4)));
		}
	}
}
