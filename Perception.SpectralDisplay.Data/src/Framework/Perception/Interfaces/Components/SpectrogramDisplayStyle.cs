/*
 * Layouts a spectrogram display can take; members are numbered from 0 upward in order, so
 * inserting or reordering one renumbers the rest.
 */
namespace Perception.Interfaces.Components
{
    public enum SpectrogramDisplayStyle
    {
        Single,
        Both,
        Narrow,
        FrequencySpectrum,
        TimeOnly,
        TDMovieOnly,
        TimeAndTDMovie,
        HorizontalSplit,
        HorizontalLeft,
        HorizontalRight,
        VerticalSplit,
        VerticalStack,
        VerticalUp,
        VerticalDown,
        LiveTopReviewBottom,
        LiveBottomReviewTop,
        LiveLeftReviewRight,
        LiveRightReviewLeft
    }
}
