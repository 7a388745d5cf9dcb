namespace TestIvi.net
{
    using System;
    using BELVEVEX.Instruments;
	using Ivi.Driver;

	internal class Program
	{
		/// <summary>
		/// Specialized main function for testing Ivi driver.
		/// </summary>
		/// <param name="args">The command line arguments.</param>
		private static void Main(string[] args)
		{
			string resource = "PXI1Slot2"; 

			bool idQuery = false;
			bool reset = true;
			string options = "Visible=true, Simulate=true";

			BELVEVEX.Instruments.NetworkAnalyzer na;

			try
			{
				// Simulate=true in the options lets this run with no hardware at the resource
				// name; reset puts the instrument in a known state before the sweep is configured.
				na = new BELVEVEX.Instruments.NetworkAnalyzer(resource, idQuery, reset, options);
			}
			catch (Ivi.Driver.IOException ex)
			{
				Console.WriteLine(ex.ToString());
				Console.ReadKey();
				return;
			}

			// Only constructor IO failures are caught above; a nonzero status from the measurement
			// is turned into text by the driver before closing.
			int status = RunMeasurement(na);
			if (status != 0) 
			{
				string errorMessage;
				na.ErrorMessage(status, out errorMessage);
				Console.Write("Error: " + errorMessage);
			} 
			na.Close();

			Console.ReadKey();
		}

		/// <summary>
		/// Sets up the sweep and measurement, triggers a single sweep and prints the data.
		/// </summary>
		/// <param name="na">The opened network analyzer.</param>
		/// <returns>The driver status of the first failing call, or 0.</returns>
		private static int RunMeasurement(BELVEVEX.Instruments.NetworkAnalyzer na)
		{
			int status;
			string stringValue = "";
			double[] frequencyData;
			double[] realDataFormatted, imaginaryDataFormatted;

			// Each call returns a driver status; the first nonzero one ends the run and is passed
			// back to Main for its error message.
			if ((status = na.GetAttributeViString("", Attributes.LogicalName, ref stringValue)) != 0)
				return status;
			Console.WriteLine("LogicalName: " + stringValue);

			if ((status = na.GetAttributeViString("", Attributes.DeviceSerialNumber, ref stringValue)) != 0)
				return status;
			Console.WriteLine("Serial: " + stringValue);

			if ((status = na.GetAttributeViInt32("", Attributes.NumberOfPorts, out int intValue)) != 0)
				return status;
			Console.WriteLine("Number of Ports: " + intValue);

			// 1 to 3 GHz over 21 points gives a step of 100 MHz.
			double fStart = 1e9;
			double fStop = 3e9;
			int points = 21;

			status = na.SetAttributeViReal64("Channel1", Attributes.StimulusFrequencyStart, fStart);
			if (status != 0) return status;
			status = na.SetAttributeViReal64("Channel1", Attributes.StimulusFrequencyStop, fStop);
			if(status != 0) return status;
			status = na.SetAttributeViInt32("Channel1", Attributes.StimulusPoints, points);
			if(status != 0) return status;

			// Check that the attributes were set correctly.
			if ((status=na.GetAttributeViReal64("Channel1", Attributes.StimulusFrequencyStart, out fStart)) != 0)
				return status;
			Console.WriteLine("Frequency Start: " + fStart);
			if ((status=na.GetAttributeViReal64("Channel1", Attributes.StimulusFrequencyStop, out fStop)) != 0)
				return status;
			Console.WriteLine("Frequency Stop: " + fStop);
			// get the actual number of points from attribute, could come back different than what specified above
			if ((status=na.GetAttributeViInt32("Channel1", Attributes.StimulusPoints, out points)) != 0)
				return status;
			Console.WriteLine("Points: " + points);

			// use SetParameter to setup both the Measurement and Format
			if ((status = na.MeasurementSetParameter("Channel1:Measurement1", Constants.MeasurementTypeSParam, 1, 1)) != 0)
				return status;
			// set the data format to polar real/imaginary
			status = na.SetAttributeViInt32("Channel1:Measurement1", Attributes.MeasurementFormat, Constants.MeasurementFormatPolarRealImage);
			if (status != 0) return status;


			// set the trigger source to bus, and trigger single sweep
			status = na.SetAttributeViInt32("", Attributes.StimulusTriggerSource, Constants.TriggerSourceBus); 
			if (status != 0) return status; 
			// The trigger source must be set to bus first so that this software trigger starts
			// exactly one sweep before the data is fetched.
			status = na.TriggerSingle("");
			if (status != 0) return status;

			// create data arrays to cover the number of points
			frequencyData = new double[points];
			// All three arrays are sized from the point count read back from the instrument, not
			// the requested 21, so they match what the sweep actually returns.
			realDataFormatted = new double[points];
			imaginaryDataFormatted = new double[points];

			// query the channel for it's frequency sweep data
			if ((status = na.ChannelFrequencyData("Channel1", frequencyData, out points)) != 0)
				return status;
			// query the channel's measurement formatted data
			if ((status = na.MeasurementFetchFormatted("Channel1:Measurement1", realDataFormatted, out points, imaginaryDataFormatted, out points)) != 0)
				return status;

			// output data
			Console.WriteLine ("Frequencies:      Real Data:      Imag Data:");
			// The loop runs over the array length as allocated from the queried point count, so it
			// assumes the fetch calls fill all three arrays to that length.
			for (int i = 0; i < frequencyData.Length; i++)
			{
				Console.WriteLine(
					" " + frequencyData[i] + "    " +
					realDataFormatted[i] + "    " +
					imaginaryDataFormatted[i]);
			}

			return status;
		}
	}
}
