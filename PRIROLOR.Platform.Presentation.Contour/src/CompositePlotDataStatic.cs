/*
 * Fixed demo data source built entirely in the constructor. Column i gets the values i+1, i+2 and
 * i+3, so values rise by one along either direction. Axis limits, labels and data-axis properties
 * are set up first; the level limits are autoscaled from the data itself.
 */
#region Using Directives



#endregion
namespace PRIROLOR.Platform.Presentation.Contour
{
    public class CompositePlotDataStatic : CompositePlotData
    {
        public CompositePlotDataStatic()
        {
            IPlotData plotData = new PlotData(15, 3);
            for (int i = 0; i < plotData.HorizontalLength; i++)
            {
                plotData.SetVerticalRange(i, new float[] { 1 + i, 2 + i, 3 + i }, false);
            }

            // LevelAxis
            LevelAxisLimits = new LinearAxisLimits(0.0f, 1.0f).AutoScale(plotData, AxisOrientation.Level); 
            LevelAxisLabel = "Unit";

            // Vertical Axis
            VerticalAxisLimits = new LinearAxisLimits(0.0f, 1.0f, plotData.VerticalLength);
            VerticalAxisLabel = "VIndex";

            // Horizontal Axis
            HorizontalAxisLimits = new LinearAxisLimits(0, 1.0f, plotData.HorizontalLength);
            HorizontalAxisLabel = "HIndex";

            // DataAxis
            plotData.PropertyMap.SetValue(PropertyMap.HorizontalDataAxis, new LinearDataAxis(0, 1, plotData.HorizontalLength));
            plotData.PropertyMap.SetValue(PropertyMap.VerticalDataAxis, new LinearDataAxis(0, 1, plotData.VerticalLength));

            // Assigned last, so SetData and its transforms see the axis settings and data-axis
            // properties already in place.
            Data = plotData;
        }
    }
}
