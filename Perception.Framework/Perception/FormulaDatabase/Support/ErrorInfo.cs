/*
 * Holds one formula error as a value that never changes after construction and compares by
 * content, so an error list can find and skip duplicates.
 */
namespace Perception.FormulaDatabase.Support
{
    /// <summary>One error or warning of a formula: its severity, its kind and its text.</summary>
    public class ErrorInfo
    {
        public ErrorInfo(ErrorStatus errorStatus, ErrorType errorType, string errorMessage)
        {
            ErrorStatus = errorStatus;
            ErrorType = errorType;
            ErrorMessage = errorMessage;
        }

        public ErrorStatus ErrorStatus { get; private set; }
        public ErrorType ErrorType { get; private set; }
        public string ErrorMessage { get; private set; }

        public override bool Equals(object obj)
        {
            ErrorInfo other = obj as ErrorInfo;
            return other != null && other.ErrorStatus == ErrorStatus && other.ErrorType == ErrorType && other.ErrorMessage == ErrorMessage;
        }

        public override int GetHashCode()
        {
            // Equal errors must hash alike, so a null message hashes as empty; for example, status
            // 2 and type 3 give 794 ^ 3 = 793, then XOR the message hash.
            return ((int)ErrorStatus * 397) ^ (int)ErrorType ^ (ErrorMessage ?? string.Empty).GetHashCode();
        }

        public override string ToString()
        {
            return ErrorMessage;
        }
    }
}
