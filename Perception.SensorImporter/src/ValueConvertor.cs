/*
 * Holds a list of source-to-destination text pairs and uses them to translate imported values;
 * each pair also keeps a descriptive destination that is shown to the user. Add and Modify open an
 * AddSensorTypeConvertor dialog whose source list offers only source values that are not yet
 * mapped. That dialog's destination list and title come from FillDestinationComboBox and
 * SetTitleAndInfoText, which are empty virtual methods that a subclass can override. Lookups by
 * source, destination or descriptive text ignore case and return the first match. SaveToXml and
 * LoadFromXml store the pairs as ConversionPair child nodes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Perception.Win32;
using Perception.XmlTools;

namespace Perception.SensorImporter {
    public class ValueConvertor : IDisposable {

        /// <summary>
        /// Protected, so subclasses can work on the pairs directly. The list keeps insertion order,
        /// and every lookup returns the first match.
        /// </summary>
        protected List<ConversionPair> m_ConversionPairs;

        private bool m_bDisposed = false;

        public List<ConversionPair> ConversionPairs {
            get { return m_ConversionPairs; }
        }


        public ValueConvertor() {
            m_ConversionPairs = new List<ConversionPair>();
        }


        /// <summary>
        /// Returns true only when the dialog is confirmed with a non-empty destination and the
        /// source is not already mapped.
        /// </summary>
        public virtual bool Add(string[] aSourceValues) {
            AddSensorTypeConvertor converter = new AddSensorTypeConvertor();
            SetTitleAndInfoText(converter, true);
            FillDestinationComboBox(converter.cbxDestinationValue);

            for (Int32 ind = 0; ind < aSourceValues.Length; ind++) {
                String sourceValue = aSourceValues[ind];
                ConversionPair conversionPair = GetConversionPairFromSource(sourceValue);
                if (conversionPair == null) {
                    converter.cbxSourceValues.Items.Add(sourceValue);
                }
            }
            if (converter.ShowDialog() == DialogResult.OK) {
                // The source comes from the combo text, so it may be typed in rather than picked;
                // the duplicate check below covers that case.
                String srcVal = converter.cbxSourceValues.Text;

                String descriptiveDestVal = converter.cbxDestinationValue.SelectedItem.ToString();
                // The destination is the stored value behind the selected item, while the
                // descriptive text is the item as displayed.
                String destVal = converter.cbxDestinationValue.GetSelectedObject().ToString();

                if (String.IsNullOrEmpty(destVal)) {
                    return false;
                }

                // This comparison ignores case but not surrounding spaces, unlike
                // GetConversionPairFromSource, which trims its input.
                for (int Ind = 0; Ind < m_ConversionPairs.Count; Ind++) {
                    if (srcVal.Equals(m_ConversionPairs[Ind].Source, StringComparison.CurrentCultureIgnoreCase)) {
                        return false;
                    }
                }
                ConversionPair newConvPair = new ConversionPair(srcVal, destVal, descriptiveDestVal);
                m_ConversionPairs.Add(newConvPair);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Changes only the destination of the pair for Source; the source box is disabled, so the
        /// key cannot change. Returns false before showing the dialog if Source has no pair.
        /// </summary>
        public virtual bool Modify(String Source, string[] aSourceValues) {
            AddSensorTypeConvertor Dialog = new AddSensorTypeConvertor();
            SetTitleAndInfoText(Dialog, false);
            FillDestinationComboBox(Dialog.cbxDestinationValue);

            for (Int32 ind = 0; ind < aSourceValues.Length; ind++) {
                String sourceValue = aSourceValues[ind];
                ConversionPair conversionPair = GetConversionPairFromSource(sourceValue);
                if (conversionPair == null) {
                    Dialog.cbxSourceValues.Items.Add(sourceValue);
                }
            }

            Dialog.cbxSourceValues.Text = Source;
            ConversionPair convPair = GetConversionPairFromSource(Source);
            if (convPair == null) {
                return false;
            }
            Dialog.SetDestinationValue(convPair.DescriptiveDestination);
            Dialog.cbxSourceValues.Enabled = false;

            if (Dialog.ShowDialog() == DialogResult.OK) {

                String descriptiveDestVal = Dialog.cbxDestinationValue.SelectedItem.ToString();
                String destVal = Dialog.cbxDestinationValue.GetSelectedObject().ToString();

                if (String.IsNullOrEmpty(destVal)) {
                    return false;
                }
                // The existing pair object is updated in place, so references to it held elsewhere
                // see the new destination.
                convPair.Destination = destVal;
                convPair.DescriptiveDestination = descriptiveDestVal;
                return true;
            }
            return false;
        }


        /// <summary>
        /// Removes only the first pair whose Source equals the argument exactly; case and spaces
        /// are significant here.
        /// </summary>
        public virtual bool Delete(String Source) {
            for (int Ind = 0; Ind < m_ConversionPairs.Count; Ind++) {
                if (m_ConversionPairs[Ind].Source == Source) {
                    m_ConversionPairs.RemoveAt(Ind);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Disposes pairs that implement IDisposable before emptying the list. Dispose and
        /// LoadFromXml also call this method.
        /// </summary>
        public virtual void ClearAll() {
            for (int Ind = 0; Ind < m_ConversionPairs.Count; Ind++) {
                ConversionPair conv = m_ConversionPairs[Ind];
                if (conv is IDisposable) {
                    IDisposable disp = conv as IDisposable;
                    disp.Dispose();
                }
                conv = null;
            }
            m_ConversionPairs.Clear();
        }

        /// <summary>
        /// Matches on the string form of the argument, so an int 3 matches a Destination of "3".
        /// </summary>
        public virtual ConversionPair GetConversionPairFromDestination(object oDestination) {
            String destination = oDestination.ToString();
            for (int Ind = 0; Ind < m_ConversionPairs.Count; Ind++) {
                if (destination.Equals(m_ConversionPairs[Ind].Destination, StringComparison.CurrentCultureIgnoreCase)) {
                    return m_ConversionPairs[Ind];
                }
            }
            return null;
        }

        public virtual ConversionPair GetConversionPairFromSource(string cSource) {
            // The input is trimmed but the stored sources are not, so " tc " finds a pair whose
            // Source is "TC".
            cSource = cSource.Trim();
            for (int Ind = 0; Ind < m_ConversionPairs.Count; Ind++) {
                if (cSource.Equals(m_ConversionPairs[Ind].Source, StringComparison.CurrentCultureIgnoreCase)) {
                    return m_ConversionPairs[Ind];
                }
            }
            return null;
        }

        /// <summary>
        /// A value without a pair comes back unchanged and untrimmed.
        /// </summary>
        public virtual String GetConvertedValue(string cOrgValue) {
            ConversionPair convPair = GetConversionPairFromSource(cOrgValue);
            if (convPair == null) {
                return cOrgValue;
            }
            return convPair.Destination;
        }

        /// <summary>
        /// Returns its input when no descriptive destination matches.
        /// </summary>
        public virtual String GetDestinationValueFromDescriptiveDestination(String cDescriptiveDestination) {
            for (int Ind = 0; Ind < m_ConversionPairs.Count; Ind++) {
                if (cDescriptiveDestination.Equals(m_ConversionPairs[Ind].DescriptiveDestination, StringComparison.CurrentCultureIgnoreCase)) {
                    return m_ConversionPairs[Ind].Destination;
                }
            }
            return cDescriptiveDestination;
        }

        #region IO methods

        /// <summary>
        /// Writes one ConversionPair child node per pair, in list order, and always returns true.
        /// </summary>
        public virtual bool SaveToXml(XmlDocument xmlDoc, XmlNode nodeValueConvertor) {
            for (int Ind = 0; Ind < m_ConversionPairs.Count; Ind++) {
                System.Xml.XmlNode nodeConversion = XmlHelper.CreateNode(xmlDoc, nodeValueConvertor, "ConversionPair");
                if (nodeConversion != null) {
                    m_ConversionPairs[Ind].SaveToXml(xmlDoc, nodeConversion);
                }
            }
            return true;
        }

        /// <summary>
        /// Returns false for a null node and leaves the pairs as they were. Otherwise the existing
        /// pairs are cleared first, so an exception midway leaves only the pairs read so far and
        /// returns false.
        /// </summary>
        public virtual bool LoadFromXml(XmlNode nodeValueConvertor) {
            try {
                if (nodeValueConvertor != null) {
                    this.ClearAll();
                    for (Int32 Ind = 0; Ind < nodeValueConvertor.ChildNodes.Count; Ind++) {
                        System.Xml.XmlNode nodeConversion = nodeValueConvertor.ChildNodes[Ind];
                        // Placeholder values are set before loading; a child whose Destination
                        // still equals the placeholder text afterwards is not added.
                        ConversionPair newConvPair = new ConversionPair("Source", "Destination", "Destination");
                        newConvPair.LoadFromXml(nodeConversion);
                        if (newConvPair.Destination != "Destination") {
                            m_ConversionPairs.Add(newConvPair);
                        }
                    }
                    return true;
                }
            }
            catch (Exception ex) {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
            return false;
        }

        #endregion

        #region virtual routines
        /// <summary>
        /// Empty here; a subclass fills the destination list that Add and Modify show.
        /// </summary>
        public virtual void FillDestinationComboBox(ExComboBox cmbDestinationComboBox) {

        }

        /// <summary>
        /// Empty here; bAdding is true when called from Add and false when called from Modify.
        /// </summary>
        public virtual void SetTitleAndInfoText(AddSensorTypeConvertor Dialog, bool bAdding) {

        }
        #endregion

        #region Dispose and Finalize

        ~ValueConvertor() {
            Dispose(false);
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The guard makes repeated calls do nothing. Pairs are cleared only on an explicit
        /// Dispose, not from the finalizer.
        /// </summary>
        protected virtual void Dispose(bool IsDisposing) {
            if (m_bDisposed) {
                return;
            }
            if (IsDisposing) {
                this.ClearAll();
            }
            m_bDisposed = true;
        }

        #endregion

    }
}
