using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Perception.FormulaDatabase.Support
{
    /// <summary>
    /// The errors of a formula or of one node of its parse tree. The methods without "NoEvent" raise
    /// ErrorInfosChanged; clearing raises nothing, so a rebuild (clear, then set) notifies once.
    /// </summary>
    public class ErrorInfos
    {
        public delegate void ErrorInfosChangedEvent();

        public event ErrorInfosChangedEvent ErrorInfosChanged;

        private readonly List<ErrorInfo> m_Errors = new List<ErrorInfo>();

        public int Count
        {
            get { lock (m_Errors) return m_Errors.Count; }
        }

        public void SetError(ErrorStatus status, ErrorType type, string message)
        {
            SetErrorNoEvent(status, type, message);
            FireErrorInfosChanged();
        }

        public void SetError<TStatus, TType>(TStatus status, TType type, string message)
        {
            SetError((ErrorStatus)Convert.ToInt32(status), (ErrorType)Convert.ToInt32(type), message);
        }

        public void SetErrorNoEvent(ErrorStatus status, ErrorType type, string message)
        {
            ErrorInfo error = new ErrorInfo(status, type, message);
            lock (m_Errors)
            {
                if (!m_Errors.Contains(error))
                    m_Errors.Add(error);
            }
        }

        public void SetErrors(ErrorInfos errors)
        {
            SetErrorsNoEvent(errors, true);
            FireErrorInfosChanged();
        }

        /// <summary>Adds the other list's errors; with skipDuplicates an error already held is not added again.</summary>
        public void SetErrorsNoEvent(ErrorInfos errors, bool skipDuplicates)
        {
            if (errors == null || ReferenceEquals(errors, this))
                return;
            foreach (ErrorInfo error in errors.GetErrors())
            {
                lock (m_Errors)
                {
                    if (!skipDuplicates || !m_Errors.Contains(error))
                        m_Errors.Add(error);
                }
            }
        }

        public void ClearErrors()
        {
            lock (m_Errors)
                m_Errors.Clear();
        }

        /// <summary>Removes the errors of the given severity and kind.</summary>
        public void ClearErrors<TStatus, TType>(TStatus status, TType type)
        {
            ErrorStatus errorStatus = (ErrorStatus)Convert.ToInt32(status);
            ErrorType errorType = (ErrorType)Convert.ToInt32(type);
            lock (m_Errors)
                m_Errors.RemoveAll(e => e.ErrorStatus == errorStatus && e.ErrorType == errorType);
        }

        public void FireErrorInfosChanged()
        {
            ErrorInfosChanged?.Invoke();
        }

        public ReadOnlyCollection<ErrorInfo> GetErrors()
        {
            lock (m_Errors)
                return new ReadOnlyCollection<ErrorInfo>(new List<ErrorInfo>(m_Errors));
        }

        /// <summary>True when an error of the given severity or worse is held whose kind is not the excluded one.</summary>
        public bool ContainsErrorStatusExclude(ErrorStatus status, ErrorType excludedType)
        {
            lock (m_Errors)
                return m_Errors.Any(e => e.ErrorStatus >= status && e.ErrorType != excludedType);
        }

        /// <summary>True when an error (not only a warning) is held.</summary>
        public bool ContainsError()
        {
            lock (m_Errors)
                return m_Errors.Any(e => e.ErrorStatus >= ErrorStatus.Error);
        }

        public bool ContainsWarning()
        {
            lock (m_Errors)
                return m_Errors.Any(e => e.ErrorStatus == ErrorStatus.WARNING);
        }

        /// <summary>True when the list holds the same errors in the same order.</summary>
        public bool IsEqual(ReadOnlyCollection<ErrorInfo> errors)
        {
            lock (m_Errors)
                return errors != null && errors.SequenceEqual(m_Errors);
        }

        public override string ToString()
        {
            return string.Join(Environment.NewLine, GetErrors().Select(e => e.ErrorMessage));
        }
    }
}
