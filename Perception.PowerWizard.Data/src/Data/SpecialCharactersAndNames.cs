/*
 * Maps a fixed set of Greek letters and the > sign either to their symbols or to spelled-out
 * names. The static properties choose the form on every access from
 * Preferences.Instance.UseSpecialCharacters. Two static methods rewrite whole strings, one into
 * spelled-out names and one into LaTeX commands. Both walk the input by text element, so each
 * symbol is matched as a complete user-perceived character.
 */
using System.Globalization;

namespace Perception.PowerWizard.Data
{
	public sealed class SpecialCharactersAndNames
	{
		#region Private Readonly Fields

		private const string PHI_GREEK = "φ";
		private const string PHI_FULL = "phi";

		private const string SIGMA_GREEK = "∑";
		private const string SIGMA_FULL = "SIGMA";

		private const string UPSILON_GREEK = "υ";
		private const string UPSILON_FULL = "upsilon";

		private const string ETA_GREEK = "η";
		private const string ETA_FULL = "eta";

  		private const string LAMBDA_GREEK = "λ";
		private const string LAMBDA_FULL = "lambda";

		private const string TO_CHARACTER = ">";
		private const string TO_FULL = "_to_";
		
		/// <summary>
		/// The single instance exposed through Instance; the private constructor keeps other code
		/// from creating more.
		/// </summary>
		private static readonly SpecialCharactersAndNames _instance = new SpecialCharactersAndNames();
		
		#endregion Private Readonly Fields

		#region Properties
		
		public static SpecialCharactersAndNames Instance
		{
			get
			{
				return _instance;
			}
		}
		
		#endregion Properties

		#region Constructor
		
		private SpecialCharactersAndNames()
		{

		}

		#endregion Constructor

		#region Internal char

		/// <summary>
		/// The preference is read on each access, so a change takes effect at the next read; with
		/// special characters off, PHI returns phi.
		/// </summary>
		internal static string PHI => !Preferences.Instance.UseSpecialCharacters ? PHI_FULL : PHI_GREEK;
		
		internal static string SIGMA => !Preferences.Instance.UseSpecialCharacters ? SIGMA_FULL : SIGMA_GREEK;

		internal static string UPSILON => !Preferences.Instance.UseSpecialCharacters ? UPSILON_FULL : UPSILON_GREEK;

		internal static string ETA => !Preferences.Instance.UseSpecialCharacters ? ETA_FULL : ETA_GREEK;

		internal static string LAMBDA => !Preferences.Instance.UseSpecialCharacters ? LAMBDA_FULL : LAMBDA_GREEK;

		internal static string TO => !Preferences.Instance.UseSpecialCharacters ? TO_FULL : TO_CHARACTER;

		#endregion Internal char

        #region Methods

        /// <summary>
        /// Builds the result one text element at a time. A null argument makes
        /// GetTextElementEnumerator throw, and an empty string returns an empty string. Example:
        /// η&gt;λ becomes eta_to_lambda.
        /// </summary>
        public static string ReplaceSpecialCharacters(string strWithSpecialCharacters)
        {
            string returnString = string.Empty;
            TextElementEnumerator tee = StringInfo.GetTextElementEnumerator(strWithSpecialCharacters);

            while (tee.MoveNext())
            {
                string charString = tee.GetTextElement();

                // A symbol followed by a combining mark forms one longer text element, so it
                // matches no case and is copied unchanged.
                switch (charString)
                {
                case PHI_GREEK:
                    returnString += PHI_FULL;
                    break;

                case SIGMA_GREEK:
                    returnString += SIGMA_FULL;
                    break;

                case UPSILON_GREEK:
                    returnString += UPSILON_FULL;
                    break;

                case ETA_GREEK:
                    returnString += ETA_FULL;
                    break;

                case LAMBDA_GREEK:
                    returnString += LAMBDA_FULL;
                    break;

                case TO_CHARACTER:
                    returnString += TO_FULL;
                    break;

                default:
                    returnString += tee.GetTextElement();
                    break;
                }
            }

            return returnString;
        }

        /// <summary>
        /// Unlike ReplaceSpecialCharacters, this method escapes underscores and leaves &gt;
        /// unchanged; sigma maps to the capital \Sigma. Example: η_1 becomes \eta\_1.
        /// </summary>
        public static string ReplaceSpecialCharactersWithLatexCode(string strWithSpecialCharacters)
        {
            string returnString = string.Empty;
            TextElementEnumerator tee = StringInfo.GetTextElementEnumerator(strWithSpecialCharacters);

            while (tee.MoveNext())
            {
                string charString = tee.GetTextElement();

                switch (charString)
                {
                case PHI_GREEK:
                    returnString += @"\phi";
                    break;

                case SIGMA_GREEK:
                    returnString += @"\Sigma";
                    break;

                case UPSILON_GREEK:
                    returnString += @"\upsilon";
                    break;

                case ETA_GREEK:
                    returnString += @"\eta";
                    break;

                case LAMBDA_GREEK:
                    returnString += @"\lambda";
                    break;

                case "_":
                    returnString += @"\_";
                    break;

                default:
                    returnString += tee.GetTextElement();
                    break;
                }
            }

            return returnString;
        }

        #endregion Methods
    }
}
