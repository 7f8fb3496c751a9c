/*
 * Holds one shared instance of each converter type, exposed through static read-only properties.
 * Each property creates its instance on first read and stores it in the matching static field, so
 * every later read returns that same object. This holds whether the read comes from code or from a
 * static markup reference. No instance exists until its property is read, and none is ever
 * replaced or cleared. Because one object serves every binding that uses it, any state a converter
 * kept would be seen by all of those bindings.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    public static class Converters
    {
        #region backing fields

        /// <summary>
        /// Each field starts null and is written only by its own property below, once, on the first
        /// read.
        /// </summary>
        static DebugConverter debugConverter;
        static DoubleLargerThanConverter doubleLargerThanConverter;
        static IntegerLargerThanConverter integerLargerThanConverter;
        static AxisLimitsToDecadesConverter axisLimitsToDecadesConverter;
        static AxisTextRotationConverter axisTextRotationConverter;
        static MinusOneConverter minusOneConverter;
        static MultiplicationConverter multiplicationConverter;
        static BooleanArrayToVisibilityConverter booleanArrayToVisibilityConverter;
        static BooleanArrayConverter booleanArrayConverter;
        static BooleanInvertConverter booleanInvertConverter;
        static BooleanToVisibilityConverter booleanToVisibilityConverter;
        static BooleanToThicknessConverter booleanToThicknessConverter;
        static NullableToVisibilityConverter nullableToVisibilityConverter;
        static AnyToVisibilityConverter anyToVisibilityConverter;
        static AnyToBooleanConverter anyToBooleanConverter;
        static AnyGraphDataConverter anyGraphDataConverter;
        static HeaderToSingleLegendConverter headerToSingleLegendConverter;
        static IsFocusedToOpasityConverter isFocusedToOpasityConverter;
        static BooleanToBoldConverter booleanToBoldConverter;
        static SingleTraceSelectionConverter singleTraceSelectionConverter;
        static ListToTransformConverter listToTransformConverter;
        static CountLargerThanConverter2 countLargerThanConverter;
        static ColorToSolidColorBrushConverter colorToSolidColorBrushConverter;
        static FormatDoubleConverter formatDoubleConverter;
        static CollapseIfLessThanConverter collapseIfLessThanConverter;
        static ValueEqualsParameterConverter valueEqualsParameterConverter;
        static StringLengthToVisibilityConverter stringLengthToVisibilityConverter;
        static ColorToVisibilityConverter colorToVisibilityConverter;
        static UriStringToImageConverter uriStringToImageConverter;
        static PicnicLevelConverter picnicLevelConverter;
        static PicnicLevelOpasityConverter picnicLevelOpasityConverter;
        static PicnicLevelGridConverter picnicLevelGridConverter;
        #endregion

        #region properties
        /// <summary>
        /// Every property follows this pattern: test the field, construct with the parameterless
        /// constructor when it is null, then return the field.
        /// </summary>
        public static DebugConverter DebugConverter
        {
            get
            {
                // The null test runs on every read, but construction happens only when nothing has
                // been stored yet.
                if (debugConverter == null)
                    debugConverter = new DebugConverter();
                // After the first read this returns the stored object without building a new one.
                return debugConverter;
            }
        }
        /// <summary>
        /// With no setter, bindings and code can only read the shared instance; they cannot swap in
        /// another one.
        /// </summary>
        public static DoubleLargerThanConverter DoubleLargerThanConverter
        {
            get
            {
                if (doubleLargerThanConverter == null)
                    doubleLargerThanConverter = new DoubleLargerThanConverter();
                return doubleLargerThanConverter;
            }
        }
        public static IntegerLargerThanConverter IntegerLargerThanConverter
        {
            get
            {
                if (integerLargerThanConverter == null)
                    integerLargerThanConverter = new IntegerLargerThanConverter();
                return integerLargerThanConverter;
            }
        }
        public static AxisLimitsToDecadesConverter AxisLimitsToDecadesConverter
        {
            get
            {
                if (axisLimitsToDecadesConverter == null)
                    axisLimitsToDecadesConverter = new AxisLimitsToDecadesConverter();
                return axisLimitsToDecadesConverter;
            }
        }

        public static AxisTextRotationConverter AxisTextRotationConverter
        {
            get
            {
                if (axisTextRotationConverter == null)
                    axisTextRotationConverter = new AxisTextRotationConverter();
                return axisTextRotationConverter;
            }
        }

        public static MinusOneConverter MinusOneConverter
        {
            get
            {
                if (minusOneConverter == null)
                    minusOneConverter = new MinusOneConverter();
                return minusOneConverter;
            }
        }
        
        /// <summary>
        /// MultiplicationConverter has no instance fields and takes its factor from each call's
        /// parameter. One shared object can therefore serve bindings that multiply by different
        /// factors.
        /// </summary>
        public static MultiplicationConverter MultiplicationConverter
        {
            get
            {
                if (multiplicationConverter == null)
                    multiplicationConverter = new MultiplicationConverter();
                return multiplicationConverter;
            }
        }
        /// <summary>
        /// The expected flags and the OR mode come from each call's parameter, not from fields.
        /// Bindings with different parameters can share this one instance.
        /// </summary>
        public static BooleanArrayToVisibilityConverter BooleanArrayToVisibilityConverter
        {
            get
            {
                if (booleanArrayToVisibilityConverter == null)
                    booleanArrayToVisibilityConverter = new BooleanArrayToVisibilityConverter();
                return booleanArrayToVisibilityConverter;
            }
        }
        public static BooleanArrayConverter BooleanArrayConverter
        {
            get
            {
                if (booleanArrayConverter == null)
                    booleanArrayConverter = new BooleanArrayConverter();
                return booleanArrayConverter;
            }
        }
        /// <summary>
        /// BooleanInvertConverter keeps no state, so the same object negates values in both
        /// directions for every binding.
        /// </summary>
        public static BooleanInvertConverter BooleanInvertConverter
        {
            get
            {
                if (booleanInvertConverter == null)
                    booleanInvertConverter = new BooleanInvertConverter();
                return booleanInvertConverter;
            }
        }
        public static BooleanToVisibilityConverter BooleanToVisibilityConverter
        {
            get
            {
                if (booleanToVisibilityConverter == null)
                    booleanToVisibilityConverter = new BooleanToVisibilityConverter();
                return booleanToVisibilityConverter;
            }
        }
        public static BooleanToThicknessConverter BooleanToThicknessConverter
        {
            get
            {
                if (booleanToThicknessConverter == null)
                    booleanToThicknessConverter = new BooleanToThicknessConverter();
                return booleanToThicknessConverter;
            }
        }
        public static NullableToVisibilityConverter NullableToVisibilityConverter
        {
            get
            {
                if (nullableToVisibilityConverter == null)
                    nullableToVisibilityConverter = new NullableToVisibilityConverter();
                return nullableToVisibilityConverter;
            }
        }
        public static AnyToVisibilityConverter AnyToVisibilityConverter
        {
            get
            {
                if (anyToVisibilityConverter == null)
                    anyToVisibilityConverter = new AnyToVisibilityConverter();
                return anyToVisibilityConverter;
            }
        }
        public static AnyToBooleanConverter AnyToBooleanConverter
        {
            get
            {
                if (anyToBooleanConverter == null)
                    anyToBooleanConverter = new AnyToBooleanConverter();
                return anyToBooleanConverter;
            }
        }

        public static AnyGraphDataConverter AnyGraphDataConverter
        {
            get
            {
                if (anyGraphDataConverter == null)
                    anyGraphDataConverter = new AnyGraphDataConverter();
                return anyGraphDataConverter;
            }
        }

        /// <summary>
        /// Each call of this shared converter builds a new LegendItemCollection. Bindings share the
        /// converter but never the collection it returns.
        /// </summary>
        public static HeaderToSingleLegendConverter HeaderToSingleLegendConverter
        {
            get
            {
                if (headerToSingleLegendConverter == null)
                    headerToSingleLegendConverter = new HeaderToSingleLegendConverter();
                return headerToSingleLegendConverter;
            }
        }

        public static IsFocusedToOpasityConverter IsFocusedToOpasityConverter
        {
            get
            {
                if (isFocusedToOpasityConverter == null)
                    isFocusedToOpasityConverter = new IsFocusedToOpasityConverter();
                return isFocusedToOpasityConverter;
            }
        }

        public static BooleanToBoldConverter BooleanToBoldConverter
        {
            get
            {
                if (booleanToBoldConverter == null)
                    booleanToBoldConverter = new BooleanToBoldConverter();
                return booleanToBoldConverter;
            }
        }

        public static SingleTraceSelectionConverter SingleTraceSelectionConverter
        {
            get
            {
                if (singleTraceSelectionConverter == null)
                    singleTraceSelectionConverter = new SingleTraceSelectionConverter();
                return singleTraceSelectionConverter;
            }
        }

        /// <summary>
        /// Each call returns a new ScaleTransform, so bindings that share this converter still get
        /// separate transform objects.
        /// </summary>
        public static ListToTransformConverter ListToTransformConverter
        {
            get
            {
                if (listToTransformConverter == null)
                    listToTransformConverter = new ListToTransformConverter();
                return listToTransformConverter;
            }
        }

        /// <summary>
        /// The property and its field drop the trailing 2 of the type they hold,
        /// CountLargerThanConverter2.
        /// </summary>
        public static CountLargerThanConverter2 CountLargerThanConverter
        {
            get
            {
                // Construction uses the type with the 2, not the property's name.
                if (countLargerThanConverter == null)
                    countLargerThanConverter = new CountLargerThanConverter2();
                return countLargerThanConverter;
            }
        }

        public static ColorToSolidColorBrushConverter ColorToSolidColorBrushConverter
        {
            get
            {
                if (colorToSolidColorBrushConverter == null)
                    colorToSolidColorBrushConverter = new ColorToSolidColorBrushConverter();
                return colorToSolidColorBrushConverter;
            }
        }

        /// <summary>
        /// The "notrim" option arrives in each call's parameter. One shared FormatDoubleConverter
        /// therefore produces both trimmed and untrimmed text.
        /// </summary>
        public static FormatDoubleConverter FormatDoubleConverter
        {
            get
            {
                if (formatDoubleConverter == null)
                    formatDoubleConverter = new FormatDoubleConverter();
                return formatDoubleConverter;
            }
        }

        public static CollapseIfLessThanConverter CollapseIfLessThanConverter
        {
            get
            {
                if (collapseIfLessThanConverter == null)
                    collapseIfLessThanConverter = new CollapseIfLessThanConverter();
                return collapseIfLessThanConverter;
            }
        }

        public static ValueEqualsParameterConverter ValueEqualsParameterConverter
        {
            get
            {
                if (valueEqualsParameterConverter == null)
                    valueEqualsParameterConverter = new ValueEqualsParameterConverter();
                return valueEqualsParameterConverter;
            }
        }

        public static StringLengthToVisibilityConverter StringLengthToVisibilityConverter
        {
            get
            {
                if (stringLengthToVisibilityConverter == null)
                    stringLengthToVisibilityConverter = new StringLengthToVisibilityConverter();
                return stringLengthToVisibilityConverter;
            }
        }

        public static ColorToVisibilityConverter ColorToVisibilityConverter
        {
            get
            {
                if (colorToVisibilityConverter == null)
                    colorToVisibilityConverter = new ColorToVisibilityConverter();
                return colorToVisibilityConverter;
            }
        }

        public static UriStringToImageConverter UriStringToImageConverter
        {
            get
            {
                if (uriStringToImageConverter == null)
                    uriStringToImageConverter = new UriStringToImageConverter();
                return uriStringToImageConverter;
            }
        }
        /// <summary>
        /// Like the properties above, this getter creates its converter only on first read. Until
        /// then, the field stays null.
        /// </summary>
        public static PicnicLevelConverter PicnicLevelConverter
        {
            get
            {
                if (picnicLevelConverter == null)
                    picnicLevelConverter = new PicnicLevelConverter();
                return picnicLevelConverter;
            }
        }

        public static PicnicLevelOpasityConverter PicnicLevelOpasityConverter 
        {
            get
            {
                if (picnicLevelOpasityConverter == null)
                    picnicLevelOpasityConverter = new PicnicLevelOpasityConverter();
                return picnicLevelOpasityConverter;
            }
        }

        public static PicnicLevelGridConverter PicnicLevelGridConverter
        {
            get
            {
                if (picnicLevelGridConverter == null)
                    picnicLevelGridConverter = new PicnicLevelGridConverter();
                // This is the last property; every read after the first returns the instance
                // created then.
                return picnicLevelGridConverter;
            }
        }

        #endregion
    }
}
