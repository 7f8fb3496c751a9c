/*
 * A user key that reads a cursor-related value from the active display. CursorKeyType selects
 * which value (X or Y of the active, first or second cursor, the H cursor values, slope cursors or
 * slope crossings) and also selects the key image. On Execute, a stored cursor navigation is
 * applied to the display first if one is set, and then DisplayCursorKeyAction runs with the
 * display, datasource name and type. SaveToXml and LoadFromXml persist the type and every
 * navigation setting under a DisplayCursorKeyButton node. CopyFrom copies another key through that
 * XML.
 */
using Perception.XmlTools;
using System.Drawing;
using System.ComponentModel;
using System.Xml;
using Perception.Components;
using Perception.Interfaces;
using Perception.WavCalc;

namespace Perception.UserKeys
{
	/// <summary>
	/// Key button that positions or reads the display cursors.
	/// </summary>
	public class DisplayCursorKeyButton : BaseKeyButton, IDisplayCursorKeyButton
	{
		/// <summary>
		/// Which cursor value the key reports; X of the active cursor until changed.
		/// </summary>
		private DisplayCursorKeyType m_CursorKeyType = DisplayCursorKeyType.X_Pos_Active_Cursor;

		/// <summary>
		/// The cursor navigation the key runs on the active display before it reads its value; none by default.
		/// </summary>
		private NavigationKeyActionInfo m_Navigation = new NavigationKeyActionInfo();

		private System.ComponentModel.IContainer components;

		public DisplayCursorKeyButton()
		{
			// Sets the base flag for using the default key image before InitButton runs below.
			m_bUseDefaultKeyImage = true;

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			InitButton();
		}
        /// <summary>
        /// Adds the key to the given container so disposing that container disposes the key; unlike
        /// the parameterless constructor, it neither sets the default-image flag nor calls
        /// InitButton.
        /// </summary>
        public DisplayCursorKeyButton(System.ComponentModel.IContainer container) 
        {
            container.Add(this);
            InitializeComponent();
        }

		public DisplayCursorKeyType CursorKeyType
		{
			get
			{
				return m_CursorKeyType;
			}
			set
			{
				// The setter calls InitButton on every assignment, including those made by
				// BackToDefaults and LoadFromXml.
				m_CursorKeyType = value;
				InitButton();
			}
		}

		public NavigationKeyActionInfo Navigation
		{
			// Returns the live object, so settings changed through it are what Execute uses and
			// SaveToXml writes.
			get { return m_Navigation; }
		}


        protected override void SetDefaultImage()
        {
            // Picks the image for each type; any value not listed falls to default and leaves
            // Image unchanged.
            switch (CursorKeyType)
            {
                case DisplayCursorKeyType.X_Pos_Active_Cursor:
                    this.Image = Properties.Resources.Key_CA_X_28x28;
                    break;
                case DisplayCursorKeyType.Y_Pos_Active_Cursor:
                    this.Image = Properties.Resources.Key_CA_Y_28x28;
                    break;
                case DisplayCursorKeyType.X_Pos_Cursor1:
                    this.Image = Properties.Resources.Key_C1_X_28x28;
                    break;
                case DisplayCursorKeyType.Y_Pos_Cursor1:
                    this.Image = Properties.Resources.Key_C1_Y_28x28;
                    break;
                case DisplayCursorKeyType.X_Pos_Cursor2:
                    this.Image = Properties.Resources.Key_C2_X_28x28;
                    break;
                case DisplayCursorKeyType.Y_Pos_Cursor2:
                    this.Image = Properties.Resources.Key_C2_Y_28x28;
                    break;
                case DisplayCursorKeyType.H_Cursor1_Value:
                    this.Image = Properties.Resources.Key_H1_28x28;
                    break;
                case DisplayCursorKeyType.H_Cursor2_Value:
                    this.Image = Properties.Resources.Key_H2_28x28;
                    break;
                //======================================================
                //  Slope
                //======================================================
                case DisplayCursorKeyType.Slope_Cursor1_Value:
                    this.Image = Properties.Resources.Key_S1_28x28;
                    break;
                case DisplayCursorKeyType.Slope_Cursor2_Value:
                    this.Image = Properties.Resources.Key_S2_28x28;
                    break;
                case DisplayCursorKeyType.Slope_Cursor3_Value:
                    this.Image = Properties.Resources.Key_S3_28x28;
                    break;
                case DisplayCursorKeyType.X_Value_Crossing_Slope_1_2:
                    this.Image = Properties.Resources.Key_S12x_28x28b;
                    break;
                case DisplayCursorKeyType.Y_Value_Crossing_Slope_1_2:
                    this.Image = Properties.Resources.Key_S12y_28x28b;
                    break;
                case DisplayCursorKeyType.X_Value_Crossing_Slope_1_3:
                    this.Image = Properties.Resources.Key_S13x_28x28b;
                    break;
                case DisplayCursorKeyType.Y_Value_Crossing_Slope_1_3:
                    this.Image = Properties.Resources.Key_S13y_28x28b;
                    break;
                case DisplayCursorKeyType.X_Value_Crossing_Slope_2_3:
                    this.Image = Properties.Resources.Key_S23x_28x28b;
                    break;
                case DisplayCursorKeyType.Y_Value_Crossing_Slope_2_3:
                    this.Image = Properties.Resources.Key_S23y_28x28b;
                    break;
                default:
                    break;
            }
        }

        protected override string GetDefaultDatasourceName()
        {
            return string.Format("{0}.{1}", Perception.UserKeys.Properties.Resources.TXT_DS_ROOT_CURSOR_KEY, KeyIndex);
        }

		public override bool Execute()
		{
			DisplayCursorKeyActionInfo info = new DisplayCursorKeyActionInfo();
			info.Display = DisplayHelper.GetActiveDisplay();
			info.DatasourceName = DatasourceName;
			info.CursorKeyType = CursorKeyType;
			info.UseRelativeTimeToTrigger = KeyContainer.UseRelativeTimeToTrigger;

			// A key with a navigation moves the active cursor first, then reads the value there.
			bool noNumber;
			// Navigation runs only when there is an active display and either a search action is
			// set or the key jumps to an X position; otherwise the value is read where the cursor
			// already is.
			if (info.Display != null && (m_Navigation.NavigationAction != navigationSearchAction.None
				|| m_Navigation.NavigationKey == navigationKey.GotoXPosition))
			{
				// Must come before DoKeyAction so the value is read at the moved cursor; the
				// noNumber result is not used.
				m_Navigation.Navigate(info.Display, out noNumber);
			}

			DisplayCursorKeyAction action = new DisplayCursorKeyAction();
			action.DoKeyAction(info);			
			// Returns true whatever the navigation or the action did.
			return true;
		}

		public override void BackToDefaults()
		{
            base.BackToDefaults();
            Helper.ResetToDefaults("Key-Layout", typeof(DisplayCursorKeyButton), this);
			CursorKeyType = DisplayCursorKeyType.X_Pos_Active_Cursor;
			// Replaces the navigation with a fresh object, dropping any stored search or position.
			m_Navigation = new NavigationKeyActionInfo();
		}

		public override void CopyFrom(BaseKeyButton SourceKey)
		{
			if (SourceKey is DisplayCursorKeyButton)
			{
				DisplayCursorKeyButton key = (SourceKey as DisplayCursorKeyButton);
				string xmlConfig = key.SaveToXMLString();
				LoadFromXMLString(xmlConfig);
			}
		}

		public override bool SaveToXml(System.Xml.XmlDocument xmlDoc, System.Xml.XmlNode xmlNode)
		{
			base.SaveToXml (xmlDoc, xmlNode);
			
			// Save the XML configuration into a temporary node
			XmlNode tempNode = XmlHelper.CreateNode(xmlDoc, xmlNode, "DisplayCursorKeyButton");

			// Save specific configuration into this node
			XmlHelper.CreateAndFillElement(xmlDoc, tempNode, "CursorKeyType", (double)CursorKeyType);
			// These follow the cursor type, which is written as a number and read back as an int
			// by LoadFromXml.
			XmlHelper.CreateAndFillElement(xmlDoc, tempNode, "NavigationAction", m_Navigation.NavigationAction);
			XmlHelper.CreateAndFillElement(xmlDoc, tempNode, "NavigationKey", m_Navigation.NavigationKey);
			XmlHelper.CreateAndFillElement(xmlDoc, tempNode, "LevelCrossingType", m_Navigation.LevelCrossingType);
			XmlHelper.CreateAndFillElement(xmlDoc, tempNode, "LevelCrossingLevel", m_Navigation.LevelCrossingLevel);
			XmlHelper.CreateAndFillElement(xmlDoc, tempNode, "XPosition", m_Navigation.Xposition);
			XmlHelper.CreateAndFillElement(xmlDoc, tempNode, "CenterDisplayOnCursor", m_Navigation.CenterDisplayOnCursor);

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
					// Without this node the key keeps its current type and navigation.
					XmlNode tempNode = XmlHelper.GetNode(xmlNode, "DisplayCursorKeyButton");
					if (tempNode != null)
					{
						// A missing CursorKeyType reads as 0 and is cast straight to the enum; the
						// setter then calls InitButton.
						int nVal = XmlHelper.GetElement(tempNode, "CursorKeyType", (int)0);
						CursorKeyType = (DisplayCursorKeyType)nVal;
						// The navigation is rebuilt, not patched, so any element absent from the
						// XML falls back to the fixed defaults here (no search, SearchLeft, LtoU,
						// empty level and position, no centering), not to the key's previous
						// values.
						m_Navigation = new NavigationKeyActionInfo
						{
							NavigationAction = XmlHelper.GetElement(tempNode, "NavigationAction", navigationSearchAction.None),
							NavigationKey = XmlHelper.GetElement(tempNode, "NavigationKey", navigationKey.SearchLeft),
							LevelCrossingType = XmlHelper.GetElement(tempNode, "LevelCrossingType", CrossingType.LtoU),
							LevelCrossingLevel = XmlHelper.GetElement(tempNode, "LevelCrossingLevel", string.Empty),
							Xposition = XmlHelper.GetElement(tempNode, "XPosition", string.Empty),
							CenterDisplayOnCursor = XmlHelper.GetElement(tempNode, "CenterDisplayOnCursor", false),
						};
					}
				}
			}
			catch
			{
				// Any exception reports failure; a type assigned before the error stays in effect.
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
	}
}
