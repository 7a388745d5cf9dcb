#pragma warning disable 1591

namespace BELVEVEX.Instruments
{
    /// <summary>
    /// Being static, the class is never instantiated and every member is read through the class
    /// name. The fields are neither const nor readonly, so any code in the process can reassign
    /// one, and every later reader sees the new value. Because they are not compile-time constants,
    /// they cannot serve as plain case labels in a switch or as attribute arguments, and callers
    /// read them at run time instead of having the numbers copied into their own code.
    /// </summary>
    public static class Attributes
    {
        /// <summary>
        /// Codes start at 1150001, and no two fields in this class share a number, so a reverse
        /// lookup from code to field name finds at most one name. The digit in the hundreds place
        /// groups related names: Stimulus and Frequency fields sit in 1150001 to 1150067,
        /// Measurement and Function in 1150102 to 1150125, and Display in 1150201 to 1150241.
        /// </summary>
        public static int StimulusFrequencyStart = 1150001;
        public static int StimulusFrequencyStop = 1150002;
        public static int StimulusFrequencyCenter = 1150003;
        public static int StimulusFrequencySpan = 1150004;
        public static int StimulusPoints = 1150005;
        public static int StimulusSweepType = 1150006;
        public static int StimulusIfBandwidth = 1150007;
        public static int StimulusOutputPower = 1150008;
        public static int StimulusOutputPowerPortCouple = 1150009;
        public static int StimulusOutputPowerPort = 1150010;
        /// <summary>
        /// Numbering jumps from 1150010 to 1150014 here, and later from 1150021 to 1150031, so
        /// codes within a group cannot be found by adding one to the previous code.
        /// </summary>
        public static int StimulusOutputPowerSlope = 1150014;
        public static int StimulusOutputPowerSlopeState = 1150015;
        public static int StimulusOutputPowerRfout = 1150016;
        public static int StimulusPowerCwFrequency = 1150017;
        public static int StimulusPowerStart = 1150018;
        public static int StimulusPowerStop = 1150019;
        public static int StimulusPowerCenter = 1150020;
        public static int StimulusPowerSpan = 1150021;
        public static int StimulusSegmentDisplayOrder = 1150031;
        public static int StimulusSweepMeasureDelay = 1150032;
        public static int StimulusTriggerMode = 1150033;
        public static int StimulusTriggerSource = 1150034;
        public static int StimulusTriggerState = 1150035;
        public static int StimulusExtTriggerEvent = 1150036;
        public static int StimulusExtTriggerPolarity = 1150037;
        public static int StimulusExtTriggerPosition = 1150038;
        public static int StimulusTriggerOutput = 1150039;
        public static int StimulusExtTriggerDelay = 1150040;
        public static int StimulusTriggerOutputPolarity = 1150041;
        public static int StimulusTriggerOutputFunction = 1150042;
        public static int StimulusTriggerScope = 1150043;
        public static int StimulusFrequencyOffset = 1150044;
        /// <summary>
        /// These Frequency fields lack the Stimulus prefix but continue the same run, 1150045 to
        /// 1150060, so a name's prefix does not by itself show which numeric block its code belongs
        /// to.
        /// </summary>
        public static int FrequencyOffsetType = 1150045;
        public static int FrequencyMultiplier = 1150046;
        public static int FrequencyDivider = 1150047;
        public static int FrequencyOffset = 1150048;
        public static int FrequencyOffsetStart = 1150049;
        public static int FrequencyOffsetStop = 1150050;
        public static int FrequencyReceiverMultiplier = 1150051;
        public static int FrequencyReceiverDivider = 1150052;
        public static int FrequencyReceiverOffset = 1150053;
        public static int FrequencyReceiverOffsetStart = 1150054;
        public static int FrequencyReceiverOffsetStop = 1150055;
        public static int FrequencySourceMultiplier = 1150056;
        public static int FrequencySourceDivider = 1150057;
        public static int FrequencySourceOffset = 1150058;
        public static int FrequencySourceOffsetStart = 1150059;
        public static int FrequencySourceOffsetStop = 1150060;
        public static int StimulusMaxPoints = 1150061;
        public static int StimulusMaxFrequency = 1150062;
        public static int StimulusMinFrequency = 1150063;
        /// <summary>
        /// The two route codes take 1150066 and 1150067, leaving 1150064 and 1150065 unassigned,
        /// and close the 11500xx block.
        /// </summary>
        public static int ExternalTriggerRoute = 1150066;
        public static int OutputTriggerRoute = 1150067;
        /// <summary>
        /// The Measurement block starts at 1150102, not 1150101, and 1150109 and 1150110 are also
        /// unassigned.
        /// </summary>
        public static int MeasurementFormat = 1150102;
        public static int MeasurementScaleDiv = 1150103;
        public static int MeasurementRefValue = 1150104;
        public static int MeasurementRefPosition = 1150105;
        public static int MeasurementDivisions = 1150106;
        public static int MeasurementElecDelay = 1150107;
        public static int MeasurementPhaseOffset = 1150108;
        public static int MeasurementAveraging = 1150111;
        public static int MeasurementAveragingFactor = 1150112;
        public static int MeasurementAvgTrigger = 1150113;
        public static int MeasurementSmoothing = 1150114;
        public static int MeasurementSmoothingAperture = 1150115;
        /// <summary>
        /// The Function fields carry on the Measurement run without a gap, 1150116 to 1150125.
        /// </summary>
        public static int FunctionPoints = 1150116;
        public static int FunctionDomainCoupling = 1150117;
        public static int FunctionDomainState = 1150118;
        public static int FunctionDomainStart = 1150119;
        public static int FunctionDomainStop = 1150120;
        public static int FunctionPeakExcursion = 1150121;
        public static int FunctionPeakPolarity = 1150122;
        public static int FunctionTargetLevel = 1150123;
        public static int FunctionTransitionType = 1150124;
        public static int FunctionType = 1150125;
        /// <summary>
        /// Display codes have several holes: 1150206, 1150207 and the whole span 1150213 to 1150222
        /// have no field.
        /// </summary>
        public static int DisplayActiveTrace = 1150201;
        public static int DisplayActiveChannel = 1150202;
        public static int DisplayChannelAllocation = 1150203;
        public static int DisplayTraceAllocation = 1150204;
        public static int DisplayTraceCount = 1150205;
        public static int DisplayMaximizeChannel = 1150208;
        public static int DisplayMaximizeTrace = 1150209;
        public static int DisplayTraceType = 1150210;
        public static int DisplayTraceDataMath = 1150211;
        public static int DisplayTraceHoldType = 1150212;
        public static int DisplayDataTraceColor = 1150223;
        public static int DisplayMemoryTraceColor = 1150224;
        public static int DisplayBackgroundColor = 1150227;
        public static int DisplayGridColor = 1150228;
        public static int DisplayInvertColor = 1150229;
        public static int DisplaySystemDate = 1150234;
        public static int DisplaySystemTime = 1150235;
        public static int DisplayCycleTimeValue = 1150238;
        public static int DisplayTitleLabel = 1150239;
        public static int DisplayTitleData = 1150240;
        public static int DisplayUpdate = 1150241;
        /// <summary>
        /// CalibrationTRLMultiline is 1150299, one below the calibration codes that start at
        /// 1150301, so a range test such as code &gt;= 1150300 leaves it out. 1150300 itself has no
        /// field.
        /// </summary>
        public static int CalibrationTRLMultiline = 1150299;
        public static int CalibrationCorrection = 1150301;
        public static int CalibrationType = 1150302;
        public static int CorrectionType = 1150303;
        public static int CorrectionStatus = 1150304;
        /// <summary>
        /// The adapter removal and thru addition fields are declared among the 11503xx calibration
        /// codes but numbered 1151300 to 1151312, a thousand higher. As a result, CalkitSelected =
        /// 1150305, declared right after ThruAdditionCutoffFreq, is numerically far smaller.
        /// </summary>
        public static int AdapterRemovalPort = 1151300;
        public static int AdapterRemovalDelay = 1151301;
        public static int AdapterRemovalLength = 1151302;
        public static int AdapterRemovalMedia = 1151303;
        public static int AdapterRemovalUnit = 1151304;
        public static int AdapterRemovalPermittivity = 1151305;
        public static int AdapterRemovalCutoffFreq = 1151306;
        public static int ThruAdditionDelay = 1151307;
        public static int ThruAdditionLength = 1151308;
        public static int ThruAdditionUnit = 1151309;
        public static int ThruAdditionMedia = 1151310;
        public static int ThruAdditionPermittivity = 1151311;
        public static int ThruAdditionCutoffFreq = 1151312;
        /// <summary>
        /// Calkit codes resume the 11503xx run at 1150305, straight after CorrectionStatus =
        /// 1150304. 1150309 is skipped between CalkitStandardType and CalkitStandardLabel.
        /// </summary>
        public static int CalkitSelected = 1150305;
        public static int CalkitLabel = 1150306;
        public static int CalkitDescription = 1150307;
        public static int CalkitStandardType = 1150308;
        public static int CalkitStandardLabel = 1150310;
        public static int CalkitStandardMinFrequency = 1150311;
        public static int CalkitStandardMaxFrequency = 1150312;
        public static int CalkitStandardOffsetDelay = 1150313;
        public static int CalkitStandardOffsetZ0 = 1150314;
        public static int CalkitStandardOffsetLoss = 1150315;
        public static int CalkitStandardArbitrary = 1150316;
        /// <summary>
        /// C0 to C3 and L0 to L3 form eight consecutive codes: C0 to C3 are 1150317 to 1150320, and
        /// L0 to L3 are 1150321 to 1150324.
        /// </summary>
        public static int CalkitStandardC0 = 1150317;
        public static int CalkitStandardC1 = 1150318;
        public static int CalkitStandardC2 = 1150319;
        public static int CalkitStandardC3 = 1150320;
        public static int CalkitStandardL0 = 1150321;
        public static int CalkitStandardL1 = 1150322;
        public static int CalkitStandardL2 = 1150323;
        public static int CalkitStandardL3 = 1150324;
        public static int PowerCalibrationCorrection = 1150326;
        public static int PowerCalibrationLossCompensation = 1150327;
        /// <summary>
        /// PortExtensions is 1150328, but the PortExtensions fields that follow are 1151329 to
        /// 1151336. The count continues from 328 but in the 1151xxx band, so PortExtensionsTime
        /// minus PortExtensions is 1001, not 1.
        /// </summary>
        public static int PortExtensions = 1150328;
        public static int PortExtensionsTime = 1151329;
        public static int PortExtensionsLoss1State = 1151330;
        public static int PortExtensionsLoss1Value = 1151331;
        public static int PortExtensionsFreq1Value = 1151332;
        public static int PortExtensionsLoss2State = 1151333;
        public static int PortExtensionsLoss2Value = 1151334;
        public static int PortExtensionsFreq2Value = 1151335;
        public static int PortExtensionsLdcValue = 1151336;
        /// <summary>
        /// The AutoPortExtension fields return to the 1150xxx band at 1150337, so the 1151xxx port
        /// extension codes sit between two 1150xxx runs in source order.
        /// </summary>
        public static int AutoPortExtensionMethod = 1150337;
        public static int AutoPortExtensionUserSpanStart = 1150338;
        public static int AutoPortExtensionUserSpanStop = 1150339;
        public static int AutoPortExtensionIncludeLoss = 1150340;
        public static int AutoPortExtensionAdjustMismatch = 1150341;
        public static int CalibrationTriggerSource = 1150342;
        public static int CalibrationPortZ0 = 1150343;
        /// <summary>
        /// In this part of the block, 1150344 to 1150350, 1150352 and 1150357 have no field.
        /// </summary>
        public static int CalibrationAutoSelectZ0 = 1150351;
        public static int AutocalCharacterization = 1150353;
        public static int AutocalAutoOrientation = 1150354;
        public static int AutocalOrientationPort = 1150355;
        public static int AutocalUnknownThru = 1150356;
        public static int AutocalTemperature = 1150358;
        public static int CorrectionState = 1150359;
        /// <summary>
        /// Marker codes run from 1150401 to 1150442, with holes at 1150405, 1150411, 1150417 and
        /// 1150429 to 1150435.
        /// </summary>
        public static int ReferenceMarker = 1150401;
        public static int MarkersCount = 1150402;
        public static int SelectedMarker = 1150403;
        public static int MarkerStimulus = 1150404;
        public static int MarkerSearchType = 1150406;
        public static int MarkerSearchPeakExcursion = 1150407;
        public static int MarkerSearchPeakPolarity = 1150408;
        public static int MarkerSearchTargetValue = 1150409;
        public static int MarkerSearchTargetTransition = 1150410;
        public static int MarkerSearchTracking = 1150412;
        public static int MarkerSearchRange = 1150413;
        public static int MarkerSearchStart = 1150414;
        public static int MarkerSearchStop = 1150415;
        public static int MarkerSearchCouple = 1150416;
        public static int MarkerMathStatistics = 1150418;
        public static int MarkerMathStatisticRange = 1150419;
        public static int MarkerMathStatisticStart = 1150420;
        public static int MarkerMathStatisticStop = 1150421;
        public static int MarkerMathBandwidthSearch = 1150422;
        public static int MarkerMathBandwidthSearchType = 1150423;
        public static int MarkerMathBandwidthSearchRef = 1150424;
        public static int MarkerMathBandwidthSearchValue = 1150425;
        public static int MarkerMathFlatness = 1150426;
        public static int MarkerMathFlatnessStart = 1150427;
        public static int MarkerMathFlatnessStop = 1150428;
        public static int MarkerPropertiesDiscrete = 1150436;
        public static int MarkerPropertiesMarkerCouple = 1150437;
        public static int MarkerPropertiesMarkerTable = 1150438;
        public static int MarkerPropertiesMarkerActiveOnly = 1150439;
        public static int MarkerPropertiesAlign = 1150440;
        public static int MarkerPropertiesDataXPosition = 1150441;
        public static int MarkerPropertiesDataYPosition = 1150442;
        /// <summary>
        /// Analysis codes fill 1150501 to 1150609 in separate sub-runs: port Z conversion at
        /// 1150502 to 1150505, de-embedding at 1150520 to 1150522, embedding at 1150537 to 1150539,
        /// and time domain from 1150555.
        /// </summary>
        public static int AnalysisFixtureSimulator = 1150501;
        public static int AnalysisPortZConversion = 1150502;
        public static int AnalysisPortZConversionZ0 = 1150503;
        public static int AnalysisPortZConversionReal = 1150504;
        public static int AnalysisPortZConversionImag = 1150505;
        public static int AnalysisDeembedding = 1150520;
        public static int AnalysisDeembeddingPort = 1150521;
        public static int AnalysisDeembeddingPortFile = 1150522;
        public static int AnalysisEmbedding = 1150537;
        public static int AnalysisEmbeddingPort = 1150538;
        public static int AnalysisEmbeddingPortFile = 1150539;
        /// <summary>
        /// The TimeDomain names without the Analysis prefix continue the same run. For example,
        /// TimeDomainCableCorrection = 1150558 follows directly after
        /// AnalysisTimeDomainReflectionType = 1150557.
        /// </summary>
        public static int AnalysisTimeDomain = 1150555;
        public static int AnalysisTimeDomainUnits = 1150556;
        public static int AnalysisTimeDomainReflectionType = 1150557;
        public static int TimeDomainCableCorrection = 1150558;
        public static int TimeDomainCableVelocityFactor = 1150561;
        public static int TimeDomainCableLoss = 1150562;
        public static int TimeDomainCableFrequency = 1150563;
        public static int TimeDomainStart = 1150567;
        public static int TimeDomainStop = 1150568;
        public static int TimeDomainCenter = 1150569;
        public static int TimeDomainSpan = 1150570;
        public static int TimeDomainTransformType = 1150571;
        public static int TimeDomainWindowShape = 1150572;
        public static int TimeDomainImpulseWidth = 1150573;
        public static int TimeDomainKaiserBeta = 1150574;
        public static int TimeDomainGating = 1150575;
        public static int TimeDomainGatingStart = 1150576;
        public static int TimeDomainGatingStop = 1150577;
        public static int TimeDomainGatingCenter = 1150578;
        public static int TimeDomainGatingSpan = 1150579;
        public static int TimeDomainGatingType = 1150580;
        public static int TimeDomainGatingShape = 1150581;
        public static int AnalysisConversion = 1150582;
        public static int AnalysisConversionFunction = 1150583;
        public static int AnalysisLimitTest = 1150586;
        public static int AnalysisLimitLineDisplay = 1150587;
        public static int LimitLineStimulusOffset = 1150595;
        public static int LimitLineResponseOffset = 1150596;
        public static int AnalysisLimitTestFailSign = 1150597;
        public static int AnalysisLimitTestPoints = 1150598;
        /// <summary>
        /// Ripple codes are 1150600 to 1150602 and then 1150609, so AnalysisRippleLimitFailSign is
        /// not adjacent to the other three.
        /// </summary>
        public static int AnalysisRippleTest = 1150600;
        public static int AnalysisRippleLimitDisplay = 1150601;
        public static int AnalysisRippleValueType = 1150602;
        public static int AnalysisRippleLimitFailSign = 1150609;
        /// <summary>
        /// The 11507xx block uses only 1150701, 1150710 and 1150711.
        /// </summary>
        public static int SaveType = 1150701;
        public static int SaveTouchstoneFileFormat = 1150710;
        public static int SaveTouchstoneFileColumnSeparator = 1150711;
        /// <summary>
        /// AttrPrintColor is the only field here whose name carries an Attr prefix. Constants also
        /// has a field named PrintColor, but the two live in different classes, so the names do not
        /// collide, and their values differ (1150802 here, 0 there).
        /// </summary>
        public static int AttrPrintColor = 1150802;
        public static int PrintInvertImage = 1150803;
        public static int PrintDateAndTime = 1150804;
        /// <summary>
        /// The 11508xx block mixes print, reference, power and system codes. 1150802 to 1150808 are
        /// consecutive, followed by 1150812, 1150815, 1150816, 1150821 and 1150824 to 1150827.
        /// </summary>
        public static int ReferenceFrequencySource = 1150805;
        public static int SystemCorrection = 1150806;
        public static int PowerTripAtOverload = 1150807;
        public static int ExternalReferenceRoute = 1150808;
        public static int PowerSensorType = 1150812;
        public static int BeepCompleteOn = 1150815;
        public static int BeepWarning = 1150816;
        public static int SystemReadWriteLock = 1150821;
        /// <summary>
        /// The name gives milliseconds as a unit, but this int is only the code that identifies the
        /// setting, not a timeout amount.
        /// </summary>
        public static int SystemTimeOutMilliseconds = 1150824;
        public static int VerificationInterval = 1150825;
        public static int VerificationLastDate = 1150826;
        public static int VerificationNextDate = 1150827;
        /// <summary>
        /// Device codes 1150901 to 1150909 are consecutive and end the class. 1150909 is the
        /// highest value in the 1150xxx band, while the 1151xxx band tops out at
        /// PortExtensionsLdcValue = 1151336.
        /// </summary>
        public static int DeviceReady = 1150901;
        public static int DevicePxiChassis = 1150902;
        public static int DevicePxiSlot = 1150903;
        public static int DeviceTemperature = 1150904;
        public static int DeviceSerialNumber = 1150905;
        public static int NumberOfPorts = 1150906;
        public static int LogicalName = 1150907;
        public static int AutocalModuleReady = 1150908;
        public static int PowerSensorReady = 1150909;
    }
}
