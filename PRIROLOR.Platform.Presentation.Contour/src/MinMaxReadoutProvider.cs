using System;
using System.Collections.Generic;
using System.Linq;

namespace PRIROLOR.Platform.Presentation.Contour{/// <summary>
/// A class that maintans the readout for the min and max value of the selected graphs
/// </summary>
public class MinMaxReadoutProvider:GeneralReadoutProvider{public static string InternalName="Min Max readout provider";readonly MinMaxReadoutProvider.MinMaxReadoutMode mode=MinMaxReadoutProvider.MinMaxReadoutMode.ShowMinMax;public MinMaxReadoutProvider(MinMaxReadoutProvider.MinMaxReadoutMode mode, int order):base(order){this.mode=mode;}public MinMaxReadoutProvider(MinMaxReadoutProvider.MinMaxReadoutMode mode):this(mode, 0){}public MinMaxReadoutProvider():this(MinMaxReadoutProvider.MinMaxReadoutMode.ShowMinMax, 0){}/// <summary>
/// Returns a value indicating how the Mode is configured.
/// </summary>
public MinMaxReadoutProvider.MinMaxReadoutMode Mode => mode;protected override string GetName()=>InternalName;protected override IEnumerable<Guid> GetKeys(){return new Guid[]{KeyMin, KeyMax};}protected override void OnFormatReadout(IReadoutData readoutData, IReadoutProviderData<IGraphDataCollection> extra, bool dataChanged){//Not correct data
// Nothing is recomputed unless the data changed, so the displayed values stay as they were.
if(readoutData==null){return;}//Skip if data did not change
if(!dataChanged){return;}//Try to find correct group
// The group is made visible before the data checks. Only the first graph in the collection is
// measured.
IReadoutGroup group=GetGroup(readoutData);if(group==null){return;}group.IsVisible=true;if(extra==null){return;}IGraphData data=extra.Data?.FirstOrDefault<IGraphData>();if(data==null){return;}// If selected graph has a max which is to high readouts must be adapted to alaow high values
// A value is shown only if the axis mapping accepts it. Without a mapping, or when GetArrayMinMax
// fails, both rows show "?".
float min=float.NaN;float max=float.NaN;float adaptedMin=float.NaN;float adaptedMax=float.NaN;bool isValidMin=false;bool isValidMax=false;IAxisMapping axisMapping=extra.AxisMapping;if(Normalize.GetArrayMinMax(data.GetValues(), out min, out max)){if(axisMapping!=null){string unitOfGraph;data.PropertyMap.GetValue(PropertyMap.LevelUnit, out unitOfGraph);isValidMin=axisMapping.Validate(min, unitOfGraph, AxisOrientation.Level, false, out adaptedMin);isValidMax=axisMapping.Validate(max, unitOfGraph, AxisOrientation.Level, false, out adaptedMax);}}string postfix=axisMapping!=null ? axisMapping.GetUnitText(AxisOrientation.Level, false) : string.Empty;if(mode==MinMaxReadoutProvider.MinMaxReadoutMode.ShowMin||mode==MinMaxReadoutProvider.MinMaxReadoutMode.ShowMinMax){IReadoutGroupItem minItem=group.Items[KeyMin];if(minItem==null){minItem=group.Items.Create(KeyMin, "Minimum", Order);}if(isValidMin){minItem.Value=string.Format("{0} {1}", FloatingPointString.Format(adaptedMin, 2, false), postfix);}else{minItem.Value="?";}}if(mode==MinMaxReadoutProvider.MinMaxReadoutMode.ShowMax||mode==MinMaxReadoutProvider.MinMaxReadoutMode.ShowMinMax){IReadoutGroupItem maxItem=group.Items[KeyMax];if(maxItem==null){maxItem=group.Items.Create(KeyMax, "Maximum", Order);}if(isValidMax){maxItem.Value=string.Format("{0} {1}", FloatingPointString.Format(adaptedMax, 2, false), postfix);}else{maxItem.Value="?";}}}static Guid KeyMin=Guid.Parse("{77B68282-60ED-48A0-8680-360F7DFD1BBC}");static Guid KeyMax=Guid.Parse("{12C9AE26-B2A2-4FE6-92E3-E600BC6D2A4A}");public enum MinMaxReadoutMode{/// <summary>
///Only minimum are shown
///</summary>
ShowMin,/// <summary>
///Only the max is shown
///</summary>
ShowMax,/// <summary>
///Minimum and maximum are shown
///</summary>
ShowMinMax,}}}
