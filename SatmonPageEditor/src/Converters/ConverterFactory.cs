/*
 * Holds one shared instance of each value converter the editor's binding code asks for, created
 * lazily the first time it is requested. Each Get method checks its own static field for null,
 * constructs the converter if it is missing, stores it and returns that same object on every later
 * call, so all bindings that use a given converter share one instance. The class keeps only these
 * static fields and needs no setup before a getter is called. Because instances are shared, any
 * state a converter kept would be seen by every binding that uses it.
 */
namespace SatmonPageEditor.Converters
{
    /// <summary>
    /// Stores control all converters used for binding to user interface controls.
    /// </summary>
    class ConverterFactory {

        /// <summary>
        /// One cached instance per converter type; each field stays null until its matching Get
        /// method first runs and is never reset afterwards.
        /// </summary>
        private static BoolToSelectedIndexConverter mBoolToSelectedIndexConverter;
        private static ColorStringToColorButtonConverter mColorStringToColorButtonConverter;
        private static ComparisonOperatorToSelectedIndexConverter mComparisonOperatorToSelectedIndexConverter;
        private static DisplayFormatToSelectedIndexConverter mDisplayFormatToSelectedIndexConverter;
        private static IntToDashStringConverter mIntToDashStringConverter;
        private static ParamNameToMyStringConverter mParamNameToMyStringConverter;
        private static StringToBrushConverter mStringToBrushConverter;
        private static StringToMyStringConverter mStringToMyStringConverter;
        private static PointSymbolsToSelectedIndexConverter mPointSymbolsToSelectedIndexConverter;
        private static InterpolationModeToSelectedIndexConverter mInterpolationModeToSelectedIndexConverter;
        private static ScaleModeToSelectedIndexConverter mScaleModeToSelectedIndexConverter;
        private static AutoScalerModeToSelectedIndexConverter mAutoScalerModeToSelectedIndexConverter;
        private static TimeSpanToStringConverter mTimeSpanToStringConverter;
        private static ExpectedMinValueToStringConverter mExpectedMinValueToStringConverter;
        private static ExpectedMaxValueToStringConverter mExpectedMaxValueToStringConverter;
        private static ParamNameToStringConverter mParamNameToStringConverter;
        private static AlignmentToSelectedIndexConverter mAlignmentToSelectedIndexConverter;
        private static DefaultValueToSelectedIndexConverter mDefaultValueToSelectedIndexConverter;
        private static PlotLineTypeToSelectedIndexConverter mPlotLineTypeToSelectedIndexConverter;
        private static IntToWhitespaceConverter mIntToWhitespaceConverter;


        #region GetConverters
        /// <summary>
        /// Lazily creates the bool converter on the first call and returns the cached instance from
        /// then on.
        /// </summary>
        public static BoolToSelectedIndexConverter GetBoolToSelectedIndexConverter() {
            // The null test is what makes creation happen only once; removing it would hand each
            // caller a new instance.
            if (mBoolToSelectedIndexConverter == null)
                mBoolToSelectedIndexConverter = new BoolToSelectedIndexConverter();
            // Every caller after the first receives this same reference.
            return mBoolToSelectedIndexConverter;
            }


        public static ColorStringToColorButtonConverter GetColorStringToColorButtonConverter() {
            if (mColorStringToColorButtonConverter == null)
                mColorStringToColorButtonConverter = new ColorStringToColorButtonConverter();
            return mColorStringToColorButtonConverter;
        }

        /// <summary>
        /// The comparison converter maps the enum to indices 0 to 7, or -1 for an unlisted value,
        /// and its ConvertBack throws, so it only suits one-way bindings.
        /// </summary>
        public static ComparisonOperatorToSelectedIndexConverter GetComparisonOperatorToSelectedIndexConverter() {
            if (mComparisonOperatorToSelectedIndexConverter == null)
                mComparisonOperatorToSelectedIndexConverter = new ComparisonOperatorToSelectedIndexConverter();
            return mComparisonOperatorToSelectedIndexConverter;

        }

        public static DisplayFormatToSelectedIndexConverter GetDisplayFormatToSelectedIndexConverter() {
            if (mDisplayFormatToSelectedIndexConverter == null)
                mDisplayFormatToSelectedIndexConverter = new DisplayFormatToSelectedIndexConverter();
            return mDisplayFormatToSelectedIndexConverter;

        }

        public static IntToDashStringConverter GetIntToDashStringConverter() {
            if (mIntToDashStringConverter == null)
                mIntToDashStringConverter = new IntToDashStringConverter();
            return mIntToDashStringConverter;

        }

        /// <summary>
        /// Follows the same create-once, return-cached pattern as the other getters.
        /// </summary>
        public static ParamNameToMyStringConverter GetParamNameToMyStringConverter() {
            if (mParamNameToMyStringConverter == null)
                mParamNameToMyStringConverter = new ParamNameToMyStringConverter();
            return mParamNameToMyStringConverter;

        }
        public static StringToBrushConverter GetStringToBrushConverter() {
            if (mStringToBrushConverter == null)
                mStringToBrushConverter = new StringToBrushConverter();
            return mStringToBrushConverter;
        }
        public static StringToMyStringConverter GetStringToMyStringConverter() {
            if (mStringToMyStringConverter == null)
                mStringToMyStringConverter = new StringToMyStringConverter();
            return mStringToMyStringConverter;

        }
        /// <summary>
        /// The blank line inside this and the following getters does not change the pattern: the
        /// creation is still the single statement guarded by the if.
        /// </summary>
        public static PointSymbolsToSelectedIndexConverter GetPointSymbolsToSelectedIndexConverter() {
            if (mPointSymbolsToSelectedIndexConverter == null)
                mPointSymbolsToSelectedIndexConverter = new PointSymbolsToSelectedIndexConverter();

            return mPointSymbolsToSelectedIndexConverter;
        }

        public static InterpolationModeToSelectedIndexConverter GetInterpolationModeToSelectedIndexConverter() {
            if (mInterpolationModeToSelectedIndexConverter == null)
                mInterpolationModeToSelectedIndexConverter = new InterpolationModeToSelectedIndexConverter();

            return mInterpolationModeToSelectedIndexConverter;
        }

        /// <summary>
        /// The scale mode converter works in both directions, so a selector bound through it can
        /// write the chosen index back as a ScaleMode.
        /// </summary>
        public static ScaleModeToSelectedIndexConverter GetScaleModeToSelectedIndexConverter() {
            if (mScaleModeToSelectedIndexConverter == null)
                mScaleModeToSelectedIndexConverter = new ScaleModeToSelectedIndexConverter();

            return mScaleModeToSelectedIndexConverter;
        }

        public static AutoScalerModeToSelectedIndexConverter GetAutoScalerModeToSelectedIndexConverter() {
            if (mAutoScalerModeToSelectedIndexConverter == null)
                mAutoScalerModeToSelectedIndexConverter = new AutoScalerModeToSelectedIndexConverter();

            return mAutoScalerModeToSelectedIndexConverter;
        }

        /// <summary>
        /// The same instance is returned to every binding that asks for it.
        /// </summary>
        public static TimeSpanToStringConverter GetTimeSpanToStringConverter() {
            if (mTimeSpanToStringConverter == null)
                mTimeSpanToStringConverter = new TimeSpanToStringConverter();

            return mTimeSpanToStringConverter;
        }

        public static ExpectedMinValueToStringConverter GetExpectedMinValueToStringConverter() {
            if (mExpectedMinValueToStringConverter == null)
                mExpectedMinValueToStringConverter = new ExpectedMinValueToStringConverter();

            return mExpectedMinValueToStringConverter;
        }

        public static ExpectedMaxValueToStringConverter GetExpectedMaxValueToStringConverter() {
            if (mExpectedMaxValueToStringConverter == null)
                mExpectedMaxValueToStringConverter = new ExpectedMaxValueToStringConverter();

            return mExpectedMaxValueToStringConverter;
        }

        public static ParamNameToStringConverter GetParamNameToStringConverter() {
            if (mParamNameToStringConverter == null)
                mParamNameToStringConverter = new ParamNameToStringConverter();

            return mParamNameToStringConverter;
        }

        public static AlignmentToSelectedIndexConverter GetAlignmentToSelectedIndexConverter() {
            if (mAlignmentToSelectedIndexConverter == null)
                mAlignmentToSelectedIndexConverter = new AlignmentToSelectedIndexConverter();

            return mAlignmentToSelectedIndexConverter;
        }

        public static DefaultValueToSelectedIndexConverter GetDefaultValueToSelectedIndexConverter() {
            if (mDefaultValueToSelectedIndexConverter == null)
                mDefaultValueToSelectedIndexConverter = new DefaultValueToSelectedIndexConverter();

            return mDefaultValueToSelectedIndexConverter;
        }

        public static PlotLineTypeToSelectedIndexConverter GetPlotLineTypeToSelectedIndexConverter() {
            if (mPlotLineTypeToSelectedIndexConverter == null)
                mPlotLineTypeToSelectedIndexConverter = new PlotLineTypeToSelectedIndexConverter();

            return mPlotLineTypeToSelectedIndexConverter;
        }

        /// <summary>
        /// Last cached converter; any new converter added here needs both a static field and a
        /// getter written in this same form.
        /// </summary>
        public static IntToWhitespaceConverter GetIntToWhitespaceConverter() {
            if (mIntToWhitespaceConverter == null)
                mIntToWhitespaceConverter = new IntToWhitespaceConverter();

            return mIntToWhitespaceConverter;
        }
        #endregion
    }
}
