/*
 * Defines the one-argument Cosine formula function. RTCosFunctionInfo holds the metadata shown to
 * users: name, localized description and example, and math category. It also declares accepted
 * input kinds and result kinds, and validates operands in CreateRTFunction before constructing an
 * RTCosFunction. The input can be a scalar or sync, async or CAN samples. The result can be sync
 * samples, async samples or a scalar. RTCosFunction only supplies the engine operation code Cos to
 * its base class.
 */
namespace Perception.RTFormulaDatabase.StandardFunctions
{
  #region Implementation **********************************************************
  /// <summary>
  /// For a description see RTCosFunctionInfo.
  /// </summary>
  public sealed class RTCosFunctionInfo : Functions.IRTFunctionInfo
  {
    #region Public static members ***********************************************
    /// <summary>
    /// Static, so the name is available without an instance. The interface property forwards here,
    /// and all error messages built below name the function with it.
    /// </summary>
    public static string Name { get { return "Cosine"; } }
    #endregion

    #region IRTFunctionInfo Members **********************************************
    string Functions.IRTFunctionInfo.Name { get { return Name; } }

    public string Description
    {
      get
      {
        return string.Format(RTFormulaDatabase.Properties.Resources.IDSDescriptionCos,
                             ParameterNames[0]);
      }
    }

    /// <summary>
    /// Accepted kinds for the one operand, as combined flags. Each read builds a new array.
    /// </summary>
    public Functions.RTFunctionInputParameterType[] ParameterTypes
    {
      get
      {
        return new Functions.RTFunctionInputParameterType[] { Functions.RTFunctionInputParameterType.Scalar | Functions.RTFunctionInputParameterType.SyncSamples | Functions.RTFunctionInputParameterType.AsyncSamples | Functions.RTFunctionInputParameterType.CANSamples};
      }
    }

    public Functions.RTFunctionOutputParameterType ResultValueType
    {
      get
      {
        return Functions.RTFunctionOutputParameterType.SyncSamples | Functions.RTFunctionOutputParameterType.AsyncSamples | Functions.RTFunctionOutputParameterType.Scalar;
      }
    }

    public string[] ParameterDescriptions { get { return new string[] { RTFormulaDatabase.Properties.Resources.IDSParamInput }; } }

    public int MinimumParameterCount { get { return 1; } }

    /// <summary>
    /// Returns a new RTCosFunction when validation passes. Otherwise it returns null with errorInfo
    /// describing the first problem found: null operands, too few, too many, or a wrong operand
    /// kind.
    /// </summary>
    public RTFDBChannelBase CreateRTFunction(Perception.ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, ParseStackItems.RTParseStackItem[] operands, out FormulaDatabase.Support.ErrorInfo errorInfo)
    {
      RTFDBChannelBase result = null;

      errorInfo = null;
      if (operands == null)
      {
        string errorTemplate = RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
        // A null operand array is reported as zero given against one required.
        string error = string.Format(errorTemplate, Name, 1, 0);
        errorInfo = new FormulaDatabase.Support.ErrorInfo(FormulaDatabase.Support.ErrorStatus.Error, FormulaDatabase.Support.ErrorType.InvalidFunctionParameter, error);
      }
      else if (operands.Length < MinimumParameterCount)
      {
        string errorTemplate = RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
        string error = string.Format(errorTemplate, Name, MinimumParameterCount, operands.Length);
        errorInfo = new FormulaDatabase.Support.ErrorInfo(FormulaDatabase.Support.ErrorStatus.Error, FormulaDatabase.Support.ErrorType.InvalidFunctionParameter, error);
      }
      else if (operands.Length > ParameterNames.Length)
      {
        // The bound comes from ParameterNames.Length, which is one. Two operands would report 1
        // expected and 2 given.
        string errorTemplate = RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH;
        string error = string.Format(errorTemplate, Name, ParameterNames.Length, operands.Length);
        errorInfo = new FormulaDatabase.Support.ErrorInfo(FormulaDatabase.Support.ErrorStatus.Error, FormulaDatabase.Support.ErrorType.InvalidFunctionParameter, error);
      }
      else
      {
        // With a minimum and maximum of one, the single operand is always passed to
        // CheckParameter, even if it is null.
        for (int i = 0; i < operands.Length; i++)
          if (i + 1 <= MinimumParameterCount || operands[i] != null)
          {
            errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i], ParameterNames[i], Name);
            if (errorInfo != null)
              break;
          }
      }
      // Construction happens only when no check set errorInfo.
      if (errorInfo == null)
        result = new RTCosFunction(mf, channel, operands, this);
      return result;
    }

    public string Category
    {
      get
      {
        return RTFormulaDatabase.Properties.Resources.IDSCategoryMath;
      }
    }

    public string Example
    {
      get
      {
        return string.Format(RTFormulaDatabase.Properties.Resources.IDSExampleCos, Name);
      }
    }

    #endregion

    /// <summary>
    /// Its length is the upper argument bound used in CreateRTFunction. The entry names the operand
    /// in Description and check messages.
    /// </summary>
    public string[] ParameterNames
    {
      get
      {
        return new string[] { RTFormulaDatabase.Properties.Resources.IDSParamNameInput1 };
      }
    }
  }

  /// <summary>
  /// Cos = cos.
  /// </summary>
  public class RTCosFunction : RTFunctionBase
  {
    #region Methods **************************************************************
    /// <summary>
    /// Internal constructor, so instances come from inside this assembly after validation by the
    /// info object.
    /// </summary>
    internal RTCosFunction(Perception.ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel, ParseStackItems.RTParseStackItem[] operands, Functions.IRTFunctionInfo functionInfo) : base(mf, channel, operands, functionInfo) { }
    /// <summary>
    /// The engine operation code this function contributes to its base class: Cos.
    /// </summary>
    protected override Perception.ILO.Engine.CtrlRTFormulaDBOperation Operation { get { return Perception.ILO.Engine.CtrlRTFormulaDBOperation.Cos; } }
    #endregion
  }
  #endregion
}
