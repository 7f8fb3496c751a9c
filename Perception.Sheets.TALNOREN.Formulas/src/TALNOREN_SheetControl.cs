/*
 * Hosts one operation form that fills the sheet and routes the sheet calls to it. The default
 * constructor builds the form, initializes and registers it when a program is available, and then
 * configures it from a new setup. Serialization stores the user name and the form's XML under a
 * SHEET root. The restoring constructor runs the default one first and then reads both values
 * back. Dispose unregisters the form once and ignores the re-entrant call.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using Perception.Common;
using Perception.IEC62271;
using Perception.Sheets.TALNOREN.Formulas.Properties;

namespace Perception.Sheets.TALNOREN.Formulas
{
    /// <summary>The TALNOREN formulas sheet: the operation form (display, user keys, result table) for the test setup.</summary>
    [SheetInformationProvider(typeof(SheetControlInfoProvider))]
    [SheetInfoRetriever(typeof(SheetControlInfoRetriever))]
    public class TALNOREN_SheetControl : UserControl, ISheet, ISerializable
    {
        /// <summary>
        /// Created with the control and passed to ConfigureUI by the constructor.
        /// </summary>
        internal TALNORENSetup talnoRenSetup = new TALNORENSetup();
        private readonly TALNOREN_OperationForm _operationForm;
        /// <summary>
        /// Default name from the resources; the restoring constructor may replace it.
        /// </summary>
        private string _userName = Resources.IDS_USERNAME;

        public TALNOREN_SheetControl()
        {
            _operationForm = new TALNOREN_OperationForm { Dock = DockStyle.Fill, ParentTALNORENSheetControl = this };
            Controls.Add(_operationForm);
            // Without a program, the form is neither initialized nor registered, but ConfigureUI
            // still runs.
            if (ProgramProvider.Program != null)
            {
                _operationForm.Initialize(ProgramProvider.Program);
                _operationForm.Register();
            }
            _operationForm.ConfigureUI(talnoRenSetup);
        }

        /// <summary>Made again from the workbench: its user name, and its operation form from the XML that form saved.</summary>
        protected TALNOREN_SheetControl(SerializationInfo info, StreamingContext context) : this()
        {
            // Runs after this(), so the form already exists and is configured before any saved
            // state is read.
            _userName = Tools.GetValue(info, "UserName", _userName);
            string operationForm = Tools.GetValue(info, "OperationForm", (string)null);
            // When no XML was stored, the form keeps the state the default constructor gave it.
            if (string.IsNullOrEmpty(operationForm))
                return;
            var doc = new XmlDocument();
            // LoadXml throws XmlException on malformed text, which fails the restore.
            doc.LoadXml(operationForm);
            _operationForm.LoadFromXml(doc.DocumentElement);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("UserName", _userName);
            var doc = new XmlDocument();
            // AppendChild returns the SHEET element it adds, so that element is both the document
            // root and the node the form writes under; on load it comes back as DocumentElement.
            _operationForm.SaveToXml(doc, doc.AppendChild(doc.CreateElement("SHEET")));
            info.AddValue("OperationForm", doc.OuterXml);
        }

        internal TALNOREN_OperationForm OperationForm { get { return _operationForm; } }

        public event EventHandler UserNameChanged;
        public event EventHandler ToolItemsUpdated;
        public event EventHandler RebuildDynamicMenuRequested;

        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                // Raised on every set, even when the value is unchanged.
                UserNameChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public new Icon Icon { get { return Resources.SheetIcon; } }

        public UIState UIState { get; set; }

        /// <summary>
        /// The host's active display is the raw display object of the form's Display.
        /// </summary>
        public object ActiveDisplay { get { return _operationForm.Display.pDisplay; } }

        public InitializeState Initialize(IProgram iProgram)
        {
            // Setup happens in the constructor, so this reports Initialized without doing
            // anything.
            return InitializeState.Initialized;
        }

        public ToolStripItem[] GetDynamicMenu()
        {
            return null;
        }

        public ToolStripItem[] GetDynamicToolBar()
        {
            return null;
        }

        /// <summary>
        /// Runs after loading, once the restored form is in place, to make its display the active
        /// one.
        /// </summary>
        public void PostLoad()
        {
            _operationForm.SetActiveDisplay();
        }

        public void DeleteActiveItem()
        {
        }

        internal void OnRebuildDynamicMenuRequested(EventArgs e)
        {
            // Lets code in this assembly, such as the operation form, ask the host to rebuild the
            // dynamic menu.
            RebuildDynamicMenuRequested?.Invoke(this, e);
        }

        /// <summary>
        /// Set on the first Dispose call and never reset, so every later call returns at once.
        /// </summary>
        private bool _disposing;

        /// <summary>The operation form disposes its sheet control while being disposed by it: the second call is let go.</summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposing)
                return;
            _disposing = true;
            // UnRegister runs only on an explicit Dispose, not when disposing is false.
            if (disposing)
                _operationForm.UnRegister();
            base.Dispose(disposing);
        }
    }
}
