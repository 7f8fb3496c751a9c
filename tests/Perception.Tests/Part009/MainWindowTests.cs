using System.Reflection;
using DevExpress.XtraBars;
using Perception.Controls.ValueLogger;
using Xunit;

namespace Perception.Tests.Part009
{
    public class MainWindowTests
    {
        [Fact]
        public void TheMainWindowShowsAMenuOfEveryHandlerGroup()
        {
            MainProgram.OnUIThread(() =>
            {
                Workbook workbook = MainProgram.Workbook;
                var menus = workbook.DXperience.MenuBars.Menus;
                foreach (string menu in new[] { "File", "Edit", "Control", "Logfile", "Automation", "Merge", "Script", "Window", "Help" })
                    Assert.True(menus.ContainsKey(menu), menu);
                foreach (MethodInfo handler in typeof(Workbook).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                    if (handler.Name.StartsWith("Menu_") && handler.GetParameters().Length == 1 && handler.GetParameters()[0].ParameterType == typeof(BarItem))
                        Assert.True(workbook.DXperience.MenuBars.Items.ContainsKey(handler.Name), handler.Name);
                // Items that share their second name part sit in a sub menu; the rest straight in the menu.
                Assert.Equal("New", workbook.DXperience.MenuBars.Items["Menu_File_Workbook_New"].Caption);
                Assert.Equal("Copy To File", workbook.DXperience.MenuBars.Items["Menu_Edit_Copy_To_File"].Caption);
            });
        }

        [Fact]
        public void AMenuCommandRunsItsHandler()
        {
            MainProgram.OnUIThread(() =>
            {
                Workbook workbook = MainProgram.Workbook;
                bool before = ValueLogger.Instance.AllowManualEntries;
                Assert.True(workbook.DXperience.MenuBars.PerformCommand("Menu_Logfile_Enable"));
                Assert.Equal(!before, ValueLogger.Instance.AllowManualEntries);
                Assert.False(workbook.DXperience.MenuBars.PerformCommand("Menu_File_NoSuchCommand"));
            });
        }
    }
}
