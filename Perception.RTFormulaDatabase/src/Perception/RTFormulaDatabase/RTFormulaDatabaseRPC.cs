/*
 * Exposes a real-time formula database as an RPC callback handler, serving two readable items
 * (synchronized names and synchronized values) and two commands (start and stop synchronization).
 * StartSyncRTFDB builds a variable store, a subscription manager and a synchronization block. It
 * then fills the block with one variable per enabled, stored, table-typed formula and starts both.
 * Incoming subscription data and block timeouts drive Synchronize, and GetItem reads the latest
 * synchronized output. StopSyncRTFDB tears everything down and nulls the fields, so the shared
 * state exists only between a start and the next stop or dispose.
 */
using Perception.ILO.APL;
using Perception.ILO.Engine;
using Perception.Interfaces;
using Perception.RTFormulaDatabase.Synchronizer;
using Perception.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PerceptionCommon;
using CallBackResult = PerceptionCommon.RPC_CallbackResult;
using CallBackItem = PerceptionCommon.RPC_CallBackItem;
using CallBackCommand = PerceptionCommon.RPC_CallBackCommand;
using Perception.DataSrc.Core;

namespace Perception.RTFormulaDatabase
{
    class RTFormulaDatabaseRPC : IRPC_CallbackHandler, IDisposable
    {
        /// <summary>
        /// Can be null; then the handler is never registered or unregistered.
        /// </summary>
        private IRPC_CallbackManager m_RPC_CallbackManager;
        /// <summary>
        /// This and the next three fields stay null until StartSyncRTFDB and are set back to null
        /// by StopSyncRTFDB.
        /// </summary>
        private UserFormulasSynchronizationBlock m_SynchronizationBlock;
        private SubscriptionFactory m_SubscriptionFactory;
        private SubscriptionManager m_SubscriptionManager;
        private VariableStore m_Variables;

        internal RTFormulaDatabaseRPC(IRPC_CallbackManager rpcCallbackManager)
        {
            m_RPC_CallbackManager = rpcCallbackManager;

            if(m_RPC_CallbackManager != null)
                m_RPC_CallbackManager.RegisterHandler(this);
        }

        /// <summary>
        /// Dispose(false) does no work, because teardown only runs on the disposing path.
        /// </summary>
        ~RTFormulaDatabaseRPC()
        {
            Dispose(false);
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// Stops synchronization before unregistering, so the sync objects are released even while
        /// the manager still holds this handler.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                StopSyncRTFDB();
                m_RPC_CallbackManager?.UnregisterHandler(this);
            }
        }

        #endregion



        #region IRPC_CallbackHandler Members

        /// <summary>
        /// A new array is built on each read; GetItem checks requests against it.
        /// </summary>
        public IEnumerable<CallBackItem> SupportedItems
        {
            get { return new CallBackItem[] { CallBackItem.RTFDB_SyncNames, CallBackItem.RTFDB_SyncValues }; }
        }

        public IEnumerable<CallBackCommand> SupportedCommands
        {
            get { return new CallBackCommand[] { CallBackCommand.StartSyncRTFDB, CallBackCommand.StopSyncRTFDB }; }
        }

        public CallBackResult GetItem(CallBackItem item, ref object value)
        {
            // An unknown item raises an assertion message and is refused, so the switch default is
            // reached only for items listed here but lacking a case.
            if (!SupportedItems.Contains(item))
            {
                percLib32.PERC_ASSERT_FAILURE_MSG(string.Format("RTFormulaDatabase: GetItem called for unsupported item {0}", item.ToString()));
                return CallBackResult.NotSupported;
            }

            switch (item)
            {
                
                case CallBackItem.RTFDB_SyncNames:
                    return GetNames(ref value);
                    
                case CallBackItem.RTFDB_SyncValues:
                    return GetValues(ref value);
                    
                default:
                    return CallBackResult.NotSupported;
            }
        }

        /// <summary>
        /// No item is writable; every SetItem is refused.
        /// </summary>
        public CallBackResult SetItem(CallBackItem item, object value)
        {
            return CallBackResult.NotSupported;
        }

        public CallBackResult PerformCommand(CallBackCommand item, ref object value)
        {
            if (!SupportedCommands.Contains(item))
            {
                percLib32.PERC_ASSERT_FAILURE_MSG(string.Format("RTFormulaDatabase: PerformCommand called for unsupported item {0}", item.ToString()));
                return CallBackResult.NotSupported;
            }

            CallBackResult result;
            switch (item)
            {
                case CallBackCommand.StartSyncRTFDB:
                    result = StartSyncRTFDB();
                    break;
                case CallBackCommand.StopSyncRTFDB:
                    result = StopSyncRTFDB();
                    break;
                default:
                    result = CallBackResult.NotSupported;
                    break;
            }

            // A command returns no payload, so the caller's value is cleared after any supported
            // command.
            value = null;
            return result;
        }

        /// <summary>
        /// Before any start this returns Success and leaves value untouched.
        /// </summary>
        private CallBackResult GetValues(ref object value)
        {
            if (m_Variables == null)
                return CallBackResult.Success;

            double syncTime = double.NaN;
            List<double> syncValues = null;
            List<string> syncNames = null;
            m_SynchronizationBlock.GetSynchronizedOutput(out syncTime, out syncValues, out syncNames);

            // The sync time is put in front of the values, e.g. time 12.5 with values [3, 4] gives
            // [12.5, 3, 4], one entry longer than the values list.
            if (syncValues != null)
                syncValues.Insert(0, syncTime);

            value = syncValues.ToArray();

            return CallBackResult.Success;
        }

        /// <summary>
        /// Before any start this returns Success and leaves value untouched; otherwise it returns
        /// only the names from the same output call that GetValues uses.
        /// </summary>
        private CallBackResult GetNames(ref object value)
        {
            if (m_SynchronizationBlock == null)
                return CallBackResult.Success;

            double syncTime = double.NaN;
            List<double> syncValues = null;
            List<string> syncNames = null;
            m_SynchronizationBlock.GetSynchronizedOutput(out syncTime, out syncValues, out syncNames);

            value = syncNames.ToArray();

            return CallBackResult.Success;
        }

        /// <summary>
        /// Stopping first means a repeated start replaces the previous objects instead of leaving
        /// them running alongside the new ones.
        /// </summary>
        private CallBackResult StartSyncRTFDB()
        {
            StopSyncRTFDB();

            m_Variables = new VariableStore();
            m_SubscriptionFactory = new SubscriptionFactory();
            m_SubscriptionManager = new SubscriptionManager(m_SubscriptionFactory, 20);
            m_SubscriptionManager.ModifySubscriptionLength(0.05 /*A subscription length of 0.05 second [50 ms]*/, 0.05 /*A subscription delay of 0.05 second [50 ms]*/);
            // The data handler is attached before the block exists, and the handler itself returns
            // early while the block is null.
            m_SubscriptionManager.DataAvailable += new DataAvailableEventHandler(m_SubscriptionManager_DataAvailable);

            m_SynchronizationBlock = new UserFormulasSynchronizationBlock();
            m_SynchronizationBlock.Create(m_SubscriptionManager, m_Variables);

            // Get All RTFormulas Names Listed with current RTFDB Recorder
            ReadOnlyCollection<RTFormulas> rtFormulas = RTFormulasManager.Instance.GetFormulas();
            List<Variable> variables = new List<Variable>();
            foreach (RTFormulas formulas in rtFormulas)
            {
                // Null collections and null formulas are skipped rather than failing the whole
                // start.
                if (formulas == null) continue;

                ILO.Engine.CtrlMainFrame mainframe = RTFormulasManager.Instance.GetMainframe(formulas);
                string recorderName = mainframe?.FormulaRecorderName;
                ReadOnlyCollection<RTFormula> rtFormulaCollection = formulas.GetRTFormulas();
                foreach (RTFormula rtFormula in rtFormulaCollection)
                {
                    if (rtFormula == null) continue;

                    if (rtFormula.IsEnabled() == false || rtFormula.StorageEnabled == false)
                        continue; // Skip RTFormula if it's disabled or storage for the formula is disabled

                    CtrlRTFormulaDBResultType resultType = rtFormula.ResultType;
                    // Only Table and FixedElementTable results become synchronized variables.
                    if (resultType != CtrlRTFormulaDBResultType.Table && resultType != CtrlRTFormulaDBResultType.FixedElementTable)
                        continue; // Skip if the result type is not table based

                    // For name "F1" and recorder "Rec" this gives "Active.RTFormulas.Rec.F1"; with
                    // no mainframe the recorder name is null and formats as empty, giving
                    // "Active.RTFormulas..F1".
                    string fullFormulaPath = GetFullFormulaPath(rtFormula.Name, recorderName);
                    variables.Add(new Variable(fullFormulaPath, "None", false, false, false));
                }
            }

            // The configuration is built from whatever variables qualified, which may be none.
            ISynchronizationBlockConfiguration configuration = SynchronizationBlock.Dynamic(variables);
            m_SynchronizationBlock.Configure(configuration);
            // The timeout handler is attached and the block started before the subscription
            // manager starts, so data only begins arriving once the block is ready.
            m_SynchronizationBlock.ConnectInputs();

            m_SynchronizationBlock.CalculateTimeOut += new CalculateTimeOutEventHandler(m_SynchronizationBlock_CalculateTimeOut);
            m_SynchronizationBlock.Start();

            m_SubscriptionManager.Start();

            return CallBackResult.Success;
        }

        /// <summary>
        /// On a timeout the block is made to synchronize with no section passed in.
        /// </summary>
        private void m_SynchronizationBlock_CalculateTimeOut(ISynchronizationBlock sender)
        {
            Section section = null;
            string blockName = (sender != null) ? sender.Name : null;
            // A nameless block, or a null sender, uses the all-data section lookup; otherwise the
            // lookup is by block name.
            if (string.IsNullOrEmpty(blockName))
            {
                section = m_SubscriptionManager?.GetAllDataSection();
            }
            else
            {
                section = m_SubscriptionManager?.GetAllDataSection(blockName);
            }
            m_SynchronizationBlock.Synchronize(null, false);
        }

        internal static string GetFullFormulaPath(string formulaName, string formulaRecorderName)
        {
            // A null or empty formula name yields an empty path instead of a partial one.
            if (string.IsNullOrEmpty(formulaName))
            {
                return string.Empty;
            }
            return string.Format("{0}.{1}.{2}", "Active.RTFormulas", formulaRecorderName, formulaName);
        }

        /// <summary>
        /// Sections are forwarded only when the group name equals the block's name by a
        /// case-sensitive string.Compare; other groups and events after a stop are ignored.
        /// </summary>
        private void m_SubscriptionManager_DataAvailable(object sender, Section section, string groupName)
        {
            if(m_SynchronizationBlock == null)
            {
                return;
            }

            if (string.Compare(m_SynchronizationBlock.Name, groupName) == 0)
            {
                m_SynchronizationBlock.Synchronize(section, false);
            }
        }

        /// <summary>
        /// Each object is null-checked, so calling this before any start or twice in a row just
        /// returns Success.
        /// </summary>
        private CallBackResult StopSyncRTFDB()
        {
            if (m_SynchronizationBlock != null)
            {
                // The timeout handler is removed before the block is disposed, and the block goes
                // before the subscription manager that feeds it.
                m_SynchronizationBlock.CalculateTimeOut -= m_SynchronizationBlock_CalculateTimeOut;
                m_SynchronizationBlock.Dispose();
                m_SynchronizationBlock = null;
            }


            if (m_SubscriptionManager != null)
            {
                m_SubscriptionManager.Dispose();
                m_SubscriptionManager = null;
            }


            m_SubscriptionFactory = null;

            // The variable store is released last, after the block that was created with it.
            if (m_Variables != null)
            {
                m_Variables.Dispose();
                m_Variables = null;
            }

            return CallBackResult.Success;
        }
        #endregion
    }
}
