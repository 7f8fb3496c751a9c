/*
 * A title bar control that paints its Text at one of nine alignment positions. On each side of the
 * text it draws a thin coloured line, with a white line just below it, out to the control edges.
 * Text, size and alignment changes invalidate the control so that OnPaint redraws. SaveToXml and
 * LoadFromXml persist the title row, text, font, help text, height and alignment under a TitlePane
 * node, and loading keeps the current value for any missing element.
 */
using Perception.XmlTools;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Perception.Components;
using Perception.Interfaces;
using System.Xml;

namespace Perception.UserKeys
{
	/// <summary>
	/// Summary description for TitlePane.
	/// </summary>
	public class TitlePane : ScrollableControl, ITitlePane
	{
		/// <summary>
		/// Title row index; -1 until set or loaded.
		/// </summary>
		private int m_nTitleRow = -1;

		/// <summary>
		/// Colour of the upper line drawn beside the text; set in the constructor.
		/// </summary>
		private Color m_LineColor;
		private BaseKeyContainer m_KeyContainer;
		private System.ComponentModel.IContainer components;

        private ContentAlignment m_TextAlign = ContentAlignment.MiddleLeft;
        
        protected string m_strHelpText = string.Empty;

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged (e);
            Invalidate();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint (pe);
            using (Pen pen = new Pen(m_LineColor, 1))
            {
                using (Pen whitePen = new Pen(Color.White, 1))
                {
                    using (SolidBrush brush = new SolidBrush(this.BackColor))
                    {
                        pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;

                        // Measured with a 500-pixel layout width, so longer text wraps and the
                        // measured block can be taller than one line.
                        SizeF sz = pe.Graphics.MeasureString(Text, Font, 500);

                        // Start values match MiddleLeft, which also applies to any value the
                        // switch does not list.
                        int nStringX = 5, nStringY = (int)((Height - sz.Height) / 2);
                        switch (m_TextAlign)
                        {
                            // Horizontally, left and right keep a 5-pixel margin and centre splits
                            // the free width, e.g. width 200 and text width 60 give x 70;
                            // vertically, top sits 2 pixels down and bottom sits flush.
                            case ContentAlignment.BottomCenter:
                                nStringX = (int)((Width - sz.Width) / 2);
                                nStringY = (int)(Height - sz.Height);
                                break;
                            case ContentAlignment.BottomLeft:
                                nStringX = 5;
                                nStringY = (int)(Height - sz.Height);
                                break;
                            case ContentAlignment.BottomRight:
                                nStringX = (int)(Width - sz.Width) - 5;
                                nStringY = (int)(Height - sz.Height);
                                break;
                            case ContentAlignment.MiddleCenter:
                                nStringX = (int)((Width - sz.Width) / 2);
                                nStringY = (int)((Height - sz.Height) / 2);
                                break;
                            case ContentAlignment.MiddleLeft:
                                nStringX = 5;
                                nStringY = (int)((Height - sz.Height) / 2);
                                break;
                            case ContentAlignment.MiddleRight:
                                nStringX = (int)(Width - sz.Width) - 5;
                                nStringY = (int)((Height - sz.Height) / 2);
                                break;
                            case ContentAlignment.TopCenter:
                                nStringX = (int)((Width - sz.Width) / 2);
                                nStringY = 2;
                                break;
                            case ContentAlignment.TopLeft:
                                nStringX = 5;
                                nStringY = 2;
                                break;
                            case ContentAlignment.TopRight:
                                nStringX = (int)(Width - sz.Width) - 5;
                                nStringY = 2;
                                break;

                        }
                        // The line runs through the text's vertical middle, e.g. height 20 and
                        // text height 14 centred give y 3 and a line at 10.
                        int nLineY = (int)(nStringY + sz.Height / 2);
                        // The left segment ends a pixel before the text and the right one starts a
                        // pixel after it; each coloured line has a white one directly below.
                        pe.Graphics.DrawLine(pen, 0, nLineY, nStringX - 1, nLineY);
                        pe.Graphics.DrawLine(whitePen, 0, nLineY + 1, nStringX - 1, nLineY + 1);
                        pe.Graphics.DrawLine(pen, nStringX + sz.Width + 1, nLineY, this.Width, nLineY);
                        pe.Graphics.DrawLine(whitePen, nStringX + sz.Width + 1, nLineY + 1, this.Width, nLineY + 1);

                        // Disposed in finally so the brush is released even if DrawString throws.
                        Brush textBrush = new SolidBrush(this.ForeColor);
                        try
                        {
                            pe.Graphics.DrawString(this.Text, this.Font, textBrush, nStringX, nStringY);
                        }
                        finally
                        {
                            textBrush.Dispose();
                        }
                    }
                }
            }
        }

	    /// <summary>
        /// The parent container on this object
        /// </summary>
        public BaseKeyContainer KeyContainer
        {
            get { return m_KeyContainer; }
            set { m_KeyContainer = value; }
        }
		public int TitleRow
		{
			get
			{
				return m_nTitleRow;
			}
			set
			{
				m_nTitleRow = value;
			}
		}
		public ContentAlignment TextAlign
		{
			get
			{
				return m_TextAlign;
			}
			set
			{
				// Invalidates so the new alignment is painted at once.
				m_TextAlign = value;
				Invalidate();
			}
		}

		[DefaultValue("")]
		[Category("Key-Layout")]
		[Description("Help Text")]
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

		public TitlePane()
		{
            m_LineColor = Color.FromArgb(213, 223, 229);
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		public virtual bool SaveToXml(System.Xml.XmlDocument xmlDoc, System.Xml.XmlNode xmlNode)
		{
			// Create the node under the parent node.
			XmlNode tempNode = XmlHelper.CreateNode(xmlDoc, xmlNode, "TitlePane");

			// Save the XML configuration of this node.
			XmlHelper.CreateAndFillElement(xmlDoc, tempNode, "TitleRow", (double)TitleRow);
			// These follow TitleRow, which, like Height and TextAlign, is written as a number and
			// read back as an int.
			XmlHelper.CreateAndFillElement(xmlDoc, tempNode, "Text", Text);
			XmlHelper.CreateAndFillElement(xmlDoc, tempNode, "TextFont", Font);
			XmlHelper.CreateAndFillElement(xmlDoc, tempNode, "HelpText", HelpText);
			XmlHelper.CreateAndFillElement(xmlDoc, tempNode, "Height", (double)Height);
			XmlHelper.CreateAndFillElement(xmlDoc, tempNode, "TextAlign", (double)TextAlign);
			return true;
		}

		public virtual bool LoadFromXml(XmlNode xmlNode)
		{
			try
			{
				if (xmlNode != null)
				{
					// Loads the XML configuration from the node.
					XmlNode tempNode = XmlHelper.GetNode(xmlNode, "TitlePane");
					if(tempNode != null)
					{
						// Each read uses the current value as fallback, so a missing element
						// leaves that property unchanged.
						TitleRow = XmlHelper.GetElement(tempNode, "TitleRow", TitleRow);
						HelpText = XmlHelper.GetElement(tempNode, "HelpText", HelpText);
						int nVal = XmlHelper.GetElement(tempNode, "TextAlign", (int)TextAlign);
						// The stored number is cast straight back to ContentAlignment; the setter
						// then invalidates.
						TextAlign = (ContentAlignment)nVal;
						Text = XmlHelper.GetElement(tempNode, "Text", Text);
						Font = XmlHelper.GetElement(tempNode, "TextFont", Font);
						// Setting Text and Height also repaints, through the overridden text and
						// size change handlers.
						Height = XmlHelper.GetElement(tempNode, "Height", Height);
					}
				}
			}
			catch
			{				
				// Any exception reports failure; properties already assigned keep their new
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

		/// <summary>
		/// Creates the container that Dispose releases.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
    }
}
