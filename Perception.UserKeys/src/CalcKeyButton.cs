/*
 * A user key that holds one on/off flag per calculation type and, on Execute, hands a copy of
 * those flags to DisplayCalculatorKeyAction together with the active display and its datasource
 * name. The flags can be set in several ways: BackToDefaults, SetCalculationsFromString with a
 * ';'-separated list, the owning container writing straight into the exposed array, or
 * LoadFromXml. SaveToXml writes the flags as numbered elements. CopyFrom reuses that XML round
 * trip, so exactly what SaveToXml stores is what gets copied.
 */
using Perception.XmlTools;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Xml;
using Perception.Components;
using Perception.Interfaces;

using Perception.Common;

namespace Perception.UserKeys
{
	/// <summary>
	/// Key button that runs the selected calculations on the active display.
	/// </summary>
	public class CalcKeyButton : BaseKeyButton, ICalcKeyButton
	{
        /// <summary>
        /// Delimiter between calculation names in the text parsed by SetCalculationsFromString;
        /// Separator exposes the same value.
        /// </summary>
        public const char cSeparator = ';';

		private System.ComponentModel.IContainer components;
        public char Separator{
            get {return cSeparator; }
        }

        /// <summary>
        /// Returns the live array, not a copy, so callers such as the container can set flags in
        /// place; index i is the flag for the CalcType whose int value is i.
        /// </summary>
        public bool[] Calculations
        {
            get { return m_bCalculations; }
        }

        #region Overrides

        protected override string GetDefaultDatasourceName() {
            return string.Format("{0}.{1}", Perception.UserKeys.Properties.Resources.TXT_DS_ROOT_CALC_KEY, KeyIndex);
        }

        protected override void SetDefaultImage()
        {
            this.Image = Perception.UserKeys.Properties.Resources.Calculator;
        }

        /// <summary>
        /// One flag per calculation slot, indexed by (int)CalcType; its length also fixes how many
        /// Calculation elements SaveToXml writes and LoadFromXml reads.
        /// </summary>
        private readonly bool[] m_bCalculations = new bool[19];

        public CalcKeyButton()
		{
            for (int i = 0; i < Calculations.Length; i++)
            {
                Calculations[i] = false;
            }

            InitializeComponent();
		}
        public CalcKeyButton(System.ComponentModel.IContainer container) 
        {
            container.Add(this);
            InitializeComponent();
        }

        public bool IsCalculationEnabled(CalcType aCalcType)
        {
            int nIndex = (int)aCalcType;
            // A negative index returns false instead of throwing.
            if (nIndex < 0) return false;
            if (nIndex > Calculations.Length) return false;

            return Calculations[nIndex];
        }
        public void EnableCalculation(CalcType aCalcType, bool bEnabled)
        {
            int nIndex = (int)aCalcType;
            if (nIndex < 0) return;
            if (nIndex > Calculations.Length) return;

            Calculations[nIndex] = bEnabled;
        }
        public override void BackToDefaults()
        {
            base.BackToDefaults ();
            Helper.ResetToDefaults("Key-Layout", typeof(CalcKeyButton), this);
            for (int i = 0; i < Calculations.Length; i++)
            {
                Calculations[i] = false;
            }
            // After the reset only the Max calculation stays enabled.
            Calculations[(int)CalcType.Max] = true;
        }
        public override bool Execute()
        {
            DisplayCalculatorKeyActionInfo info = new DisplayCalculatorKeyActionInfo();
            info.Display = DisplayHelper.GetActiveDisplay();
            info.DatasourceName = DatasourceName;
            // Copies the flags so the action works on a snapshot; later edits to this key's array
            // do not reach info.
            info.Calculations = new bool[Calculations.Length];
            Array.Copy(Calculations, info.Calculations, Calculations.Length);
            info.UseRelativeTimeToTrigger = KeyContainer.UseRelativeTimeToTrigger;

            DisplayCalculatorKeyAction action = new DisplayCalculatorKeyAction();
            action.DoKeyAction(info);
            // Reports success whatever the action produced.
            return true;
        }

        public void SetCalculationsFromString(string cCalcText)
        {
            // clear current calculations
            int i;
            // Clears every flag first, so the string replaces the current set instead of adding to
            // it.
            for (i = 0; i < Calculations.Length; i++)
            {
                Calculations[i] = false;
            }

            // For example "Max;Min" gives two tokens; each token StringToCalcType accepts sets its
            // flag, and any token it rejects is skipped.
            string[] strArray = cCalcText.Split(cSeparator);

            CalcType calcType;
            foreach (string str in strArray)
            {
                if (DisplayCalculatorKeyAction.StringToCalcType(str, out calcType))
                {
                    Calculations[(int)calcType] = true;
                }
            }
        }

        public override void CopyFrom(BaseKeyButton SourceKey)
		{
			// A source of another key type is ignored and this key stays unchanged.
			if (SourceKey is CalcKeyButton)
			{
				CalcKeyButton key = (SourceKey as CalcKeyButton);
				// Round trip through XML, so the copy covers what SaveToXml writes, base settings
				// included.
				string xmlConfig = key.SaveToXMLString();
				LoadFromXMLString(xmlConfig);
			}
		}

		public override bool SaveToXml(System.Xml.XmlDocument xmlDoc, System.Xml.XmlNode xmlNode)
		{
			base.SaveToXml (xmlDoc, xmlNode);

			// Save the XML configuration into a temporary node
			XmlNode tempNode = XmlHelper.CreateNode(xmlDoc, xmlNode, "CalcKey");

			// Save specific configuration into this node
            for (int i = 0; i < m_bCalculations.Length; i++)
            {
				// Writes Calculation0, Calculation1 and so on, one element per flag, under a
				// CalcKey node.
				XmlHelper.CreateAndFillElement(xmlDoc, tempNode, "Calculation"+i.ToString(), m_bCalculations[i]);
            }
			return true;
		}

		public override bool LoadFromXml(XmlNode xmlNode)
		{
			// The base load runs outside the try, so only failures in this class's own part turn
			// into a false result.
			base.LoadFromXml (xmlNode);
			try
			{
				//  If the node is NULL, there's nothing to load
				if (xmlNode != null)
				{
					XmlNode tempNode = XmlHelper.GetNode(xmlNode, "CalcKey");
					if (tempNode != null)
                    {
                        for (int i = 0; i < m_bCalculations.Length; i++)
                        {
                            // The current flag is the fallback, so a missing element leaves that
                            // calculation as it was.
                            m_bCalculations[i] = XmlHelper.GetElement(tempNode, "Calculation"+i.ToString(), m_bCalculations[i]);
                        }
					}
				}
			}
			catch
			{
				return false;
			}
			return true;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Creates the container that Dispose releases.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
        #endregion
    }
}
