/*
 * Keeps one formula line's settings and ties it to a channel that is built on the first update and
 * reused afterwards. Name and Expression go through SetText, which marks the line's change record
 * and brackets it in the owner's StartFormulaUpdate/EndFormulaUpdate. Every other setting goes
 * through SetProperty, which only raises PropertyChanged and FormulaPropertiesChanged.
 * PerformUpdateChannel then builds or re-parses the channel, writes or clears the mainframe text,
 * and either deploys the formula or removes it. Deployment results and node queries are forwarded
 * to the channel and answer false or do nothing while no channel exists.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.Interfaces;

namespace Perception.RTFormulaDatabase
{
    /// <summary>
    /// One line of a mainframe's formula sheet: name, expression, unit, storage, display and publishing
    /// settings. Changing the expression (or name) queues a channel update on the sheet; the update pass
    /// re-parses the expression into its channel, writes the line's text to the mainframe and hands the
    /// nodes over, after which the sheet deploys.
    /// </summary>
    [Serializable]
    public class RTFormula : IFormula, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Handler signature for the three internal formula events, which pass the line that
        /// changed.
        /// </summary>
        public delegate void RTFormulaEvent(RTFormula formula);

        /// <summary>A change of one formula queued on its sheet (RTFormulas.EndFormulaUpdate).</summary>
        internal class FormulaChanges
        {
            public FormulaChanges(RTFormula formula)
            {
                Formula = formula;
            }

            public RTFormula Formula { get; private set; }
            /// <summary>
            /// Set before each EndFormulaUpdate call made for a name, expression, source or Clear
            /// change; PerformUpdateChannel clears it first.
            /// </summary>
            public bool UpdateChannel { get; set; }
            public bool DisposeFormula { get; set; }
            public double? ScalarValue { get; set; }
        }

        private string m_Name = string.Empty;
        private string m_Expression = string.Empty;
        private string m_Units = string.Empty;
        /// <summary>
        /// A new line stores its results by default, and Clear restores this.
        /// </summary>
        private bool m_StorageEnabled = true;
        private Color m_PrimaryColor = Color.Empty;
        private double m_RangeMultiplier = 1.0;
        private double m_RangeOffset = 0.0;
        private double m_LowerValue = -10.0;
        private double m_UpperValue = 10.0;
        private string m_NumberFormatting = string.Empty;
        private bool m_PublishToEtherCAT;
        private int? m_EtherCATOneBasedObjectID;
        private bool m_PublishToCAN;
        private int? m_CANMessageID;
        private int? m_CANMessageStartBit;
        private bool m_PublishToGENDAQAPI;
        private bool m_PublishToXCPonEthernet;
        private string m_FieldBusName = string.Empty;
        private int m_LineNumber;
        /// <summary>
        /// Fixed at construction, so ChannelEntryName changes only with Name.
        /// </summary>
        private readonly string m_ScopePrefix;

        /// <summary>
        /// The owner, channel, change record, ids and flags are runtime links and are not
        /// serialized; after deserialization they stay null, zero or false until Owner is set.
        /// </summary>
        [NonSerialized]
        private RTFormulas m_Owner;
        [NonSerialized]
        private RTFormulaChannel m_Channel;
        [NonSerialized]
        private FormulaChanges m_Changes;
        [NonSerialized]
        private int m_FormulaID;
        /// <summary>
        /// Reported as ChannelID until a channel exists, and passed to the channel when it is
        /// created.
        /// </summary>
        [NonSerialized]
        private int m_InitialChannelID;
        [NonSerialized]
        private Color m_AliasSourcePrimaryColor;
        /// <summary>
        /// True only while Dispose(bool) runs; Channel_SourceChanged checks it together with
        /// m_bDisposed so it queues no update then.
        /// </summary>
        [NonSerialized]
        private bool m_bDisposing;
        [NonSerialized]
        private bool m_bDisposed;

        /// <summary>
        /// Applied to the events' backing fields, so subscribers are not pulled into serialization.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        [field: NonSerialized]
        internal event RTFormulaEvent FormulaChanged;
        [field: NonSerialized]
        internal event RTFormulaEvent FormulaPropertiesChanged;
        [field: NonSerialized]
        internal event RTFormulaEvent RTFormulaScalarValueChanged;

        /// <param name="owner">The sheet holding the line.</param>
        /// <param name="lineNumber">1-based line.</param>
        /// <param name="scopePrefix">Prefix of the line's data source name, e.g. "RTFormulas.".</param>
        /// <param name="channelId">Fixed node id of the line's channel, or -1 to have one generated.</param>
        internal RTFormula(RTFormulas owner, int lineNumber, string scopePrefix, int channelId)
        {
            m_ScopePrefix = scopePrefix;
            m_LineNumber = lineNumber;
            m_InitialChannelID = channelId;
            // Assigned last and through the property, so the new line gets a change record and a
            // formula id from the sheet.
            Owner = owner;
        }

        /// <summary>The sheet holding the line; a new owner gives the line a new formula id.</summary>
        internal RTFormulas Owner
        {
            get { return m_Owner; }
            set
            {
                m_Owner = value;
                // Each owner assignment replaces the change record and drops any flag set for the
                // previous owner.
                m_Changes = new FormulaChanges(this);
                // Without an owner the id is -1. GenerateFormulaID runs on every assignment, so
                // assigning the same owner again also gives a new id.
                m_FormulaID = value != null ? value.GenerateFormulaID() : -1;
            }
        }

        internal int FormulaID
        {
            get { return m_FormulaID; }
        }

        /// <summary>Node id of the line's channel (the top node of its parsed expression).</summary>
        public int ChannelID
        {
            // Before the first update there is no channel, so this gives the id passed at
            // construction, for example -1 when one is to be generated.
            get { return m_Channel != null ? m_Channel.NodeId : m_InitialChannelID; }
        }

        /// <summary>Name of the line's data source, e.g. "RTFormulas.Power".</summary>
        public string ChannelEntryName
        {
            // An empty Name gives just the prefix.
            get { return m_ScopePrefix + Name; }
        }

        public int LineNumber
        {
            get { return m_LineNumber; }
            internal set
            {
                if (m_LineNumber == value)
                    return;
                // Worked out before the number changes, so the text can be cleared at its old
                // position. Lines that are empty, have no text line or have no mainframe only get
                // the new number.
                bool inMainframe = HasTextLine && !IsEmpty() && MainFrame != null;
                if (inMainframe)
                    MainFrame.ClearText(m_LineNumber);
                m_LineNumber = value;
                if (inMainframe)
                    MainFrame.SetText(m_LineNumber, RTFormulaParser.GetStorageText(this));
            }
        }

        public string GetName()
        {
            return Name;
        }

        /// <summary>The recorder the formula's result comes from; 0 until the formula is parsed.</summary>
        public int RecorderIndex
        {
            get { return m_Channel != null ? m_Channel.RecorderIndex : 0; }
        }

        public string Name
        {
            get { return m_Name; }
            // A null name is stored as empty, and a real change queues a channel update because
            // the name is written to the mainframe.
            set { SetText(ref m_Name, value, "Name"); }
        }

        public string Expression
        {
            get { return m_Expression; }
            // Setting the same text again does nothing; a change raises PropertyChanged but not
            // FormulaPropertiesChanged.
            set { SetText(ref m_Expression, value, "Expression"); }
        }

        public string Units
        {
            get { return m_Units; }
            // Null becomes empty; a change raises both property events but queues no channel
            // update.
            set { SetProperty(ref m_Units, value ?? string.Empty, "Units"); }
        }

        /// <summary>The lower end of the range the formula's results are shown in.</summary>
        public double LowerValue
        {
            get { return m_LowerValue; }
            set { SetProperty(ref m_LowerValue, value, "LowerValue"); }
        }

        /// <summary>The upper end of the range the formula's results are shown in.</summary>
        public double UpperValue
        {
            get { return m_UpperValue; }
            set { SetProperty(ref m_UpperValue, value, "UpperValue"); }
        }

        public bool StorageEnabled
        {
            get { return m_StorageEnabled; }
            set { SetProperty(ref m_StorageEnabled, value, "StorageEnabled"); }
        }

        public Color PrimaryColor
        {
            get { return m_PrimaryColor; }
            set { SetProperty(ref m_PrimaryColor, value, "PrimaryColor"); }
        }

        /// <summary>Colour of the source an alias line shows.</summary>
        public Color AliasSourcePrimaryColor
        {
            get { return m_AliasSourcePrimaryColor; }
            // Only code inside the assembly sets it, yet its changes still raise both property
            // events.
            internal set { SetProperty(ref m_AliasSourcePrimaryColor, value, "AliasSourcePrimaryColor"); }
        }

        public double RangeMultiplier
        {
            get { return m_RangeMultiplier; }
            set { SetProperty(ref m_RangeMultiplier, value, "RangeMultiplier"); }
        }

        public double RangeOffset
        {
            get { return m_RangeOffset; }
            set { SetProperty(ref m_RangeOffset, value, "RangeOffset"); }
        }

        public string NumberFormatting
        {
            get { return m_NumberFormatting; }
            set { SetProperty(ref m_NumberFormatting, value ?? string.Empty, "NumberFormatting"); }
        }

        public bool PublishToEtherCAT
        {
            get { return m_PublishToEtherCAT; }
            set { SetProperty(ref m_PublishToEtherCAT, value, "PublishToEtherCAT"); }
        }

        public int? EtherCATOneBasedObjectID
        {
            get { return m_EtherCATOneBasedObjectID; }
            set { SetProperty(ref m_EtherCATOneBasedObjectID, value, "EtherCATOneBasedObjectID"); }
        }

        public bool PublishToCAN
        {
            get { return m_PublishToCAN; }
            set { SetProperty(ref m_PublishToCAN, value, "PublishToCAN"); }
        }

        public int? CANMessageID
        {
            get { return m_CANMessageID; }
            set { SetProperty(ref m_CANMessageID, value, "CANMessageID"); }
        }

        public int? CANMessageStartBit
        {
            get { return m_CANMessageStartBit; }
            set { SetProperty(ref m_CANMessageStartBit, value, "CANMessageStartBit"); }
        }

        public bool PublishToGENDAQAPI
        {
            get { return m_PublishToGENDAQAPI; }
            set { SetProperty(ref m_PublishToGENDAQAPI, value, "PublishToGENDAQAPI"); }
        }

        public bool PublishToXCPonEthernet
        {
            get { return m_PublishToXCPonEthernet; }
            set { SetProperty(ref m_PublishToXCPonEthernet, value, "PublishToXCPonEthernet"); }
        }

        public string FieldBusName
        {
            get { return m_FieldBusName; }
            set { SetProperty(ref m_FieldBusName, value ?? string.Empty, "FieldBusName"); }
        }

        /// <summary>A table result cannot be published on a field bus.</summary>
        internal bool PublishToEtherCATAllowedByResultType
        {
            // Before parsing, ResultType is undefined, and that counts as allowed.
            get { return ResultType != CtrlRTFormulaDBResultType.Table && ResultType != CtrlRTFormulaDBResultType.FixedElementTable; }
        }

        internal bool PublishToCANAllowedByResultType
        {
            // CAN follows the EtherCAT rule: every result type except the two table types.
            get { return PublishToEtherCATAllowedByResultType; }
        }

        /// <summary>The errors of the parsed expression and of its deployment.</summary>
        public ErrorInfos ErrorInfos
        {
            // Without a channel each call returns a new empty collection, so nothing added to it
            // stays with the formula.
            get { return m_Channel != null ? m_Channel.ErrorInfos : new ErrorInfos(); }
        }

        public CtrlRTFormulaDBResultType ResultType
        {
            // Asks the channel for the type of the node whose id is ChannelID, which is its top
            // node.
            get { return m_Channel != null ? m_Channel.GetResultType(ChannelID) : CtrlRTFormulaDBResultType.eCtrlRTFormulaDBResultType_Undefined; }
        }

        public double LatencyPenalty
        {
            get { return m_Channel != null ? m_Channel.LatencyPenalty : 0; }
        }

        public string TotalResourceUsage
        {
            get { return m_Channel != null ? m_Channel.TotalResourceUsage : string.Empty; }
        }

        public double SyncStorageLoad
        {
            get { return m_Channel != null ? m_Channel.SyncStorageLoad : 0; }
        }

        public bool IsDisposed
        {
            get { return m_bDisposed; }
        }

        internal bool IsDisposedOrDisposing
        {
            get { return m_bDisposed || m_bDisposing; }
        }

        internal IRTFormulaDBWrapper MainFrame
        {
            // Null without an owner, which makes PerformUpdateChannel, ClearTextLineInMainframe
            // and LineNumber skip all mainframe writes.
            get { return m_Owner != null ? m_Owner.MainFrame : null; }
        }

        /// <summary>A line with neither name nor expression.</summary>
        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(m_Name) && string.IsNullOrEmpty(m_Expression);
        }

        /// <summary>A line is computed when it has both a name and an expression.</summary>
        public bool IsEnabled()
        {
            // A line with a name but no expression, or the reverse, is neither empty nor enabled:
            // it keeps its text line but its formula is removed from the mainframe.
            return !string.IsNullOrEmpty(m_Name) && !string.IsNullOrEmpty(m_Expression);
        }

        /// <summary>Whether the line's text is kept in the mainframe's formula sheet.</summary>
        internal virtual bool HasTextLine
        {
            // Overriding this to false stops PerformUpdateChannel and LineNumber from writing or
            // clearing mainframe text.
            get { return true; }
        }

        public virtual Capabilities GetCapabilities(RTFormulaCapabilities capability)
        {
            // Every capability of a line is reported as writeable.
            return new Capabilities(CtrlSettingUsage.Writeable);
        }

        /// <summary>Empties the line; the sheet updates its channel.</summary>
        public void Clear()
        {
            // Brackets all the resets in one update, so the Expression assignment below, which
            // queues through SetText, is nested inside it.
            Owner?.StartFormulaUpdate();
            // Fields are written directly, so these resets raise no PropertyChanged or
            // FormulaPropertiesChanged.
            m_Name = string.Empty;
            m_Units = string.Empty;
            m_StorageEnabled = true;
            m_PrimaryColor = Color.Empty;
            m_RangeMultiplier = 1.0;
            m_RangeOffset = 0.0;
            m_NumberFormatting = string.Empty;
            m_PublishToEtherCAT = m_PublishToCAN = m_PublishToGENDAQAPI = m_PublishToXCPonEthernet = false;
            m_EtherCATOneBasedObjectID = m_CANMessageID = m_CANMessageStartBit = null;
            m_FieldBusName = string.Empty;
            Expression = string.Empty;
            if (Owner != null)
            {
                // Forces a channel update even when the expression was already empty, because the
                // name or other settings may have changed.
                m_Changes.UpdateChannel = true;
                Owner.EndFormulaUpdate(false, m_Changes);
            }
        }

        internal void ClearTextLineInMainframe()
        {
            IRTFormulaDBWrapper mainFrame = MainFrame;
            if (mainFrame == null)
                return;
            // Only the text and the formula are removed; the channel and the formula id are kept.
            mainFrame.ClearText(m_LineNumber);
            mainFrame.RemoveFormula(m_FormulaID);
        }

        public void FireFormulaPropertiesChanged()
        {
            FormulaPropertiesChanged?.Invoke(this);
        }

        /// <summary>
        /// Re-parses the expression into the channel (made on first use), writes the line's text to the
        /// mainframe and hands over the nodes; true when the mainframe's formulas changed and need a deployment.
        /// </summary>
        internal bool PerformUpdateChannel()
        {
            IRTFormulaDBWrapper mainFrame = MainFrame;
            // Cleared first, even when there is no mainframe, so the queued flag never stays set.
            m_Changes.UpdateChannel = false;
            if (mainFrame == null)
                return false;
            if (m_Channel == null)
            {
                // On the first update the channel is built from the mainframe, the sheet's
                // sources, this line and the fixed or -1 id; its events are hooked so error and
                // source changes come back here.
                m_Channel = new RTFormulaChannel(mainFrame, m_Owner.Sources, this, m_InitialChannelID);
                m_Channel.RTFormulaChannelErrorStatusChanged += Channel_ErrorStatusChanged;
                m_Channel.SourceChanged += Channel_SourceChanged;
            }
            else
            {
                // Later updates re-parse the current expression into the existing channel.
                m_Channel.SetExpression(m_Expression, false);
            }

            if (HasTextLine)
            {
                // An emptied line is cleared rather than written.
                if (IsEmpty())
                    mainFrame.ClearText(m_LineNumber);
                else
                    mainFrame.SetText(m_LineNumber, RTFormulaParser.GetStorageText(this));
            }

            // The name is sent even for disabled lines.
            mainFrame.SetFormulaName(m_FormulaID, m_Name);
            // Only a line with both a name and an expression, whose channel says it can deploy, is
            // handed over; otherwise the formula is removed from the mainframe.
            if (IsEnabled() && m_Channel.CanDeployToMainframe())
                m_Channel.DeployToMainframe();
            else
                mainFrame.RemoveFormula(m_FormulaID);
            FormulaChanged?.Invoke(this);
            // Returns true whenever a mainframe exists, whatever changed.
            return true;
        }

        /// <summary>Gives a constant line a new value.</summary>
        internal void PerformSetScalarValue(double value)
        {
            // The "R" format with the invariant culture gives text that parses back to the same
            // double, for example 0.1 becomes "0.1" and 1e20 becomes "1E+20". Assigning Expression
            // queues the channel update.
            Expression = value.ToString("R", CultureInfo.InvariantCulture);
            RTFormulaScalarValueChanged?.Invoke(this);
        }

        internal bool SetNodeDeploymentStatus(int nodeId, CtrlRTFormulaDBResult status, double latencyPenalty, int deploymentLocation, double cpuLoad, double syncStorageLoad, CtrlRTFormulaDBResultType resultType)
        {
            // False when no channel exists; otherwise it gives whatever the channel reports.
            return m_Channel != null && m_Channel.SetNodeDeploymentStatus(nodeId, status, latencyPenalty, deploymentLocation, cpuLoad, syncStorageLoad, resultType);
        }

        internal bool ContainsNode(int nodeId)
        {
            return m_Channel != null && m_Channel.ContainsNode(nodeId);
        }

        internal void DeploymentFinished(CtrlRTFormulaDBDeploymentReason reason, CtrlRTFormulaDBResult status)
        {
            // Does nothing before the first update has created a channel.
            m_Channel?.DeploymentFinished(reason, status);
        }

        internal void FunctionParametersChanged()
        {
            m_Channel?.FunctionParametersChanged();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        internal void Dispose(bool disposing)
        {
            // A second Dispose does nothing.
            if (m_bDisposed)
                return;
            m_bDisposing = true;
            if (disposing && m_Channel != null)
            {
                // Unhooked before the channel is disposed, so events it raises while tearing down
                // do not reach this line.
                m_Channel.RTFormulaChannelErrorStatusChanged -= Channel_ErrorStatusChanged;
                m_Channel.SourceChanged -= Channel_SourceChanged;
                ((IDisposable)m_Channel).Dispose();
                m_Channel = null;
            }
            // Marked disposed even when disposing is false and the channel is left alone.
            m_bDisposed = true;
            m_bDisposing = false;
        }

        private void Channel_ErrorStatusChanged()
        {
            // Error changes are passed on as FormulaChanged without queuing an update.
            FormulaChanged?.Invoke(this);
        }

        /// <summary>A source the expression names was (re)defined or dropped: the sheet updates the channel.</summary>
        private void Channel_SourceChanged()
        {
            // Ignored when there is no owner, and during or after disposal.
            if (m_Owner == null || IsDisposedOrDisposing)
                return;
            m_Owner.StartFormulaUpdate();
            m_Changes.UpdateChannel = true;
            m_Owner.EndFormulaUpdate(false, m_Changes);
        }

        /// <summary>A new name or expression changes what the mainframe computes: the sheet updates the channel.</summary>
        private void SetText(ref string field, string value, string propertyName)
        {
            // Null is stored as empty, so IsEmpty and IsEnabled never see null set through here.
            value = value ?? string.Empty;
            if (field == value)
                return;
            field = value;
            // Without an owner only the field changes and no update is queued.
            if (m_Owner != null)
            {
                m_Owner.StartFormulaUpdate();
                m_Changes.UpdateChannel = true;
                m_Owner.EndFormulaUpdate(false, m_Changes);
            }
            // Raised after the update has been queued.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void SetProperty<T>(ref T field, T value, string propertyName)
        {
            // object.Equals compares the boxed values, so assigning an equal Color, double or int?
            // raises nothing.
            if (Equals(field, value))
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            // Every real change made through here also fires FormulaPropertiesChanged, after
            // PropertyChanged.
            FireFormulaPropertiesChanged();
        }
    }
}
