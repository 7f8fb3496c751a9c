/*
 * Wraps an RTFormulas instance and names it by its parent's name, returning "==UNKNOWN==" when no
 * instance was supplied.
 */
namespace Perception.RTFormulaDatabase
{
    internal class RTFormulasInfo
    {
        private RTFormulas _rtFormulas;
        internal string Name
        {
            get
            {
                if (_rtFormulas != null)
                {
                    return _rtFormulas.Parent.Name;
                }

                return "==UNKNOWN==";
            }
        }

        internal RTFormulas RtFormulas
        {
            get { return _rtFormulas; }
        }

        internal RTFormulasInfo(RTFormulas rtFormulas)
        {
            _rtFormulas = rtFormulas;
        }
    }
}
