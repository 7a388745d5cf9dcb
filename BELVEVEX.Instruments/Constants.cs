/*
 * Lists small integer option values as public static ints grouped by name prefixes, many of which
 * echo setting names in Attributes, such as SweepType beside StimulusSweepType. Nothing in the
 * code links a group to an attribute code or checks a value against one; the link is by name only.
 * Most groups count up from 0 in declaration order, a few use -1 for a none or undefined choice,
 * and some skip numbers. The same small integers recur across groups, so a bare value carries no
 * meaning without knowing which group it came from.
 */
#pragma warning disable 1591

namespace BELVEVEX.Instruments
{
    /// <summary>
    /// These are mutable static fields rather than enum or const members. Values can be reassigned
    /// at run time, a switch on them needs guards instead of plain case labels, and the compiler
    /// does not stop a value from one group being passed where another group's value is expected.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The sweep types count 0 to 3. SweepTypePower = 3 shares its number with
        /// TriggerSourceBus, MeasurementTypeDcVoltage and other unrelated fields, so the group name
        /// has to travel with the value.
        /// </summary>
        public static int SweepTypeLinFrequency = 0;
        public static int SweepTypeLogFrequency = 1;
        public static int SweepTypeSegment = 2;
        public static int SweepTypePower = 3;
        public static int SegmentFrequencyOrder = 0;
        public static int SegmentIndexOrder = 1;
        /// <summary>
        /// TriggerMode, TriggerSource and StimulusTriggerState all start at 0, so TriggerModeHold,
        /// TriggerSourceInternal and StimulusTriggerStateHold are all 0 even though they name
        /// different choices.
        /// </summary>
        public static int TriggerModeHold = 0;
        public static int TriggerModeSingle = 1;
        public static int TriggerModeContinuous = 2;
        public static int TriggerSourceInternal = 0;
        public static int TriggerSourceExternal = 1;
        public static int TriggerSourceManual = 2;
        public static int TriggerSourceBus = 3;
        public static int StimulusTriggerStateHold = 0;
        public static int StimulusTriggerStateMeasure = 1;
        public static int StimulusTriggerStateWait = 2;
        public static int ExtTriggerEventOnSweep = 0;
        public static int ExtTriggerEventOnPoint = 1;
        /// <summary>
        /// The trigger polarity groups put Negative at 0 and Positive at 1. The peak polarity and
        /// transition groups further down do the reverse, with Positive at 0 and Negative at 1, so
        /// a value copied from one kind of group to the other flips its meaning.
        /// </summary>
        public static int ExtTriggerPolarityNegative = 0;
        public static int ExtTriggerPolarityPositive = 1;
        /// <summary>
        /// The same suffix maps to different numbers in different groups.
        /// ExtTriggerPositionBsampling is 0 and Bsetup is 1, while TriggerOutputFunctionBsetup is 0
        /// and Bsampling is 1.
        /// </summary>
        public static int ExtTriggerPositionBsampling = 0;
        public static int ExtTriggerPositionBsetup = 1;
        public static int TriggerOutputPolarityNegative = 0;
        public static int TriggerOutputPolarityPositive = 1;
        public static int TriggerOutputFunctionBsetup = 0;
        public static int TriggerOutputFunctionBsampling = 1;
        public static int TriggerOutputFunctionAsampling = 2;
        public static int TriggerOutputFunctionReadyForTrigger = 3;
        public static int TriggerOutputFunctionSweepEnd = 4;
        public static int TriggerOutputFunctionMeasurement = 5;
        public static int TriggerScopeAllChannel = 0;
        public static int TriggerScopeActiveChannel = 1;
        public static int FrequencyOffsetTypePortPort = 0;
        public static int FrequencyOffsetTypeSourceReceiver = 1;
        /// <summary>
        /// TriggerRouteSmb is 0 and PxiTrig0 to PxiTrig7 are 1 to 8, so each PxiTrigN value is N +
        /// 1. TriggerRouteStar then jumps to 10, and no route has the value 9.
        /// </summary>
        public static int TriggerRouteSmb = 0;
        public static int TriggerRoutePxiTrig0 = 1;
        public static int TriggerRoutePxiTrig1 = 2;
        public static int TriggerRoutePxiTrig2 = 3;
        public static int TriggerRoutePxiTrig3 = 4;
        public static int TriggerRoutePxiTrig4 = 5;
        public static int TriggerRoutePxiTrig5 = 6;
        public static int TriggerRoutePxiTrig6 = 7;
        public static int TriggerRoutePxiTrig7 = 8;
        public static int TriggerRouteStar = 10;
        public static int MeasurementTypeSParam = 0;
        public static int MeasurementTypeAbsoluteT = 1;
        public static int MeasurementTypeAbsoluteR = 2;
        public static int MeasurementTypeDcVoltage = 3;
        /// <summary>
        /// MeasurementFormat runs from 0 to 15 without gaps. The Smith formats take 8 to 12 and the
        /// polar formats 13 to 15. These values are unrelated to the MeasurementType values above,
        /// which also start at 0.
        /// </summary>
        public static int MeasurementFormatLogMag = 0;
        public static int MeasurementFormatSwr = 1;
        public static int MeasurementFormatPhase = 2;
        public static int MeasurementFormatExpandPhase = 3;
        public static int MeasurementFormatGroupDelay = 4;
        public static int MeasurementFormatLinMag = 5;
        public static int MeasurementFormatReal = 6;
        public static int MeasurementFormatImag = 7;
        public static int MeasurementFormatSmithLog = 8;
        public static int MeasurementFormatSmithLin = 9;
        public static int MeasurementFormatSmithRealImage = 10;
        public static int MeasurementFormatSmithComplex = 11;
        public static int MeasurementFormatSmithAdmittance = 12;
        public static int MeasurementFormatPolarLog = 13;
        public static int MeasurementFormatPolarLin = 14;
        public static int MeasurementFormatPolarRealImage = 15;
        /// <summary>
        /// These two groups have the same 0, 1, 2 pattern as MarkerSearchPeakPolarity and
        /// MarkerSearchTargetTransition declared later, but they are separate fields with no tie
        /// between them.
        /// </summary>
        public static int FunctionPeakPolarityPositive = 0;
        public static int FunctionPeakPolarityNegative = 1;
        public static int FunctionPeakPolarityBoth = 2;
        public static int FunctionTransitionTypePositive = 0;
        public static int FunctionTransitionTypeNegative = 1;
        public static int FunctionTransitionTypeBoth = 2;
        public static int FunctionPeakToPeak = 0;
        public static int FunctionStandardDeviation = 1;
        public static int FunctionMean = 2;
        public static int FunctionMaximum = 3;
        public static int FunctionMinimum = 4;
        public static int FunctionPeak = 5;
        public static int FunctionAllPeaks = 6;
        public static int FunctionAllTarget = 7;
        /// <summary>
        /// No single number means off across groups: DisplayTraceOff is 3, TraceDataMathOff is 4
        /// and TraceHoldOff is 0.
        /// </summary>
        public static int DisplayTraceData = 0;
        public static int DisplayTraceMemory = 1;
        public static int DisplayTraceDataAndMemory = 2;
        public static int DisplayTraceOff = 3;
        public static int TraceDataMathDiv = 0;
        public static int TraceDataMathMult = 1;
        public static int TraceDataMathSubt = 2;
        public static int TraceDataMathAdd = 3;
        public static int TraceDataMathOff = 4;
        public static int TraceHoldOff = 0;
        public static int TraceHoldMax = 1;
        public static int TraceHoldMin = 2;
        /// <summary>
        /// CalibrationType counts 0 to 11 and uses -1 for CalibrationTypeNotDefined. The Solt port
        /// variants are 5, 6 and 7 and the Trl variants 8, 9 and 10, so the port count in a name
        /// does not give the value.
        /// </summary>
        public static int CalibrationTypeResponseOpen = 0;
        public static int CalibrationTypeResponseShort = 1;
        public static int CalibrationTypeResponseThru = 2;
        public static int CalibrationType1portSol = 3;
        public static int CalibrationType1path2port = 4;
        public static int CalibrationType2portSolt = 5;
        public static int CalibrationType3portSolt = 6;
        public static int CalibrationType4portSolt = 7;
        public static int CalibrationType2portTrl = 8;
        public static int CalibrationType3portTrl = 9;
        public static int CalibrationType4portTrl = 10;
        public static int CalibrationTypeAdapterRemoval = 11;
        public static int CalibrationTypeNotDefined = -1;
        /// <summary>
        /// CalibrationAction values 0 to 10 are independent of CalibrationType. For example,
        /// CalibrationActionThru is 3 while CalibrationTypeResponseThru is 2.
        /// </summary>
        public static int CalibrationActionOpen = 0;
        public static int CalibrationActionShort = 1;
        public static int CalibrationActionLoad = 2;
        public static int CalibrationActionThru = 3;
        public static int CalibrationActionIsolation = 4;
        public static int CalibrationActionPowerCal = 5;
        public static int CalibrationActionTestReceiverCal = 6;
        public static int CalibrationActionReferenceReceiverCal = 7;
        public static int CalibrationActionTRLLine = 8;
        public static int CalibrationActionTRLThru = 9;
        public static int CalibrationActionTRLReflect = 10;
        /// <summary>
        /// The AdapterRemoval and ThruAddition media and unit groups mirror each other: coaxial and
        /// seconds are 0, waveguide and meters are 1 in both.
        /// </summary>
        public static int AdapterRemovalMediaCoaxial = 0;
        public static int AdapterRemovalMediaWaveguide = 1;
        public static int AdapterRemovalUnitSeconds = 0;
        public static int AdapterRemovalUnitMeters = 1;
        public static int ThruAdditionUnitSeconds = 0;
        public static int ThruAdditionUnitMeters = 1;
        public static int ThruAdditionMediaCoaxial = 0;
        public static int ThruAdditionMediaWaveguide = 1;
        /// <summary>
        /// CalkitStandard counts 0 to 6 and uses -1 for CalkitStandardNone, the same sentinel as
        /// CalibrationTypeNotDefined, so a value &lt; 0 test matches the none choice in either
        /// group.
        /// </summary>
        public static int CalkitStandardOpen = 0;
        public static int CalkitStandardShort = 1;
        public static int CalkitStandardLoad = 2;
        public static int CalkitStandardThruDelay = 3;
        public static int CalkitStandardUnknThru = 4;
        public static int CalkitStandardSlidingLoad = 5;
        public static int CalkitStandardDataBased = 6;
        public static int CalkitStandardNone = -1;
        public static int AutoPortExtensionCurrentSpan = 0;
        public static int AutoPortExtensionActiveMarker = 1;
        public static int AutoPortExtensionUserSpan = 2;
        public static int CalibrationTriggerSourceInternal = 0;
        public static int CalibrationTriggerSourceSystem = 1;
        /// <summary>
        /// The Autocal port choices do not follow the digit in the name. Autocal1port is 0,
        /// Autocal2port is 1 and AutocalOnePath2port is 2, so only Autocal3port = 3 and
        /// Autocal4port = 4 equal their port count.
        /// </summary>
        public static int Autocal1port = 0;
        public static int Autocal2port = 1;
        public static int AutocalOnePath2port = 2;
        public static int Autocal3port = 3;
        public static int Autocal4port = 4;
        public static int AutocalCharacterizationFactory = 0;
        public static int AutocalCharacterizationUser1 = 1;
        public static int AutocalCharacterizationUser2 = 2;
        public static int AutocalCharacterizationUser3 = 3;
        /// <summary>
        /// Orientation ports A to D map to 0 to 3 in letter order, the same numbers that
        /// ChannelStateRegisterA to D use further down.
        /// </summary>
        public static int AutocalOrientationPortA = 0;
        public static int AutocalOrientationPortB = 1;
        public static int AutocalOrientationPortC = 2;
        public static int AutocalOrientationPortD = 3;
        public static int CorrectionStateNone = 0;
        public static int CorrectionStateCorrection = 1;
        public static int CorrectionStateInterpolation = 2;
        public static int CorrectionStateExtrapolation = 3;
        /// <summary>
        /// MarkerSearchType skips 3: Peak is 2 and PeakLeft is 4, so the eight choices span 0 to 8
        /// and no search type has the value 3.
        /// </summary>
        public static int MarkerSearchTypeMaximum = 0;
        public static int MarkerSearchTypeMinimum = 1;
        public static int MarkerSearchTypePeak = 2;
        public static int MarkerSearchTypePeakLeft = 4;
        public static int MarkerSearchTypePeakRight = 5;
        public static int MarkerSearchTypeTarget = 6;
        public static int MarkerSearchTypeTargetLeft = 7;
        public static int MarkerSearchTypeTargetRight = 8;
        public static int MarkerSearchPeakPolarityPositive = 0;
        public static int MarkerSearchPeakPolarityNegative = 1;
        public static int MarkerSearchPeakPolarityBoth = 2;
        public static int MarkerSearchTargetTransitionPositive = 0;
        public static int MarkerSearchTargetTransitionNegative = 1;
        public static int MarkerSearchTargetTransitionBoth = 2;
        /// <summary>
        /// Bandwidth search type (bandpass 0, notch 1) and bandwidth reference (marker 0, maximum
        /// 1, minimum 2) are separate groups. The reference values for maximum and minimum do not
        /// match MarkerSearchTypeMaximum = 0 and MarkerSearchTypeMinimum = 1.
        /// </summary>
        public static int MarkerMathBandwidthSearchBandpass = 0;
        public static int MarkerMathBandwidthSearchNotch = 1;
        public static int MarkerMathBandwidthSearchRefMarker = 0;
        public static int MarkerMathBandwidthSearchRefMaximum = 1;
        public static int MarkerMathBandwidthSearchRefMinimum = 2;
        /// <summary>
        /// Here Off is 2, after the vertical and horizontal choices, unlike the groups that put Off
        /// at 0.
        /// </summary>
        public static int MarkerPropertiesAlignVertical = 0;
        public static int MarkerPropertiesAlignHorizontal = 1;
        public static int MarkerPropertiesAlignOff = 2;
        /// <summary>
        /// Time domain units are seconds 0, meters 1 and feet 2. The seconds and meters values
        /// match those of the AdapterRemovalUnit and ThruAdditionUnit groups.
        /// </summary>
        public static int TimeDomainUnitsSeconds = 0;
        public static int TimeDomainUnitsMeters = 1;
        public static int TimeDomainUnitsFeet = 2;
        public static int TimeDomainReflectionRoundTrip = 0;
        public static int TimeDomainReflectionOneWay = 1;
        /// <summary>
        /// Transform type, window shape and gating shape each restart at 0.
        /// TimeDomainWindowShapeMinimum is 2 but TimeDomainGatingShapeMinimum is 3, so the same
        /// shape name carries different numbers.
        /// </summary>
        public static int TimeDomainTransformTypeBandpass = 0;
        public static int TimeDomainTransformTypeLowpassStep = 1;
        public static int TimeDomainTransformTypeLowpassImpulse = 2;
        public static int TimeDomainWindowShapeMaximum = 0;
        public static int TimeDomainWindowShapeNormal = 1;
        public static int TimeDomainWindowShapeMinimum = 2;
        public static int TimeDomainWindowShapeArbitrary = 3;
        public static int TimeDomainGatingBandpass = 0;
        public static int TimeDomainGatingNotch = 1;
        public static int TimeDomainGatingShapeMaximum = 0;
        public static int TimeDomainGatingShapeWide = 1;
        public static int TimeDomainGatingShapeNormal = 2;
        public static int TimeDomainGatingShapeMinimum = 3;
        public static int ConversionFunctionZReflection = 0;
        public static int ConversionFunctionZTransmission = 1;
        public static int ConversionFunctionYReflection = 2;
        public static int ConversionFunctionYTransmission = 3;
        public static int ConversionFunctionSInverse = 4;
        public static int ConversionFunctionZTransShunt = 5;
        public static int ConversionFunctionYTransShunt = 6;
        public static int ConversionFunctionConjugation = 7;
        /// <summary>
        /// The limit line, ripple value and ripple limit groups all put Off at 0.
        /// </summary>
        public static int AnalysisLimitLineOff = 0;
        public static int AnalysisLimitLineMax = 1;
        public static int AnalysisLimitLineMin = 2;
        public static int AnalysisLimitLineSingle = 3;
        public static int AnalysisRippleValueOff = 0;
        public static int AnalysisRippleValueAbsolute = 1;
        public static int AnalysisRippleValueMargin = 2;
        public static int AnalysisRippleLimitOff = 0;
        public static int AnalysisRippleLimitOn = 1;
        /// <summary>
        /// SaveType counts 0 to 4. SaveTypeStateAndCalAndMem is declared after SaveTypeAll and
        /// numbered above it.
        /// </summary>
        public static int SaveTypeState = 0;
        public static int SaveTypeStateAndCal = 1;
        public static int SaveTypeStateAndTrace = 2;
        public static int SaveTypeAll = 3;
        public static int SaveTypeStateAndCalAndMem = 4;
        public static int ChannelStateRegisterA = 0;
        public static int ChannelStateRegisterB = 1;
        public static int ChannelStateRegisterC = 2;
        public static int ChannelStateRegisterD = 3;
        /// <summary>
        /// The Touchstone file choices S1p to S4p take 0 to 3, one less than the digit in the name:
        /// S2p is 1.
        /// </summary>
        public static int SaveTouchstoneFileS1p = 0;
        public static int SaveTouchstoneFileS2p = 1;
        public static int SaveTouchstoneFileS3p = 2;
        public static int SaveTouchstoneFileS4p = 3;
        public static int SaveTouchstoneFileFormatRealImage = 0;
        public static int SaveTouchstoneFileFormatMagnitudeAngle = 1;
        public static int SaveTouchstoneFileFormatDbAngle = 2;
        public static int SaveTouchstoneFileColumnSeparatorTab = 0;
        public static int SaveTouchstoneFileColumnSeparatorSpace = 1;
        public static int UploadTouchstoneFileToActiveTraceMemory = 0;
        public static int UploadTouchstoneFileToSParameters = 1;
        /// <summary>
        /// PrintColor here is an option value of 0, distinct from the setting code
        /// Attributes.AttrPrintColor = 1150802.
        /// </summary>
        public static int PrintColor = 0;
        public static int PrintGrayScale = 1;
        public static int PrintBlackAndWhite = 2;
        public static int ReferenceFrequencySourceInternal = 0;
        public static int ReferenceFrequencySourceExternal = 1;
        public static int ReferenceRouteRear = 0;
        public static int ReferenceRouteFront = 1;
        /// <summary>
        /// Power sensor types count 0 to 4 without gaps and end the class.
        /// </summary>
        public static int PowerSensorNrpz = 0;
        public static int PowerSensorNrpxt = 1;
        public static int PowerSensorNrvs = 2;
        public static int PowerSensorU848x = 3;
        public static int PowerSensorU200x = 4;
    }
}
