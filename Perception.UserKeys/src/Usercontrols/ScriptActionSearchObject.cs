/*
 * Wraps a script action as a search result so it can be listed, named and sorted alphabetically by
 * its display text.
 */
using Perception.Interfaces;
using Perception.Controls.Search;
using Perception.UserKeys.Properties;
namespace Perception.UserKeys.Usercontrols
{
    internal class ScriptActionSearchObject : System.IComparable, ISearchControlResultObject
    {
        private IScriptAction m_ScriptAction;
        
        public ScriptActionSearchObject(IScriptAction scriptAction)
        {
            this.m_ScriptAction = scriptAction;
        }

        public IScriptAction ScriptAction
        {
            get { return m_ScriptAction; }
            set { m_ScriptAction = value; }
        }

        /// <summary>
        /// Actions with IScriptActionInfo give their own category, a wrapped IScript gets the fixed
        /// run-existing-script category, and anything else has none.
        /// </summary>
        public string Category
        {
            get
            {
                IScriptActionInfo actionInfo = this.m_ScriptAction as IScriptActionInfo;
                if(actionInfo != null)
                    return actionInfo.Category;

                // for the Run Existing Script
                if(m_ScriptAction is IScript)
                   return Resources.IDS_RUNEXISTINGSCRIPTCTION_CATEGORY;
               
                return string.Empty;
            }
        }

        /// <summary>
        /// Display text is taken in order from IScriptActionInfo.Text, then IScript.Name, then the
        /// action's own ToString; only a null action falls back to the default object text.
        /// </summary>
        public override string ToString()
        {
            IScriptActionInfo actionInfo = this.m_ScriptAction as IScriptActionInfo;
            if(actionInfo != null)
                return actionInfo.Text;

            // for the Run Existing Script script
            IScript script = this.m_ScriptAction as IScript;
            if(script != null)
                return script.Name;

            // note 'ToString' needs to be implemented for each IScriptAction.
            IScriptAction action = m_ScriptAction;
            if(action != null)
                return action.ToString();

            return base.ToString();
        }

        public string UniqueName
        {
            // Equal display texts give equal unique names, so two actions with the same text share
            // this value.
            get { return ToString(); }
        }

        public int CompareTo(object obj)
        {
            // Compares display texts with the current culture, so sorting these orders them by the
            // text the user sees.
            return string.Compare(this.ToString(), obj.ToString());//default to alphabetical order
        }

        public bool OnTop
        {
            get { return false; }
        }
    }
}
