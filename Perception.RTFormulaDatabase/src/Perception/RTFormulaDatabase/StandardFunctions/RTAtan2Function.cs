/*
 * Defines the two-argument ATan2 formula function. RTAtan2FunctionInfo supplies its name,
 * localized description, example, category, and the input and result kinds it accepts. Its
 * CreateRTFunction checks the parsed operands before building an RTAtan2Function. Both inputs
 * accept scalars and sync, async or CAN samples, and the result may be sync samples, async samples
 * or a scalar. RTAtan2Function only tells its base class which engine operation to run, so it is
 * built through the info object that checked the operands.
 */
namespace Perception.RTFormulaDatabase.StandardFunctions
{
  #region Implementation **********************************************************
  /// <summary>
  /// For a description see RTAtan2FunctionInfo.
  /// </summary>
  public sealed class RTAtan2FunctionInfo : Functions.IRTFunctionInfo
  {
    #region Public static members ***********************************************
    /// <summary>
    /// Static, so callers can get the function name without an instance. The interface property
    /// below forwards to it, and every error message built here uses it to name the function.
    /// </summary>
    public static string Name { get { return "ATan2"; } }
    #endregion

    #region IRTFunctionInfo Members **********************************************
    string Functions.IRTFunctionInfo.Name { get { return Name; } }

    public string Description
    {
      get
      {
        return string.Format(RTFormulaDatabase.Properties.Resources.IDSDescriptionAtan2,
                             ParameterNames[0], ParameterNames[1]);
      }
    }

    /// <summary>
    /// Entry i holds the accepted kinds for operand i, combined as flags. A new array is built on
    /// each read, so a caller changing it affects nothing later.
    /// </summary>
    public Functions.RTFunctionInputParameterType[] ParameterTypes
    {
      get
      {
        return new Functions.RTFunctionInputParameterType[] { Functions.RTFunctionInputParameterType.Scalar | Functions.RTFunctionInputParameterType.SyncSamples | Functions.RTFunctionInputParameterType.AsyncSamples | Functions.RTFunctionInputParameterType.CANSamples,
                                                              Functions.RTFunctionInputParameterType.Scalar | Functions.RTFunctionInputParameterType.SyncSamples | Functions.RTFunctionInputParameterType.AsyncSamples | Functions.RTFunctionInputParameterType.CANSamples };
      }
    }

    public Functions.RTFunctionOutputParameterType ResultValueType
    {
      get
      {
        return Functions.RTFunctionOutputParameterType.SyncSamples | Functions.RTFunctionOutputParameterType.AsyncSamples | Functions.RTFunctionOutputParameterType.Scalar;
      }
    }

    public string[] ParameterDescriptions { get { return new string[] { RTFormulaDatabase.Properties.Resources.IDSParamFirstInput, RTFormulaDatabase.Properties.Resources.IDSParamSecondInput };  } }

    public int MinimumParameterCount { get { return 2; } }

    /// <summary>
    /// Checks run in this order and stop at the first failure: null operands, too few, too many,
    /// then each operand's type. On failure it returns null with errorInfo set. Otherwise it
    /// returns a new RTAtan2Function and errorInfo is null.
    /// </summary>
    public RTFDBChannelBase CreateRTFunction( Perception.ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, ParseStackItems.RTParseStackItem[] operands, out FormulaDatabase.Support.ErrorInfo errorInfo )
    {
      RTFDBChannelBase result = null;

      errorInfo = null;
      if (operands == null)
      {
        string errorTemplate = RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
        // A null operand array is reported as zero arguments given against the two required.
        string error = string.Format(errorTemplate, Name, 2, 0);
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
        // The upper bound is the number of parameter names, two here. For example, three operands
        // produce the too-many message with 2 and 3.
        string errorTemplate = RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH;
        string error = string.Format(errorTemplate, Name, ParameterNames.Length, operands.Length);
        errorInfo = new FormulaDatabase.Support.ErrorInfo(FormulaDatabase.Support.ErrorStatus.Error, FormulaDatabase.Support.ErrorType.InvalidFunctionParameter, error);
      }
      else
      {
        // Positions below MinimumParameterCount are always checked, and later ones only when not
        // null. Both counts are two here, so every operand is checked. ParameterTypes[i] and
        // ParameterNames[i] must line up with operand i.
        for (int i = 0; i < operands.Length; i++)
          if (i + 1 <= MinimumParameterCount || operands[i] != null)
          {
            errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i], ParameterNames[i], Name);
            if (errorInfo != null)
              break;
          }
      }
      // errorInfo is still null only when every check passed, so no function object is built for
      // bad input.
      if (errorInfo == null)
        result = new RTAtan2Function(mf, channel, operands, this);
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
        return string.Format(RTFormulaDatabase.Properties.Resources.IDSExampleAtan2, Name);
      }
    }

    #endregion

    /// <summary>
    /// This length sets the upper argument count in CreateRTFunction. The entries name the operands
    /// in Description and in type-check messages.
    /// </summary>
    public string[] ParameterNames
    {
      get
      {
        return new string[] { RTFormulaDatabase.Properties.Resources.IDSParamNameInput1,
                              RTFormulaDatabase.Properties.Resources.IDSParamNameInput2 };
      }
    }
  }

  /// <summary>
  /// ATan2 = atan2.
  /// </summary>
  public class RTAtan2Function : RTFunctionBase
  {
    #region Methods **************************************************************
    internal RTAtan2Function(Perception.ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel, ParseStackItems.RTParseStackItem[] operands, Functions.IRTFunctionInfo functionInfo) : base(mf, channel, operands, functionInfo) { }
    /// <summary>
    /// The one thing this class adds to its base: the engine operation code, Atan2.
    /// </summary>
    protected override Perception.ILO.Engine.CtrlRTFormulaDBOperation Operation { get { return Perception.ILO.Engine.CtrlRTFormulaDBOperation.Atan2; } }
    #endregion
  }
  #endregion
}
