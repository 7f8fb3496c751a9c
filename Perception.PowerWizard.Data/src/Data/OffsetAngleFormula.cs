namespace Perception.PowerWizard.Data
{
    /// <summary>
    /// One row of the offset-angle formula list. An entry with only an expression and no name
    /// serves as a comment, region marker or blank separator line.
    /// </summary>
    public class OffsetAngleFormula
    {
        private string _strName = string.Empty;
        private string _strExpression = string.Empty;
        private string _strUnits = string.Empty;

        /// <summary>
        /// Constructor without the name
        /// </summary>
        /// <param name="expression">The expression value</param>
        internal OffsetAngleFormula(string expression)
        {
            // The name is empty here, so the expression text stands alone as a comment or marker
            // row.
            Init(string.Empty, expression, string.Empty);
        }

        /// <summary>
        /// Constructor without the units value
        /// </summary>
        /// <param name="name">The name</param>
        /// <param name="expression">The expression</param>
        internal OffsetAngleFormula(string name, string expression)
        {
            Init(name, expression, string.Empty);
        }

        /// <summary>
        /// Constructor with the default values including the units
        /// </summary>
        /// <param name="name">The name</param>
        /// <param name="expression">The expression</param>
        /// <param name="units">The units</param>
        internal OffsetAngleFormula(string name, string expression, string units)
        {
            Init(name, expression, units);
        }

        /// <summary>
        /// Intialize the data members
        /// </summary>
        /// <param name="name">The name</param>
        /// <param name="expression">The expression</param>
        /// <param name="units">The units</param>
        private void Init(string name, string expression, string units)
        {
            _strName = name;
            _strExpression = expression;
            _strUnits = units;
        }

        /// <summary>
        /// The Name value
        /// </summary>
        public string Name
        {
            get
            {
                return _strName;
            }
            // The setters are internal, so only this assembly can change a formula after it is
            // built.
            internal set
            {
                _strName = value;
            }
        }

        /// <summary>
        /// The expression
        /// </summary>
        public string Expression
        {
            get
            {
                return _strExpression;
            }
            internal set
            {
                _strExpression = value;
            }
        }

        /// <summary>
        /// The units
        /// </summary>
        public string Units
        {
            get
            {
                return _strUnits;
            }
            internal set
            {
                _strUnits = value;
            }
        }
    }
}
