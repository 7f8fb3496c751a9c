/*
 * Checks two parts that result sheets use. The first is UserSheet.AddComponent<T>: it creates the
 * class serving an interface, registers it with the shared ComponentManager under a unique user
 * name, and ClearSheet removes it again. The second is the setpoint map's setup view model, which
 * turns newly chosen gradient stops into a colour bar. KeptMapSetup implements IPWSetpointMapSetup
 * with plain auto-properties, so whatever the view model reads or writes is simply stored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Perception.Common;
using Perception.Components;
using Perception.Interfaces;
using Perception.PowerWizard.Interfaces;
using Perception.Sheets.PowerWizard.Controls.DropDownForms.SetpointMapSetup;
using Xunit;

namespace Perception.Tests.PowerWizard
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

        /// <summary>A setpoint map's setup that only keeps what it is given.</summary>
        class KeptMapSetup : IPWSetpointMapSetup
        {
            /// <summary>
            /// Adding and removing handlers does nothing, so this setup never raises
            /// PropertyChanged.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
            public IPWDataProvider XDataProvider { get; set; }
            public IPWDataProvider YDataProvider { get; set; }
            public IPWDataProvider ZDataProvider { get; set; }
            public double FixedXMin { get; set; }
            public double FixedXMax { get; set; }
            public double FixedYMin { get; set; }
            public double FixedYMax { get; set; }
            public double FixedZMin { get; set; }
            public double FixedZMax { get; set; }
            public bool UseFixedXValues { get; set; }
            public bool UseFixedYValues { get; set; }
            public bool UseFixedZValues { get; set; }
            public bool ShowPoints { get; set; }
            public int IsoLinesType { get; set; }
            public int FixedIsoLines { get; set; }
            public double DistanceIsoLines { get; set; }
            public bool UseLineLabels { get; set; }
            public int LabelLines { get; set; }
            public int DecimalsInLabels { get; set; }
            public int SpaceBetweenLabels { get; set; }
            /// <summary>
            /// The view model can store its colour bar here.
            /// </summary>
            public double[,] Colorbar { get; set; }
            public List<Tuple<int, Color>> GradientStops { get; set; }
            public string ZUnit { get; set; }
            /// <summary>
            /// Always null: this setup has no data providers setup.
            /// </summary>
            public IPWDataProvidersSetup DataProvidersSetup => null;
            public string SetpointsIdentifier { get; set; }
            public string SetpointsDiffIdentifier { get; set; }
            public SetpointMapMode SetpointsMode { get; set; }
        }

        [Fact]
        public void AComponentAddedByItsInterfaceIsTheServingClassUnderAUniqueNameAndLeavesWithTheClearedSheet()
        {
            var removed = new List<ISheetComponent>();
            // Records every component the manager reports as removed; the handler is removed in
            // the finally block because the manager is shared.
            System.EventHandler<GenericEventArgs<ISheetComponent>> onRemoved = (s, e) => removed.Add(e.Data);
            ComponentManager.Instance.ItemRemoved += onRemoved;
            try
            {
                using (var sheet = new UserSheet())
                {
                    IUserSheet userSheet = sheet;
                    IDisplay first = userSheet.AddComponent<IDisplay>();
                    // A second component of the same interface must receive a different user name.
                    IDisplay second = userSheet.AddComponent<IDisplay>();

                    Assert.IsType<Display>(first);
                    Assert.NotEqual(first.UserName, second.UserName);
                    // The manager's indexer finds the component by its user name.
                    Assert.Same(first, ComponentManager.Instance[first.UserName]);
                    // The created control is placed on the sheet itself.
                    Assert.Same(sheet, ((Display)first).Parent);
                    // An interface that no class serves gives null rather than an exception.
                    Assert.Null(userSheet.AddComponent<IUnservedComponent>());

                    // Clearing must remove the controls from the sheet and unregister both
                    // components.
                    userSheet.ClearSheet();

                    Assert.Empty(sheet.Controls);
                    // After removal the indexer returns null for the old name.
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

        [Fact]
        public void TheSetpointMapSetupBuildsTheColourBarFromTheGradientStopsJustChosen()
        {
            // The map shows a black to white gradient until the user picks red to blue.
            var setup = new KeptMapSetup { GradientStops = new List<Tuple<int, Color>> { Tuple.Create(0, Color.Black), Tuple.Create(100, Color.White) } };
            using (var viewModel = new SetpointmapSetupViewModel(setup))
            {
                // The new stops replace black to white with red to blue.
                viewModel.GradientStops = new List<Tuple<int, Color>> { Tuple.Create(0, Color.Red), Tuple.Create(100, Color.Blue) };

                double[,] colorbar = viewModel.Colorbar;
                // The first row holds the colour at position 0 as fractions of 255: Color.Red is
                // (255, 0, 0), which gives 1, 0, 0. Had the view model kept the old stops, black
                // would give 0, 0, 0.
                Assert.Equal(new[] { 1.0, 0, 0 }, new[] { colorbar[0, 0], colorbar[0, 1], colorbar[0, 2] });
            }
        }
    }
}
