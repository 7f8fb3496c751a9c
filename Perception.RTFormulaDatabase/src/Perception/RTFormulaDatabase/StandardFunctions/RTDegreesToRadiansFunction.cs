/*
 * Defines the one-argument DegreesToRadians formula function. Every RTDegreesToRadiansFunctionInfo
 * member except the static Name is an explicit IRTFunctionInfo implementation, reachable only
 * through that interface. Operand validation is handed to
 * InputParameterHelper.CheckFixedArguments, and an RTDegreesToRadians is built only when that
 * returns no error. RTDegreesToRadians supplies the engine operation DegreesToRad to its base
 * class.
 */
namespace Perception.RTFormulaDatabase.StandardFunctions
{
  #region Implementation **********************************************************
  /// <summary>
  /// For a description see RTDegreesToRadiansFunctionInfo.
  /// </summary>
  public sealed class RTDegreesToRadiansFunctionInfo : Functions.IRTFunctionInfo
  {
    #region Public static members ***********************************************
    /// <summary>
    /// The only public member. Every other member is reached through IRTFunctionInfo.
    /// </summary>
    public static string Name { get { return "DegreesToRadians"; } }
    #endregion

    #region IRTFunctionInfo Members **********************************************
    string Functions.IRTFunctionInfo.Name { get { return Name; } }

    /// <summary>
    /// The cast is needed because ParameterNames is an explicit interface member and is not visible
    /// on this type directly.
    /// </summary>
    string Functions.IRTFunctionInfo.Description { get { return string.Format(RTFormulaDatabase.Properties.Resources.IDSDescriptionDegreesToRadians, (this as Functions.IRTFunctionInfo).ParameterNames[0]); } }

    Functions.RTFunctionInputParameterType[] Functions.IRTFunctionInfo.ParameterTypes
    {
      get
      {
        // A single flag set for the one operand, rebuilt on each read.
        return new Functions.RTFunctionInputParameterType[] { Functions.RTFunctionInputParameterType.Scalar | Functions.RTFunctionInputParameterType.SyncSamples | Functions.RTFunctionInputParameterType.AsyncSamples | Functions.RTFunctionInputParameterType.CANSamples };
      }
    }

    Functions.RTFunctionOutputParameterType Functions.IRTFunctionInfo.ResultValueType
    {
      get
      {
        return Functions.RTFunctionOutputParameterType.SyncSamples | Functions.RTFunctionOutputParameterType.AsyncSamples | Functions.RTFunctionOutputParameterType.Scalar;
      }
    }

    string[] Functions.IRTFunctionInfo.ParameterDescriptions { get { return new string[] { RTFormulaDatabase.Properties.Resources.IDSParamInput }; } }

    /// <summary>
    /// Passed along through this to CheckFixedArguments, together with the other interface members.
    /// </summary>
    int Functions.IRTFunctionInfo.MinimumParameterCount { get { return 1; } }

    /// <summary>
    /// Returns null with errorInfo set when CheckFixedArguments reports a problem. Otherwise it
    /// returns a new RTDegreesToRadians and errorInfo is null.
    /// </summary>
    RTFDBChannelBase Functions.IRTFunctionInfo.CreateRTFunction(Perception.ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, ParseStackItems.RTParseStackItem[] operands, out FormulaDatabase.Support.ErrorInfo errorInfo)
    {
      RTFDBChannelBase result = null;
      
      // Receives this info object, so the helper can read the counts, types and names declared
      // here. Name is the function name used in its messages.
      errorInfo = InputParameterHelper.CheckFixedArguments(this, Name , operands);
      if (errorInfo == null)
        result = new RTDegreesToRadians(mf, channel, operands, this);
      
      return result;
    }

    string Functions.IRTFunctionInfo.Category { get { return RTFormulaDatabase.Properties.Resources.IDSCategoryMath; } }

    string Functions.IRTFunctionInfo.Example { get { return string.Format(RTFormulaDatabase.Properties.Resources.IDSExampleDegreesToRadians, Name); } }

    /// <summary>
    /// One name, for the single operand. Description reads it through the interface.
    /// </summary>
    string[] Functions.IRTFunctionInfo.ParameterNames { get { return new string[] { RTFormulaDatabase.Properties.Resources.IDSParamNameInput1 }; } }

    #endregion
  }

  /// <summary>
  /// Calculates Pi/180 * x
  /// </summary>
  internal class RTDegreesToRadians : RTFunctionBase
  {
    #region Methods **************************************************************
    /// <summary>
    /// Internal class and constructor. Instances are created in this assembly, such as by the info
    /// object above.
    /// </summary>
    internal RTDegreesToRadians(Perception.ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel, ParseStackItems.RTParseStackItem[] operands, Functions.IRTFunctionInfo functionInfo) : base(mf, channel, operands, functionInfo) { }
    /// <summary>
    /// Selects the engine operation DegreesToRad.
    /// </summary>
    protected override Perception.ILO.Engine.CtrlRTFormulaDBOperation Operation { get { return Perception.ILO.Engine.CtrlRTFormulaDBOperation.DegreesToRad; } }
    #endregion
  }
  #endregion
}
