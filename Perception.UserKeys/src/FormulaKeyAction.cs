/*
 * Evaluates a formula key. DoKeyAction passes the formula text to Helper.GetObjValue and writes
 * the result into the pool value named by DatasourceName, through the PoolValuesManager of the
 * UserKeyManager singleton. FormulaKeyTypeToString returns the resource label for each key type,
 * or an empty string for any other value.
 */
using System;
using Microsoft.Win32;
using Perception.Components;
using Perception.WavCalc;
using Perception.Common;

namespace Perception.UserKeys
{
	/// <summary>
	/// FormulaKeyAction.
	/// </summary>
	internal class FormulaKeyAction : BaseKeyAction, IFormulaKeyAction
	{
        #region Static Methods

        /// <summary>
        /// FormulaKeyTypeToString.
        /// </summary>
        /// <param name="aKeyType"></param>
        /// <returns></returns>
        static public string FormulaKeyTypeToString(FormulaKeyType aKeyType)
        {
            switch (aKeyType)
            {
                case FormulaKeyType.Formula:
                    {
                        return Properties.Resources.TXT_Formula;
                    }
                case FormulaKeyType.CustomKeyAction:
                    {
                        return Properties.Resources.TXT_CustomKeyAction;
                    }
                default:
                    {
                        return "";
                    }
            }
        }

        #endregion

        #region Home-Key methods
        
        /// <summary>
        /// DoKeyAction.
        /// </summary>
        /// <param name="KeyActionInfo"></param>
        public void DoKeyAction(FormulaKeyActionInfo KeyActionInfo)
        {
            string strValueErrorMessage = "";
            
            // The error message is returned through the out parameter and passed along with
            // numeric results, including failures.
            object obj = Helper.GetObjValue(KeyActionInfo.Formula, out strValueErrorMessage);

            PoolValuesManager aData = UserKeyManager.Instance.PoolValuesManager;
            
            if (obj == null)
            {
                // A null result stores NaN together with the error message.
                aData.SetValue(KeyActionInfo.DatasourceName, Double.NaN, strValueErrorMessage);
                return;
            }

            // Only a boxed double takes the numeric path. For example, an int result of 3 falls to
            // the else branch and is stored as the text "3".
            if (obj is double)
            {
                double dVal = (double)obj;
                
                aData.SetValue(KeyActionInfo.DatasourceName, dVal, strValueErrorMessage);
            }
            else  
            {
                // The text path stores the result without the error message.
                aData.SetValue(KeyActionInfo.DatasourceName, obj.ToString());
            }            
        }

        #endregion
	}
}
