using System;
using Perception.Interfaces;

namespace Perception.RTFormulaDatabase
{
    /// <summary>
    /// The real-time formulas of the program and their remote access. (Interim piece of part 024 for the main
    /// program: the callback manager it publishes its formulas through.)
    /// </summary>
    public class RTFormulasManager : IDisposable
    {
        private static RTFormulasManager s_instance;

        public static RTFormulasManager Instance
        {
            get { return s_instance ?? (s_instance = new RTFormulasManager()); }
        }

        public IRPC_CallbackManager CallbackManager { get; private set; }

        public void SetRPCCallBackManager(IRPC_CallbackManager callbackManager)
        {
            CallbackManager = callbackManager;
        }

        public void Dispose()
        {
            CallbackManager = null;
            s_instance = null;
        }
    }
}
