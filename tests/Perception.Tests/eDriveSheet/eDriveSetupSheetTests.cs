using Perception.Common;
using Perception.Interfaces;
using Perception.Sheets.eDrive;
using Perception.Tests.Sheets;
using Xunit;

namespace Perception.Tests.eDriveSheet
{
    /// <summary>The eDrive setup sheet as the program reaches it: listed and opened by the sheet manager, its licence check refused by the key stand-in.</summary>
    public class eDriveSetupSheetTests
    {
        [Fact]
        public void TheSheetIsOpenedByTheSheetManagerAndTerminatesWithoutItsLicence()
        {
            var program = new TestProgram(UserMode.Normal);
            ISheet eDrive = SheetManager.Instance.Create(typeof(eDriveSetupSheet));
            try
            {
                Assert.Contains(SheetManager.FindSheetTypes(SheetHost.Folder), t => t == typeof(eDriveSetupSheet));
                Assert.Equal(InitializeState.Terminate, eDrive.Initialize(program));
            }
            finally
            {
                SheetManager.Instance.Destroy(eDrive);
            }
        }
    }
}
