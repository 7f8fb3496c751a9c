using System;
using System.Collections.Generic;
using System.ComponentModel;
using Perception.Sheets.MU;
using Perception.Sheets.MU.Models;
using Perception.Sheets.MU.ViewModels;
using Xunit;

namespace Perception.Tests.MUSheet
{
    /// <summary>
    /// The AC page's input-signal chart below its WPF graph (the page itself needs WPF, which Mono lacks):
    /// the page's model, filled from the inputs, and the view model the graph binds to.
    /// </summary>
    public class InputSignalsChartTests
    {
        [Fact]
        public void ChartDrawsTwoPeriodsOfTheModelsSignalsAndKeepsAValueOnAnEmptyInput()
        {
            // Created as the AC page creates it; the model class is internal to the sheet.
            var model = (IInputSignalsModel)Activator.CreateInstance(typeof(SheetControl).Assembly.GetType("Perception.Sheets.MU.Models.InputSignalsModel"), true);
            var viewModel = new InputSignalsViewModel(model);
            var changed = new List<string>();
            ((INotifyPropertyChanged)viewModel).PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            model.VoltageRMS = 230;
            model.CurrentRMS = 10;
            model.Frequency = 50;
            model.PhaseShift = 90;
            // An empty frequency input (NaN) leaves the last one.
            model.Frequency = double.NaN;

            Assert.Contains("VoltageSignal", changed);
            dynamic chart = viewModel;
            // 200 steps over two periods of 50 Hz: step 25 is a quarter period, step 50 a half.
            Assert.Equal(0.04, (double)chart.VoltageSignal[200].X, 12);
            Assert.Equal(Math.Sqrt(2) * 230, (double)chart.VoltageSignal[25].Y, 9);
            Assert.Equal(0, (double)chart.CurrentSignal[25].Y, 9);
            Assert.Equal(Math.Sqrt(2) * 10, (double)chart.CurrentSignal[50].Y, 9);
        }
    }
}
