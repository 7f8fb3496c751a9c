/*
 * Tests the view models that set up frame thinning for a spectrogram, by time and by RPM, against
 * the setup data model they write into. Each view model wraps _setup, and the test reads the
 * result back through the interface the setup implements for that mode. xUnit creates a new class
 * instance for each test, so each test gets a fresh setup. The last test sends the setup through
 * the binary formatter and hands it to a page's loading constructor.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Perception.Core.Serialization;
using Perception.Interfaces.Components;
using Perception.Spectrogram.Data.Model;
using Perception.Spectrogram.Data.ViewModel;
using Xunit;

namespace Perception.Tests.SpectrogramData
{
    public class FrameThinningTests
    {
        private readonly SpectrogramSetupDataModel _setup = new SpectrogramSetupDataModel();

        [Fact]
        public void TimeThinningKeepsAStartBeforeTheEndAndOneOfAtLeastOne()
        {
            var time = new TimeFilteringStrategyViewModel(_setup);
            ITimeFilteringProperties properties = _setup;
            var changed = new List<string>();
            ((INotifyPropertyChanged)time).PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // A new setup starts at 0.
            Assert.Equal("0", time.StartTime);
            time.EndTime = "4";
            // The end is set first, so 1.5 lies before it and is accepted.
            time.StartTime = "1.5";
            Assert.Equal(1.5, properties.XMinFixed);
            // Each accepted change raises one notification, in the order of the assignments.
            Assert.Equal(new[] { nameof(time.EndTime), nameof(time.StartTime) }, changed);

            // 5 lies after the end of 4 and is refused, so XMinFixed keeps 1.5.
            time.StartTime = "5";
            Assert.Equal(1.5, properties.XMinFixed);

            time.OneOfNFactor = 3;
            // 0 is refused, and the factor stays 3.
            time.OneOfNFactor = 0;
            Assert.Equal(3, properties.OneOfNFactor);

            // Fixed scale turns auto scaling off both in the setup and in the view model.
            time.IsFixedScale = true;
            Assert.False(properties.AutoScale);
            Assert.False(time.IsAutoScale);
        }

        [Fact]
        public void RpmThinningSwitchesModeAndRefusesStepsBelowOne()
        {
            var rpm = new RPMFilteringStrategyViewModel(null, _setup);
            IRPMFilteringProperties properties = _setup;

            Assert.True(rpm.OneOfNEnabled);
            rpm.StepEnabled = true;
            // Enabling steps switches the setup to stepping in degrees.
            Assert.Equal(FrameSkippingType.StepInDegrees, properties.SkippingType);
            // Turning steps off does not switch back, so StepEnabled still reads true.
            rpm.StepEnabled = false;
            Assert.True(rpm.StepEnabled);

            rpm.RPMStep = 50;
            // 0.5 is below one and is refused, so the step stays 50.
            rpm.RPMStep = 0.5;
            Assert.Equal(50, properties.Step);

            rpm.StartAt = 600;
            rpm.StopAt = 3000;
            Assert.Equal(600, properties.XMin);
            Assert.Equal(3000, properties.XMax);
        }

        [Fact]
        public void RpmTimeRangeStaysWithinTheSignals()
        {
            var rpm = new RPMFilteringStrategyViewModel(null, _setup);
            IRPMFilteringProperties properties = _setup;

            // Without signals there is no time to choose from, and an unset end shows as 1.
            Assert.Equal(1, rpm.EndTime);
            // With no signals both times are refused: MinTime and MaxTime stay NaN, and StartTime
            // reads 0.
            rpm.StartTime = 2;
            rpm.EndTime = 2;
            Assert.True(double.IsNaN(properties.MinTime));
            Assert.True(double.IsNaN(properties.MaxTime));
            Assert.Equal(0, rpm.StartTime);
        }

        [Fact]
        public void ALoadedPageGetsBackItsSpectrogramSetup()
        {
            _setup.SpectrogramSetupMode = SpectrogramSetupMode.RPM;
            _setup.IsTransposed = true;
            // These are non-default values, so the checks below show that they were read back.
            _setup.Step = 30;

            // The setup goes through the formatter a user sheet saves its display with; the page's
            // own part is read by its loading constructor (writing a page needs the WPF trace
            // types, which Mono lacks).
            var formatter = new BinaryFormatter { SurrogateSelector = new SerializableSurrogateSelector() };
            var stream = new MemoryStream();
            formatter.Serialize(stream, _setup);
            stream.Position = 0;
            // A SerializationInfo holding only the SpectrogramSetup entry is what the page's
            // non-public loading constructor reads here.
            var info = new SerializationInfo(typeof(SpectrogramPageDataModel), new FormatterConverter());
            info.AddValue("SpectrogramSetup", formatter.Deserialize(stream));
            var page = typeof(SpectrogramPageDataModel).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(SerializationInfo), typeof(StreamingContext) }, null)
                .Invoke(new object[] { info, new StreamingContext() });

            // The setup the page hands to each new trace.
            var setup = typeof(SpectrogramPageDataModel).GetField("_spectrogramSetup", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page) as SpectrogramSetupDataModel;
            Assert.NotNull(setup);
            // The page holds the deserialized copy, not the original setup.
            Assert.NotSame(_setup, setup);
            Assert.Equal(SpectrogramSetupMode.RPM, setup.SpectrogramSetupMode);
            Assert.True(setup.IsTransposed);
            Assert.Equal(30, setup.Step);
        }
    }
}
