/*
 * Parse-stack item for a variable token in a real-time formula, bound to the source entry of that
 * name in the formula's sources. It subscribes to the entry's rename and source-change events and
 * to the current source's colour changes, and records a warning on the item when the variable
 * cannot be resolved. Units come from a lazily resolved RTFormula whose name matches the source,
 * and are re-resolved after the source changes. When deployed, it adds a physical input, alias or
 * scalar node to the mainframe depending on the source type, and remembers the node ID it created
 * so node lookups can find this item.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

using Perception.FormulaDatabase.Tokenizer;
using Perception.FormulaDatabase.Support;
using Perception.Win32;
using Perception.ILO.Engine;
using Perception.Interfaces.RTFormulas;

using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.ParseStackItems
{
    internal class RTParseStackItemVariable : RTParseStackItem
    {
        private TokenVariableName m_Token;
        private IRTFSourceEntryManaged m_SourceEntry;
        private IRTFSourcesManaged m_Sources;
        private int m_nVariableNode;
        private RTFormula _formula;
        private IRTFSourceManaged _source;

        /// <summary>
        /// The entry is looked up only when the token is a TokenVariableName with a non-empty name
        /// and sources exist; otherwise the item stays unbound and UpdateChannel records an
        /// undefined-argument warning.
        /// </summary>
        public RTParseStackItemVariable(IRTFormulaDBWrapper mf, IRTFSourcesManaged sources, RTFormulaChannel channel, Token token)
            : base(mf, sources, channel, null)
        {
            m_Token = token as Perception.FormulaDatabase.Tokenizer.TokenVariableName;
            m_Sources = sources;

            string strVariable = m_Token != null ? m_Token.VarName : null;
            if(!String.IsNullOrEmpty(strVariable))
            {
                m_SourceEntry = sources != null ? sources[strVariable] : null;
            }

            Hook(m_SourceEntry);
            SetSource(m_SourceEntry != null ? m_SourceEntry.Source : null);
            UpdateChannel();
        }

        internal override string NodeName
        {
            get { return SourceEntryName; }
        }

        /// <summary>
        /// The cached formula is re-resolved when missing or disposed; if none matches, the base
        /// item's units are used.
        /// </summary>
        internal override string Units
        {
            get
            {
                if ((_formula == null) || (_formula.IsDisposed))
                {
                    InitFormula();
                }

                if (_formula != null)
                {
                    return _formula.Units;
                }
                return base.Units;
            }
        }

        internal override Color PrimaryColor
        {
            get
            {
                if (_source != null)
                {
                    // The source colour is an OLE colour value, converted via its int form.
                    return ColorTranslator.FromOle((int)_source.PrimaryColor);
                }
                return Color.Empty;
            }
        }

        internal event PrimaryColorChangedDelegate PrimaryColorChanged;

        /// <summary>
        /// Static, so UpdateChannel calls from every variable item are serialised against each
        /// other.
        /// </summary>
        private static object m_Lock = new object();

        /// <summary>
        /// The handler is detached from the old formula before replacing it, so a discarded formula
        /// no longer raises parameter changes on the channel.
        /// </summary>
        private void InitFormula()
        {
            if (_formula != null)
            {
                _formula.PropertyChanged -= Formula_PropertyChanged;
            }

            _formula = GetFormula();

            if (_formula != null)
            {
                _formula.PropertyChanged += Formula_PropertyChanged;
            }
        }

        private void Formula_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Units":
                    FormulaChannel.FunctionParametersChanged();
                    break;
            }
        }

        /// <summary>
        /// Returns the result of the first RTFormulas collection whose mainframe matches this
        /// item's, even if that collection has no formula with this name.
        /// </summary>
        private RTFormula GetFormula()
        {
            string formula = (m_SourceEntry != null) && (m_SourceEntry.Source != null) ? m_SourceEntry.Source.Name : null;

            if (string.IsNullOrEmpty(formula))
            {
                return null;
            }
         
            IEnumerable<RTFormulas> formulas = RTFormulasManager.Instance.GetFormulas();
            if (formulas != null)
            {
                foreach (RTFormulas f in formulas)
                {
                    if (f.MainFrame == MainFrame)
                    {
                        return f[formula];
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// The entry reference is cleared before unhooking, so handlers already running see no
        /// entry; SetSource(null) also drops the colour subscription.
        /// </summary>
        public override void Dispose()
        {
            IRTFSourceEntryManaged oldEntry = m_SourceEntry;
            m_SourceEntry = null;

            SetSource(null);
            if (oldEntry != null)
            {
                Unhook(oldEntry);

                if (_formula != null)
                {
                    _formula.PropertyChanged -= Formula_PropertyChanged;
                }
                _formula = null;
            }

            PrimaryColorChanged = null;

            base.Dispose();
        }

        /// <summary>
        /// With a bound entry and source the variable warnings are cleared and a change is fired;
        /// otherwise a warning naming the token text is set.
        /// </summary>
        private void UpdateChannel()
        {
            lock(m_Lock)
            {
                if ((m_SourceEntry == null) || (_source == null))
                {
                    string strFormat = Resources.IDS_ERR_UNDEFINED_ARGUMENT;
                    string strText = string.Format(strFormat, m_Token.TokenText);
                    ErrorInfos.SetError<ErrorStatus, ErrorType>(ErrorStatus.WARNING, ErrorType.VARIABLE, strText);
                }
                else
                {
                    ErrorInfos.ClearErrors<ErrorStatus, ErrorType>(ErrorStatus.WARNING, ErrorType.VARIABLE);
                    ErrorInfos.FireErrorInfosChanged();
                }
            }
        }

        #region Hook & Unhook

        private void Hook(IRTFSourceEntryManaged sourceEntry)
        {
            if (sourceEntry == null)
            {
               return;
            }

            try
            {
                sourceEntry.EntryRenamed += new EntryRenamedDelegate(SourceEntry_EntryRenamed);
                sourceEntry.SourceChanged += new SourceEntryChangedDelegate(SourceEntry_SourceChanged);
            }
            catch (System.Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }
        }

        private void SetSource(IRTFSourceManaged sourceManaged)
        {
            if (_source != null)
            {
                _source.PrimaryColorChanged -= Source_PrimaryColorChanged;
            }

            _source = sourceManaged;

            if (_source != null)
            {
                _source.PrimaryColorChanged += Source_PrimaryColorChanged;
            }
        }
        
        private void Unhook(IRTFSourceEntryManaged sourceEntry)
        {
            if (sourceEntry == null)
            {
                return;
            }

            try
            {
                sourceEntry.EntryRenamed -= new EntryRenamedDelegate(SourceEntry_EntryRenamed);
                sourceEntry.SourceChanged -= new SourceEntryChangedDelegate(SourceEntry_SourceChanged);
            }
            catch (System.Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }
        }
        #endregion

        internal string SourceEntryName
        {
            get { return (m_SourceEntry != null) ? m_SourceEntry.Name : String.Empty; }
        }

        private void SourceEntry_EntryRenamed(object sender, string newName)
        {
        }

        /// <summary>
        /// Rebinds to the entry's new source and drops the cached formula so the next Units read
        /// resolves it again before the channel is told.
        /// </summary>
        private void SourceEntry_SourceChanged(object sender)
        {
            SetSource(m_SourceEntry != null ? m_SourceEntry.Source : null);
            if (_formula != null)
            {
                _formula.PropertyChanged -= Formula_PropertyChanged;
            }
            _formula = null;
            UpdateChannel();
            FireSourceChanged();
        }

        private void Source_PrimaryColorChanged(object sender, uint primaryColor)
        {
            if (PrimaryColorChanged != null)
            {
                PrimaryColorChanged(this, primaryColor);
            }
        }

        /// <summary>
        /// Function sources can always be deployed; any other source needs a channel index above
        /// zero.
        /// </summary>
        public override bool CanDeployToMainframe()
        {
            bool result = false;
            int channelId = -1;
            if (_source != null)
            {
                if (_source.Type == RTFSourceType.FUNCTION)
                {
                    result = true;
                }
                else
                {
                    channelId = _source.ChannelIndex;
                    if (channelId > 0)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        public override Perception.ILO.Engine.CtrlRTFormulaDBResult AddNodesToMainframe(bool topOfStack)
        {
            CtrlRTFormulaDBResult result = CtrlRTFormulaDBResult.ERROR;

            int formulaID = FormulaID;
            int parentNodeID = NodeId;
            CtrlRTFormulaDBSourceType sourceType;
            int recorderID;
            int channelOrAliasId;
            int bitID;
            double constVal;
            result = GetInputSourceInfo(out sourceType,
                                                out recorderID,
                                                out channelOrAliasId,
                                                out bitID,
                                                out constVal);

            // Reset so ContainsNode only matches a node made or aliased by this deployment.
            m_nVariableNode = 0;
            switch (sourceType)
            {
                case CtrlRTFormulaDBSourceType.PHYSIOLOGICAL:
                    // At the top of the stack a fresh node ID holds the physical input and an
                    // alias node links the parent to it; otherwise the input is attached directly
                    // to the parent. Indices are shifted from one-based to zero-based, e.g.
                    // recorder 1 becomes 0.
                    if (topOfStack)
                    {
                        m_nVariableNode = m_Sources != null ? m_Sources.GenerateID() : -1;
                        result = MainFrame.RTFDBAddPhysicalInputNode(formulaID, m_nVariableNode, recorderID - 1, channelOrAliasId - 1, bitID - 1);
                        result = MainFrame.RTFDBAddAliasNode(formulaID, parentNodeID, m_nVariableNode);
                    }
                    else
                    {
                        result = MainFrame.RTFDBAddPhysicalInputNode(formulaID, parentNodeID, recorderID - 1, channelOrAliasId - 1, bitID - 1);
                    }
                    break;
                case CtrlRTFormulaDBSourceType.ALIASED_SOURCE:
                    // The alias target is remembered so ContainsNode recognises it as this item's
                    // node.
                    m_nVariableNode = channelOrAliasId;
                    result = MainFrame.RTFDBAddAliasNode(formulaID, parentNodeID, channelOrAliasId);
                    break;
                case CtrlRTFormulaDBSourceType.CONST:
                    result = MainFrame.RTFDBAddScalarNode(formulaID, parentNodeID, constVal);
                    break;
                
                // No node is added, and the result reported by GetInputSourceInfo is returned.
                case CtrlRTFormulaDBSourceType.INVALID:
                default:
                    {
                        break;
                    }
            }

            return result;
        }

        public override bool ContainsNode(int nodeId)
        {
            if (m_nVariableNode == nodeId)
                return true;

            if (NodeId == nodeId)
            {
                return true;
            }

            return base.ContainsNode(nodeId);
        }

        internal override RTParseStackItem ParseItemFromNode(int nodeId)
        {
            if (ContainsNode(nodeId))
            {
                return this;
            }
            return null;
        }

        /// <summary>
        /// Outputs default to invalid, -1 and NaN; success requires a source and a channel ID above
        /// zero.
        /// </summary>
        public override Perception.ILO.Engine.CtrlRTFormulaDBResult GetInputSourceInfo(out Perception.ILO.Engine.CtrlRTFormulaDBSourceType sourceTypeIn, out int recorderIdIn, out int channelIdIn, out int bitIdIn, out double constVal)
        {
            CtrlRTFormulaDBResult result = CtrlRTFormulaDBResult.ERROR;
            sourceTypeIn = CtrlRTFormulaDBSourceType.INVALID;
            recorderIdIn = -1;
            channelIdIn = -1;
            bitIdIn = -1;
            constVal = Double.NaN;

            if (_source != null)
            {
                sourceTypeIn = ConvertSourceTypeTypeToSourceType(_source.Type);

                recorderIdIn = _source.RecorderIndex;
                int channelOrAliasId = _source.ChannelIndex;

                if (sourceTypeIn == CtrlRTFormulaDBSourceType.PHYSIOLOGICAL)
                {
                    // For physical sources the channel index packs two 16-bit values: on a
                    // little-endian machine, 0x00030005 gives channel 5 and bit 3.
                    channelIdIn = BitConverter.ToInt16(BitConverter.GetBytes(channelOrAliasId), 0);
                    bitIdIn = BitConverter.ToInt16(BitConverter.GetBytes(channelOrAliasId), 2);
                }
                else
                {
                    channelIdIn = channelOrAliasId;
                }

                if (channelIdIn > 0)
                {
                    result = CtrlRTFormulaDBResult.SUCCESS;
                }
            }

            return result;
        }
    }
}
