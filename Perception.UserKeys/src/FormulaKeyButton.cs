/*
 * A user key with two modes chosen by KeyType. In Formula mode, Execute passes the formula text
 * and datasource name to FormulaKeyAction. In any other mode, it creates a custom key action by
 * name, configures it from stored XML text when there is any, and runs it on the active data
 * source over the time window between the two cursor X positions. The mode, formula, action name
 * and action configuration are persisted under a FormulaKey node, and CopyFrom copies another key
 * through that XML.
 */
using Perception.XmlTools;
using System;
using System.Drawing;
using System.ComponentModel;
using Perception.Components;
using Perception.Interfaces;
using System.Xml;
using RecordingInterface;

namespace Perception.UserKeys
{
	/// <summary>
	/// Key button that evaluates a formula or runs a custom key action.
	/// </summary>
	public class FormulaKeyButton : BaseKeyButton, IFormulaKeyButton
	{
        /// <summary>
        /// Formula mode until changed; the KeyType setter calls InitButton on each assignment.
        /// </summary>
        private FormulaKeyType m_FormulaKeyType = FormulaKeyType.Formula;
		private System.ComponentModel.IContainer components;

        public FormulaKeyType KeyType
        {
            get
            {
                return m_FormulaKeyType;
            }
            set
            {
                m_FormulaKeyType = value;
                InitButton();
            }
        }

        #region Overrides

        protected override string GetDefaultDatasourceName()
        {
            // Default datasource names are "User." plus the key index, e.g. KeyIndex 3 gives
            // "User.3".
            return string.Format("User.{0}", KeyIndex);
        }

        protected override void SetDefaultImage()
        {
            // Formula mode gets the formula image; every other KeyType gets the custom-action
            // image.
            if (m_FormulaKeyType == FormulaKeyType.Formula)
                this.Image = Properties.Resources.FormulaKey_16x16;
            else
                this.Image = Properties.Resources.CustomKeyAction_16x16;
        }

        string m_strFormula = "";
        string m_strCustomKeyAction = "";
        /// <summary>
        /// Raw XML text passed to the custom action's LoadFromXml on each Execute; when empty, that
        /// configuration step is skipped.
        /// </summary>
        string m_strXMLCustomKeyActionConfiguration = "";

        public string Formula
        {
            get { return m_strFormula; }
            set { m_strFormula = value; }
        }
        public string CustomKeyAction
        {
            get { return m_strCustomKeyAction; }
            set { m_strCustomKeyAction = value; }
        }

		public string XMLCustomKeyActionConfiguration
		{
			get { return m_strXMLCustomKeyActionConfiguration; }
			set { m_strXMLCustomKeyActionConfiguration = value; }
		}

		public FormulaKeyButton()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
        public FormulaKeyButton(System.ComponentModel.IContainer container) 
        {
            container.Add(this);
            InitializeComponent();
        }

		public override void BackToDefaults()
		{
			base.BackToDefaults();
			// Disposes the current image before clearing it; KeyType is set last, and its setter
			// calls InitButton.
			if (this.Image != null)
			{
				this.Image.Dispose();
				this.Image = null;
			}
			Helper.ResetToDefaults("Key-Layout", typeof(CalcKeyButton), this);
            KeyType = FormulaKeyType.Formula;
		}

		public override bool Execute()
		{
            if(m_FormulaKeyType == FormulaKeyType.Formula)
            {
                FormulaKeyActionInfo keyFormulaInfo = new FormulaKeyActionInfo();
                keyFormulaInfo.DatasourceName = DatasourceName;
                keyFormulaInfo.Formula = Formula;
                FormulaKeyAction formulaKeyAction = new FormulaKeyAction();
                formulaKeyAction.DoKeyAction(keyFormulaInfo);
            }
            else
            {
                string strUnit;
                // The cursor 1 and cursor 2 X positions give the time window; the unit output is
                // not used.
                double startTime = Helper.GetDisplayDSValue(null, "Cursor1.XPosition", out strUnit);
                double endTime = Helper.GetDisplayDSValue(null, "Cursor2.XPosition", out strUnit);

                // Orders the window so start ≤ end, e.g. cursors at 5 and 2 give start 2 and end
                // 5.
                if (startTime > endTime)
                {
                    double swap = endTime;
                    endTime = startTime;
                    startTime = swap;
                }

                RecordingInterface.IDataSrc waveFormToProcess = DisplayHelper.GetActiveDataSource();

                CustomKeyActionManager customKeyActionManager = CustomKeyActionManager.Instance;
                ICustomKeyAction customKeyAction = customKeyActionManager.CreateCustomKeyActionByName(m_strCustomKeyAction);
                // When no action of that name can be created the key does nothing.
                if (customKeyAction != null)
                {
					if (string.IsNullOrEmpty(XMLCustomKeyActionConfiguration) == false)
					{
						// Configure the object
						System.Xml.XmlDocument configDoc = new XmlDocument();
						// Malformed XML or a failing LoadFromXml is swallowed, so the action still
						// runs with whatever configuration it already has.
						try
						{
                            configDoc.InnerXml = XMLCustomKeyActionConfiguration;                        
							customKeyAction.LoadFromXml(configDoc);
						}
						catch
						{ }
					}

					// The action receives this key, the active display and data source, the
					// datasource name and the ordered time window.
					CustomKeyActionInfo info = new CustomKeyActionInfo(this, DisplayHelper.GetActiveDisplay(), waveFormToProcess, DatasourceName, startTime, endTime);
					customKeyAction.DoKeyAction(info);

					// clean up
                    if (customKeyAction is IDisposable)
                    {
                        // A new action is created on each Execute and disposed after that single
                        // run when it supports IDisposable.
                        IDisposable disposable = customKeyAction as IDisposable;
                        disposable.Dispose();
                    }
					customKeyAction = null;
				}
            }
			// Both modes return false.
			return false;
		}

		public override void CopyFrom(BaseKeyButton SourceKey)
		{
			if (SourceKey is FormulaKeyButton)
			{
				FormulaKeyButton key = (SourceKey as FormulaKeyButton);
				string xmlConfig = key.SaveToXMLString();
				LoadFromXMLString(xmlConfig);
			}
		}

		public override bool SaveToXml(System.Xml.XmlDocument xmlDoc, System.Xml.XmlNode xmlNode)
		{
			base.SaveToXml (xmlDoc, xmlNode);
			
			// Save the XML configuration into a temporary node
			XmlNode tempNode = XmlHelper.CreateNode(xmlDoc, xmlNode, "FormulaKey");

			// Save specific configuration into this node
            XmlHelper.CreateAndFillElement(xmlDoc, tempNode, "KeyType", (double)KeyType);
            // These follow KeyType, which is written as a number and read back as an int.
            XmlHelper.CreateAndFillElement(xmlDoc, tempNode, "Formula", m_strFormula);
			XmlHelper.CreateAndFillElement(xmlDoc, tempNode, "CustomKeyAction", m_strCustomKeyAction);
			XmlHelper.CreateAndFillElement(xmlDoc, tempNode, "CustomKeyActionConfiguration", m_strXMLCustomKeyActionConfiguration);
			return true;
		}

		public override bool LoadFromXml(XmlNode xmlNode)
		{
			base.LoadFromXml (xmlNode);
			try
			{
				//  If the node is NULL, there's nothing to load
				if (xmlNode != null)
				{
					XmlNode tempNode = XmlHelper.GetNode(xmlNode, "FormulaKey");
					if (tempNode != null)
                    {
                        // Current values are the fallbacks, so missing string elements leave the
                        // key unchanged.
                        m_strFormula = XmlHelper.GetElement(tempNode, "Formula", m_strFormula);
						m_strCustomKeyAction = XmlHelper.GetElement(tempNode, "CustomKeyAction", m_strCustomKeyAction);
						// A missing KeyType reads as 0; its setter calls InitButton after Formula
						// and CustomKeyAction are already loaded.
						int val = XmlHelper.GetElement(tempNode, "KeyType", (int)0);
						KeyType = (FormulaKeyType)val;
						m_strXMLCustomKeyActionConfiguration = XmlHelper.GetElement(tempNode, "CustomKeyActionConfiguration", m_strXMLCustomKeyActionConfiguration);
					}
				}
			}
			catch
			{
				// Any exception reports failure; fields set before the error keep their new
				// values.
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

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
        #endregion
    }
}
