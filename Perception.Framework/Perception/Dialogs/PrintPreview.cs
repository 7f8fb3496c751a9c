using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Perception.Common;

namespace Perception.Dialogs
{
    /// <summary>
    /// A print preview that needs no printer: the pages a page drawer draws, one below the other, on A4 paper with
    /// one-inch margins (in hundredths of an inch, as printing counts). Print sends them to the default printer
    /// through a PrintDocument; without a printer the user is told.
    /// </summary>
    public class PrintPreview : Form
    {
        /// <summary>Draws page n (from 0) into the bounds; true while more pages follow.</summary>
        public delegate bool PageDrawer(Graphics graphics, Rectangle bounds, int page);

        private static readonly Size s_paper = new Size(827, 1169);
        private const int PageMargin = 100;
        private readonly FlowLayoutPanel _pages = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, FlowDirection = FlowDirection.TopDown, WrapContents = false, BackColor = Color.Gray };
        private string _documentName;

        public PrintPreview(string documentName, PageDrawer drawPage)
        {
            DocumentName = documentName;
            DrawPage = drawPage;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(900, 700);
            ToolBar.Items.Add("Print", null, (s, e) => Print(this, DocumentName, DrawPage));
            ToolBar.Items.Add("Close", null, (s, e) => Close());
            Controls.Add(_pages);
            Controls.Add(ToolBar);
        }

        /// <summary>The name of what is printed: the print job's and, in the title, the preview's.</summary>
        protected string DocumentName
        {
            get { return _documentName; }
            set
            {
                _documentName = value;
                Text = "Print preview - " + value;
            }
        }

        protected PageDrawer DrawPage { get; set; }

        /// <summary>The tool bar above the pages (Print, Close).</summary>
        protected ToolStrip ToolBar { get; } = new ToolStrip { Dock = DockStyle.Top };

        /// <summary>The pages shown.</summary>
        public List<Image> Pages { get; } = new List<Image>();

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ShowPages();
        }

        /// <summary>Draws the pages again.</summary>
        protected void ShowPages()
        {
            // The pictures go first: one still painting its page must not find it gone.
            while (_pages.Controls.Count > 0)
                _pages.Controls[0].Dispose();
            Pages.ForEach(page => page.Dispose());
            Pages.Clear();
            var bounds = new Rectangle(PageMargin, PageMargin, s_paper.Width - 2 * PageMargin, s_paper.Height - 2 * PageMargin);
            bool more = true;
            for (int n = 0; more; n++)
            {
                var page = new Bitmap(s_paper.Width, s_paper.Height);
                page.SetResolution(100, 100);
                using (Graphics graphics = Graphics.FromImage(page))
                {
                    graphics.Clear(Color.White);
                    more = DrawPage(graphics, bounds, n);
                }
                Pages.Add(page);
                _pages.Controls.Add(new PictureBox { Image = page, Size = page.Size, Margin = new Padding(10) });
            }
        }

        /// <summary>Prints the pages on the default printer, or tells the user that there is none.</summary>
        public static void Print(IWin32Window owner, string documentName, PageDrawer drawPage)
        {
            using (var document = new PrintDocument { DocumentName = documentName })
            {
                if (!document.PrinterSettings.IsValid)
                {
                    PerceptionMessageBox.Show(owner, "No printer is installed: " + documentName + " cannot be printed.", Application.ProductName, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error);
                    return;
                }
                int page = 0;
                document.PrintPage += (s, e) => e.HasMorePages = drawPage(e.Graphics, e.MarginBounds, page++);
                document.Print();
            }
        }
    }
}
