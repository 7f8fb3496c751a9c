/*
 * Demo data source that regenerates its contour data on a 25 ms System.Timers timer, whose ticks
 * arrive on thread-pool threads. A seed climbs to maxSeed and then falls back to 1, and each tick
 * builds new data from DemoPlotData.CreateContour with that seed. The new data is then assigned,
 * along with level, vertical and horizontal axis settings and several property map values. A
 * scaling transform is added before the first data is created, so every data set passes through
 * it.
 */
#region Using Directives

using System;
using System.Timers;
using System.Windows.Media;


#endregion

namespace PRIROLOR.Platform.Presentation.Contour
{
  public class CompositePlotDataLive : CompositePlotData
  {
    #region private members

    private Timer timer;
    protected int seed = 0;
    protected static int maxSeed = 100;
    private bool backward;
    #endregion

    #region construction and destruction

    public CompositePlotDataLive()
    {
      // Added before CreateAndSet so that even the first Data assignment runs through the
      // transform.
      this.Transformation.Add(new ScalingTransformParameters(2f));

      this.seed = 0;

      // Started once the initial data has been set below.
      this.timer = new Timer(25);
      this.timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
      this.Header = "Data header";

      CreateAndSet();
      this.timer.Start();
    }

    /// <summary>
    /// The timer is disposed before the base clears Data, so no tick runs against cleared data
    /// after disposal.
    /// </summary>
    protected override void OnDispose()
    {
      this.timer.Dispose();
      base.OnDispose();
    }

    /// <summary>
    /// The seed bounces between 1 and maxSeed. With maxSeed 100, a forward step from 100 gives 101,
    /// which turns back to 99, so 100 is shown once. A backward step from 1 gives 0, which turns
    /// forward at 1, so 1 is shown twice in a row.
    /// </summary>
    private void timer_Elapsed(object sender, ElapsedEventArgs e)
    {
      if (this.backward)
        this.seed--;
      else
        this.seed++;

      if (this.seed > maxSeed)
      {
        this.backward = true;
        this.seed = maxSeed - 1;
      }
      if (this.seed < 1)
      {
        this.backward = false;
        this.seed = 1;
      }

      CreateAndSet();
    }

    /// <summary>
    /// Level limits and label are set before Data. The axis limits, labels and property map values
    /// are written after Data is assigned, so the transform pass in SetData runs before they are on
    /// pd. When no data is produced, only the vertical limits are reset, to IndexAxisLimits.Unity.
    /// </summary>
    private void CreateAndSet()
    {
      float minLevel = float.NaN;
      float maxTime = float.NaN;
      float maxFrequency = float.NaN;

      string horizontalAxisLabel = string.Empty;
      string levelAxisLabel = string.Empty;
      AxisLimits horizontalAxisLimitsOut = null;
      IPlotData pd =  DemoPlotData.CreateContour(this.seed, CompositePlotDataLive.maxSeed, 4.0f, out minLevel, out maxFrequency, out maxTime, out horizontalAxisLabel, out levelAxisLabel, ref horizontalAxisLimitsOut);

      this.LevelAxisLimits = new LogarithmicAxisLimits(minLevel, 4.0f);
      this.LevelAxisLabel = levelAxisLabel;

      this.Data = pd;
      if (pd != null)
      {
        this.VerticalAxisLimits = new LinearAxisLimits(0, maxFrequency, pd.VerticalLength);
        this.VerticalAxisLabel = "Index";
        this.HorizontalAxisLimits = new LinearAxisLimits(0, maxTime, pd.HorizontalLength);
        this.HorizontalAxisLabel = horizontalAxisLabel;

        pd.PropertyMap.SetValue(PropertyMap.DotColor, Colors.Red);
        pd.PropertyMap.SetValue(PropertyMap.Warning, "Warning");

        pd.PropertyMap.SetValue(PropertyMap.HorizontalDataAxis, new LinearDataAxis(0, maxTime, pd.HorizontalLength));
        pd.PropertyMap.SetValue(PropertyMap.VerticalDataAxis, new LinearDataAxis(0, maxFrequency, pd.VerticalLength));
      }
      else
      {
        this.VerticalAxisLimits = IndexAxisLimits.Unity;
      }
    }
    #endregion
  }
}
