/*
 * Checks how sweep type, frequency and power ranges, segment tables and trigger hold shape the
 * stimulus points a channel reports, reading them back through Frequencies. A held channel must
 * keep its old points until a trigger runs. A segment table must survive a trip through a temp
 * file.
 */
using System;
using System.IO;
using System.Linq;
using BELVEVEX.Instruments;
using Xunit;

namespace BELVEVEX.Instruments.Tests
{
	public class SweepTests
	{
		/// <summary>
		/// Returns only the first count values that ChannelFrequencyData reports, so unused buffer
		/// slots never reach the assertions.
		/// </summary>
		private static double[] Frequencies(NetworkAnalyzer na, string channel, int capacity = 16)
		{
			var values = new double[capacity];
			na.Ok(na.ChannelFrequencyData(channel, values, out int count));
			return values.Take(count).ToArray();
		}

		[Fact]
		public void SweepSettingsShapeTheStimulus()
		{
			using var na = Analyzer.Open();
			na.Ok(na.ConfigureSweep("Channel1", 4, Constants.SweepTypeLogFrequency));
			na.Ok(na.ConfigureFrequencyStartStop("Channel1", 1e6, 1e9));
			// Four log points over three decades land one per decade; the tolerance is relative,
			// 1e-3 of each value.
			Assert.Equal(new[] { 1e6, 1e7, 1e8, 1e9 }, Frequencies(na, "Channel1"), (a, b) => Math.Abs(a - b) < 1e-3 * a);

			na.Ok(na.ConfigureSweep("Channel1", 3, Constants.SweepTypeLinFrequency));
			na.Ok(na.ConfigureFrequencyCenterSpan("Channel1", 2e9, 1e9));
			// Center 2e9 and span 1e9 give start 1.5e9 and stop 2.5e9, stepped by 0.5e9.
			Assert.Equal(new[] { 1.5e9, 2e9, 2.5e9 }, Frequencies(na, "Channel1"));
			na.Ok(na.GetAttributeViReal64("Channel1", Attributes.StimulusFrequencyStart, out double start));
			Assert.Equal(1.5e9, start);
			// Center 1e9 with span 4e9 would start at -1e9, which is rejected.
			Assert.Contains("out of range", na.Fails(na.ConfigureFrequencyCenterSpan("Channel1", 1e9, 4e9)));

			na.Ok(na.ConfigureSweep("Channel1", 3, Constants.SweepTypePower));
			na.Ok(na.ConfigurePowerStartStop("Channel1", -20, 0));
			na.Ok(na.SetAttributeViReal64("Channel1", Attributes.StimulusPowerCwFrequency, 3e9));
			var powers = new double[3];
			// In a power sweep the X axis holds powers, -20 to 0 in steps of 10, while every
			// frequency stays at the CW value.
			na.Ok(na.MeasurementFetchX("Channel1", powers, out _));
			Assert.Equal(new[] { -20.0, -10, 0 }, powers);
			Assert.Equal(new[] { 3e9, 3e9, 3e9 }, Frequencies(na, "Channel1"));
			// Center -5 and span 4 put the stop at -5 + 2 = -3.
			na.Ok(na.ConfigurePowerCenterSpan("Channel1", -5, 4));
			na.Ok(na.GetAttributeViReal64("Channel1", Attributes.StimulusPowerStop, out double stop));
			Assert.Equal(-3, stop);
		}

		[Fact]
		public void SegmentTableSetsTheSweepAndTravelsThroughAFile()
		{
			using var na = Analyzer.Open();
			// A segment of 3 points over 1e9–2e9 and one of 2 points over 3e9–4e9 make 5 points:
			// 1, 1.5, 2, 3 and 4 GHz. Bandwidth and delay lists are on, power and time lists off.
			na.Ok(na.SetSegmentData("Channel2", new[] { 1e9, 3e9 }, new[] { 2e9, 4e9 }, new[] { 3, 2 }, true, new[] { 1e3, 1e4 },
				false, new double[2], true, new[] { 0.0, 1e-3 }, false, new double[2]));
			na.Ok(na.SetAttributeViInt32("Channel2", Attributes.StimulusSweepType, Constants.SweepTypeSegment));
			na.Ok(na.GetAttributeViInt32("Channel2", Attributes.StimulusPoints, out int points));
			Assert.Equal(5, points);
			Assert.Equal(new[] { 1e9, 1.5e9, 2e9, 3e9, 4e9 }, Frequencies(na, "Channel2"));

			string file = Analyzer.TempFile(".seg");
			na.Ok(na.SaveSegmentTable("Channel2", file));
			// The table saved from Channel2 is recalled into Channel3, so every value read back
			// has passed through the file.
			na.Ok(na.RecallSegmentTable("Channel3", file));
			File.Delete(file);
			var start = new double[3];
			var stop = new double[3];
			var count = new int[3];
			var bandwidth = new double[3];
			var delay = new double[3];
			// Buffers hold three entries for two segments, so each third slot stays 0.
			na.Ok(na.GetSegmentData("Channel3", out int segments, start, stop, count, out bool listBandwidth, bandwidth,
				out bool listPower, new double[3], out bool listDelay, delay, out bool listTime, new double[3]));
			Assert.Equal(2, segments);
			Assert.Equal(new[] { 1e9, 3e9, 0 }, start);
			Assert.Equal(new[] { 2e9, 4e9, 0 }, stop);
			Assert.Equal(new[] { 3, 2, 0 }, count);
			Assert.Equal(new[] { 1e3, 1e4, 0 }, bandwidth);
			Assert.Equal(new[] { 0, 1e-3, 0 }, delay);
			Assert.Equal((true, false, true, false), (listBandwidth, listPower, listDelay, listTime));

			Assert.Contains("File not found", na.Fails(na.RecallSegmentTable("Channel3", file)));
			// A stop of 21e9 is rejected as out of range, and below it an empty table is rejected
			// for having no segment.
			Assert.Contains("out of range", na.Fails(na.SetSegmentData("Channel2", new[] { 1e9 }, new[] { 21e9 }, new[] { 3 },
				false, new double[1], false, new double[1], false, new double[1], false, new double[1])));
			Assert.Contains("1 or more segments", na.Fails(na.SetSegmentData("Channel2", new double[0], new double[0], new int[0],
				false, new double[0], false, new double[0], false, new double[0], false, new double[0])));
		}

		[Fact]
		public void HeldChannelsKeepTheirDataUntilTriggered()
		{
			using var na = Analyzer.Open();
			na.Ok(na.ConfigureSweep("Channel1", 3, Constants.SweepTypeLinFrequency));
			na.Ok(na.ConfigureFrequencyStartStop("Channel1", 1e9, 3e9));
			// The empty name reaches beyond Channel1: Channel5 reports hold mode too.
			na.Ok(na.HoldAllChannels(""));
			na.Ok(na.GetAttributeViInt32("Channel5", Attributes.StimulusTriggerMode, out int mode));
			Assert.Equal(Constants.TriggerModeHold, mode);
			na.Ok(na.WaitForTriggerState(Constants.StimulusTriggerStateHold, 100));
			Assert.Contains("Timeout", na.Fails(na.WaitForTriggerState(Constants.StimulusTriggerStateMeasure, 10)));
			Assert.Equal(new[] { 1e9, 2e9, 3e9 }, Frequencies(na, "Channel1"));

			double stop = 3e9;
			foreach (Func<int> trigger in new Func<int>[] { () => na.TriggerInit("Channel1"), () => na.TriggerSingle("Channel1"),
				() => na.TriggerSingleAndWait("Channel1", 1000), () => na.TriggerImmediate("Channel1"), () => na.TriggerRestart("Channel1") })
			{
				// The stop rises by 1e9 per pass, from 4e9 up to 8e9, so each pass sees a new
				// value.
				stop += 1e9;
				na.Ok(na.ConfigureFrequencyStartStop("Channel1", 1e9, stop));
				// Held data still shows the old 3e9 stop until the trigger runs.
				Assert.Equal(3e9, Frequencies(na, "Channel1")[2], 0);
				na.Ok(trigger());
				Assert.Equal(stop, Frequencies(na, "Channel1")[2]);
				na.Ok(na.WaitForSweepComplete(1000));
				na.Ok(na.WaitForOperationComplete(1000));
				// Putting the stop back to 3e9 and triggering again restores the starting state
				// the next pass relies on.
				na.Ok(na.ConfigureFrequencyStartStop("Channel1", 1e9, 3e9));
				na.Ok(trigger());
			}

			// In continuous mode a stimulus change shows up without any trigger.
			na.Ok(na.ContinuousAllChannels(""));
			na.Ok(na.WaitForTriggerState(Constants.StimulusTriggerStateMeasure, 100));
			na.Ok(na.ConfigureFrequencyStartStop("Channel1", 1e9, 2e9));
			Assert.Equal(new[] { 1e9, 1.5e9, 2e9 }, Frequencies(na, "Channel1"));
		}
	}
}
