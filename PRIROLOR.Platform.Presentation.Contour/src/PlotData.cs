using System;
using System.Linq;

namespace PRIROLOR.Platform.Presentation.Contour{
    /// <summary>
    /// Values are stored column by column: cell (x, y) sits at x*verticalLength + y, so a 3x4 grid
    /// puts cell (2, 1) at index 9. The instance counter goes up in every constructor and down only
    /// in the finalizer, so it counts objects not yet collected, not objects still in use.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplay}")]public class PlotData : IPlotDataEx{public PlotData(){instanceCount++;}~PlotData(){instanceCount--;}public static int InstanceCount{get{return instanceCount;}}/// <summary>Create a new plotdata instance</summary>
/// <param name="horizontalLength">The plot data horizontal length</param>
/// <param name="verticalLength">The plot data vertical length</param>
/// <param name="initValue">The initial value for each float in the PlotData array, no initialization if null</param>
public PlotData(int horizontalLength, int verticalLength, float? initValue = float.NaN):this(){this.verticalLength=verticalLength;this.horizontalLength=horizontalLength;if(horizontalLength<0){this.horizontalLength=Math.Max(1, horizontalLength);}if(verticalLength<0){this.verticalLength=Math.Max(1, verticalLength);}values=new float[this.horizontalLength*this.verticalLength];if(initValue.HasValue){for(int x=0;x<this.horizontalLength*this.verticalLength;x++){values[x]=initValue.Value;}}}/// <summary>Create a new PlotData instance from using existing data</summary>
/// <param name="plotData">The data to clone.</param>
/// <param name="transposed">If the data should be transposed</param>
public PlotData(IPlotData plotData, bool transposed):this(){//First round just make sure that the plotdata has an empty array of the correct size
// When transposing, the lengths are swapped before the buffer is allocated, so the copy has one
// column for each source row. The axis settings are swapped the same way below.
if(transposed){verticalLength=plotData.HorizontalLength;horizontalLength=plotData.VerticalLength;}else{verticalLength=plotData.VerticalLength;horizontalLength=plotData.HorizontalLength;}//Apply custom settings
// Transposed columns are read cell by cell through the indexer, while plain columns are copied
// whole. Passing false to SetVerticalRange means no RangeChanged events are raised while the copy
// is being built.
DataAxis axis;if(plotData.GetHorizontalDataAxis(out axis)){((IPlotData)this).PropertyMap.SetValue(transposed ? PropertyMap.VerticalDataAxis : PropertyMap.HorizontalDataAxis, axis.Clone());}DataAxis axis2;if(plotData.GetVerticalDataAxis(out axis2)){((IPlotData)this).PropertyMap.SetValue(transposed ? PropertyMap.HorizontalDataAxis : PropertyMap.VerticalDataAxis, axis2.Clone());}values=new float[horizontalLength*verticalLength];originalHash=plotData.GetHashCode();for(int x=0;x<horizontalLength;x++){float[] currentVerticalRange=null;if(transposed){currentVerticalRange=new float[verticalLength];for(int y=0;y<verticalLength;y++){currentVerticalRange[y]=plotData[y, x];}}else{currentVerticalRange=plotData.GetVerticalRange(x);}((IPlotData)this).SetVerticalRange(x, currentVerticalRange, false);}min=plotData.GetMin();max=plotData.GetMax();//Copy horizontal data axis
// Only an axis that is a DataAxis after cloning is kept; any other type leaves horizontalAxis
// null.
if(plotData.HorizontalAxis!=null){horizontalAxis=plotData.HorizontalAxis.Clone() as DataAxis;}}/// <summary>Create a new PlotData instance from using existing data</summary>
/// <param name="plotData">The data to clone.</param>
/// <param name="horizontalStartIndex">The index of the first column to clone</param>
/// <param name="horizontalStopIndex">The index of the last column to clone</param>
/// <param name="verticalStartIndex">The index of the first row to clone</param>
/// <param name="verticalStopIndex">The index of the last row to clone</param>
public PlotData(IPlotData plotData, int horizontalStartIndex, int horizontalStopIndex, int verticalStartIndex, int verticalStopIndex):this(){verticalLength=verticalStopIndex-verticalStartIndex+1;horizontalLength=horizontalStopIndex-horizontalStartIndex+1;values=new float[horizontalLength*verticalLength];originalHash=plotData.GetHashCode();for(int x=horizontalStartIndex;x<=horizontalStopIndex;x++){float[] distance=plotData.GetVerticalRange(x);float[] currentVerticalRange=new float[verticalLength];//Copy the relevant indecies
// Start and stop indexes are both inclusive, so columns 2..4 give a width of 3. The source is not
// range checked here, so indexes past its size make Array.Copy or GetVerticalRange throw.
Array.Copy(distance, verticalStartIndex, currentVerticalRange, 0, verticalLength);((IPlotData)this).SetVerticalRange(x-horizontalStartIndex, currentVerticalRange, false);}min=plotData.GetMin();max=plotData.GetMax();//Copy selected horizontal axis
// Min and max are taken from the full source, not from the cropped region, so they can lie outside
// the copied cells.
DataAxis axis;if(plotData.GetHorizontalDataAxis(out axis)){((IPlotData)this).PropertyMap.SetValue(PropertyMap.HorizontalDataAxis, axis.Clone());}DataAxis axis2;if(plotData.GetVerticalDataAxis(out axis2)){((IPlotData)this).PropertyMap.SetValue(PropertyMap.VerticalDataAxis, axis2.Clone());}}string IPlotData.Name           => name;public int VerticalLength => verticalLength;public int HorizontalLength=> horizontalLength;IPlotData IPlotData.Original=> this;IPlotData IPlotData.Copy(bool transposed)
{var data = new PlotData(this, transposed);//Add all extra props, except selected dataaxis's
((IPlotData) data).PropertyMap.Merge(this.propertyMap, new[] { PropertyMap.VerticalDataAxis, PropertyMap.HorizontalDataAxis });//Copy current selected horizontal dataaxis, it can have been changed by a feature.
// The axes are written after the merge, so the current selection overrides anything the merge
// brought in, with the same swap when transposed.
DataAxis horizontalAxis;if(this.GetHorizontalDataAxis(out horizontalAxis)){((IPlotData)data).PropertyMap.SetValue(transposed ?PropertyMap.VerticalDataAxis :PropertyMap.HorizontalDataAxis, horizontalAxis.Clone());}DataAxis verticalAxis;if(this.GetVerticalDataAxis(out verticalAxis)){((IPlotData)data).PropertyMap.SetValue(transposed ?PropertyMap.HorizontalDataAxis :PropertyMap.VerticalDataAxis, verticalAxis.Clone());}return data;}IPlotData IPlotData.Copy(int horizontalStartIndex, int horizontalStopIndex, int verticalStartIndex, int verticalStopIndex){
IPlotData data=new PlotData(this, horizontalStartIndex, horizontalStopIndex, verticalStartIndex, verticalStopIndex);//Merge all extra props to the newly created object
// Out-of-range or negative indexes return NaN instead of throwing. Because the check is on the
// flat index, an oversized vertical index can read a cell from the next column.
data.PropertyMap.Merge(this.propertyMap, null);return data;}float IPlotData.this[int horizontalIndex, int verticalIndex]=>values!=null && verticalIndex + horizontalIndex*verticalLength is int data_index && data_index >= 0 && data_index < values.Length ? values[data_index] : float.NaN;float IPlotData.GetMin(){return min;}void IPlotData.SetMin(float min){this.min=min;}float IPlotData.GetMax(){return max;}void IPlotData.SetMax(float max){this.max=max;}void IPlotData.ValidateMinMax(){//Prepare
min=float.NaN;max=float.NaN;if(values==null){return;}//Try to find min and max
// Any NaN cell fails both comparisons and is ignored. If every cell is NaN, min stays +Infinity
// and max stays -Infinity, not NaN.
float calculatedMin=float.PositiveInfinity;float calculatedMax=float.NegativeInfinity;for(int x=0;x<horizontalLength;x++){int horizontalOffset=x*verticalLength;for(int y=0;y<verticalLength;y++){float value=values[horizontalOffset+y];if(value<calculatedMin){calculatedMin=value;}if(value>calculatedMax){calculatedMax=value;}}}min=calculatedMin;max=calculatedMax;}void IPlotData.SetVerticalRange(int horizontalIndex, float[] arr, bool allowNotify){if(values==null){throw new IndexOutOfRangeException("SetRange called where values buffer is not initialized");}if(arr==null){throw new IndexOutOfRangeException("SetRange called null input");}if(arr.Length==0){throw new IndexOutOfRangeException("SetRange called zero sized input");}if(horizontalIndex<0){throw new IndexOutOfRangeException("SetRange called with negative horizontalIndex");}if(horizontalIndex>=((IPlotData)this).HorizontalLength){throw new IndexOutOfRangeException("SetRange called with horizontalIndex out of range");}if(arr.GetLength(0)>((IPlotData)this).VerticalLength){throw new IndexOutOfRangeException("SetRange called with invalid sized data");}arr.CopyTo(values, horizontalIndex*verticalLength);if(allowNotify&&CompositeData.IsUpdateEnabled){//Suppress
// Notifications closer together than one millisecond are dropped, so listeners can miss the change
// to an individual column.
if((DateTime.Now-m_lastVerticalRange).TotalSeconds>0.001){NotifyRangeChanged(horizontalIndex, false);m_lastVerticalRange=DateTime.Now;}}}/// <summary>
/// Returns the vertical range for the specified horizontal index.
/// </summary>
/// <param name="horizontalIndex">The horizontal index to query.</param>
/// <returns>A vertical array of floats.</returns>
/// <exception cref="System.IndexOutOfRangeException">If the horizontal index is out of range.</exception>
public float[] GetVerticalRange(int horizontalIndex){if(values==null){throw new IndexOutOfRangeException("GetRange called where values buffer is not initialized");}if(horizontalIndex<0){throw new IndexOutOfRangeException("GetRange called with negative horizontalIndex");}if(horizontalIndex>horizontalLength-1){throw new IndexOutOfRangeException("GetRange called with horizontalIndex out of range");}float[] vertical=new float[verticalLength];Array.Copy(values, horizontalIndex*verticalLength, vertical, 0, verticalLength);return vertical;}bool IPlotData.Scroll(int horizontalStep){int step=Math.Abs(horizontalStep);if(step>horizontalLength-1){//Don't allow scroll everything away
return false;}if(step==0){//Nothing to scroll
// A step is only allowed while at least one column survives: with 5 columns, steps of -4 to 4
// work, and larger steps return false and leave the data unchanged.
return false;}// Make sure there is a number for those items
// The columns that become empty are filled with NaN, at the start for a positive step and at the
// end for a negative one. Scroll raises no RangeChanged event and does not update min or max.
float[] newRange=new float[horizontalLength*verticalLength];int emptyOffset=horizontalStep>0 ? 0 : (horizontalLength-step)*verticalLength;for(int x=0;x<step*verticalLength;x++){newRange[emptyOffset+x]=float.NaN;}if(horizontalStep>0){//Move down, empty top
Array.Copy(values, 0, newRange, horizontalStep*verticalLength, (horizontalLength-horizontalStep)*verticalLength);}else{//Move up, empty bottom
// TrySetVerticalRange makes the same checks as SetVerticalRange but returns false instead of
// throwing. A shorter array writes only the top of the column and leaves the rest of it unchanged.
Array.Copy(values, Math.Abs(horizontalStep)*verticalLength, newRange, 0, (horizontalLength-Math.Abs(horizontalStep))*verticalLength);}values=newRange;return true;}IDataAxis IPlotData.HorizontalAxis=>horizontalAxis;IPropertyMap IPlotData.PropertyMap{get{if(propertyMap==null){propertyMap = InternalPropertyMap.Create();}return propertyMap;}}public object Clone(){return new PlotData(this, false);}bool IPlotDataEx.TrySetVerticalRange(int horizontalIndex, float[] arr, bool allowNotify){if(values==null){return false;}if(arr==null){return false;}if(arr.Length==0){return false;}if(horizontalIndex<0){return false;}if(horizontalIndex>=((IPlotData)this).HorizontalLength){return false;}if(arr.GetLength(0)>((IPlotData)this).VerticalLength){return false;}arr.CopyTo(values, horizontalIndex*verticalLength);if(allowNotify&&CompositeData.IsUpdateEnabled){//Suppress
if((DateTime.Now-m_lastVerticalRange).TotalSeconds>0.001){NotifyRangeChanged(horizontalIndex, false);m_lastVerticalRange=DateTime.Now;}}return true;}public event RangeChangedEventHandler RangeChanged;/// <summary>
/// Notify subscribers about changes to offset and/or range if that has occurred.
/// </summary>
/// <param name="horizontalIndex">The horizontal index that changed.</param>
/// <param name="scrollOperation">If the change was caused by a scroll operation.</param>
private void NotifyRangeChanged(int horizontalIndex, bool scrollOperation){RangeChanged?.Invoke(this, new RangeChangedEventArgs(horizontalIndex, scrollOperation));}public void Dispose(){if(disposed){return;}values=null;SafeDispose.Dispose(propertyMap);disposed=true;}//For the debugger
/// <summary>
/// After Dispose the buffer is null, so the indexer returns NaN and the range methods throw or
/// return false.
/// </summary>
private string DebuggerDisplay => string.Format("PlotData({0}, {1})", HorizontalLength, VerticalLength);private readonly int originalHash;private readonly string name;private readonly int verticalLength;private readonly int horizontalLength;private float[] values;private IPropertyMap propertyMap;private float min=float.NaN;private float max=float.NaN;private readonly IDataAxis horizontalAxis;private DateTime m_lastVerticalRange=DateTime.MinValue;private static int instanceCount;private bool disposed;}}
