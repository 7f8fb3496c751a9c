using System;
using Perception.FormulaDatabase.Support;

namespace Perception.FormulaDatabase
{
    /// <summary>One line of the formula database: a named formula expression with its units.</summary>
    public class Formula
    {
        private string _name = string.Empty;
        private string _expression = string.Empty;
        private string _units = string.Empty;

        public string Name
        {
            get { return _name; }
            set { _name = value; Changed?.Invoke(this, EventArgs.Empty); }
        }

        public string Expression
        {
            get { return _expression; }
            set { _expression = value; Changed?.Invoke(this, EventArgs.Empty); }
        }

        public string Units
        {
            get { return _units; }
            set { _units = value; Changed?.Invoke(this, EventArgs.Empty); }
        }

        /// <summary>The errors of the line's last computation; none when it gave its result.</summary>
        public ErrorInfos ErrorInfos { get; internal set; } = new ErrorInfos();

        /// <summary>The line of the formula in its database, 1-based.</summary>
        public int LineNumber { get; internal set; }

        /// <summary>The name the formula's result has in the data pool ("Formula." and its name); empty without a name.</summary>
        public string PoolEntryName
        {
            get { return string.IsNullOrEmpty(Name) ? string.Empty : "Formula." + Name; }
        }

        /// <summary>Raised when the name, expression or units were set.</summary>
        internal event EventHandler Changed;
    }
}
