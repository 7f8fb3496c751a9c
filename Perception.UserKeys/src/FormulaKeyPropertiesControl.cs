/*
 * Edits a formula key, which either evaluates a formula chosen from the formula database or runs a
 * named custom key action. The constructor fills the key type, formula and custom-action lists;
 * the key type list and the custom-action controls stay hidden when no custom actions are
 * registered. Each user change writes one value to the FormulaKeyButton and then calls UpdateUI.
 * UpdateUI reloads the controls from the key under m_bBusy, so the change events it causes return
 * early instead of looping. Configure creates a fresh instance of the chosen action, loads the
 * key's stored XML into it, and stores new XML only when the action's own dialog returns OK.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using Perception.Interfaces;
using Perception.FormulaDatabase;

namespace Perception.UserKeys
{
    public partial class FormulaKeyPropertiesControl : BaseKeyPropertiesControl
    {
        public FormulaKeyPropertiesControl() : base()
        {
            InitializeComponent();
            // The key type list is filled before InitcbxCustomKeyAction, which selects its index
            // 0.
            InitcbxKeyType();
            GetAllFormulasFromFormulaDataBase();
            InitcbxCustomKeyAction();
        }

        private void InitcbxCustomKeyAction()
        { 
            CustomKeyActionManager mananger = CustomKeyActionManager.Instance;
            if (mananger.CustomKeyActions.Count > 0)
            {
                for (int i = 0; i < mananger.CustomKeyActions.Count; i++)
                {
                    KeyActionInformation keyActionInformation = mananger.CustomKeyActions[i];
                    cbxCustomKeyAction.Items.Add(keyActionInformation.Name);
                }

                lblCustomKeyAction.Visible = true;
                lblCustomKeyActionDescription.Visible = true;
                cbxCustomKeyAction.Visible = true;

                cbxKeyType.Visible = true;
                lblFunction.Visible = true;

                // These assignments are not under m_bBusy, so they raise the change handlers,
                // which write to the key if one is already assigned and refresh the UI.
                cbxKeyType.SelectedIndex = 0;
                cbxCustomKeyAction.SelectedIndex = 0;
            }
            else 
            {
                // With no custom actions the key type cannot be chosen; index 0 is still selected,
                // which UpdateFormulaEntry treats as the formula entry.
                cbxKeyType.Visible = false;
                lblFunction.Visible = false;

                lblCustomKeyActionDescription.Visible = false;
                cbxKeyType.SelectedIndex = 0;

                lblCustomKeyAction.Visible = false;
                cbxCustomKeyAction.Visible = false;

            }

        }

        private void InitcbxKeyType()
        {
            try
            {
                m_bBusy = true;

                cbxKeyType.Items.Clear();

                // Position i holds the i-th FormulaKeyType value. UpdateUI and
                // UpdateCustomKeyButtonType cast between the key type and the index, so the enum
                // values must run 0, 1, 2 and so on in order.
                FormulaKeyType[] enums = (FormulaKeyType[])Enum.GetValues(typeof(FormulaKeyType));
                for (int i = 0; i < enums.Length; i++)
                {
                    cbxKeyType.Items.Add(FormulaKeyAction.FormulaKeyTypeToString(enums[i]));
                }
            }
            finally
            {
                m_bBusy = false;
            }
        }

        private void GetAllFormulasFromFormulaDataBase()
        {
            cbxFormulas.Items.Clear();

            // The database is not read in the designer; null formulas and formulas with an empty
            // pool entry name are left out.
            if (!DesignMode)
            {
                FormulaDB formulaDataBase = FormulaDB.Instance;

                foreach (FormulaDatabase.Formula f in formulaDataBase.Formulas)
                {
                    if ((f != null) && (string.IsNullOrEmpty(f.PoolEntryName) != true))
                    {
                        cbxFormulas.Items.Add(f.PoolEntryName);
                    }
                }
            }
        }

        protected override void UpdateUI()
        {
           
            base.UpdateUI();

            try
            {
                m_bBusy = true;

                if (m_baseKeyButton != null)
                {
                    if (m_baseKeyButton is FormulaKeyButton)
                    {
                        FormulaKeyButton formKeyButton = m_baseKeyButton as FormulaKeyButton;
                        cbxKeyType.SelectedIndex = (int)formKeyButton.KeyType;
                        cbxFormulas.Text = formKeyButton.Formula;
                        // Text is assigned rather than an index, so a stored formula that is not
                        // in the list still shows in the editable formula box.
                        cbxCustomKeyAction.Text = formKeyButton.CustomKeyAction;

                        CustomKeyActionManager mananger = CustomKeyActionManager.Instance;
                        // A temporary action is created by name only to read whether it is
                        // configurable and what its description is; it is disposed again straight
                        // away.
                        ICustomKeyAction keyAction = mananger.CreateCustomKeyActionByName(formKeyButton.CustomKeyAction);
                        if (keyAction != null)
                        {
                            if (keyAction is IConfigurable)
                            {
                                btnConfigure.Enabled = true;
                            }
                            else 
                            {
                                btnConfigure.Enabled = false;
                            }

                            lblCustomKeyActionDescription.Text = keyAction.Description; 

                            if (keyAction is IDisposable)
                            {
                                IDisposable disposable = keyAction as IDisposable;
                                disposable.Dispose();
                            }
                            keyAction = null;
                        }
                        else
                        {
                            // For an unknown or empty action name, Configure is disabled and the
                            // description is blanked.
                            btnConfigure.Enabled = false;
                            lblCustomKeyActionDescription.Text = "";
                        }

                    }
                }

                // Runs even when no key is assigned, so the enabled states always follow the
                // current key type selection.
                UpdateFormulaEntry();
            }
            finally
            {
                m_bBusy = false;
            }
        }

        private void UpdateFormulaEntry()
        {
            // Index 0 enables the formula controls, and any other index, including -1, enables the
            // custom-action ones. The custom-action controls are only touched when they are shown,
            // which needs at least one registered action.
            if (cbxKeyType.SelectedIndex == 0)
            {
                lblFormula.Enabled = true;
                cbxFormulas.Enabled = true;
                if (lblCustomKeyAction.Visible == true)
                {
                    lblCustomKeyAction.Enabled = false;
                    cbxCustomKeyAction.Enabled = false;
                    lblCustomKeyActionDescription.Enabled = false;
                }
            }
            else 
            {
                lblFormula.Enabled = false;
                cbxFormulas.Enabled = false;
                if (lblCustomKeyAction.Visible == true)
                {
                    lblCustomKeyAction.Enabled = true;
                    cbxCustomKeyAction.Enabled = true;
                    lblCustomKeyActionDescription.Enabled = true;
                }
            }
        }

        private void cbxKeyType_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateCustomKeyButtonType();
        }

        private void UpdateCustomKeyButtonType()
        {
            if (m_bBusy == true)
            {
                return;
            }

            if (m_baseKeyButton != null && cbxKeyType.SelectedIndex > -1)
            {
                if (m_baseKeyButton is FormulaKeyButton)
                {
                    FormulaKeyButton formKeyButton = m_baseKeyButton as FormulaKeyButton;
                    formKeyButton.KeyType = (FormulaKeyType)cbxKeyType.SelectedIndex;
                }
            }

            // Refreshes the panel even when no key was changed.
            UpdateUI();
        }

        private void cbxFormulas_TextUpdate(object sender, EventArgs e)
        {
		    UpdateFormulaFromCbxText();
        }

        private void cbxFormulas_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateFormulaFromCbxText();
        }

        /// <summary>
        /// TextUpdate fires while the user types and SelectedIndexChanged fires when an entry is
        /// picked; both store the box's current text. m_baseKeyButton must be a FormulaKeyButton
        /// here.
        /// </summary>
        private void UpdateFormulaFromCbxText()
        {
            if (m_bBusy)
            {
                return;
            }

            if (m_baseKeyButton != null)
            {
                FormulaKeyButton formKeyButton = m_baseKeyButton as FormulaKeyButton;
                formKeyButton.Formula = cbxFormulas.Text;

                // The refresh sets cbxFormulas.Text again under m_bBusy, so it does not re-enter
                // this method.
                UpdateUI();
            }
        }

        private void cbxFormulaKeyAction_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bBusy)
            {
                return;
            }

            if (m_baseKeyButton != null)
            {
                FormulaKeyButton formKeyButton = m_baseKeyButton as FormulaKeyButton;
                // The action is stored by its displayed name, which UpdateUI and Configure later
                // pass to CreateCustomKeyActionByName.
                formKeyButton.CustomKeyAction = cbxCustomKeyAction.Text;

                UpdateUI();
            }
        }

        private void btnConfigure_Click(object sender, EventArgs e)
        {
            FormulaKeyButton formKeyButton = m_baseKeyButton as FormulaKeyButton;
            CustomKeyActionManager mananger = CustomKeyActionManager.Instance;
            ICustomKeyAction keyAction = mananger.CreateCustomKeyActionByName(formKeyButton.CustomKeyAction);

            if (keyAction != null)
            {
                // Stored settings are loaded first so the dialog opens with them; XML that fails
                // to parse or load is ignored, and the action keeps its own starting state.
                if (string.IsNullOrEmpty(formKeyButton.XMLCustomKeyActionConfiguration) == false)
                {
                    XmlDocument configurationXML = new XmlDocument();

                    try
                    {
                        configurationXML.InnerXml = formKeyButton.XMLCustomKeyActionConfiguration;
                        keyAction.LoadFromXml(configurationXML); 
                    }
                    catch { }
                }

                if (keyAction is IConfigurable)
                {
                    IConfigurable configurable = keyAction as IConfigurable;
                    if (configurable.Configure(this) == System.Windows.Forms.DialogResult.OK)
                    {
                        XmlDocument resultXML = new XmlDocument();
                        // The document is passed as both arguments, and its whole markup replaces
                        // the key's stored configuration; on Cancel the stored XML stays as it
                        // was.
                        keyAction.SaveToXml(resultXML, resultXML);
                        formKeyButton.XMLCustomKeyActionConfiguration = resultXML.InnerXml;
                    }
                }
                // Disposed whether or not the user confirmed, because the instance only lives for
                // this click.
                if(keyAction is IDisposable)
                {
                    IDisposable disposable = keyAction as IDisposable;
                    disposable.Dispose();
                }
                keyAction = null;

            }        
        }
    }
}
