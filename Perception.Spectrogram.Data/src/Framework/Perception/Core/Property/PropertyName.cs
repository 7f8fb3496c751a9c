/*
 * Declares string constants for property names used in change notifications. Each constant's value
 * is its own identifier through nameof, so code raising or matching PropertyChanged can share one
 * spelling instead of repeating literals.
 */
namespace Perception.Core.Property
{
    /// <summary>
    /// Names of the properties the spectrogram view models raise and listen for.
    /// </summary>
    public static class PropertyName
    {
        /// <summary>
        /// Because every value comes from nameof, renaming a constant changes its text too, and
        /// with it which notifications a listener comparing against it will match.
        /// </summary>
        public const string ActivePage = nameof(ActivePage);
        public const string AutoScale = nameof(AutoScale);
        public const string AvailableTraces = nameof(AvailableTraces);
        public const string Direction = nameof(Direction);
        public const string DisplayStyle = nameof(DisplayStyle);
        /// <summary>
        /// The value is the text "Endtime" with a lower-case t, since nameof yields the identifier
        /// exactly as written.
        /// </summary>
        public const string Endtime = nameof(Endtime);
        public const string EndtimeString = nameof(EndtimeString);
        public const string FrameCollection = nameof(FrameCollection);
        public const string IsFixedScalingVisibility = nameof(IsFixedScalingVisibility);
        public const string IsZoomed = nameof(IsZoomed);
        public const string MaxTime = nameof(MaxTime);
        public const string MinTime = nameof(MinTime);
        public const string ModeString = nameof(ModeString);
        /// <summary>
        /// The same text as the OneOfNFactor members of both the RPM and the time filtering
        /// properties interfaces.
        /// </summary>
        public const string OneOfNFactor = nameof(OneOfNFactor);
        public const string RPMPropertiesVisible = nameof(RPMPropertiesVisible);
        public const string RPMStep = nameof(RPMStep);
        public const string RPMStepString = nameof(RPMStepString);
        public const string ReferencePoolEntry = nameof(ReferencePoolEntry);
        public const string ReferenceSignalIdx = nameof(ReferenceSignalIdx);
        public const string ReferenceSignalString = nameof(ReferenceSignalString);
        /// <summary>
        /// Equals the name of the review trace view model's ReviewDataStartTime property, so it
        /// matches a notification raised with nameof of that property.
        /// </summary>
        public const string ReviewDataStartTime = nameof(ReviewDataStartTime);
        public const string ScalingMode = nameof(ScalingMode);
        public const string ScalingModeIdx = nameof(ScalingModeIdx);
        public const string SpectrogramColumn = nameof(SpectrogramColumn);
        public const string SpectrogramModeIdx = nameof(SpectrogramModeIdx);
        public const string SpectrogramRow = nameof(SpectrogramRow);
        public const string SpectrogramSetupMode = nameof(SpectrogramSetupMode);
        /// <summary>
        /// Matches the SpectrogramSetupMoreNotification member of the toolbar properties view model
        /// interface.
        /// </summary>
        public const string SpectrogramSetupMoreNotification = nameof(SpectrogramSetupMoreNotification);
        public const string StartAt = nameof(StartAt);
        public const string StartAtString = nameof(StartAtString);
        public const string StartTime = nameof(StartTime);
        public const string StartTimeString = nameof(StartTimeString);
        public const string Step = nameof(Step);
        public const string StopAt = nameof(StopAt);
        public const string StopAtString = nameof(StopAtString);
        public const string TimeOneOfN = nameof(TimeOneOfN);
        public const string TimeOneOfNString = nameof(TimeOneOfNString);
        public const string TimePropertiesVisible = nameof(TimePropertiesVisible);
        public const string XMax = nameof(XMax);
        public const string XMaxFixed = nameof(XMaxFixed);
        public const string XMin = nameof(XMin);
        public const string XMinFixed = nameof(XMinFixed);
    }
}
