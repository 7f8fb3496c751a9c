using System.Collections.Generic;

namespace Perception.Interfaces
{
    /// <summary>A display component of the workbench, known by its user name.</summary>
    public interface IDisplay
    {
        string UserName { get; }

        bool CursorWindowShowing { get; set; }

        bool StatisticsWindowShowing { get; set; }

        /// <summary>The length of live data shown, in seconds.</summary>
        double TimeLive { set; }

        /// <summary>Shows the recordings (files) in the display, with their own layout or this one's.</summary>
        bool LoadRecordings(List<string> FileNames, string ReferenceName, bool UseRecordingLayout, ref bool ShowDisplaySetupWarning);
    }
}
