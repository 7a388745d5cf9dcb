/*
 * Exercise the calibration side of NetworkAnalyzer: guided user calibrations, cal kit standards
 * and orders, power calibration, port extension and AutoCal. Guided calibrations keep a fixed
 * order. An Init call sets the type and ports, PerformCalibrationAction or the unknown-thru call
 * measures each standard, and Apply succeeds only once every needed standard is in. Several tests
 * write a table, kit or state to a temporary file, read it back and delete it, then check that
 * reading the deleted file fails with "File not found".
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using BELVEVEX.Instruments;
using Xunit;

namespace BELVEVEX.Instruments.Tests
{
	public class CalibrationTests
	{
		[Fact]
		public void TwoPortCalibrationNeedsEveryStandard()
		{
			using var na = Analyzer.Open();
			Assert.Contains("No calibration applied", na.Fails(na.GetCalibrationInfo("Channel1", 1, 2, out _)));
			Assert.Contains("No calibration in progress", na.Fails(na.ApplyCalibration("Channel1")));
			na.Ok(na.InitUserCal("Channel1", Constants.CalibrationType2portSolt, 1, 2));
			// A 2-port SOLT on ports 1 and 2 accepts only standards on those ports. The message
			// names the pair in the order it was passed.
			Assert.Contains("Isolation between ports 2 and 1 is not part", na.Fails(na.PerformCalibrationAction("Channel1", 2, 1, Constants.CalibrationActionIsolation)));
			Assert.Contains("Open on port 3 is not part", na.Fails(na.PerformCalibrationAction("Channel1", 3, 3, Constants.CalibrationActionOpen)));
			// Open, short and load on both ports leave only the thru, which Apply names as
			// missing.
			foreach (int port in new[] { 1, 2 })
				foreach (int action in new[] { Constants.CalibrationActionOpen, Constants.CalibrationActionShort, Constants.CalibrationActionLoad })
					na.Ok(na.PerformCalibrationAction("Channel1", port, port, action));
			Assert.Contains("Calibration incomplete: Thru between ports 1 and 2", na.Fails(na.ApplyCalibration("Channel1")));
			// The unknown thru is given with port 2 first and still completes the calibration.
			na.Ok(na.PerformUnkThru2PortCal("Channel1", 2, 1));
			na.Ok(na.ApplyCalibration("Channel1"));

			na.Ok(na.GetAttributeViBoolean("Channel1", Attributes.CalibrationCorrection, out bool correction));
			na.Ok(na.GetAttributeViInt32("Channel1", Attributes.CalibrationType, out int type));
			na.Ok(na.GetAttributeViInt32("Channel1", Attributes.CorrectionState, out int state));
			Assert.Equal((true, Constants.CalibrationType2portSolt, Constants.CorrectionStateCorrection), (correction, type, state));
			na.Ok(na.GetCalibrationInfo("Channel1", 2, 1, out string info));
			// The info text carries the default sweep, 201 points from 100 kHz to 20 GHz. The pair
			// 2,1 is accepted for the 1,2 calibration, while a pair with port 3 is not.
			Assert.Equal("2portSolt, ports 1,2, 201 points, 100000 Hz to 2e+10 Hz", info);
			Assert.Contains("not in the calibration", na.Fails(na.GetCalibrationInfo("Channel1", 3, 1, out _)));

			na.Ok(na.ResetCalibration("Channel1"));
			na.Ok(na.GetAttributeViBoolean("Channel1", Attributes.CalibrationCorrection, out correction));
			Assert.False(correction);
			// TRL on ports 1, 2 and 4 takes a non-contiguous port list. After cancelling it, a
			// later action has no calibration to belong to.
			na.Ok(na.InitNPortUserCal("Channel1", Constants.CalibrationType3portTrl, new[] { 1, 2, 4 }));
			na.Ok(na.PerformCalibrationAction("Channel1", 4, 2, Constants.CalibrationActionTRLLine));
			na.Ok(na.CancelCalibration("Channel1"));
			Assert.Contains("No calibration in progress", na.Fails(na.PerformCalibrationAction("Channel1", 1, 1, Constants.CalibrationActionTRLReflect)));
		}

		[Fact]
		public void SimplifiedCalibrationCorrectsTheResponse()
		{
			using var na = Analyzer.Open();
			na.Ok(na.ConfigureSweep("Channel1", 5, Constants.SweepTypeLinFrequency));
			na.Ok(na.ConfigureFrequencyStartStop("Channel1", 1e9, 3e9));
			na.Ok(na.MeasurementSetParameter("Channel1:Measurement1", Constants.MeasurementTypeSParam, 2, 1));
			// The response-thru needs only the thru, which is measured here on the resonator
			// itself. After Apply, the corrected S21 is expected to be 1+0j at every point.
			na.Ok(na.InitNPortUserCal("Channel1", Constants.CalibrationTypeResponseThru, new[] { 2, 1 }));
			Assert.Contains("Calibration incomplete", na.Fails(na.ApplySimplifiedCalibration("Channel1")));
			na.Ok(na.PerformCalibrationAction("Channel1", 1, 2, Constants.CalibrationActionThru));
			na.Ok(na.ApplySimplifiedCalibration("Channel1"));
			string file = Analyzer.TempFile(".sta");
			// Saving, resetting and recalling shows that the applied calibration is part of the
			// saved state. Resetting the calibration afterwards brings back the raw resonator
			// value at 1 GHz.
			na.Ok(na.SaveStateToFile(file));
			na.Ok(na.Reset());
			na.Ok(na.RecallFromFile(file));
			File.Delete(file);
			var re = new double[5];
			var im = new double[5];
			na.Ok(na.MeasurementFetchComplex("Channel1:Measurement1", re, out _, im, out _));
			Assert.All(re, v => Assert.Equal(1, v, 12));
			Assert.All(im, v => Assert.Equal(0, v, 12));
			na.Ok(na.ResetCalibration("Channel1"));
			na.Ok(na.MeasurementFetchComplex("Channel1:Measurement1", re, out _, im, out _));
			Assert.Equal(Analyzer.Resonator(1e9, false).Re, re[0], 12);
		}

		[Fact]
		public void StandardsShiftAndKeepTheirData()
		{
			using var na = Analyzer.Open();
			string label = "";
			// After the insert, Standard3 reads as a short and Standard5 carries the Thru label.
			// After removing Standard1, the short is at Standard2 and Standard5 no longer exists.
			na.Ok(na.CalStandardInsert("Standard2"));
			na.Ok(na.GetAttributeViInt32("Standard3", Attributes.CalkitStandardType, out int type));
			na.Ok(na.GetAttributeViString("Standard5", Attributes.CalkitStandardLabel, ref label));
			Assert.Equal((Constants.CalkitStandardShort, "Thru"), (type, label));
			na.Ok(na.CalStandardRemove("Standard1"));
			na.Ok(na.GetAttributeViInt32("Standard2", Attributes.CalkitStandardType, out type));
			Assert.Equal(Constants.CalkitStandardShort, type);
			Assert.Contains("repeated capability", na.Fails(na.GetAttributeViInt32("Standard5", Attributes.CalkitStandardType, out _)));

			// The buffers hold three entries, but the count reports the two stored points.
			na.Ok(na.SetCalStandardS1PData("Standard3", new[] { 1e9, 2e9 }, new[] { 0.5, 0.4 }, new[] { -0.1, -0.2 }));
			var f = new double[3];
			var re = new double[3];
			var im = new double[3];
			na.Ok(na.GetCalStandardS1PData("Standard3", f, re, im, out int count));
			Assert.Equal((2, 2e9, 0.4, -0.2), (count, f[1], re[1], im[1]));
			// Eight one-point arrays holding 0.1 to 7.1 fill the S-parameter columns in argument
			// order. Reading them back returns the frequency first, then the eight columns in the
			// same order.
			var s = Enumerable.Range(0, 8).Select(k => new[] { k + 0.1 }).ToArray();
			na.Ok(na.SetCalStandardS2PData("Standard4", new[] { 3e9 }, s[0], s[1], s[2], s[3], s[4], s[5], s[6], s[7]));
			var back = Enumerable.Range(0, 9).Select(_ => new double[1]).ToArray();
			na.Ok(na.GetCalStandardS2PData("Standard4", back[0], back[1], back[2], back[3], back[4], back[5], back[6], back[7], back[8], out count));
			Assert.Equal(new[] { 3e9, 0.1, 1.1, 2.1, 3.1, 4.1, 5.1, 6.1, 7.1 }, back.Select(a => a[0]));
		}

		[Fact]
		public void CalKitOrdersTravelThroughAFile()
		{
			using var na = Analyzer.Open();
			// The default orders are 1 for the open on port 1, 4 for the thru between ports 1 and
			// 2, and 2 for the TRL reflect on port 3.
			na.Ok(na.GetCalKitOrderOpen(1, out int open));
			na.Ok(na.GetCalKitOrderThru(1, 2, out int thru));
			na.Ok(na.GetCalKitOrderTrlReflect(3, out int reflect));
			Assert.Equal((1, 4, 2), (open, thru, reflect));
			na.Ok(na.SetCalKitOrderOpen(2, 3));
			na.Ok(na.SetCalKitOrderShort(2, 1));
			na.Ok(na.SetCalKitOrderLoad(2, 2));
			na.Ok(na.SetCalKitOrderThru(1, 3, 3));
			na.Ok(na.SetCalKitOrderTrlLine(2, 3, 1));
			na.Ok(na.SetCalKitOrderTrlThru(2, 3, 2));
			na.Ok(na.SetCalKitOrderTrlReflect(4, 3));
			na.Ok(na.SetSubclassStdOrder(2));
			// Order 9 is not in the kit, and port 5 is outside 1..4.
			Assert.Contains("not in cal kit", na.Fails(na.SetCalKitOrderShort(2, 9)));
			Assert.Contains("must be 1..4", na.Fails(na.SetCalKitOrderThru(2, 5, 1)));

			string file = Analyzer.TempFile(".kit");
			// The orders set above are saved from kit 1. CalKitRestore puts the open on port 2
			// back to 1, and loading the file into kit 2 and selecting that kit brings every saved
			// order back.
			na.Ok(na.CalKitSaveToFile(1, file));
			na.Ok(na.CalKitRestore());
			na.Ok(na.GetCalKitOrderOpen(2, out open));
			Assert.Equal(1, open);
			na.Ok(na.CalKitLoadFromFile(2, file));
			File.Delete(file);
			na.Ok(na.SetAttributeViInt32("", Attributes.CalkitSelected, 2));
			int[] orders = new int[8];
			na.Ok(na.GetCalKitOrderOpen(2, out orders[0]));
			na.Ok(na.GetCalKitOrderShort(2, out orders[1]));
			na.Ok(na.GetCalKitOrderLoad(2, out orders[2]));
			na.Ok(na.GetCalKitOrderThru(1, 3, out orders[3]));
			na.Ok(na.GetCalKitOrderTrlLine(2, 3, out orders[4]));
			na.Ok(na.GetCalKitOrderTrlThru(2, 3, out orders[5]));
			na.Ok(na.GetCalKitOrderTrlReflect(4, out orders[6]));
			na.Ok(na.GetSubclassStdOrder(out orders[7]));
			Assert.Equal(new[] { 3, 1, 2, 3, 1, 2, 3, 2 }, orders);
			Assert.Contains("File not found", na.Fails(na.CalKitLoadFromFile(2, file)));
		}

		[Fact]
		public void PowerCalibrationReadsThePowerLessTheLoss()
		{
			using var na = Analyzer.Open();
			na.Ok(na.ConfigureSweep("Channel1", 5, Constants.SweepTypeLinFrequency));
			na.Ok(na.ConfigureFrequencyStartStop("Channel1", 1e9, 3e9));
			na.Ok(na.SetAttributeViReal64("Channel1", Attributes.StimulusOutputPower, -5));
			// The loss table is set on Channel2 and reaches Channel1 only through the exported
			// file.
			na.Ok(na.SetPowerLossCompensationTable("Channel2", new[] { 1e9, 3e9 }, new[] { 1.0, 3.0 }));
			string file = Analyzer.TempFile(".loss");
			na.Ok(na.ExportLossTable("Channel2", file));
			na.Ok(na.ImportLossTable("Channel1", file));
			File.Delete(file);
			var f = new double[3];
			var loss = new double[3];
			na.Ok(na.GetPowerLossCompensationTable("Channel1", f, loss, out int count));
			Assert.Equal((2, 3e9, 3.0), (count, f[1], loss[1]));
			Assert.Contains("File not found", na.Fails(na.ImportLossTable("Channel1", file)));

			// With −5 dBm output and losses of 1 dB at 1 GHz to 3 dB at 3 GHz, the five points at
			// 0.5 GHz steps read −5 dBm minus the interpolated loss, −6 to −8 dB. The sixth slot
			// reads 0.
			na.Ok(na.PowerSensorZeroing("Channel1"));
			na.Ok(na.TakePowerCalSweep("Channel1"));
			var readings = new double[6];
			na.Ok(na.GetPowerCalibrationTable("Channel1", readings, out count));
			Assert.Equal(5, count);
			Assert.Equal(new[] { -6, -6.5, -7, -7.5, -8, 0 }, readings);
			na.Ok(na.SetPowerCalibrationTable("Channel1", new[] { 1.0, 2.0 }));
			na.Ok(na.GetPowerCalibrationTable("Channel1", readings, out count));
			Assert.Equal((2, 2.0), (count, readings[1]));
		}

		/// <summary>A one-port Touchstone file of a short or open behind a line of the given one-way delay.</summary>
		private static string DelayedReflection(double sign, double delay)
		{
			string file = Analyzer.TempFile(".s1p");
			// The 21 points run from 1 to 3 GHz in 100 MHz steps. The phase −4πfτ is the round
			// trip, twice the one-way delay τ; sign −1 gives a short and +1 an open, and "R"
			// writes each double so it parses back exactly.
			var lines = Enumerable.Range(0, 21).Select(i => 1e9 + i * 1e8).Select(f => string.Format(CultureInfo.InvariantCulture,
				"{0} {1:R} {2:R}", f, sign * Math.Cos(-4 * Math.PI * f * delay), sign * Math.Sin(-4 * Math.PI * f * delay)));
			// The option line declares hertz, S-parameters in real-imaginary form and a 50 ohm
			// reference.
			File.WriteAllLines(file, new[] { "# Hz S RI R 50" }.Concat(lines));
			return file;
		}

		[Fact]
		public void PortExtensionIsTheOneWayDelayOfTheReflection()
		{
			using var na = Analyzer.Open();
			na.Ok(na.ConfigureSweep("Channel1", 21, Constants.SweepTypeLinFrequency));
			na.Ok(na.ConfigureFrequencyStartStop("Channel1", 1e9, 3e9));
			foreach (var (sign, delay) in new[] { (-1.0, 80e-12), (1.0, 150e-12) })
			{
				string file = DelayedReflection(sign, delay);
				na.Ok(na.LoadTouchstoneFile("Channel1", Constants.UploadTouchstoneFileToSParameters, file));
				File.Delete(file);
				// Each measurement must recover the one-way delay of the file loaded just before
				// it.
				na.Ok(sign < 0 ? na.MeasurePortExtensionShort("Channel1:Port1") : na.MeasurePortExtensionOpen("Channel1:Port1"));
				na.Ok(na.GetAttributeViReal64("Channel1:Port1", Attributes.PortExtensionsTime, out double time));
				Assert.Equal(delay, time, 15);
			}

			na.Ok(na.SetAttributeViInt32("Channel1", Attributes.AutoPortExtensionMethod, Constants.AutoPortExtensionUserSpan));
			// A user span from 2.05 to 2.15 GHz holds only the 2.1 GHz point, too few to fit.
			na.Ok(na.SetAttributeViReal64("Channel1", Attributes.AutoPortExtensionUserSpanStart, 2.05e9));
			na.Ok(na.SetAttributeViReal64("Channel1", Attributes.AutoPortExtensionUserSpanStop, 2.15e9));
			Assert.Contains("fewer than 2 points", na.Fails(na.MeasurePortExtensionOpen("Channel1:Port1")));
			na.Ok(na.SetAttributeViInt32("Channel1", Attributes.AutoPortExtensionMethod, Constants.AutoPortExtensionActiveMarker));
			Assert.Contains("Marker is not placed", na.Fails(na.MeasurePortExtensionOpen("Channel1:Port1")));
			// With a marker placed, the active-marker method still returns the 150 ps of the last
			// loaded file, the open.
			na.Ok(na.SetAttributeViReal64("Channel1:Measurement1:Marker1", Attributes.MarkerStimulus, 2e9));
			na.Ok(na.MeasurePortExtensionOpen("Channel1:Port1"));
			na.Ok(na.GetAttributeViReal64("Channel1:Port1", Attributes.PortExtensionsTime, out double atMarker));
			Assert.Equal(150e-12, atMarker, 15);
			na.Ok(na.SetAttributeViInt32("Channel1", Attributes.AutoPortExtensionMethod, Constants.AutoPortExtensionCurrentSpan));
			// A power sweep has a single frequency, so the current span has nothing to fit across.
			na.Ok(na.SetAttributeViInt32("Channel1", Attributes.StimulusSweepType, Constants.SweepTypePower));
			Assert.Contains("single frequency", na.Fails(na.MeasurePortExtensionShort("Channel1:Port1")));
		}

		[Fact]
		public void AutoCalAppliesTheMatchingCalibration()
		{
			using var na = Analyzer.Open();
			// The confidence check needs correction on, which the AutoCal below turns on.
			Assert.Contains("Correction is off", na.Fails(na.ExecuteAutoCalConfidenceCheck("Channel1")));
			na.Ok(na.ExecuteAutoOrientation());
			na.Ok(na.ExecuteAutoCalCalibration("Channel1", Constants.Autocal2port, 1, 3));
			na.Ok(na.GetAttributeViInt32("Channel1", Attributes.CalibrationType, out int type));
			Assert.Equal(Constants.CalibrationType2portSolt, type);
			na.Ok(na.ExecuteAutoCalConfidenceCheck("Channel1"));

			// The N-port form keeps the ports in the order given, as the info text shows.
			na.Ok(na.ExecuteAutoCalNPortCalibration("Channel2", Constants.Autocal4port, new[] { 4, 3, 2, 1 }));
			na.Ok(na.GetCalibrationInfo("Channel2", 4, 1, out string info));
			Assert.StartsWith("4portSolt, ports 4,3,2,1", info);
			// A 3-port AutoCal given two ports is out of range, and a repeated port is refused.
			Assert.Contains("out of range", na.Fails(na.ExecuteAutoCalCalibration("Channel3", Constants.Autocal3port, 1, 2)));
			Assert.Contains("given twice", na.Fails(na.ExecuteAutoCalNPortCalibration("Channel3", Constants.Autocal3port, new[] { 1, 2, 2 })));
		}
	}
}
