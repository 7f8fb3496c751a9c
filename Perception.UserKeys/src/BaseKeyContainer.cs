/*
 * Hosts a grid of key buttons and optional title panes in a WinForms user control. Buttons are
 * laid out column by column, with MaxButtonsVertical buttons per column, and rows are pushed down
 * to make room for title panes. Layout setters call ReLayout, which drops title panes that are out
 * of range, places each button, rebuilds the title areas and moves each pane into the area of its
 * row. Row and column edits copy button contents between list positions with CopyFrom, resize the
 * list through NumberOfButtons, and end with Reindex. Clicks run the key unless execution is
 * disabled and then raise OnButtonClick; right clicks and title clicks are raised only in designer
 * mode, and the layout, buttons and panes round-trip through XML.
 */
using Perception.XmlTools;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System.ComponentModel;

namespace Perception.UserKeys
{
	/// <summary>
	/// User control that acts as a container for the other controls like user buttons, user titles.
	/// This can act as a common place for a bunch of keys, which has some common storage features designed.
	/// </summary>
	public class BaseKeyContainer : System.Windows.Forms.UserControl, IBaseKeyContainer
	{
		#region Private members
		private bool m_bDisposed = false;							//protect multiple disposing of resources. see Dispose() and Cleanup() override for + Sub's.
		/// <summary>
		/// Read by ButtonClick: when true, a click still raises OnButtonClick, but the key's
		/// Execute is not called.
		/// </summary>
		private bool m_bButtonExecuteDisabled = false;				//by default keys will be executed.
		#endregion

		#region Protected members
		/// <summary>
		/// Gates the designer-only behaviour: button right-click events, title-pane and title-area
		/// click events, and painting of the title areas.
		/// </summary>
		protected bool m_bDesignerMode = false;
		protected bool m_bUseRelativeTimeToTrigger = false;
		#endregion

		#region Public Properties (key behaviours)
		/// <summary>
		/// The setter relayouts, which also invalidates the control so the title areas are painted
		/// or hidden on the next Paint.
		/// </summary>
		public bool DesignerMode
		{
			get { return m_bDesignerMode;}
			set { m_bDesignerMode = value; ReLayout();}
		}

		/// <summary>
		/// Determines if the button key should be executed at various actions
		/// </summary>
		[DefaultValue(false)]
		[Category("Key-Behaviour")]
		[Description("Do not Execute on buttonclick")]
		public bool ButtonExecuteDisabled
		{
			get { return m_bButtonExecuteDisabled; }
			set { m_bButtonExecuteDisabled = value;}
		}	

		#endregion

		/// <summary>
		/// Buttons in column-major order: index i sits in column i / MaxButtonsVertical and row i %
		/// MaxButtonsVertical, and after Reindex its KeyIndex is i + 1.
		/// </summary>
		private readonly List<BaseKeyButton> m_Buttons = new List<BaseKeyButton>();
		/// <summary>
		/// Each pane is matched to a title area by its TitleRow; AddTitlePane refuses a second pane
		/// on a row that already has one.
		/// </summary>
		private readonly List<TitlePane> m_TitlePanes = new List<TitlePane>();
		/// <summary>
		/// Rebuilt by every ReLayout. Entry 0 is the strip above the first row, and entry r is the
		/// gap above row r of the first column.
		/// </summary>
		private List<Rectangle> m_TitleAreas = new List<Rectangle>();

		private event ButtonClickEventHandler m_ButtonClick;
		private event ButtonClickEventHandler m_ButtonRightMouseClick;

		private event TitleClickEventHandler m_OnTitleLeftClick;
		private event TitleClickEventHandler m_OnTitleRightClick;
		/// <summary>
		/// The count InitButtons last reached; SaveToXml and LoadFromXml loop over this many
		/// buttons.
		/// </summary>
		private int m_nNumberOfButtons = 10;
		private int m_nXOffset = 1;
		private int m_nYOffset = 5;
		private int m_nButtonHeight = 37;
		private int m_nButtonHorizontalSpacing = 6;
		private int m_nButtonWidth = 50;

		private int m_nButtonVerticalSpacing = 6;
		/// <summary>
		/// Buttons per column. It is the divisor in every row and column calculation, so the row
		/// and column edit methods return early when it is below 1.
		/// </summary>
		private int m_nMaxButtonsVertical = 5;
		private bool m_bHelpInfoShow = true;
		private bool m_bShowIcons = true;


		/// <summary>
		/// The list starts empty, so InitButtons asks CreateButton for buttons 1 to 10. The base
		/// CreateButton returns null, and InitButtons discards whatever it returns.
		/// </summary>
		public BaseKeyContainer()
		{
			InitializeComponent();
			InitButtons(m_nNumberOfButtons);
		}


		#region Public Properties (layout behaviours)
		[DefaultValue(10)]
		[Category("Key-Layout")]
		[Description("Number off buttons")]
		public int NumberOfButtons
		{
			get {return m_nNumberOfButtons;}
			set
			{
				// Growing creates buttons numbered after the current count, and shrinking releases
				// buttons from the end; both paths relayout. The stored count is updated inside
				// InitButtons.
				RenumberButtons(value);
			}
		}

		[DefaultValue(1)]
		[Category("Key-Layout")]
		[Description("X offset")]
		public int XOffset
		{
			get {return m_nXOffset;}
			set { m_nXOffset = value; ReLayout();}
		}

		[DefaultValue(1)]
		[Category("Key-Layout")]
		[Description("Y offset")]
		public int YOffset
		{
			get {return m_nYOffset;}
			set { m_nYOffset = value; ReLayout();}
		}

		[DefaultValue(true)]
		[Category("Key-Layout")]
		[Description("Show help information per button")]
		public bool HelpInfoShow
		{
			get { return m_bHelpInfoShow; }
			// Only toggles the hint label's visibility; no relayout is done.
			set { m_bHelpInfoShow = value;
					lblHint.Visible = m_bHelpInfoShow;}
		}

		[DefaultValue(16)]
		[Category("Key-Layout")]
		[Description("Show help information height")]
		public int HelpInfoHeight
		{
			// Passed straight through to the hint label, which is docked at the bottom.
			get { return lblHint.Height; }
			set { lblHint.Height = value;}
		}

		[Category("Key-Layout")]
		[Description("Help Background color")]
		public Color HelpBackColor
		{
			get { return lblHint.BackColor; }
			set { lblHint.BackColor = value;} 
		}

		[DefaultValue(37)]
		[Category("Key-Layout")]
		[Description("Button Height")]
		public int ButtonHeight
		{
			get {return m_nButtonHeight;}
			set { m_nButtonHeight = value; ReLayout();}
		}

		[DefaultValue(6)]
		[Category("Key-Layout")]
		[Description("Button Horizontal spacing")]
		public int ButtonHorizontalSpacing
		{
			get {return m_nButtonHorizontalSpacing;}
			set { m_nButtonHorizontalSpacing = value; ReLayout();}
		}

		[DefaultValue(50)]
		[Category("Key-Layout")]
		[Description("Button Width")]
		public int ButtonWidth
		{
			get {return m_nButtonWidth;}
			set { m_nButtonWidth = value; ReLayout();}
		}

		[DefaultValue(6)]
		[Category("Key-Layout")]
		[Description("Button Vertical spacing")]
		public int ButtonVerticalSpacing
		{
			get {return m_nButtonVerticalSpacing;}
			set { m_nButtonVerticalSpacing = value; ReLayout();}
		}

		[DefaultValue(5)]
		[Category("Key-Layout")]
		[Description("Maximum number of buttons vertical")]
		public int MaxButtonsVertical
		{
			get {return m_nMaxButtonsVertical;}
			set { m_nMaxButtonsVertical = value; ReLayout();}
		}

		[DefaultValue(true)]
		[Category("Key-Layout")]
		[Description("Show icons")]
		public bool ShowIcons
		{
			get {return m_bShowIcons;}
			set { m_bShowIcons = value; ReLayout();}
		}
		#endregion

		#region Public Events

		/// <summary>
		/// Raised after ButtonClick has run, with the clicked button and its KeyIndex.
		/// </summary>
		public event ButtonClickEventHandler OnButtonClick
		{
			add { m_ButtonClick += value; }
			remove { m_ButtonClick -= value; }
		}

		/// <summary>
		/// Raised only in designer mode, and only when the right button is released over the
		/// button.
		/// </summary>
		public event ButtonClickEventHandler OnButtonRightMouseClick
		{
			add { m_ButtonRightMouseClick += value; }
			remove { m_ButtonRightMouseClick -= value; }
		}

		/// <summary>
		/// Raised in designer mode by a left click on a title pane, or on an empty title area, in
		/// which case the pane is null and the row is the area index.
		/// </summary>
		public event TitleClickEventHandler OnTitleLeftClick
		{
			add { m_OnTitleLeftClick += value; }
			remove { m_OnTitleLeftClick -= value; }
		}

		public event TitleClickEventHandler OnTitleRightClick
		{
			add { m_OnTitleRightClick += value; }
			remove { m_OnTitleRightClick -= value; }
		}
		#endregion

		#region Public Properties
		public List<BaseKeyButton> Buttons
		{
			// Returns the live list itself, so changes made through it bypass ReleaseButtons and
			// ReLayout.
			get { return m_Buttons; }
		}

		public List<TitlePane> TitlePanes
		{
			get { return m_TitlePanes; }
		}

		[Category("Key-Behaviour")]
		[DefaultValue(false)]
		[Description("Use Relative Time To Trigger")]
		public bool UseRelativeTimeToTrigger
		{
			get { return m_bUseRelativeTimeToTrigger; }
			set { m_bUseRelativeTimeToTrigger = value;}
		}

		#endregion

		#region Public Methods
		/// <summary>
		/// set the new number of rows and columns
		/// </summary>
		/// <param name="nNewRows"></param>
		/// <param name="nNewCols"></param>
		public void SetRowsCols(int nNewRows, int nNewCols)
		{
			// Sizes below 1 are clamped to 1. A request for 0 rows or 0 columns on a one-row or
			// one-column grid therefore changes nothing.
			if (nNewRows < 1) nNewRows = 1;
			if (nNewCols < 1) nNewCols = 1;

			if (MaxButtonsVertical < 1) return;

			// Integer division drops a partly filled last column: 12 buttons in 5 rows count as 2
			// old columns.
			int nOldCols = NumberOfButtons / MaxButtonsVertical;
			int nOldRows = MaxButtonsVertical;
			int nOldButtonCount = NumberOfButtons;
			int nNewButtonCount = nNewRows * nNewCols;

			// Growing rows: the count and row size are set first so the new positions exist. Then
			// each old button moves to the same row and column in the taller grid.
			if (nNewRows > nOldRows)
			{
				//adding a row, but first control the column context. if old -> new columns, then no columns changed. just an extra row is added. 
				NumberOfButtons = nNewButtonCount;
				MaxButtonsVertical = nNewRows;
				// Each target position is at or after its source, so walking from the end reads
				// every source before it is overwritten. Example, 2 rows by 2 columns grown to 3
				// rows: old 3 goes to 4, old 2 goes to 3, and 1 and 0 stay where they are.
				for (int i = nOldButtonCount - 1; i >= 0; i--)// re-order. from last to begin.
				{
					int nCol = 1 + i / nOldRows;
					int nRow = (i + 1) - (nCol - 1) * nOldRows;
					int nNewIndex = (nCol - 1) * nNewRows;
					int nNewPosition = nNewIndex + nRow - 1;
					if ((nNewPosition >= 0) && (nNewPosition < Buttons.Count))
					{
						Buttons[nNewPosition].CopyFrom(Buttons[i]);
					}
				}
				//delete the newbies (default makes them empty)
				for (int i = nOldRows + 1; i <= nNewRows; i++)
				{
					for (int j = 1; j <= nNewCols; j++)
					{
						// Cells in rows nOldRows+1 to nNewRows of each column are the added ones;
						// in the 2-to-3-row example these are positions 2 and 5.
						int nVal = ((j - 1) * nNewRows + i - 1);
						Buttons[nVal].Text = "Empty"; //no defaults, but empty defaults.
					}
				}
			}else
			if (nNewRows < nOldRows)
			{
				// When shrinking, contents are copied while the old buttons still exist. A larger
				// count is set first, a smaller one afterwards, which releases buttons from the end.
				if (nNewButtonCount > nOldButtonCount) NumberOfButtons = nNewButtonCount;
				// Shrinking: each new position takes the button at the same row and column of the
				// old grid. Sources are at or after their targets, so an ascending walk is safe.
				// Example, 3 rows by 2 columns shrunk to 2 rows: new 2 takes old 3, new 3 takes
				// old 4, and old 2 and 5 are dropped.
				for (int i = 0; i < nNewButtonCount; i++)
				{
					int nCol = 1 + i / nNewRows;
					int nRow = i + 1 - (nCol - 1)*nNewRows;
					int nOldIndex = (nCol - 1) * nOldRows;
					int nOldPosition = nOldIndex + nRow - 1;
					if ((nOldPosition >= 0) && (nOldPosition < nOldButtonCount))
					{
						Buttons[i].CopyFrom(Buttons[nOldPosition]);
					}
					else
					{
						// Reached when the new grid has cells with no counterpart in the old one,
						// for example extra columns.
						Buttons[i].Text = "Empty"; //no defaults, but empty defaults.
					}
				}
				// Setting the count here releases the buttons past the new count from the end.
				// MaxButtonsVertical is set afterwards, and its ReLayout places the buttons that
				// remain.
				NumberOfButtons = nNewButtonCount;
				MaxButtonsVertical = nNewRows;
			}else //only changes in columns.
			{
				// Same row count: only whole columns are added or released at the end of the list.
				// With equal columns nothing happens apart from Reindex.
				if (nOldCols != nNewCols)
				{
					NumberOfButtons = nNewButtonCount;
					MaxButtonsVertical = nNewRows;
					//auto-filled with empties on system
				}
			}
			Reindex();
		}

		/// <summary>
		/// Rows are 1-based. In each column, the rows below the deleted one move up one place; then
		/// SetRowsCols with one row fewer drops each column's last row. Example, 3 rows by 2
		/// columns, deleting row 2: position 1 takes 2 and 4 takes 5, then the shrink keeps 0, 1, 3
		/// and 4. A one-row grid is left unchanged.
		/// </summary>
		public void RemoveButtonRow(int nRowToBeDeleted)
		{
			if (nRowToBeDeleted > MaxButtonsVertical) return;

			if (MaxButtonsVertical < 1) return;
			int nOldCols = NumberOfButtons / MaxButtonsVertical;
			int nOldRows = MaxButtonsVertical;

			for (int j = 1; j <= nOldCols; j++)
			{
				for (int i = nRowToBeDeleted; i <= nOldRows - 1; i++)
				{
					int nPosition = (j - 1) * nOldRows + i - 1;
					// Keeps the source position, one after the target, inside the list.
					if ((nPosition >= 0) && (nPosition + 1 < NumberOfButtons))
					{
						Buttons[nPosition].CopyFrom(Buttons[nPosition + 1]);
					}
				}
			}
			SetRowsCols(nOldRows - 1, nOldCols);
			Reindex();
		}

		internal void Reindex()
		{
			// Rewrites KeyIndex to the 1-based list position. Click events report KeyIndex and
			// SetFocusToKey searches by it, so it must follow every move of contents.
			for (int i = 0; i < Buttons.Count; i++)
			{
				Buttons[i].KeyIndex = i + 1;
			}
		}
		
		/// <summary>
		/// Rows are 1-based. SetRowsCols first adds an empty last row to every column. Then, from
		/// the bottom up, each row from the insertion point down takes the button above it, and the
		/// inserted row is reset to defaults. Example, 2 rows by 2 columns, inserting row 1: 5
		/// takes 4, 4 takes 3, 2 takes 1, 1 takes 0, and positions 0 and 3 are reset.
		/// </summary>
		public void InsertButtonRow(int nRowToBeInserted)
		{
			if (MaxButtonsVertical < 1) return;
			int nOldCols = NumberOfButtons / MaxButtonsVertical;
			int nOldRows = MaxButtonsVertical;
			int nButtonCount = NumberOfButtons;

			int nNewRows = nOldRows + 1;
			SetRowsCols(nNewRows, nOldCols);

			// After the grow, MaxButtonsVertical already holds the new row count. Inserting at or
			// past the last row therefore skips the shift and only resets that row.
			if (nRowToBeInserted < MaxButtonsVertical)
			{
				for (int j = nOldCols; j > 0; j--)
				{
					for (int i = nNewRows; i > nRowToBeInserted; i--)
					{
						int nPosition = (j - 1) * nNewRows + i - 1;
						// Position 0 has no button before it, so the lower bound of 1 keeps the
						// source index valid.
						if ((nPosition >= 1) && (nPosition < NumberOfButtons))
						{
							Buttons[nPosition].CopyFrom(Buttons[nPosition - 1]);
						}
					}
				}
			}
			Reindex();
			for (int i = nOldCols; i > 0; i--)
			{
				int nPosition = (i - 1) * nNewRows + nRowToBeInserted - 1;
				if ((nPosition >= 0) && (nPosition < Buttons.Count))
				{
					Buttons[nPosition].BackToDefaults();
				}
			}
		}

		/// <summary>
		/// Columns are 1-based. Each column after the deleted one is copied one column to the left;
		/// then SetRowsCols with one column fewer releases the last column. With a single column
		/// nothing is removed, because SetRowsCols clamps 0 columns to 1.
		/// </summary>
		public void RemoveButtonColumn(int nColToBeDeleted)
		{
			if (MaxButtonsVertical < 1) return;
			int nOldCols = NumberOfButtons / MaxButtonsVertical;
			int nOldRows = MaxButtonsVertical;
			int nOldButtonCount = NumberOfButtons;

			if (nColToBeDeleted > nOldCols) return;

			for (int j = nColToBeDeleted; j < nOldCols; j++)
			{
				for (int i = 1; i <= nOldRows; i++)
				{
					int nPosition = (j - 1) * nOldRows + i - 1;
					if ((nPosition >= 0) && (nPosition + nOldRows <= NumberOfButtons))
					{
						Buttons[nPosition].CopyFrom(Buttons[nPosition + nOldRows]);
					}
				}
			}
			SetRowsCols(nOldRows, nOldCols - 1);
			Reindex();
		}

		/// <summary>
		/// Columns are 1-based. The grid first gets one more column at the end. Then columns from
		/// the end back to the insertion point each take the column to their left, and the inserted
		/// column is reset to defaults. Example, 2 rows by 2 columns, inserting column 1: 4 and 5
		/// take 2 and 3, 2 and 3 take 0 and 1, then 0 and 1 are reset.
		/// </summary>
		public void InsertButtonColumn(int nColToBeInserted)
		{
			if (MaxButtonsVertical < 1) return;
			int nOldCols = NumberOfButtons / MaxButtonsVertical;
			int nOldRows = MaxButtonsVertical;
			int nButtonCount = NumberOfButtons;

			int nNewCols = nOldCols + 1;
			SetRowsCols(nOldRows, nNewCols);

			// A column past the end is clamped to the new last column, so only a reset happens
			// there.
			if (nColToBeInserted > nOldCols) nColToBeInserted = nOldCols + 1;

			for (int j = nNewCols; j > nColToBeInserted; j--)
			{
				for (int i = 1; i <= nOldRows; i++)
				{
					int nPosition = (j - 1) * nOldRows + i - 1;
					if ((nPosition >= 0) && (nPosition < NumberOfButtons))
					{
						Buttons[nPosition].CopyFrom(Buttons[nPosition - nOldRows]);
					}
				}
			}
			Reindex();
			for (int i = 1; i <= nOldRows; i++)
			{
				int nPosition = (nColToBeInserted - 1) * nOldRows + i - 1;
				if ((nPosition >= 0) && (nPosition < Buttons.Count))
				{
					Buttons[nPosition].BackToDefaults();
				}
			}
		}

		/// <summary>
		/// Applies the shared size, position, name, index and text to a button and hooks it to this
		/// container's click, right-click and hint handlers. ReleaseButtons unhooks the same four
		/// handlers.
		/// </summary>
		protected virtual void InitButton(BaseKeyContainer aContainer, BaseKeyButton kButton, int nNumber, string cTxt, int Xpos, int Ypos)
		{
			kButton.KeyContainer = aContainer;
			kButton.Location = new System.Drawing.Point(Xpos, Ypos);
			kButton.Name = "keyButton" + nNumber.ToString();
			kButton.Size = new System.Drawing.Size(ButtonWidth, ButtonHeight);
			kButton.KeyIndex = nNumber;
			kButton.Text = cTxt;
			kButton.TextAlign = ContentAlignment.TopRight;
			kButton.UseVisualStyleBackColor = true;
			kButton.UseDefaultKeyImage = true;

			kButton.Click += new EventHandler(this.keyButton_Click);
			kButton.MouseUp += new MouseEventHandler(this.keyButton_MouseUp);
			kButton.MouseEnter += new EventHandler(this.btn_MouseEnter);
			kButton.MouseLeave += new EventHandler(this.btn_MouseLeave);
		}
		#endregion

		#region Protected members
		/// <summary>
		/// Virtual so a subclass can act on count changes; the base version creates or releases
		/// buttons and then relayouts.
		/// </summary>
		protected virtual void RenumberButtons(int nNewNumber)
		{
			InitButtons(nNewNumber);
			ReLayout();
		}

		/// <summary>
		/// The base version only makes sure the components container exists and returns null.
		/// InitButtons discards the result, so a button takes part in layout, clicks and XML only
		/// once it is in Buttons.
		/// </summary>
		protected virtual BaseKeyButton CreateButton(int nNumber, string cTxt, int Xpos, int Ypos)
		{
			if (components == null)
				components = new System.ComponentModel.Container();
			return null;
		}

		/// <summary>
		/// Releases up to nNumberOfButtons buttons from the end of the list, stopping early once
		/// the list is empty. Each button is unhooked, removed from Controls and disposed before it
		/// leaves the list.
		/// </summary>
		protected void ReleaseButtons(int nNumberOfButtons)
		{
			for (int i = 0; i < nNumberOfButtons; i++)
			{
				int nCount = m_Buttons.Count - 1;
				if (nCount < 0)	return;
				BaseKeyButton bBtn = m_Buttons[nCount];
				// Unhooking with a new delegate instance works because delegates compare equal by
				// target and method.
				bBtn.Click			-= new EventHandler(this.keyButton_Click);
				bBtn.MouseUp		-= new MouseEventHandler(this.keyButton_MouseUp);
				bBtn.MouseEnter		-= new EventHandler(this.btn_MouseEnter);
				bBtn.MouseLeave		-= new EventHandler(this.btn_MouseLeave);
				this.Controls.Remove(bBtn);
				bBtn.Dispose();
				bBtn = null;
				m_Buttons.RemoveAt(nCount);
			}
		}

		/// <summary>
		/// Runs before the OnButtonClick subscribers; an override can change what a click does.
		/// </summary>
		protected virtual void ButtonClick(BaseKeyButton aKey, int aIndex)
		{
			if (!m_bButtonExecuteDisabled)
			{
				aKey.Execute();
			}
		}

		public virtual void ReLayout()
		{
			// Title panes whose row has become invalid are removed first, so the extra room below
			// counts only the panes that remain.
			UpdateTitlePanes();
			int i, iRow, iCol, nTitleExtraSpace;
			for (i = 0; i < m_Buttons.Count; i++)
			{
				// iRow holds the column index and drives Left; iCol holds the row within the
				// column and drives Top. Example with defaults and 5 rows: button 7 is in column
				// 1, row 2, so Left = 1 + 56 = 57 and Top = 5 + extra + 86.
				iRow = i / MaxButtonsVertical;
				iCol = i % MaxButtonsVertical;
				// Each row is pushed down by every title pane at or above it.
				nTitleExtraSpace = GetExtraRoomForTitlePane(iCol);
				m_Buttons[i].Width = m_nButtonWidth;
				m_Buttons[i].Height = m_nButtonHeight;
				m_Buttons[i].Left = XOffset + iRow * (ButtonWidth + ButtonHorizontalSpacing);
				m_Buttons[i].Top = YOffset + nTitleExtraSpace + iCol * (ButtonHeight + ButtonVerticalSpacing);
				m_Buttons[i].Hidden = m_Buttons[i].Hidden;//refresh
			}
			// The areas are cleared before the early returns. With fewer than two buttons no title
			// areas exist, and CreateNewTitlePane returns null.
			m_TitleAreas.Clear();
			if (m_Buttons == null) return;
			if (m_Buttons.Count < 2) return;
			int nMaxRowForFirstPane = MaxButtonsVertical - 1;
			if (m_Buttons.Count <= nMaxRowForFirstPane) nMaxRowForFirstPane = m_Buttons.Count - 1;
			// The column count rounds up: 12 buttons in 5 rows give 12/5+1 = 3 columns. 10 buttons
			// also start at 3, and 10%5 == 0 brings it down to 2.
			int nColumnCount = m_Buttons.Count / MaxButtonsVertical + 1;
			if (m_Buttons.Count%MaxButtonsVertical == 0) nColumnCount--;
			// The width spans all columns, with ButtonVerticalSpacing as the gap: 2 columns of
			// width 50 with a spacing of 6 give 2*56-6 = 106.
			int nTotalWidth = nColumnCount * (m_Buttons[0].Width + m_nButtonVerticalSpacing) - m_nButtonVerticalSpacing;
			Rectangle rInit = new Rectangle(m_nXOffset, 0, nTotalWidth, m_Buttons[0].Top);
			m_TitleAreas.Add(rInit);
			// Area i is the gap between the bottom of button i-1 and the top of button i in the
			// first column; its height includes any extra room from a pane on row i.
			for (i = 1; i <= nMaxRowForFirstPane; i++)
			{
				int nButtonOffset = m_Buttons[i-1].Top + m_Buttons[i-1].Height;
				int nTitleHeight = m_Buttons[i].Top - nButtonOffset;
				Rectangle rInit2 = new Rectangle(m_nXOffset, nButtonOffset, nTotalWidth, nTitleHeight);
				m_TitleAreas.Add(rInit2);
			}
			for (i = 0; i < m_TitlePanes.Count; i++)
			{
				int nTitleIndex = m_TitlePanes[i].TitleRow;
				// A pane whose row has no area keeps its current position.
				if (nTitleIndex < m_TitleAreas.Count)
				{
					m_TitlePanes[i].Top = m_TitleAreas[nTitleIndex].Top;
					m_TitlePanes[i].Width = m_TitleAreas[nTitleIndex].Width;
				}
			}
			// Invalidates so Paint redraws the title areas in designer mode.
			this.Invalidate();
		}


		/// <summary>
		/// Allowed title rows run from 0 to the lower of MaxButtonsVertical-1 and the button count
		/// minus 1, never below 0. Panes beyond that are removed, walking backwards because each
		/// removal shortens the list.
		/// </summary>
		private void UpdateTitlePanes()
		{
			int nMaxRowForFirstPane = MaxButtonsVertical - 1;
			if (m_Buttons.Count < MaxButtonsVertical) nMaxRowForFirstPane = m_Buttons.Count - 1;
			if (nMaxRowForFirstPane < 0) nMaxRowForFirstPane = 0;
			for (int i = m_TitlePanes.Count - 1; i >= 0; i--)
			{
				if (m_TitlePanes[i].TitleRow > nMaxRowForFirstPane)
				{
					RemovingTitlePaneByRowIndex(m_TitlePanes[i].TitleRow);
				}
			}
		}

		/// <summary>
		/// Sums the room taken by every pane at or above nRow. A row-0 pane adds its full height; a
		/// pane on a later row already sits in a spacing-sized gap, so it adds its height minus
		/// ButtonVerticalSpacing. Example, panes of height 37 on rows 0 and 2 with spacing 6: rows
		/// 0 and 1 get 37, and row 2 gets 37+31 = 68.
		/// </summary>
		private int GetExtraRoomForTitlePane(int nRow)
		{
			int nVal = 0;
			for (int i = 0; i < m_TitlePanes.Count; i++)
			{
				if (nRow >= m_TitlePanes[i].TitleRow)
				{
					if (m_TitlePanes[i].TitleRow == 0)
					{
						nVal = nVal + m_TitlePanes[i].Height;
					}
					else
					{
						nVal = nVal + m_TitlePanes[i].Height - ButtonVerticalSpacing;
					}
				}
			}
			return nVal;
		}

		private void InitButtons(int nNewNumber)
		{
			// When the count already matches, this returns at once and leaves m_nNumberOfButtons
			// untouched.
			if (nNewNumber == m_Buttons.Count) return;//no change

			if (nNewNumber > m_Buttons.Count)
			{
				int nCount = m_Buttons.Count + 1;
				for (int i = nCount; i <= nNewNumber; i++)
				{
					// New buttons get a grid position from their 1-based number. Example with
					// defaults and 5 rows: number 7 is in column 1, row 1, giving x = 1+56 = 57
					// and y = 5+43 = 48.
					int nCol = (i - 1) / MaxButtonsVertical;
					int nRow = (i - 1) % MaxButtonsVertical;
					CreateButton(i,
					i.ToString(),
					XOffset + nCol * (ButtonWidth + ButtonHorizontalSpacing),
					YOffset + nRow * (ButtonHeight + ButtonVerticalSpacing));
				}
			}
			else
			{
				ReleaseButtons(m_Buttons.Count - nNewNumber);
				//nothing else, due to dynamics in the collection, because they disappear. earlier hasn't that, were they were placed on screen
			}
			m_nNumberOfButtons = nNewNumber;
			if (components == null)
				components = new System.ComponentModel.Container();
		}

		/// <summary>
		/// Disposes every button in a forward loop and clears the list only afterwards, so the
		/// indexes stay valid during the loop.
		/// </summary>
		private void ReleaseAllButtons()
		{
			for (int i = 0; i < m_Buttons.Count; i++)
			{
				BaseKeyButton bBtn = m_Buttons[i];
				bBtn.Click -= new EventHandler(this.keyButton_Click);
				bBtn.MouseUp -= new MouseEventHandler(this.keyButton_MouseUp);

				this.Controls.Remove(bBtn);
				bBtn.Dispose();
				bBtn = null;
			}
			m_Buttons.Clear();
		}
		#endregion

		#region TitlePane methods
		/// <summary>
		/// Returns the first pane on the given row, or null if there is none.
		/// </summary>
		public TitlePane GetTitlePaneByRowIndex(int nRowIndex)
		{
			for (int i = 0; i < m_TitlePanes.Count; i++)
			{
				if (m_TitlePanes[i].TitleRow == nRowIndex) return m_TitlePanes[i];
			}
			return null;
		}

		/// <summary>
		/// Returns false when no pane is on that row; relayouts either way.
		/// </summary>
		public bool RemoveTitlePane(int nRowIndex)
		{
			bool bVal = RemovingTitlePaneByRowIndex(nRowIndex);
			ReLayout();
			return bVal;
		}

		/// <summary>
		/// Walks backwards because each removal shortens the list.
		/// </summary>
		private void RemovingAllTitlePanes()
		{
			for (int i = m_TitlePanes.Count - 1; i >= 0; i--)
			{
				RemovingTitlePane(m_TitlePanes[i]);
			}
		}

		private bool RemovingTitlePaneByRowIndex(int nRowIndex)
		{
			TitlePane aTitlePane = GetTitlePaneByRowIndex(nRowIndex);
			return RemovingTitlePane(aTitlePane);
		}

		/// <summary>
		/// Unhooks the handlers that CreateNewTitlePane hooked and disposes the pane; returns false
		/// for null.
		/// </summary>
		private bool RemovingTitlePane(TitlePane aTitlePane)
		{
			if (aTitlePane == null) return false;
			this.Controls.Remove(aTitlePane);
			m_TitlePanes.Remove(aTitlePane);
			aTitlePane.Click -= new EventHandler(this.OnTitlePaneClick);
			aTitlePane.MouseEnter -= new EventHandler(this.btn_MouseEnter);
			aTitlePane.MouseLeave -= new EventHandler(this.btn_MouseLeave);
			aTitlePane.Dispose();
			aTitlePane = null;
			return true;
		}

		/// <summary>
		/// Returns null when the row already has a pane or exceeds MaxButtonsVertical.
		/// CreateNewTitlePane also returns null when the row has no title area from the last
		/// ReLayout. Row 0 is above the first button row, and row r is the gap above row r.
		/// </summary>
		public TitlePane AddTitlePane(int nRowIndex)
		{
			TitlePane aEmpty = GetTitlePaneByRowIndex(nRowIndex);
			if (aEmpty != null) return null; //already something there. do not add anything.

			if (nRowIndex > MaxButtonsVertical) return null;//not correct.

			return CreateNewTitlePane(nRowIndex, true);
		}

		/// <summary>
		/// Places a pane 37 pixels high over the title area of its row and brings it to the front
		/// so it covers that area. LoadFromXml passes false so that panes are not relaid out one by
		/// one; its final ReLayout places them all.
		/// </summary>
		private TitlePane CreateNewTitlePane(int nRowIndex, bool bRelayout = true)
		{
			if (nRowIndex >= m_TitleAreas.Count) return null;//not correct.
			TitlePane aTitlePane = new TitlePane();
			aTitlePane.KeyContainer = this;
			aTitlePane.Location = new System.Drawing.Point(m_TitleAreas[nRowIndex].Left, m_TitleAreas[nRowIndex].Top);
			aTitlePane.Name = "titlePane" + nRowIndex.ToString();

			aTitlePane.Size = new System.Drawing.Size(m_TitleAreas[nRowIndex].Width, 37);
			aTitlePane.TabIndex = 32;
			aTitlePane.Text = "Title " + nRowIndex.ToString();
			aTitlePane.TextAlign = ContentAlignment.MiddleLeft;
			aTitlePane.TitleRow = nRowIndex;

			aTitlePane.Click += new EventHandler(this.OnTitlePaneClick);
			aTitlePane.MouseEnter += new EventHandler(this.btn_MouseEnter);
			aTitlePane.MouseLeave += new EventHandler(this.btn_MouseLeave);

			this.Controls.Add(aTitlePane);
			m_TitlePanes.Add(aTitlePane);

			aTitlePane.BringToFront();

			if (bRelayout) ReLayout(); //check also and call reLayout;
			return aTitlePane;
		}

		/// <summary>
		/// Designer mode only. Only event args that are MouseEventArgs are handled; the left or
		/// right button picks the event, which receives the pane and its TitleRow.
		/// </summary>
		private void OnTitlePaneClick(object sender, EventArgs e)
		{
			if (!m_bDesignerMode) return;

			if (!(sender is TitlePane)) return;

			if (e as MouseEventArgs != null)
			{
				MouseEventArgs me = e as MouseEventArgs;
				if (me.Button == MouseButtons.Right)
				{
					if (m_OnTitleRightClick != null)
					{
						TitlePane aPanel = sender as TitlePane;
						m_OnTitleRightClick(this, aPanel, aPanel.TitleRow);
					}
				}
				else
				if (me.Button == MouseButtons.Left)
				{
					if (m_OnTitleLeftClick != null)
					{
						TitlePane aPanel = sender as TitlePane;
						m_OnTitleLeftClick(this, aPanel, aPanel.TitleRow);
					}
				}
			}
		}

		#endregion

		#region Handlers for buttons
		/// <summary>
		/// Designer mode only. A right-button release raises OnButtonRightMouseClick only if the
		/// cursor is still over the button, checked in screen coordinates.
		/// </summary>
		private void keyButton_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!m_bDesignerMode) return;
			if (e.Button != MouseButtons.Right) return;

			if (sender is BaseKeyButton)
			{
				BaseKeyButton aKey = sender as BaseKeyButton;
				if (aKey.RectangleToScreen(aKey.ClientRectangle).Contains(Cursor.Position))
				{
					if (m_ButtonRightMouseClick != null)
					{
						m_ButtonRightMouseClick(aKey, aKey.KeyIndex);
					}
				}
			}
		}

		/// <summary>
		/// Not limited to designer mode. ButtonClick runs first and executes the key unless
		/// execution is disabled; then subscribers get the button and its KeyIndex.
		/// </summary>
		private void keyButton_Click(object sender, System.EventArgs e)
		{
			if (sender is BaseKeyButton)
			{
				BaseKeyButton aKey = sender as BaseKeyButton;
				ButtonClick(aKey, aKey.KeyIndex);
				if (m_ButtonClick != null)
				{
					m_ButtonClick(aKey, aKey.KeyIndex);
				}
			}
		}

		/// <summary>
		/// The Key-Layout properties are reset through Helper. Then every button is reset,
		/// renumbered 1..n and given the container's font.
		/// </summary>
		public virtual void BackToDefaults()
		{
			Helper.ResetToDefaults("Key-Layout", typeof(BaseKeyContainer), this);
			for (int i = 0; i < m_Buttons.Count; i++)
			{
				m_Buttons[i].BackToDefaults();
				m_Buttons[i].Text = (i+1).ToString();
				m_Buttons[i].Font = this.Font;
			}
		}

		/// <summary>
		/// One entry per button, in list order; duplicates are kept.
		/// </summary>
		public string[] GetDatasourcePoolNames()
		{
			List<string> cDatasourcePools = new List<string>();
			for (int i = 0; i < m_Buttons.Count; i++)
			{
				cDatasourcePools.Add(m_Buttons[i].DatasourceName);
			}
			return cDatasourcePools.ToArray();
		}

		/// <summary>
		/// Returns the first button whose KeyIndex matches, after focusing it. If Focus throws, the
		/// search moves on to later buttons; returns null when none matches or none can be focused.
		/// </summary>
		public BaseKeyButton SetFocusToKey(int nKeyIndex)
		{
			for (int i = 0; i < m_Buttons.Count; i++)
			{
				if (nKeyIndex == m_Buttons[i].KeyIndex)
				{
					try 
					{
						m_Buttons[i].Focus();
						return m_Buttons[i];
					}
					catch {continue;}
				}
			}
			return null;
		}
		#endregion

		#region mouse handlers for help in label
		/// <summary>
		/// Shared by buttons and title panes; only senders that implement ITextProperties change
		/// the hint.
		/// </summary>
		private void btn_MouseEnter(object sender, System.EventArgs e)
		{
			ITextProperties aInter = sender as ITextProperties;
			if (aInter == null) return;
			lblHint.Text = aInter.HelpText;
		}

		private void btn_MouseLeave(object sender, System.EventArgs e)
		{
			lblHint.Text = "";
		}
		#endregion

		#region handlers for title designer related.
		/// <summary>
		/// Fills the title areas light gray in designer mode only; the brush is disposed after
		/// painting.
		/// </summary>
		private void BaseKeyContainer_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (!m_bDesignerMode) return;
			using (Brush aTitleBrush = new SolidBrush(Color.LightGray))
			{
				for (int i = 0; i < m_TitleAreas.Count; i++)
				{
					e.Graphics.FillRectangle(aTitleBrush, m_TitleAreas[i]);
				}
			}
		}

		/// <summary>
		/// Reached only by clicks on the container's own surface, not on child buttons or panes.
		/// The first title area that contains the cursor raises the left or right title event, with
		/// a null pane and the area index as the row.
		/// </summary>
		private void BaseKeyContainer_Click(object sender, EventArgs e)
		{
			if (!m_bDesignerMode) return;

			Point p = this.PointToClient(Cursor.Position);
			for (int i = 0; i < m_TitleAreas.Count; i++)
			{
				if (m_TitleAreas[i].Contains(p))
				{
					if (e as MouseEventArgs == null) break;
					MouseEventArgs me = e as MouseEventArgs;
					if (me.Button == MouseButtons.Right)
					{
						if (m_OnTitleRightClick != null)
						{
							m_OnTitleRightClick(this, null, i);
						}
					}
					else
					if (me.Button == MouseButtons.Left)
					{
						if (m_OnTitleLeftClick != null)
						{
							m_OnTitleLeftClick(this, null, i);
						}
					}
					break;
				}
			}
		}

		#endregion

		#region Import and Export as XML
		/// <summary>
		/// export this to XML string. in combination with LoadFromXML 
		/// it gives a nice transport mechanism of button information.
		/// </summary>
		/// <returns></returns>
		public virtual string SaveToXMLString()
		{
			// Builds a temporary KeyContainer wrapper and returns only its inner XML, so the
			// string starts at the BaseKeyContainer node. LoadFromXMLString wraps the string the
			// same way before reading it.
			XmlDocument xmlDoc = new XmlDocument();
			XmlNode xmlNode = XmlHelper.CreateNode(xmlDoc, xmlDoc, "KeyContainer");
			SaveToXml(xmlDoc, xmlNode);
			return xmlNode.InnerXml;
		}
		/// <summary>
		/// Numbers are written as doubles. Then comes one BaseKey{i} node for each of
		/// m_nNumberOfButtons buttons, then NumberTitlePanes, then one TitlePane{i} node per pane,
		/// whose row element carries the same index suffix.
		/// </summary>
		public virtual bool SaveToXml(XmlDocument xmlDoc, XmlNode xmlNode)
		{
			XmlNode dNode = XmlHelper.CreateNode(xmlDoc, xmlNode, "BaseKeyContainer");
			//export layout elements
			XmlHelper.CreateAndFillElement(xmlDoc, dNode, "NumberOfButtons", (double)m_nNumberOfButtons);
			XmlHelper.CreateAndFillElement(xmlDoc, dNode, "XOffset", (double)XOffset);
			XmlHelper.CreateAndFillElement(xmlDoc, dNode, "YOffset", (double)YOffset);
			XmlHelper.CreateAndFillElement(xmlDoc, dNode, "ButtonHeight", (double)ButtonHeight);
			XmlHelper.CreateAndFillElement(xmlDoc, dNode, "ButtonHorizontalSpacing", (double)ButtonHorizontalSpacing);
			XmlHelper.CreateAndFillElement(xmlDoc, dNode, "ButtonWidth", (double)ButtonWidth);
			XmlHelper.CreateAndFillElement(xmlDoc, dNode, "ButtonVerticalSpacing", (double)ButtonVerticalSpacing);
			XmlHelper.CreateAndFillElement(xmlDoc, dNode, "MaxButtonsVertical", (double)MaxButtonsVertical);
			XmlHelper.CreateAndFillElement(xmlDoc, dNode, "ShowIcons", (object)ShowIcons);
			XmlHelper.CreateAndFillElement(xmlDoc, dNode, "HelpInfoShow", (object)HelpInfoShow);
			XmlHelper.CreateAndFillElement(xmlDoc, dNode, "HelpInfoHeight", (double)HelpInfoHeight);
			//export button elements
			for (int i = 0; i < m_nNumberOfButtons; i++)
			{
				XmlNode dDNode = XmlHelper.CreateNode(xmlDoc, dNode, "BaseKey" + (i).ToString());
				m_Buttons[i].SaveToXml(xmlDoc, dDNode);
			}

			//new syntax to import.
			XmlHelper.CreateAndFillElement(xmlDoc, dNode, "NumberTitlePanes", (double)(m_TitlePanes.Count));
			for (int i = 0; i < m_TitlePanes.Count; i++)
			{
				XmlNode dDNode = XmlHelper.CreateNode(xmlDoc, dNode, "TitlePane" + (i).ToString());
				//export title element
				XmlHelper.CreateAndFillElement(xmlDoc, dDNode, "TitleRow" + i.ToString(), (double)(m_TitlePanes[i].TitleRow));
				m_TitlePanes[i].SaveToXml(xmlDoc, dDNode);
			}
			return true;
		}

		/// <summary>
		/// import the information
		/// </summary>
		/// <param name="cXMLString"></param>
		/// <returns></returns>
		public virtual void LoadFromXMLString(string cXMLString)
		{
			XmlDocument xmlDoc = new XmlDocument();
			XmlNode xmlNode = XmlHelper.CreateNode(xmlDoc, xmlDoc, "KeyContainer");
			// Setting InnerXml parses the string, so malformed XML throws here, outside
			// LoadFromXml's try block.
			xmlNode.InnerXml = cXMLString;
			LoadFromXml(xmlNode);
		}
		/// <summary>
		/// Returns true with only a relayout when the node or its BaseKeyContainer child is
		/// missing.
		/// </summary>
		public virtual bool LoadFromXml(XmlNode xmlNode)
		{
			try
			{
				if (xmlNode != null)
				{
					XmlNode dNode = XmlHelper.GetNode(xmlNode, "BaseKeyContainer");
					if (dNode != null)
					{
						//import layout elements
						NumberOfButtons = XmlHelper.GetElement(dNode, "NumberOfButtons", NumberOfButtons);
						XOffset = XmlHelper.GetElement(dNode, "XOffset", XOffset);
						YOffset = XmlHelper.GetElement(dNode, "YOffset", YOffset);
						ButtonHeight = XmlHelper.GetElement(dNode, "ButtonHeight", ButtonHeight);
						ButtonHorizontalSpacing = XmlHelper.GetElement(dNode, "ButtonHorizontalSpacing", ButtonHorizontalSpacing);
						ButtonWidth = XmlHelper.GetElement(dNode, "ButtonWidth", ButtonWidth);
						ButtonVerticalSpacing = XmlHelper.GetElement(dNode, "ButtonVerticalSpacing", ButtonVerticalSpacing);
						MaxButtonsVertical = XmlHelper.GetElement(dNode, "MaxButtonsVertical", MaxButtonsVertical);
						ShowIcons = XmlHelper.GetElement(dNode, "ShowIcons", ShowIcons);
						HelpInfoShow = XmlHelper.GetElement(dNode, "HelpInfoShow", HelpInfoShow);
						HelpInfoHeight = XmlHelper.GetElement(dNode, "HelpInfoHeight", HelpInfoHeight);
						//import button elements
						for (int i = 0; i < m_nNumberOfButtons; i++)
						{
							XmlNode dDNode = XmlHelper.GetNode(dNode, "BaseKey" + (i).ToString());
							m_Buttons[i].LoadFromXml(dDNode);
						}

						// All existing panes are dropped first. A pane node without its row
						// element gets the -1 fallback and is skipped, and CreateNewTitlePane
						// skips rows that have no title area.
						RemovingAllTitlePanes();
						int nTitleCount = XmlHelper.GetElement(dNode, "NumberTitlePanes", m_TitlePanes.Count);
						for (int i = 0; i < nTitleCount; i++)
						{
							XmlNode dDNode = XmlHelper.GetNode(dNode, "TitlePane" + (i).ToString());
							//import title element
							int nTitleRow = XmlHelper.GetElement(dDNode, "TitleRow" + i.ToString(), -1);
							if (nTitleRow >= 0)
							{
								TitlePane aTitlePane = CreateNewTitlePane(nTitleRow, false);//nothing to refresh yet.
								if (aTitlePane != null)
								{
									aTitlePane.LoadFromXml(dDNode);
								}
							}
						}
					}
				}
			}
			catch
			{
				// Any exception returns false and skips the final ReLayout; values read before the
				// failure keep their new settings.
				return false;
			}
			ReLayout();//important to refresh labels etc. 
			return true;
		}
		#endregion

		#region Cleanup Code
		/// <summary>
		/// Runs once. A failure while releasing the buttons is swallowed, and the object still
		/// counts as disposed.
		/// </summary>
		private void CleanUp()
		{
			if (m_bDisposed == true) return;
			try
			{
				ReleaseAllButtons();
			}
			catch { }
			m_bDisposed = true;
		}

		protected override void Dispose(bool disposing)
		{
			// CleanUp runs for either value of disposing; components are disposed only when
			// disposing is true.
			CleanUp();
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		/// <summary>
		/// Created when still null by CreateButton and InitButtons, and disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblHint = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblHint
			// 
			this.lblHint.BackColor = System.Drawing.SystemColors.Control;
			this.lblHint.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.lblHint.Location = new System.Drawing.Point(0, 530);
			this.lblHint.Name = "lblHint";
			this.lblHint.Size = new System.Drawing.Size(248, 16);
			this.lblHint.TabIndex = 31;
			// 
			// BaseKeyContainer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblHint);
			this.Name = "BaseKeyContainer";
			this.Size = new System.Drawing.Size(248, 546);
			this.Click += new System.EventHandler(this.BaseKeyContainer_Click);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.BaseKeyContainer_Paint);
			this.ResumeLayout(false);
		}
		#endregion
		/// <summary>
		/// Bottom-docked label showing the help text of the hovered button or pane; it is cleared
		/// when the mouse leaves.
		/// </summary>
		private Label lblHint;
	}
}
