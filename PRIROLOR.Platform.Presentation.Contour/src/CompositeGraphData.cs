using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace PRIROLOR.Platform.Presentation.Contour
{
	/// <summary>
	/// Serves as both a source for the composite view of a trace, consisting of
	/// graph data along with axis, title and a special status symbol.
	/// <para/>
	/// The composite has a vertical and a horizontal axis. The axis limits are
	/// shared by all instances of the specific trace type.
	/// <para/>
	/// This class is designed with multiple inheritance in mind. Single inherited
	/// classes should create a subclass of CompositeGraphDataNotyfingSingle and
	/// for multiple inheritance create a subclass of
	/// CompositeGraphDataContainerMultiple.
	/// <para/>
	/// Multiple inheritance works very differently from single inheritance and
	/// will throw exceptions. It's therefore important to keep track on whether
	/// an instance is single or multiple.<br/>
	/// Reference counting also works differently for a multiple inherited class.
	/// If its instance is created with multiple inheritance it is its own list
	/// of Composites and then contains one or more instances of CompositeGraphData
	/// (which is called 'a main composite').<br/>
	/// There's only one of each type of 'main composite' and thus also one
	/// reference created to it for a multi inherited instance.
	/// When it's released, it will decrement its 'main composites' by one for
	/// each type.
	/// <para/>
	/// This is particularly important to realize for overridden methods (if you
	/// have an instance of CompositeGraphData though CompositeGraphDataMultiple)
	/// and references to "Self" in the parameters. To avoid infinite loops call
	/// AllInstances[i].(method).
	/// <para/>
	/// </summary>
	[DebuggerDisplay("{DebuggerDisplay}")]
	public class CompositeGraphData : CompositeData
	{
		/// <summary>
		/// A plain static counter without Interlocked, so counts assume instances are created and
		/// disposed on one thread.
		/// </summary>
		public static long InstanceCount => instanceCount;
		private static int instanceCount;
		private static int serialNumber;
		private IGraphDataCollection data;
		private IGraphDataCollection secondaryData;
		private IGraphDataCollection transformedData;
		private IGraphDataCollection transformedSecondaryData;
		private readonly IAxisDataCollection verticalAxisData;
		private readonly AxisData secondaryVerticalAxisData;
		private readonly AxisData horizontalAxisData;
		private IMarkerCollection markers;
		private IGraphDataCollection overlays;

		private float absHold = float.NegativeInfinity;
		private AxisLimits lastCreatedVerticalLimits;
		private int scaleDownCount;
		private int scaleUpCount;
		private GraphRenderStyle renderStyle;

		public CompositeGraphData()
		{
			instanceCount++;

			SerialNumber = serialNumber++;

			verticalAxisData = AxisDataCollection.CreateOneSizedDynamic();
			// Subscribe to changes to the axis limits of the vertical axis data
			// and propagate that change as an event each time this class
			// instance change its limits.
			SubscribeToFirstVerticalAxisData();

			horizontalAxisData = AxisData.Empty();
			secondaryVerticalAxisData = AxisData.Empty();
		}

		/// <summary>
		/// Creating a clone.
		/// The list of cloned elementsis shared between all single clones
		/// of this class and it's chilren created with inheritance (if configured
		/// to be cloned).
		/// </summary>
		/// <param name="other"></param>
		protected CompositeGraphData(CompositeGraphData other)
			: base(other)
		{
			instanceCount++;

			SerialNumber = serialNumber++;

			verticalAxisData = other.VerticalAxisData?.Clone() as IAxisDataCollection;

			// Subscribe to changes to the axis limits of the vertical axis data
			// and propagate that change as an event each time this class
			// instance change its limits.
			SubscribeToFirstVerticalAxisData();

			horizontalAxisData = other.HorizontalAxisData?.Clone() as AxisData;
			secondaryVerticalAxisData = other.SecondaryVerticalAxisData?.Clone() as AxisData;
			data = other.Data?.Clone() as IGraphDataCollection;
			secondaryData = other.SecondaryData?.Clone() as IGraphDataCollection;
			transformedData = other.TransformedData?.Clone() as IGraphDataCollection;
			transformedSecondaryData = other.TransformedSecondaryData?.Clone() as IGraphDataCollection;
		}

		protected int SerialNumber { get; }

		private string DebuggerDisplay
		{
			get
			{
				string name = GetType().Name;
				string dataCount = Data == null ? "null" : $"{Data.Count}";

				return $"{name}({SerialNumber}) Data = {dataCount}";
			}
		}

		public override string ToString()
		{
			return DebuggerDisplay;
		}

		/// <summary>
		/// Markers are points of interest in a graph. Each marker has a point
		/// consisting of an X an an Y position, a Note (as string) and a flag
		/// for whether the marker is persistant (default is true).
		/// <para/>
		/// A marker collection is a list of such markers in no apparent order.
		/// </summary>
		public IMarkerCollection Markers
		{
			get { return markers; }
			set
			{
				var _value = value;
				if (markers != null && markers.Equals(_value))
				{
					return;
				}

				if (markers == null && _value == null)
				{
					return;
				}

				OnNewMarkers(_value);

				IMarkerCollection _oldMarkers = markers;
				markers = _value;
				if (IsUpdateEnabled)
				{
					NotifyMarkersChanged(_oldMarkers, _value);
					NotifyPropertyChanged(nameof(Markers));
				}
			}
		}

		public IGraphDataCollection Overlays
		{
			get { return overlays; }
			protected set
			{
				var _value = value;
				if (overlays != null && overlays.Equals(_value))
				{
					return;
				}

				if (overlays == null && _value == null)
				{
					return;
				}

				OnNewOverlays(_value);

				IGraphDataCollection _valueCapture = _value;

				// AddRef of the new overlays comes before the old ones are released, so assigning
				// the same underlying objects cannot drop their count to zero in between.
				ReferenceCountedObject.AddRefRange(_valueCapture);

				IGraphDataCollection _oldData = overlays;
				overlays = _value;
				if (IsUpdateEnabled)
				{
					NotifyOverlaysChanged(_oldData, _value);
					NotifyPropertyChanged(nameof(Overlays));
				}

				ReferenceCountedObject.ReleaseRange(_oldData);
			}
		}

		/// <summary>
		/// Returns a GraphData object containing the transformed data, or the
		/// regular data if no transformation is active.
		/// </summary>
		public IGraphDataCollection TransformedData
		{
			get
			{
				// We need to check transformations before data, since this
				// is the sequence that the transformations are described
				// in
				var transformation = Transformation;
				if (transformation == null)
				{
					// No transformation, thus we return data.
					return Data;
				}

				// Make sure not to share transformedData directly if there's
				// also no active transformations. See
				// RunTransformations("") where empty List<TransformParameters>
				// are used directly. This makes sure that users of this class
				// gets the ZERO state.
				return transformation.Any() == false ? Data : transformedData;
			}
		}

		/// <summary>
		/// Same order as SetData: AddRef the new data, swap, notify, then release the old data.
		/// </summary>
		private void SetTransformedData(IGraphDataCollection newData, bool nameChanged)
		{
			// Equality here uses GraphDataCollection.Equals, unlike the secondary setter, which
			// compares references only.
			if (GraphDataCollection.Equals(transformedData, newData))
			{
				return;
			}

			ReferenceCountedObject.AddRefRange(newData);

			IGraphDataCollection _old = transformedData;
			transformedData = newData;

			NotifyTransformedDataChanged(_old, newData, nameChanged);
			NotifyPropertyChanged(nameof(TransformedData));

			ReferenceCountedObject.ReleaseRange(_old);
		}

		/// <summary>
		/// Returns a GraphData object containing the transformed data, or the
		/// regular data if no transformation is active.
		/// </summary>
		public IGraphDataCollection TransformedSecondaryData
		{
			get
			{
				// We need to check transformations before data, since this
				// is the sequence that the transformations are described
				// in
				var transformation = Transformation;
				if (transformation == null)
				{
					// No transformation, thus we return data.
					return SecondaryData;
				}

				// Make sure not to share transformedData directly if there's
				// also not active transformations. See
				// RunTransformations("") where empty List<TransformParameters>
				// are used directly. This makes sure that users of this class
				// gets the ZERO state.
				return transformation.Any() == false ? SecondaryData : transformedSecondaryData;
			}
		}
		/// <summary>
		/// Compares by reference, so an equal but distinct collection still replaces the old one
		/// and raises the events.
		/// </summary>
		private void SetTransformedSecondaryData(IGraphDataCollection newData)
		{
			if (transformedSecondaryData == newData)
			{
				return;
			}

			ReferenceCountedObject.AddRefRange(newData);

			IGraphDataCollection _old = transformedSecondaryData;
			transformedSecondaryData = newData;

			NotifyTransformedSecondaryDataChanged(_old, newData);
			NotifyPropertyChanged(nameof(TransformedSecondaryData));

			ReferenceCountedObject.ReleaseRange(_old);
		}

		public IGraphDataCollection Data
		{
			get { return data; }
			protected set { SetData(value, false); }
		}

		protected void SetData(IGraphDataCollection newData, bool nameChanged)
		{
			SetData(newData, null, nameChanged);
		}

		protected void SetData(
			IGraphDataCollection newData,
			IGraphDataCollection newSecondaryData,
			bool nameChanged)
		{
			// The two equality blocks return early only when both the primary and the secondary
			// collections are unchanged, with null matching null.
			if (data != null
			    && data.Equals(newData))
			{
				if (secondaryData == null && newSecondaryData == null)
				{
					return;
				}

				if (secondaryData != null
				    && secondaryData.Equals(newSecondaryData))
				{
					return;
				}
			}

			if (secondaryData != null
			    && secondaryData.Equals(newSecondaryData))
			{
				if (data == null && newData == null)
				{
					return;
				}

				if (data != null
				    && data.Equals(newData))
				{
					return;
				}
			}

			// While updates are disabled the new data is dropped without being stored or reference
			// counted.
			if (IsUpdateEnabled == false)
			{
				return;
			}

			OnBeforeNewData();

			var oldData = Data;
			var oldSecondaryData = SecondaryData;
			// Reference equality decides which change events fire, while the early return uses
			// Equals, so an equal but distinct collection still fires events.
			bool dataChanged = ReferenceEquals(data, newData) == false;
			bool secondaryDataChanged = ReferenceEquals(secondaryData, newSecondaryData) == false;

			// New collections are AddRef'd before the fields are assigned and the old ones
			// released only at the end, so no handler running in between sees a collection whose
			// count has reached zero.
			ReferenceCountedObject.AddRefRange(newData);
			ReferenceCountedObject.AddRefRange(newSecondaryData);
			data = newData;
			secondaryData = newSecondaryData;

			if (dataChanged)
			{
				NotifyDataChanged(oldData, newData, nameChanged);
			}

			if (secondaryDataChanged)
			{
				NotifySecondaryDataChanged(oldSecondaryData, newSecondaryData);
			}

			if (dataChanged)
			{
				NotifyPropertyChanged(nameof(Data));
			}

			if (secondaryDataChanged)
			{
				NotifyPropertyChanged(nameof(SecondaryData));
			}

			// Default handler.
			OnNewData(newData);

			// Get the map per run in to avoid superfluous calls to
			// RunTransformations from within the comp view model.
			var storage = CreateTransformationInfo();
			IGraphDataCollectionPair transformedPair = RunTransformationsCore(storage, nameChanged, false);

			// Overwriting the limits are only done when limits are available.
			// This is not the case while fetching a file, and should then be
			// dictated by the view.
			if (AxisDataCollection.HasUserSetLimits(VerticalAxisData) == false)
			{
				IAxisDataCollection newVerticalAxisData = CreateVerticalAxisData(
					transformedPair?.First);
				if (AxisDataCollection.Equals(newVerticalAxisData, VerticalAxisData) == false)
				{
					VerticalAxisData.Set(newVerticalAxisData);
				}
			}

			if (AxisData.HasUserSetLimits(SecondaryVerticalAxisData) == false)
			{
				AxisData _sec = CreateSingleVerticalAxisData(
					transformedPair?.Second,
					SecondaryVerticalAxisLimits);
				secondaryVerticalAxisData.Prefix = _sec?.Prefix;
				SecondaryVerticalAxisLimits = _sec?.Limits;
				SecondaryVerticalAxisLabel = _sec?.Label;
			}

			if (AxisData.HasUserSetLimits(HorizontalAxisData) == false)
			{
				AxisData newHorizontalAxisData = CreateHorizontalAxisData(
					transformedPair?.First);
				// Horizontal limits, label and prefix are only overwritten with non-empty values,
				// so an empty result keeps the previous ones.
				if (newHorizontalAxisData?.Limits != null)
				{
					HorizontalAxisLimits = newHorizontalAxisData?.Limits;
				}

				if (string.IsNullOrEmpty(newHorizontalAxisData?.Label) == false)
				{
					HorizontalAxisLabel = newHorizontalAxisData?.Label;
				}

				if (string.IsNullOrEmpty(newHorizontalAxisData?.Prefix) == false)
				{
					horizontalAxisData.Prefix = newHorizontalAxisData?.Prefix;
				}
			}

			// Must come after setting axis limits (if these was needed).
			// See RunTransformations
			// ReferenceCountedObject::AddRef is done i SetData.
			SetTransformedData(transformedPair?.First, nameChanged);
			SetTransformedSecondaryData(transformedPair?.Second);

			// Old collections are released last, after all notifications and transformed-data
			// updates that may still refer to them.
			ReferenceCountedObject.ReleaseRange(oldData);
			ReferenceCountedObject.ReleaseRange(oldSecondaryData);
		}

		private IAxisDataCollection CreateVerticalAxisData(IGraphDataCollection dataCollection)
		{
			if (GetBuildMultiVerticalAxis())
			{
				return CreateMultiVerticalAxisData(dataCollection);
			}

			// When the axis has no limits, the last limits created here are used so a temporary
			// null does not drop the scale back to the 0 to 1 fallback.
			AxisLimits limits = VerticalAxisLimits;
			if (limits == null)
			{
				limits = lastCreatedVerticalLimits;
			}

			AxisData firstAxisData = CreateSingleVerticalAxisData(
				dataCollection,
				limits);
			if (firstAxisData == null)
			{
				return null;
			}
			// A clone is stored so later changes to the live axis limits do not alter this
			// remembered copy.
			lastCreatedVerticalLimits = firstAxisData.Limits?.Clone() as AxisLimits;
			return AxisDataCollection.CreateFixed(firstAxisData);
		}

		/// <summary>
		/// Based on the first item in the dataCollection.
		/// </summary>
		/// <param name="dataCollection"></param>
		/// <returns></returns>
		private AxisData CreateHorizontalAxisData(IGraphDataCollection dataCollection)
		{
			if (dataCollection == null)
			{
				return null;
			}

			IGraphData data = dataCollection.FirstOrDefault();

			if (data == null)
			{
				return null;
			}

			string unit = data?.Axis?.Unit;
			AxisLimits limits = HorizontalAxisLimits;
			if (AxisLimits.IsNullOrDefault(limits))
			{
				limits = data.PropertyMap.GetValueOrNull<AxisLimits>(PropertyMap.DomainAxisLimits);
			}

			if (AxisLimits.IsNullOrDefault(limits))
			{
				limits = AxisLimits.CreateFromDataAxis(data.Axis, AxisLimitOrigin.Autoscale);
			}

			if (AxisLimits.IsNullOrDefault(limits))
			{
				// FallBack.
				limits = new LinearAxisLimits(0, 1, AxisLimitOrigin.Initial);
			}

			// Initial horizontal limits take the data range, except on octave axes, which are
			// rebuilt from the data axis; a Copy with the range stop then marks them as
			// auto-scaled.
			if (limits.Origin == AxisLimitOrigin.Initial)
			{
				// This doesn't make sense for Octave axis
				if (limits.AxisType == AxisType.Octave && data.Axis != null)
				{
					limits = AxisLimits.CreateFromDataAxis(data.Axis, AxisLimitOrigin.Autoscale);
				}
				else if (GraphDataCollection.TryGetRange(dataCollection, false, out RangeSingle range))
				{
					limits = limits.SetRange(range.Start, range.Stop);
					limits = limits.Copy(range.Stop, AxisLimitOrigin.Autoscale);
				}
			}

			return new AxisData(limits, unit);
		}

		private AxisData CreateSingleVerticalAxisData(
			IGraphDataCollection dataCollection, AxisLimits currentLimits)
		{
			if (dataCollection == null)
			{
				return null;
			}

			IGraphData data = dataCollection.FirstOrDefault();

			if (data == null)
			{
				return null;
			}

			string unit = data.PropertyMap.GetValueOrNull<string>(PropertyMap.LevelUnit);

			// If unit is empty, the user have selected to use a select
			// second vertical trace. We want to use the label set on this
			// axisData by this call, since it it the user selected unit.
			if (string.IsNullOrEmpty(unit))
			{
				unit = VerticalAxisLabel;
			}

			string unitType = data.PropertyMap.GetValueOrNull<string>(PropertyMap.LevelUnitType);
			AxisLimits limits = null;

			// Cached limits for this unit are looked up only when no current limits exist, so an
			// axis already on screen is not overwritten by the cache.
			if (currentLimits == null && TryGetResentLimits(unit, dataCollection, out AxisLimits lastLimits))
			{
				limits = lastLimits;
				AxisLimits propLimits = data.PropertyMap.GetValueOrNull<AxisLimits>(PropertyMap.LevelAxisLimits);
				// An Initial property-map postfix is applied to the cached limits so the unit
				// suffix follows the new data even though the values come from the cache.
				if (propLimits != null && propLimits.Origin == AxisLimitOrigin.Initial
				                       && string.IsNullOrEmpty(propLimits.PostFix) == false)
				{
					limits = limits.Copy(propLimits.PostFix);
				}
			}

			// Fallback order: cached limits, then limits from the first item's property map, then
			// the current limits, then a 0 to 1 linear axis.
			if (limits == null)
			{
				limits = data.PropertyMap.GetValueOrNull<AxisLimits>(PropertyMap.LevelAxisLimits);
			}

			if (limits == null)
			{
				limits = currentLimits;
			}

			if (limits == null)
			{
				// FallBack.
				limits = new LinearAxisLimits(0, 1, AxisLimitOrigin.Initial);
			}


			// In max-hold mode, current non-Initial limits with a numeric start win over cached or
			// property limits so the held scale is not reset by each new data set; user-set limits
			// are never altered.
			if (GetIsVerticalMaxHoldEnabled())
			{
				if (currentLimits != null
					&& currentLimits.Origin != AxisLimitOrigin.Initial
					&& currentLimits.StartValue.IsNumber())
				{
					limits = currentLimits;
				}

				if (!AxisLimits.IsUserSet(limits))
				{
					limits = GetMaxHoldLimit(dataCollection, limits);
				}
			}
			else if (limits.Origin == AxisLimitOrigin.Initial)
			{
				limits = limits.AutoScale(dataCollection, true);
			}

			return new AxisData(limits, unit, unitType, false, true);
		}

		private bool TryGetResentLimits(string unit, IGraphDataCollection data, out AxisLimits axisLimits)
		{
			axisLimits = null;
			if (!GetCacheLastUsedAxis(out string group))
			{
				return false;
			}

			return ResentAxisLimits.TryGet(group, unit, data, out axisLimits);
		}

		private bool TrySetResentLimits(string unit, IGraphDataCollection data, AxisLimits axisLimits)
		{
			if (!GetCacheLastUsedAxis(out string group))
			{
				return false;
			}

			if (string.IsNullOrEmpty(unit) || axisLimits == null || !AxisLimits.IsUserSet(axisLimits))
			{
				return false;
			}

			return ResentAxisLimits.Register(group, unit, data, axisLimits);
		}

		private bool TryRemoveResentLimits(string unit, IGraphDataCollection data)
		{
			if (!GetCacheLastUsedAxis(out string group))
			{
				return false;
			}

			return ResentAxisLimits.Unregister(group, unit, data);
		}

		private AxisLimits GetMaxHoldLimit(IGraphDataCollection dataCollection, AxisLimits limits)
		{
			if (limits == null)
			{
				return null;
			}

			// Both startValue and levelUnit must be Ok to enter VerticalMaxHold.
			if (limits.Origin == AxisLimitOrigin.Initial)
			{
				DebugSettings.Trace($"Auto-scalilng initial {limits.AxisType} axis");
#pragma warning disable CS0618 // for extension method
                AxisLimits autoScaledLimit = limits.AutoScale(dataCollection, true);
#pragma warning restore CS0618
                return autoScaledLimit;
			}

			// An auto-scaled axis entering max-hold is converted to Hold with its current stop,
			// and the hold state is reset so counting starts from zero.
			if (limits.Origin == AxisLimitOrigin.Autoscale)
			{
				absHold = float.NegativeInfinity;
				scaleDownCount = 0;
				scaleUpCount = 0;
				return limits.Copy(limits.StopValue, AxisLimitOrigin.Hold);
			}

			// Range required.
			if (GraphDataCollection.TryGetRange(dataCollection, true, out RangeSingle range) == false)
			{
				DebugSettings.TraceVerbose(@"GetMaxHoldLimit failed to get data range. Returning input limits");
				return limits;
			}

			// For a bipolar axis the range is made symmetric around zero: with data from -3 to 5
			// the stop becomes 5 and the start -5. Otherwise the stop is the data maximum and the
			// start the data minimum.
			float newStartValue = limits.AxisType == AxisType.Bipolar
				? Math.Max(Math.Abs(range.Start), Math.Abs(range.Stop))
				: (float) range.Stop;

			float newEndValue = limits.AxisType == AxisType.Bipolar
				? -newStartValue
				: (float)range.Start;

			float newValidStopValue = limits.ValidateValue(newStartValue);
			float newValidStartValue = limits.ValidateValue(newEndValue);

			// absHold tracks the largest peak seen since the last reset; it starts at negative
			// infinity so the first peak always replaces it.
			absHold = Math.Max(newStartValue, absHold);

			bool triggerScaleUp = newValidStopValue > limits.StopValue;
			bool triggerScaleDown = limits.ValidateScaleDown(newStartValue, absHold);
			bool triggerScaleBelow = newValidStopValue < limits.StartValue;

			// Both counters count only consecutive triggers: any call without a trigger resets
			// them to zero, so a single spike or dip never rescales the axis.
			scaleDownCount = triggerScaleDown ? scaleDownCount + 1 : 0;
			scaleUpCount = triggerScaleUp ? scaleUpCount + 1 : 0;

			// Twelve consecutive scale-down votes, or a new peak that falls below the current
			// start, reset the hold peak and auto-scale afresh; the result is re-tagged as Hold so
			// the next call stays on the max-hold path.
			if (scaleDownCount >= 12 || triggerScaleBelow)
			{
				scaleDownCount = 0;
				absHold = float.NegativeInfinity;
#pragma warning disable CS0618 // for extension method
                AxisLimits autoScaledLimit = limits.AutoScale(dataCollection, true);
#pragma warning restore CS0618
				DebugSettings.Trace($"Scaling down from {limits.StopValue} to {autoScaledLimit.StopValue} absHold = {absHold}");

				return autoScaledLimit.Copy(AxisLimitOrigin.Hold);
			}
			else if (scaleUpCount >= 2)
			{
				scaleUpCount = 0;
#pragma warning disable CS0618 // for extension method
                AxisLimits autoScaledLimit = limits.AutoScale(dataCollection, true);
#pragma warning restore CS0618
				DebugSettings.Trace($"Scaling up from {limits.StopValue} to {autoScaledLimit.StopValue} absHold = {absHold}");
				return autoScaledLimit.Copy(AxisLimitOrigin.Hold);
			}
			
				// When no rescale is triggered only the start is widened downward, rounded by
				// MakeNice, so low values that fall below the axis become visible without moving
				// the stop.
				if (newValidStartValue < limits.StartValue)
				{
					float adjustedStartValue = limits.MakeNice(newValidStartValue, -1);
					if (adjustedStartValue != limits.StartValue)
					{
						DebugSettings.Trace($"Correcting start from {limits.StartValue} to {adjustedStartValue}");
						limits = limits.SetRange(adjustedStartValue, limits.StopValue);
					}
				}
			

			return limits.Copy(AxisLimitOrigin.Hold);
		}

		private IAxisDataCollection CreateMultiVerticalAxisData(IGraphDataCollection dataCollection)
		{
			if (dataCollection == null)
			{
				return null;
			}

			// Data items are grouped by level unit; items without a unit or with an empty one
			// share the "_nounit" group, which becomes an empty axis label.
			var unitDataGroupLookUp = new Dictionary<string, IList<IGraphData>>();

			foreach (IGraphData item in dataCollection)
			{
				if (!item.PropertyMap.GetValue(PropertyMap.LevelUnit, out string unit))
				{
					unit = "_nounit";
				}

				if (string.IsNullOrEmpty(unit))
				{
					unit = "_nounit";
				}

				if (unitDataGroupLookUp.Keys.Contains(unit) == false)
				{
					unitDataGroupLookUp.Add(unit, new List<IGraphData>());
				}

				unitDataGroupLookUp[unit].Add(item);
			}

			IAxisDataCollection oldAxis = VerticalAxisData;
			var axisDataCollection = new LinkedList<AxisData>();
			foreach (KeyValuePair<string, IList<IGraphData>> kv in unitDataGroupLookUp)
			{
				string levelUnit = kv.Key;
				IGraphDataCollection levelUnitData = GraphDataCollection.Create(kv.Value);
				// An existing axis for the same unit is reused, and only auto-scaled again when
				// its limits are not user-set, so user choices survive new data.
				AxisData oldAxisData = oldAxis?[levelUnit];

				if (oldAxisData == null)
				{
					IGraphData data = levelUnitData.FirstOrDefault();
					AxisLimits limits =
						data?.PropertyMap.GetValueOrNull<AxisLimits>(PropertyMap.LevelAxisLimits);

					if (limits == null)
					{
						limits = new LinearAxisLimits(0f, 1f, AxisLimitOrigin.Initial);
					}

					string unitType =
						data?.PropertyMap.GetValueOrNull<string>(PropertyMap.LevelUnitType);
					string propLimitsPost = data?.PropertyMap.GetValueOrNull<string>(PropertyMap.PostfixUnit);


					// Initial limits are replaced by cached limits for the unit, or by
					// auto-scaling when nothing is cached.
					if (limits.Origin == AxisLimitOrigin.Initial)
					{
						limits = TryGetResentLimits(levelUnit, levelUnitData, out AxisLimits lastLimits)
							? lastLimits : limits.AutoScale(levelUnitData, true);
						if (string.IsNullOrEmpty(propLimitsPost))
						{
							propLimitsPost = limits.PostFix;
						}
					}

					Debug.Assert(limits != null);
					if (string.IsNullOrEmpty(propLimitsPost) == false)
					{
						limits = limits.Copy(propLimitsPost);
					}
					// Only the first axis created in this pass gets true as the last constructor
					// argument, since the collection is still empty at that point.
					oldAxisData = new AxisData(limits,
						(levelUnit == "_nounit") ? string.Empty : levelUnit,
						unitType, false, !axisDataCollection.Any());
				}
				else if (oldAxisData.Limits != null &&
				         oldAxisData.Limits.Origin.IsUserSet() == false)
				{
					oldAxisData.Limits = oldAxisData.Limits?.AutoScale(levelUnitData, true);
				}
				axisDataCollection.AddLast(oldAxisData);
			}

			return AxisDataCollection.CreateFixed(axisDataCollection);
		}

		/// <summary>
		/// Default false, multiple inheritances overrides this method!
		/// </summary>
		/// <returns></returns>
		protected virtual bool GetBuildMultiVerticalAxis()
		{
			return false;
		}

		/// <summary>
		/// Default false, multiple inheritances overrides this method!
		/// </summary>
		/// <returns></returns>
		protected virtual bool GetIsVerticalMaxHoldEnabled()
		{
			return false;
		}

		/// <summary>
		/// Default false, multiple inheritances overrides this method!
		/// </summary>
		/// <returns></returns>
		protected virtual bool GetCacheLastUsedAxis(out string group)
		{
			group = default;
			return false;
		}

		internal bool GetInternalCacheLastUsedAxis(out string group)
		{
			return GetCacheLastUsedAxis(out group);
		}

		public IGraphDataCollection SecondaryData
		{
			get { return secondaryData; }
			// Unlike SetData this setter neither runs transformations nor changes reference
			// counts.
			protected set
			{
				if (secondaryData != null &&
					secondaryData.Equals(value))
				{
					return;
				}

				if (secondaryData == null && value == null)
				{
					return;
				}

				IGraphDataCollection _oldData = secondaryData;
				secondaryData = value;
				if (IsUpdateEnabled)
				{
					NotifySecondaryDataChanged(_oldData, value);
					NotifyPropertyChanged(nameof(SecondaryData));
				}
			}
		}

		private IGraphDataCollectionPair RunTransformationsCore(
			IPropertyMap storage, bool nameChanged, bool allowSetData = true)
		{
			var start = new GraphDataCollectionPair(Data, SecondaryData);
			var transformed = Transform(start, Transformation, storage);

			// Allow setting this later.
			if (allowSetData)
			{
				SetTransformedData(transformed.First, nameChanged);
				SetTransformedSecondaryData(transformed.Second);
			}

			// Default handler.
			OnTransformationFinished(storage);

			return transformed;
		}

		protected void RunTransformations(IPropertyMap storage)
		{
			RunTransformationsCore(storage, false);
		}

		protected void RunTransformations(IPropertyMap storage, bool nameChanged)
		{
			RunTransformationsCore(storage, nameChanged);
		}

		protected void RerunTransformations()
		{
			IPropertyMap pm = CreateTransformationInfo();
			pm.SetValue(PropertyMap.ReRun, true);
			RunTransformations(pm, true);
		}

		/// <summary>
		/// Used e.g. when axis-limits are manualy set (prior to this we did not
		/// know which limits that was used, but now we do - see: this.VerticalAxisLimits)
		/// </summary>
		protected void FakeNewData()
		{
			if (AxisDataCollection.HasUserSetLimits(VerticalAxisData))
			{
				VerticalAxisData.Set(AxisDataCollection.CreateFixed());
			}
			SetData(GraphDataCollection.Create(Data), true);
		}


		/// <summary>
		/// Used for one-stop-access to the traces graph data. Leave to null
		/// for the composite graph data types not having data, see
		/// CompositeGraphDataMultiple.
		/// </summary>
		/// <returns></returns>
		public IGraphData FirstOrDefaultData()
		{
			if (Data == null)
			{
				return null;
			}
			return Data.FirstOrDefault();
		}
		
		/// <summary>
		/// Returns true if this method is overridden
		/// </summary>
		/// <returns></returns>
		public virtual bool GetPreferredDefaultRenderStyle(out GraphRenderStyle renderStyle)
		{
			renderStyle = GraphRenderStyle.Curve;
			return false;
		}

		/// <summary>
		/// Returns true if this method is overridden
		/// </summary>
		/// <returns></returns>
		public virtual bool GetPreferredOverlayRenderStyle(out GraphRenderStyle renderStyle)
		{
			renderStyle = GraphRenderStyle.Curve;
			return false;
		}

		/// <summary>
		/// Returns true if this method is overridden
		/// </summary>
		/// <returns></returns>
		public virtual bool GetPreferredSelectionMode(out RenderSelectionMode selectionMode)
		{
			selectionMode = RenderSelectionMode.Bold;
			return false;
		}

		/// <summary>
		/// Returns true if this method is overridden
		/// </summary>
		/// <returns></returns>
		public virtual bool GetDebugInfo(out string info)
		{
			info = string.Empty;
			return false;
		}

		/// <summary>
		/// This value is given from the presentation layer.
		/// </summary>
		public GraphRenderStyle RenderStyle
		{
			get
			{
				return renderStyle;
			}
			set
			{
				if (renderStyle == value)
				{
					return;
				}
				renderStyle = value;
				NotifyPropertyChanged(nameof(RenderStyle));
			}
		}

		/// <summary>
		/// For tasks that shouldn't be executed in the constructor.
		/// </summary>
		public virtual void Update()
		{ }

		public string HorizontalAxisLabel
		{
			get
			{
				return horizontalAxisData.Label;
			}
			set
			{
				if (horizontalAxisData == null)
				{
					return;
				}

				if (value == horizontalAxisData.Label)
				{
					return;
				}

				horizontalAxisData.Label = value;
				NotifyPropertyChanged(nameof(HorizontalAxisLabel));
			}
		}

		public AxisLimits HorizontalAxisLimits
		{
			get
			{
				return horizontalAxisData?.Limits;
			}
			set
			{
				if (horizontalAxisData == null)
				{
					return;
				}

				if (AxisLimits.Equals(horizontalAxisData.Limits, value))
				{
					return;
				}

				horizontalAxisData.Limits = value;
				NotifyPropertyChanged(nameof(HorizontalAxisLimits));
			}
		}


		public AxisData HorizontalAxisData
		{
			get
			{
				return horizontalAxisData;
			}
		}

		public AxisType VerticalAxisType
		{
			get
			{
				AxisData firstAxisData = verticalAxisData?.FirstOrDefault();

				if (firstAxisData == null)
				{
					return AxisType.Unknown;
				}

				return firstAxisData.AxisType;
			}
		}


		public string VerticalAxisLabel
		{
			get
			{
				return verticalAxisData?.FirstOrDefault()?.Label;
			}
			set
			{
				// The label is set directly on the axis data's synchronization context and
				// marshalled there with a blocking Send otherwise.
				if (verticalAxisData.SynchronizationContext.Equals(SynchronizationContext.Current))
				{
					// This is only safe since we know for sure that none of teh sub-messages
					// will notify wpf / nesting a call.
					SetVerticalAxisLabel(value);
				}
				else
				{
					verticalAxisData.SynchronizationContext.Send(SetVerticalAxisLabel, value);
				}
			}
		}

		private void SetVerticalAxisLabel(object param)
		{
			AxisData firstAxisData = verticalAxisData?.FirstOrDefault();

			if (firstAxisData == null)
			{
				return;
			}

			if (string.Equals(firstAxisData.Label, (string)param))
			{
				return;
			}

			firstAxisData.Label = (string)param;
		}


		public AxisLimits VerticalAxisLimits
		{
			get
			{
				return verticalAxisData?.FirstOrDefault()?.Limits;
			}
			set
			{
				// Same marshalling as VerticalAxisLabel; Send blocks until the limits are set on
				// the axis data's context.
				if (verticalAxisData.SynchronizationContext.Equals(SynchronizationContext.Current))
				{
					// This is only safe since we know for sure that none of teh sub-messages
					// will notify wpf / nesting a call.
					SetVerticalAxisLimits(value);
				}
				else
				{
					verticalAxisData.SynchronizationContext.Send(SetVerticalAxisLimits, value);
				}
			}
		}

		private void SetVerticalAxisLimits(object param)
		{
			AxisData firstAxisData = verticalAxisData?.FirstOrDefault();

			if (firstAxisData == null)
			{
				return;
			}

			AxisLimits newLimits = (AxisLimits)param;

			if (AxisLimits.Equals(firstAxisData.Limits, newLimits))
			{
				return;
			}

			firstAxisData.Limits = newLimits;
		}

		/// <summary>
		/// Only the first vertical axis is subscribed, so changes on other axes of a multi-axis
		/// collection raise no property notifications here.
		/// </summary>
		private void SubscribeToFirstVerticalAxisData()
		{
			AxisData axisData = verticalAxisData?.FirstOrDefault();
			if (axisData != null)
			{
				axisData.PropertyChanged += OnFirstAxisDataPropertyChanged;
			}
		}

		private void OnFirstAxisDataPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(AxisData.Limits))
			{
				if (sender is AxisData axisData && axisData.Limits != null)
				{
					// User-set limits are cached per label and data group so later data of the
					// same unit can reuse them; switching back to auto-scale removes the cache
					// entry.
					if (axisData.Limits.Origin.IsUserSet())
					{
						TrySetResentLimits(axisData.Label, Data, axisData.Limits);
					}

					if (axisData.Limits.Origin == AxisLimitOrigin.Autoscale)
					{
						TryRemoveResentLimits(axisData.Label, Data);
					}
				}

				NotifyPropertyChanged(nameof(VerticalAxisLimits));
			}

			if (e.PropertyName == nameof(AxisData.Label))
			{
				NotifyPropertyChanged(nameof(VerticalAxisLabel));
			}

			if (e.PropertyName == nameof(AxisData.AxisType))
			{
				NotifyPropertyChanged(nameof(VerticalAxisType));
			}
		}

		public AxisData SecondaryVerticalAxisData
		{
			get
			{
				return secondaryVerticalAxisData;
			}
		}
		public string SecondaryVerticalAxisLabel
		{
			get
			{
				return secondaryVerticalAxisData?.Label;
			}
			set
			{
				if (secondaryVerticalAxisData == null)
				{
					return;
				}

				secondaryVerticalAxisData.Label = value;
				NotifyPropertyChanged(nameof(SecondaryVerticalAxisLabel));
			}
		}

		public AxisLimits SecondaryVerticalAxisLimits
		{
			get
			{
				return secondaryVerticalAxisData?.Limits;
			}
			set
			{
				if (secondaryVerticalAxisData == null)
				{
					return;
				}

				secondaryVerticalAxisData.Limits = value;
				NotifyPropertyChanged(nameof(SecondaryVerticalAxisLimits));
			}
		}

		public AxisType SecondaryVerticalAxisType
		{
			get
			{
				if (secondaryVerticalAxisData == null)
				{
					return AxisType.Unknown;
				}

				return secondaryVerticalAxisData.AxisType;
			}
		}

		/// <summary>
		/// All axis-data used for display.
		/// </summary>
		public IAxisDataCollection VerticalAxisData
		{
			get
			{
				return verticalAxisData;
			}
		}
		public ScrollResult Scroll(int dir)
		{
			return OnScroll(dir);
		}

		public void Synchronize(float value, string unit)
		{
			OnSynchronize(value, unit);
		}

		/// <summary>
		/// Mostly used by multiple inheritance.
		/// </summary>
		/// <param name="data"></param>
		internal void MergeData(IEnumerable<IGraphData> data)
		{
			SetData(GraphDataFactory.MergeCollection(Data, data), true);
		}

		/// <summary>
		/// Mostly used by multiple inheritance.
		/// </summary>
		/// <param name="data"></param>
		internal void SubstractData(IEnumerable<IGraphData> data)
		{
			SetData(GraphDataFactory.SubstractCollection(Data, data), true);
		}

		public AxisScaleBehavior VerticalAxisScaleBehavior
		{
			get
			{
				// Always reports AutoScaleMaxHold, and the setter ignores its value.
				return AxisScaleBehavior.AutoScaleMaxHold;
			}
			set
			{ }
		}

		public delegate void DataChangedEventHandler(
			object sender, GraphDataChangedEventArgs e);
		public event DataChangedEventHandler DataChanged;

		private void NotifyDataChanged(
			IGraphDataCollection oldData, IGraphDataCollection newData, bool nameChanged)
		{
			DataChanged?.Invoke(this, new GraphDataChangedEventArgs(oldData, newData, nameChanged));
		}

		public delegate void DataSkippedEventHandler(
			object sender);

		public event DataChangedEventHandler TransformedDataChanged;

		private void NotifyTransformedDataChanged(
			IGraphDataCollection oldData, IGraphDataCollection newData, bool nameChanged)
		{
			TransformedDataChanged?.Invoke(this, new GraphDataChangedEventArgs(oldData, newData, nameChanged));
		}

		public delegate void SecondaryDataChangedEventHandler(
			object sender, GraphDataChangedEventArgs e);
		public event SecondaryDataChangedEventHandler SecondaryDataChanged;

		private void NotifySecondaryDataChanged(
			IGraphDataCollection oldData, IGraphDataCollection newData)
		{
			SecondaryDataChanged?.Invoke(this, new GraphDataChangedEventArgs(oldData, newData));
		}

		public event SecondaryDataChangedEventHandler TransformedSecondaryDataChanged;

		private void NotifyTransformedSecondaryDataChanged(
			IGraphDataCollection oldData, IGraphDataCollection newData)
		{
			TransformedSecondaryDataChanged?.Invoke(this, new GraphDataChangedEventArgs(oldData, newData));
		}

		public delegate void OverlaysChangedEventHandler(
			object sender, GraphDataChangedEventArgs e);
		public event OverlaysChangedEventHandler OverlaysChanged;

		private void NotifyOverlaysChanged(
			IGraphDataCollection oldData, IGraphDataCollection newData)
		{
			OverlaysChanged?.Invoke(this, new GraphDataChangedEventArgs(oldData, newData));
		}

		public event DataSkippedEventHandler DataSkipped;
		protected void NotifyDataSkipped()
		{
			DataSkipped?.Invoke(this);
		}

		public delegate void MarkersChangedEventHandler(object sender,
		                                                MarkersChangedEventArgs e);
		public event MarkersChangedEventHandler MarkersChanged;

		private void NotifyMarkersChanged(IMarkerCollection oldData,
		                                  IMarkerCollection newData)
		{
			MarkersChanged?.Invoke(this, new MarkersChangedEventArgs(oldData, newData));
		}


		private readonly IPropertyMap internalPropertyMap = PRIROLOR.Platform.Presentation.Contour.InternalPropertyMap.Create();

		/// <summary>
		/// Values the graph keeps with the data (e.g. the main cursor position).
		/// </summary>
		internal IPropertyMap InternalPropertyMap
		{
			get { return internalPropertyMap; }
		}

		protected virtual IPropertyMap CreateTransformationInfo()
		{
			return PRIROLOR.Platform.Presentation.Contour.InternalPropertyMap.Create();
		}

		protected virtual void OnTransformationFinished(IPropertyMap map)
		{
			// nop
		}

		protected virtual void OnBeforeNewData()
		{
			// nop
		}

		protected virtual void OnNewData(IGraphDataCollection dataCollection)
		{
			// nop
		}

		protected virtual void OnNewOverlays(IGraphDataCollection dataCollection)
		{
			// nop
		}

		protected virtual void OnNewMarkers(IMarkerCollection rangeCollection)
		{
			// nop
		}

		protected override void OnDispose()
		{
			base.OnDispose();

			// Dispose clears the data and overlays through their setters so their reference counts
			// are released; SetData does nothing here while updates are disabled.
			instanceCount--;

			SetData(null, null, false);

			Overlays = null;
		}

		protected override CompositeData OnClone()
		{
			return new CompositeGraphData(this);
		}

		protected virtual ScrollResult OnScroll(int dir)
		{
			return null;
		}

		protected virtual void OnSynchronize(float value, string unit)
		{
			// nop
		}

		internal static IGraphDataCollectionPair Transform(
			IGraphDataCollectionPair dataCollectionPair,
			TransformContainer transformContainer,
			IPropertyMap storage)
		{
			if (dataCollectionPair == null)
			{
				return null;
			}

			// Empty pairs, a null container and a container with no transforms return the input
			// unchanged instead of a copy.
			if (dataCollectionPair.IsEmpty())
			{
				return dataCollectionPair;
			}

			if (transformContainer == null)
			{
				return dataCollectionPair;
			}

			if (transformContainer.Any() == false)
			{
				return dataCollectionPair;
			}

			IGraphDataCollectionPair result = dataCollectionPair;

			// The 'PrepareTransformation' phase is needed for transforms
			// combinations like Moving average and short time fourier analysis
			// to work. The first phase is used to transform of a transform and
			// the second phase takes into account the actual parent
			// transformation.
			foreach (var item in transformContainer.Sorted())
			{
				if (item.IsEnabled)
				{
					IGraphDataTransform transform = Transformers.GetTransform<IGraphDataTransform>(item.Name);
					if (transform != null)
					{
						transform.PrepareTransform(result, null, storage);
					}
				}
			}

			foreach (var item in transformContainer.Sorted())
			{
				if (item.IsEnabled)
				{
					IGraphDataTransform transform = Transformers.GetTransform<IGraphDataTransform>(item.Name);
					if (transform != null)
					{
						result = transform.Transform(result, item, storage);
					}
				}
			}

			return result;
		}
	}
}
