/*
 * Cover session handling and generic attribute access in NetworkAnalyzer. That means construction
 * with and without an option string, init errors thrown as Ivi.Driver.IOException and calls on a
 * dead handle. It also covers the standard driver functions, typed attribute reads and writes,
 * value and capability checks, and the error queue. Each test opens its own session and ends it
 * with using or Close.
 */
using System;
using System.Reflection;
using BELVEVEX.Instruments;
using Xunit;

namespace BELVEVEX.Instruments.Tests
{
	public class SessionTests
	{
		[Fact]
		public void BothConstructorsOpenTheResourceAndClose()
		{
			var na = new NetworkAnalyzer("PXI3Slot7", true, false);
			string name = "";
			na.Ok(na.GetAttributeViString("", Attributes.LogicalName, ref name));
			// The chassis and slot come from the resource name PXI3Slot7, giving 3 and 7.
			na.Ok(na.GetAttributeViInt32("", Attributes.DevicePxiChassis, out int chassis));
			na.Ok(na.GetAttributeViInt32("", Attributes.DevicePxiSlot, out int slot));
			Assert.Equal(("PXI3Slot7", 3, 7), (name, chassis, slot));
			na.Close();

			using (var other = new NetworkAnalyzer("TCPIP0::analyzer::INSTR", false, true, "Simulate=true, Visible=false"))
			{
				other.Ok(other.GetAttributeViString("", Attributes.LogicalName, ref name));
				Assert.Equal("TCPIP0::analyzer::INSTR", name);
			}
		}

		[Fact]
		public void InitFailuresThrowIOExceptionWithTheDriverText()
		{
			// Init failures are not returned as a status: the constructor throws, carrying the
			// driver's message.
			var empty = Assert.Throws<Ivi.Driver.IOException>(() => new NetworkAnalyzer("", false, true));
			Assert.Contains("resource name is empty", empty.Message);
			var option = Assert.Throws<Ivi.Driver.IOException>(() => new NetworkAnalyzer("PXI1Slot2", false, true, "Simulate=true, Visible"));
			Assert.Contains("'Visible' is not Name=Value", option.Message);
		}

		[Fact]
		public void ACallOnAClosedSessionAnswersInvalidSession()
		{
			var na = Analyzer.Open();
			// This reads the private handle field and takes its raw pointer, then closes the
			// session. It then puts a new SessionHandle around that same pointer back, so Reset
			// reaches the driver with a handle it no longer knows.
			var field = typeof(NetworkAnalyzer).GetField("handle", BindingFlags.NonPublic | BindingFlags.Instance);
			IntPtr closed = (SessionHandle)field.GetValue(na);
			na.Close();
			field.SetValue(na, new SessionHandle(closed));
			Assert.Contains("Invalid session", na.Fails(na.Reset()));
		}

		[Fact]
		public void StandardDriverFunctions()
		{
			using var na = Analyzer.Open();
			na.Ok(na.SelfTest(out int result, out string message));
			Assert.Equal((0, "Self test passed"), (result, message));
			na.Ok(na.RevisionQuery(out string driver, out string firmware));
			Assert.NotEmpty(driver);
			Assert.NotEmpty(firmware);

			// Reset brings the points back to 201 after they were set to 51. ResetWithDefaults
			// brings the start frequency back to 100 kHz.
			na.Ok(na.SetAttributeViInt32("Channel2", Attributes.StimulusPoints, 51));
			na.Ok(na.Reset());
			na.Ok(na.GetAttributeViInt32("Channel2", Attributes.StimulusPoints, out int points));
			Assert.Equal(201, points);
			na.Ok(na.SetAttributeViReal64("Channel1", Attributes.StimulusFrequencyStart, 1e9));
			na.Ok(na.ResetWithDefaults());
			na.Ok(na.GetAttributeViReal64("Channel1", Attributes.StimulusFrequencyStart, out double start));
			Assert.Equal(100e3, start);

			na.Ok(na.Disable());
			na.Ok(na.GetAttributeViBoolean("", Attributes.StimulusOutputPowerRfout, out bool rf));
			Assert.False(rf);

			na.Ok(na.LockSession(out bool locked));
			Assert.True(locked);
			na.Ok(na.UnlockSession(out locked));
			Assert.False(locked);
		}

		[Fact]
		public void EachAttributeTypeReadsBackWhatWasSet()
		{
			using var na = Analyzer.Open();
			na.Ok(na.SetAttributeViInt32("Channel3", Attributes.StimulusPoints, 401));
			na.Ok(na.SetAttributeViReal64("Channel3", Attributes.StimulusIfBandwidth, 1e3));
			na.Ok(na.SetAttributeViString("", Attributes.DisplayTitleLabel, "Filter run"));
			na.Ok(na.SetAttributeViBoolean("Channel3:Measurement2", Attributes.MeasurementAveraging, true));
			na.Ok(na.SetAttributeViSession("", Attributes.SystemReadWriteLock, new SessionHandle((IntPtr)1234)));

			string title = "";
			var session = new SessionHandle(IntPtr.Zero);
			na.Ok(na.GetAttributeViInt32("Channel3", Attributes.StimulusPoints, out int points));
			// Channel1 keeps its 201 points, so points are held per channel.
			na.Ok(na.GetAttributeViInt32("Channel1", Attributes.StimulusPoints, out int otherChannel));
			na.Ok(na.GetAttributeViReal64("Channel3", Attributes.StimulusIfBandwidth, out double bandwidth));
			na.Ok(na.GetAttributeViString("", Attributes.DisplayTitleLabel, ref title));
			na.Ok(na.GetAttributeViBoolean("Channel3:Measurement2", Attributes.MeasurementAveraging, out bool averaging));
			na.Ok(na.GetAttributeViSession("", Attributes.SystemReadWriteLock, ref session));
			Assert.Equal((401, 201, 1e3, "Filter run", true, (IntPtr)1234), (points, otherChannel, bandwidth, title, averaging, (IntPtr)session));
		}

		[Fact]
		public void CentreAndSpanStayConsistentWithStartAndStop()
		{
			using var na = Analyzer.Open();
			// Span is set before the center, so start and stop become 2 ± 0.5 GHz. Moving stop to
			// 3.5 GHz with start at 1.5 GHz puts the center at 2.5 GHz.
			na.Ok(na.SetAttributeViReal64("Channel1", Attributes.StimulusFrequencySpan, 1e9));
			na.Ok(na.SetAttributeViReal64("Channel1", Attributes.StimulusFrequencyCenter, 2e9));
			na.Ok(na.GetAttributeViReal64("Channel1", Attributes.StimulusFrequencyStart, out double start));
			na.Ok(na.GetAttributeViReal64("Channel1", Attributes.StimulusFrequencyStop, out double stop));
			Assert.Equal((1.5e9, 2.5e9), (start, stop));
			na.Ok(na.SetAttributeViReal64("Channel1", Attributes.StimulusFrequencyStop, 3.5e9));
			na.Ok(na.GetAttributeViReal64("Channel1", Attributes.StimulusFrequencyCenter, out double center));
			Assert.Equal(2.5e9, center);
		}

		[Fact]
		public void AttributeRulesAnswerWhatWasWrong()
		{
			using var na = Analyzer.Open();
			// Each failure names its cause: a wrong value type, an unknown id, a read-only
			// attribute, an out-of-range value (1 point or a 21 GHz stop), an unknown channel or a
			// misspelled name. The points still read 201 afterwards.
			Assert.Contains("type mismatch", na.Fails(na.SetAttributeViReal64("Channel1", Attributes.StimulusPoints, 11)));
			na.Ok(na.SetAttributeViString("", Attributes.DisplayTitleLabel, "text"));
			Assert.Contains("type mismatch", na.Fails(na.GetAttributeViInt32("", Attributes.DisplayTitleLabel, out _)));
			Assert.Contains("Attribute not supported", na.Fails(na.SetAttributeViInt32("", 1234567, 1)));
			Assert.Contains("read-only", na.Fails(na.SetAttributeViInt32("", Attributes.NumberOfPorts, 2)));
			Assert.Contains("read-only", na.Fails(na.SetAttributeViReal64("", Attributes.StimulusMaxFrequency, 1e9)));
			Assert.Contains("out of range", na.Fails(na.SetAttributeViInt32("Channel1", Attributes.StimulusPoints, 1)));
			Assert.Contains("out of range", na.Fails(na.SetAttributeViReal64("Channel1", Attributes.StimulusFrequencyStop, 21e9)));
			Assert.Contains("repeated capability", na.Fails(na.SetAttributeViInt32("Channel17", Attributes.StimulusPoints, 11)));
			Assert.Contains("repeated capability", na.Fails(na.SetAttributeViInt32("Chanel1", Attributes.StimulusPoints, 11)));
			na.Ok(na.GetAttributeViInt32("Channel1", Attributes.StimulusPoints, out int points));
			Assert.Equal(201, points);
		}

		[Fact]
		public void AttributeNamesAndTheErrorQueue()
		{
			using var na = Analyzer.Open();
			string name = "";
			na.Ok(na.GetAttributeValue("StimulusPoints", out int id));
			na.Ok(na.GetAttributeName(Attributes.PortExtensionsTime, ref name));
			Assert.Equal((Attributes.StimulusPoints, "PortExtensionsTime"), (id, name));

			// GetError returns the latest failure. ErrorQuery takes queued errors oldest first and
			// returns 0 once the queue is empty.
			int first = na.SetAttributeViInt32("Channel1", Attributes.StimulusPoints, 0);
			int second = na.SetAttributeViInt32("", Attributes.NumberOfPorts, 2);
			na.Ok(na.GetError(out int last, out string description));
			Assert.Equal(second, last);
			Assert.Contains("NumberOfPorts", description);
			na.Ok(na.ErrorQuery(out int code, out string text));
			Assert.Equal((first, true), (code, text.Contains("StimulusPoints 0")));
			na.Ok(na.ErrorQuery(out code, out text));
			Assert.Equal((second, true), (code, text.Contains("read-only")));
			na.Ok(na.ErrorQuery(out code, out _));
			Assert.Equal(0, code);
			// This status is only checked for being nonzero.
			Assert.NotEqual(0, na.SetAttributeViInt32("Channel1", 1150013, 0));
			Assert.Contains("no attribute named 'NoSuchAttribute'", na.Fails(na.GetAttributeValue("NoSuchAttribute", out _)));

			// ClearError sets the last error back to 0.
			na.Ok(na.ClearError());
			na.Ok(na.GetError(out last, out _));
			Assert.Equal(0, last);
			na.Ok(na.ErrorMessage(0, out text));
			Assert.Equal("No error", text);
		}
	}
}
