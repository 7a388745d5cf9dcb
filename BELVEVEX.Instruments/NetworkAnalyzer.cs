/*
 * Opens one instrument session through native driver entry points and exposes the native functions
 * as instance methods that share that session. A constructor creates the SessionHandle and hands
 * it to the native initializer by ref. Most methods then pass the stored handle to their native
 * counterpart; the two attribute name and ID lookups pass none. Arguments are adapted on the way
 * in and out: bools travel as 1 or 0 UInt16 values, array sizes are read from the caller's arrays,
 * and text comes back through StringBuilder buffers of fixed capacity. Calls belong between a
 * successful constructor and Dispose or Close, and only the first of those releases the session.
 */
using System;

namespace BELVEVEX.Instruments
{
	/// <summary>
	/// Wrapper over the ElleVikNativeMethods entry points. Only the constructors throw. Every
	/// other method returns the native status unchanged, so callers must check each returned int;
	/// the constructors treat zero as success. Output arrays are allocated by the caller and filled
	/// in place.
	/// </summary>
	public class NetworkAnalyzer : IDisposable
	{
		// Class members
		private SessionHandle	handle;
		/// <summary>
		/// Set once the native close has run, so a second Dispose, a Close after Dispose, or a
		/// later finalizer pass does nothing further. Nothing in this class resets it, so a
		/// disposed instance cannot be reopened.
		/// </summary>
		private bool			disposed;
		
		// Finalizer
		~NetworkAnalyzer()
		{
			// Runs when the garbage collector finalizes an instance that was not released through
			// Dispose(), which suppresses finalization; after Close the disposed flag makes this
			// call return at once. Passing false still closes the native session but leaves the
			// managed SessionHandle object alone, as the usual dispose pattern requires during
			// finalization.
			Dispose(false);
		}
		
		#region Construction and Destruction		
		// Constructors
		public NetworkAnalyzer (
			string resourceName,
			bool idQuery,
			bool reset)
		{	
			// The handle object is created before init because init receives it by ref and may
			// fill in or replace it. The field is assigned first so that the error path below has
			// a handle to pass to error_message.
			handle = new SessionHandle(true);

			// Both flags are narrowed to UInt16 with Convert.ToUInt16, true becoming 1 and false
			// 0; for example idQuery = true and reset = false arrive as 1 and 0.
			int error = ElleVikNativeMethods.init(resourceName, Convert.ToUInt16(idQuery), Convert.ToUInt16(reset), ref handle);
			// Zero is the only status treated as success; any other value, positive or negative,
			// aborts construction.
			if (error != 0)
			{
				// The failure text is read into a StringBuilder of capacity 256. error_message
				// receives only the handle, the failing status and this buffer.
				System.Text.StringBuilder 	errorMessageBuilder = new System.Text.StringBuilder(256);
				ElleVikNativeMethods.error_message(handle,error,errorMessageBuilder);
				// The exception carries only the text from error_message, not the numeric status.
				// The new object is never handed to the caller on this path, so the caller cannot
				// call Dispose or Close on it.
				throw new Ivi.Driver.IOException(errorMessageBuilder.ToString());
			}
		}
		
		/// <summary>
		/// Same flow as the three-argument constructor, except that initialization goes through
		/// InitWithOptions and also carries optionsString. Failures are reported the same way.
		/// </summary>
		public NetworkAnalyzer (
			string resourceName,
			bool idQuery,
			bool reset,
			string optionsString)
		{	
			handle = new SessionHandle(true);

			// optionsString is forwarded without any check or parsing here; what it may contain is
			// decided by the native initializer.
			int error = ElleVikNativeMethods.InitWithOptions(resourceName, Convert.ToUInt16(idQuery), Convert.ToUInt16(reset), optionsString, ref handle);
			if (error != 0)
			{
				// Same 256-capacity buffer and error_message lookup as the other constructor,
				// using the handle as InitWithOptions left it.
				System.Text.StringBuilder 	errorMessageBuilder = new System.Text.StringBuilder(256);
				ElleVikNativeMethods.error_message(handle,error,errorMessageBuilder);
				throw new Ivi.Driver.IOException(errorMessageBuilder.ToString());
			}
		}
		#endregion
		
		// Driver
		#region Standard Driver Functions
		
		public int SelfTest (out int testResult, out string testMessage)
		{
			// self_test receives this 256-capacity buffer with no length argument, unlike GetError
			// and GetAttributeName further down, which pass the capacity along.
			System.Text.StringBuilder testMessageBuilder = new System.Text.StringBuilder(256);

			int error = ElleVikNativeMethods.self_test(handle,out testResult,testMessageBuilder);
			// Both outputs are assigned whatever the status, so after a failure testMessage holds
			// whatever text the call left in the buffer.
			testMessage = testMessageBuilder.ToString();
			return error;
		}
        
		public int Reset ()
		{

			int error = ElleVikNativeMethods.reset(handle);
			return error;
		}
        
		public int RevisionQuery (out string driverRevision, out string firmwareRevision)
		{
			// Each revision string gets its own 256-capacity buffer, and as in SelfTest no length
			// is passed with either.
			System.Text.StringBuilder driverRevisionBuilder = new System.Text.StringBuilder(256);
			System.Text.StringBuilder firmwareRevisionBuilder = new System.Text.StringBuilder(256);

			int error = ElleVikNativeMethods.revision_query(handle,driverRevisionBuilder,firmwareRevisionBuilder);
			// Both strings are copied out even when the returned status is nonzero.
			driverRevision = driverRevisionBuilder.ToString();
			firmwareRevision = firmwareRevisionBuilder.ToString();
			return error;
		}
        
		public int ResetWithDefaults ()
		{

			int error = ElleVikNativeMethods.ResetWithDefaults(handle);
			return error;
		}
        
		public int Disable ()
		{

			int error = ElleVikNativeMethods.Disable(handle);
			return error;
		}
        
		/// <summary>
		/// The native flag arrives as a UInt16 and goes through Convert.ToBoolean, so any nonzero
		/// value becomes true, not just 1; for instance 2 maps to true and 0 to false.
		/// </summary>
		public int LockSession (out bool callerHasLock)
		{
			UInt16 callerHasLockNative;

			int error = ElleVikNativeMethods.LockSession(handle,out callerHasLockNative);
			callerHasLock = Convert.ToBoolean(callerHasLockNative);
			return error;
		}
        
		/// <summary>
		/// callerHasLock reports the flag the native unlock call returns, converted the same way as
		/// in LockSession.
		/// </summary>
		public int UnlockSession (out bool callerHasLock)
		{
			UInt16 callerHasLockNative;

			int error = ElleVikNativeMethods.UnlockSession(handle,out callerHasLockNative);
			callerHasLock = Convert.ToBoolean(callerHasLockNative);
			return error;
		}
        
		/// <summary>
		/// The attribute setters forward repeatedCapabilitiesID and attributeID unchanged. This
		/// wrapper does no lookup or validation of them, so any check happens inside the native
		/// call.
		/// </summary>
		public int SetAttributeViInt32 (string repeatedCapabilitiesID, int attributeID, int value)
		{

			int error = ElleVikNativeMethods.SetAttributeViInt32(handle,repeatedCapabilitiesID,attributeID,value);
			return error;
		}
        
		public int SetAttributeViReal64 (string repeatedCapabilitiesID, int attributeID, double value)
		{

			int error = ElleVikNativeMethods.SetAttributeViReal64(handle,repeatedCapabilitiesID,attributeID,value);
			return error;
		}
        
		public int SetAttributeViString (string repeatedCapabilitiesID, int attributeID, string value)
		{

			int error = ElleVikNativeMethods.SetAttributeViString(handle,repeatedCapabilitiesID,attributeID,value);
			return error;
		}
        
		public int SetAttributeViBoolean (string repeatedCapabilitiesID, int attributeID, bool value)
		{

			// The bool is narrowed to UInt16 here, true as 1 and false as 0, the same conversion
			// the constructors use for their flags.
			int error = ElleVikNativeMethods.SetAttributeViBoolean(handle,repeatedCapabilitiesID,attributeID,Convert.ToUInt16(value));
			return error;
		}
        
		/// <summary>
		/// The SessionHandle argument is sent as the attribute value. It is separate from the
		/// handle field, which selects the session the call goes to.
		/// </summary>
		public int SetAttributeViSession (string repeatedCapabilitiesID, int attributeID, SessionHandle value)
		{

			int error = ElleVikNativeMethods.SetAttributeViSession(handle,repeatedCapabilitiesID,attributeID,value);
			return error;
		}
        
		/// <summary>
		/// The out int is filled directly by the native call with no managed-side conversion, as in
		/// the Real64 getter below.
		/// </summary>
		public int GetAttributeViInt32 (string repeatedCapabilitiesID, int attributeID, out int value)
		{

			int error = ElleVikNativeMethods.GetAttributeViInt32(handle,repeatedCapabilitiesID,attributeID,out value);
			return error;
		}
        
		public int GetAttributeViReal64 (string repeatedCapabilitiesID, int attributeID, out double value)
		{

			int error = ElleVikNativeMethods.GetAttributeViReal64(handle,repeatedCapabilitiesID,attributeID,out value);
			return error;
		}
        
		/// <summary>
		/// value is taken by ref, but its incoming content is never read. It is overwritten with
		/// the buffer text after the call, whatever the status.
		/// </summary>
		public int GetAttributeViString (string repeatedCapabilitiesID, int attributeID, ref string value)
		{
			// Attribute strings use capacity 127 rather than the 256 used elsewhere.
			// StringBuilder(127) has Capacity 127, so the native call is told a buffer size of
			// exactly 127.
			System.Text.StringBuilder valueBuilder = new System.Text.StringBuilder(127);

			int error = ElleVikNativeMethods.GetAttributeViString(handle,repeatedCapabilitiesID,attributeID,valueBuilder.Capacity,valueBuilder);
			value = valueBuilder.ToString();
			return error;
		}
        
		public int GetAttributeViBoolean (string repeatedCapabilitiesID, int attributeID, out bool value)
		{
			UInt16 valueNative;

			int error = ElleVikNativeMethods.GetAttributeViBoolean(handle,repeatedCapabilitiesID,attributeID,out valueNative);
			// Any nonzero UInt16 from the native side becomes true.
			value = Convert.ToBoolean(valueNative);
			return error;
		}
        
		public int GetAttributeViSession (string repeatedCapabilitiesID, int attributeID, ref SessionHandle value)
		{

			// value is passed by ref, so the native call may replace the caller's SessionHandle
			// with another one.
			int error = ElleVikNativeMethods.GetAttributeViSession(handle,repeatedCapabilitiesID,attributeID,ref value);
			return error;
		}
        
		#endregion
        		
		// Sweep settings
		#region Sweep Settings
		
		public int ConfigureSweep (string repeatedCapabilitiesID, int numberOfPoints, int sweepMode)
		{
			// numberOfPoints and sweepMode are forwarded as plain ints, with no range check on the
			// managed side.
			int error = ElleVikNativeMethods.ConfigureSweep(handle,repeatedCapabilitiesID,numberOfPoints,sweepMode);
			return error;
		}
        
		/// <summary>
		/// Both doubles go through unchanged; units and limits are whatever the native call
		/// applies.
		/// </summary>
		public int ConfigureFrequencyCenterSpan (string repeatedCapabilitiesID, double centerFrequency, double frequencySpan)
		{
			int error = ElleVikNativeMethods.ConfigureFrequencyCenterSpan(handle,repeatedCapabilitiesID,centerFrequency,frequencySpan);
			return error;
		}
        
		/// <summary>
		/// No check here that startFrequency is below stopFrequency; the pair is forwarded as
		/// given.
		/// </summary>
		public int ConfigureFrequencyStartStop (string repeatedCapabilitiesID, double startFrequency, double stopFrequency)
		{
			int error = ElleVikNativeMethods.ConfigureFrequencyStartStop(handle,repeatedCapabilitiesID,startFrequency,stopFrequency);
			return error;
		}
        
		/// <summary>
		/// The power pair is forwarded unchanged, like the frequency setters above.
		/// </summary>
		public int ConfigurePowerStartStop (string repeatedCapabilitiesID, double startPower, double stopPower)
		{
			int error = ElleVikNativeMethods.ConfigurePowerStartStop(handle,repeatedCapabilitiesID,startPower,stopPower);
			return error;
		}
        
		/// <summary>
		/// centerPower and spanPower pass through with no check on the sign of the span.
		/// </summary>
		public int ConfigurePowerCenterSpan (string repeatedCapabilitiesID, double centerPower, double spanPower)
		{
			int error = ElleVikNativeMethods.ConfigurePowerCenterSpan(handle,repeatedCapabilitiesID,centerPower,spanPower);
			return error;
		}
        
		#endregion
        		
		// Segmented sweep settings
		#region Segmented Sweep Settings

		public int SetSegmentData (string repeatedCapabilitiesID, double[] startFrequencies, double[] stopFrequencies, int[] numberPoints, bool listIFBandwidth, double[] ifBandwidthValues, bool listPower, double[] powerValues, bool listDelay, double[] delayValues, bool listTime, double[] timeValues)
		{
			// Only startFrequencies.Length is sent as the segment count. The other six arrays are
			// passed without their own lengths, so all of them should be at least that long; three
			// segments means arrays of three elements and arraySize 3. A null startFrequencies
			// throws NullReferenceException here, before any native call.
			int arraySize = startFrequencies.Length;

			// Each list flag is sent as 1 or 0 next to the value array it governs.
			int error = ElleVikNativeMethods.SetSegmentData(handle,repeatedCapabilitiesID,arraySize,startFrequencies,stopFrequencies,numberPoints,Convert.ToUInt16(listIFBandwidth),ifBandwidthValues,Convert.ToUInt16(listPower),powerValues,Convert.ToUInt16(listDelay),delayValues,Convert.ToUInt16(listTime),timeValues);
			return error;
		}
		
		/// <summary>
		/// The arrays are output buffers that the caller allocates and the native call fills in
		/// place. segmentCount and the four list flags come back as outs.
		/// </summary>
		public int GetSegmentData (string repeatedCapabilitiesID, out int segmentCount, double[] startFrequencies, double[] stopFrequencies, int[] numberPoints, out bool listIFBandwidth, double[] ifBandwidthValues, out bool listPower, double[] powerValues, out bool listDelay, double[] delayValues, out bool listTime, double[] timeValues)
		{
			UInt16 listIFBandwidthNative;
			UInt16 listPowerNative;
			UInt16 listDelayNative;
			UInt16 listTimeNative;
			// arraySize tells the native call how much room the caller's arrays have, measured
			// from startFrequencies alone. segmentCount is returned separately from it.
			int arraySize = startFrequencies.Length;

			// The four flags are received into UInt16 locals first, because the native side
			// reports them as 16-bit values rather than as .NET bools.
			int error = ElleVikNativeMethods.GetSegmentData(handle,repeatedCapabilitiesID,arraySize,out segmentCount,startFrequencies,stopFrequencies,numberPoints,out listIFBandwidthNative,ifBandwidthValues,out listPowerNative,powerValues,out listDelayNative,delayValues,out listTimeNative,timeValues);
			// Each flag maps to true for any nonzero value and to false for zero.
			listIFBandwidth = Convert.ToBoolean(listIFBandwidthNative);
			listPower = Convert.ToBoolean(listPowerNative);
			listDelay = Convert.ToBoolean(listDelayNative);
			listTime = Convert.ToBoolean(listTimeNative);
			return error;
		}

		public int SaveSegmentTable (string repeatedCapabilitiesID, string fileName)
		{
			// fileName is forwarded unchanged; how the path is resolved is up to the native call.
			int error = ElleVikNativeMethods.SaveSegmentTable(handle,repeatedCapabilitiesID,fileName);
			return error;
		}

		public int RecallSegmentTable (string repeatedCapabilitiesID, string fileName)
		{

			// Same forwarding as SaveSegmentTable, in the loading direction.
			int error = ElleVikNativeMethods.RecallSegmentTable(handle,repeatedCapabilitiesID,fileName);
			return error;
		}
				
		#endregion
				
		// Triggering
		#region Triggering

		public int HoldAllChannels (string repeatedCapabilitiesID)
		{

			// The trigger calls take only the session and the channel selector; nothing is cached
			// on the managed side between them.
			int error = ElleVikNativeMethods.HoldAllChannels(handle,repeatedCapabilitiesID);
			return error;
		}

		public int ContinuousAllChannels (string repeatedCapabilitiesID)
		{

			int error = ElleVikNativeMethods.ContinuousAllChannels(handle,repeatedCapabilitiesID);
			return error;
		}

		public int TriggerInit (string repeatedCapabilitiesID)
		{

			// TriggerInit forwards the selector string with no managed-side check of its format.
			int error = ElleVikNativeMethods.TriggerInit(handle,repeatedCapabilitiesID);
			return error;
		}

		public int WaitForTriggerState (int state, int timeoutMilliseconds)
		{

			// This wait takes no channel selector. state is a plain int code with no enumeration
			// applied here, and timeoutMilliseconds is forwarded as given.
			int error = ElleVikNativeMethods.WaitForTriggerState(handle,state,timeoutMilliseconds);
			return error;
		}

		public int WaitForSweepComplete (int timeoutMilliseconds)
		{

			// There is no managed-side timer; the calling thread blocks for as long as the native
			// wait runs.
			int error = ElleVikNativeMethods.WaitForSweepComplete(handle,timeoutMilliseconds);
			return error;
		}

		public int WaitForOperationComplete (int timeoutMilliseconds)
		{

			// Like WaitForSweepComplete, this blocks the caller for the duration of the native
			// call.
			int error = ElleVikNativeMethods.WaitForOperationComplete(handle,timeoutMilliseconds);
			return error;
		}

		public int TriggerSingle (string repeatedCapabilitiesID)
		{

			int error = ElleVikNativeMethods.TriggerSingle(handle,repeatedCapabilitiesID);
			return error;
		}

		public int TriggerSingleAndWait (string repeatedCapabilitiesID, int timeoutMilliseconds)
		{
			// A single native call; this wrapper does not combine TriggerSingle with
			// WaitForSweepComplete itself.
			int error = ElleVikNativeMethods.TriggerSingleAndWait(handle,repeatedCapabilitiesID,timeoutMilliseconds);
			return error;
		}
        
		public int TriggerImmediate (string repeatedCapabilitiesID)
		{
			int error = ElleVikNativeMethods.TriggerImmediate(handle,repeatedCapabilitiesID);
			return error;
		}

		public int TriggerRestart (string repeatedCapabilitiesID)
		{

			int error = ElleVikNativeMethods.TriggerRestart(handle,repeatedCapabilitiesID);
			return error;
		}
        
		#endregion
				
		// Measurement Settings
		#region Measurement Settings

		public int MeasurementSetParameter (string repeatedCapabilitiesID, int measurementType, int newReceiverPort, int newSourcePort)
		{
			// measurementType and both port numbers are sent as plain ints, without checking them
			// against any known list.
			int error = ElleVikNativeMethods.MeasurementSetParameter(handle,repeatedCapabilitiesID,measurementType,newReceiverPort,newSourcePort);
			return error;
		}
        
		public int MeasurementGetParameter (string repeatedCapabilitiesID, out int measurementType, out int receiverPort, out int sourcePort)
		{
			// All three outs are filled directly by the native call.
			int error = ElleVikNativeMethods.MeasurementGetParameter(handle,repeatedCapabilitiesID,out measurementType,out receiverPort,out sourcePort);
			return error;
		}
        
		public int MeasurementAutoScale (string repeatedCapabilitiesID)
		{
			// Acts on the selected channel or trace only; no data is returned to the caller.
			int error = ElleVikNativeMethods.MeasurementAutoScale(handle,repeatedCapabilitiesID);
			return error;
		}
        
		public int MeasurementAutoRefValue (string repeatedCapabilitiesID)
		{
			int error = ElleVikNativeMethods.MeasurementAutoRefValue(handle,repeatedCapabilitiesID);
			return error;
		}
        
		public int ClearAverage (string repeatedCapabilitiesID)
		{
			// Forwards the selector; the managed side keeps no averaging state.
			int error = ElleVikNativeMethods.ClearAverage(handle,repeatedCapabilitiesID);
			return error;
		}
		
		#endregion
        		
		// Measurement Functions
		#region Measurement Functions

		public int ChannelFrequencyData (string repeatedCapabilitiesID, double[] retValues, out int returnSize)
		{
			// retValues.Length tells the native call how much room it has; a 1601-element array
			// sends 1601. The count of values written comes back through returnSize.
			int arraySize = retValues.Length;

			int error = ElleVikNativeMethods.ChannelFrequencyData(handle,repeatedCapabilitiesID,arraySize,retValues,out returnSize);
			return error;
		}

		public int MeasurementFetchX (string repeatedCapabilitiesID, double[] retValues, out int returnSize)
		{
			// Same sizing rule as ChannelFrequencyData: capacity from the array length, count
			// through returnSize.
			int arraySize = retValues.Length;

			int error = ElleVikNativeMethods.MeasurementFetchX(handle,repeatedCapabilitiesID,arraySize,retValues,out returnSize);
			return error;
		}

		public int MeasurementFetchFormatted (string repeatedCapabilitiesID, double[] realValues, out int realReturnSize, double[] imagValues, out int returnImagSize)
		{
			// Each array is measured on its own and has its own returned count. With 201-element
			// arrays both sizes are 201; an empty imagValues sends 0 for that side only.
			int realArraySize = realValues.Length;
			int imagArraySize = imagValues.Length;

			int error = ElleVikNativeMethods.MeasurementFetchFormatted(handle,repeatedCapabilitiesID,realArraySize,realValues,out realReturnSize,imagArraySize,imagValues,out returnImagSize);
			return error;
		}

		public int MeasurementFetchComplex (string repeatedCapabilitiesID, double[] realValues, out int realReturnSize, double[] imagValues, out int returnImagSize)
		{
			// Same paired sizing as MeasurementFetchFormatted; the real and imaginary parts are
			// separate caller arrays.
			int realArraySize = realValues.Length;
			int imagArraySize = imagValues.Length;

			int error = ElleVikNativeMethods.MeasurementFetchComplex(handle,repeatedCapabilitiesID,realArraySize,realValues,out realReturnSize,imagArraySize,imagValues,out returnImagSize);
			return error;
		}

		public int MeasurementFetchMemoryFormatted (string repeatedCapabilitiesID, double[] realValues, out int realReturnSize, double[] imagValues, out int imagReturnSize)
		{
			// The memory fetches marshal exactly like the live-data fetches above, with two sizes
			// and two returned counts.
			int realArraySize = realValues.Length;
			int imagArraySize = imagValues.Length;

			int error = ElleVikNativeMethods.MeasurementFetchMemoryFormatted(handle,repeatedCapabilitiesID,realArraySize,realValues,out realReturnSize,imagArraySize,imagValues,out imagReturnSize);
			return error;
		}

		public int MeasurementFetchMemoryComplex (string repeatedCapabilitiesID, double[] realValues, out int realReturnSize, double[] imagValues, out int imagReturnSize)
		{
			// Same pairing as MeasurementFetchMemoryFormatted.
			int realArraySize = realValues.Length;
			int imagArraySize = imagValues.Length;

			int error = ElleVikNativeMethods.MeasurementFetchMemoryComplex(handle,repeatedCapabilitiesID,realArraySize,realValues,out realReturnSize,imagArraySize,imagValues,out imagReturnSize);
			return error;
		}

		public int FunctionExecute (string repeatedCapabilitiesID)
		{
			int error = ElleVikNativeMethods.FunctionExecute(handle,repeatedCapabilitiesID);
			return error;
		}

		public int GetCalculatedFunctionData (string repeatedCapabilitiesID, double[] responseValues, double[] stimulusValues, out int returnSize)
		{
			// Only responseValues is measured, so stimulusValues must offer at least the same
			// number of elements.
			int arraySize = responseValues.Length;

			int error = ElleVikNativeMethods.GetCalculatedFunctionData(handle,repeatedCapabilitiesID,arraySize,responseValues,stimulusValues,out returnSize);
			return error;
		}

		public int GetMaxChannelCount (out int channelCount)
		{

			// channelCount is written directly by the native call and is not cached here.
			int error = ElleVikNativeMethods.GetMaxChannelCount(handle,out channelCount);
			return error;
		}
        
		public int GetMaxTraceCount (out int traceCount)
		{

			// Like GetMaxChannelCount, each call queries the native side again.
			int error = ElleVikNativeMethods.GetMaxTraceCount(handle,out traceCount);
			return error;
		}
        
		public int MeasurementDataToMemory (string repeatedCapabilitiesID)
		{
			// Forwards the selector with no managed-side bookkeeping of what is held in memory.
			int error = ElleVikNativeMethods.MeasurementDataToMemory(handle,repeatedCapabilitiesID);
			return error;
		}

		public int TraceHoldRestart (string repeatedCapabilitiesID)
		{
			int error = ElleVikNativeMethods.TraceHoldRestart(handle,repeatedCapabilitiesID);
			return error;
		}
        
		public int DisplaySetDefaults ()
		{
			// Takes only the session handle; no channel selector applies.
			int error = ElleVikNativeMethods.DisplaySetDefaults(handle);
			return error;
		}

		#endregion
        		
		// Calibration Functions
		#region Calibration Functions

		public int InitUserCal (string repeatedCapabilitiesID, int calibrationType, int receiverPort, int sourcePort)
		{
			// calibrationType and both ports go through as plain ints.
			int error = ElleVikNativeMethods.InitUserCal(handle,repeatedCapabilitiesID,calibrationType,receiverPort,sourcePort);
			return error;
		}

		public int InitNPortUserCal (string repeatedCapabilitiesID, int calibrationType, int[] portList)
		{
			// No element count accompanies portList, unlike the array methods that pass a length.
			int error = ElleVikNativeMethods.InitNPortUserCal(handle,repeatedCapabilitiesID,calibrationType,portList);
			return error;
		}

		public int PerformCalibrationAction (string repeatedCapabilitiesID, int receiverPort, int sourcePort, int actionType)
		{
			// actionType is a plain int code forwarded without mapping.
			int error = ElleVikNativeMethods.PerformCalibrationAction(handle,repeatedCapabilitiesID,receiverPort,sourcePort,actionType);
			return error;
		}
        
		public int ApplyCalibration (string repeatedCapabilitiesID)
		{
			// Each calibration step is a separate native call; any ordering between InitUserCal,
			// the actions and ApplyCalibration is enforced by the native side, not here.
			int error = ElleVikNativeMethods.ApplyCalibration(handle,repeatedCapabilitiesID);
			return error;
		}

		public int ApplySimplifiedCalibration (string repeatedCapabilitiesID)
		{
			int error = ElleVikNativeMethods.ApplySimplifiedCalibration(handle,repeatedCapabilitiesID);
			return error;
		}

		public int CancelCalibration (string repeatedCapabilitiesID)
		{
			// Forwards the selector only.
			int error = ElleVikNativeMethods.CancelCalibration(handle,repeatedCapabilitiesID);
			return error;
		}

		public int ResetCalibration (string repeatedCapabilitiesID)
		{
			int error = ElleVikNativeMethods.ResetCalibration(handle,repeatedCapabilitiesID);
			return error;
		}
        
		public int GetCalibrationInfo (string repeatedCapabilitiesID, int receiverPort, int sourcePort, out string value)
		{
			// Same 127-character buffer as GetAttributeViString, and Capacity passes 127 as the
			// size. value is assigned whatever the status.
			System.Text.StringBuilder valueBuilder = new System.Text.StringBuilder(127);

			int error = ElleVikNativeMethods.GetCalibrationInfo(handle,repeatedCapabilitiesID,receiverPort,sourcePort,valueBuilder.Capacity,valueBuilder);
			value = valueBuilder.ToString();
			return error;
		}
        
		public int PerformUnkThru2PortCal (string repeatedCapabilitiesID, int port1, int port2)
		{
			// Both port numbers are forwarded as given, with no check that they differ.
			int error = ElleVikNativeMethods.PerformUnkThru2PortCal(handle,repeatedCapabilitiesID,port1,port2);
			return error;
		}
		
		public int CalStandardInsert (string repeatedCapabilitiesID)
		{
			// The insert and remove calls carry only the selector.
			int error = ElleVikNativeMethods.CalStandardInsert(handle,repeatedCapabilitiesID);
			return error;
		}

		public int CalStandardRemove (string repeatedCapabilitiesID)
		{
			int error = ElleVikNativeMethods.CalStandardRemove(handle,repeatedCapabilitiesID);
			return error;
		}

		public int SetCalStandardS1PData (string repeatedCapabilitiesID, double[] stimulusValues, double[] realS11Values, double[] imageS11Values)
		{
			// stimulusValues.Length sizes all three arrays, so the real and imaginary S11 arrays
			// need at least that many elements.
			int arraySize = stimulusValues.Length;

			int error = ElleVikNativeMethods.SetCalStandardS1PData(handle,repeatedCapabilitiesID,arraySize,stimulusValues,realS11Values,imageS11Values);
			return error;
		}

		public int GetCalStandardS1PData (string repeatedCapabilitiesID, double[] stimulusValues, double[] realS11Values, double[] imageS11Values, out int returnSize)
		{
			// The caller's arrays are filled in place, and returnSize reports the count the native
			// call gives back.
			int stimulusArraySize = stimulusValues.Length;

			int error = ElleVikNativeMethods.GetCalStandardS1PData(handle,repeatedCapabilitiesID,stimulusArraySize,stimulusValues,realS11Values,imageS11Values,out returnSize);
			return error;
		}

		public int SetCalStandardS2PData (string repeatedCapabilitiesID, double[] stimulusValues, double[] realS11Values, double[] imageS11Values, double[] realS21Values, double[] imageS21Values, double[] realS12Values, double[] imageS12Values, double[] realS22Values, double[] imageS22Values)
		{
			// One size covers all nine arrays; 401 stimulus points means 401 elements in each of
			// the eight S-parameter arrays as well.
			int arraySize = stimulusValues.Length;

			int error = ElleVikNativeMethods.SetCalStandardS2PData(handle,repeatedCapabilitiesID,arraySize,stimulusValues,realS11Values,imageS11Values,realS21Values,imageS21Values,realS12Values,imageS12Values,realS22Values,imageS22Values);
			return error;
		}
        
		public int GetCalStandardS2PData (string repeatedCapabilitiesID, double[] stimulusValues, double[] realS11Values, double[] imageS11Values, double[] realS21Values, double[] imageS21Values, double[] realS12Values, double[] imageS12Values, double[] realS22Values, double[] imageS22Values, out int returnSize)
		{
			// Only the stimulus array is measured, as in SetCalStandardS2PData, and the eight
			// parameter arrays are filled in place.
			int stimulusArraySize = stimulusValues.Length;

			int error = ElleVikNativeMethods.GetCalStandardS2PData(handle,repeatedCapabilitiesID,stimulusArraySize,stimulusValues,realS11Values,imageS11Values,realS21Values,imageS21Values,realS12Values,imageS12Values,realS22Values,imageS22Values,out returnSize);
			return error;
		}
		
		public int SetCalKitOrderOpen (int port, int stdNumber)
		{
			// The cal-kit order calls take no channel selector; they address the session with a
			// port and a standard number only.
			int error = ElleVikNativeMethods.SetCalKitOrderOpen(handle,port,stdNumber);
			return error;
		}

		public int SetCalKitOrderShort (int port, int stdNumber)
		{
			int error = ElleVikNativeMethods.SetCalKitOrderShort(handle,port,stdNumber);
			return error;
		}

		public int SetCalKitOrderLoad (int port, int stdNumber)
		{
			int error = ElleVikNativeMethods.SetCalKitOrderLoad(handle,port,stdNumber);
			return error;
		}

		public int SetCalKitOrderThru (int receiverPort, int sourcePort, int stdNumber)
		{
			// Thru, TRL line and TRL thru take a receiver and source port pair, while open, short,
			// load and TRL reflect take one port.
			int error = ElleVikNativeMethods.SetCalKitOrderThru(handle,receiverPort,sourcePort,stdNumber);
			return error;
		}

		public int SetCalKitOrderTrlLine (int receiverPort, int sourcePort, int stdNumber)
		{
			int error = ElleVikNativeMethods.SetCalKitOrderTrlLine(handle,receiverPort,sourcePort,stdNumber);
			return error;
		}

		public int SetCalKitOrderTrlThru (int receiverPort, int sourcePort, int stdNumber)
		{
			int error = ElleVikNativeMethods.SetCalKitOrderTrlThru(handle,receiverPort,sourcePort,stdNumber);
			return error;
		}

		public int SetCalKitOrderTrlReflect (int port, int stdNumber)
		{
			int error = ElleVikNativeMethods.SetCalKitOrderTrlReflect(handle,port,stdNumber);
			return error;
		}
        
		public int GetCalKitOrderOpen (int port, out int stdNumber)
		{
			// Each getter writes stdNumber directly through the out parameter.
			int error = ElleVikNativeMethods.GetCalKitOrderOpen(handle,port,out stdNumber);
			return error;
		}
        
		public int GetCalKitOrderShort (int port, out int stdNumber)
		{
			int error = ElleVikNativeMethods.GetCalKitOrderShort(handle,port,out stdNumber);
			return error;
		}
        
		public int GetCalKitOrderLoad (int port, out int stdNumber)
		{
			int error = ElleVikNativeMethods.GetCalKitOrderLoad(handle,port,out stdNumber);
			return error;
		}
        
		public int GetCalKitOrderThru (int receiverPort, int sourcePort, out int stdNumber)
		{
			// The pair of ports selects which thru entry is read.
			int error = ElleVikNativeMethods.GetCalKitOrderThru(handle,receiverPort,sourcePort,out stdNumber);
			return error;
		}
        
		public int GetCalKitOrderTrlLine (int receiverPort, int sourcePort, out int stdNumber)
		{
			int error = ElleVikNativeMethods.GetCalKitOrderTrlLine(handle,receiverPort,sourcePort,out stdNumber);
			return error;
		}
        
		public int GetCalKitOrderTrlThru (int receiverPort, int sourcePort, out int stdNumber)
		{
			int error = ElleVikNativeMethods.GetCalKitOrderTrlThru(handle,receiverPort,sourcePort,out stdNumber);
			return error;
		}
        
		public int GetCalKitOrderTrlReflect (int port, out int stdNumber)
		{
			int error = ElleVikNativeMethods.GetCalKitOrderTrlReflect(handle,port,out stdNumber);
			return error;
		}
        
		public int SetSubclassStdOrder (int subclassNumber)
		{
			// subclassNumber is forwarded as a plain int.
			int error = ElleVikNativeMethods.SetSubclassStdOrder(handle,subclassNumber);
			return error;
		}
        
		public int GetSubclassStdOrder (out int subclassNumber)
		{
			// subclassNumber is filled directly by the native call.
			int error = ElleVikNativeMethods.GetSubclassStdOrder(handle,out subclassNumber);
			return error;
		}
        
		public int CalKitRestore ()
		{
			// Takes only the session handle; no kit index is given.
			int error = ElleVikNativeMethods.CalKitRestore(handle);
			return error;
		}
		
		public int CalKitSaveToFile (int kitIndex, string fileName)
		{
			// kitIndex and fileName are forwarded as given.
			int error = ElleVikNativeMethods.CalKitSaveToFile(handle,kitIndex,fileName);
			return error;
		}

		public int CalKitLoadFromFile (int kitIndex, string fileName)
		{
			// Same arguments as CalKitSaveToFile, in the loading direction.
			int error = ElleVikNativeMethods.CalKitLoadFromFile(handle,kitIndex,fileName);
			return error;
		}

		#endregion

		// Power Sensor Functions
		#region Power Sensor Functions

		public int ExportLossTable (string repeatedCapabilitiesID, string fileName)
		{
			// fileName goes to the native call unchanged.
			int error = ElleVikNativeMethods.ExportLossTable(handle,repeatedCapabilitiesID,fileName);
			return error;
		}

		public int ImportLossTable (string repeatedCapabilitiesID, string fileName)
		{
			// Same forwarding as ExportLossTable.
			int error = ElleVikNativeMethods.ImportLossTable(handle,repeatedCapabilitiesID,fileName);
			return error;
		}

		public int TakePowerCalSweep (string repeatedCapabilitiesID)
		{
			// Runs on the selected channel with no data returned here.
			int error = ElleVikNativeMethods.TakePowerCalSweep(handle,repeatedCapabilitiesID);
			return error;
		}

		public int PowerSensorZeroing (string repeatedCapabilitiesID)
		{

			// Forwards the selector only.
			int error = ElleVikNativeMethods.PowerSensorZeroing(handle,repeatedCapabilitiesID);
			return error;
		}

		public int GetPowerCalibrationTable (string repeatedCapabilitiesID, double[] powerValues, out int returnSize)
		{
			// powerValues.Length sets the capacity sent to the native call, and returnSize carries
			// back the count.
			int arraySize = powerValues.Length;

			int error = ElleVikNativeMethods.GetPowerCalibrationTable(handle,repeatedCapabilitiesID,arraySize,powerValues,out returnSize);
			return error;
		}

		public int SetPowerCalibrationTable (string repeatedCapabilitiesID, double[] powerValues)
		{
			// The whole array length is sent; there is no separate count for using only part of
			// it.
			int arraySize = powerValues.Length;

			int error = ElleVikNativeMethods.SetPowerCalibrationTable(handle,repeatedCapabilitiesID,arraySize,powerValues);
			return error;
		}

		public int GetPowerLossCompensationTable (string repeatedCapabilitiesID, double[] frequencyValues, double[] lossValues, out int returnSize)
		{
			// Only frequencyValues is measured, so lossValues should be at least as long.
			int arraySize = frequencyValues.Length;

			int error = ElleVikNativeMethods.GetPowerLossCompensationTable(handle,repeatedCapabilitiesID,arraySize,frequencyValues,lossValues,out returnSize);
			return error;
		}

		public int SetPowerLossCompensationTable (string repeatedCapabilitiesID, double[] frequencyValues, double[] lossValues)
		{
			// Same single-size rule as the getter: frequencyValues.Length covers both arrays.
			int arraySize = frequencyValues.Length;

			int error = ElleVikNativeMethods.SetPowerLossCompensationTable(handle,repeatedCapabilitiesID,arraySize,frequencyValues,lossValues);
			return error;
		}

		#endregion
				
		// Port Extension Functions
		#region Port Extension Functions

		public int MeasurePortExtensionShort (string repeatedCapabilitiesID)
		{
			// The short and open port-extension measurements carry only the selector.
			int error = ElleVikNativeMethods.MeasurePortExtensionShort(handle,repeatedCapabilitiesID);
			return error;
		}

		public int MeasurePortExtensionOpen (string repeatedCapabilitiesID)
		{
			int error = ElleVikNativeMethods.MeasurePortExtensionOpen(handle,repeatedCapabilitiesID);
			return error;
		}

		#endregion

		// AutoCal Functions
		#region AutoCal Functions

		public int ExecuteAutoOrientation ()
		{

			// Takes no channel selector; it acts on the session as a whole.
			int error = ElleVikNativeMethods.ExecuteAutoOrientation(handle);
			return error;
		}

		public int ExecuteAutoCalCalibration (string repeatedCapabilitiesID, int autoCalType, int receiverPort, int sourcePort)
		{
			// autoCalType and both ports are forwarded as plain ints.
			int error = ElleVikNativeMethods.ExecuteAutoCalCalibration(handle,repeatedCapabilitiesID,autoCalType,receiverPort,sourcePort);
			return error;
		}
        
		public int ExecuteAutoCalNPortCalibration (string repeatedCapabilitiesID, int autoCalType, int[] portList)
		{
			// portList goes through with no count, as in InitNPortUserCal.
			int error = ElleVikNativeMethods.ExecuteAutoCalNPortCalibration(handle,repeatedCapabilitiesID,autoCalType,portList);
			return error;
		}

		public int ExecuteAutoCalConfidenceCheck (string repeatedCapabilitiesID)
		{
			// Forwards the selector only.
			int error = ElleVikNativeMethods.ExecuteAutoCalConfidenceCheck(handle,repeatedCapabilitiesID);
			return error;
		}

		#endregion

		// Marker Functions
		#region Marker Functions
		
		public int GetMarkerValue (string repeatedCapabilitiesID, out double realPart, out double imagePart)
		{
			// Both parts are written directly through the out parameters.
			int error = ElleVikNativeMethods.GetMarkerValue(handle,repeatedCapabilitiesID,out realPart,out imagePart);
			return error;
		}
		
		public int MarkerFunctionExecute (string repeatedCapabilitiesID)
		{
			// Carries only the selector; no result is returned to the caller.
			int error = ElleVikNativeMethods.MarkerFunctionExecute(handle,repeatedCapabilitiesID);
			return error;
		}

		public int QueryMarkerMathStatistics (string repeatedCapabilitiesID, out double mean, out double sdev, out double peakPeak)
		{
			// The three statistics come back as separate outs in a single call.
			int error = ElleVikNativeMethods.QueryMarkerMathStatistics(handle,repeatedCapabilitiesID,out mean,out sdev,out peakPeak);
			return error;
		}
        
		public int QueryMarkerMathBandwidth (string repeatedCapabilitiesID, out double bandwidth, out double centerFreq, out double qvalue, out double loss)
		{
			// Four results come back from one native call.
			int error = ElleVikNativeMethods.QueryMarkerMathBandwidth(handle,repeatedCapabilitiesID,out bandwidth,out centerFreq,out qvalue,out loss);
			return error;
		}
        
		public int QueryMarkerMathFlatness (string repeatedCapabilitiesID, out double span, out double gain, out double slope, out double flatness)
		{
			// Like the bandwidth query, all four values come from one call.
			int error = ElleVikNativeMethods.QueryMarkerMathFlatness(handle,repeatedCapabilitiesID,out span,out gain,out slope,out flatness);
			return error;
		}

		public int MarkerFunctionsMarkerStart (string repeatedCapabilitiesID)
		{
			// The marker-to-setting calls carry only the selector; which marker is used is decided
			// by the native side.
			int error = ElleVikNativeMethods.MarkerFunctionsMarkerStart(handle,repeatedCapabilitiesID);
			return error;
		}

		public int MarkerFunctionsMarkerStop (string repeatedCapabilitiesID)
		{
			int error = ElleVikNativeMethods.MarkerFunctionsMarkerStop(handle,repeatedCapabilitiesID);
			return error;
		}

		public int MarkerFunctionsMarkerCenter (string repeatedCapabilitiesID)
		{
			int error = ElleVikNativeMethods.MarkerFunctionsMarkerCenter(handle,repeatedCapabilitiesID);
			return error;
		}

		public int MarkerFunctionsMarkerRefValue (string repeatedCapabilitiesID)
		{
			int error = ElleVikNativeMethods.MarkerFunctionsMarkerRefValue(handle,repeatedCapabilitiesID);
			return error;
		}
        
		public int MarkerFunctionsMarkerDelay (string repeatedCapabilitiesID)
		{
			int error = ElleVikNativeMethods.MarkerFunctionsMarkerDelay(handle,repeatedCapabilitiesID);
			return error;
		}
		
		/// <summary>
		/// markerONCount comes back as an out, separately from the array capacity.
		/// </summary>
		public int QueryMarkerTableData (string repeatedCapabilitiesID, out int markerONCount, double[] stimulusValues, double[] realValues, double[] imageValues)
		{
			// stimulusValues.Length sizes all three arrays, so realValues and imageValues need at
			// least that many elements.
			int arraySize = stimulusValues.Length;

			int error = ElleVikNativeMethods.QueryMarkerTableData(handle,repeatedCapabilitiesID,out markerONCount,arraySize,stimulusValues,realValues,imageValues);
			return error;
		}

		#endregion

		// Time Domain Functions
		#region Time Domain Functions

		public int ConfigureTimeDomainStartStop (string repeatedCapabilitiesID, double startPoint, double stopPoint)
		{

			// Both points are forwarded unchanged, with no order check.
			int error = ElleVikNativeMethods.ConfigureTimeDomainStartStop(handle,repeatedCapabilitiesID,startPoint,stopPoint);
			return error;
		}

		public int ConfigureTimeDomainCenterSpan (string repeatedCapabilitiesID, double centerPoint, double span)
		{
			// Same forwarding as the start/stop form.
			int error = ElleVikNativeMethods.ConfigureTimeDomainCenterSpan(handle,repeatedCapabilitiesID,centerPoint,span);
			return error;
		}

		public int TimeDomainSetFrequencyLowPass (string repeatedCapabilitiesID)
		{

			// Takes only the selector and applies no arguments of its own.
			int error = ElleVikNativeMethods.TimeDomainSetFrequencyLowPass(handle,repeatedCapabilitiesID);
			return error;
		}

		public int ConfigureGatingStartStop (string repeatedCapabilitiesID, double gatingStart, double gatingStop, int type)
		{

			// type is a plain int code sent alongside the gate limits.
			int error = ElleVikNativeMethods.ConfigureGatingStartStop(handle,repeatedCapabilitiesID,gatingStart,gatingStop,type);
			return error;
		}

		public int ConfigureGatingCenterSpan (string repeatedCapabilitiesID, double gatingCenter, double gatingSpan, int type)
		{

			// Same as ConfigureGatingStartStop, with center and span instead.
			int error = ElleVikNativeMethods.ConfigureGatingCenterSpan(handle,repeatedCapabilitiesID,gatingCenter,gatingSpan,type);
			return error;
		}
        
		#endregion

		// Limit Line Functions
		#region Limit Line Functions

		public int SetLimitTestData (string repeatedCapabilitiesID, int[] limitLineType, double[] beginLimitArgument, double[] endLimitArgument, double[] beginLimitValues, double[] endLimitValues)
		{
			// limitLineType.Length is the segment count for all five arrays; two limit segments
			// means five arrays of two elements each.
			int arraySize = limitLineType.Length;

			int error = ElleVikNativeMethods.SetLimitTestData(handle,repeatedCapabilitiesID,arraySize,limitLineType,beginLimitArgument,endLimitArgument,beginLimitValues,endLimitValues);
			return error;
		}

		public int GetLimitTestData (string repeatedCapabilitiesID, out int segmentCount, int[] limitLineType, double[] beginLimitArgument, double[] endLimitArgument, double[] beginLimitValues, double[] endLimitValues)
		{
			// The arrays are filled in place, with the capacity taken from limitLineType, and
			// segmentCount comes back separately.
			int arraySize = limitLineType.Length;

			int error = ElleVikNativeMethods.GetLimitTestData(handle,repeatedCapabilitiesID,out segmentCount,arraySize,limitLineType,beginLimitArgument,endLimitArgument,beginLimitValues,endLimitValues);
			return error;
		}

		public int SaveLimitTable (string repeatedCapabilitiesID, string fileName)
		{
			// fileName is forwarded as given.
			int error = ElleVikNativeMethods.SaveLimitTable(handle,repeatedCapabilitiesID,fileName);
			return error;
		}

		public int RestoreLimitTable (string repeatedCapabilitiesID, string fileName)
		{
			// Same forwarding as SaveLimitTable.
			int error = ElleVikNativeMethods.RestoreLimitTable(handle,repeatedCapabilitiesID,fileName);
			return error;
		}

		public int MarkerSetLimitLineResponseOffset (string repeatedCapabilitiesID)
		{

			// Forwards the selector only.
			int error = ElleVikNativeMethods.MarkerSetLimitLineResponseOffset(handle,repeatedCapabilitiesID);
			return error;
		}

		public int GetLimitTestStatus (string repeatedCapabilitiesID, out bool result)
		{
			// The pass/fail flag arrives as a UInt16 and any nonzero value becomes true.
			UInt16 resultNative;

			int error = ElleVikNativeMethods.GetLimitTestStatus(handle,repeatedCapabilitiesID,out resultNative);
			result = Convert.ToBoolean(resultNative);
			return error;
		}

		public int GetLimitTestReport (string repeatedCapabilitiesID, out int points, double[] dataValues)
		{
			// dataValues.Length is the capacity, and points reports the count from the native
			// call.
			int arraySize = dataValues.Length;

			int error = ElleVikNativeMethods.GetLimitTestReport(handle,repeatedCapabilitiesID,out points,arraySize,dataValues);
			return error;
		}

		public int GetLimitTestReportAll (string repeatedCapabilitiesID, double[] stimulusValues, int[] resultValues, double[] upperLimitValues, double[] lowerLimitValues)
		{
			// Each of the four arrays is measured and sent with its own size. With 201 stimulus
			// points and 201-element result and limit arrays, all four sizes are 201.
			int stimulusArraySize = stimulusValues.Length;
			int resultArraySize = resultValues.Length;
			int upperLimitArraySize = upperLimitValues.Length;
			int lowerLimitArraySize = lowerLimitValues.Length;

			int error = ElleVikNativeMethods.GetLimitTestReportAll(handle,repeatedCapabilitiesID,stimulusArraySize,stimulusValues,resultArraySize,resultValues,upperLimitArraySize,upperLimitValues,lowerLimitArraySize,lowerLimitValues);
			return error;
		}

		#endregion
		
		// Ripple Limit Functions
		#region Ripple Limit Functions

		public int SetRippleLimitData (string repeatedCapabilitiesID, int[] rippleLimitType, double[] beginLimitArgument, double[] endLimitArgument, double[] limitValues)
		{
			// rippleLimitType.Length sizes all four arrays, as in SetLimitTestData.
			int arraySize = rippleLimitType.Length;

			int error = ElleVikNativeMethods.SetRippleLimitData(handle,repeatedCapabilitiesID,arraySize,rippleLimitType,beginLimitArgument,endLimitArgument,limitValues);
			return error;
		}

		public int GetRippleLimitData (string repeatedCapabilitiesID, out int segmentCount, int[] rippleLimitType, double[] beginLimitArgument, double[] endLimitArgument, double[] limitValues)
		{
			// Capacity comes from rippleLimitType, and segmentCount comes back as a separate out.
			int arraySize = rippleLimitType.Length;

			int error = ElleVikNativeMethods.GetRippleLimitData(handle,repeatedCapabilitiesID,out segmentCount,arraySize,rippleLimitType,beginLimitArgument,endLimitArgument,limitValues);
			return error;
		}

		public int ClearRippleLimitTable (string repeatedCapabilitiesID)
		{

			// Forwards the selector only.
			int error = ElleVikNativeMethods.ClearRippleLimitTable(handle,repeatedCapabilitiesID);
			return error;
		}

		public int SaveRippleLimitTable (string repeatedCapabilitiesID, string fileName)
		{
			// fileName is forwarded as given.
			int error = ElleVikNativeMethods.SaveRippleLimitTable(handle,repeatedCapabilitiesID,fileName);
			return error;
		}

		public int RestoreRippleLimitTable (string repeatedCapabilitiesID, string fileName)
		{
			// Same forwarding as SaveRippleLimitTable.
			int error = ElleVikNativeMethods.RestoreRippleLimitTable(handle,repeatedCapabilitiesID,fileName);
			return error;
		}

		public int GetRippleLimitTestStatus (string repeatedCapabilitiesID, out bool result)
		{
			UInt16 resultNative;

			// Any nonzero native value becomes true.
			int error = ElleVikNativeMethods.GetRippleLimitTestStatus(handle,repeatedCapabilitiesID,out resultNative);
			result = Convert.ToBoolean(resultNative);
			return error;
		}

		public int GetRippleLimitTestReport (string repeatedCapabilitiesID, out int bandsCount, int[] bandNumbers, double[] bandRippleValues, int[] bandResults)
		{
			// bandNumbers.Length is the capacity for all three arrays, and bandsCount comes back
			// separately.
			int arraySize = bandNumbers.Length;

			int error = ElleVikNativeMethods.GetRippleLimitTestReport(handle,repeatedCapabilitiesID,out bandsCount,arraySize,bandNumbers,bandRippleValues,bandResults);
			return error;
		}

		#endregion
		
		// State Storage
		#region State Storage

		public int SaveStateToFile (string fileName)
		{
			// The state file calls take no channel selector.
			int error = ElleVikNativeMethods.SaveStateToFile(handle,fileName);
			return error;
		}

		public int RecallFromFile (string fileName)
		{
			// fileName is forwarded as given.
			int error = ElleVikNativeMethods.RecallFromFile(handle,fileName);
			return error;
		}

		public int SaveChannelToRegister (string repeatedCapabilitiesID, int stateRegister)
		{
			// stateRegister is a plain int forwarded without a range check.
			int error = ElleVikNativeMethods.SaveChannelToRegister(handle,repeatedCapabilitiesID,stateRegister);
			return error;
		}

		public int ClearRegisterStates (string repeatedCapabilitiesID)
		{

			// Forwards the selector only.
			int error = ElleVikNativeMethods.ClearRegisterStates(handle,repeatedCapabilitiesID);
			return error;
		}
		
		public int RecallChannelFromRegister (string repeatedCapabilitiesID, int stateRegister)
		{

			// Same arguments as SaveChannelToRegister, in the recall direction.
			int error = ElleVikNativeMethods.RecallChannelFromRegister(handle,repeatedCapabilitiesID,stateRegister);
			return error;
		}

		public int SaveTraceData (string repeatedCapabilitiesID, string fileName)
		{
			// fileName is forwarded unchanged.
			int error = ElleVikNativeMethods.SaveTraceData(handle,repeatedCapabilitiesID,fileName);
			return error;
		}

		public int SetTouchstoneFileType (string repeatedCapabilitiesID, int touchstoneType, int[] ports)
		{

			// ports goes through with no count, and touchstoneType is a plain int code.
			int error = ElleVikNativeMethods.SetTouchstoneFileType(handle,repeatedCapabilitiesID,touchstoneType,ports);
			return error;
		}
        
		public int GetTouchstoneFileType (string repeatedCapabilitiesID, out int touchstoneType, int bufferSize, int[] ports)
		{

			// bufferSize is supplied by the caller and is not taken from ports.Length, unlike the
			// measured array methods.
			int error = ElleVikNativeMethods.GetTouchstoneFileType(handle,repeatedCapabilitiesID,out touchstoneType,bufferSize,ports);
			return error;
		}

		public int SaveTouchstoneFile (string repeatedCapabilitiesID, string fileName)
		{
			// fileName is forwarded as given.
			int error = ElleVikNativeMethods.SaveTouchstoneFile(handle,repeatedCapabilitiesID,fileName);
			return error;
		}

		public int LoadTouchstoneFile (string repeatedCapabilitiesID, int destination, string fileName)
		{
			// destination is a plain int forwarded with the file name.
			int error = ElleVikNativeMethods.LoadTouchstoneFile(handle,repeatedCapabilitiesID,destination,fileName);
			return error;
		}

		#endregion

		// System Functions
		#region System Functions

		public int SystemPreset ()
		{

			// The system calls take only the session handle; SaveImage alone adds a file name.
			int error = ElleVikNativeMethods.SystemPreset(handle);
			return error;
		}

		public int PrintOut ()
		{

			int error = ElleVikNativeMethods.PrintOut(handle);
			return error;
		}

		public int AbortPrint ()
		{

			int error = ElleVikNativeMethods.AbortPrint(handle);
			return error;
		}

		public int SaveImage (string fileName)
		{
			// fileName is forwarded as given.
			int error = ElleVikNativeMethods.SaveImage(handle,fileName);
			return error;
		}

		public int TestBeepComplete ()
		{

			int error = ElleVikNativeMethods.TestBeepComplete(handle);
			return error;
		}

		public int TestBeepWarning ()
		{

			int error = ElleVikNativeMethods.TestBeepWarning(handle);
			return error;
		}

		public int SystemShow ()
		{

			int error = ElleVikNativeMethods.SystemShow(handle);
			return error;
		}

		public int SystemHide ()
		{

			int error = ElleVikNativeMethods.SystemHide(handle);
			return error;
		}
        
		#endregion

		// Utility
		#region Utility

		public int GetAttributeValue (string attributeName, out int attributeID)
		{
			// This lookup receives no handle, so nothing about this instance's session is passed
			// to it.
			int error = ElleVikNativeMethods.GetAttributeValue(attributeName,out attributeID);
			return error;
		}

		/// <summary>
		/// value is taken by ref, but its incoming content is ignored and replaced by the buffer
		/// text.
		/// </summary>
		public int GetAttributeName (int attributeID, ref string value)
		{
			System.Text.StringBuilder valueBuilder = new System.Text.StringBuilder(256);

			// Unlike ErrorQuery and ErrorMessage, this call is told the buffer size, 256, through
			// Capacity.
			int error = ElleVikNativeMethods.GetAttributeName(attributeID,valueBuilder.Capacity,valueBuilder);
			value = valueBuilder.ToString();
			return error;
		}
		
		public int ErrorQuery (out int errorCode, out string errorMessage)
		{
			System.Text.StringBuilder	errorMessageBuilder = new System.Text.StringBuilder(256);

			// error_query gets the 256-capacity buffer with no size argument, and errorCode is
			// written through the out.
			int error = ElleVikNativeMethods.error_query(handle, out errorCode, errorMessageBuilder);
			
			errorMessage = errorMessageBuilder.ToString();
			return error;
		}
		
		/// <summary>
		/// Uses the same native lookup the constructors use when init fails, but returns the text
		/// instead of throwing.
		/// </summary>
		public int ErrorMessage (int errorCode, out string errorMessage)
		{
			System.Text.StringBuilder	errorMessageBuilder = new System.Text.StringBuilder(256);

			int error = ElleVikNativeMethods.error_message(handle, errorCode, errorMessageBuilder);
			
			errorMessage = errorMessageBuilder.ToString();
			return error;
		}

		public int GetError (out int errorCode, out string description)
		{
			System.Text.StringBuilder descriptionBuilder = new System.Text.StringBuilder(256);

			// The 256 capacity is passed along with the buffer, as in GetAttributeName.
			int error = ElleVikNativeMethods.GetError(handle,out errorCode,descriptionBuilder.Capacity,descriptionBuilder);
			description = descriptionBuilder.ToString();
			return error;
		}
        
		public int ClearError ()
		{

			// Takes only the session handle.
			int error = ElleVikNativeMethods.ClearError(handle);
			return error;
		}

		#endregion

		#region Destruction
		// Dispose
		public void Close()
		{
			// Close disposes without suppressing finalization. The finalizer may still run later,
			// but by then the disposed flag makes it return at once.
			Dispose(true);
		}
		
		public void Dispose()
		{
			Dispose(true);
			// Suppressing finalization skips a second, redundant Dispose(false) pass once the
			// session is already closed.
			GC.SuppressFinalize (this);
		}
		
		private void Dispose (bool disposing)
		{
			// The guard makes the native close run at most once per instance, whichever of
			// Dispose, Close or the finalizer gets here first.
			if (!disposed)
			{
				// close runs before handle.Dispose, so it still receives the handle while it is
				// undisposed. Its returned status is discarded.
				ElleVikNativeMethods.close(handle);
				// Only an explicit Dispose or Close disposes the managed handle object; the
				// finalizer path skips it.
				if (disposing)
				{
					handle.Dispose();
				}
				// The flag is set even when close reports a nonzero status, because that status is
				// never examined.
				disposed = true;
			}
		}
		#endregion
	}
}
