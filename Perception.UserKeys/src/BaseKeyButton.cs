using Perception.XmlTools;
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml;
using System.ComponentModel;
using System.Collections.ObjectModel;

using Perception.Common;
using Perception.Components;
using Perception.Interfaces;
using TimeView;
using RecordingInterface;
using Perception.Controls;


namespace Perception.UserKeys
{
    /// <summary>
    /// This is the base class for keys included in the Audit Menu
    /// </summary>
    public class BaseKeyButton : Button, IBaseKeyButton, ITextProperties
    {
        /// <summary>
        /// Stays -1 until a container or a loaded layout assigns an index.
        /// </summary>
        protected int   m_nKeyIndex     = -1;
        protected string m_strHelpText  = string.Empty;
        protected string m_strDatasource= string.Empty;

        private System.ComponentModel.IContainer components;

        public BaseKeyButton()
        {
            InitializeComponent();
            // Applies the default image when UseDefaultKeyImage is set, which a derived class may
            // turn on in a field initializer.
            InitButton();
        }

        /// <summary>
        /// When set, the control will use the default Key image.
        /// Note that more functional images can be created by overriding
        /// the SetDefaultImage routine.
        /// </summary>
        public bool UseDefaultKeyImage
        {
            get
            {
                return m_bUseDefaultKeyImage;
            }
            set
            {
                m_bUseDefaultKeyImage = value;
                // InitButton only applies an image when the flag is true; clearing it leaves the
                // current image in place.
                InitButton(); //reset the buttons image based on the new value
            }
        }


        /// <summary>
        /// Designer path: InitButton is not called here, so no default image is applied.
        /// </summary>
        public BaseKeyButton( IContainer container )
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add( this );
            InitializeComponent();
        }


        protected BaseKeyContainer m_KeyContainer;

        protected bool m_bUseDefaultKeyImage = false;

        public BaseKeyContainer KeyContainer
        {
            get
            {
                return m_KeyContainer;
            }
             set
            {
                m_KeyContainer = value;
            }
        }

        public int KeyIndex
        {
            get
            {
                return m_nKeyIndex;
            }
            set
            {
                m_nKeyIndex = value ;
            }
        }

        [DefaultValue( "" )]
        [Description( "Help Text" )]
        [Category( "Key-Layout" )]
        public string HelpText
        {
            get
            {
                return m_strHelpText;
            }
            set
            {
                m_strHelpText = value;
            }
        }

        [Description( "Datasource Name" )]
        [Category( "Key-Layout" )]
        [DefaultValue( "" )]
        public string DatasourceName
        {
            get
            {
                // An empty or null name always reads back as the default, so callers never see an
                // empty DatasourceName and saving an unnamed key writes the default name.
                if (String.IsNullOrEmpty (m_strDatasource))
                {
                    // The empty default is replaced here and kept, so a later KeyIndex change does
                    // not rename the source. Key 3 with no name set becomes "User.3" from then on.
                    m_strDatasource = GetDefaultDatasourceName();
                }
                return m_strDatasource;
            }
            set
            {
                m_strDatasource = value;
            }
        }

        private bool m_bHidden = false;

        [DefaultValue( false )]
        [Category( "Key-Layout" )]
        [Description( "Hides key"     )]
        public bool Hidden
        {
            get
            {
                return m_bHidden;
            }
            set
            {
                m_bHidden = value;
                // Without a container only the flag is stored; visibility and color stay unchanged
                // until Hidden is set again.
                if ( m_KeyContainer != null )
                {
                    if ( m_KeyContainer.DesignerMode )
                    {
                        //In the designer mode, the Key must always be visible even if the Key was
                        //originally assigned to be hidden. Hidden keys must show up as grayed out.
                        Visible = true;
                        
                        if ( m_bHidden )
                        {
                            BackColor = SystemColors.ActiveBorder;
                        }
                        else
                        {
                            BackColor = SystemColors.Control;
                        }
                    }
                    else
                    {
                        // At run time the flag maps directly to visibility.
                        Visible = !m_bHidden;
                    }
                }
            }
        }

        protected virtual string GetDefaultDatasourceName()
        {
            // Example: KeyIndex 5 gives "User.5"; an unassigned key gives "User.-1".
            return string.Format( "User.{0}", KeyIndex );
        }

        protected virtual void InitButton()
        {
            if ( m_bUseDefaultKeyImage )
            {
                SetDefaultImage();
            }

        }

        protected virtual void SetDefaultImage()
        {
            //This routine is to be overridden by derived classes that have a Default image
        }

        /// <summary>
        /// Returns false in the base because pressing a base key does nothing.
        /// </summary>
        public virtual bool Execute()
        {
            //Override this method in derived key classes should any key-press functionality be required.

            //Return true if the method performed and execution task or false if nothing was performed.
            return false;
        }

        public virtual void BackToDefaults()
        {
            // Fields are cleared directly; Hidden is reset without touching Visible or BackColor.
            m_strHelpText = "";
            m_strDatasource = "";
            m_bHidden = false;
            // The index becomes the caption, so key 3 shows "3" after a reset.
            Text = KeyIndex.ToString();
            SetDefaultImage();
            // Set through the property so InitButton runs and applies the default image again.
            UseDefaultKeyImage = true;
            ImageAlign = ContentAlignment.MiddleLeft;
            TextAlign = ContentAlignment.MiddleRight;
        }

        /// --------------------------- Utility Functions For Derived Classes --------------------------
        /// ---------------------------                                        --------------------------

        /// <summary>
        /// Get Display object based on caption - itself gotten from the display name.
        /// </summary>
        /// <param name="cDisplayName"></param>
        /// <param name="intProgram"></param>
        /// <returns></returns>
        public static Display GetDisplay(string cDisplayName, IProgram intProgram)
        {
            // Find the right display.
            ReadOnlyCollection<IDisplay> rgDisplay = null;

            // If we can't get the data pointer, return NULL.
            rgDisplay = intProgram.ComponentManager.GetAllOfType<IDisplay>();
            // No displays of that type means no match, the same as an unknown name.
            if (null == rgDisplay)
            {
                return null;
            }

            foreach (IDisplay display in rgDisplay)
            {
                // The first display whose UserName matches wins; a match that is not a Display
                // gives null.
                if (display.UserName == cDisplayName)
                {
                    return display as Display;
                }
            }            
            return null;
        }

        public static IDataSrc GetActiveDataSource(IProgram intProgram)
        {
            // figure out which display is active and get its data source (or our own data source)
            IDisplay iDisplay = intProgram.ComponentManager.ActiveDisplay;
            if (null == iDisplay)
            {
                return null;
            }

            // Get the Perception Display Object
            Display cpDisplay = BaseKeyButton.GetDisplay( iDisplay.UserName, intProgram ) as Display;

            if ( null == cpDisplay )
            {
                return null;
            }

            //events (traces) must be drawn for there to be a current Trace
            if ( null == cpDisplay.TimeDisplay.ActiveTrace )
            {
                return null;
            }

            //Wav File
            return ((IDTrace)cpDisplay.TimeDisplay.ActiveTrace).TraceProp.DataSrc;
        }

        protected double GetCorrectTime( double dTime )
        {
            double retVal = dTime;
            // Times pass through unchanged unless the container asks for trigger-relative time and
            // the active display is in relative review mode.
            if ( KeyContainer.UseRelativeTimeToTrigger )
            {
                Display cpDisplay = DisplayHelper.GetActiveDisplay();
                if (null != cpDisplay)
                {
                    if ( ReviewModeType.ReviewModeRelative == cpDisplay.TimeDisplay.ReviewType )
                    {
                        // On a conversion failure retVal holds whatever the out parameter
                        // received, not the input.
                        cpDisplay.TimeDisplay.ConvertRelativeTraceTimeToDisplayTime( cpDisplay.TimeDisplay.ActiveTrace, dTime,
                            ref retVal );
                    }
                }
            }
            return retVal;
        }


        /// ----------------------  Saving/Loading of basic key properties through XML String ---------
        /// ----------------------    Important for Save/Load Key Layout utility in DAQTemp mode
        public virtual void CopyFrom( BaseKeyButton SourceKey )
        {
            //Do nothing.  Many derived classes will need to add extra functionality
        }

        public virtual string SaveToXMLString()
        {
            //The resulting XmlDoc must have node with InnerXml containing custom property information

            XmlDocument xmlDoc = new XmlDocument();
            // A wrapper node is built so that SaveToXml can add its "BaseKey" child; only the
            // inner XML leaves this method.
            XmlNode xmlNode = XmlHelper.CreateNode( xmlDoc, xmlDoc, "BaseKeyButton" );
            this.SaveToXml(xmlDoc, xmlNode);
            return xmlNode.InnerXml;
        }


        public virtual void LoadFromXMLString( string cXMLString )
        {
            //Loads the properties of the class from the Xml string ...
            XmlDocument xmlDoc = new XmlDocument();
            XmlNode xmlNode = XmlHelper.CreateNode( xmlDoc, xmlDoc, "BaseKeyButton" );
            // The string must be an XML fragment without the wrapper, the form SaveToXMLString
            // returns.
            xmlNode.InnerXml = cXMLString;
            this.LoadFromXml( xmlNode );
        }

        public virtual bool SaveToXml(XmlDocument xmlDoc, XmlNode xmlNode)
        {
            // Derived classes that override this should call the base so the "BaseKey" node that
            // LoadFromXml looks for is written.
            XmlNode xmlChildNode  = XmlHelper.CreateNode( xmlDoc, xmlNode, "BaseKey");

            XmlHelper.CreateAndFillElement(xmlDoc, xmlChildNode, "KeyIndex", KeyIndex);
            XmlHelper.CreateAndFillElement(xmlDoc, xmlChildNode, "HelpText", HelpText);
            XmlHelper.CreateAndFillElement(xmlDoc, xmlChildNode, "DatasourceName", DatasourceName);
            XmlHelper.CreateAndFillElement(xmlDoc, xmlChildNode, "UseDefaultKeyImage", UseDefaultKeyImage);
            // A missing Image element tells LoadFromXml to remove any current image.
            if (!(null == Image))
            {
                XmlHelper.CreateAndFillElement(xmlDoc, xmlChildNode, "Image", Image);
            }
            XmlHelper.CreateAndFillElement(xmlDoc, xmlChildNode, "Text", Text);
            XmlHelper.CreateAndFillElement(xmlDoc, xmlChildNode, "TextAlign", (int)TextAlign);
            XmlHelper.CreateAndFillElement(xmlDoc, xmlChildNode, "ImageAlign", (int)ImageAlign);
            XmlHelper.CreateAndFillElement(xmlDoc, xmlChildNode, "TextFont", Font);
            XmlHelper.CreateAndFillElement(xmlDoc, xmlChildNode, "Hidden", Hidden);

            return true;
        }

        public virtual bool LoadFromXml(XmlNode xmlNode)
        {
            // Any exception while reading leaves the key partly updated with the values read so
            // far and reports false.
            try
            {
                if ( null != xmlNode )
                {
                    XmlNode xmlChildNode = XmlHelper.GetNode(xmlNode, "BaseKey");

                    if (null != xmlChildNode)
                    {
                        // KeyIndex is read first so the DatasourceName fallback below, which may
                        // build "User.{index}", uses the loaded index.
                        KeyIndex        = XmlHelper.GetElement(xmlChildNode, "KeyIndex", KeyIndex);
                        HelpText        = XmlHelper.GetElement(xmlChildNode, "HelpText", HelpText);
                        // Reading the getter as the fallback means a missing element stores the
                        // index-based default instead of leaving the name empty.
                        DatasourceName  = XmlHelper.GetElement(xmlChildNode, "DatasourceName", DatasourceName);
                        UseDefaultKeyImage = XmlHelper.GetElement(xmlChildNode, "UseDefaultKeyImage",  UseDefaultKeyImage);
                        // The image is written only when present, so its absence in the file means
                        // the key had no image and the current one must be dropped.
                        if ( XmlHelper.ContainsElement( xmlChildNode, "Image" ) )
                        {
                            Image           = XmlHelper.GetElement(xmlChildNode, "Image", Image);
                        }
                        else
                        {
                            if ( !(null == Image ) )
                            {
                                //This only happens when we are reloading the key layout in daqtemp
                                //mode and the currently loaded key has an image but the one in the
                                //file does not have one!
                                Image.Dispose();
                                // The property is cleared after disposing so the button never
                                // keeps a reference to a disposed image.
                                Image = null;
                            }
                        }
                        Text            = XmlHelper.GetElement(xmlChildNode, "Text", Text);

                        int textAlign   = XmlHelper.GetElement(xmlChildNode, "TextAlign", (int)TextAlign);
                        // Alignments are stored as their integer values, so the cast must match
                        // the int written by SaveToXml.
                        TextAlign       = (ContentAlignment)textAlign;

                        int imageAlign  = XmlHelper.GetElement(xmlChildNode, "ImageAlign", (int)ImageAlign);
                        ImageAlign      = (ContentAlignment)imageAlign;

                        Font            = XmlHelper.GetElement(xmlChildNode, "TextFont", Font);
                        // Set through the property, not the field, so the container's designer
                        // mode decides between greying out and hiding.
                        Hidden          = XmlHelper.GetElement(xmlChildNode, "Hidden", Hidden);
                    }
                }
            }
            catch
            {
                return false;
            }

            // Runs only on success and even when the node or its "BaseKey" child is missing, since
            // the failure paths return early. It dereferences m_KeyContainer unguarded, so a key
            // must be attached to a container before it loads a layout.
            m_KeyContainer.Reindex();

            return true;
        }       

        /// Clean up any resources being used.

        protected override void Dispose( bool disposing )
        {
            // components holds only designer-added parts; the base class disposes the button
            // itself.
            if ( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );


        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor
        /// </summary>

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion

    }
}
