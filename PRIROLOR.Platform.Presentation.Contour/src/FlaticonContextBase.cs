namespace PRIROLOR.Platform.Presentation.Contour
{
	/// <summary>
	/// https://en.wikipedia.org/wiki/Statistical_dispersion
	/// </summary>
	public enum AxisBound
	{
		/// <summary>
		/// Middle is the centre: Lower 2 and Upper 10 give 6.
		/// </summary>
		Upper,	// Max
		Lower,	// Min
		Middle,	// ½(Lower + Upper)
		Undefined
	}

    /// <summary>
    /// Records what produced a limits object. Copies keep it or take the given origin.
    /// </summary>
    public enum AxisLimitOrigin
    {
        Initial,
        Autoscale,
        Scroll,
        Hold,
        Fixed
    }

    // Event args
    public delegate void AxisLimitsChangedEventHandler(object sender, AxisLimitsChangedEventArgs e);

    public delegate void AxisLimitsEditEventHandler(object sender, AxisLimitsEditEventArgs e);

    public enum AxisOrientation
    {
        Level,
        Vertical,
        Horizontal
    }

    public enum AxisScaleBehavior
    {
        AutoScaleMaxHold,
        NoScaling
    }

    /// <summary>
    /// Default is an alias with the same value as AxisLimits.
    /// </summary>
    public enum AxisScroll
    {
        Disabled,				// No scroll-axis interaction is allowed.
        None = Disabled,
        AxisLimits,     // Only parameter axis can scroll. User is not allowed to execute a scroll that affects the depth axis.
        Union,          // Scroll ranges in both directions overlaps
        ZoomPan,        // User defined ranges overlaps
        All = Union,
        Default = AxisLimits
    }

    public delegate void AxisThumbRangeChangedEventHandler(object sender, AxisThumbRangeChangedEventArgs e);

    public delegate void AxisThumbVisibilityChangedEventHandler(object sender, AxisThumbVisibilityChangedEventArgs e);

    /// <summary>
    /// RelativeTimeAxisLimits reports Linear, not Time.
    /// </summary>
    public enum AxisType
    {
        Unknown,
        Index,
        Octave,
        Linear,
        Logarithmic,
        Table,
        Bipolar,
        Decibel,
        Time
    }

    public enum ClipMode
    {
        FullColorScale,
        ClipColorScale,
        ClipWhite
    }

    public delegate void CloseRequestHandler(object sender, bool closedByCancel);

    /// <summary>
    /// Default equals Magnitude, the zero value.
    /// </summary>
    public enum ComplexMode
    {
        Magnitude,
        Phase,
        Real,
        Imaginary,
        MagnitudePhase,
        MagnitudeReal,
        MagnitudeImaginary,
        RealImaginary,
        Default = Magnitude
    }

    /// <summary>
    /// First and Last bound the Maximized..Restored range for iteration, so a value added after
    /// Restored must also move Last.
    /// </summary>
    public enum CompositeGraphLayout
    {
        Maximized,
        MaximizedHorizontal,
        MaximizedVertical,
        Restored,
        First = Maximized,
        Last = Restored
    }

    public enum CompositeLayout
    {
        Normal,
        ThinVertical,
        ThinHorizontal,
        Tiny
    }

    public enum CursorAlignment_notUsed_TOBEremoved
    {
        Floating,
        Vertical,
        Horizontal,
        Default = Floating
    }


    // Addresses information in mouse down header.
    // Justs sets information in the subcomponents GraphContractData member variable.
    // Based upon the information set in GraphContractData, each subcomponent can make its
    // own determination about whether it wants to operate on the data by returning ContractResult.
    // This is set up so that each if fact could operate on the mouse header data, ie multiple subcomponents
    // response mouse down header message.
    public enum CursorHit
    {
        /// <summary>
        /// Zero is None, so an uninitialised CursorHit means no hit.
        /// </summary>
        None = 0,
        Left,
        Right,
        Body
    }

    public enum CursorMoveDirection
    {
        Left,
        Right,
        Up,
        Down,
        Backward = Left,
        Forward = Right
    }

    public enum DataAlignment
    {
        SingleValue,
        MinMaxPair,
        Complex,
        RealXRealY,
        Simple = SingleValue
    }

    public delegate void DispatcherOperationAbortedEventHandler(object sender, DispatcherOperationAbortedEventArgs e);


    /// <summary>
    /// Count equals Reserved, which is 6, the number of layers before it, and can serve as an array
    /// size. New layers must go before Reserved.
    /// </summary>
    public enum GraphImageLayer
    {
        Graph,
        Grid,
        OverlayMask,
        Grippers,
        Overlays,
        Cursors,
        Reserved,
        Count = Reserved
    }

    public enum GraphMetaDataAttribute
    {
        GraphMetaDataEnumDomain,
        GraphMetaDataStringUnitX,
        GraphMetaDataStringUnitY,
        GraphMetaDataStringUnitHorizontal3D,
        GraphMetaDataStringUnitVertical3D,
        GraphMetaDataEnumFunctionType,
        GraphMetaDataEnumSpectralScaling,
        GraphMetaDataDoubleOrderValueForRPMAxis,
        GraphMetaDataDoubleRPMValueForOrderAxis,
        GraphMetaDataBoolIsPower,
        GraphMetaDataBoolRatio,
        GraphMetaDataDoubleAveragingTime,
        GraphMetaDataDoubleNoiseBandwidth,
        GraphMetaDataDouble_dBReference,
        GraphMetaDataEnum_AcousticalWeighting,
        GraphMetaDataUnitXObject,
        GraphMetaDataUnitYObject,
        GraphMetaDataUnitHorizontal3DObject,
        GraphMetaDataUnitVertical3DObject,
        GraphMetaDataUnitYLinearObject,
        GraphMetaDataLimitsVertical3D,
        GraphMetaDataLimitsHorizontal3D,
        GraphMetaDataBoolIsTransposed3D,
        GraphMetaDataLimitsLevelValues3D,
        GraphMetaDataStringPostFix
    }

    public enum GraphMetaDataEnumDomain
    {
        FrequencyDomain,
        TimeDomain,
        OrderDomain,
        AngleDomain,
        Undefined
    }

    public enum GraphMetaDataEnumFunctionType
    {
        Time,
        Spectrum,
        Autospectrum,
        Crossspectrum,
        FrequencyResponseFunction,
        Coherence,
        Undefined
    }

    public enum GraphMetaDataEnumSpectralScaling
    {
        None,
        RMS,
        PWR,
        PSD,
        ESD,
        RSD,
        Peak,
        PkPk,
        Undefined
    }

    public enum GraphRenderStyle
    {
        Curve,
        FillCurve,
        Line,
        Step,
        Bar,
        LineCurve,
        InvertedBar,
        StepBeamOverRibbon,
        StepBracketOverRibbon,
        Default = Curve
    }

    public enum GripperAlignment
    {
        Floating,
        Free = Floating,
        FixedVertical,
        FixedHorizontal,
        Fixed,
        Default = Floating
    }

    /// <summary>
    /// Explicit values 0 to 4, with Default equal to Body at 0.
    /// </summary>
    public enum GripperHitArea
    {
        Body = 0,
        ExtendHorizontal = 1,
        ExtendVertical = 2,
        ExtendHorizontalBuddie = 3,
        ExtendVerticalBuddie = 4,
        Default = Body
    }
}
