/*
 * Registers itself with the callback manager on construction and unregisters on Dispose; this one
 * object answers every item of the topic. ExecuteCommand and ExecuteRequest switch on the item
 * name and call the eDrive setup, parsing and formatting numbers with the invariant culture.
 * ToRpcResult maps the setup's result codes to RPC results. An unknown item returns NotSupported
 * without calling the setup.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Perception.Interfaces;
using Perception.Sheets;
using Perception.Sheets.eDrive;
using PerceptionCommon;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Serves the ePower automation calls (IeDriveSetup) to remote control under the topic
    /// "ePower". Requests read a value ("Comment", "AveragingMode", "Template", "Channels",
    /// "CreatorValues", "CreatorConfiguration"); commands set one ("Comment", "AveragingMode") or
    /// perform an action ("Action" with an eDriveActions name, "ReviewFormulas").
    /// Lists come back as "name=value" pairs separated by ';'.
    /// </summary>
    internal class PowerWizardRPC : IRPC_GenericCallbackHandler, IDisposable
    {
        internal const string TOPIC = "ePower";

        IRPC_CallbackManager _rpcCallbackManager;
        readonly IeDriveSetup _eDriveSetup;

        internal PowerWizardRPC(IRPC_CallbackManager rpcCallbackManager, IeDriveSetup eDriveSetup)
        {
            _rpcCallbackManager = rpcCallbackManager;
            _eDriveSetup = eDriveSetup;
            // With a null manager the handler is never registered.
            _rpcCallbackManager?.RegisterHandler((IRPC_GenericCallbackHandler)this);
        }

        public void Dispose()
        {
            _rpcCallbackManager?.UnregisterHandler((IRPC_GenericCallbackHandler)this);
            // Clearing the manager turns a second Dispose into a no-op.
            _rpcCallbackManager = null;
        }

        public string Topic => TOPIC;

        /// <summary>
        /// Every item name resolves to this same handler; the item is then dispatched by the switch
        /// in ExecuteCommand or ExecuteRequest.
        /// </summary>
        public IRPC_GenericCallbackHandler GetItem(string item) => this;

        public RPC_CallbackResult ExecuteCommand(string item, string command)
        {
            switch (item)
            {
                case "Comment":
                    return ToRpcResult(_eDriveSetup.SetComment(command));
                case "AveragingMode":
                    // Only a plain integer is accepted: "2" gives 2, while "2.0" or "two" returns
                    // InvalidArgument without calling the setup.
                    if (!int.TryParse(command, NumberStyles.Integer, CultureInfo.InvariantCulture, out int averagingMode))
                    {
                        return RPC_CallbackResult.InvalidArgument;
                    }
                    return ToRpcResult(_eDriveSetup.SetAveragingMode(averagingMode));
                case "Action":
                    // The action name is matched case-insensitively. Enum.TryParse also accepts a
                    // numeric string, such as "3", even when no member has that value.
                    if (!Enum.TryParse(command, true, out eDriveActions action))
                    {
                        return RPC_CallbackResult.InvalidArgument;
                    }
                    // PerformAction takes its value by reference; here null goes in, and whatever
                    // comes back is discarded.
                    object value = null;
                    return ToRpcResult(_eDriveSetup.PerformAction(action, ref value));
                case "ReviewFormulas":
                    return ToRpcResult(_eDriveSetup.CreateReviewFormulas());
                default:
                    return RPC_CallbackResult.NotSupported;
            }
        }

        public RPC_CallbackResult ExecuteRequest(string item, string request, out string result)
        {
            // For an unknown item the result stays empty. For a known item it is filled whatever
            // the setup's result code, which only decides the returned status.
            result = string.Empty;
            eDriveCallBackResult callBackResult;
            switch (item)
            {
                case "Comment":
                    callBackResult = _eDriveSetup.GetComment(out string comment);
                    result = comment;
                    break;
                case "AveragingMode":
                    callBackResult = _eDriveSetup.GetAveragingMode(out int averagingMode);
                    result = averagingMode.ToString(CultureInfo.InvariantCulture);
                    break;
                case "Template":
                    callBackResult = _eDriveSetup.GetCurrentePowerTemplate(out int templateType);
                    result = templateType.ToString(CultureInfo.InvariantCulture);
                    break;
                case "Channels":
                    callBackResult = _eDriveSetup.GetePowerChannels(out List<string> channels);
                    // A null channel list gives an empty string; for example ["U1","I1"] gives
                    // "U1;I1".
                    result = string.Join(";", channels ?? new List<string>());
                    break;
                case "CreatorValues":
                    callBackResult = _eDriveSetup.GetCreatorValues(out List<string> valueKeys, out List<double> values);
                    // The invariant culture keeps '.' as the decimal separator, so 1.5 is sent as
                    // "1.5" whatever the machine's locale.
                    result = JoinPairs(valueKeys, values?.Select(v => v.ToString(CultureInfo.InvariantCulture)).ToList());
                    break;
                case "CreatorConfiguration":
                    callBackResult = _eDriveSetup.GetCreatorConfigurationStrings(out List<string> stringKeys, out List<string> strings);
                    result = JoinPairs(stringKeys, strings);
                    break;
                default:
                    return RPC_CallbackResult.NotSupported;
            }
            return ToRpcResult(callBackResult);
        }

        static string JoinPairs(List<string> keys, List<string> values)
        {
            if (keys == null || values == null)
            {
                return string.Empty;
            }
            // Zip pairs the lists by position and stops at the shorter one; for example keys
            // [a,b,c] with values [1,2] give "a=1;b=2".
            return string.Join(";", keys.Zip(values, (k, v) => k + "=" + v));
        }

        static RPC_CallbackResult ToRpcResult(eDriveCallBackResult result)
        {
            // Success and Ok both count as success. Any code not tested below, and ArgumentError
            // aside, becomes Failed.
            if (result == eDriveCallBackResult.Success || result == eDriveCallBackResult.Ok)
            {
                return RPC_CallbackResult.Success;
            }
            if (result == eDriveCallBackResult.NotImplemented || result == eDriveCallBackResult.NotSupported)
            {
                return RPC_CallbackResult.NotSupported;
            }
            if (result == eDriveCallBackResult.ArgumentError)
            {
                return RPC_CallbackResult.InvalidArgument;
            }
            return RPC_CallbackResult.Failed;
        }
    }
}
