/*
 * Holds the data behind one contour plot: the raw plot data, a transformed version produced by
 * running the enabled transforms in order, and horizontal, vertical and level axes with labels and
 * limits. Assigning Data runs the transform chain into TransformedData. That raises
 * TransformedDataChanged, then DataChanged if updates are enabled, and then any postfix unit on
 * the result is applied to the level limits. Transposing replaces Data with Data.Copy(true) and
 * swaps the horizontal and vertical axis settings, and the time and frequency properties pick an
 * axis from IsTransposed. Level limit changes are mirrored into the shared ResentAxisLimits cache,
 * but only when a subclass's GetCacheLastUsedAxis supplies a group.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;



#endregion

namespace PRIROLOR.Platform.Presentation.Contour
{
  public class CompositePlotData : CompositeData
  {
    /// <summary>
    /// DataChanged is raised from SetData, and only while IsUpdateEnabled. TransformedDataChanged
    /// is raised by the TransformedData setter whenever the stored transformed reference changes,
    /// so within one SetData it fires before DataChanged.
    /// </summary>
    public delegate void DataChangedEventHandler(object sender, PlotDataChangedEventArgs e);
    public event DataChangedEventHandler DataChanged;
    public event DataChangedEventHandler TransformedDataChanged;

    public delegate void DataSkippedEventHandler(object sender);
    /// <summary>
    /// Raised only through NotifyDataSkipped, which this class never calls itself; subclasses
    /// decide when data counts as skipped.
    /// </summary>
    public event DataSkippedEventHandler DataSkipped;

    /// <summary>
    /// Incremented by the parameterless constructor and decremented in OnDispose; the copy
    /// constructor does not touch it.
    /// </summary>
    private static long instanceCount = 0;

    #region public members

    public static long InstanceCount { get { return instanceCount; } }

    private string header = string.Empty;
    public string Header
    {
      get { return header; }
      set
      {
        if (header == value)
          return;
        header = value;
        NotifyPropertyChanged("Header");
      }
    }

    /// <summary>
    /// The AxisData objects are never replaced after construction; the property setters change
    /// their Label and Limits in place, and the copy constructor gives each copy its own clones.
    /// </summary>
    private readonly AxisData horizontalAxisData = AxisData.Empty();
    private readonly AxisData verticalAxisData = AxisData.Empty();
    private readonly AxisData levelAxisData = AxisData.Empty();

    /// <summary>
    /// Stored as given; the copy constructor copies these into new lists that hold the same element
    /// references.
    /// </summary>
    private IList _renderedFrames;
    public IList RenderedFrames
    {
        get { return _renderedFrames; }
        set { _renderedFrames = value; }
    }
    
    private IList _allFrames;
    public IList AllFrames
    {
        get { return _allFrames; }
        set { _allFrames = value; }
    }

    private double _zoomFrameAxisStart;
    public double ZoomFrameAxisStart
    {
      get { return _zoomFrameAxisStart; }
      set { _zoomFrameAxisStart = value; }
    }


    /// <summary>
    /// Only the level axis is watched, because its setters raise no notification of their own and
    /// this handler supplies it.
    /// </summary>
    public CompositePlotData()
    {
      instanceCount++;
      levelAxisData.PropertyChanged += OnLevelAxisDataPropertyChanged;
    }

    /// <summary>
    /// For "Limits", user-set limits are registered in the recent-limits cache under the level
    /// label and the current Data, and autoscaled limits are unregistered. Any other origin leaves
    /// the cache as it is. "LevelAxisLimits" is raised in every case, even when the limits are
    /// null.
    /// </summary>
    private void OnLevelAxisDataPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "Limits")
      {
        var axisData = sender as AxisData;
        if (axisData != null)
        {
          if (axisData.Limits != null)
          {
            if (axisData.Limits.Origin.IsUserSet())
            {
              TrySetResentLimits(axisData.Label, Data, axisData.Limits);
            }
            if (axisData.Limits.Origin == AxisLimitOrigin.Autoscale)
            {
              TryRemoveResentLimits(axisData.Label, Data);
            }
          }
        }

        NotifyPropertyChanged("LevelAxisLimits");
      }
      else if (e.PropertyName == "Label")
      {
        NotifyPropertyChanged("LevelAxisLabel");
      }
    }


    /// <summary>
    /// Looks up cached limits keyed by the subclass's group, the unit and the data; it returns
    /// false with null limits when no group is supplied.
    /// </summary>
    protected bool TryGetResentLimits(string unit, IPlotData data, out AxisLimits axisLimits)
    {
      axisLimits = null;
      string group;
      if (!GetCacheLastUsedAxis(out group))
      {
        return false;
      }

      return ResentAxisLimits.TryGet(group, unit, data, out axisLimits);
    }

    /// <summary>
    /// Registers nothing, and returns false, when there is no group, the unit is null or empty, or
    /// the limits are missing or not user-set.
    /// </summary>
    private bool TrySetResentLimits(string unit, IPlotData data, AxisLimits axisLimits)
    {
      string group;
      if (!GetCacheLastUsedAxis(out group))
      {
        return false;
      }
      
      if (string.IsNullOrEmpty(unit) || axisLimits == null || !AxisLimits.IsUserSet(axisLimits))
      {
        return false;
      }
      return ResentAxisLimits.Register(group, unit, data, axisLimits);
    }


    /// <summary>
    /// Unregistering needs only a group; the unit and data are passed through unchecked.
    /// </summary>
    private bool TryRemoveResentLimits(string unit, IPlotData data)
    {
      string group;
      if(!GetCacheLastUsedAxis(out group))
      {
        return false;
      }

      return ResentAxisLimits.Unregister(group, unit, data);
    }


    /// <summary>
    /// Axis data and plot data are cloned so the copy shares no mutable state with the original.
    /// The new level AxisData needs its own subscription, or level changes on the copy would
    /// neither notify nor reach the cache.
    /// </summary>
    protected CompositePlotData(CompositePlotData other)
      :
        base(other)
    {
      this.horizontalAxisData = other.HorizontalAxisData.Clone() as AxisData;
      this.verticalAxisData = other.VerticalAxisData.Clone() as AxisData;
      this.levelAxisData = other.LevelAxisData.Clone() as AxisData;
      this.levelAxisData.PropertyChanged += OnLevelAxisDataPropertyChanged;

      // Written to the fields directly, not through SetData, so cloning runs no transforms and
      // raises no data events.
      this.data = other.Data?.Clone() as IPlotData;
      this.transformedData = other.TransformedData?.Clone() as IPlotData;
      this.header = other.Header;

      RenderedFrames = other._renderedFrames != null ? other._renderedFrames.Cast<object>().ToList() : null;
      AllFrames = other._allFrames != null ? other._allFrames.Cast<object>().ToList() : null;

      ZoomFrameAxisStart = other._zoomFrameAxisStart;
    }

    private IPlotData data;
    public IPlotData Data
    {
        get { return data; }
        set { SetData(value, false); }
    }
    /// <summary>
    /// Assigning the same reference does nothing. Otherwise the field is stored first, then the
    /// OnNewData hook runs, then the transforms run with a fresh storage map. DataChanged always
    /// carries true for the name flag, whatever nameChanged holds.
    /// </summary>
    public void SetData(IPlotData data, bool nameChanged)
    {
      if (ReferenceEquals(data, this.data))
        return;

      IPlotData oldData = this.data;
      IPlotData newData = data;

      this.data = data;
      OnNewData(newData);

      IPropertyMap storage = InternalPropertyMap.Create();
      RunTransformations(this.data, storage);

      if (IsUpdateEnabled)
      {
        NotifyDataChanged(oldData, newData, true);
      }

      // When no transforms are set this reads the raw data's property map. For example, a postfix
      // unit "dB" replaces the level limits with currentLimits.Copy("dB"), which also passes
      // through the level cache handler.
      string postfixUnit = TransformedData?.PropertyMap.GetValueOrNull<string>(PropertyMap.PostfixUnit);
      if (!string.IsNullOrEmpty(postfixUnit))
      {
        AxisLimits currentLimits = LevelAxisLimits;
        if (currentLimits != null)
        {
          LevelAxisLimits = currentLimits.Copy(postfixUnit);
        }
      }
    }

    private IPlotData transformedData = null;
    public IPlotData TransformedData
    {
      // A null or empty transform container returns the raw data, ignoring the stored field. So
      // with no transforms TransformedData and Data are the same object.
      get
      {
        if (Transformation == null)
        {
          return data;
        }

        if (!Transformation.Any())
        {
          return data;
        }

        return transformedData;
      }
      private set
      {
        // Only a change of reference counts; a transform that returns its input unchanged raises
        // no events.
        if (ReferenceEquals(transformedData, value))
        {
          return;
        }

        IPlotData oldData = transformedData;
        IPlotData newData = value;

        transformedData = value;

        NotifyTransformedDataChanged(oldData, newData);

        NotifyPropertyChanged("TransformedData");
      }
    }

    /// <summary>
    /// Any change to transform parameters recomputes the transformed data from the current raw
    /// data, with a fresh storage map.
    /// </summary>
    protected override void OnTransformChanged(TransformParameters param, string propertyName)
    {
      base.OnTransformChanged(param, propertyName);

      RunTransformations(data);
    }

    /// <summary>
    /// Called after the new data is stored but before the transforms run, so overrides see the new
    /// Data and the old TransformedData.
    /// </summary>
    protected virtual void OnNewData(IPlotData data)
    {
    }


    public virtual void Update()
    {
    }

    protected virtual bool GetTransposable()
    {
      return true;
    }


    /// <summary>
    /// The default returns no group, which turns off every recent-limits cache call in this class;
    /// subclasses override it to opt in.
    /// </summary>
    protected virtual bool GetCacheLastUsedAxis(out string group)
    {
      group = null;
      return false;
    }

    // Time & Frequency axies... 
    public AxisLimits TimeAxisLimits
    {
      // Time maps to the horizontal axis and frequency to the vertical one, reversed while
      // IsTransposed is true. These four properties store nothing themselves, so they follow a
      // transpose automatically.
      get
      {
        return this.IsTransposed ? this.VerticalAxisLimits : this.HorizontalAxisLimits;
      }
      set
      {
        if (this.IsTransposed)
        {
          this.VerticalAxisLimits = value;
        }
        else
        {
          this.HorizontalAxisLimits = value;
        }
      }
    }

    public AxisLimits FrequencyAxisLimits
    {
      get
      {
        return this.IsTransposed ? this.HorizontalAxisLimits : this.VerticalAxisLimits;
      }
      set
      {
        if (this.IsTransposed)
        {
          this.HorizontalAxisLimits = value;
        }
        else
        {
          this.VerticalAxisLimits = value;
        }
      }
    }

    public string TimeAxisLabel
    {
      get
      {
        return this.IsTransposed ? this.VerticalAxisLabel : this.HorizontalAxisLabel;
      }
      set
      {
        if (this.IsTransposed)
        {
          this.VerticalAxisLabel = value;
        }
        else
        {
          this.HorizontalAxisLabel = value;
        }
      }
    }

    public string FrequencyAxisLabel
    {
      get
      {
        return this.IsTransposed ? this.HorizontalAxisLabel : this.VerticalAxisLabel;
      }
      set
      {
        if (this.IsTransposed)
        {
          this.HorizontalAxisLabel = value;
        }
        else
        {
          this.VerticalAxisLabel = value;
        }
      }
    }


    // XAxis
    public AxisData HorizontalAxisData
    {
      get { return horizontalAxisData; }
    }

    /// <summary>
    /// Unlike the level axis, the horizontal and vertical setters raise their own notification,
    /// because their AxisData objects are not watched.
    /// </summary>
    internal string HorizontalAxisLabel
    {
      get { return horizontalAxisData.Label; }
      set
      {
        if (horizontalAxisData.Label == value)
          return;
        horizontalAxisData.Label = value;
        NotifyPropertyChanged("HorizontalAxisLabel");
      }
    }
    internal AxisLimits HorizontalAxisLimits
    {
      get { return horizontalAxisData.Limits; }
      set
      {
        // No notification when AxisLimits.Equals reports the new limits match the current ones.
        if (AxisLimits.Equals(horizontalAxisData.Limits, value))
          return;

        horizontalAxisData.Limits = value;
        NotifyPropertyChanged("HorizontalAxisLimits");
      }
    }

    // YAxis
    public AxisData VerticalAxisData
    {
      get { return verticalAxisData; }
    }

    internal string VerticalAxisLabel
    {
      get { return verticalAxisData?.Label; }
      set
      {
        if (verticalAxisData.Label == value)
          return;
        verticalAxisData.Label = value;
        NotifyPropertyChanged("VerticalAxisLabel");
      }
    }
    internal AxisLimits VerticalAxisLimits
    {
      get { return verticalAxisData.Limits; }
      set
      {
        if (AxisLimits.Equals(verticalAxisData.Limits, value))
          return;

        verticalAxisData.Limits = value;
        NotifyPropertyChanged("VerticalAxisLimits");
      }
    }

    //LevelAxis
    public AxisData LevelAxisData
    {
      get { return levelAxisData; }
    }

    /// <summary>
    /// This setter raises nothing directly; the level AxisData's "Label" change reaches
    /// OnLevelAxisDataPropertyChanged, which raises "LevelAxisLabel".
    /// </summary>
    public string LevelAxisLabel
    {
      get { return levelAxisData.Label; }
      set
      {
        if (levelAxisData.Label == value)
          return;
        levelAxisData.Label = value;
      }
    }
    /// <summary>
    /// Setting user-set limits here also registers them in the recent-limits cache through the
    /// level axis handler; setting autoscaled limits unregisters them.
    /// </summary>
    public AxisLimits LevelAxisLimits
    {
      get { return levelAxisData.Limits; }
      set
      {
        if (AxisLimits.Equals(levelAxisData.Limits, value))
          return;
        levelAxisData.Limits = value;
      }
    }

    /// <summary>
    /// Reports the virtual GetTransposable result; the IsTransposed setter does not consult it.
    /// </summary>
    public bool CanTranspose
    {
      get { return this.GetTransposable(); }
    }

    private bool _isTransposed = false;
    public bool IsTransposed
    {
      get { return _isTransposed; }
      // The flag is stored before the null check, so with no Data the flag flips while the axes
      // stay unswapped and no notification is raised. With Data, the replacement goes through
      // SetData, which runs the transforms and data events before the axes swap.
      set
      {
        if (this.IsTransposed == value)
          return;
        this._isTransposed = value;

        if (this.Data == null)
        {
          return;
        }

        IPlotData newData = this.Data.Copy(true);
        this.Data = newData;


        SwapVerticalHorizontalAxis();
        NotifyPropertyChanged("IsTransposed");
      }
    }

    /// <summary>
    /// Both values are read before either axis is written. For example, vertical 0..100 "Index" and
    /// horizontal 0..10 "s" become vertical 0..10 "s" and horizontal 0..100 "Index". Each of the
    /// four setters raises its own notification.
    /// </summary>
    public void SwapVerticalHorizontalAxis()
    {
      var tempLimits = VerticalAxisLimits;
      var tempDataAxis = VerticalAxisLabel;

      VerticalAxisLimits = HorizontalAxisLimits;
      VerticalAxisLabel = HorizontalAxisLabel;

      HorizontalAxisLimits = tempLimits;
      HorizontalAxisLabel = tempDataAxis;
    }


    private void NotifyDataChanged(IPlotData oldData, IPlotData newData, bool nameChanged)
    {
      if (DataChanged != null)
        DataChanged(this, new PlotDataChangedEventArgs(oldData, newData, nameChanged));
    }

    private void NotifyTransformedDataChanged(IPlotData oldData, IPlotData newData)
    {
      if (TransformedDataChanged != null)
        TransformedDataChanged(this, new PlotDataChangedEventArgs(oldData, newData, true));
    }


    protected void NotifyDataSkipped()
    {
        if (DataSkipped != null)
            DataSkipped(this);
    }
    #endregion

    #region protected members

    /// <summary>
    /// Clearing Data goes through SetData, so the transforms run on null and DataChanged fires if
    /// updates are enabled.
    /// </summary>
    protected override void OnDispose()
    {
      Data = null;
      instanceCount--;
    }

    protected override CompositeData OnClone()
    {
      return new CompositePlotData(this);
    }
    #endregion

    #region internal members

    /// <summary>
    /// Null data gives null, and a missing or empty container returns the input itself. Otherwise
    /// two passes walk Sorted() in the same order and skip disabled parameters and names with no
    /// registered transform. The first pass prepares every transform against the original input
    /// with the shared storage. The second pass chains them, each receiving the previous output.
    /// With transforms A then B, both are prepared on the input, and the result is B(A(data)).
    /// </summary>
    internal static IPlotData Transform(IPlotData data, TransformContainer transformContainer, IPropertyMap storage)
    {
      if (data == null)
      {
        return null;
      }

      if (transformContainer == null)
      {
        return data;
      }

      if (!transformContainer.Any())
      {
        return data;
      }

      var transformedData = data;

      foreach (TransformParameters param in transformContainer.Sorted())
      {
        if (!param.IsEnabled)
          continue;

        IPlotDataTransform transform = Transformers.GetTransform<IPlotDataTransform>(param.Name);

        if (transform == null)
          continue;

        transform.PrepareTransform(transformedData, null, storage);
      }

      foreach (TransformParameters param in transformContainer.Sorted())
      {
        if (!param.IsEnabled)
          continue;

        IPlotDataTransform transform = Transformers.GetTransform<IPlotDataTransform>(param.Name);

        if (transform == null)
          continue;

        transformedData = transform.Transform(transformedData, param, storage);
      }

      return transformedData;
    }

    /// <summary>
    /// A new storage map for each run keeps the prepare state from one run out of the next.
    /// </summary>
    protected void RunTransformations(IPlotData newData)
    {
       IPropertyMap storage = InternalPropertyMap.Create();
       RunTransformations(newData, storage);
    }

    protected void RunTransformations(IPlotData newData, IPropertyMap storage)
    {
      IPlotData newTransformedData = Transform(newData, Transformation, storage);
      this.TransformedData = newTransformedData;
    }

    #endregion
  }
}
