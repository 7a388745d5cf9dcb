/*
 * Declares the managed entry points into one native driver library. Each static extern method is
 * bound through DllImport, with an explicit EntryPoint and StdCall, to one exported function, and
 * it hands back that function's int status unchanged. A session handle is written by init or
 * InitWithOptions through a ref parameter. Every later declaration passes that handle back, except
 * the two attribute lookups at the end. Nothing is kept on the managed side: the runtime only
 * marshals strings, StringBuilder buffers, arrays and out values, so checking status, sizing
 * buffers and ordering calls are left to the caller.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace BELVEVEX.Instruments
{
	/// <summary>
	/// Internal and static, so it is never instantiated and is visible only inside this assembly;
	/// code in the same assembly must stand between these raw calls and outside callers. None of
	/// these methods throws on a nonzero status. Exceptions come only from the runtime, for example
	/// when the library or an export cannot be found.
	/// </summary>
	internal static class ElleVikNativeMethods
	{
		/// <summary>
		/// A bare file name, so the runtime resolves it through the normal native library search
		/// the first time a method here is called, not when the class loads. A missing library
		/// appears then as DllNotFoundException, and a missing export as
		/// EntryPointNotFoundException for that one method only. Because this is a const, its value
		/// is copied into every DllImport attribute below at compile time.
		/// </summary>
		private const string libraryPath = "ElleVik.dll";

#region init

		/// <summary>
		/// resourceName crosses as an ANSI string, the default CharSet for DllImport. idQuery and
		/// reset are 16-bit values rather than bool, so callers must convert bools explicitly.
		/// newVi is ref, so the variable must be assigned before the call, and whatever handle the
		/// driver writes back is the one every other handle-taking call here expects.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_init", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int init(string resourceName, UInt16 idQuery, UInt16 reset, ref SessionHandle newVi);
#endregion
#region close

		/// <summary>
		/// The handle goes in by value, so no handle comes back from this call, and this class does
		/// nothing to stop the same handle from being passed to later calls.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_close", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int close(SessionHandle vi);
#endregion
#region InitWithOptions

		/// <summary>
		/// Same shape as init, with optionsString added between reset and the handle and marshaled
		/// as ANSI text. Its format is interpreted on the native side; nothing here parses or
		/// checks it.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_InitWithOptions", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int InitWithOptions(string resourceName, UInt16 idQuery, UInt16 reset, string optionsString, ref SessionHandle newVi);
#endregion
#region self_test

		/// <summary>
		/// testResult is out, so its incoming value is ignored and replaced. testMessage is a
		/// StringBuilder with no size argument beside it: the marshaler hands the driver a buffer
		/// sized from the builder's Capacity and copies the text back, so set Capacity before the
		/// call, large enough for any message the driver may write.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_self_test", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int self_test(SessionHandle vi, out Int32 testResult, StringBuilder testMessage);
#endregion
#region reset

		/// <summary>
		/// Takes only the handle, like several session-wide calls below; the int status is the only
		/// feedback this declaration gives.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_reset", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int reset(SessionHandle vi);
#endregion
#region revision_query

		/// <summary>
		/// Two StringBuilder outputs and no lengths, so each buffer is bounded only by its own
		/// Capacity; presize both before calling.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_revision_query", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int revision_query(SessionHandle vi, StringBuilder driverRevision, StringBuilder firmwareRevision);
		#endregion
#region ResetWithDefaults

		[DllImport(libraryPath, EntryPoint = "ElleVik_ResetWithDefaults", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int ResetWithDefaults(SessionHandle vi);
#endregion
#region Disable

		[DllImport(libraryPath, EntryPoint = "ElleVik_Disable", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int Disable(SessionHandle vi);
#endregion
#region LockSession

		/// <summary>
		/// callerHasLock is an out 16-bit value written by the driver, so its previous value is
		/// discarded. UnlockSession has the identical signature, so wrapping code can treat the
		/// pair symmetrically.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_LockSession", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int LockSession(SessionHandle vi, out UInt16 callerHasLock);
#endregion
#region UnlockSession

		/// <summary>
		/// Mirror of LockSession; the out flag is again UInt16, not bool, so convert it explicitly
		/// when a bool is wanted.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_UnlockSession", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int UnlockSession(SessionHandle vi, out UInt16 callerHasLock);
#endregion
#region error_query

		/// <summary>
		/// errorCode comes back through out. errorMessage is another StringBuilder with no length
		/// beside it, so its Capacity is the only bound on the text copied back.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_error_query", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int error_query(SessionHandle vi, out Int32 errorCode, StringBuilder errorMessage);
#endregion
#region error_message

		/// <summary>
		/// Unlike error_query, errorCode goes in by value: the caller supplies a code and gets its
		/// text in errorMessage, whose Capacity must be set beforehand because no size is passed.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_error_message", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int error_message(SessionHandle vi, Int32 errorCode, StringBuilder errorMessage);
#endregion
#region GetError

		/// <summary>
		/// Here the buffer length travels explicitly, so keep bufferSize no larger than
		/// description.Capacity, since the marshaled buffer is sized from Capacity. For example,
		/// new StringBuilder(256) goes with bufferSize 256.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_GetError", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetError(SessionHandle vi, out Int32 errorCode, Int32 bufferSize, StringBuilder description);
#endregion
#region ClearError

		[DllImport(libraryPath, EntryPoint = "ElleVik_ClearError", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int ClearError(SessionHandle vi);
#endregion

#region SetAttributeViInt32

		/// <summary>
		/// First of a typed family. Each Set/GetAttribute call names its target by an Int32
		/// attributeID plus the repeatedCapabilitiesID string. The value crosses only as the
		/// method's own type, so choose the method whose type matches the attribute.
		/// GetAttributeValue, near the end, turns an attribute name into such an ID.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_SetAttributeViInt32", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SetAttributeViInt32(SessionHandle vi, string repeatedCapabilitiesID, Int32 attributeID, Int32 value);
#endregion


#region SetAttributeViReal64

		/// <summary>
		/// The Double crosses unchanged as a 64-bit IEEE value; no unit conversion happens on this
		/// side.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_SetAttributeViReal64", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SetAttributeViReal64(SessionHandle vi, string repeatedCapabilitiesID, Int32 attributeID, Double value);
#endregion


#region SetAttributeViString

		/// <summary>
		/// Both the selector and the value are marshaled as ANSI strings, so characters that the
		/// current code page cannot represent may be altered on the way.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_SetAttributeViString", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SetAttributeViString(SessionHandle vi, string repeatedCapabilitiesID, Int32 attributeID, string value);
#endregion

#region SetAttributeViBoolean

		/// <summary>
		/// The value is UInt16, so a managed bool must be converted explicitly before the call; the
		/// compiler will not do it.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_SetAttributeViBoolean", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SetAttributeViBoolean(SessionHandle vi, string repeatedCapabilitiesID, Int32 attributeID, UInt16 value);
#endregion

#region SetAttributeViSession

		/// <summary>
		/// The value is itself a SessionHandle, marshaled the same way as vi.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_SetAttributeViSession", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SetAttributeViSession(SessionHandle vi, string repeatedCapabilitiesID, Int32 attributeID, SessionHandle value);
#endregion
#region GetAttributeViInt32

		/// <summary>
		/// out value: whatever the variable held is replaced by the driver's result, so check the
		/// returned status before using it.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_GetAttributeViInt32", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetAttributeViInt32(SessionHandle vi, string repeatedCapabilitiesID, Int32 attributeID, out Int32 value);
#endregion


#region GetAttributeViReal64

		/// <summary>
		/// Same pattern as the Int32 getter; the Double arrives exactly as the driver wrote it.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_GetAttributeViReal64", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetAttributeViReal64(SessionHandle vi, string repeatedCapabilitiesID, Int32 attributeID, out Double value);
#endregion


#region GetAttributeViString

		/// <summary>
		/// Unlike the error_query style calls, the length is explicit here, so keep bufferSize no
		/// larger than value.Capacity. For example, new StringBuilder(512) goes with bufferSize
		/// 512.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_GetAttributeViString", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetAttributeViString(SessionHandle vi, string repeatedCapabilitiesID, Int32 attributeID, Int32 bufferSize, StringBuilder value);
#endregion

#region GetAttributeViBoolean

		/// <summary>
		/// out UInt16 mirroring the setter; convert it to bool explicitly.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_GetAttributeViBoolean", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetAttributeViBoolean(SessionHandle vi, string repeatedCapabilitiesID, Int32 attributeID, out UInt16 value);
#endregion


#region GetAttributeViSession

		/// <summary>
		/// The value is ref, not out as in the other getters, so C# requires the variable to be
		/// assigned before the call, and the marshaler sends that value in as well as taking the
		/// result back.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_GetAttributeViSession", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetAttributeViSession(SessionHandle vi, string repeatedCapabilitiesID, Int32 attributeID, ref SessionHandle value);

#endregion

#region ConfigureSweep

		/// <summary>
		/// Both settings are plain Int32 values. No enum in this class constrains sweepMode, so its
		/// accepted values are defined only by the driver.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_ConfigureSweep", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int ConfigureSweep(SessionHandle vi, string repeatedCapabilitiesID, Int32 numberOfPoints, Int32 sweepMode);
		#endregion

#region ConfigureFrequencyCenterSpan

		/// <summary>
		/// Center and span reach the driver together in a single call, as two Doubles in that
		/// order.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_ConfigureFrequencyCenterSpan", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int ConfigureFrequencyCenterSpan(SessionHandle vi, string repeatedCapabilitiesID, double centerFrequency, double frequencySpan);
		#endregion

#region ConfigureFrequencyStartStop

		/// <summary>
		/// Start/stop counterpart of the center/span form above. Arithmetically, start 1e6 and stop
		/// 3e6 describe the same range as center 2e6 with span 2e6.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_ConfigureFrequencyStartStop", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int ConfigureFrequencyStartStop(SessionHandle vi, string repeatedCapabilitiesID, double startFrequency, double stopFrequency);
		#endregion


#region ConfigurePowerStartStop

		/// <summary>
		/// Power start/stop pair, passed as two Doubles in one call.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_ConfigurePowerStartStop", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int ConfigurePowerStartStop(SessionHandle vi, string repeatedCapabilitiesID, double startPower, double stopPower);
		#endregion


#region ConfigurePowerCenterSpan

		/// <summary>
		/// Power counterpart of the center/span form; centerPower 0 with spanPower 20 spans -10 to
		/// 10 arithmetically.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_ConfigurePowerCenterSpan", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int ConfigurePowerCenterSpan(SessionHandle vi, string repeatedCapabilitiesID, double centerPower, double spanPower);
		#endregion


#region SetSegmentData

		/// <summary>
		/// Arrays cross as pointers to their first element with no length attached, so segmentCount
		/// is the only length the driver receives. Every array must therefore hold at least
		/// segmentCount entries; segmentCount 3 needs startFrequencies, stopFrequencies,
		/// numberPoints and the other arrays at length 3 or more. Each UInt16 list flag sits
		/// directly before its array in the parameter order, and that order must match the native
		/// export exactly, because marshaling is positional.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_SetSegmentData", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SetSegmentData(SessionHandle vi, string repeatedCapabilitiesID, Int32 segmentCount, double[] startFrequencies, double[] stopFrequencies, Int32[] numberPoints, UInt16 listIFBandwidth, double[] ifBandwidthValues, UInt16 listPower, double[] powerValues, UInt16 listDelay, double[] delayValues, UInt16 listTime, double[] timeValues);
#endregion

#region GetSegmentData

		/// <summary>
		/// One anyBuffersSize bounds every output array, so all of them need at least that length.
		/// segmentCount and the four UInt16 list flags come back through out, and segmentCount
		/// tells how many entries to read from each array.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_GetSegmentData", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetSegmentData(SessionHandle vi, string repeatedCapabilitiesID, Int32 anyBuffersSize, out int segmentCount, double[] startFrequencies, double[] stopFrequencies, Int32[] numberPoints, out UInt16 listIFBandwidth, double[] ifBandwidthValues, out UInt16 listPower, double[] powerValues, out UInt16 listDelay, double[] delayValues, out UInt16 listTime, double[] timeValues);
#endregion

#region SaveSegmentTable

		/// <summary>
		/// The selector and fileName both cross as ANSI strings; the path is interpreted by the
		/// driver, not resolved against the managed current directory.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_SaveSegmentTable", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SaveSegmentTable(SessionHandle vi, string repeatedCapabilitiesID, string fileName);
#endregion

#region RecallSegmentTable

		/// <summary>
		/// Counterpart of SaveSegmentTable with the same argument shape.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_RecallSegmentTable", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int RecallSegmentTable(SessionHandle vi, string repeatedCapabilitiesID, string fileName);
#endregion

#region HoldAllChannels

		/// <summary>
		/// Only the session and selector are passed; the status return is the sole result.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_HoldAllChannels", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int HoldAllChannels(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region ContinuousAllChannels

		/// <summary>
		/// Same shape as HoldAllChannels.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_ContinuousAllChannels", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int ContinuousAllChannels(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region TriggerInit

		[DllImport(libraryPath, EntryPoint = "ElleVik_TriggerInit", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int TriggerInit(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region WaitForTriggerState

		/// <summary>
		/// Takes no selector, unlike the trigger calls around it. Both state and
		/// timeoutMilliseconds are Int32, so the longest expressible wait is Int32.MaxValue ms,
		/// about 24.8 days.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_WaitForTriggerState", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int WaitForTriggerState(SessionHandle vi, Int32 state, Int32 timeoutMilliseconds);
		#endregion

#region WaitForSweepComplete

		/// <summary>
		/// A P/Invoke call is synchronous, so the calling thread stays inside native code for as
		/// long as this runs; calling it on a UI thread freezes that thread for the duration.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_WaitForSweepComplete", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int WaitForSweepComplete(SessionHandle vi, Int32 timeoutMilliseconds);
		#endregion

#region WaitForOperationComplete

		/// <summary>
		/// Blocks the caller in the same way as WaitForSweepComplete, bounded only by what the
		/// driver does with timeoutMilliseconds.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_WaitForOperationComplete", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int WaitForOperationComplete(SessionHandle vi, Int32 timeoutMilliseconds);
		#endregion

#region TriggerSingle

		[DllImport(libraryPath, EntryPoint = "ElleVik_TriggerSingle", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int TriggerSingle(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region TriggerSingleAndWait

		/// <summary>
		/// Trigger and timeout go in one native call, so the thread is held inside it just as with
		/// the Wait calls.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_TriggerSingleAndWait", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int TriggerSingleAndWait(SessionHandle vi, string repeatedCapabilitiesID, Int32 timeoutMilliseconds);
		#endregion


#region TriggerImmediate

		[DllImport(libraryPath, EntryPoint = "ElleVik_TriggerImmediate", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int TriggerImmediate(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion


#region TriggerRestart

		[DllImport(libraryPath, EntryPoint = "ElleVik_TriggerRestart", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int TriggerRestart(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region MeasurementSetParameter

		/// <summary>
		/// Three Int32 codes set in one call. MeasurementGetParameter returns the same three
		/// through out parameters in the same order, so a round trip can copy them straight across.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_MeasurementSetParameter", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int MeasurementSetParameter(SessionHandle vi, string repeatedCapabilitiesID, Int32 measurementType, Int32 newReceiverPort, Int32 newSourcePort);
#endregion

#region MeasurementGetParameter

		/// <summary>
		/// All three results are out parameters, so their prior values are ignored.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_MeasurementGetParameter", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int MeasurementGetParameter(SessionHandle vi, string repeatedCapabilitiesID, out int measurementType, out int receiverPort, out int sourcePort);
		#endregion

#region MeasurementAutoScale

		[DllImport(libraryPath, EntryPoint = "ElleVik_MeasurementAutoScale", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int MeasurementAutoScale(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region MeasurementAutoRefValue

		[DllImport(libraryPath, EntryPoint = "ElleVik_MeasurementAutoRefValue", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int MeasurementAutoRefValue(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region ClearAverage

		[DllImport(libraryPath, EntryPoint = "ElleVik_ClearAverage", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int ClearAverage(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region ChannelFrequencyData

		/// <summary>
		/// Typical fetch shape: the caller allocates retValues, passes its length as bufferSize,
		/// and the driver reports the count it wrote in returnSize. For example, double[201] with
		/// bufferSize 201; read only the first returnSize entries. Blittable double arrays are
		/// pinned for the call, so the driver writes straight into the managed array.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_ChannelFrequencyData", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int ChannelFrequencyData(SessionHandle vi, string repeatedCapabilitiesID, int bufferSize, double[] retValues, out int returnSize);
		#endregion

#region MeasurementFetchX

		/// <summary>
		/// Same buffer, size and returned-count shape as ChannelFrequencyData.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_MeasurementFetchX", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int MeasurementFetchX(SessionHandle vi, string repeatedCapabilitiesID, int bufferSize, double[] retValues, out int returnSize);
		#endregion

#region MeasurementFetchFormatted

		/// <summary>
		/// Real and imaginary parts come back in separate arrays, each with its own buffer size and
		/// its own returned count, so check each count on its own. Sizing both arrays the same, for
		/// example 201 and 201, is the simple case.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_MeasurementFetchFormatted", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int MeasurementFetchFormatted(SessionHandle vi, string repeatedCapabilitiesID, Int32 realBufferSize, double[] realValues, out int realReturnSize, Int32 imagBufferSize, double[] imagValues, out int returnImagSize);
		#endregion

#region MeasurementFetchComplex

		/// <summary>
		/// Same six-part buffer layout as MeasurementFetchFormatted: size, array, then out count
		/// for each part.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_MeasurementFetchComplex", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int MeasurementFetchComplex(SessionHandle vi, string repeatedCapabilitiesID, Int32 realBufferSize, double[] realValues, out int realReturnSize, Int32 imagBufferSize, double[] imagValues, out int returnImagSize);
#endregion

#region MeasurementFetchMemoryFormatted

		/// <summary>
		/// Same layout again; only the exported function differs.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_MeasurementFetchMemoryFormatted", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int MeasurementFetchMemoryFormatted(SessionHandle vi, string repeatedCapabilitiesID, Int32 realBufferSize, double[] realValues, out int realReturnSize, Int32 imagBufferSize, double[] imagValues, out int imagReturnSize);
#endregion

#region MeasurementFetchMemoryComplex

		/// <summary>
		/// Same layout as the other memory fetch; the names of the out counts differ from the first
		/// two fetches, but their position is the same.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_MeasurementFetchMemoryComplex", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int MeasurementFetchMemoryComplex(SessionHandle vi, string repeatedCapabilitiesID, Int32 realBufferSize, double[] realValues, out int realReturnSize, Int32 imagBufferSize, double[] imagValues, out int imagReturnSize);
#endregion

#region FunctionExecute

		[DllImport(libraryPath, EntryPoint = "ElleVik_FunctionExecute", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int FunctionExecute(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region GetCalculatedFunctionData

		/// <summary>
		/// A single buffersSize covers both responseValues and stimulusValues, so both arrays need
		/// at least that length, and returnSize gives one shared count for both.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_GetCalculatedFunctionData", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetCalculatedFunctionData(SessionHandle vi, string repeatedCapabilitiesID, Int32 buffersSize, double[] responseValues, double[] stimulusValues, out int returnSize);
		#endregion

#region GetMaxChannelCount

		/// <summary>
		/// A session-wide count returned through out, with no selector argument.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_GetMaxChannelCount", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetMaxChannelCount(SessionHandle vi, out int channelCount);
		#endregion

#region GetMaxTraceCount

		/// <summary>
		/// Same shape as GetMaxChannelCount.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_GetMaxTraceCount", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetMaxTraceCount(SessionHandle vi, out int traceCount);
		#endregion

#region MeasurementDataToMemory

		[DllImport(libraryPath, EntryPoint = "ElleVik_MeasurementDataToMemory", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int MeasurementDataToMemory(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region TraceHoldRestart

		[DllImport(libraryPath, EntryPoint = "ElleVik_TraceHoldRestart", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int TraceHoldRestart(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region DisplaySetDefaults

		[DllImport(libraryPath, EntryPoint = "ElleVik_DisplaySetDefaults", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int DisplaySetDefaults(SessionHandle vi);
		#endregion

#region InitUserCal

		/// <summary>
		/// Only Int32 codes go in. Nothing in this class checks whether receiverPort and sourcePort
		/// differ or are valid.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_InitUserCal", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int InitUserCal(SessionHandle vi, string repeatedCapabilitiesID, Int32 calibrationType, Int32 receiverPort, Int32 sourcePort);
		#endregion

#region InitNPortUserCal

		/// <summary>
		/// portList crosses as a bare pointer with no count, so the native side alone decides how
		/// many entries to read; the array must hold at least that many.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_InitNPortUserCal", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int InitNPortUserCal(SessionHandle vi, string repeatedCapabilitiesID, Int32 calibrationType, Int32[] portList);
		#endregion


#region PerformCalibrationAction

		/// <summary>
		/// Four Int32 values after the selector; they must stay in this order, because marshaling
		/// is positional.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_PerformCalibrationAction", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int PerformCalibrationAction(SessionHandle vi, string repeatedCapabilitiesID, Int32 receiverPort, Int32 sourcePort, Int32 actionType);
		#endregion

#region ApplyCalibration

		[DllImport(libraryPath, EntryPoint = "ElleVik_ApplyCalibration", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int ApplyCalibration(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion


#region ApplySimplifiedCalibration

		[DllImport(libraryPath, EntryPoint = "ElleVik_ApplySimplifiedCalibration", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int ApplySimplifiedCalibration(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region CancelCalibration

		[DllImport(libraryPath, EntryPoint = "ElleVik_CancelCalibration", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int CancelCalibration(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region ResetCalibration

		[DllImport(libraryPath, EntryPoint = "ElleVik_ResetCalibration", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int ResetCalibration(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region GetCalibrationInfo

		/// <summary>
		/// bufferSize must not exceed value.Capacity, the same rule as the other sized string
		/// getters.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_GetCalibrationInfo", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetCalibrationInfo(SessionHandle vi, string repeatedCapabilitiesID, Int32 receiverPort, Int32 sourcePort, Int32 bufferSize, StringBuilder value);
#endregion

#region PerformUnkThru2PortCal

		/// <summary>
		/// Two port numbers as Int32; this class does not check whether they differ.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_PerformUnkThru2PortCal", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int PerformUnkThru2PortCal(SessionHandle vi, string repeatedCapabilitiesID, Int32 port1, Int32 port2);
		#endregion

#region CalStandardInsert

		[DllImport(libraryPath, EntryPoint = "ElleVik_CalStandardInsert", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int CalStandardInsert(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region CalStandardRemove

		[DllImport(libraryPath, EntryPoint = "ElleVik_CalStandardRemove", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int CalStandardRemove(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region SetCalStandardS1PData

		/// <summary>
		/// One anyBuffersSize covers all three arrays, so each must hold at least that many
		/// entries; 101 points means three arrays of 101.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_SetCalStandardS1PData", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SetCalStandardS1PData(SessionHandle vi, string repeatedCapabilitiesID, Int32 anyBuffersSize, double[] stimulusValues, double[] realS11Values, double[] imageS11Values);
		#endregion

#region GetCalStandardS1PData

		/// <summary>
		/// Same three arrays and size, plus returnSize through out, telling how many entries the
		/// driver filled.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_GetCalStandardS1PData", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetCalStandardS1PData(SessionHandle vi, string repeatedCapabilitiesID, Int32 anyBuffersSize, double[] stimulusValues, double[] realS11Values, double[] imageS11Values, out int returnSize);
		#endregion

#region SetCalStandardS2PData

		/// <summary>
		/// Nine arrays share one size. Each array must hold at least anyBuffersSize entries, and
		/// their order in the list must match the native export exactly.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_SetCalStandardS2PData", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SetCalStandardS2PData(SessionHandle vi, string repeatedCapabilitiesID, Int32 anyBuffersSize, double[] stimulusValues, double[] realS11Values, double[] imageS11Values, double[] realS21Values, double[] imageS21Values, double[] realS12Values, double[] imageS12Values, double[] realS22Values, double[] imageS22Values);
		#endregion

#region GetCalStandardS2PData

		/// <summary>
		/// Same nine-array layout as the setter, plus returnSize through out.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_GetCalStandardS2PData", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetCalStandardS2PData(SessionHandle vi, string repeatedCapabilitiesID, Int32 anyBuffersSize, double[] stimulusValues, double[] realS11Values, double[] imageS11Values, double[] realS21Values, double[] imageS21Values, double[] realS12Values, double[] imageS12Values, double[] realS22Values, double[] imageS22Values, out int returnSize);
		#endregion

#region SetCalKitOrderOpen

		/// <summary>
		/// A standard number as Int32 for one port; the Short and Load variants below have the
		/// identical shape.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_SetCalKitOrderOpen", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SetCalKitOrderOpen(SessionHandle vi, Int32 port, Int32 stdNumber);
		#endregion

#region SetCalKitOrderShort

		[DllImport(libraryPath, EntryPoint = "ElleVik_SetCalKitOrderShort", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SetCalKitOrderShort(SessionHandle vi, Int32 port, Int32 stdNumber);
		#endregion

#region SetCalKitOrderLoad

		[DllImport(libraryPath, EntryPoint = "ElleVik_SetCalKitOrderLoad", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SetCalKitOrderLoad(SessionHandle vi, Int32 port, Int32 stdNumber);
		#endregion

#region SetCalKitOrderThru

		/// <summary>
		/// Takes a receiver/source pair instead of a single port, as do the two TRL line and thru
		/// variants.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_SetCalKitOrderThru", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SetCalKitOrderThru(SessionHandle vi, Int32 receiverPort, Int32 sourcePort, Int32 stdNumber);
		#endregion

#region SetCalKitOrderTRL_Line

		/// <summary>
		/// EntryPoint spells TRL in capitals while the managed name uses Trl. The attribute string,
		/// not the method name, decides which export is bound, so renaming the managed method is
		/// harmless but editing the string is not.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_SetCalKitOrderTRLLine", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SetCalKitOrderTrlLine(SessionHandle vi, Int32 receiverPort, Int32 sourcePort, Int32 stdNumber);
		#endregion

#region SetCalKitOrderTRL_Thru

		[DllImport(libraryPath, EntryPoint = "ElleVik_SetCalKitOrderTRLThru", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SetCalKitOrderTrlThru(SessionHandle vi, Int32 receiverPort, Int32 sourcePort, Int32 stdNumber);
		#endregion

#region SetCalKitOrderTRL_Reflect

		/// <summary>
		/// Single-port shape, like Open, Short and Load.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_SetCalKitOrderTRLReflect", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SetCalKitOrderTrlReflect(SessionHandle vi, Int32 port, Int32 stdNumber);
		#endregion

#region GetCalKitOpen

		/// <summary>
		/// out stdNumber: the driver's value replaces whatever the variable held. The other
		/// single-port getters below share this shape.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_GetCalKitOrderOpen", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetCalKitOrderOpen(SessionHandle vi, Int32 port, out int stdNumber);
		#endregion

#region GetCalKitOrderShort

		[DllImport(libraryPath, EntryPoint = "ElleVik_GetCalKitOrderShort", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetCalKitOrderShort(SessionHandle vi, Int32 port, out int stdNumber);
		#endregion

#region GetCalKitOrderLoad

		[DllImport(libraryPath, EntryPoint = "ElleVik_GetCalKitOrderLoad", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetCalKitOrderLoad(SessionHandle vi, Int32 port, out int stdNumber);
		#endregion

#region GetCalKitOrderThru

		/// <summary>
		/// Receiver/source pair with an out result; the TRL line and thru getters match it.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_GetCalKitOrderThru", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetCalKitOrderThru(SessionHandle vi, Int32 receiverPort, Int32 sourcePort, out int stdNumber);
		#endregion

#region GetCalKitOrderTRLLine

		[DllImport(libraryPath, EntryPoint = "ElleVik_GetCalKitOrderTRLLine", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetCalKitOrderTrlLine(SessionHandle vi, Int32 receiverPort, Int32 sourcePort, out int stdNumber);
		#endregion

#region GetCalKitOrderTRLThru

		[DllImport(libraryPath, EntryPoint = "ElleVik_GetCalKitOrderTRLThru", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetCalKitOrderTrlThru(SessionHandle vi, Int32 receiverPort, Int32 sourcePort, out int stdNumber);
		#endregion

#region GetCalKitOrderTRLReflect

		[DllImport(libraryPath, EntryPoint = "ElleVik_GetCalKitOrderTRLReflect", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetCalKitOrderTrlReflect(SessionHandle vi, Int32 port, out int stdNumber);
		#endregion

#region SetSubclassStdOrder

		/// <summary>
		/// A single Int32 goes in; GetSubclassStdOrder returns it through out.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_SetSubclassStdOrder", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SetSubclassStdOrder(SessionHandle vi, Int32 subclassNumber);
		#endregion

#region GetSubclassStdOrder

		[DllImport(libraryPath, EntryPoint = "ElleVik_GetSubclassStdOrder", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetSubclassStdOrder(SessionHandle vi, out int subclassNumber);
		#endregion

#region CalKitRestore

		/// <summary>
		/// Handle-only call; the status is its only result.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_CalKitRestore", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int CalKitRestore(SessionHandle vi);
		#endregion

#region CalKitSaveToFile

		/// <summary>
		/// kitIndex is Int32 and fileName crosses as ANSI text; CalKitLoadFromFile takes the same
		/// pair.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_CalKitSaveToFile", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int CalKitSaveToFile(SessionHandle vi, Int32 kitIndex, string fileName);
#endregion

#region CalKitLoadFromFile

		[DllImport(libraryPath, EntryPoint = "ElleVik_CalKitLoadFromFile", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int CalKitLoadFromFile(SessionHandle vi, Int32 kitIndex, string fileName);
#endregion

#region ExportLossTable

		/// <summary>
		/// The selector and path are both ANSI strings; ImportLossTable mirrors this shape.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_ExportLossTable", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int ExportLossTable(SessionHandle vi, string repeatedCapabilitiesID, string fileName);
#endregion

#region ImportLossTable

		[DllImport(libraryPath, EntryPoint = "ElleVik_ImportLossTable", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int ImportLossTable(SessionHandle vi, string repeatedCapabilitiesID, string fileName);
#endregion


		#region TakePowerCalSweep
		/// <summary>
		/// Selector-only call like many below; the status return is the sole feedback.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_TakePowerCalSweep", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int TakePowerCalSweep(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region PowerSensorZeroing

		[DllImport(libraryPath, EntryPoint = "ElleVik_PowerSensorZeroing", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int PowerSensorZeroing(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region GetPowerCalibrationTable

		/// <summary>
		/// buffersSize bounds powerValues, and returnSize reports how many entries were written, so
		/// read only that many.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_GetPowerCalibrationTable", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetPowerCalibrationTable(SessionHandle vi, string repeatedCapabilitiesID, Int32 buffersSize, double[] powerValues, out int returnSize);
		#endregion

#region SetPowerCalibrationTable

		/// <summary>
		/// No count comes back. buffersSize is the only length the driver receives for powerValues,
		/// so the array must hold at least that many entries.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_SetPowerCalibrationTable", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SetPowerCalibrationTable(SessionHandle vi, string repeatedCapabilitiesID, Int32 buffersSize, double[] powerValues);
		#endregion

#region GetPowerLossCompensationTable

		/// <summary>
		/// One size covers both arrays, and returnSize is shared by them.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_GetPowerLossCompensationTable", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetPowerLossCompensationTable(SessionHandle vi, string repeatedCapabilitiesID, Int32 anyBuffersSize, double[] frequencyValues, double[] lossValues, out int returnSize);
		#endregion

#region SetPowerLossCompensationTable

		/// <summary>
		/// Both arrays must hold at least anyBuffersSize entries, since that is the only length
		/// passed.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_SetPowerLossCompensationTable", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SetPowerLossCompensationTable(SessionHandle vi, string repeatedCapabilitiesID, Int32 anyBuffersSize, double[] frequencyValues, double[] lossValues);
		#endregion

#region MeasurePortExtensionShort

		[DllImport(libraryPath, EntryPoint = "ElleVik_MeasurePortExtensionShort", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int MeasurePortExtensionShort(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region MeasurePortExtensionOpen

		[DllImport(libraryPath, EntryPoint = "ElleVik_MeasurePortExtensionOpen", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int MeasurePortExtensionOpen(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region ExecuteAutoOrientation

		/// <summary>
		/// Takes no selector, only the session handle.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_ExecuteAutoOrientation", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int ExecuteAutoOrientation(SessionHandle vi);
		#endregion

#region ExecuteAutoCalCalibration

		/// <summary>
		/// Ports are Int32 values as in InitUserCal; autoCalType is an Int32 code with no enum
		/// here.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_ExecuteAutoCalCalibration", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int ExecuteAutoCalCalibration(SessionHandle vi, string repeatedCapabilitiesID, Int32 autoCalType, Int32 receiverPort, Int32 sourcePort);
		#endregion

#region ExecuteAutoCalNPortCalibration

		/// <summary>
		/// portList again crosses with no count, so its required length is decided entirely on the
		/// native side.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_ExecuteAutoCalNPortCalibration", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int ExecuteAutoCalNPortCalibration(SessionHandle vi, string repeatedCapabilitiesID, Int32 autoCalType, Int32[] portList);
		#endregion

#region ExecuteAutoCalConfidenceCheck

		[DllImport(libraryPath, EntryPoint = "ElleVik_ExecuteAutoCalConfidenceCheck", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int ExecuteAutoCalConfidenceCheck(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region GetMarkerValue

		/// <summary>
		/// Two out doubles from one call, so both parts come from the same read.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_GetMarkerValue", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetMarkerValue(SessionHandle vi, string repeatedCapabilitiesID, out double realPart, out double imagePart);
		#endregion

#region MarkerFunctionExecute

		[DllImport(libraryPath, EntryPoint = "ElleVik_MarkerFunctionExecute", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int MarkerFunctionExecute(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region QueryMarkerMathStatistics

		/// <summary>
		/// Three statistics come back through out from one call, so they belong to the same
		/// evaluation rather than three separate queries.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_QueryMarkerMathStatistics", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int QueryMarkerMathStatistics(SessionHandle vi, string repeatedCapabilitiesID, out double mean, out double sdev, out double peakpeak);
		#endregion

#region QueryMarkerMathBandwidth

		/// <summary>
		/// Four out values from one query, in the listed order.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_QueryMarkerMathBandwidth", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int QueryMarkerMathBandwidth(SessionHandle vi, string repeatedCapabilitiesID, out double bandwidth, out double centerFreq, out double qvalue, out double loss);
		#endregion

#region QueryMarkerMathFlatness

		/// <summary>
		/// Same pattern: four out doubles filled by a single call.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_QueryMarkerMathFlatness", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int QueryMarkerMathFlatness(SessionHandle vi, string repeatedCapabilitiesID, out double span, out double gain, out double slope, out double flatness);
		#endregion

#region MarkerFunctionsMarkerStart

		/// <summary>
		/// Selector-only; the marker functions below share this shape.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_MarkerFunctionsMarkerStart", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int MarkerFunctionsMarkerStart(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region MarkerFunctionsMarkerStop

		[DllImport(libraryPath, EntryPoint = "ElleVik_MarkerFunctionsMarkerStop", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int MarkerFunctionsMarkerStop(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region MarkerFunctionsMarkerCenter

		[DllImport(libraryPath, EntryPoint = "ElleVik_MarkerFunctionsMarkerCenter", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int MarkerFunctionsMarkerCenter(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region MarkerFunctionsMarkerRefValue

		[DllImport(libraryPath, EntryPoint = "ElleVik_MarkerFunctionsMarkerRefValue", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int MarkerFunctionsMarkerRefValue(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region MarkerFunctionsMarkerDelay

		[DllImport(libraryPath, EntryPoint = "ElleVik_MarkerFunctionsMarkerDelay", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int MarkerFunctionsMarkerDelay(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region QueryMarkerTableData

		/// <summary>
		/// markerONCount comes out before the size argument, unlike the fetch calls where the count
		/// comes last; the order must match the export. The three arrays share anyBuffersSize.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_QueryMarkerTableData", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int QueryMarkerTableData(SessionHandle vi, string repeatedCapabilitiesID, out int markerONCount, Int32 anyBuffersSize, double[] stimulusValues, double[] realValues, double[] imageValues);
#endregion

#region ConfigureTimeDomainStartStop

		/// <summary>
		/// Two Doubles set together, as in the frequency forms above.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_ConfigureTimeDomainStartStop", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int ConfigureTimeDomainStartStop(SessionHandle vi, string repeatedCapabilitiesID, double startPoint, double stopPoint);
		#endregion

#region ConfigureTimeDomainCenterSpan

		/// <summary>
		/// Center/span counterpart of the start/stop call above.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_ConfigureTimeDomainCenterSpan", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int ConfigureTimeDomainCenterSpan(SessionHandle vi, string repeatedCapabilitiesID, double centerPoint, double span);
		#endregion

#region TimeDomainSetFrequencyLowPass

		[DllImport(libraryPath, EntryPoint = "ElleVik_TimeDomainSetFrequencyLowPass", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int TimeDomainSetFrequencyLowPass(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region ConfigureGatingStartStop

		/// <summary>
		/// The gating range and an Int32 type code go in one call.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_ConfigureGatingStartStop", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int ConfigureGatingStartStop(SessionHandle vi, string repeatedCapabilitiesID, double gatingStart, double gatingStop, Int32 type);
		#endregion

#region ConfigureGatingCenterSpan

		/// <summary>
		/// Center/span counterpart of ConfigureGatingStartStop, with the same trailing type code.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_ConfigureGatingCenterSpan", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int ConfigureGatingCenterSpan(SessionHandle vi, string repeatedCapabilitiesID, double gatingCenter, double gatingSpan, Int32 type);
		#endregion

#region SetLimitTestData

		/// <summary>
		/// One Int32 array and four double arrays, all bounded only by segmentCount, so each must
		/// hold at least segmentCount entries.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_SetLimitTestData", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SetLimitTestData(SessionHandle vi, string repeatedCapabilitiesID, Int32 segmentCount, Int32[] limitLineType, double[] beginLimitArgument, double[] endLimitArgument, double[] beginLimitValues, double[] endLimitValues);
#endregion

#region GetLimitTestData

		/// <summary>
		/// segmentCount is out and comes before anyBuffersSize; every output array needs at least
		/// anyBuffersSize entries.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_GetLimitTestData", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetLimitTestData(SessionHandle vi, string repeatedCapabilitiesID, out int segmentCount, Int32 anyBuffersSize, Int32[] limitLineType, double[] beginLimitArgument, double[] endLimitArgument, double[] beginLimitValues, double[] endLimitValues);
#endregion

#region SaveLimitTable

		/// <summary>
		/// Path as ANSI text; RestoreLimitTable has the same shape.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_SaveLimitTable", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SaveLimitTable(SessionHandle vi, string repeatedCapabilitiesID, string fileName);
#endregion

#region RestoreLimitTable

		[DllImport(libraryPath, EntryPoint = "ElleVik_RestoreLimitTable", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int RestoreLimitTable(SessionHandle vi, string repeatedCapabilitiesID, string fileName);
#endregion

#region MarkerSetLimitLineResponseOffset

		[DllImport(libraryPath, EntryPoint = "ElleVik_MarkerSetLimitLineResponseOffset", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int MarkerSetLimitLineResponseOffset(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region GetLimitTestStatus

		/// <summary>
		/// The result is an out UInt16, not bool; convert it explicitly.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_GetLimitTestStatus", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetLimitTestStatus(SessionHandle vi, string repeatedCapabilitiesID, out UInt16 result);
		#endregion

#region GetLimitTestReport

		/// <summary>
		/// The out points count comes before bufferSize, and dataValues must hold at least
		/// bufferSize entries.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_GetLimitTestReport", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetLimitTestReport(SessionHandle vi, string repeatedCapabilitiesID, out int points, Int32 bufferSize, double[] dataValues);
#endregion

#region GetLimitTestReportAll

		/// <summary>
		/// Each of the four arrays has its own size argument and none of them gets an out count, so
		/// the passed sizes are the only bounds the driver receives. resultValues is int[] while
		/// the others are double[].
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_GetLimitTestReportAll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetLimitTestReportAll(SessionHandle vi, string repeatedCapabilitiesID, Int32 stimulusBufferSize, double[] stimulusValues, Int32 resultBufferSize, int[] resultValues, Int32 upperLimitBufferSize, double[] upperLimitValues, Int32 lowerLimitBufferSize, double[] lowerLimitValues);
#endregion

#region SetRippleLimitData

		/// <summary>
		/// Same layout as SetLimitTestData, with one value array instead of begin and end values.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_SetRippleLimitData", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SetRippleLimitData(SessionHandle vi, string repeatedCapabilitiesID, Int32 segmentCount, Int32[] rippleLimitType, double[] beginLimitArgument, double[] endLimitArgument, double[] limitValues);
#endregion

#region GetRippleLimitData

		/// <summary>
		/// Out count first, then one shared size for all four arrays.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_GetRippleLimitData", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetRippleLimitData(SessionHandle vi, string repeatedCapabilitiesID, out int segmentCount, Int32 anyBuffersSize, Int32[] rippleLimitType, double[] beginLimitArgument, double[] endLimitArgument, double[] limitValues);
#endregion

#region ClearRippleLimitTable

		[DllImport(libraryPath, EntryPoint = "ElleVik_ClearRippleLimitTable", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int ClearRippleLimitTable(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region SaveRippleLimitTable

		[DllImport(libraryPath, EntryPoint = "ElleVik_SaveRippleLimitTable", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SaveRippleLimitTable(SessionHandle vi, string repeatedCapabilitiesID, string fileName);
#endregion

#region RestoreRippleLimitTable

		[DllImport(libraryPath, EntryPoint = "ElleVik_RestoreRippleLimitTable", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int RestoreRippleLimitTable(SessionHandle vi, string repeatedCapabilitiesID, string fileName);
#endregion

#region GetRippleLimitTestStatus

		/// <summary>
		/// Out UInt16 result, as in GetLimitTestStatus.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_GetRippleLimitTestStatus", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetRippleLimitTestStatus(SessionHandle vi, string repeatedCapabilitiesID, out UInt16 result);
		#endregion

#region GetRippleLimitTestReport

		/// <summary>
		/// bandsCount comes back through out; the three arrays share anyBuffersSize and mix int[]
		/// with double[].
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_GetRippleLimitTestReport", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetRippleLimitTestReport(SessionHandle vi, string repeatedCapabilitiesID, out int bandsCount, Int32 anyBuffersSize, int[] bandNumbers, double[] bandRippleValues, int[] bandResults);
#endregion

#region SaveStateToFile

		/// <summary>
		/// No selector: the path alone, as ANSI text, goes with the session.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_SaveStateToFile", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SaveStateToFile(SessionHandle vi, string fileName);
#endregion

#region RecallFromFile

		[DllImport(libraryPath, EntryPoint = "ElleVik_RecallFromFile", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int RecallFromFile(SessionHandle vi, string fileName);
#endregion

#region SaveChannelToRegister

		/// <summary>
		/// stateRegister is a plain Int32 slot number; RecallChannelFromRegister takes the same
		/// argument.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_SaveChannelToRegister", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SaveChannelToRegister(SessionHandle vi, string repeatedCapabilitiesID, Int32 stateRegister);
		#endregion

#region ClearRegisterStates

		[DllImport(libraryPath, EntryPoint = "ElleVik_ClearRegisterStates", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int ClearRegisterStates(SessionHandle vi, string repeatedCapabilitiesID);
		#endregion

#region RecallChannelFromRegister

		[DllImport(libraryPath, EntryPoint = "ElleVik_RecallChannelFromRegister", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int RecallChannelFromRegister(SessionHandle vi, string repeatedCapabilitiesID, Int32 stateRegister);
		#endregion

#region SaveTraceData

		/// <summary>
		/// Selector and path, both ANSI strings.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_SaveTraceData", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SaveTraceData(SessionHandle vi, string repeatedCapabilitiesID, string fileName);
#endregion

#region SetTouchstoneFileType

		/// <summary>
		/// ports crosses with no count, so the driver decides from its own inputs how many entries
		/// it reads.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_SetTouchstoneFileType", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SetTouchstoneFileType(SessionHandle vi, string repeatedCapabilitiesID, Int32 touchstoneType, Int32[] ports);
#endregion

#region GetTouchstoneFileType

		/// <summary>
		/// touchstoneType comes back through out, and ports is filled up to bufferSize entries.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_GetTouchstoneFileType", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetTouchstoneFileType(SessionHandle vi, string repeatedCapabilitiesID, out int touchstoneType, Int32 bufferSize, Int32[] ports);
#endregion

#region SaveTouchstoneFile

		[DllImport(libraryPath, EntryPoint = "ElleVik_SaveTouchstoneFile", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SaveTouchstoneFile(SessionHandle vi, string repeatedCapabilitiesID, string fileName);
#endregion

#region LoadTouchstoneFile

		/// <summary>
		/// destination is an Int32 code placed before the file name; keep that order.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_LoadTouchstoneFile", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int LoadTouchstoneFile(SessionHandle vi, string repeatedCapabilitiesID, Int32 destination, string fileName);
#endregion

#region SystemPreset

		/// <summary>
		/// Session-only call; the remaining display and system calls below take just the handle,
		/// except SaveImage.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_SystemPreset", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SystemPreset(SessionHandle vi);
		#endregion

#region PrintOut

		[DllImport(libraryPath, EntryPoint = "ElleVik_PrintOut", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int PrintOut(SessionHandle vi);
		#endregion

#region AbortPrint

		[DllImport(libraryPath, EntryPoint = "ElleVik_AbortPrint", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int AbortPrint(SessionHandle vi);
		#endregion

#region SaveImage

		/// <summary>
		/// The path crosses as ANSI text, with no selector.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_SaveImage", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SaveImage(SessionHandle vi, string fileName);
#endregion

#region TestBeepComplete

		[DllImport(libraryPath, EntryPoint = "ElleVik_TestBeepComplete", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int TestBeepComplete(SessionHandle vi);
		#endregion

#region TestBeepWarning

		[DllImport(libraryPath, EntryPoint = "ElleVik_TestBeepWarning", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int TestBeepWarning(SessionHandle vi);
		#endregion

#region SystemShow

		[DllImport(libraryPath, EntryPoint = "ElleVik_SystemShow", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SystemShow(SessionHandle vi);
		#endregion

#region SystemHide

		[DllImport(libraryPath, EntryPoint = "ElleVik_SystemHide", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int SystemHide(SessionHandle vi);
		#endregion


#region GetAttributeValue

		/// <summary>
		/// Needs no session argument; this and GetAttributeName are the only declarations here
		/// without one, so nothing in the signature requires init first. attributeName crosses as
		/// ANSI text, and the ID comes back through out, ready for the Set/GetAttribute calls.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_GetAttributeValue", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetAttributeValue(string attributeName, out int attributeID);
#endregion

#region GetAttributeName

		/// <summary>
		/// The reverse lookup: the ID goes in by value and the name is copied into value. Keep
		/// bufferSize no larger than value.Capacity.
		/// </summary>
		[DllImport(libraryPath, EntryPoint = "ElleVik_GetAttributeName", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		internal extern static int GetAttributeName(int attributeID, int bufferSize, StringBuilder value);
#endregion


	}
}
