/*
 * Pairs each incoming name with a formula entry: an exact match on Name wins, and the remaining
 * names get leftover entries. CreateResultList builds one RTFLinkInfo per input in input order. It
 * then collects the existing entries that no result names as its Destination and hands them out in
 * order to the results still marked not found. RTFLinkInfo holds the input name, the match flag
 * and the chosen RTFormulas, whose Parent supplies the Destination name.
 */
using System.Collections.Generic;

namespace Perception.RTFormulaDatabase
{
    internal class RTFLinker
    {
        /// <summary>
        /// existingItems must hold at least one entry, since existingItems[0] is read even when
        /// every input matches. LinkResults is appended to, not cleared, and the second pass
        /// searches its whole content, including any entries present before the call.
        /// </summary>
        internal static void CreateResultList(List<string> inItems, List<RTFormulasInfo> existingItems
            , List<RTFLinkInfo> LinkResults)
        {
            //First pass finds only the destinations that are in "existingItems"
            for (int i = 0; i < inItems.Count; i++)
            {
                RTFLinkInfo tmpItem = new RTFLinkInfo(inItems[i]);
                int foundIndex = FindLinkInfoIndex(inItems[i], existingItems);
                // An unmatched input keeps a null DestinationRtFormulas until the third pass.
                if (foundIndex < 0)
                {
                    tmpItem.IsFound = false;
                }
                else
                {
                    tmpItem.IsFound = true;
                    tmpItem.DestinationRtFormulas = existingItems[foundIndex].RtFormulas;
                }
                LinkResults.Add(tmpItem);
            }

            //Second Pass: add unused "existingItems" to the unMatched
            List<RTFormulasInfo> unMatchedFormulas = new List<RTFormulasInfo>();
            for (int i = 0; i < existingItems.Count; i++)
            {
                // The comparison uses Destination, which is read from the assigned RTFormulas'
                // Parent, not the input name itself.
                if (!IsFoundInResults(existingItems[i].Name, LinkResults))
                {
                    unMatchedFormulas.Add(existingItems[i]);
                }
            }

            //Third pass: Assigns the unFound results to the items in in the
            //			"existingItems" that were left out in previous pass
            RTFormulasInfo nextSubsitute = existingItems[0];
            if (unMatchedFormulas.Count > 0)
            {
                nextSubsitute = unMatchedFormulas[0];
                unMatchedFormulas.RemoveAt(0);
            }

            // Once the leftovers run out, the last one taken keeps being reused. With leftovers
            // [B, C] and unfound inputs X, Y, Z, X gets B, Y gets C and Z gets C too; with no
            // leftovers every unfound input gets existingItems[0].
            for (int i = 0; i < LinkResults.Count; i++)
            {
                // Substituted results keep IsFound false, so IsFound is true only for exact name
                // matches.
                if (!LinkResults[i].IsFound)
                {
                    LinkResults[i].DestinationRtFormulas = nextSubsitute.RtFormulas;
                    if (unMatchedFormulas.Count > 0)
                    {
                        nextSubsitute = unMatchedFormulas[0];
                        unMatchedFormulas.RemoveAt(0);
                    }
                }
            }
        }

        private static bool IsFoundInResults(string destination, List<RTFLinkInfo> tmpResults)
        {
            for (int i = 0; i < tmpResults.Count; i++)
            {
                if (destination == tmpResults[i].Destination)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses ordinal, case-sensitive string equality and returns -1 when nothing matches; with
        /// duplicate names the earlier entry wins.
        /// </summary>
        private static int FindLinkInfoIndex(string input, List<RTFormulasInfo> itemList)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                if (input == itemList[i].Name)
                {
                    return i;
                }
            }

            return -1;
        }
    }

    internal class RTFLinkInfo
    {
        private string _original;
        internal string Original
        {
            get { return _original; }
            set { _original = value; }
        }

        private bool _isFound;
        internal bool IsFound
        {
            get { return _isFound; }
            set { _isFound = value; }
        }

        /// <summary>
        /// Empty until DestinationRtFormulas is set; afterwards it is the Name of that RTFormulas'
        /// Parent.
        /// </summary>
        internal string Destination
        {
            get
            {
                if (_rtFormulas != null)
                {
                    return _rtFormulas.Parent.Name;
                }
                return string.Empty;
            }
        }
        
        private RTFormulas _rtFormulas;
        internal RTFormulas DestinationRtFormulas
        {
            get { return _rtFormulas; }
            set { _rtFormulas = value; }
        }


        internal RTFLinkInfo(string org)
        {
            _original = org;
        }
    }
}
