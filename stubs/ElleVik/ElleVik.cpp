// Stand-in for the vendor's native ElleVik driver and the PXI vector network analyzer behind it.
// This is not the vendor's code: it simulates a 4-port analyzer (100 kHz to 20 GHz, at most 16001
// points, 16 channels, 16 traces) with a band-pass resonator between any two ports, so that
// BELVEVEX.Instruments and TestIvi.net run without the hardware. Every exported function is named
// and shaped as its EntryPoint in BELVEVEX.Instruments/ElleVikNativeMethods.cs.
#include <algorithm>
#include <array>
#include <cmath>
#include <complex>
#include <cstdint>
#include <cstdio>
#include <cstring>
#include <deque>
#include <fstream>
#include <functional>
#include <limits>
#include <map>
#include <mutex>
#include <sstream>
#include <string>
#include <vector>

#define API extern "C" __attribute__((visibility("default"))) int32_t

namespace {

// Every attribute identifier of Attributes.cs with its field name.
#define ATTRIBUTES(X) \
	X(StimulusFrequencyStart, 1150001) \
	X(StimulusFrequencyStop, 1150002) \
	X(StimulusFrequencyCenter, 1150003) \
	X(StimulusFrequencySpan, 1150004) \
	X(StimulusPoints, 1150005) \
	X(StimulusSweepType, 1150006) \
	X(StimulusIfBandwidth, 1150007) \
	X(StimulusOutputPower, 1150008) \
	X(StimulusOutputPowerPortCouple, 1150009) \
	X(StimulusOutputPowerPort, 1150010) \
	X(StimulusOutputPowerSlope, 1150014) \
	X(StimulusOutputPowerSlopeState, 1150015) \
	X(StimulusOutputPowerRfout, 1150016) \
	X(StimulusPowerCwFrequency, 1150017) \
	X(StimulusPowerStart, 1150018) \
	X(StimulusPowerStop, 1150019) \
	X(StimulusPowerCenter, 1150020) \
	X(StimulusPowerSpan, 1150021) \
	X(StimulusSegmentDisplayOrder, 1150031) \
	X(StimulusSweepMeasureDelay, 1150032) \
	X(StimulusTriggerMode, 1150033) \
	X(StimulusTriggerSource, 1150034) \
	X(StimulusTriggerState, 1150035) \
	X(StimulusExtTriggerEvent, 1150036) \
	X(StimulusExtTriggerPolarity, 1150037) \
	X(StimulusExtTriggerPosition, 1150038) \
	X(StimulusTriggerOutput, 1150039) \
	X(StimulusExtTriggerDelay, 1150040) \
	X(StimulusTriggerOutputPolarity, 1150041) \
	X(StimulusTriggerOutputFunction, 1150042) \
	X(StimulusTriggerScope, 1150043) \
	X(StimulusFrequencyOffset, 1150044) \
	X(FrequencyOffsetType, 1150045) \
	X(FrequencyMultiplier, 1150046) \
	X(FrequencyDivider, 1150047) \
	X(FrequencyOffset, 1150048) \
	X(FrequencyOffsetStart, 1150049) \
	X(FrequencyOffsetStop, 1150050) \
	X(FrequencyReceiverMultiplier, 1150051) \
	X(FrequencyReceiverDivider, 1150052) \
	X(FrequencyReceiverOffset, 1150053) \
	X(FrequencyReceiverOffsetStart, 1150054) \
	X(FrequencyReceiverOffsetStop, 1150055) \
	X(FrequencySourceMultiplier, 1150056) \
	X(FrequencySourceDivider, 1150057) \
	X(FrequencySourceOffset, 1150058) \
	X(FrequencySourceOffsetStart, 1150059) \
	X(FrequencySourceOffsetStop, 1150060) \
	X(StimulusMaxPoints, 1150061) \
	X(StimulusMaxFrequency, 1150062) \
	X(StimulusMinFrequency, 1150063) \
	X(ExternalTriggerRoute, 1150066) \
	X(OutputTriggerRoute, 1150067) \
	X(MeasurementFormat, 1150102) \
	X(MeasurementScaleDiv, 1150103) \
	X(MeasurementRefValue, 1150104) \
	X(MeasurementRefPosition, 1150105) \
	X(MeasurementDivisions, 1150106) \
	X(MeasurementElecDelay, 1150107) \
	X(MeasurementPhaseOffset, 1150108) \
	X(MeasurementAveraging, 1150111) \
	X(MeasurementAveragingFactor, 1150112) \
	X(MeasurementAvgTrigger, 1150113) \
	X(MeasurementSmoothing, 1150114) \
	X(MeasurementSmoothingAperture, 1150115) \
	X(FunctionPoints, 1150116) \
	X(FunctionDomainCoupling, 1150117) \
	X(FunctionDomainState, 1150118) \
	X(FunctionDomainStart, 1150119) \
	X(FunctionDomainStop, 1150120) \
	X(FunctionPeakExcursion, 1150121) \
	X(FunctionPeakPolarity, 1150122) \
	X(FunctionTargetLevel, 1150123) \
	X(FunctionTransitionType, 1150124) \
	X(FunctionType, 1150125) \
	X(DisplayActiveTrace, 1150201) \
	X(DisplayActiveChannel, 1150202) \
	X(DisplayChannelAllocation, 1150203) \
	X(DisplayTraceAllocation, 1150204) \
	X(DisplayTraceCount, 1150205) \
	X(DisplayMaximizeChannel, 1150208) \
	X(DisplayMaximizeTrace, 1150209) \
	X(DisplayTraceType, 1150210) \
	X(DisplayTraceDataMath, 1150211) \
	X(DisplayTraceHoldType, 1150212) \
	X(DisplayDataTraceColor, 1150223) \
	X(DisplayMemoryTraceColor, 1150224) \
	X(DisplayBackgroundColor, 1150227) \
	X(DisplayGridColor, 1150228) \
	X(DisplayInvertColor, 1150229) \
	X(DisplaySystemDate, 1150234) \
	X(DisplaySystemTime, 1150235) \
	X(DisplayCycleTimeValue, 1150238) \
	X(DisplayTitleLabel, 1150239) \
	X(DisplayTitleData, 1150240) \
	X(DisplayUpdate, 1150241) \
	X(CalibrationTRLMultiline, 1150299) \
	X(CalibrationCorrection, 1150301) \
	X(CalibrationType, 1150302) \
	X(CorrectionType, 1150303) \
	X(CorrectionStatus, 1150304) \
	X(AdapterRemovalPort, 1151300) \
	X(AdapterRemovalDelay, 1151301) \
	X(AdapterRemovalLength, 1151302) \
	X(AdapterRemovalMedia, 1151303) \
	X(AdapterRemovalUnit, 1151304) \
	X(AdapterRemovalPermittivity, 1151305) \
	X(AdapterRemovalCutoffFreq, 1151306) \
	X(ThruAdditionDelay, 1151307) \
	X(ThruAdditionLength, 1151308) \
	X(ThruAdditionUnit, 1151309) \
	X(ThruAdditionMedia, 1151310) \
	X(ThruAdditionPermittivity, 1151311) \
	X(ThruAdditionCutoffFreq, 1151312) \
	X(CalkitSelected, 1150305) \
	X(CalkitLabel, 1150306) \
	X(CalkitDescription, 1150307) \
	X(CalkitStandardType, 1150308) \
	X(CalkitStandardLabel, 1150310) \
	X(CalkitStandardMinFrequency, 1150311) \
	X(CalkitStandardMaxFrequency, 1150312) \
	X(CalkitStandardOffsetDelay, 1150313) \
	X(CalkitStandardOffsetZ0, 1150314) \
	X(CalkitStandardOffsetLoss, 1150315) \
	X(CalkitStandardArbitrary, 1150316) \
	X(CalkitStandardC0, 1150317) \
	X(CalkitStandardC1, 1150318) \
	X(CalkitStandardC2, 1150319) \
	X(CalkitStandardC3, 1150320) \
	X(CalkitStandardL0, 1150321) \
	X(CalkitStandardL1, 1150322) \
	X(CalkitStandardL2, 1150323) \
	X(CalkitStandardL3, 1150324) \
	X(PowerCalibrationCorrection, 1150326) \
	X(PowerCalibrationLossCompensation, 1150327) \
	X(PortExtensions, 1150328) \
	X(PortExtensionsTime, 1151329) \
	X(PortExtensionsLoss1State, 1151330) \
	X(PortExtensionsLoss1Value, 1151331) \
	X(PortExtensionsFreq1Value, 1151332) \
	X(PortExtensionsLoss2State, 1151333) \
	X(PortExtensionsLoss2Value, 1151334) \
	X(PortExtensionsFreq2Value, 1151335) \
	X(PortExtensionsLdcValue, 1151336) \
	X(AutoPortExtensionMethod, 1150337) \
	X(AutoPortExtensionUserSpanStart, 1150338) \
	X(AutoPortExtensionUserSpanStop, 1150339) \
	X(AutoPortExtensionIncludeLoss, 1150340) \
	X(AutoPortExtensionAdjustMismatch, 1150341) \
	X(CalibrationTriggerSource, 1150342) \
	X(CalibrationPortZ0, 1150343) \
	X(CalibrationAutoSelectZ0, 1150351) \
	X(AutocalCharacterization, 1150353) \
	X(AutocalAutoOrientation, 1150354) \
	X(AutocalOrientationPort, 1150355) \
	X(AutocalUnknownThru, 1150356) \
	X(AutocalTemperature, 1150358) \
	X(CorrectionState, 1150359) \
	X(ReferenceMarker, 1150401) \
	X(MarkersCount, 1150402) \
	X(SelectedMarker, 1150403) \
	X(MarkerStimulus, 1150404) \
	X(MarkerSearchType, 1150406) \
	X(MarkerSearchPeakExcursion, 1150407) \
	X(MarkerSearchPeakPolarity, 1150408) \
	X(MarkerSearchTargetValue, 1150409) \
	X(MarkerSearchTargetTransition, 1150410) \
	X(MarkerSearchTracking, 1150412) \
	X(MarkerSearchRange, 1150413) \
	X(MarkerSearchStart, 1150414) \
	X(MarkerSearchStop, 1150415) \
	X(MarkerSearchCouple, 1150416) \
	X(MarkerMathStatistics, 1150418) \
	X(MarkerMathStatisticRange, 1150419) \
	X(MarkerMathStatisticStart, 1150420) \
	X(MarkerMathStatisticStop, 1150421) \
	X(MarkerMathBandwidthSearch, 1150422) \
	X(MarkerMathBandwidthSearchType, 1150423) \
	X(MarkerMathBandwidthSearchRef, 1150424) \
	X(MarkerMathBandwidthSearchValue, 1150425) \
	X(MarkerMathFlatness, 1150426) \
	X(MarkerMathFlatnessStart, 1150427) \
	X(MarkerMathFlatnessStop, 1150428) \
	X(MarkerPropertiesDiscrete, 1150436) \
	X(MarkerPropertiesMarkerCouple, 1150437) \
	X(MarkerPropertiesMarkerTable, 1150438) \
	X(MarkerPropertiesMarkerActiveOnly, 1150439) \
	X(MarkerPropertiesAlign, 1150440) \
	X(MarkerPropertiesDataXPosition, 1150441) \
	X(MarkerPropertiesDataYPosition, 1150442) \
	X(AnalysisFixtureSimulator, 1150501) \
	X(AnalysisPortZConversion, 1150502) \
	X(AnalysisPortZConversionZ0, 1150503) \
	X(AnalysisPortZConversionReal, 1150504) \
	X(AnalysisPortZConversionImag, 1150505) \
	X(AnalysisDeembedding, 1150520) \
	X(AnalysisDeembeddingPort, 1150521) \
	X(AnalysisDeembeddingPortFile, 1150522) \
	X(AnalysisEmbedding, 1150537) \
	X(AnalysisEmbeddingPort, 1150538) \
	X(AnalysisEmbeddingPortFile, 1150539) \
	X(AnalysisTimeDomain, 1150555) \
	X(AnalysisTimeDomainUnits, 1150556) \
	X(AnalysisTimeDomainReflectionType, 1150557) \
	X(TimeDomainCableCorrection, 1150558) \
	X(TimeDomainCableVelocityFactor, 1150561) \
	X(TimeDomainCableLoss, 1150562) \
	X(TimeDomainCableFrequency, 1150563) \
	X(TimeDomainStart, 1150567) \
	X(TimeDomainStop, 1150568) \
	X(TimeDomainCenter, 1150569) \
	X(TimeDomainSpan, 1150570) \
	X(TimeDomainTransformType, 1150571) \
	X(TimeDomainWindowShape, 1150572) \
	X(TimeDomainImpulseWidth, 1150573) \
	X(TimeDomainKaiserBeta, 1150574) \
	X(TimeDomainGating, 1150575) \
	X(TimeDomainGatingStart, 1150576) \
	X(TimeDomainGatingStop, 1150577) \
	X(TimeDomainGatingCenter, 1150578) \
	X(TimeDomainGatingSpan, 1150579) \
	X(TimeDomainGatingType, 1150580) \
	X(TimeDomainGatingShape, 1150581) \
	X(AnalysisConversion, 1150582) \
	X(AnalysisConversionFunction, 1150583) \
	X(AnalysisLimitTest, 1150586) \
	X(AnalysisLimitLineDisplay, 1150587) \
	X(LimitLineStimulusOffset, 1150595) \
	X(LimitLineResponseOffset, 1150596) \
	X(AnalysisLimitTestFailSign, 1150597) \
	X(AnalysisLimitTestPoints, 1150598) \
	X(AnalysisRippleTest, 1150600) \
	X(AnalysisRippleLimitDisplay, 1150601) \
	X(AnalysisRippleValueType, 1150602) \
	X(AnalysisRippleLimitFailSign, 1150609) \
	X(SaveType, 1150701) \
	X(SaveTouchstoneFileFormat, 1150710) \
	X(SaveTouchstoneFileColumnSeparator, 1150711) \
	X(AttrPrintColor, 1150802) \
	X(PrintInvertImage, 1150803) \
	X(PrintDateAndTime, 1150804) \
	X(ReferenceFrequencySource, 1150805) \
	X(SystemCorrection, 1150806) \
	X(PowerTripAtOverload, 1150807) \
	X(ExternalReferenceRoute, 1150808) \
	X(PowerSensorType, 1150812) \
	X(BeepCompleteOn, 1150815) \
	X(BeepWarning, 1150816) \
	X(SystemReadWriteLock, 1150821) \
	X(SystemTimeOutMilliseconds, 1150824) \
	X(VerificationInterval, 1150825) \
	X(VerificationLastDate, 1150826) \
	X(VerificationNextDate, 1150827) \
	X(DeviceReady, 1150901) \
	X(DevicePxiChassis, 1150902) \
	X(DevicePxiSlot, 1150903) \
	X(DeviceTemperature, 1150904) \
	X(DeviceSerialNumber, 1150905) \
	X(NumberOfPorts, 1150906) \
	X(LogicalName, 1150907) \
	X(AutocalModuleReady, 1150908) \
	X(PowerSensorReady, 1150909) \

namespace A {
#define X(name, id) name = id,
enum : int32_t { ATTRIBUTES(X) };
#undef X
}

struct AttributeName { int32_t id; const char* name; };
const AttributeName kAttributeNames[] = {
#define X(name, id) { id, #name },
	ATTRIBUTES(X)
#undef X
};

const char* attributeName(int32_t id)
{
	for (const AttributeName& a : kAttributeNames)
		if (a.id == id) return a.name;
	return nullptr;
}

// Settings kept beside the attributes: they live in the same store, under negative identifiers
// that no caller can name, so that state files, registers and cal kit files carry them too.
enum : int32_t {
	MeasType = -1, MeasReceiver = -2, MeasSource = -3,
	KitOrderOpen = -20, KitOrderShort = -21, KitOrderLoad = -22, KitOrderThru = -23,
	KitOrderTrlLine = -24, KitOrderTrlThru = -25, KitOrderTrlReflect = -26,
	SubclassOrder = -30, StandardCount = -31,
	TouchstoneType = -40, TouchstonePorts = -41,
	PowerCalTable = -50, LossTable = -51,
	Segments = -60, SegmentFlags = -61,
	LimitTable = -70, RippleTable = -71,
	StandardS1P = -80, StandardS2P = -81,
	CalInfo = -90, CalResponse = -91
};

// Setting values of Constants.cs that the simulation acts on.
enum { SweepLinear = 0, SweepLog = 1, SweepSegment = 2, SweepPower = 3 };
enum { ModeHold = 0, ModeSingle = 1, ModeContinuous = 2 };
enum { SourceInternal = 0 };
enum { StateHold = 0, StateMeasure = 1, StateWait = 2 };
enum { TypeSParam = 0, TypeAbsoluteT = 1, TypeAbsoluteR = 2 };
enum { FormatLogMag, FormatSwr, FormatPhase, FormatExpandPhase, FormatGroupDelay, FormatLinMag, FormatReal,
	FormatImag, FormatSmithLog, FormatSmithLin, FormatSmithRealImage, FormatSmithComplex, FormatSmithAdmittance,
	FormatPolarLog, FormatPolarLin, FormatPolarRealImage };
enum { HoldOff = 0, HoldMax = 1 };
enum { ActionOpen, ActionShort, ActionLoad, ActionThru, ActionIsolation, ActionPowerCal, ActionTestReceiverCal,
	ActionReferenceReceiverCal, ActionTrlLine, ActionTrlThru, ActionTrlReflect };
enum { ExtensionCurrentSpan = 0, ExtensionActiveMarker = 1, ExtensionUserSpan = 2 };
enum { SearchMaximum = 0, SearchMinimum = 1, SearchPeak = 2, SearchPeakLeft = 4, SearchPeakRight = 5,
	SearchTarget = 6, SearchTargetLeft = 7, SearchTargetRight = 8 };
enum { BandwidthRefMarker = 0, BandwidthRefMaximum = 1, BandwidthRefMinimum = 2 };
enum { LimitOff = 0, LimitMax = 1, LimitMin = 2, LimitSingle = 3 };
enum { RippleOn = 1, RippleMargin = 2 };
enum { TouchstoneRealImage = 0, TouchstoneMagnitudeAngle = 1, TouchstoneDbAngle = 2 };

const char* const kCalTypeNames[] = { "ResponseOpen", "ResponseShort", "ResponseThru", "1portSol", "1path2port",
	"2portSolt", "3portSolt", "4portSolt", "2portTrl", "3portTrl", "4portTrl" };
const char* const kActionNames[] = { "Open", "Short", "Load", "Thru", "Isolation", "PowerCal", "TestReceiverCal",
	"ReferenceReceiverCal", "TRLLine", "TRLThru", "TRLReflect" };

// The simulated analyzer.
const int kPorts = 4, kChannels = 16, kTraces = 16, kMarkers = 10, kStandards = 30, kKits = 10, kMaxPoints = 16001;
const double kMinFrequency = 100e3, kMaxFrequency = 20e9, kResonance = 2e9, kQuality = 10, kPeakGain = 0.9;
const double kPi = 3.14159265358979323846;

typedef std::complex<double> Cplx;
typedef int32_t Status;

enum : Status {
	Success = 0,
	ErrorBase = -0x4005C000,	// 0xBFFA4000
	InvalidSession, InvalidResource, InvalidOption, InvalidRepCap, AttributeNotSupported, TypeMismatch,
	ReadOnly, OutOfRange, FileNotFound, FileFormat, FileWrite, NoMemoryData, Timeout, NoCalibrationPending,
	StandardNotPending, CalibrationIncomplete, NoCalibration, NoCorrection, NoMatch, RegisterEmpty, MarkerOff
};

const char* statusText(Status code)
{
	switch (code) {
	case Success: return "No error";
	case InvalidSession: return "Invalid session";
	case InvalidResource: return "Invalid resource name";
	case InvalidOption: return "Invalid option string";
	case InvalidRepCap: return "Invalid repeated capability";
	case AttributeNotSupported: return "Attribute not supported";
	case TypeMismatch: return "Attribute type mismatch";
	case ReadOnly: return "Attribute is read-only";
	case OutOfRange: return "Value out of range";
	case FileNotFound: return "File not found";
	case FileFormat: return "Invalid file format";
	case FileWrite: return "File cannot be written";
	case NoMemoryData: return "No memory data";
	case Timeout: return "Timeout";
	case NoCalibrationPending: return "No calibration in progress";
	case StandardNotPending: return "Standard not in the pending calibration";
	case CalibrationIncomplete: return "Calibration incomplete";
	case NoCalibration: return "No calibration applied";
	case NoCorrection: return "Correction is off";
	case NoMatch: return "Search found no match";
	case RegisterEmpty: return "State register is empty";
	case MarkerOff: return "Marker is not placed";
	}
	return nullptr;
}

// Parts of a repeated capability, and a key that holds the parts an attribute is kept by.
enum Part { CH, MEAS, MARK, PORT, STD, KIT, PORT2, PARTS };
typedef std::array<int, PARTS> Key;
typedef std::pair<int32_t, Key> Slot;
typedef std::vector<std::vector<double>> Table;

const char* const kWords[] = { "Channel", "Measurement", "Marker", "Port", "Standard" };
const int kCounts[] = { kChannels, kTraces, kMarkers, kPorts, kStandards };

struct Cap { int n[5] = { 1, 1, 1, 1, 1 }; int channel() const { return n[0]; } int trace() const { return n[1]; } };

Key K(int ch = 0, int meas = 0, int mark = 0, int port = 0, int std = 0, int kit = 0, int port2 = 0)
{
	return Key{ { ch, meas, mark, port, std, kit, port2 } };
}

// A value: 'i' ViInt32, 'd' ViReal64, 's' ViString, 'b' ViBoolean, 'p' ViSession, 't' a table.
struct Value {
	char type = 0;
	int64_t i = 0;
	double d = 0;
	std::string s;
	Table t;
};
typedef std::map<Slot, Value> Store;

Value make(char type, int64_t i, double d = 0)
{
	Value v;
	v.type = type;
	v.i = i;
	v.d = d;
	return v;
}

struct Sweep { std::vector<double> x, f; std::vector<Cplx> d[kTraces + 1]; };
struct Trace { std::vector<double> x, f; std::vector<Cplx> d; };
struct Formatted { std::vector<double> x, a, b; };
struct Touchstone { int ports = 0; std::vector<double> f; std::vector<std::vector<Cplx>> s; };
struct Standard { int action, rx, tx; bool measured; Trace data; };
struct Pending { int type; std::vector<int> ports; std::vector<Standard> standards; };

struct Session {
	std::string resource;
	int chassis = 0, slot = 0;
	Store store;
	Store registers[4];
	bool registerUsed[4] = {};
	std::map<int, Sweep> sweeps;
	std::map<std::pair<int, int>, Trace> memory;
	std::map<std::pair<int, int>, std::vector<double>> held;
	std::map<std::pair<int, int>, std::array<std::vector<double>, 2>> functionData;
	std::map<int, Pending> pending;
	std::map<int, Touchstone> sparams;
	Status lastCode = Success;
	std::string lastText;
	uint64_t lastFailure = 0;
	std::deque<std::pair<Status, std::string>> queue;
};

std::recursive_mutex g_mutex;
std::map<intptr_t, Session> g_sessions;
intptr_t g_nextSession = 1;
thread_local Status t_lastCode = Success;	// the last error of a call that had no session
thread_local std::string t_lastText;
thread_local uint64_t t_lastFailure = 0;
uint64_t g_failures = 0;	// counts every error, so that the later of two can be told

Session* findSession(intptr_t vi)
{
	auto it = g_sessions.find(vi);
	return it == g_sessions.end() ? nullptr : &it->second;
}

Status fail(Session* s, Status code, const std::string& detail = "")
{
	std::string text = statusText(code);
	if (!detail.empty()) text += ": " + detail;
	if (s) {
		s->lastCode = code;
		s->lastText = text;
		s->lastFailure = ++g_failures;
		s->queue.push_back({ code, text });
	} else {
		t_lastCode = code;
		t_lastText = text;
		t_lastFailure = ++g_failures;
	}
	return code;
}

#define SESSION(vi) \
	std::lock_guard<std::recursive_mutex> guard_(g_mutex); \
	Session* s = findSession(vi); \
	if (!s) return fail(nullptr, InvalidSession, "no open session " + std::to_string((long long)(vi)))

#define TRY(expr) do { Status status_ = (expr); if (status_ != Success) return status_; } while (0)

void put(char* out, int32_t size, const std::string& text)
{
	if (!out || size <= 0) return;
	size_t n = std::min(text.size(), (size_t)size - 1);
	memcpy(out, text.data(), n);
	out[n] = 0;
}

// The 256 characters that NetworkAnalyzer gives the buffers that have no size argument.
const int32_t kTextSize = 256;

std::string trim(const std::string& text)
{
	size_t a = text.find_first_not_of(" \t\r\n"), b = text.find_last_not_of(" \t\r\n");
	return a == std::string::npos ? "" : text.substr(a, b - a + 1);
}

std::string text(const char* p) { return p ? p : ""; }

std::string number(double v)
{
	std::ostringstream out;
	out << v;
	return out.str();
}

template <class T> int32_t fill(const std::vector<T>& values, int32_t size, T* out)
{
	int32_t n = (int32_t)std::min<size_t>(std::max(size, 0), values.size());
	for (int32_t i = 0; i < n; ++i) out[i] = values[i];
	return n;
}

template <class T> T interpolate(const std::vector<double>& x, const std::vector<T>& y, double at)
{
	if (x.size() == 1 || at <= x.front()) return y.front();
	for (size_t i = 1; i < x.size(); ++i)
		if (at <= x[i]) {
			double t = x[i] == x[i - 1] ? 0 : (at - x[i - 1]) / (x[i] - x[i - 1]);
			return y[i - 1] + (y[i] - y[i - 1]) * t;
		}
	return y.back();
}

size_t nearest(const std::vector<double>& x, double at)
{
	size_t best = 0;
	for (size_t i = 1; i < x.size(); ++i)
		if (std::fabs(x[i] - at) < std::fabs(x[best] - at)) best = i;
	return best;
}

// Repeated capabilities: "" is the instrument, otherwise words with a 1-based number joined by
// colons; a part that is not given is number 1.
Status parseCap(Session* s, const char* rc, Cap& c)
{
	std::stringstream parts(text(rc));
	std::string part;
	while (std::getline(parts, part, ':')) {
		part = trim(part);
		if (part.empty() && trim(text(rc)).empty()) break;
		size_t digits = std::min(part.find_first_of("0123456789"), part.size());
		int word = 0;
		while (word < 5 && part.substr(0, digits) != kWords[word]) ++word;
		if (word == 5 || digits == part.size() || part.size() - digits > 5
			|| part.find_first_not_of("0123456789", digits) != std::string::npos)
			return fail(s, InvalidRepCap, "'" + part + "' in '" + text(rc) + "'");
		int n = std::stoi(part.substr(digits));
		if (n < 1 || n > kCounts[word])
			return fail(s, InvalidRepCap, part + " is outside " + kWords[word] + "1.." + std::to_string(kCounts[word]));
		c.n[word] = n;
	}
	return Success;
}

// The parts of a repeated capability that keep an attribute apart.
enum { ByChannel = 1, ByTrace = 2, ByMarker = 4, ByPort = 8, ByStandard = 16, ByKit = 32 };

int scopeOf(int32_t id)
{
	switch (id) {
	case A::StimulusOutputPowerRfout: case A::StimulusMaxPoints: case A::StimulusMaxFrequency:
	case A::StimulusMinFrequency: case A::CalkitSelected:
		return 0;
	case A::StimulusOutputPowerPort: case A::CalibrationPortZ0:
		return ByChannel | ByPort;
	case A::DisplayActiveTrace:
		return ByChannel;
	case A::DisplayTraceType: case A::DisplayTraceDataMath: case A::DisplayTraceHoldType:
		return ByChannel | ByTrace;
	case A::CalkitLabel: case A::CalkitDescription:
		return ByKit;
	}
	if (id >= A::PortExtensionsTime && id <= A::PortExtensionsLdcValue) return ByChannel | ByPort;
	if (id >= A::CalkitStandardType && id <= A::CalkitStandardL3) return ByKit | ByStandard;
	if (id >= A::AutocalCharacterization && id <= A::AutocalTemperature) return 0;
	if (id >= A::MarkerStimulus && id <= A::MarkerMathFlatnessStop) return ByChannel | ByTrace | ByMarker;
	switch (id / 100) {
	case 11500: case 11503: case 11513: return ByChannel;
	case 11501: case 11504: case 11505: case 11506: return ByChannel | ByTrace;
	}
	return 0;
}

bool readOnly(int32_t id)
{
	return id / 100 == 11509 || id == A::StimulusMaxPoints || id == A::StimulusMaxFrequency || id == A::StimulusMinFrequency;
}

struct Default { int32_t id; char type; double value; };
const Default kDefaults[] = {
	{ A::StimulusFrequencyStart, 'd', kMinFrequency }, { A::StimulusFrequencyStop, 'd', kMaxFrequency },
	{ A::StimulusFrequencyCenter, 'd', 0 }, { A::StimulusFrequencySpan, 'd', 0 },
	{ A::StimulusPoints, 'i', 201 }, { A::StimulusSweepType, 'i', SweepLinear }, { A::StimulusIfBandwidth, 'd', 10e3 },
	{ A::StimulusOutputPower, 'd', 0 }, { A::StimulusOutputPowerRfout, 'b', 1 }, { A::StimulusPowerCwFrequency, 'd', 1e9 },
	{ A::StimulusPowerStart, 'd', -10 }, { A::StimulusPowerStop, 'd', 0 }, { A::StimulusPowerCenter, 'd', 0 },
	{ A::StimulusPowerSpan, 'd', 0 }, { A::StimulusTriggerMode, 'i', ModeContinuous },
	{ A::StimulusTriggerSource, 'i', SourceInternal }, { A::StimulusTriggerState, 'i', StateMeasure },
	{ A::StimulusMaxPoints, 'i', kMaxPoints }, { A::StimulusMaxFrequency, 'd', kMaxFrequency },
	{ A::StimulusMinFrequency, 'd', kMinFrequency },
	{ A::MeasurementFormat, 'i', FormatLogMag }, { A::MeasurementScaleDiv, 'd', 10 }, { A::MeasurementRefValue, 'd', 0 },
	{ A::MeasurementRefPosition, 'd', 5 }, { A::MeasurementDivisions, 'i', 10 }, { A::MeasurementElecDelay, 'd', 0 },
	{ A::FunctionDomainState, 'b', 0 }, { A::FunctionDomainStart, 'd', kMinFrequency },
	{ A::FunctionDomainStop, 'd', kMaxFrequency }, { A::FunctionPeakExcursion, 'd', 3 },
	{ A::FunctionPeakPolarity, 'i', 0 }, { A::FunctionTargetLevel, 'd', 0 }, { A::FunctionTransitionType, 'i', 2 },
	{ A::FunctionType, 'i', 0 },
	{ A::DisplayActiveTrace, 'i', 1 }, { A::DisplayActiveChannel, 'i', 1 }, { A::DisplayTraceHoldType, 'i', HoldOff },
	{ A::CalibrationCorrection, 'b', 0 }, { A::CalibrationType, 'i', -1 }, { A::CorrectionState, 'i', 0 },
	{ A::CalkitSelected, 'i', 1 }, { A::CalkitStandardType, 'i', -1 }, { A::PortExtensionsTime, 'd', 0 },
	{ A::AutoPortExtensionMethod, 'i', ExtensionCurrentSpan }, { A::AutoPortExtensionUserSpanStart, 'd', kMinFrequency },
	{ A::AutoPortExtensionUserSpanStop, 'd', kMaxFrequency },
	{ A::SelectedMarker, 'i', 1 }, { A::MarkerStimulus, 'd', 0 }, { A::MarkerSearchType, 'i', SearchMaximum },
	{ A::MarkerSearchPeakExcursion, 'd', 3 }, { A::MarkerSearchPeakPolarity, 'i', 0 },
	{ A::MarkerSearchTargetValue, 'd', 0 }, { A::MarkerSearchTargetTransition, 'i', 2 },
	{ A::MarkerSearchRange, 'b', 0 }, { A::MarkerSearchStart, 'd', kMinFrequency }, { A::MarkerSearchStop, 'd', kMaxFrequency },
	{ A::MarkerMathStatisticRange, 'b', 0 }, { A::MarkerMathStatisticStart, 'd', kMinFrequency },
	{ A::MarkerMathStatisticStop, 'd', kMaxFrequency }, { A::MarkerMathBandwidthSearchRef, 'i', BandwidthRefMaximum },
	{ A::MarkerMathBandwidthSearchValue, 'd', -3 }, { A::MarkerMathFlatnessStart, 'd', kMinFrequency },
	{ A::MarkerMathFlatnessStop, 'd', kMaxFrequency }, { A::MarkerPropertiesDiscrete, 'b', 0 },
	{ A::TimeDomainStart, 'd', -10e-9 }, { A::TimeDomainStop, 'd', 10e-9 }, { A::TimeDomainCenter, 'd', 0 },
	{ A::TimeDomainSpan, 'd', 0 }, { A::TimeDomainGatingStart, 'd', -1e-9 }, { A::TimeDomainGatingStop, 'd', 1e-9 },
	{ A::TimeDomainGatingCenter, 'd', 0 }, { A::TimeDomainGatingSpan, 'd', 0 }, { A::TimeDomainGatingType, 'i', 0 },
	{ A::LimitLineStimulusOffset, 'd', 0 }, { A::LimitLineResponseOffset, 'd', 0 },
	{ A::AnalysisRippleValueType, 'i', 1 }, { A::SaveTouchstoneFileFormat, 'i', TouchstoneRealImage },
	{ A::SaveTouchstoneFileColumnSeparator, 'i', 1 },
	{ A::DeviceReady, 'b', 1 }, { A::DeviceTemperature, 'd', 35 }, { A::NumberOfPorts, 'i', kPorts },
	{ A::AutocalModuleReady, 'b', 1 }, { A::PowerSensorReady, 'b', 1 },
	{ MeasType, 'i', TypeSParam }, { MeasReceiver, 'i', 1 }, { MeasSource, 'i', 1 },
	{ KitOrderOpen, 'i', 1 }, { KitOrderShort, 'i', 2 }, { KitOrderLoad, 'i', 3 }, { KitOrderThru, 'i', 4 },
	{ KitOrderTrlLine, 'i', 4 }, { KitOrderTrlThru, 'i', 4 }, { KitOrderTrlReflect, 'i', 2 },
	{ SubclassOrder, 'i', 1 }, { StandardCount, 'i', 4 }, { TouchstoneType, 'i', 0 },
};

struct Range { int32_t id; int lo, hi; };
const Range kRanges[] = {
	{ A::StimulusPoints, 2, kMaxPoints }, { A::StimulusSweepType, SweepLinear, SweepPower },
	{ A::StimulusTriggerMode, ModeHold, ModeContinuous }, { A::StimulusTriggerSource, 0, 3 },
	{ A::MeasurementFormat, FormatLogMag, FormatPolarRealImage }, { A::MeasurementDivisions, 1, 100 },
	{ A::DisplayActiveChannel, 1, kChannels }, { A::DisplayActiveTrace, 1, kTraces }, { A::CalkitSelected, 1, kKits },
};

// Start, stop, centre and span of one setting: only start and stop are kept.
struct Span { int32_t start, stop, center, span; bool frequency; };
const Span kSpans[] = {
	{ A::StimulusFrequencyStart, A::StimulusFrequencyStop, A::StimulusFrequencyCenter, A::StimulusFrequencySpan, true },
	{ A::StimulusPowerStart, A::StimulusPowerStop, A::StimulusPowerCenter, A::StimulusPowerSpan, false },
	{ A::TimeDomainStart, A::TimeDomainStop, A::TimeDomainCenter, A::TimeDomainSpan, false },
	{ A::TimeDomainGatingStart, A::TimeDomainGatingStop, A::TimeDomainGatingCenter, A::TimeDomainGatingSpan, false },
};

Value defaultOf(Session& s, int32_t id)
{
	Value v;
	if (id == A::LogicalName || id == A::DeviceSerialNumber) {
		v.type = 's';
		char serial[32];
		snprintf(serial, sizeof serial, "SIM-%02d%02d", s.chassis % 100, s.slot % 100);
		v.s = id == A::LogicalName ? s.resource : serial;
	} else if (id == A::DevicePxiChassis || id == A::DevicePxiSlot) {
		v = make('i', id == A::DevicePxiChassis ? s.chassis : s.slot);
	} else if (id == TouchstonePorts || id <= PowerCalTable) {
		v.type = 't';
	} else {
		for (const Default& d : kDefaults)
			if (d.id == id) v = make(d.type, (int64_t)d.value, d.value);
	}
	return v;
}

Value stored(Session& s, int32_t id, const Key& k)
{
	auto it = s.store.find({ id, k });
	return it != s.store.end() ? it->second : defaultOf(s, id);
}

double getD(Session& s, int32_t id, const Key& k) { return stored(s, id, k).d; }
int getI(Session& s, int32_t id, const Key& k) { return (int)stored(s, id, k).i; }
const Table getT(Session& s, int32_t id, const Key& k) { return stored(s, id, k).t; }
void setD(Session& s, int32_t id, const Key& k, double v) { s.store[{ id, k }] = make('d', 0, v); }
void setI(Session& s, int32_t id, const Key& k, int64_t v, char type = 'i') { s.store[{ id, k }] = make(type, v); }
void setT(Session& s, int32_t id, const Key& k, const Table& t)
{
	Value v;
	v.type = 't';
	v.t = t;
	s.store[{ id, k }] = v;
}

int selectedKit(Session& s) { return getI(s, A::CalkitSelected, K()); }

void resetKit(Session& s, int kit)
{
	const char* labels[] = { "Open", "Short", "Load", "Thru" };
	for (int n = 1; n <= 4; ++n) {
		setI(s, A::CalkitStandardType, K(0, 0, 0, 0, n, kit), n - 1);
		Value& label = s.store[{ A::CalkitStandardLabel, K(0, 0, 0, 0, n, kit) }];
		label.type = 's';
		label.s = labels[n - 1];
	}
}

void resetSession(Session& s)
{
	s.store.clear();
	s.sweeps.clear();
	s.memory.clear();
	s.held.clear();
	s.functionData.clear();
	s.pending.clear();
	s.sparams.clear();
	for (int kit = 1; kit <= kKits; ++kit) resetKit(s, kit);
}

Status keyFor(Session& s, int32_t id, const Cap& c, Key& k)
{
	int scope = scopeOf(id);
	int kit = scope & ByKit ? selectedKit(s) : 0;
	k = K(scope & ByChannel ? c.n[0] : 0, scope & ByTrace ? c.n[1] : 0, scope & ByMarker ? c.n[2] : 0,
		scope & ByPort ? c.n[3] : 0, scope & ByStandard ? c.n[4] : 0, kit);
	if ((scope & ByStandard) && c.n[4] > getI(s, StandardCount, K(0, 0, 0, 0, 0, kit)))
		return fail(&s, InvalidRepCap, "Standard" + std::to_string(c.n[4]) + " is not in cal kit " + std::to_string(kit));
	return Success;
}

// The stimulus of a channel from its settings at the moment of the sweep.
Table segments(Session& s, int ch)
{
	Table rows = getT(s, Segments, K(ch));
	if (rows.empty())
		rows.push_back({ getD(s, A::StimulusFrequencyStart, K(ch)), getD(s, A::StimulusFrequencyStop, K(ch)),
			(double)getI(s, A::StimulusPoints, K(ch)), getD(s, A::StimulusIfBandwidth, K(ch)),
			getD(s, A::StimulusOutputPower, K(ch)), 0, 0 });
	return rows;
}

void stimulus(Session& s, int ch, std::vector<double>& x, std::vector<double>& f)
{
	int type = getI(s, A::StimulusSweepType, K(ch));
	x.clear();
	if (type == SweepSegment) {
		for (const std::vector<double>& row : segments(s, ch))
			for (int j = 0, n = (int)row[2]; j < n; ++j)
				x.push_back(n == 1 ? row[0] : row[0] + (row[1] - row[0]) * j / (n - 1));
		f = x;
		return;
	}
	int n = getI(s, A::StimulusPoints, K(ch));
	bool power = type == SweepPower;
	double a = getD(s, power ? A::StimulusPowerStart : A::StimulusFrequencyStart, K(ch));
	double b = getD(s, power ? A::StimulusPowerStop : A::StimulusFrequencyStop, K(ch));
	for (int i = 0; i < n; ++i)
		x.push_back(type == SweepLog ? a * std::pow(b / a, (double)i / (n - 1)) : a + (b - a) * i / (n - 1));
	f = power ? std::vector<double>(n, getD(s, A::StimulusPowerCwFrequency, K(ch))) : x;
}

// The device under test: a resonator between any two ports, or what a Touchstone file put in.
Cplx model(Session& s, int ch, int rx, int tx, double f)
{
	auto it = s.sparams.find(ch);
	if (it != s.sparams.end() && rx <= it->second.ports && tx <= it->second.ports)
		return interpolate(it->second.f, it->second.s[(rx - 1) * it->second.ports + tx - 1], f);
	Cplx s21 = kPeakGain / Cplx(1, kQuality * (f / kResonance - kResonance / f));
	return rx == tx ? 1.0 - s21 : s21;
}

void sweep(Session& s, int ch, Sweep& w)
{
	stimulus(s, ch, w.x, w.f);
	bool power = getI(s, A::StimulusSweepType, K(ch)) == SweepPower;
	bool rf = getI(s, A::StimulusOutputPowerRfout, K()) != 0;
	bool corrected = getI(s, A::CalibrationCorrection, K(ch)) != 0;
	double output = getD(s, A::StimulusOutputPower, K(ch));
	for (int m = 1; m <= kTraces; ++m) {
		int type = getI(s, MeasType, K(ch, m)), rx = getI(s, MeasReceiver, K(ch, m)), tx = getI(s, MeasSource, K(ch, m));
		Trace factor;
		for (const std::vector<double>& row : corrected ? getT(s, CalResponse, K(ch, 0, 0, rx, 0, 0, tx)) : Table())
			factor.f.push_back(row[0]), factor.d.push_back(Cplx(row[1], row[2]));
		w.d[m].assign(w.x.size(), 0);
		for (size_t i = 0; i < w.x.size(); ++i) {
			Cplx v = model(s, ch, rx, tx, w.f[i]);
			double wave = rf ? std::pow(10, (power ? w.x[i] : output) / 20) : 0;
			if (type == TypeAbsoluteT) v *= wave;
			else if (type == TypeAbsoluteR) v = rx == tx ? wave : 0;
			else if (type != TypeSParam) v = 0;
			else if (!factor.f.empty()) v *= interpolate(factor.f, factor.d, w.f[i]);
			w.d[m][i] = v;
		}
	}
}

// A continuous channel sweeps anew at each fetch; a held one keeps its last data.
Sweep& acquire(Session& s, int ch, bool fresh)
{
	auto it = s.sweeps.find(ch);
	if (fresh || it == s.sweeps.end() || getI(s, A::StimulusTriggerMode, K(ch)) == ModeContinuous)
		sweep(s, ch, s.sweeps[ch]);
	return s.sweeps[ch];
}

// Phases in radians with the 2 pi jumps between neighbours taken out.
std::vector<double> unwrapped(const std::vector<Cplx>& d)
{
	std::vector<double> phase(d.size());
	for (size_t i = 0; i < d.size(); ++i) {
		phase[i] = std::arg(d[i]);
		while (i > 0 && phase[i] - phase[i - 1] > kPi) phase[i] -= 2 * kPi;
		while (i > 0 && phase[i] - phase[i - 1] < -kPi) phase[i] += 2 * kPi;
	}
	return phase;
}

void format(const std::vector<Cplx>& d, const std::vector<double>& f, int fmt, std::vector<double>& a, std::vector<double>& b)
{
	size_t n = d.size();
	a.assign(n, 0);
	b.assign(n, 0);
	std::vector<double> phase = unwrapped(d);
	for (size_t i = 0; i < n; ++i) {
		double mag = std::abs(d[i]), db = 20 * std::log10(mag), deg = std::arg(d[i]) * 180 / kPi;
		Cplx z = 50.0 * (1.0 + d[i]) / (1.0 - d[i]);
		size_t lo = i > 0 ? i - 1 : i, hi = i + 1 < n ? i + 1 : i;
		switch (fmt) {
		case FormatLogMag: a[i] = db; break;
		case FormatSwr: a[i] = (1 + mag) / (1 - mag); break;
		case FormatPhase: a[i] = deg; break;
		case FormatExpandPhase: a[i] = phase[i] * 180 / kPi; break;
		case FormatGroupDelay: a[i] = f[hi] == f[lo] ? 0 : -(phase[hi] - phase[lo]) / (2 * kPi * (f[hi] - f[lo])); break;
		case FormatLinMag: a[i] = mag; break;
		case FormatReal: a[i] = d[i].real(); break;
		case FormatImag: a[i] = d[i].imag(); break;
		case FormatSmithLog: case FormatPolarLog: a[i] = db; b[i] = deg; break;
		case FormatSmithLin: case FormatPolarLin: a[i] = mag; b[i] = deg; break;
		case FormatSmithRealImage: case FormatPolarRealImage: a[i] = d[i].real(); b[i] = d[i].imag(); break;
		case FormatSmithComplex: a[i] = z.real(); b[i] = z.imag(); break;
		case FormatSmithAdmittance: a[i] = (1.0 / z).real(); b[i] = (1.0 / z).imag(); break;
		}
	}
}

// The formatted data of a trace, with its max or min hold.
Formatted formatted(Session& s, int ch, int m)
{
	Formatted t;
	Sweep& w = acquire(s, ch, false);
	format(w.d[m], w.f, getI(s, A::MeasurementFormat, K(ch, m)), t.a, t.b);
	t.x = w.x;
	int hold = getI(s, A::DisplayTraceHoldType, K(ch, m));
	std::vector<double>& held = s.held[{ ch, m }];
	if (hold == HoldOff) held.clear();
	else {
		if (held.size() == t.a.size())
			for (size_t i = 0; i < held.size(); ++i)
				t.a[i] = hold == HoldMax ? std::max(t.a[i], held[i]) : std::min(t.a[i], held[i]);
		held = t.a;
	}
	return t;
}

int triggerState(Session& s, int ch)
{
	auto it = s.store.find({ A::StimulusTriggerState, K(ch) });
	if (it != s.store.end()) return (int)it->second.i;
	if (getI(s, A::StimulusTriggerMode, K(ch)) != ModeContinuous) return StateHold;
	return getI(s, A::StimulusTriggerSource, K(ch)) == SourceInternal ? StateMeasure : StateWait;
}

void setTriggerMode(Session& s, int ch, int mode)
{
	setI(s, A::StimulusTriggerMode, K(ch), mode);
	s.store.erase({ A::StimulusTriggerState, K(ch) });
}

Status setRange(Session& s, const Key& k, const Span& span, double a, double b)
{
	if (span.frequency && (std::min(a, b) < kMinFrequency || std::max(a, b) > kMaxFrequency))
		return fail(&s, OutOfRange, "frequencies " + number(a) + " to " + number(b) + " Hz are outside 100 kHz to 20 GHz");
	setD(s, span.start, k, a);
	setD(s, span.stop, k, b);
	return Success;
}

Status setSpanPart(Session& s, const Key& k, const Span& span, int32_t id, double v)
{
	double a = getD(s, span.start, k), b = getD(s, span.stop, k), center = (a + b) / 2, width = b - a;
	if (id == span.start) a = v;
	else if (id == span.stop) b = v;
	else if (id == span.center) a = v - width / 2, b = v + width / 2;
	else a = center - v / 2, b = center + v / 2;
	return setRange(s, k, span, a, b);
}

const Span* spanOf(int32_t id)
{
	for (const Span& span : kSpans)
		if (id == span.start || id == span.stop || id == span.center || id == span.span) return &span;
	return nullptr;
}

const char* typeName(char type)
{
	switch (type) {
	case 'i': return "ViInt32";
	case 'd': return "ViReal64";
	case 's': return "ViString";
	case 'b': return "ViBoolean";
	}
	return "ViSession";
}

// The value of an attribute now, with the settings that are derived from others.
Value current(Session& s, int32_t id, const Key& k)
{
	const Span* span = spanOf(id);
	if (span && (id == span->center || id == span->span)) {
		double a = getD(s, span->start, k), b = getD(s, span->stop, k);
		return make('d', 0, id == span->center ? (a + b) / 2 : b - a);
	}
	if (id == A::StimulusPoints && getI(s, A::StimulusSweepType, k) == SweepSegment) {
		int64_t sum = 0;
		for (const std::vector<double>& row : segments(s, k[CH])) sum += (int64_t)row[2];
		return make('i', sum);
	}
	if (id == A::StimulusTriggerState) return make('i', triggerState(s, k[CH]));
	return stored(s, id, k);
}

Status attribute(Session& s, const char* rc, int32_t id, Key& k)
{
	if (!attributeName(id)) return fail(&s, AttributeNotSupported, "attribute " + std::to_string(id));
	Cap c;
	TRY(parseCap(&s, rc, c));
	return keyFor(s, id, c, k);
}

Status setAttribute(Session& s, const char* rc, int32_t id, const Value& v)
{
	Key k;
	TRY(attribute(s, rc, id, k));
	std::string name = attributeName(id);
	if (readOnly(id)) return fail(&s, ReadOnly, name);
	char type = current(s, id, k).type;
	if (type && type != v.type) return fail(&s, TypeMismatch, name + " is " + typeName(type) + ", not " + typeName(v.type));
	for (const Range& r : kRanges)
		if (r.id == id && (v.i < r.lo || v.i > r.hi))
			return fail(&s, OutOfRange, name + " " + std::to_string(v.i) + " is outside " + std::to_string(r.lo) + ".." + std::to_string(r.hi));
	if (id == A::StimulusPowerCwFrequency && (v.d < kMinFrequency || v.d > kMaxFrequency))
		return fail(&s, OutOfRange, name + " " + number(v.d) + " Hz is outside 100 kHz to 20 GHz");
	if (const Span* span = spanOf(id)) return setSpanPart(s, k, *span, id, v.d);
	if (id == A::StimulusTriggerMode || id == A::StimulusTriggerSource) s.store.erase({ A::StimulusTriggerState, k });
	s.store[{ id, k }] = v;
	return Success;
}

Status getAttribute(Session& s, const char* rc, int32_t id, char type, Value& out)
{
	Key k;
	TRY(attribute(s, rc, id, k));
	out = current(s, id, k);
	if (out.type && out.type != type)
		return fail(&s, TypeMismatch, std::string(attributeName(id)) + " is " + typeName(out.type) + ", not " + typeName(type));
	out.type = type;
	return Success;
}

// Plain text files of the stand-in's own layout: a header line, then one line for each entry of
// the store: "A id key... type value".
typedef std::function<bool(const Slot&)> Pick;

Status saveEntries(Session& s, const char* path, const std::string& kind, const Store& from, const Pick& pick)
{
	std::ofstream out(text(path));
	if (!out) return fail(&s, FileWrite, text(path));
	out.precision(17);
	out << "ElleVik " << kind << "\n";
	for (const auto& e : from) {
		if (!pick(e.first)) continue;
		out << "A " << e.first.first;
		for (int part : e.first.second) out << ' ' << part;
		const Value& v = e.second;
		out << ' ' << v.type << ' ';
		if (v.type == 'd') out << v.d;
		else if (v.type == 's') out << v.s;
		else if (v.type == 't') {
			out << v.t.size() << ' ' << (v.t.empty() ? 0 : v.t[0].size());
			for (const std::vector<double>& row : v.t)
				for (double cell : row) out << ' ' << cell;
		} else out << v.i;
		out << "\n";
	}
	return out ? Success : fail(&s, FileWrite, text(path));
}

Status loadEntries(Session& s, const char* path, const std::string& kind, Store& got)
{
	std::ifstream in(text(path));
	if (!in) return fail(&s, FileNotFound, text(path));
	std::string line;
	if (!std::getline(in, line) || line != "ElleVik " + kind) return fail(&s, FileFormat, text(path) + " is not a " + kind + " file");
	while (std::getline(in, line)) {
		std::istringstream ls(line);
		char tag = 0;
		Slot slot;
		Value v;
		ls >> tag >> slot.first;
		for (int& part : slot.second) ls >> part;
		ls >> v.type;
		size_t rows = 0, cols = 0;
		if (v.type == 'd') ls >> v.d;
		else if (v.type == 's') {
			ls.get();
			std::getline(ls, v.s);
			ls.clear();
		} else if (v.type == 't') {
			if (ls >> rows >> cols && rows * cols <= (size_t)kMaxPoints * 16) v.t.assign(rows, std::vector<double>(cols));
			else ls.setstate(std::ios::failbit);
			for (std::vector<double>& row : v.t)
				for (double& cell : row) ls >> cell;
		} else ls >> v.i;
		if (tag != 'A' || !ls) return fail(&s, FileFormat, text(path) + ": '" + line + "'");
		got[slot] = v;
	}
	return Success;
}

void eraseWhere(Store& store, const Pick& pick)
{
	for (auto it = store.begin(); it != store.end();) it = pick(it->first) ? store.erase(it) : std::next(it);
}

void replace(Store& store, const Pick& pick, const Store& got, const std::function<void(Key&)>& remap)
{
	eraseWhere(store, pick);
	for (const auto& e : got) {
		Key k = e.first.second;
		remap(k);
		store[{ e.first.first, k }] = e.second;
	}
}

Status saveTables(Session& s, const char* rc, const char* path, const char* kind, std::vector<int32_t> ids, bool byTrace)
{
	Cap c;
	TRY(parseCap(&s, rc, c));
	Key k = K(c.channel(), byTrace ? c.trace() : 0);
	return saveEntries(s, path, kind, s.store, [&](const Slot& e) {
		return e.second == k && std::count(ids.begin(), ids.end(), e.first); });
}

Status loadTables(Session& s, const char* rc, const char* path, const char* kind, std::vector<int32_t> ids, bool byTrace)
{
	Cap c;
	TRY(parseCap(&s, rc, c));
	Key k = K(c.channel(), byTrace ? c.trace() : 0);
	Store got;
	TRY(loadEntries(s, path, kind, got));
	for (const auto& e : got)
		if (!std::count(ids.begin(), ids.end(), e.first.first)) return fail(&s, FileFormat, text(path) + " holds other settings");
	replace(s.store, [&](const Slot& e) { return e.second == k && std::count(ids.begin(), ids.end(), e.first); },
		got, [&](Key& key) { key = k; });
	return Success;
}

// Indexes of the points whose stimulus is in [lo, hi], or of all points.
std::vector<size_t> within(const std::vector<double>& x, bool limited, double lo, double hi)
{
	std::vector<size_t> idx;
	for (size_t i = 0; i < x.size(); ++i)
		if (!limited || (x[i] >= std::min(lo, hi) && x[i] <= std::max(lo, hi))) idx.push_back(i);
	return idx;
}

struct Stats { double mean = 0, sdev = 0, min = 0, max = 0; size_t imin = 0, imax = 0; };

Stats stats(const std::vector<double>& y, const std::vector<size_t>& idx)
{
	Stats r;
	r.imin = r.imax = idx.front();
	for (size_t i : idx) {
		r.mean += y[i] / idx.size();
		if (y[i] < y[r.imin]) r.imin = i;
		if (y[i] > y[r.imax]) r.imax = i;
	}
	for (size_t i : idx) r.sdev += (y[i] - r.mean) * (y[i] - r.mean) / idx.size();
	r.sdev = std::sqrt(r.sdev);
	r.min = y[r.imin];
	r.max = y[r.imax];
	return r;
}

// Peaks (polarity 0 positive, 1 negative, 2 both) that stand out by at least the excursion.
struct Peak { size_t i; double excursion; };

std::vector<Peak> peaks(const std::vector<double>& y, const std::vector<size_t>& idx, int polarity, double excursion)
{
	std::vector<Peak> found;
	for (int sign : { 1, -1 }) {
		if ((sign > 0 && polarity == 1) || (sign < 0 && polarity == 0)) continue;
		for (size_t k = 1; k + 1 < idx.size(); ++k) {
			double v = sign * y[idx[k]];
			if (!(v > sign * y[idx[k - 1]] && v >= sign * y[idx[k + 1]])) continue;
			double left = v, right = v;
			for (size_t j = k; j-- > 0 && sign * y[idx[j]] <= v;) left = std::min(left, sign * y[idx[j]]);
			for (size_t j = k + 1; j < idx.size() && sign * y[idx[j]] <= v; ++j) right = std::min(right, sign * y[idx[j]]);
			if (v - std::max(left, right) >= excursion) found.push_back({ idx[k], v - std::max(left, right) });
		}
	}
	std::sort(found.begin(), found.end(), [](const Peak& a, const Peak& b) { return a.i < b.i; });
	return found;
}

const Peak& strongest(const std::vector<Peak>& found)
{
	return *std::max_element(found.begin(), found.end(), [](const Peak& a, const Peak& b) { return a.excursion < b.excursion; });
}

// Stimulus values where the trace crosses a level (transition 0 rising, 1 falling, 2 both).
std::vector<double> crossings(const std::vector<double>& x, const std::vector<double>& y, const std::vector<size_t>& idx,
	double level, int transition)
{
	std::vector<double> found;
	for (size_t k = 0; k + 1 < idx.size(); ++k) {
		size_t i = idx[k], j = idx[k + 1];
		bool rising = y[i] < level && y[j] >= level, falling = y[i] > level && y[j] <= level;
		if ((rising && transition != 1) || (falling && transition != 0))
			found.push_back(x[i] + (level - y[i]) * (x[j] - x[i]) / (y[j] - y[i]));
	}
	return found;
}

Status marker(Session& s, const Cap& c, double& stimulus)
{
	auto it = s.store.find({ A::MarkerStimulus, K(c.n[0], c.n[1], c.n[2]) });
	if (it == s.store.end()) return fail(&s, MarkerOff, "Marker" + std::to_string(c.n[2]));
	stimulus = it->second.d;
	return Success;
}

void markerValue(Session& s, const Cap& c, const Formatted& t, double stimulus, double& a, double& b)
{
	if (getI(s, A::MarkerPropertiesDiscrete, K(c.n[0], c.n[1]))) stimulus = t.x[nearest(t.x, stimulus)];
	a = interpolate(t.x, t.a, stimulus);
	b = interpolate(t.x, t.b, stimulus);
}

// Limit lines of a trace at each point: upper and lower limits and the verdict.
struct LimitResult { std::vector<double> x, upper, lower; std::vector<int> pass; };

LimitResult limitTest(Session& s, int ch, int m)
{
	LimitResult r;
	Formatted t = formatted(s, ch, m);
	Table rows = getT(s, LimitTable, K(ch, m));
	double so = getD(s, A::LimitLineStimulusOffset, K(ch, m)), ro = getD(s, A::LimitLineResponseOffset, K(ch, m));
	const double inf = std::numeric_limits<double>::infinity();
	for (size_t i = 0; i < t.x.size(); ++i) {
		double upper = inf, lower = -inf;
		for (const std::vector<double>& row : rows) {
			double begin = row[1] + so, end = row[2] + so;
			if ((int)row[0] == LimitOff || t.x[i] < begin || t.x[i] > end) continue;
			double v = (end == begin ? row[3] : row[3] + (row[4] - row[3]) * (t.x[i] - begin) / (end - begin)) + ro;
			if ((int)row[0] == LimitMax) upper = std::min(upper, v);
			else if ((int)row[0] == LimitMin) lower = std::max(lower, v);
			else if ((int)row[0] == LimitSingle) {
				upper = std::min(upper, std::max(row[3], row[4]) + ro);
				lower = std::max(lower, std::min(row[3], row[4]) + ro);
			}
		}
		r.x.push_back(t.x[i]);
		r.upper.push_back(upper == inf ? 0 : upper);
		r.lower.push_back(lower == -inf ? 0 : lower);
		r.pass.push_back(t.a[i] <= upper && t.a[i] >= lower);
	}
	return r;
}

// Ripple (max - min) of each band that is on, against its limit.
struct RippleResult { std::vector<int> band, pass; std::vector<double> value; };

RippleResult rippleTest(Session& s, int ch, int m)
{
	RippleResult r;
	Formatted t = formatted(s, ch, m);
	Table rows = getT(s, RippleTable, K(ch, m));
	for (size_t k = 0; k < rows.size(); ++k) {
		if ((int)rows[k][0] != RippleOn) continue;
		std::vector<size_t> idx = within(t.x, true, rows[k][1], rows[k][2]);
		Stats band = idx.empty() ? Stats() : stats(t.a, idx);
		double ripple = band.max - band.min;
		r.band.push_back((int)k + 1);
		r.pass.push_back(ripple <= rows[k][3]);
		r.value.push_back(getI(s, A::AnalysisRippleValueType, K(ch, m)) == RippleMargin ? rows[k][3] - ripple : ripple);
	}
	return r;
}

// Calibration: the ports that each type has and the standards that it needs.
int portsOf(int type)
{
	switch (type) {
	case 0: case 1: case 3: return 1;
	case 2: case 4: case 5: case 8: return 2;
	case 6: case 9: return 3;
	case 7: case 10: return 4;
	}
	return 0;
}

std::vector<Standard> standardsOf(int type, const std::vector<int>& p)
{
	std::vector<Standard> list;
	auto add = [&](int action, int rx, int tx) { list.push_back({ action, rx, tx, false, Trace() }); };
	bool trl = type >= 8;
	if (type == 0) add(ActionOpen, p[0], p[0]);
	if (type == 1) add(ActionShort, p[0], p[0]);
	if (type == 2) add(ActionThru, p[0], p[1]);
	size_t reflecting = type == 3 || type == 4 ? 1 : type >= 5 ? p.size() : 0;
	for (size_t i = 0; i < reflecting; ++i) {
		if (trl) add(ActionTrlReflect, p[i], p[i]);
		else for (int action : { ActionOpen, ActionShort, ActionLoad }) add(action, p[i], p[i]);
	}
	for (size_t i = 0; type >= 4 && i < p.size(); ++i)
		for (size_t j = i + 1; j < p.size(); ++j) {
			if (trl) add(ActionTrlThru, p[i], p[j]), add(ActionTrlLine, p[i], p[j]);
			else add(ActionThru, p[i], p[j]);
		}
	return list;
}

std::string describe(const Standard& st)
{
	std::string ports = st.rx == st.tx ? "on port " + std::to_string(st.rx)
		: "between ports " + std::to_string(st.rx) + " and " + std::to_string(st.tx);
	return std::string(kActionNames[st.action]) + " " + ports;
}

Status checkPorts(Session& s, int type, const std::vector<int>& ports)
{
	if (portsOf(type) == 0) return fail(&s, OutOfRange, "calibration type " + std::to_string(type) + " is not supported");
	for (size_t i = 0; i < ports.size(); ++i)
		if (ports[i] < 1 || ports[i] > kPorts || std::count(ports.begin(), ports.end(), ports[i]) > 1)
			return fail(&s, OutOfRange, "port " + std::to_string(ports[i]) + " is outside 1..4 or given twice");
	return Success;
}

std::vector<int> portList(int type, int rx, int tx) { return portsOf(type) == 1 ? std::vector<int>{ rx } : std::vector<int>{ rx, tx }; }

std::vector<int> portList(int type, const int32_t* list) { return std::vector<int>(list, list + portsOf(type)); }

Status startCalibration(Session& s, const char* rc, int type, const std::vector<int>& ports)
{
	Cap c;
	TRY(parseCap(&s, rc, c));
	TRY(checkPorts(s, type, ports));
	s.pending[c.channel()] = Pending{ type, ports, standardsOf(type, ports) };
	return Success;
}

Status measureStandard(Session& s, const char* rc, const std::string& what, const std::function<bool(const Standard&)>& match)
{
	Cap c;
	TRY(parseCap(&s, rc, c));
	auto it = s.pending.find(c.channel());
	if (it == s.pending.end()) return fail(&s, NoCalibrationPending, "Channel" + std::to_string(c.channel()));
	for (Standard& st : it->second.standards)
		if (match(st)) {
			Sweep& w = acquire(s, c.channel(), true);
			st.data.f = w.f;
			st.data.d.clear();
			for (double f : w.f) st.data.d.push_back(model(s, c.channel(), st.rx, st.tx, f));
			st.measured = true;
			return Success;
		}
	return fail(&s, StandardNotPending, what + " is not part of the " + kCalTypeNames[it->second.type] + " calibration");
}

bool samePair(const Standard& st, int a, int b) { return (st.rx == a && st.tx == b) || (st.rx == b && st.tx == a); }

// The response correction of a channel: a table of frequency, real and imaginary factor for each pair of ports.
void dropResponse(Session& s, int ch)
{
	eraseWhere(s.store, [&](const Slot& e) { return e.first == CalResponse && e.second[CH] == ch; });
}

void applyCalibration(Session& s, int ch, int type, const std::vector<int>& ports)
{
	Sweep& w = acquire(s, ch, false);
	std::vector<double> info = { (double)type, (double)w.f.size(), w.f.front(), w.f.back() };
	info.insert(info.end(), ports.begin(), ports.end());
	setT(s, CalInfo, K(ch), Table{ info });
	setI(s, A::CalibrationCorrection, K(ch), 1, 'b');
	setI(s, A::CalibrationType, K(ch), type);
	setI(s, A::CorrectionState, K(ch), 1);
	dropResponse(s, ch);
	s.pending.erase(ch);
	s.sweeps.erase(ch);
}

// Touchstone files: the pairs of a record in file order (2-port column by column, others row by row).
std::pair<int, int> touchstonePair(int n, int k) { return n == 2 ? std::make_pair(k % 2, k / 2) : std::make_pair(k / n, k % n); }

Status readTouchstone(Session& s, const char* path, Touchstone& t)
{
	std::ifstream in(text(path));
	if (!in) return fail(&s, FileNotFound, text(path));
	std::string name = text(path), line;
	size_t dot = name.rfind('.');
	if (dot != std::string::npos && name.size() == dot + 4 && tolower(name[dot + 1]) == 's' && tolower(name[dot + 3]) == 'p')
		t.ports = name[dot + 2] - '0';
	if (t.ports < 1 || t.ports > kPorts) return fail(&s, FileFormat, name + " does not end in .s1p to .s4p");
	double scale = 1e9;
	std::string fmt = "MA";
	std::vector<double> numbers;
	while (std::getline(in, line)) {
		line = trim(line.substr(0, line.find('!')));
		std::istringstream ls(line[0] == '#' ? line.substr(1) : line);
		std::string word;
		if (line[0] == '#')
			while (ls >> word) {
				for (char& ch : word) ch = (char)toupper(ch);
				if (word == "HZ" || word == "KHZ" || word == "MHZ" || word == "GHZ")
					scale = word == "HZ" ? 1 : word == "KHZ" ? 1e3 : word == "MHZ" ? 1e6 : 1e9;
				if (word == "RI" || word == "MA" || word == "DB") fmt = word;
			}
		else {
			for (double v; ls >> v;) numbers.push_back(v);
			if (!ls.eof()) return fail(&s, FileFormat, name + ": '" + line + "'");
		}
	}
	size_t n = t.ports, record = 1 + 2 * n * n;
	if (numbers.empty() || numbers.size() % record) return fail(&s, FileFormat, name + " has no whole " + std::to_string(n) + "-port records");
	t.s.assign(n * n, {});
	for (size_t r = 0; r < numbers.size(); r += record) {
		t.f.push_back(numbers[r] * scale);
		for (size_t k = 0; k < n * n; ++k) {
			double u = numbers[r + 1 + 2 * k], v = numbers[r + 2 + 2 * k];
			Cplx value = fmt == "RI" ? Cplx(u, v) : std::polar(fmt == "DB" ? std::pow(10, u / 20) : u, v * kPi / 180);
			std::pair<int, int> pair = touchstonePair((int)n, (int)k);
			t.s[pair.first * n + pair.second].push_back(value);
		}
	}
	return Success;
}

std::vector<int> touchstonePorts(Session& s, int ch)
{
	int n = getI(s, TouchstoneType, K(ch)) + 1;
	Table rows = getT(s, TouchstonePorts, K(ch));
	std::vector<int> ports;
	for (int i = 0; i < n; ++i) ports.push_back(rows.empty() ? i + 1 : (int)rows[0][i]);
	return ports;
}

template <class... P> Table columns(int32_t n, const P*... cols)
{
	Table t;
	for (int32_t i = 0; i < n; ++i) t.push_back({ (double)cols[i]... });
	return t;
}

template <class T> int32_t column(const Table& t, size_t col, int32_t size, T* out)
{
	std::vector<T> values;
	for (const std::vector<double>& row : t) values.push_back((T)row[col]);
	return fill(values, size, out);
}

// Each column of a table into its buffer; the count of rows given.
template <class... P> int32_t columnsOut(const Table& t, int32_t size, P*... out)
{
	size_t col = 0;
	int32_t n = 0;
	((n = column(t, col++, size, out)), ...);
	return n;
}

void split(const std::vector<Cplx>& d, std::vector<double>& re, std::vector<double>& im)
{
	for (const Cplx& v : d) re.push_back(v.real()), im.push_back(v.imag());
}

void shiftStandards(Session& s, int kit, int from, int by)
{
	Store moved;
	for (auto it = s.store.begin(); it != s.store.end();) {
		Key k = it->first.second;
		if (k[KIT] != kit || k[STD] < from) { ++it; continue; }
		k[STD] += by;
		moved[{ it->first.first, k }] = it->second;
		it = s.store.erase(it);
	}
	for (const auto& e : moved) s.store[e.first] = e.second;
}

} // namespace

#define SESSION_CAP(vi, rc) SESSION(vi); Cap c; TRY(parseCap(s, rc, c))

// ---- Sessions, errors and attributes ----

API ElleVik_InitWithOptions(const char* resourceName, uint16_t idQuery, uint16_t reset, const char* optionsString, intptr_t* newVi)
{
	std::lock_guard<std::recursive_mutex> guard(g_mutex);
	Session s;
	s.resource = trim(text(resourceName));
	if (s.resource.empty()) return fail(nullptr, InvalidResource, "the resource name is empty");
	int length = 0;
	if (sscanf(s.resource.c_str(), "PXI%dSlot%d%n", &s.chassis, &s.slot, &length) < 2 || length != (int)s.resource.size())
		s.chassis = s.slot = 0;
	std::stringstream options(text(optionsString));
	for (std::string option; std::getline(options, option, ',');) {
		if (trim(option).empty()) continue;
		size_t eq = option.find('=');
		if (eq == std::string::npos) return fail(nullptr, InvalidOption, "'" + trim(option) + "' is not Name=Value");
		std::string name = trim(option.substr(0, eq)), value = trim(option.substr(eq + 1));
		for (char& ch : value) ch = (char)tolower(ch);
		if ((name == "Simulate" || name == "Visible") && value != "true" && value != "1" && value != "false" && value != "0")
			return fail(nullptr, InvalidOption, name + " must be true or false, not '" + value + "'");
	}
	(void)idQuery;	// the simulated analyzer is always the one asked for
	(void)reset;	// a new session starts from the defaults in any case
	resetSession(s);
	intptr_t vi = g_nextSession++;
	g_sessions[vi] = std::move(s);
	*newVi = vi;
	return Success;
}

API ElleVik_init(const char* resourceName, uint16_t idQuery, uint16_t reset, intptr_t* newVi)
{
	return ElleVik_InitWithOptions(resourceName, idQuery, reset, "", newVi);
}

API ElleVik_close(intptr_t vi)
{
	SESSION(vi);
	g_sessions.erase(vi);
	return Success;
}

API ElleVik_self_test(intptr_t vi, int32_t* testResult, char* testMessage)
{
	SESSION(vi);
	*testResult = 0;
	put(testMessage, kTextSize, "Self test passed");
	return Success;
}

API ElleVik_reset(intptr_t vi)
{
	SESSION(vi);
	resetSession(*s);
	return Success;
}

API ElleVik_ResetWithDefaults(intptr_t vi) { return ElleVik_reset(vi); }

API ElleVik_SystemPreset(intptr_t vi) { return ElleVik_reset(vi); }

API ElleVik_revision_query(intptr_t vi, char* driverRevision, char* firmwareRevision)
{
	SESSION(vi);
	put(driverRevision, kTextSize, "ElleVik stand-in 1.0");
	put(firmwareRevision, kTextSize, "Simulated analyzer 1.0");
	return Success;
}

API ElleVik_Disable(intptr_t vi)
{
	SESSION(vi);
	setI(*s, A::StimulusOutputPowerRfout, K(), 0, 'b');
	return Success;
}

API ElleVik_LockSession(intptr_t vi, uint16_t* callerHasLock)
{
	SESSION(vi);
	*callerHasLock = 1;
	return Success;
}

API ElleVik_UnlockSession(intptr_t vi, uint16_t* callerHasLock)
{
	SESSION(vi);
	*callerHasLock = 0;
	return Success;
}

API ElleVik_error_query(intptr_t vi, int32_t* errorCode, char* errorMessage)
{
	SESSION(vi);
	*errorCode = Success;
	put(errorMessage, kTextSize, statusText(Success));
	if (!s->queue.empty()) {
		*errorCode = s->queue.front().first;
		put(errorMessage, kTextSize, s->queue.front().second);
		s->queue.pop_front();
	}
	return Success;
}

API ElleVik_error_message(intptr_t vi, int32_t errorCode, char* errorMessage)
{
	std::lock_guard<std::recursive_mutex> guard(g_mutex);
	Session* s = findSession(vi);
	if (!statusText(errorCode)) {
		put(errorMessage, kTextSize, "Unknown status code " + std::to_string(errorCode));
		return fail(s, OutOfRange, "unknown status code " + std::to_string(errorCode));
	}
	// The text of the later error of this code: the session's own, or that of a call that had no session.
	bool own = s && s->lastCode == errorCode && (t_lastCode != errorCode || s->lastFailure > t_lastFailure);
	bool last = errorCode != Success && (own || t_lastCode == errorCode);
	put(errorMessage, kTextSize, !last ? statusText(errorCode) : own ? s->lastText : t_lastText);
	return Success;
}

API ElleVik_GetError(intptr_t vi, int32_t* errorCode, int32_t bufferSize, char* description)
{
	std::lock_guard<std::recursive_mutex> guard(g_mutex);
	Session* s = findSession(vi);
	if (!s && vi) return fail(nullptr, InvalidSession, "no open session " + std::to_string((long long)vi));
	*errorCode = s ? s->lastCode : t_lastCode;
	put(description, bufferSize, s ? s->lastText : t_lastText);
	return Success;
}

API ElleVik_ClearError(intptr_t vi)
{
	SESSION(vi);
	s->lastCode = Success;
	s->lastText.clear();
	return Success;
}

API ElleVik_SetAttributeViInt32(intptr_t vi, const char* rc, int32_t attributeID, int32_t value)
{
	SESSION(vi);
	return setAttribute(*s, rc, attributeID, make('i', value));
}

API ElleVik_SetAttributeViReal64(intptr_t vi, const char* rc, int32_t attributeID, double value)
{
	SESSION(vi);
	return setAttribute(*s, rc, attributeID, make('d', 0, value));
}

API ElleVik_SetAttributeViString(intptr_t vi, const char* rc, int32_t attributeID, const char* value)
{
	SESSION(vi);
	Value v = make('s', 0);
	v.s = text(value);
	return setAttribute(*s, rc, attributeID, v);
}

API ElleVik_SetAttributeViBoolean(intptr_t vi, const char* rc, int32_t attributeID, uint16_t value)
{
	SESSION(vi);
	return setAttribute(*s, rc, attributeID, make('b', value != 0));
}

API ElleVik_SetAttributeViSession(intptr_t vi, const char* rc, int32_t attributeID, intptr_t value)
{
	SESSION(vi);
	return setAttribute(*s, rc, attributeID, make('p', value));
}

API ElleVik_GetAttributeViInt32(intptr_t vi, const char* rc, int32_t attributeID, int32_t* value)
{
	SESSION(vi);
	Value v;
	TRY(getAttribute(*s, rc, attributeID, 'i', v));
	*value = (int32_t)v.i;
	return Success;
}

API ElleVik_GetAttributeViReal64(intptr_t vi, const char* rc, int32_t attributeID, double* value)
{
	SESSION(vi);
	Value v;
	TRY(getAttribute(*s, rc, attributeID, 'd', v));
	*value = v.d;
	return Success;
}

API ElleVik_GetAttributeViString(intptr_t vi, const char* rc, int32_t attributeID, int32_t bufferSize, char* value)
{
	SESSION(vi);
	Value v;
	TRY(getAttribute(*s, rc, attributeID, 's', v));
	put(value, bufferSize, v.s);
	return Success;
}

API ElleVik_GetAttributeViBoolean(intptr_t vi, const char* rc, int32_t attributeID, uint16_t* value)
{
	SESSION(vi);
	Value v;
	TRY(getAttribute(*s, rc, attributeID, 'b', v));
	*value = v.i != 0;
	return Success;
}

API ElleVik_GetAttributeViSession(intptr_t vi, const char* rc, int32_t attributeID, intptr_t* value)
{
	SESSION(vi);
	Value v;
	TRY(getAttribute(*s, rc, attributeID, 'p', v));
	*value = (intptr_t)v.i;
	return Success;
}

API ElleVik_GetAttributeValue(const char* attributeName, int32_t* attributeID)
{
	std::lock_guard<std::recursive_mutex> guard(g_mutex);
	for (const AttributeName& a : kAttributeNames)
		if (text(attributeName) == a.name) {
			*attributeID = a.id;
			return Success;
		}
	return fail(nullptr, AttributeNotSupported, "no attribute named '" + text(attributeName) + "'");
}

API ElleVik_GetAttributeName(int32_t attributeID, int32_t bufferSize, char* value)
{
	std::lock_guard<std::recursive_mutex> guard(g_mutex);
	const char* name = attributeName(attributeID);
	if (!name) return fail(nullptr, AttributeNotSupported, "attribute " + std::to_string(attributeID));
	put(value, bufferSize, name);
	return Success;
}

// ---- Sweep settings ----

static Status configureSpan(Session& s, const char* rc, int group, double a, double b, bool centerSpan)
{
	Cap c;
	TRY(parseCap(&s, rc, c));
	Key k;
	TRY(keyFor(s, kSpans[group].start, c, k));
	return centerSpan ? setRange(s, k, kSpans[group], a - b / 2, a + b / 2) : setRange(s, k, kSpans[group], a, b);
}

API ElleVik_ConfigureSweep(intptr_t vi, const char* rc, int32_t numberOfPoints, int32_t sweepMode)
{
	SESSION(vi);
	TRY(setAttribute(*s, rc, A::StimulusPoints, make('i', numberOfPoints)));
	return setAttribute(*s, rc, A::StimulusSweepType, make('i', sweepMode));
}

static Status configureSpan(intptr_t vi, const char* rc, int group, double a, double b, bool centerSpan)
{
	SESSION(vi);
	return configureSpan(*s, rc, group, a, b, centerSpan);
}

API ElleVik_ConfigureFrequencyStartStop(intptr_t vi, const char* rc, double startFrequency, double stopFrequency)
{
	return configureSpan(vi, rc, 0, startFrequency, stopFrequency, false);
}

API ElleVik_ConfigureFrequencyCenterSpan(intptr_t vi, const char* rc, double centerFrequency, double frequencySpan)
{
	return configureSpan(vi, rc, 0, centerFrequency, frequencySpan, true);
}

API ElleVik_ConfigurePowerStartStop(intptr_t vi, const char* rc, double startPower, double stopPower)
{
	return configureSpan(vi, rc, 1, startPower, stopPower, false);
}

API ElleVik_ConfigurePowerCenterSpan(intptr_t vi, const char* rc, double centerPower, double spanPower)
{
	return configureSpan(vi, rc, 1, centerPower, spanPower, true);
}

// ---- Segmented sweep ----

API ElleVik_SetSegmentData(intptr_t vi, const char* rc, int32_t segmentCount, double* startFrequencies,
	double* stopFrequencies, int32_t* numberPoints, uint16_t listIFBandwidth, double* ifBandwidthValues,
	uint16_t listPower, double* powerValues, uint16_t listDelay, double* delayValues, uint16_t listTime, double* timeValues)
{
	SESSION_CAP(vi, rc);
	if (segmentCount < 1) return fail(s, OutOfRange, "the table needs 1 or more segments, not " + std::to_string(segmentCount));
	int64_t total = 0;
	for (int32_t i = 0; i < segmentCount; ++i) {
		double lo = std::min(startFrequencies[i], stopFrequencies[i]), hi = std::max(startFrequencies[i], stopFrequencies[i]);
		if (numberPoints[i] < 1 || lo < kMinFrequency || hi > kMaxFrequency)
			return fail(s, OutOfRange, "segment " + std::to_string(i + 1) + " needs 1 or more points within 100 kHz to 20 GHz");
		total += numberPoints[i];
	}
	if (total > kMaxPoints)
		return fail(s, OutOfRange, std::to_string(total) + " points in " + std::to_string(segmentCount) + " segments");
	setT(*s, Segments, K(c.channel()), columns(segmentCount, startFrequencies, stopFrequencies, numberPoints,
		ifBandwidthValues, powerValues, delayValues, timeValues));
	setT(*s, SegmentFlags, K(c.channel()), Table{ { (double)listIFBandwidth, (double)listPower, (double)listDelay, (double)listTime } });
	return Success;
}

API ElleVik_GetSegmentData(intptr_t vi, const char* rc, int32_t anyBuffersSize, int32_t* segmentCount,
	double* startFrequencies, double* stopFrequencies, int32_t* numberPoints, uint16_t* listIFBandwidth,
	double* ifBandwidthValues, uint16_t* listPower, double* powerValues, uint16_t* listDelay, double* delayValues,
	uint16_t* listTime, double* timeValues)
{
	SESSION_CAP(vi, rc);
	Table rows = segments(*s, c.channel()), flags = getT(*s, SegmentFlags, K(c.channel()));
	*segmentCount = (int32_t)rows.size();
	columnsOut(rows, anyBuffersSize, startFrequencies, stopFrequencies, numberPoints, ifBandwidthValues, powerValues,
		delayValues, timeValues);
	if (flags.empty()) flags.push_back({ 0, 0, 0, 0 });
	*listIFBandwidth = flags[0][0] != 0;
	*listPower = flags[0][1] != 0;
	*listDelay = flags[0][2] != 0;
	*listTime = flags[0][3] != 0;
	return Success;
}

API ElleVik_SaveSegmentTable(intptr_t vi, const char* rc, const char* fileName)
{
	SESSION(vi);
	return saveTables(*s, rc, fileName, "segments", { Segments, SegmentFlags }, false);
}

API ElleVik_RecallSegmentTable(intptr_t vi, const char* rc, const char* fileName)
{
	SESSION(vi);
	return loadTables(*s, rc, fileName, "segments", { Segments, SegmentFlags }, false);
}

// ---- Triggering ----

static Status allChannels(intptr_t vi, const char* rc, int mode)
{
	SESSION_CAP(vi, rc);
	for (int ch = 1; ch <= kChannels; ++ch) setTriggerMode(*s, ch, mode);
	return Success;
}

API ElleVik_HoldAllChannels(intptr_t vi, const char* rc) { return allChannels(vi, rc, ModeHold); }

API ElleVik_ContinuousAllChannels(intptr_t vi, const char* rc) { return allChannels(vi, rc, ModeContinuous); }

// A trigger runs one sweep of the channel at once; a single trigger then leaves the channel in single mode.
static Status trigger(intptr_t vi, const char* rc, bool single)
{
	SESSION_CAP(vi, rc);
	if (single) setTriggerMode(*s, c.channel(), ModeSingle);
	acquire(*s, c.channel(), true);
	return Success;
}

API ElleVik_TriggerInit(intptr_t vi, const char* rc) { return trigger(vi, rc, false); }

API ElleVik_TriggerSingle(intptr_t vi, const char* rc) { return trigger(vi, rc, true); }

API ElleVik_TriggerSingleAndWait(intptr_t vi, const char* rc, int32_t timeoutMilliseconds)
{
	(void)timeoutMilliseconds;	// the simulated sweep is complete when the trigger returns
	return trigger(vi, rc, true);
}

API ElleVik_TriggerImmediate(intptr_t vi, const char* rc) { return trigger(vi, rc, false); }

API ElleVik_TriggerRestart(intptr_t vi, const char* rc) { return trigger(vi, rc, false); }

API ElleVik_WaitForTriggerState(intptr_t vi, int32_t state, int32_t timeoutMilliseconds)
{
	SESSION(vi);
	// Nothing in the simulation changes the state while the caller waits, so a state that does not
	// hold now never comes.
	int ch = getI(*s, A::DisplayActiveChannel, K());
	if (triggerState(*s, ch) == state) return Success;
	return fail(s, Timeout, "trigger state " + std::to_string(state) + " of Channel" + std::to_string(ch)
		+ " not reached in " + std::to_string(timeoutMilliseconds) + " ms");
}

API ElleVik_WaitForSweepComplete(intptr_t vi, int32_t timeoutMilliseconds)
{
	SESSION(vi);
	(void)timeoutMilliseconds;
	return Success;
}

API ElleVik_WaitForOperationComplete(intptr_t vi, int32_t timeoutMilliseconds)
{
	return ElleVik_WaitForSweepComplete(vi, timeoutMilliseconds);
}

// ---- Measurement settings ----

API ElleVik_MeasurementSetParameter(intptr_t vi, const char* rc, int32_t measurementType, int32_t newReceiverPort, int32_t newSourcePort)
{
	SESSION_CAP(vi, rc);
	if (measurementType < 0 || measurementType > 3) return fail(s, OutOfRange, "measurement type " + std::to_string(measurementType));
	if (newReceiverPort < 1 || newReceiverPort > kPorts || newSourcePort < 1 || newSourcePort > kPorts)
		return fail(s, OutOfRange, "ports " + std::to_string(newReceiverPort) + " and " + std::to_string(newSourcePort) + " must be 1..4");
	Key k = K(c.channel(), c.trace());
	setI(*s, MeasType, k, measurementType);
	setI(*s, MeasReceiver, k, newReceiverPort);
	setI(*s, MeasSource, k, newSourcePort);
	return Success;
}

API ElleVik_MeasurementGetParameter(intptr_t vi, const char* rc, int32_t* measurementType, int32_t* receiverPort, int32_t* sourcePort)
{
	SESSION_CAP(vi, rc);
	Key k = K(c.channel(), c.trace());
	*measurementType = getI(*s, MeasType, k);
	*receiverPort = getI(*s, MeasReceiver, k);
	*sourcePort = getI(*s, MeasSource, k);
	return Success;
}

// Scale per division and reference value that put the whole trace on the screen.
static Status autoScale(intptr_t vi, const char* rc, bool scale)
{
	SESSION_CAP(vi, rc);
	Key k = K(c.channel(), c.trace());
	Formatted t = formatted(*s, c.channel(), c.trace());
	std::vector<size_t> idx;
	for (size_t i = 0; i < t.a.size(); ++i)
		if (std::isfinite(t.a[i])) idx.push_back(i);
	if (idx.empty()) return fail(s, NoMatch, "the trace has no finite value");
	Stats st = stats(t.a, idx);
	double divisions = getI(*s, A::MeasurementDivisions, k), position = getD(*s, A::MeasurementRefPosition, k);
	double perDivision = getD(*s, A::MeasurementScaleDiv, k);
	if (scale) {
		perDivision = st.max > st.min ? 1.1 * (st.max - st.min) / divisions : 1;
		setD(*s, A::MeasurementScaleDiv, k, perDivision);
	}
	setD(*s, A::MeasurementRefValue, k, (st.max + st.min) / 2 + (position - divisions / 2) * perDivision);
	return Success;
}

API ElleVik_MeasurementAutoScale(intptr_t vi, const char* rc) { return autoScale(vi, rc, true); }

API ElleVik_MeasurementAutoRefValue(intptr_t vi, const char* rc) { return autoScale(vi, rc, false); }

API ElleVik_ClearAverage(intptr_t vi, const char* rc)
{
	SESSION_CAP(vi, rc);
	return Success;	// the simulation has no noise to average
}

// ---- Measurement data ----

API ElleVik_ChannelFrequencyData(intptr_t vi, const char* rc, int32_t bufferSize, double* retValues, int32_t* returnSize)
{
	SESSION_CAP(vi, rc);
	*returnSize = fill(acquire(*s, c.channel(), false).f, bufferSize, retValues);
	return Success;
}

API ElleVik_MeasurementFetchX(intptr_t vi, const char* rc, int32_t bufferSize, double* retValues, int32_t* returnSize)
{
	SESSION_CAP(vi, rc);
	*returnSize = fill(acquire(*s, c.channel(), false).x, bufferSize, retValues);
	return Success;
}

API ElleVik_MeasurementFetchFormatted(intptr_t vi, const char* rc, int32_t realBufferSize, double* realValues,
	int32_t* realReturnSize, int32_t imagBufferSize, double* imagValues, int32_t* imagReturnSize)
{
	SESSION_CAP(vi, rc);
	Formatted t = formatted(*s, c.channel(), c.trace());
	*realReturnSize = fill(t.a, realBufferSize, realValues);
	*imagReturnSize = fill(t.b, imagBufferSize, imagValues);
	return Success;
}

API ElleVik_MeasurementFetchComplex(intptr_t vi, const char* rc, int32_t realBufferSize, double* realValues,
	int32_t* realReturnSize, int32_t imagBufferSize, double* imagValues, int32_t* imagReturnSize)
{
	SESSION_CAP(vi, rc);
	std::vector<double> re, im;
	split(acquire(*s, c.channel(), false).d[c.trace()], re, im);
	*realReturnSize = fill(re, realBufferSize, realValues);
	*imagReturnSize = fill(im, imagBufferSize, imagValues);
	return Success;
}

static Status fetchMemory(intptr_t vi, const char* rc, bool formatted, int32_t realBufferSize, double* realValues,
	int32_t* realReturnSize, int32_t imagBufferSize, double* imagValues, int32_t* imagReturnSize)
{
	SESSION_CAP(vi, rc);
	auto it = s->memory.find({ c.channel(), c.trace() });
	if (it == s->memory.end()) return fail(s, NoMemoryData, "Channel" + std::to_string(c.channel()) + ":Measurement" + std::to_string(c.trace()));
	std::vector<double> a, b;
	if (formatted) format(it->second.d, it->second.f, getI(*s, A::MeasurementFormat, K(c.channel(), c.trace())), a, b);
	else split(it->second.d, a, b);
	*realReturnSize = fill(a, realBufferSize, realValues);
	*imagReturnSize = fill(b, imagBufferSize, imagValues);
	return Success;
}

API ElleVik_MeasurementFetchMemoryFormatted(intptr_t vi, const char* rc, int32_t realBufferSize, double* realValues,
	int32_t* realReturnSize, int32_t imagBufferSize, double* imagValues, int32_t* imagReturnSize)
{
	return fetchMemory(vi, rc, true, realBufferSize, realValues, realReturnSize, imagBufferSize, imagValues, imagReturnSize);
}

API ElleVik_MeasurementFetchMemoryComplex(intptr_t vi, const char* rc, int32_t realBufferSize, double* realValues,
	int32_t* realReturnSize, int32_t imagBufferSize, double* imagValues, int32_t* imagReturnSize)
{
	return fetchMemory(vi, rc, false, realBufferSize, realValues, realReturnSize, imagBufferSize, imagValues, imagReturnSize);
}

API ElleVik_MeasurementDataToMemory(intptr_t vi, const char* rc)
{
	SESSION_CAP(vi, rc);
	Sweep& w = acquire(*s, c.channel(), false);
	s->memory[{ c.channel(), c.trace() }] = Trace{ w.x, w.f, w.d[c.trace()] };
	return Success;
}

// FunctionType over the trace, or over the function domain when FunctionDomainState is on.
API ElleVik_FunctionExecute(intptr_t vi, const char* rc)
{
	SESSION_CAP(vi, rc);
	Key k = K(c.channel(), c.trace());
	Formatted t = formatted(*s, c.channel(), c.trace());
	std::vector<size_t> idx = within(t.x, getI(*s, A::FunctionDomainState, k), getD(*s, A::FunctionDomainStart, k),
		getD(*s, A::FunctionDomainStop, k));
	if (idx.empty()) return fail(s, NoMatch, "no point in the function domain");
	Stats st = stats(t.a, idx);
	std::vector<Peak> found = peaks(t.a, idx, getI(*s, A::FunctionPeakPolarity, k), getD(*s, A::FunctionPeakExcursion, k));
	double level = getD(*s, A::FunctionTargetLevel, k);
	std::array<std::vector<double>, 2> r;
	auto add = [&](double response, double stimulus) { r[0].push_back(response); r[1].push_back(stimulus); };
	switch (getI(*s, A::FunctionType, k)) {
	case 0: add(st.max - st.min, 0); break;
	case 1: add(st.sdev, 0); break;
	case 2: add(st.mean, 0); break;
	case 3: add(st.max, t.x[st.imax]); break;
	case 4: add(st.min, t.x[st.imin]); break;
	case 5: {
		if (found.empty()) return fail(s, NoMatch, "no peak");
		size_t i = strongest(found).i;
		add(t.a[i], t.x[i]);
		break;
	}
	case 6: for (const Peak& p : found) add(t.a[p.i], t.x[p.i]); break;
	case 7: for (double x : crossings(t.x, t.a, idx, level, getI(*s, A::FunctionTransitionType, k))) add(level, x); break;
	default: return fail(s, OutOfRange, "FunctionType " + std::to_string(getI(*s, A::FunctionType, k)));
	}
	s->functionData[{ c.channel(), c.trace() }] = r;
	setI(*s, A::FunctionPoints, k, r[0].size());
	return Success;
}

API ElleVik_GetCalculatedFunctionData(intptr_t vi, const char* rc, int32_t buffersSize, double* responseValues,
	double* stimulusValues, int32_t* returnSize)
{
	SESSION_CAP(vi, rc);
	std::array<std::vector<double>, 2>& r = s->functionData[{ c.channel(), c.trace() }];
	*returnSize = fill(r[0], buffersSize, responseValues);
	fill(r[1], buffersSize, stimulusValues);
	return Success;
}

API ElleVik_GetMaxChannelCount(intptr_t vi, int32_t* channelCount)
{
	SESSION(vi);
	*channelCount = kChannels;
	return Success;
}

API ElleVik_GetMaxTraceCount(intptr_t vi, int32_t* traceCount)
{
	SESSION(vi);
	*traceCount = kTraces;
	return Success;
}

API ElleVik_TraceHoldRestart(intptr_t vi, const char* rc)
{
	SESSION_CAP(vi, rc);
	s->held.erase({ c.channel(), c.trace() });
	return Success;
}

API ElleVik_DisplaySetDefaults(intptr_t vi)
{
	SESSION(vi);
	eraseWhere(s->store, [](const Slot& e) { return e.first >= A::DisplayActiveTrace && e.first <= A::DisplayUpdate; });
	s->held.clear();
	return Success;
}

// ---- User calibration ----

API ElleVik_InitUserCal(intptr_t vi, const char* rc, int32_t calibrationType, int32_t receiverPort, int32_t sourcePort)
{
	SESSION(vi);
	if (portsOf(calibrationType) > 2)
		return fail(s, OutOfRange, std::string(kCalTypeNames[calibrationType]) + " needs InitNPortUserCal");
	return startCalibration(*s, rc, calibrationType, portList(calibrationType, receiverPort, sourcePort));
}

API ElleVik_InitNPortUserCal(intptr_t vi, const char* rc, int32_t calibrationType, int32_t* portList_)
{
	SESSION(vi);
	return startCalibration(*s, rc, calibrationType, portList(calibrationType, portList_));
}

static bool reflection(int action)
{
	return action == ActionOpen || action == ActionShort || action == ActionLoad || action == ActionTrlReflect;
}

API ElleVik_PerformCalibrationAction(intptr_t vi, const char* rc, int32_t receiverPort, int32_t sourcePort, int32_t actionType)
{
	SESSION(vi);
	if (actionType < ActionOpen || actionType > ActionTrlReflect) return fail(s, OutOfRange, "action " + std::to_string(actionType));
	Standard probe{ actionType, receiverPort, reflection(actionType) ? receiverPort : sourcePort, false, Trace() };
	return measureStandard(*s, rc, describe(probe), [&](const Standard& st) {
		return st.action == actionType && (reflection(actionType) ? st.rx == receiverPort : samePair(st, receiverPort, sourcePort)); });
}

API ElleVik_PerformUnkThru2PortCal(intptr_t vi, const char* rc, int32_t port1, int32_t port2)
{
	SESSION(vi);
	Standard probe{ ActionThru, port1, port2, false, Trace() };
	return measureStandard(*s, rc, describe(probe), [&](const Standard& st) {
		return st.action == ActionThru && samePair(st, port1, port2); });
}

API ElleVik_ApplyCalibration(intptr_t vi, const char* rc)
{
	SESSION_CAP(vi, rc);
	auto it = s->pending.find(c.channel());
	if (it == s->pending.end()) return fail(s, NoCalibrationPending, "Channel" + std::to_string(c.channel()));
	for (const Standard& st : it->second.standards)
		if (!st.measured) return fail(s, CalibrationIncomplete, describe(st) + " is not measured");
	applyCalibration(*s, c.channel(), it->second.type, it->second.ports);
	return Success;
}

// A response correction from what was measured: the ideal value of each standard over its measurement.
API ElleVik_ApplySimplifiedCalibration(intptr_t vi, const char* rc)
{
	SESSION_CAP(vi, rc);
	auto it = s->pending.find(c.channel());
	if (it == s->pending.end()) return fail(s, NoCalibrationPending, "Channel" + std::to_string(c.channel()));
	std::map<std::pair<int, int>, Table> factors;
	for (const Standard& st : it->second.standards) {
		double ideal = st.action == ActionOpen || st.action == ActionThru || st.action == ActionTrlThru ? 1
			: st.action == ActionShort || st.action == ActionTrlReflect ? -1 : 0;
		if (!st.measured || ideal == 0) continue;
		Table factor;
		for (size_t i = 0; i < st.data.f.size(); ++i) {
			Cplx d = st.data.d[i] == 0.0 ? 1.0 : ideal / st.data.d[i];
			factor.push_back({ st.data.f[i], d.real(), d.imag() });
		}
		factors[{ st.rx, st.tx }] = factors[{ st.tx, st.rx }] = factor;
	}
	if (factors.empty()) return fail(s, CalibrationIncomplete, "no open, short, reflect or thru is measured");
	applyCalibration(*s, c.channel(), it->second.type, it->second.ports);
	for (const auto& f : factors) setT(*s, CalResponse, K(c.channel(), 0, 0, f.first.first, 0, 0, f.first.second), f.second);
	return Success;
}

API ElleVik_CancelCalibration(intptr_t vi, const char* rc)
{
	SESSION_CAP(vi, rc);
	s->pending.erase(c.channel());
	return Success;
}

API ElleVik_ResetCalibration(intptr_t vi, const char* rc)
{
	SESSION_CAP(vi, rc);
	int ch = c.channel();
	setI(*s, A::CalibrationCorrection, K(ch), 0, 'b');
	setI(*s, A::CalibrationType, K(ch), -1);
	setI(*s, A::CorrectionState, K(ch), 0);
	s->store.erase({ CalInfo, K(ch) });
	dropResponse(*s, ch);
	s->sweeps.erase(ch);
	return Success;
}

API ElleVik_GetCalibrationInfo(intptr_t vi, const char* rc, int32_t receiverPort, int32_t sourcePort, int32_t bufferSize, char* value)
{
	SESSION_CAP(vi, rc);
	Table info = getT(*s, CalInfo, K(c.channel()));
	if (info.empty()) return fail(s, NoCalibration, "Channel" + std::to_string(c.channel()));
	std::vector<double>& row = info[0];
	std::string ports;
	for (size_t i = 4; i < row.size(); ++i) ports += (i > 4 ? "," : "") + std::to_string((int)row[i]);
	if (!std::count(row.begin() + 4, row.end(), receiverPort) || !std::count(row.begin() + 4, row.end(), sourcePort))
		return fail(s, NoCalibration, "ports " + std::to_string(receiverPort) + " and " + std::to_string(sourcePort)
			+ " are not in the calibration of ports " + ports);
	put(value, bufferSize, std::string(kCalTypeNames[(int)row[0]]) + ", ports " + ports + ", " + std::to_string((int)row[1])
		+ " points, " + number(row[2]) + " Hz to " + number(row[3]) + " Hz");
	return Success;
}

// ---- Cal kits: the standards of the selected kit, and which standard serves each class ----

API ElleVik_CalStandardInsert(intptr_t vi, const char* rc)
{
	SESSION_CAP(vi, rc);
	int kit = selectedKit(*s), count = getI(*s, StandardCount, K(0, 0, 0, 0, 0, kit)), n = c.n[STD];
	if (n > count + 1 || count >= kStandards)
		return fail(s, InvalidRepCap, "Standard" + std::to_string(n) + " cannot be inserted among " + std::to_string(count));
	shiftStandards(*s, kit, n, 1);
	setI(*s, StandardCount, K(0, 0, 0, 0, 0, kit), count + 1);
	return Success;
}

API ElleVik_CalStandardRemove(intptr_t vi, const char* rc)
{
	SESSION_CAP(vi, rc);
	int kit = selectedKit(*s), count = getI(*s, StandardCount, K(0, 0, 0, 0, 0, kit)), n = c.n[STD];
	if (n > count) return fail(s, InvalidRepCap, "Standard" + std::to_string(n) + " is not in cal kit " + std::to_string(kit));
	eraseWhere(s->store, [&](const Slot& e) { return e.second[KIT] == kit && e.second[STD] == n; });
	shiftStandards(*s, kit, n + 1, -1);
	setI(*s, StandardCount, K(0, 0, 0, 0, 0, kit), count - 1);
	return Success;
}

API ElleVik_SetCalStandardS1PData(intptr_t vi, const char* rc, int32_t anyBuffersSize, double* stimulusValues,
	double* realS11Values, double* imageS11Values)
{
	SESSION_CAP(vi, rc);
	Key k;
	TRY(keyFor(*s, A::CalkitStandardType, c, k));
	setT(*s, StandardS1P, k, columns(anyBuffersSize, stimulusValues, realS11Values, imageS11Values));
	return Success;
}

API ElleVik_GetCalStandardS1PData(intptr_t vi, const char* rc, int32_t anyBuffersSize, double* stimulusValues,
	double* realS11Values, double* imageS11Values, int32_t* returnSize)
{
	SESSION_CAP(vi, rc);
	Key k;
	TRY(keyFor(*s, A::CalkitStandardType, c, k));
	Table t = getT(*s, StandardS1P, k);
	*returnSize = columnsOut(t, anyBuffersSize, stimulusValues, realS11Values, imageS11Values);
	return Success;
}

API ElleVik_SetCalStandardS2PData(intptr_t vi, const char* rc, int32_t anyBuffersSize, double* stimulusValues,
	double* realS11Values, double* imageS11Values, double* realS21Values, double* imageS21Values,
	double* realS12Values, double* imageS12Values, double* realS22Values, double* imageS22Values)
{
	SESSION_CAP(vi, rc);
	Key k;
	TRY(keyFor(*s, A::CalkitStandardType, c, k));
	setT(*s, StandardS2P, k, columns(anyBuffersSize, stimulusValues, realS11Values, imageS11Values, realS21Values,
		imageS21Values, realS12Values, imageS12Values, realS22Values, imageS22Values));
	return Success;
}

API ElleVik_GetCalStandardS2PData(intptr_t vi, const char* rc, int32_t anyBuffersSize, double* stimulusValues,
	double* realS11Values, double* imageS11Values, double* realS21Values, double* imageS21Values,
	double* realS12Values, double* imageS12Values, double* realS22Values, double* imageS22Values, int32_t* returnSize)
{
	SESSION_CAP(vi, rc);
	Key k;
	TRY(keyFor(*s, A::CalkitStandardType, c, k));
	Table t = getT(*s, StandardS2P, k);
	*returnSize = columnsOut(t, anyBuffersSize, stimulusValues, realS11Values, imageS11Values, realS21Values, imageS21Values,
		realS12Values, imageS12Values, realS22Values, imageS22Values);
	return Success;
}

// The standard number that a class (open, short, ...) uses on a port or pair of ports.
static Status calKitOrder(intptr_t vi, int32_t id, int port, int port2, int32_t* get, int set)
{
	SESSION(vi);
	bool pair = id == KitOrderThru || id == KitOrderTrlLine || id == KitOrderTrlThru;
	if (port < 1 || port > kPorts || (pair && (port2 < 1 || port2 > kPorts)))
		return fail(s, OutOfRange, "ports " + std::to_string(port) + (pair ? " and " + std::to_string(port2) : "") + " must be 1..4");
	int kit = selectedKit(*s), count = getI(*s, StandardCount, K(0, 0, 0, 0, 0, kit));
	Key k = K(0, 0, 0, port, 0, kit, pair ? port2 : 0);
	if (get) *get = getI(*s, id, k);
	else if (set < 1 || set > count) return fail(s, OutOfRange, "standard " + std::to_string(set) + " is not in cal kit " + std::to_string(kit));
	else setI(*s, id, k, set);
	return Success;
}

API ElleVik_SetCalKitOrderOpen(intptr_t vi, int32_t port, int32_t stdNumber) { return calKitOrder(vi, KitOrderOpen, port, 0, nullptr, stdNumber); }
API ElleVik_SetCalKitOrderShort(intptr_t vi, int32_t port, int32_t stdNumber) { return calKitOrder(vi, KitOrderShort, port, 0, nullptr, stdNumber); }
API ElleVik_SetCalKitOrderLoad(intptr_t vi, int32_t port, int32_t stdNumber) { return calKitOrder(vi, KitOrderLoad, port, 0, nullptr, stdNumber); }
API ElleVik_SetCalKitOrderThru(intptr_t vi, int32_t receiverPort, int32_t sourcePort, int32_t stdNumber) { return calKitOrder(vi, KitOrderThru, receiverPort, sourcePort, nullptr, stdNumber); }
API ElleVik_SetCalKitOrderTRLLine(intptr_t vi, int32_t receiverPort, int32_t sourcePort, int32_t stdNumber) { return calKitOrder(vi, KitOrderTrlLine, receiverPort, sourcePort, nullptr, stdNumber); }
API ElleVik_SetCalKitOrderTRLThru(intptr_t vi, int32_t receiverPort, int32_t sourcePort, int32_t stdNumber) { return calKitOrder(vi, KitOrderTrlThru, receiverPort, sourcePort, nullptr, stdNumber); }
API ElleVik_SetCalKitOrderTRLReflect(intptr_t vi, int32_t port, int32_t stdNumber) { return calKitOrder(vi, KitOrderTrlReflect, port, 0, nullptr, stdNumber); }
API ElleVik_GetCalKitOrderOpen(intptr_t vi, int32_t port, int32_t* stdNumber) { return calKitOrder(vi, KitOrderOpen, port, 0, stdNumber, 0); }
API ElleVik_GetCalKitOrderShort(intptr_t vi, int32_t port, int32_t* stdNumber) { return calKitOrder(vi, KitOrderShort, port, 0, stdNumber, 0); }
API ElleVik_GetCalKitOrderLoad(intptr_t vi, int32_t port, int32_t* stdNumber) { return calKitOrder(vi, KitOrderLoad, port, 0, stdNumber, 0); }
API ElleVik_GetCalKitOrderThru(intptr_t vi, int32_t receiverPort, int32_t sourcePort, int32_t* stdNumber) { return calKitOrder(vi, KitOrderThru, receiverPort, sourcePort, stdNumber, 0); }
API ElleVik_GetCalKitOrderTRLLine(intptr_t vi, int32_t receiverPort, int32_t sourcePort, int32_t* stdNumber) { return calKitOrder(vi, KitOrderTrlLine, receiverPort, sourcePort, stdNumber, 0); }
API ElleVik_GetCalKitOrderTRLThru(intptr_t vi, int32_t receiverPort, int32_t sourcePort, int32_t* stdNumber) { return calKitOrder(vi, KitOrderTrlThru, receiverPort, sourcePort, stdNumber, 0); }
API ElleVik_GetCalKitOrderTRLReflect(intptr_t vi, int32_t port, int32_t* stdNumber) { return calKitOrder(vi, KitOrderTrlReflect, port, 0, stdNumber, 0); }

API ElleVik_SetSubclassStdOrder(intptr_t vi, int32_t subclassNumber)
{
	SESSION(vi);
	if (subclassNumber < 1 || subclassNumber > kStandards) return fail(s, OutOfRange, "subclass " + std::to_string(subclassNumber));
	setI(*s, SubclassOrder, K(0, 0, 0, 0, 0, selectedKit(*s)), subclassNumber);
	return Success;
}

API ElleVik_GetSubclassStdOrder(intptr_t vi, int32_t* subclassNumber)
{
	SESSION(vi);
	*subclassNumber = getI(*s, SubclassOrder, K(0, 0, 0, 0, 0, selectedKit(*s)));
	return Success;
}

API ElleVik_CalKitRestore(intptr_t vi)
{
	SESSION(vi);
	int kit = selectedKit(*s);
	eraseWhere(s->store, [&](const Slot& e) { return e.second[KIT] == kit; });
	resetKit(*s, kit);
	return Success;
}

API ElleVik_CalKitSaveToFile(intptr_t vi, int32_t kitIndex, const char* fileName)
{
	SESSION(vi);
	if (kitIndex < 1 || kitIndex > kKits) return fail(s, OutOfRange, "cal kit " + std::to_string(kitIndex));
	return saveEntries(*s, fileName, "calkit", s->store, [&](const Slot& e) { return e.second[KIT] == kitIndex; });
}

API ElleVik_CalKitLoadFromFile(intptr_t vi, int32_t kitIndex, const char* fileName)
{
	SESSION(vi);
	if (kitIndex < 1 || kitIndex > kKits) return fail(s, OutOfRange, "cal kit " + std::to_string(kitIndex));
	Store got;
	TRY(loadEntries(*s, fileName, "calkit", got));
	replace(s->store, [&](const Slot& e) { return e.second[KIT] == kitIndex; }, got, [&](Key& k) { k[KIT] = kitIndex; });
	return Success;
}

// ---- Power calibration ----

API ElleVik_SetPowerLossCompensationTable(intptr_t vi, const char* rc, int32_t anyBuffersSize, double* frequencyValues, double* lossValues)
{
	SESSION_CAP(vi, rc);
	setT(*s, LossTable, K(c.channel()), columns(anyBuffersSize, frequencyValues, lossValues));
	return Success;
}

API ElleVik_GetPowerLossCompensationTable(intptr_t vi, const char* rc, int32_t anyBuffersSize, double* frequencyValues,
	double* lossValues, int32_t* returnSize)
{
	SESSION_CAP(vi, rc);
	Table t = getT(*s, LossTable, K(c.channel()));
	*returnSize = columnsOut(t, anyBuffersSize, frequencyValues, lossValues);
	return Success;
}

API ElleVik_ExportLossTable(intptr_t vi, const char* rc, const char* fileName)
{
	SESSION(vi);
	return saveTables(*s, rc, fileName, "loss", { LossTable }, false);
}

API ElleVik_ImportLossTable(intptr_t vi, const char* rc, const char* fileName)
{
	SESSION(vi);
	return loadTables(*s, rc, fileName, "loss", { LossTable }, false);
}

API ElleVik_PowerSensorZeroing(intptr_t vi, const char* rc)
{
	SESSION_CAP(vi, rc);
	return Success;	// the simulated sensor reads no offset
}

// The simulated sensor reads the output power less the loss interpolated at each point.
API ElleVik_TakePowerCalSweep(intptr_t vi, const char* rc)
{
	SESSION_CAP(vi, rc);
	int ch = c.channel();
	Sweep& w = acquire(*s, ch, true);
	std::vector<double> f, loss;
	for (const std::vector<double>& row : getT(*s, LossTable, K(ch))) f.push_back(row[0]), loss.push_back(row[1]);
	bool power = getI(*s, A::StimulusSweepType, K(ch)) == SweepPower;
	Table readings;
	for (size_t i = 0; i < w.x.size(); ++i)
		readings.push_back({ (power ? w.x[i] : getD(*s, A::StimulusOutputPower, K(ch))) - (f.empty() ? 0 : interpolate(f, loss, w.f[i])) });
	setT(*s, PowerCalTable, K(ch), readings);
	return Success;
}

API ElleVik_GetPowerCalibrationTable(intptr_t vi, const char* rc, int32_t buffersSize, double* powerValues, int32_t* returnSize)
{
	SESSION_CAP(vi, rc);
	*returnSize = column(getT(*s, PowerCalTable, K(c.channel())), 0, buffersSize, powerValues);
	return Success;
}

API ElleVik_SetPowerCalibrationTable(intptr_t vi, const char* rc, int32_t buffersSize, double* powerValues)
{
	SESSION_CAP(vi, rc);
	setT(*s, PowerCalTable, K(c.channel()), columns(buffersSize, powerValues));
	return Success;
}

// ---- Port extensions: the one-way delay from the phase slope of the reflection off a short or open ----

static Status measurePortExtension(intptr_t vi, const char* rc, double ideal)
{
	SESSION_CAP(vi, rc);
	int ch = c.channel(), port = c.n[PORT];
	Sweep& w = acquire(*s, ch, true);
	int method = getI(*s, A::AutoPortExtensionMethod, K(ch));
	std::vector<size_t> idx;
	if (method == ExtensionCurrentSpan) idx = within(w.f, false, 0, 0);
	else if (method == ExtensionUserSpan)
		idx = within(w.f, true, getD(*s, A::AutoPortExtensionUserSpanStart, K(ch)), getD(*s, A::AutoPortExtensionUserSpanStop, K(ch)));
	else if (method == ExtensionActiveMarker) {
		Cap active = c;
		active.n[1] = getI(*s, A::DisplayActiveTrace, K(ch));
		active.n[2] = getI(*s, A::SelectedMarker, K(ch, active.n[1]));
		double x;
		TRY(marker(*s, active, x));
		size_t i = nearest(w.x, x);
		for (size_t j = i > 0 ? i - 1 : i; j <= i + 1 && j < w.x.size(); ++j) idx.push_back(j);
	} else return fail(s, OutOfRange, "AutoPortExtensionMethod " + std::to_string(method));
	if (idx.size() < 2) return fail(s, OutOfRange, "the span holds fewer than 2 points");
	std::vector<double> omega;
	std::vector<Cplx> reflection;
	for (size_t i : idx) {
		omega.push_back(2 * kPi * w.f[i]);
		reflection.push_back(model(*s, ch, port, port, w.f[i]) / ideal);
	}
	std::vector<double> phase = unwrapped(reflection);
	double mo = 0, mp = 0, sxy = 0, sxx = 0;
	for (size_t i = 0; i < omega.size(); ++i) mo += omega[i] / omega.size(), mp += phase[i] / omega.size();
	for (size_t i = 0; i < omega.size(); ++i) sxy += (omega[i] - mo) * (phase[i] - mp), sxx += (omega[i] - mo) * (omega[i] - mo);
	if (*std::min_element(omega.begin(), omega.end()) == *std::max_element(omega.begin(), omega.end()))
		return fail(s, OutOfRange, "the span holds a single frequency");
	setD(*s, A::PortExtensionsTime, K(ch, 0, 0, port), -sxy / sxx / 2);
	return Success;
}

API ElleVik_MeasurePortExtensionShort(intptr_t vi, const char* rc) { return measurePortExtension(vi, rc, -1); }

API ElleVik_MeasurePortExtensionOpen(intptr_t vi, const char* rc) { return measurePortExtension(vi, rc, 1); }

// ---- AutoCal: the module measures every standard itself, so the calibration applies at once ----

API ElleVik_ExecuteAutoOrientation(intptr_t vi)
{
	SESSION(vi);
	return Success;
}

static int autocalType(int32_t autoCalType)
{
	const int types[] = { 3, 5, 4, 6, 7 };	// 1-port SOL, 2-port SOLT, 1-path 2-port, 3-port SOLT, 4-port SOLT
	return autoCalType >= 0 && autoCalType <= 4 ? types[autoCalType] : -1;
}

static Status autocal(Session& s, const char* rc, int type, const std::vector<int>& ports)
{
	Cap c;
	TRY(parseCap(&s, rc, c));
	TRY(checkPorts(s, type, ports));
	applyCalibration(s, c.channel(), type, ports);
	return Success;
}

API ElleVik_ExecuteAutoCalCalibration(intptr_t vi, const char* rc, int32_t autoCalType, int32_t receiverPort, int32_t sourcePort)
{
	SESSION(vi);
	int type = autocalType(autoCalType);
	if (type < 0 || portsOf(type) > 2) return fail(s, OutOfRange, "AutoCal type " + std::to_string(autoCalType) + " for two ports");
	return autocal(*s, rc, type, portList(type, receiverPort, sourcePort));
}

API ElleVik_ExecuteAutoCalNPortCalibration(intptr_t vi, const char* rc, int32_t autoCalType, int32_t* portList_)
{
	SESSION(vi);
	int type = autocalType(autoCalType);
	if (type < 0) return fail(s, OutOfRange, "AutoCal type " + std::to_string(autoCalType));
	return autocal(*s, rc, type, portList(type, portList_));
}

API ElleVik_ExecuteAutoCalConfidenceCheck(intptr_t vi, const char* rc)
{
	SESSION_CAP(vi, rc);
	if (!getI(*s, A::CalibrationCorrection, K(c.channel()))) return fail(s, NoCorrection, "Channel" + std::to_string(c.channel()));
	return Success;
}

// ---- Markers ----

API ElleVik_GetMarkerValue(intptr_t vi, const char* rc, double* realPart, double* imagePart)
{
	SESSION_CAP(vi, rc);
	double x;
	TRY(marker(*s, c, x));
	markerValue(*s, c, formatted(*s, c.channel(), c.trace()), x, *realPart, *imagePart);
	return Success;
}

// MarkerSearchType within the search range; left and right searches start at the marker.
API ElleVik_MarkerFunctionExecute(intptr_t vi, const char* rc)
{
	SESSION_CAP(vi, rc);
	Key k = K(c.channel(), c.trace(), c.n[MARK]);
	Formatted t = formatted(*s, c.channel(), c.trace());
	std::vector<size_t> idx = within(t.x, getI(*s, A::MarkerSearchRange, k), getD(*s, A::MarkerSearchStart, k), getD(*s, A::MarkerSearchStop, k));
	if (idx.empty()) return fail(s, NoMatch, "no point in the search range");
	auto placed = s->store.find({ A::MarkerStimulus, k });
	double now = placed != s->store.end() ? placed->second.d : t.x[idx.front()];
	int type = getI(*s, A::MarkerSearchType, k);
	std::vector<double> found;
	if (type == SearchMaximum || type == SearchMinimum) {
		Stats st = stats(t.a, idx);
		found.push_back(t.x[type == SearchMaximum ? st.imax : st.imin]);
	} else if (type == SearchPeak || type == SearchPeakLeft || type == SearchPeakRight) {
		std::vector<Peak> list = peaks(t.a, idx, getI(*s, A::MarkerSearchPeakPolarity, k), getD(*s, A::MarkerSearchPeakExcursion, k));
		if (type == SearchPeak && !list.empty())
			list = { strongest(list) };
		for (const Peak& p : list) found.push_back(t.x[p.i]);
	} else if (type == SearchTarget || type == SearchTargetLeft || type == SearchTargetRight)
		found = crossings(t.x, t.a, idx, getD(*s, A::MarkerSearchTargetValue, k), getI(*s, A::MarkerSearchTargetTransition, k));
	else return fail(s, OutOfRange, "MarkerSearchType " + std::to_string(type));
	bool left = type == SearchPeakLeft || type == SearchTargetLeft, right = type == SearchPeakRight || type == SearchTargetRight;
	bool any = false;
	double best = 0;
	for (double x : found) {
		if ((left && x >= now) || (right && x <= now)) continue;
		if (!any || std::fabs(x - now) < std::fabs(best - now)) best = x, any = true;
	}
	if (!any) return fail(s, NoMatch, "MarkerSearchType " + std::to_string(type) + " on Marker" + std::to_string(c.n[MARK]));
	setD(*s, A::MarkerStimulus, k, best);
	return Success;
}

API ElleVik_QueryMarkerMathStatistics(intptr_t vi, const char* rc, double* mean, double* sdev, double* peakpeak)
{
	SESSION_CAP(vi, rc);
	Key k = K(c.channel(), c.trace(), c.n[MARK]);
	Formatted t = formatted(*s, c.channel(), c.trace());
	std::vector<size_t> idx = within(t.x, getI(*s, A::MarkerMathStatisticRange, k), getD(*s, A::MarkerMathStatisticStart, k),
		getD(*s, A::MarkerMathStatisticStop, k));
	if (idx.empty()) return fail(s, NoMatch, "no point in the statistics range");
	Stats st = stats(t.a, idx);
	*mean = st.mean;
	*sdev = st.sdev;
	*peakpeak = st.max - st.min;
	return Success;
}

// Where the trace crosses the reference value plus MarkerMathBandwidthSearchValue on each side.
API ElleVik_QueryMarkerMathBandwidth(intptr_t vi, const char* rc, double* bandwidth, double* centerFreq, double* qvalue, double* loss)
{
	SESSION_CAP(vi, rc);
	Key k = K(c.channel(), c.trace(), c.n[MARK]);
	Formatted t = formatted(*s, c.channel(), c.trace());
	Stats st = stats(t.a, within(t.x, false, 0, 0));
	int ref = getI(*s, A::MarkerMathBandwidthSearchRef, k);
	size_t r = ref == BandwidthRefMinimum ? st.imin : st.imax;
	if (ref == BandwidthRefMarker) {
		double x;
		TRY(marker(*s, c, x));
		r = nearest(t.x, x);
	}
	double level = t.a[r] + getD(*s, A::MarkerMathBandwidthSearchValue, k), low = 0, high = 0;
	bool above = t.a[r] > level, foundLow = false, foundHigh = false;
	for (size_t j = r; j-- > 0 && !foundLow;)
		if ((t.a[j] > level) != above) low = t.x[j] + (level - t.a[j]) * (t.x[j + 1] - t.x[j]) / (t.a[j + 1] - t.a[j]), foundLow = true;
	for (size_t j = r + 1; j < t.x.size() && !foundHigh; ++j)
		if ((t.a[j] > level) != above) high = t.x[j - 1] + (level - t.a[j - 1]) * (t.x[j] - t.x[j - 1]) / (t.a[j] - t.a[j - 1]), foundHigh = true;
	if (!foundLow || !foundHigh) return fail(s, NoMatch, "the trace does not cross " + number(level) + " on both sides");
	*bandwidth = high - low;
	*centerFreq = (low + high) / 2;
	*qvalue = *centerFreq / *bandwidth;
	*loss = t.a[r];
	return Success;
}

// Over the flatness range: its span, the value at its start (gain), the slope of the line from
// start to stop, and the peak-to-peak deviation from that line (flatness).
API ElleVik_QueryMarkerMathFlatness(intptr_t vi, const char* rc, double* span, double* gain, double* slope, double* flatness)
{
	SESSION_CAP(vi, rc);
	Key k = K(c.channel(), c.trace(), c.n[MARK]);
	Formatted t = formatted(*s, c.channel(), c.trace());
	std::vector<size_t> idx = within(t.x, true, getD(*s, A::MarkerMathFlatnessStart, k), getD(*s, A::MarkerMathFlatnessStop, k));
	if (idx.size() < 2) return fail(s, NoMatch, "fewer than 2 points in the flatness range");
	size_t a = idx.front(), b = idx.back();
	*span = t.x[b] - t.x[a];
	*gain = t.a[a];
	*slope = (t.a[b] - t.a[a]) / *span;
	std::vector<double> deviation(t.a.size());
	for (size_t i : idx) deviation[i] = t.a[i] - t.a[a] - *slope * (t.x[i] - t.x[a]);
	Stats st = stats(deviation, idx);
	*flatness = st.max - st.min;
	return Success;
}

// Marker to start, stop or centre of the sweep (power in a power sweep, else frequency).
static Status markerTo(intptr_t vi, const char* rc, int part)
{
	SESSION_CAP(vi, rc);
	double x;
	TRY(marker(*s, c, x));
	const Span& span = kSpans[getI(*s, A::StimulusSweepType, K(c.channel())) == SweepPower ? 1 : 0];
	return setSpanPart(*s, K(c.channel()), span, part == 0 ? span.start : part == 1 ? span.stop : span.center, x);
}

API ElleVik_MarkerFunctionsMarkerStart(intptr_t vi, const char* rc) { return markerTo(vi, rc, 0); }

API ElleVik_MarkerFunctionsMarkerStop(intptr_t vi, const char* rc) { return markerTo(vi, rc, 1); }

API ElleVik_MarkerFunctionsMarkerCenter(intptr_t vi, const char* rc) { return markerTo(vi, rc, 2); }

// A trace setting from the marker's formatted value: the reference value or the limit line offset.
static Status markerToSetting(intptr_t vi, const char* rc, int32_t id)
{
	SESSION_CAP(vi, rc);
	double x, a, b;
	TRY(marker(*s, c, x));
	markerValue(*s, c, formatted(*s, c.channel(), c.trace()), x, a, b);
	setD(*s, id, K(c.channel(), c.trace()), a);
	return Success;
}

API ElleVik_MarkerFunctionsMarkerRefValue(intptr_t vi, const char* rc) { return markerToSetting(vi, rc, A::MeasurementRefValue); }

API ElleVik_MarkerSetLimitLineResponseOffset(intptr_t vi, const char* rc) { return markerToSetting(vi, rc, A::LimitLineResponseOffset); }

API ElleVik_MarkerFunctionsMarkerDelay(intptr_t vi, const char* rc)
{
	SESSION_CAP(vi, rc);
	double x;
	TRY(marker(*s, c, x));
	Sweep& w = acquire(*s, c.channel(), false);
	std::vector<double> delay, unused;
	format(w.d[c.trace()], w.f, FormatGroupDelay, delay, unused);
	setD(*s, A::MeasurementElecDelay, K(c.channel(), c.trace()), interpolate(w.x, delay, x));
	return Success;
}

API ElleVik_QueryMarkerTableData(intptr_t vi, const char* rc, int32_t* markerONCount, int32_t anyBuffersSize,
	double* stimulusValues, double* realValues, double* imageValues)
{
	SESSION_CAP(vi, rc);
	Formatted t = formatted(*s, c.channel(), c.trace());
	std::vector<double> x, a, b;
	for (c.n[MARK] = 1; c.n[MARK] <= kMarkers; ++c.n[MARK]) {
		auto it = s->store.find({ A::MarkerStimulus, K(c.channel(), c.trace(), c.n[MARK]) });
		if (it == s->store.end()) continue;
		x.push_back(it->second.d);
		a.push_back(0), b.push_back(0);
		markerValue(*s, c, t, x.back(), a.back(), b.back());
	}
	*markerONCount = (int32_t)x.size();
	fill(x, anyBuffersSize, stimulusValues);
	fill(a, anyBuffersSize, realValues);
	fill(b, anyBuffersSize, imageValues);
	return Success;
}

// ---- Time domain ----

API ElleVik_ConfigureTimeDomainStartStop(intptr_t vi, const char* rc, double startPoint, double stopPoint)
{
	return configureSpan(vi, rc, 2, startPoint, stopPoint, false);
}

API ElleVik_ConfigureTimeDomainCenterSpan(intptr_t vi, const char* rc, double centerPoint, double span)
{
	return configureSpan(vi, rc, 2, centerPoint, span, true);
}

// A low-pass transform needs a harmonic grid: the start frequency becomes stop / points.
API ElleVik_TimeDomainSetFrequencyLowPass(intptr_t vi, const char* rc)
{
	SESSION_CAP(vi, rc);
	Key k = K(c.channel());
	double start = getD(*s, A::StimulusFrequencyStop, k) / current(*s, A::StimulusPoints, k).i;
	return setSpanPart(*s, k, kSpans[0], A::StimulusFrequencyStart, start);
}

static Status configureGating(intptr_t vi, const char* rc, double a, double b, int32_t type, bool centerSpan)
{
	SESSION(vi);
	if (type < 0 || type > 1) return fail(s, OutOfRange, "gating type " + std::to_string(type));
	TRY(configureSpan(*s, rc, 3, a, b, centerSpan));
	return setAttribute(*s, rc, A::TimeDomainGatingType, make('i', type));
}

API ElleVik_ConfigureGatingStartStop(intptr_t vi, const char* rc, double gatingStart, double gatingStop, int32_t type)
{
	return configureGating(vi, rc, gatingStart, gatingStop, type, false);
}

API ElleVik_ConfigureGatingCenterSpan(intptr_t vi, const char* rc, double gatingCenter, double gatingSpan, int32_t type)
{
	return configureGating(vi, rc, gatingCenter, gatingSpan, type, true);
}

// ---- Limit lines ----

API ElleVik_SetLimitTestData(intptr_t vi, const char* rc, int32_t segmentCount, int32_t* limitLineType,
	double* beginLimitArgument, double* endLimitArgument, double* beginLimitValues, double* endLimitValues)
{
	SESSION_CAP(vi, rc);
	for (int32_t i = 0; i < segmentCount; ++i)
		if (limitLineType[i] < LimitOff || limitLineType[i] > LimitSingle)
			return fail(s, OutOfRange, "limit line type " + std::to_string(limitLineType[i]));
	setT(*s, LimitTable, K(c.channel(), c.trace()), columns(segmentCount, limitLineType, beginLimitArgument,
		endLimitArgument, beginLimitValues, endLimitValues));
	return Success;
}

API ElleVik_GetLimitTestData(intptr_t vi, const char* rc, int32_t* segmentCount, int32_t anyBuffersSize, int32_t* limitLineType,
	double* beginLimitArgument, double* endLimitArgument, double* beginLimitValues, double* endLimitValues)
{
	SESSION_CAP(vi, rc);
	Table t = getT(*s, LimitTable, K(c.channel(), c.trace()));
	*segmentCount = (int32_t)t.size();
	columnsOut(t, anyBuffersSize, limitLineType, beginLimitArgument, endLimitArgument, beginLimitValues, endLimitValues);
	return Success;
}

API ElleVik_SaveLimitTable(intptr_t vi, const char* rc, const char* fileName)
{
	SESSION(vi);
	return saveTables(*s, rc, fileName, "limits", { LimitTable }, true);
}

API ElleVik_RestoreLimitTable(intptr_t vi, const char* rc, const char* fileName)
{
	SESSION(vi);
	return loadTables(*s, rc, fileName, "limits", { LimitTable }, true);
}

API ElleVik_GetLimitTestStatus(intptr_t vi, const char* rc, uint16_t* result)
{
	SESSION_CAP(vi, rc);
	LimitResult r = limitTest(*s, c.channel(), c.trace());
	*result = std::count(r.pass.begin(), r.pass.end(), 0) == 0;
	return Success;
}

API ElleVik_GetLimitTestReport(intptr_t vi, const char* rc, int32_t* points, int32_t bufferSize, double* dataValues)
{
	SESSION_CAP(vi, rc);
	LimitResult r = limitTest(*s, c.channel(), c.trace());
	std::vector<double> failing;
	for (size_t i = 0; i < r.x.size(); ++i)
		if (!r.pass[i]) failing.push_back(r.x[i]);
	*points = (int32_t)failing.size();
	fill(failing, bufferSize, dataValues);
	return Success;
}

API ElleVik_GetLimitTestReportAll(intptr_t vi, const char* rc, int32_t stimulusBufferSize, double* stimulusValues,
	int32_t resultBufferSize, int32_t* resultValues, int32_t upperLimitBufferSize, double* upperLimitValues,
	int32_t lowerLimitBufferSize, double* lowerLimitValues)
{
	SESSION_CAP(vi, rc);
	LimitResult r = limitTest(*s, c.channel(), c.trace());
	fill(r.x, stimulusBufferSize, stimulusValues);
	fill(r.pass, resultBufferSize, resultValues);
	fill(r.upper, upperLimitBufferSize, upperLimitValues);
	fill(r.lower, lowerLimitBufferSize, lowerLimitValues);
	return Success;
}

// ---- Ripple limits ----

API ElleVik_SetRippleLimitData(intptr_t vi, const char* rc, int32_t segmentCount, int32_t* rippleLimitType,
	double* beginLimitArgument, double* endLimitArgument, double* limitValues)
{
	SESSION_CAP(vi, rc);
	for (int32_t i = 0; i < segmentCount; ++i)
		if (rippleLimitType[i] < 0 || rippleLimitType[i] > RippleOn)
			return fail(s, OutOfRange, "ripple limit type " + std::to_string(rippleLimitType[i]));
	setT(*s, RippleTable, K(c.channel(), c.trace()), columns(segmentCount, rippleLimitType, beginLimitArgument, endLimitArgument, limitValues));
	return Success;
}

API ElleVik_GetRippleLimitData(intptr_t vi, const char* rc, int32_t* segmentCount, int32_t anyBuffersSize, int32_t* rippleLimitType,
	double* beginLimitArgument, double* endLimitArgument, double* limitValues)
{
	SESSION_CAP(vi, rc);
	Table t = getT(*s, RippleTable, K(c.channel(), c.trace()));
	*segmentCount = (int32_t)t.size();
	columnsOut(t, anyBuffersSize, rippleLimitType, beginLimitArgument, endLimitArgument, limitValues);
	return Success;
}

API ElleVik_ClearRippleLimitTable(intptr_t vi, const char* rc)
{
	SESSION_CAP(vi, rc);
	s->store.erase({ RippleTable, K(c.channel(), c.trace()) });
	return Success;
}

API ElleVik_SaveRippleLimitTable(intptr_t vi, const char* rc, const char* fileName)
{
	SESSION(vi);
	return saveTables(*s, rc, fileName, "ripple", { RippleTable }, true);
}

API ElleVik_RestoreRippleLimitTable(intptr_t vi, const char* rc, const char* fileName)
{
	SESSION(vi);
	return loadTables(*s, rc, fileName, "ripple", { RippleTable }, true);
}

API ElleVik_GetRippleLimitTestStatus(intptr_t vi, const char* rc, uint16_t* result)
{
	SESSION_CAP(vi, rc);
	RippleResult r = rippleTest(*s, c.channel(), c.trace());
	*result = std::count(r.pass.begin(), r.pass.end(), 0) == 0;
	return Success;
}

API ElleVik_GetRippleLimitTestReport(intptr_t vi, const char* rc, int32_t* bandsCount, int32_t anyBuffersSize,
	int32_t* bandNumbers, double* bandRippleValues, int32_t* bandResults)
{
	SESSION_CAP(vi, rc);
	RippleResult r = rippleTest(*s, c.channel(), c.trace());
	*bandsCount = (int32_t)r.band.size();
	fill(r.band, anyBuffersSize, bandNumbers);
	fill(r.value, anyBuffersSize, bandRippleValues);
	fill(r.pass, anyBuffersSize, bandResults);
	return Success;
}

// ---- State storage ----

API ElleVik_SaveStateToFile(intptr_t vi, const char* fileName)
{
	SESSION(vi);
	return saveEntries(*s, fileName, "state", s->store, [](const Slot&) { return true; });
}

API ElleVik_RecallFromFile(intptr_t vi, const char* fileName)
{
	SESSION(vi);
	Store got;
	TRY(loadEntries(*s, fileName, "state", got));
	s->store = got;
	s->sweeps.clear();
	return Success;
}

static Status checkRegister(Session& s, int32_t stateRegister)
{
	if (stateRegister < 0 || stateRegister > 3) return fail(&s, OutOfRange, "state register " + std::to_string(stateRegister));
	return Success;
}

API ElleVik_SaveChannelToRegister(intptr_t vi, const char* rc, int32_t stateRegister)
{
	SESSION_CAP(vi, rc);
	TRY(checkRegister(*s, stateRegister));
	Store& saved = s->registers[stateRegister];
	saved.clear();
	for (const auto& e : s->store)
		if (e.first.second[CH] == c.channel()) saved[e.first] = e.second;
	s->registerUsed[stateRegister] = true;
	return Success;
}

API ElleVik_RecallChannelFromRegister(intptr_t vi, const char* rc, int32_t stateRegister)
{
	SESSION_CAP(vi, rc);
	TRY(checkRegister(*s, stateRegister));
	if (!s->registerUsed[stateRegister]) return fail(s, RegisterEmpty, std::string(1, (char)('A' + stateRegister)));
	int ch = c.channel();
	replace(s->store, [&](const Slot& e) { return e.second[CH] == ch; }, s->registers[stateRegister], [&](Key& k) { k[CH] = ch; });
	s->sweeps.erase(ch);
	return Success;
}

API ElleVik_ClearRegisterStates(intptr_t vi, const char* rc)
{
	SESSION_CAP(vi, rc);
	for (int r = 0; r < 4; ++r) s->registers[r].clear(), s->registerUsed[r] = false;
	return Success;
}

API ElleVik_SaveTraceData(intptr_t vi, const char* rc, const char* fileName)
{
	SESSION_CAP(vi, rc);
	Formatted t = formatted(*s, c.channel(), c.trace());
	std::ofstream out(text(fileName));
	out.precision(12);
	out << "! ElleVik trace data: stimulus, formatted value, second formatted value\n";
	for (size_t i = 0; i < t.x.size(); ++i) out << t.x[i] << ',' << t.a[i] << ',' << t.b[i] << "\n";
	return out ? Success : fail(s, FileWrite, text(fileName));
}

API ElleVik_SetTouchstoneFileType(intptr_t vi, const char* rc, int32_t touchstoneType, int32_t* ports)
{
	SESSION_CAP(vi, rc);
	if (touchstoneType < 0 || touchstoneType >= kPorts) return fail(s, OutOfRange, "Touchstone type " + std::to_string(touchstoneType));
	std::vector<double> list;
	for (int i = 0; i <= touchstoneType; ++i) {
		if (ports[i] < 1 || ports[i] > kPorts) return fail(s, OutOfRange, "port " + std::to_string(ports[i]) + " is outside 1..4");
		list.push_back(ports[i]);
	}
	setI(*s, TouchstoneType, K(c.channel()), touchstoneType);
	setT(*s, TouchstonePorts, K(c.channel()), Table{ list });
	return Success;
}

API ElleVik_GetTouchstoneFileType(intptr_t vi, const char* rc, int32_t* touchstoneType, int32_t bufferSize, int32_t* ports)
{
	SESSION_CAP(vi, rc);
	*touchstoneType = getI(*s, TouchstoneType, K(c.channel()));
	std::vector<int32_t> list;
	for (int port : touchstonePorts(*s, c.channel())) list.push_back(port);
	fill(list, bufferSize, ports);
	return Success;
}

// The S-parameters between the chosen ports at each point of the channel, in SaveTouchstoneFileFormat.
API ElleVik_SaveTouchstoneFile(intptr_t vi, const char* rc, const char* fileName)
{
	SESSION_CAP(vi, rc);
	int ch = c.channel(), fmt = getI(*s, A::SaveTouchstoneFileFormat, K());
	std::vector<int> ports = touchstonePorts(*s, ch);
	int n = (int)ports.size();
	char separator = getI(*s, A::SaveTouchstoneFileColumnSeparator, K()) == 0 ? '\t' : ' ';
	Sweep& w = acquire(*s, ch, false);
	std::ofstream out(text(fileName));
	out.precision(12);
	out << "! ElleVik stand-in, Channel" << ch << "\n# Hz S " << (fmt == TouchstoneRealImage ? "RI" : fmt == TouchstoneMagnitudeAngle ? "MA" : "DB") << " R 50\n";
	for (double f : w.f) {
		out << f;
		for (int k = 0; k < n * n; ++k) {
			std::pair<int, int> pair = touchstonePair(n, k);
			Cplx v = model(*s, ch, ports[pair.first], ports[pair.second], f);
			double deg = std::arg(v) * 180 / kPi;
			if (fmt == TouchstoneRealImage) out << separator << v.real() << separator << v.imag();
			else out << separator << (fmt == TouchstoneDbAngle ? 20 * std::log10(std::abs(v)) : std::abs(v)) << separator << deg;
			if (n > 2 && (k + 1) % n == 0 && k + 1 < n * n) out << "\n";
		}
		out << "\n";
	}
	return out ? Success : fail(s, FileWrite, text(fileName));
}

API ElleVik_LoadTouchstoneFile(intptr_t vi, const char* rc, int32_t destination, const char* fileName)
{
	SESSION_CAP(vi, rc);
	if (destination < 0 || destination > 1) return fail(s, OutOfRange, "destination " + std::to_string(destination));
	Touchstone t;
	TRY(readTouchstone(*s, fileName, t));
	int ch = c.channel();
	if (destination == 1) {
		s->sparams[ch] = t;
		s->sweeps.erase(ch);
		return Success;
	}
	int m = getI(*s, A::DisplayActiveTrace, K(ch)), rx = getI(*s, MeasReceiver, K(ch, m)), tx = getI(*s, MeasSource, K(ch, m));
	if (rx > t.ports || tx > t.ports)
		return fail(s, OutOfRange, "the active trace measures ports " + std::to_string(rx) + " and " + std::to_string(tx)
			+ " that the file does not hold");
	s->memory[{ ch, m }] = Trace{ t.f, t.f, t.s[(rx - 1) * t.ports + tx - 1] };
	return Success;
}

// ---- System functions: the simulated analyzer has no screen, printer or speaker ----

API ElleVik_PrintOut(intptr_t vi) { SESSION(vi); return Success; }

API ElleVik_AbortPrint(intptr_t vi) { SESSION(vi); return Success; }

API ElleVik_TestBeepComplete(intptr_t vi) { SESSION(vi); return Success; }

API ElleVik_TestBeepWarning(intptr_t vi) { SESSION(vi); return Success; }

API ElleVik_SystemShow(intptr_t vi) { SESSION(vi); return Success; }

API ElleVik_SystemHide(intptr_t vi) { SESSION(vi); return Success; }

// A blank placeholder image: a 1 x 1 white bitmap.
API ElleVik_SaveImage(intptr_t vi, const char* fileName)
{
	SESSION(vi);
	const unsigned char bitmap[] = { 'B', 'M', 58, 0, 0, 0, 0, 0, 0, 0, 54, 0, 0, 0, 40, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 24, 0,
		0, 0, 0, 0, 4, 0, 0, 0, 0x13, 0x0B, 0, 0, 0x13, 0x0B, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 255, 255, 255, 0 };
	std::ofstream out(text(fileName), std::ios::binary);
	out.write((const char*)bitmap, sizeof bitmap);
	return out ? Success : fail(s, FileWrite, text(fileName));
}
