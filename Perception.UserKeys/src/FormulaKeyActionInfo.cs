/*
 * Plain data holder for a formula key: the formula text that FormulaKeyAction evaluates and the
 * data source that receives the result.
 */
using System;
using Microsoft.Win32;

namespace Perception.UserKeys
{
    /// <summary>
    /// FormulaKeyActionInfo.
    /// </summary>
    public class FormulaKeyActionInfo : BaseKeyActionInfo, IFormulaKeyActionInfo
    {
        #region Constructor

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public FormulaKeyActionInfo()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Formula.
        /// </summary>
        public string Formula
        {
            get { return m_strFormula; }
            set { m_strFormula = value; }
        }

        /// <summary>
        /// DatasourceName.
        /// </summary>
        public string DatasourceName
        {
            get { return m_strDatasourceName; }
            set { m_strDatasourceName = value; }
        }
        
        #endregion

        #region Member Variables


        /// <summary>
        /// Starts as null, unlike the data source name, which starts empty.
        /// </summary>
        private string m_strFormula;
        private string m_strDatasourceName = String.Empty;

        #endregion
    }
}
