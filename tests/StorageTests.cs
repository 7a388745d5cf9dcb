/*
 * Checks that an analyzer session from Analyzer.Open keeps settings across state files, channel
 * registers, trace files and Touchstone files, and that its system calls succeed. Each test sets
 * values, saves them, then disturbs or moves them and reads them back. It then checks a failure
 * through the text Fails returns, often by reusing a temp file that has already been deleted.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using BELVEVEX.Instruments;
using Xunit;

namespace BELVEVEX.Instruments.Tests
{
	public class StorageTests
	{
		private const string Trace = "Channel1:Measurement1";

		[Fact]
		public void StateFilesAndRegistersBringSettingsBack()
		{
			using var na = Analyzer.Open();
			string title = "";
			na.Ok(na.SetAttributeViInt32("Channel1", Attributes.StimulusPoints, 3));
			na.Ok(na.SetAttributeViString("", Attributes.DisplayTitleLabel, "Filter, lot 7"));
			// One max limit segment, 1e9 to 2e9 at -3, gives the state file data beyond plain
			// attributes; exactly one segment must come back.
			na.Ok(na.SetLimitTestData(Trace, new[] { Constants.AnalysisLimitLineMax }, new[] { 1e9 }, new[] { 2e9 }, new[] { -3.0 }, new[] { -3.0 }));
			string file = Analyzer.TempFile(".sta");
			na.Ok(na.SaveStateToFile(file));
			// The reset means the values read back can only have come from the file.
			na.Ok(na.Reset());
			na.Ok(na.RecallFromFile(file));
			File.Delete(file);
			na.Ok(na.GetAttributeViInt32("Channel1", Attributes.StimulusPoints, out int points));
			na.Ok(na.GetAttributeViString("", Attributes.DisplayTitleLabel, ref title));
			na.Ok(na.GetLimitTestData(Trace, out int segments, new int[1], new double[1], new double[1], new double[1], new double[1]));
			Assert.Equal((3, "Filter, lot 7", 1), (points, title, segments));
			// The file is deleted by now, so a second recall fails.
			Assert.Contains("File not found", na.Fails(na.RecallFromFile(file)));

			// Register B starts empty, so the later successful recall proves the save filled it.
			Assert.Contains("register is empty: B", na.Fails(na.RecallChannelFromRegister("Channel2", Constants.ChannelStateRegisterB)));
			na.Ok(na.SaveChannelToRegister("Channel1", Constants.ChannelStateRegisterB));
			// A register saved from Channel1 restores its 3 points into Channel2.
			na.Ok(na.RecallChannelFromRegister("Channel2", Constants.ChannelStateRegisterB));
			na.Ok(na.GetAttributeViInt32("Channel2", Attributes.StimulusPoints, out points));
			Assert.Equal(3, points);
			// Clearing through Channel1 also empties what Channel2 recalls.
			na.Ok(na.ClearRegisterStates("Channel1"));
			Assert.Contains("register is empty", na.Fails(na.RecallChannelFromRegister("Channel2", Constants.ChannelStateRegisterB)));
		}

		[Fact]
		public void TraceDataAndTouchstoneFiles()
		{
			using var na = Analyzer.Open();
			na.Ok(na.ConfigureSweep("Channel1", 3, Constants.SweepTypeLinFrequency));
			na.Ok(na.ConfigureFrequencyStartStop("Channel1", 1e9, 3e9));
			string file = Analyzer.TempFile(".csv");
			na.Ok(na.SaveTraceData(Trace, file));
			var rows = File.ReadAllLines(file).Skip(1).Select(l => l.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray()).ToArray();
			File.Delete(file);
			// Skip(1) drops the header, and rows[1] is the middle of three points. It must read
			// 2e9, 20·log10(0.1) = -20 and 0, each within 1e-9.
			Assert.Equal(new[] { 2e9, 20 * Math.Log10(0.1), 0 }, rows[1], (a, b) => Math.Abs(a - b) < 1e-9);

			Assert.Contains("port 5 is outside", na.Fails(na.SetTouchstoneFileType("Channel1", Constants.SaveTouchstoneFileS2p, new[] { 1, 5 })));
			na.Ok(na.SetTouchstoneFileType("Channel1", Constants.SaveTouchstoneFileS2p, new[] { 2, 1 }));
			var ports = new int[4];
			// Four slots are given for two ports: the order 2, 1 is kept and the spare slots read
			// 0.
			na.Ok(na.GetTouchstoneFileType("Channel1", out int type, 4, ports));
			Assert.Equal(Constants.SaveTouchstoneFileS2p, type);
			Assert.Equal(new[] { 2, 1, 0, 0 }, ports);
			na.Ok(na.SetAttributeViInt32("", Attributes.SaveTouchstoneFileFormat, Constants.SaveTouchstoneFileFormatDbAngle));
			file = Analyzer.TempFile(".s2p");
			na.Ok(na.SaveTouchstoneFile("Channel1", file));

			// The file's port 1 is the analyzer's port 2, so its S12 is the analyzer's S21.
			na.Ok(na.ConfigureSweep("Channel3", 3, Constants.SweepTypeLinFrequency));
			na.Ok(na.ConfigureFrequencyStartStop("Channel3", 1e9, 3e9));
			// Channel3 gets the same 3-point grid from 1e9 to 3e9 as the saved channel, with
			// parameter indices 1, 2.
			na.Ok(na.MeasurementSetParameter("Channel3:Measurement1", Constants.MeasurementTypeSParam, 1, 2));
			na.Ok(na.LoadTouchstoneFile("Channel3", Constants.UploadTouchstoneFileToSParameters, file));
			na.Ok(na.MeasurementSetParameter("Channel2:Measurement1", Constants.MeasurementTypeSParam, 2, 2));
			// Channel2 takes the file into trace memory, so the memory fetch is what returns it.
			na.Ok(na.LoadTouchstoneFile("Channel2", Constants.UploadTouchstoneFileToActiveTraceMemory, file));
			File.Delete(file);
			var re = new double[3];
			var im = new double[3];
			na.Ok(na.MeasurementFetchComplex("Channel3:Measurement1", re, out _, im, out _));
			// Index 2 is the 3e9 point of the grid.
			Assert.Equal(Analyzer.Resonator(3e9, false).Re, re[2], 9);
			Assert.Equal(Analyzer.Resonator(3e9, false).Im, im[2], 9);
			na.Ok(na.MeasurementFetchMemoryComplex("Channel2:Measurement1", re, out int count, im, out _));
			Assert.Equal(3, count);
			Assert.Equal(Analyzer.Resonator(1e9, true).Re, re[0], 9);
			Assert.Contains("File not found", na.Fails(na.LoadTouchstoneFile("Channel3", Constants.UploadTouchstoneFileToSParameters, file)));
		}

		[Fact]
		public void SystemFunctions()
		{
			using var na = Analyzer.Open();
			na.Ok(na.SetAttributeViInt32("Channel1", Attributes.StimulusPoints, 3));
			// The preset must take the 3-point setting back to 201.
			na.Ok(na.SystemPreset());
			na.Ok(na.GetAttributeViInt32("Channel1", Attributes.StimulusPoints, out int points));
			Assert.Equal(201, points);
			string file = Analyzer.TempFile(".bmp");
			na.Ok(na.SaveImage(file));
			// BMP files begin with the bytes B and M, and that is all that is checked of the
			// image.
			Assert.Equal("BM", new string(File.ReadAllBytes(file).Take(2).Select(b => (char)b).ToArray()));
			File.Delete(file);
			// The deleted file's path is used as a directory, so nothing can be written under it.
			Assert.Contains("cannot be written", na.Fails(na.SaveImage(Path.Combine(file, "image.bmp"))));
			// These calls only have to succeed; their effects are not checked.
			na.Ok(na.PrintOut());
			na.Ok(na.AbortPrint());
			na.Ok(na.TestBeepComplete());
			na.Ok(na.TestBeepWarning());
			na.Ok(na.SystemShow());
			na.Ok(na.SystemHide());
		}
	}
}
