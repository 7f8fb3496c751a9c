using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Perception.Common;
using Perception.Core.Serialization;

namespace Perception.Tests.Sheets
{
    /// <summary>
    /// Does with a sheet what the program does: the sheet manager finds its class among the assemblies in a folder
    /// (the tests' output, where every part is), creates it and initializes it; the workbench stores its workbooks' sheets as a
    /// list through the binary formatter (with its surrogate selector) and reads them back.
    /// </summary>
    internal static class SheetHost
    {
        public static string Folder
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        public static ISheet Open(Type sheetType, IProgram program)
        {
            if (!SheetManager.FindSheetTypes(Folder).Exists(t => t.FullName == sheetType.FullName))
                throw new InvalidOperationException(sheetType + " is not listed by the sheet manager");
            ISheet sheet = SheetManager.Instance.Create(sheetType);
            sheet.Initialize(program);
            return sheet;
        }

        /// <summary>Stores the sheet as the workbook stores its "Sheets" and reads it back.</summary>
        public static ISheet SaveAndRestore(ISheet sheet)
        {
            var formatter = new BinaryFormatter { SurrogateSelector = new SerializableSurrogateSelector() };
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, new List<ISheet> { sheet });
                stream.Position = 0;
                return ((List<ISheet>)formatter.Deserialize(stream))[0];
            }
        }

        /// <summary>Shows the sheet in a form, as the sheet's window does, so that its handle exists.</summary>
        public static Form Show(ISheet sheet)
        {
            var form = new Form();
            var control = (Control)sheet;
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.Show();
            Application.DoEvents();
            return form;
        }
    }
}
