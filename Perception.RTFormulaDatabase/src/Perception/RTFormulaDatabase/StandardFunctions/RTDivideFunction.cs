/*
 * Defines the two-argument Divide formula function. RTDivideFunctionInfo provides its name,
 * localized description and example, math category, and operand and result kinds. Its
 * CreateRTFunction checks the operand count and each operand's kind, then builds an
 * RTDivideFunction. Both operands accept scalars or sync, async or CAN samples. The result may be
 * sync samples, async samples or a scalar. RTDivideFunction only names the engine operation,
 * Divide, for its base class.
 */
namespace Perception.RTFormulaDatabase.StandardFunctions
{
  #region Implementation **********************************************************
  /// <summary>
  /// For a description see RTDivideFunctionInfo.
  /// </summary>
  public sealed class RTDivideFunctionInfo : Functions.IRTFunctionInfo
  {
    #region Public static members ***********************************************
    /// <summary>
    /// Static, so the name can be read without an instance. The interface property forwards here,
    /// and the error messages below use it.
    /// </summary>
    public static string Name { get { return "Divide"; } }
    #endregion

    #region IRTFunctionInfo Members **********************************************
    string Functions.IRTFunctionInfo.Name { get { return Name; } }

    public string Description
    {
      get
      {
        return string.Format(RTFormulaDatabase.Properties.Resources.IDSDescriptionDivide,
                             ParameterNames[0], ParameterNames[1]);
      }
    }

    /// <summary>
    /// Entry i gives the accepted kinds for operand i and is paired by index with ParameterNames in
    /// CreateRTFunction. A new array is built on each read.
    /// </summary>
    public Functions.RTFunctionInputParameterType[] ParameterTypes
    {
      get
      {
        return new Functions.RTFunctionInputParameterType[] { Functions.RTFunctionInputParameterType.Scalar | Functions.RTFunctionInputParameterType.SyncSamples | Functions.RTFunctionInputParameterType.AsyncSamples | Functions.RTFunctionInputParameterType.CANSamples,
                                                              Functions.RTFunctionInputParameterType.Scalar | Functions.RTFunctionInputParameterType.SyncSamples | Functions.RTFunctionInputParameterType.AsyncSamples | Functions.RTFunctionInputParameterType.CANSamples};
      }
    }

    public Functions.RTFunctionOutputParameterType ResultValueType
    {
      get
      {
        return Functions.RTFunctionOutputParameterType.SyncSamples | Functions.RTFunctionOutputParameterType.AsyncSamples | Functions.RTFunctionOutputParameterType.Scalar;
      }
    }

    /// <summary>
    /// Entry 0 labels the first operand and entry 1 the second, in Description and in type-check
    /// messages. The length of two is also the upper argument bound.
    /// </summary>
    public string[] ParameterNames
    {
      get
      {
        return new string[] { RTFormulaDatabase.Properties.Resources.IDSParamNameDividend,
                              RTFormulaDatabase.Properties.Resources.IDSParamNameDivisor };
      }
    }

    public string[] ParameterDescriptions
    {
      get { return new string[] { RTFormulaDatabase.Properties.Resources.IDSParamDividend, RTFormulaDatabase.Properties.Resources.IDSParamDivisor }; }
    }

    /// <summary>
    /// Equal to the number of parameter names, so exactly two operands are accepted.
    /// </summary>
    public int MinimumParameterCount { get { return 2; } }

    /// <summary>
    /// Validation stops at the first failure: null operands, fewer than two, more than two, then a
    /// wrong kind for either operand. On failure it returns null with errorInfo set. Otherwise it
    /// returns a new RTDivideFunction.
    /// </summary>
    public RTFDBChannelBase CreateRTFunction( Perception.ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, ParseStackItems.RTParseStackItem[] operands, out FormulaDatabase.Support.ErrorInfo errorInfo )
    {
      RTFDBChannelBase result = null;

      errorInfo = null;
      if (operands == null)
      {
        string errorTemplate = RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
        // A null operand array is reported as zero arguments given against two required.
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
        // For example, three operands give the too-many message with 2 expected and 3 given.
        string errorTemplate = RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH;
        string error = string.Format(errorTemplate, Name, ParameterNames.Length, operands.Length);
        errorInfo = new FormulaDatabase.Support.ErrorInfo(FormulaDatabase.Support.ErrorStatus.Error, FormulaDatabase.Support.ErrorType.InvalidFunctionParameter, error);
      }
      else
      {
        // Both positions are below MinimumParameterCount, so both operands are checked even when
        // null. The loop ends at the first error.
        for (int i = 0; i < operands.Length; i++)
          if (i + 1 <= MinimumParameterCount || operands[i] != null)
          {
            errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i], ParameterNames[i], Name);
            if (errorInfo != null)
              break;
          }
      }
      // errorInfo is null here only when every check passed.
      if (errorInfo == null)
        result = new RTDivideFunction(mf, channel, operands, this);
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
        return string.Format(RTFormulaDatabase.Properties.Resources.IDSExampleDivide, Name);
      }
    }

    #endregion
  }

  /// <summary>
  /// Divide(x,y): x/y
  /// </summary>
  public class RTDivideFunction : RTFunctionBase
  {
    #region Methods **************************************************************
    /// <summary>
    /// Internal constructor, so the validating info object in this assembly is the way to create
    /// one.
    /// </summary>
    internal RTDivideFunction(Perception.ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel, ParseStackItems.RTParseStackItem[] operands, Functions.IRTFunctionInfo functionInfo) : base(mf, channel, operands, functionInfo) { }
    /// <summary>
    /// The engine operation code this class passes to its base: Divide.
    /// </summary>
    protected override Perception.ILO.Engine.CtrlRTFormulaDBOperation Operation { get { return Perception.ILO.Engine.CtrlRTFormulaDBOperation.Divide; } }
    #endregion
  }
  #endregion
}
