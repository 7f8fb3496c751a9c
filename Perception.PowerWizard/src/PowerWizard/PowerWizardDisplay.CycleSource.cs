using TimeView;

namespace Perception.PowerWizard;

internal partial class PowerWizardDisplay
{
    /// <summary>
    /// Lets the grid of every pane of the layout follow the signal cycles (the cycles of each
    /// pane's active trace), as the layout's own pane settings do (SetColors). The view shows the
    /// layout's pages as they are set here.
    /// </summary>
    internal static void SetDisplayCycleSource(DLayout layout, IDView view)
    {
        if (layout?.Pages == null)
        {
            return;
        }

        // Pages and panes are 1-based collections.
        for (int page = 1; page <= layout.Pages.Count; page++)
        {
            DPanes panes = layout.Pages[page]?.Panes;
            for (int pane = 1; pane <= (panes?.Count ?? 0); pane++)
            {
                DPaneProp paneProp = panes[pane]?.PaneProp;
                if (paneProp != null)
                {
                    paneProp.GridMode = GridModeType.CycleSync;
                }
            }
        }

    }
}
