namespace PRIROLOR.Platform.Presentation.Contour{/// <summary>
/// A class which can be used to add items to a PropertyMap
/// </summary>
public static class PropertyMap{public static string LevelUnit="LevelUnit";public static string LevelAxisLimits="LevelAxisLimits";public static string DomainAxisLimits="DomainAxisLimits";public static string OriginalLevelAxisLimits="OriginalLevelAxisLimits";public static string OriginalDomainAxisLimits="OroginalDomainAxisLimits";public static string LevelUnitType="LevelUnitType";public static string PostfixUnit="PostfixUnit";public static string IsReference="IsReference";public static string IsXmlRestored="IsXmlRestored";public static string DotColor="DotColor";public static string Warning="Warning";public static string Info="Info";public static string UserIcon="UserIcon";public static string UserId="UserId";public static string SourceName="SourceName";public static string CPB_A="AnalysisBand_A";public static string CPB_L="AnalysisBand_L";public static string ReRun="ReRun";public static string dBReference="dBReference";public static string Compressible="Compressible";public static string TotalLevelRange="TotalLevelRange";public static string OverlayColor="OverlayColor";public static string GraphStyle="GraphStyle";public static string MainCursorPos="MainCursorPos";public static string TotalAbs="TotalAbs";public static string HorizontalDataAxis="horizontalDataAxis";public static string VerticalDataAxis="verticalDataAxis";public static string GraphColor="GraphColor";/// <summary>Gets the Vertical linear delta stored in the plotdata.</summary>
/// <param name="owner">The plotdata to get the values from.</param>
/// <param name="def">The default value to return if the retrieval of the value was unsuccessfull..</param>
public static float GetVerticalLinearDelta(object owner, float def){IPlotData plotData=owner as IPlotData;if(plotData==null){return def;}float value=0;if(!plotData.PropertyMap.GetValue<float>("verticalLinearDelta", out value)){return def;}return value;}/// <summary>Set the vertical initial start for plotdata map</summary>
/// <param name="owner">The plotdata to set the value for.</param>
/// <param name="value">The value to set.</param>
public static void SetVerticalInitialStart(object owner, float value){IPlotData plotData=owner as IPlotData;if(plotData==null){return;}plotData.PropertyMap.SetValue("verticalInitialStart", value);}/// <summary>Get the Horizontal start index stored in the plotdata.</summary>
/// <param name="plotData">The plotdata to get the value from.</param>
public static int GetHorizontalStartIndex(IPlotData plotData){if(plotData==null){return 0;}int value=0;if(!plotData.PropertyMap.GetValue<int>("horizontalStartIndex", out value)){return 0;}return value;}/// <summary>Set the Horizontal start index stored in the plotdata.</summary>
/// <param name="plotData">The plotdata to set the index.</param>
/// <param name="index">the index that you want to set.</param>
public static void SetHorizontalStartIndex(IPlotData plotData, int index){if(plotData==null){return;}plotData.PropertyMap.SetValue("horizontalStartIndex", index);}/// <summary>Get the Vertical start index stored in the plotdata.</summary>
/// <param name="plotData">The plotdata to get the value from.</param>
public static int GetVerticalStartIndex(IPlotData plotData){if(plotData==null){return 0;}int value=0;if(!plotData.PropertyMap.GetValue<int>("verticalStartIndex", out value)){return 0;}return value;}/// <summary>Set the Vertical start index stored in the plotdata.</summary>
/// <param name="plotData">The plotdata to set the index.</param>
/// <param name="index">the index that you want to set.</param>
public static void SetVerticalStartIndex(IPlotData plotData, int index){if(plotData==null){return;}plotData.PropertyMap.SetValue("verticalStartIndex", index);}}}
