/*
 * Builds a "mainframe~recorder~channel" identity for PowerWizard channels from analog, event-bit,
 * timer/counter and CAN channels and from real-time formulas. Comparison zero-pads a single
 * trailing digit in the channel name. It also counts two identities as equal when one matches the
 * other's alternative classic-style name, which only event-bit and timer/counter channels compute.
 * Equals is built on that comparison. Serialization stores the three names, and only deserialized
 * instances follow mainframe renames through GlobalEvents until they are disposed.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Perception;
using Perception.Common;
using Perception.Core.Serialization;
using Perception.ILO.Engine;
using Perception.ILO.ValueObjects;
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase;
using ArrayExtension = Perception.PowerWizard.Data.ArrayExtension;

namespace Perception.PowerWizard.GHS.AcquisitionSystem
{
    /// <summary>
    /// This class is used to uniquely identifie all PowerWizard relevant channels
    /// </summary>
    [Serializable()]
    internal class GHSIdentification : IPWChannelID, ISerializable, IComparable, IDisposable
    {
        const string serMainframe = "mainframe";
        const string serRecorder = "recorder";
        const string serChannel = "channel";

        string _channelName;
        string _recorderName;
        string _mainframeName;
        /// <summary>
        /// Set only by the event-bit and timer/counter constructors; otherwise it is null and
        /// AlternativeIdentifier ends with "~".
        /// </summary>
        string _alternativeChannelName;

        /// <summary>
        /// The alternative channel name is not written, so a deserialized instance has none.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serChannel, _channelName);
            info.AddValue(serRecorder, _recorderName);
            info.AddValue(serMainframe, _mainframeName);
        }

        /// <summary>
        /// string.Empty is the fallback for each missing value; this is the only constructor that
        /// subscribes to MainframesReplaced.
        /// </summary>
        public GHSIdentification(SerializationInfo info, StreamingContext context)
        {
            _mainframeName = info.GetValue<string>(serMainframe, string.Empty);
            _recorderName = info.GetValue<string>(serRecorder, string.Empty);
            _channelName = info.GetValue<string>(serChannel, string.Empty);

            this.HookMainframesReplacedEvent();
        }

        public GHSIdentification(CtrlChannel channel)
        {
            _channelName = channel.PhysicalName;
            this.SetRecorder(channel.Recorder);
        }

        public GHSIdentification(CtrlEventBit channel)
        {
            _channelName = channel.PhysicalName;
            _alternativeChannelName = this.ConvertToClassicChannelName(channel);
            this.SetRecorder(channel.EventChannel.Recorder);
        }

        public GHSIdentification(CtrlTimerCounterChannel channel)
        {
            _channelName = channel.PhysicalName;
            CtrlRecorder recorder = channel.Recorder;
            _alternativeChannelName = this.ConvertToClassicChannelName(channel);
            this.SetRecorder(recorder);
        }

        public GHSIdentification(CtrlCANChannel channel)
        {
            _channelName = channel.PhysicalName;
            this.SetRecorder(channel.Recorder);
        }

        /// <summary>
        /// Formula identities use the mainframe's formula recorder name as their recorder part.
        /// </summary>
        public GHSIdentification(RTFormula formula, CtrlMainFrame mainFrame)
        {
            _channelName = formula.Name;
            _recorderName = mainFrame.FormulaRecorderName;
            _mainframeName = mainFrame.PhysicalName;
        }

        /// <summary>
        /// The recorder's loaded channel count is added to the event channel index. For example,
        /// bit 3 on event channel 1 of a recorder whose name ends in 'A' and has 8 loaded channels
        /// gives "Ev A09_03".
        /// </summary>
        private string ConvertToClassicChannelName(CtrlEventBit channel)
        {
            int bit = channel.Index;
            CtrlEventChannel eventChannel = channel.EventChannel;
            int index = eventChannel.Index;
            CtrlRecorder recorder = eventChannel.Recorder;
            index += recorder.LoadedChannelCount;
            return string.Format("Ev {0}{1:00}_{2:00}", recorder.PhysicalName.Last(), index, bit);
        }

        /// <summary>
        /// Both the loaded channels and the event channels are added to the index. For example,
        /// index 0 with 8 loaded channels and 2 event channels on a recorder ending in 'A' gives
        /// "Ch A10".
        /// </summary>
        private string ConvertToClassicChannelName(CtrlTimerCounterChannel channel)
        {
            int index = channel.Index;
            CtrlRecorder recorder = channel.Recorder;
            index += recorder.LoadedChannelCount + recorder.EventChannels.Count;
            return string.Format("Ch {0}{1:00}", recorder.PhysicalName.Last(), index);
        }

        private void HookMainframesReplacedEvent()
        {
            GlobalEvents.MainframesReplaced += this.GlobalEvents_MainframesReplaced;
        }

        private void UnhookMainframesReplacedEvent()
        {
            GlobalEvents.MainframesReplaced -= this.GlobalEvents_MainframesReplaced;
        }

        /// <summary>
        /// Item1 is matched as the old name and Item2 is the new one. Tuples apply in order, so a
        /// list holding (A,B) then (B,C) moves the name A to C.
        /// </summary>
        private void GlobalEvents_MainframesReplaced(System.Collections.Generic.IReadOnlyList<System.Tuple<string, string>> replacedMainframes)
        {
            if (replacedMainframes != null)
            {
                foreach (System.Tuple<string, string> t in replacedMainframes)
                {
                    if (string.Compare(this._mainframeName, t.Item1) == 0)
                    {
                        this._mainframeName = t.Item2;
                    }
                }
            }
        }

        string IPWChannelID.Identifier
        {
            get { return BuildIdentifier(_mainframeName, _recorderName, _channelName); }
        }

        /// <summary>
        /// A null part is concatenated as an empty string.
        /// </summary>
        static string BuildIdentifier(string mainframeName, string recorderName, string channelName)
        {
            return mainframeName + "~" + recorderName + "~" + channelName;
        }

        void SetRecorder(CtrlRecorder recorder)
        {
            _recorderName = recorder.PhysicalName;
            _mainframeName = recorder.MainFrame.PhysicalName;
        }

        #region comparision

        /// <summary>
        /// Both sides are zero-padded before comparing, so "Ch 1" and "Ch 01" on the same mainframe
        /// and recorder compare equal. Any other object type gives -1.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            int result = 0;
            GHSIdentification id = obj as GHSIdentification;
            if (id != null)
            {
                string thisIdent = BuildIdentifier(_mainframeName, _recorderName, AdjustChannelName(_channelName));
                string thatIdent = BuildIdentifier(id._mainframeName, id._recorderName, AdjustChannelName(id._channelName));
                result = thisIdent.CompareTo(thatIdent);

                //treat ZeroPaddingChannel identifer (this may have come from a classic mainframe channel of same type)
                if (result != 0 && (
                    thisIdent.CompareTo(id.AlternativeIdentifier) == 0 ||
                    thatIdent.CompareTo(this.AlternativeIdentifier) == 0))
                {
                    result = 0;
                }
            }
            else
            {
                result = -1;
            }

            return result;
        }

        private string AlternativeIdentifier
        {
            get { return BuildIdentifier(_mainframeName, _recorderName, _alternativeChannelName); }
        }

        /// <summary>
        /// Only a single trailing digit is padded: "Ch A1" becomes "Ch A01", while "Ch 12" and
        /// names without trailing digits stay as they are. Char.IsNumber also accepts non-ASCII
        /// numeric characters.
        /// </summary>
        private string AdjustChannelName(string channelName)
        {
            string retVal = channelName;
            if (string.IsNullOrEmpty(retVal))
            {
                return retVal;
            }

            string lastNumbers = new string(channelName.ToArray().Reverse()
                .TakeWhile(c => System.Char.IsNumber(c)).Reverse().ToArray());
            if (string.IsNullOrEmpty(lastNumbers))
            {
                return retVal;
            }

            //...ensure zero-padded last number of channel name if only one digit
            if (lastNumbers.Length == 1)
            {
                retVal = channelName.Substring(0, channelName.Length - 1) + "0" + lastNumbers;
            }

            return retVal;
        }

        /// <summary>
        /// Routes through the IComparable implementation, so a null or non-GHSIdentification
        /// argument gives -1 and Equals returns false.
        /// </summary>
        private int CompareTo(GHSIdentification other)
        {
            IComparable me = this;

            return me?.CompareTo(other) ?? -1;
        }

        public override bool Equals(object obj)
        {
            return this.CompareTo(obj as GHSIdentification) == 0 ? true : false;
        }

        public override int GetHashCode()
        {
            // The hash uses only the mainframe and recorder names, because identities that are
            // equal through padding or the alternative name differ in channel name; it also throws
            // if either name is null.
            return _mainframeName.GetHashCode() + _recorderName.GetHashCode();
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Makes Dispose idempotent, so a second call does not unsubscribe again.
        /// </summary>
        private bool disposedValue = false;

        // This code added to correctly implement the disposable pattern.
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    this.UnhookMainframesReplacedEvent();
                }

                this.disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
