/*
 * Hosts two user key containers on a tab control and passes each setup, parent, program and XML
 * call to both of them. It also shows or hides the second tab to match the test setup. The
 * constructor saves the tab strip's designer layout and tab texts before anything changes them.
 * HideTabsControl shrinks the strip and removes the second page. UnHideTabsControl puts the page
 * back and restores the saved values. NumberOfUserKeys counts the second container only while its
 * page is attached.
 */
using Perception.Common.Helpers;
using Perception.Controls.Extended_Controls;
using Perception.IEC62271;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Sheets.TALNOREN.Formulas
{
    internal partial class TALNORENTabbedUserkeyContainer : UserControl
    {
        /// <summary>
        /// Designer tab layout saved by the constructor. UnHideTabsControl uses these values to
        /// undo HideTabsControl.
        /// </summary>
        TabAppearance _tabControlAppearance = TabAppearance.FlatButtons;
        TabSizeMode _tabControlSizeMode;
        Size _tabSize;
        TabAlignment _tabControlAlignment;
        List<string> _tabTexts = new List<string>();

        public TALNORENTabbedUserkeyContainer()
        {
            this.InitializeComponent();
            this.SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);


            // Turns off the full repaint on every resize that ResizeRedraw would otherwise
            // trigger.
            this.SetStyle(ControlStyles.ResizeRedraw, false);

            // These values must be captured right after InitializeComponent, before SetSetup can
            // hide the tabs. Captured later, they would hold the collapsed layout and the tabs
            // could never be restored.
            _tabControlAlignment = tabControl1.Alignment;
            _tabControlAppearance = tabControl1.Appearance;
            _tabControlSizeMode = tabControl1.SizeMode;
            _tabSize = new Size(tabControl1.ItemSize.Width, tabControl1.ItemSize.Height);
            // Saves one text per designer page, in page order, so the hidden pages' blanked texts
            // can be put back.
            foreach (TabPage tabPage in tabControl1.TabPages)
            {
                _tabTexts.Add(tabPage.Text);
            }

            this.userKeyContainer1.BackColor = ColorHelper.SELDAVIK_LIGHT_BLUE;
            this.userKeyContainer2.BackColor = ColorHelper.SELDAVIK_LIGHT_BLUE;
            this.tabControl1.BackColor = ColorHelper.SELDAVIK_LIGHT_BLUE;
            // Disposes both containers explicitly when this control is disposed.
            Disposed += OnDisposed;
        }

        private void OnDisposed(object sender, EventArgs e)
        {
            userKeyContainer1?.Dispose();
            userKeyContainer2?.Dispose();
        }

        internal void SetParent(MainMenu mainMenu)
        {
            this.userKeyContainer1.SetParent(mainMenu);
            this.userKeyContainer2.SetParent(mainMenu);
        }

        internal void Initialize(Perception.Common.IProgram iProgram)
        {
            this.userKeyContainer1.Initialize(iProgram);
            this.userKeyContainer2.Initialize(iProgram);
        }

        /// <summary>
        /// Both containers read from the same node. The designer gives them IDs 1 and 2 within the
        /// same group name.
        /// </summary>
        internal void LoadFromXml(global::System.Xml.XmlNode nodeMainMenu)
        {
            this.userKeyContainer1.LoadFromXml(nodeMainMenu);
            this.userKeyContainer2.LoadFromXml(nodeMainMenu);
        }

        internal void SaveToXml(global::System.Xml.XmlDocument xmlDoc, global::System.Xml.XmlNode xmlNode)
        {
            this.userKeyContainer1.SaveToXml(xmlDoc, xmlNode);
            this.userKeyContainer2.SaveToXml(xmlDoc, xmlNode);
        }

        /// <summary>
        /// Both containers get the setup first. Only then is the tab visibility adjusted.
        /// </summary>
        internal void SetSetup(TALNORENSetup talnorenSetup)
        {
            this.userKeyContainer1.SetSetup(talnorenSetup);
            this.userKeyContainer2.SetSetup(talnorenSetup);

            SetTabVisibility(talnorenSetup);
        }

        /// <summary>
        /// Only an OCO test with UseUserKeyOverruling set shows both tabs. NoLoad, both
        /// power-factor types and every other test type show only the first container.
        /// </summary>
        private void SetTabVisibility(TALNORENSetup talnorenSetup)
        {
            switch (talnorenSetup.CommonSetup.TestType)
            {
                case TALNOREN_MeasurementType.OCO:
                    if (talnorenSetup.TALNORENSwitchGearOCO.UseUserKeyOverruling)
                    {
                        UnHideTabsControl();
                    }
                    else
                    {
                        HideTabsControl();
                    }
                    break;
                case TALNOREN_MeasurementType.NoLoad:
                    HideTabsControl();
                    break;
                case TALNOREN_MeasurementType.SymmetricalPowerFactor:
                    HideTabsControl();
                    break;
                case TALNOREN_MeasurementType.AsymmetricalPowerFactor:
                    HideTabsControl();
                    break;
                default:
                    HideTabsControl();
                    break;
            }

        }

        /// <summary>
        /// Collapses the tab strip so the first page fills the control with no visible headers. It
        /// uses a 0×1 fixed item size, flat buttons and empty page texts. The second page is
        /// detached, and selection moves to page 0.
        /// </summary>
        private void HideTabsControl()
        {
            if (this.tabControl1.TabPages.Contains(this.tabPage2))
            {
                this.tabControl1.TabPages.Remove(this.tabPage2);
            }
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Alignment = TabAlignment.Top;
            this.tabControl1.Appearance = TabAppearance.FlatButtons;

            this.tabControl1.ItemSize = new Size(0, 1);
            this.tabControl1.SizeMode = TabSizeMode.Fixed;
            foreach (TabPage tabPage in this.tabControl1.TabPages)
            {
                tabPage.Text = "";
            }


        }

        /// <summary>
        /// Re-adding the second page puts it after the first, so the saved texts still match by
        /// position.
        /// </summary>
        private void UnHideTabsControl()
        {
            if (!this.tabControl1.TabPages.Contains(this.tabPage2))
            {
                this.tabControl1.TabPages.Add(this.tabPage2);
            }

            this.tabControl1.Alignment = _tabControlAlignment;
            this.tabControl1.Appearance = _tabControlAppearance;
            this.tabControl1.ItemSize = new Size(_tabSize.Width, _tabSize.Height);
            this.tabControl1.SizeMode = _tabControlSizeMode;

            int index = 0;
            // Texts are restored by position. The loop stops once every saved text has been used,
            // so extra pages keep their current text.
            foreach (TabPage tabPage in this.tabControl1.TabPages)
            {
                tabPage.Text = _tabTexts[index];
                index++;
                if (index >= _tabTexts.Count)
                {
                    break;
                }
            }

        }

        /// <summary>
        /// Returns the larger key count of the attached containers. For example, 3 and 5 give 5. If
        /// the second page is hidden, only the first count is returned.
        /// </summary>
        internal int NumberOfUserKeys()
        {
            var n1 = this.userKeyContainer1.NumberOfUserKeys();
            var isTab2 = this.tabControl1.TabPages.Contains(this.tabPage2);
            if (isTab2)
            {
                var n2 = this.userKeyContainer2.NumberOfUserKeys();
                if (n1 > n2)
                {
                    return n1;
                }
                else
                {
                    return n2;
                }
            }
            return n1;
        }
    }
}
