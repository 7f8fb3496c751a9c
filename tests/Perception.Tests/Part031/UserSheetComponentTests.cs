using System.Collections.Generic;
using Perception.Common;
using Perception.Components;
using Perception.Interfaces;
using Xunit;

namespace Perception.Tests.Part031
{
    /// <summary>
    /// Result sheets get their components through IUserSheet.AddComponent&lt;T&gt;: the program's user sheet creates the
    /// class that serves the component interface and keeps it with the component manager.
    /// </summary>
    public class UserSheetComponentTests
    {
        /// <summary>An interface no component class serves.</summary>
        public interface IUnservedComponent
        {
        }

        [Fact]
        public void AComponentAddedByItsInterfaceIsTheServingClassUnderAUniqueNameAndLeavesWithTheClearedSheet()
        {
            var removed = new List<ISheetComponent>();
            System.EventHandler<GenericEventArgs<ISheetComponent>> onRemoved = (s, e) => removed.Add(e.Data);
            ComponentManager.Instance.ItemRemoved += onRemoved;
            try
            {
                using (var sheet = new UserSheet())
                {
                    IUserSheet userSheet = sheet;
                    IDisplay first = userSheet.AddComponent<IDisplay>();
                    IDisplay second = userSheet.AddComponent<IDisplay>();

                    Assert.IsType<Display>(first);
                    Assert.NotEqual(first.UserName, second.UserName);
                    Assert.Same(first, ComponentManager.Instance[first.UserName]);
                    Assert.Same(sheet, ((Display)first).Parent);
                    Assert.Null(userSheet.AddComponent<IUnservedComponent>());

                    userSheet.ClearSheet();

                    Assert.Empty(sheet.Controls);
                    Assert.Null(ComponentManager.Instance[first.UserName]);
                    Assert.Contains((ISheetComponent)first, removed);
                    Assert.Contains((ISheetComponent)second, removed);
                }
            }
            finally
            {
                ComponentManager.Instance.ItemRemoved -= onRemoved;
            }
        }
    }
}
