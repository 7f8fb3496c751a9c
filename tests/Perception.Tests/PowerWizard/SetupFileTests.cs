/*
 * Round-trips PowerWizard setups through the serialization paths the editor uses. The first path
 * writes a setup with XmlFormatter into the workbench file's "PowerWizardSetup" stream and reads
 * it back. The second reads a classic eDriveSetup through a surrogate selector and converts it.
 * The third parses recorder XML with the private GetChannelsFromNode under a comma-decimal
 * culture. The first test builds a Mains_Star setup on a fixture mainframe so that its points have
 * channels, and Write wraps the setup in the same way the editor's file does.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml;
using Perception.PowerWizard;
using Perception.PowerWizard.Classic;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.ILO.Engine;
using Perception.Serialization;
using Perception.Tests.PowerWizardGHS;
using Xunit;

namespace Perception.Tests.PowerWizard
{
    public class SetupFileTests
    {
        /// <summary>
        /// The editor writes its setup wrapped under "PowerWizard"/"setup" into the "PowerWizardSetup" stream and reads it
        /// with an unnamed formatter; the points get their channels of the mainframe again.
        /// </summary>
        [Fact]
        public void ASetupSavedIntoTheWorkbenchFileLoadsAsTheSameSetupWithItsChannels()
        {
            // A fixed file name in the program's temp folder.
            string file = Path.Combine(Main.MainProgram.TempFolder(), "setup.pVWB");
            using (var engine = new GHSEngineFixture())
            {
                CtrlRecorder recorder = GHSEngineFixture.AddM003Recorder(engine.AddMainframe("GHS-3102"));
                using (var saved = new PowerWizardSetup(PWTemplateType.Mains_Star))
                {
                    TemplateHelper.CreateDiagram(PWTemplateType.Mains_Star, saved);
                    TemplateHelper.AssignChannels(PWTemplateType.Mains_Star, saved);
                    // The XML text is turned back into UTF-8 bytes for the stream handed to
                    // SaveData.
                    string written = Write(saved);
                    Assert.True(GlobalManager.Instance.InternalWorkbench.SaveData(file, "PowerWizardSetup", new MemoryStream(System.Text.Encoding.UTF8.GetBytes(written))));

                    Stream stream;
                    Assert.True(GlobalManager.Instance.InternalWorkbench.LoadData(file, "PowerWizardSetup", out stream));
                    // An XmlFormatter without names reads the wrapped document, and the result is
                    // cast to the concrete setup so it can be disposed.
                    using (var loaded = (PowerWizardSetup)new XmlFormatter().Deserialize(stream))
                    {
                        IPWSetup setup = loaded;
                        Assert.Equal(((IPWSetup)saved).Diagram.Blocks.Count, setup.Diagram.Blocks.Count);
                        // Connections come back as references: the connection's destination must
                        // be the same object as the second block's input, not an equal copy.
                        Assert.Same(setup.Diagram.Blocks[1].Inputs[0], setup.Diagram.Blocks[0].Outputs[0].Connections[0].Destination);
                        // Blocks 0 and 1 are the Mains_Star diagram's two blocks, each with a
                        // measured first output.
                        foreach (int block in new[] { 0, 1 })
                        {
                            Func<IPWSetup, IEnumerable<string>> channels = s => s.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod.ConfigSetup.ConfigSetupInfo.Channels.Select(c => c.Name);
                            // NotEmpty keeps the comparison below from passing on two empty
                            // channel lists.
                            Assert.NotEmpty(channels(setup));
                            Assert.Equal(channels(saved), channels(setup));
                        }
                    }
                }
            }
        }

        /// <summary>A classic setup is read through the surrogate the editor hands its formatter, then converted.</summary>
        [Fact]
        public void AClassicSetupStreamIsReadThroughItsSurrogateAndConverted()
        {
            var stream = new MemoryStream();
            new XmlFormatter().Serialize(stream, new eDriveSetup { Mode = eDriveMode.SingleBoard_eMachine });
            stream.Position = 0;
            var selector = new SurrogateSelector();
            var context = new StreamingContext(StreamingContextStates.All);
            // The surrogate registered for eDriveSetup is itself a fresh eDriveSetup, under a
            // context covering all states.
            selector.AddSurrogate(typeof(eDriveSetup), context, new eDriveSetup());

            // The formatter built with the selector and context reads the stream written without
            // them.
            var classic = (eDriveSetup)new XmlFormatter(selector, context).Deserialize(stream);

            using (var converted = new PowerWizardSetup(PWTemplateType.Mains_Star))
            {
                var converter = new ClassicToCreatorConverter(classic, converted);
                converter.Convert();
                Assert.Equal(eDriveMode.SingleBoard_eMachine, classic.Mode);
                // The converted setup has two blocks, and converting leaves the classic setup's
                // mode unchanged.
                Assert.Equal(2, ((IPWSetup)converted).Diagram.Blocks.Count);
            }
        }

        /// <summary>"Load formulas from active recording" reads each channel's span as the acquisition settings store it,
        /// with a decimal point, also where the user's locale writes a comma.</summary>
        [Fact]
        public void AChannelSpanOfTheAcquisitionSettingsIsReadWithItsDecimalPointUnderACommaLocale()
        {
            var recorders = new XmlDocument();
            // One recorder with one channel is enough: its mainframe name, the physical names and
            // a span of 20.5.
            recorders.LoadXml("<Recorders><Recorder><RecorderSettings><RecorderInfoSettings><PhysicalName>R1</PhysicalName></RecorderInfoSettings>" +
                "<RecorderCommonSettings><Name>Rec 1</Name></RecorderCommonSettings></RecorderSettings><MainframeData><Name>MF</Name></MainframeData>" +
                "<Channels><Channel><ChannelInfoSettings><PhysicalName>C1</PhysicalName></ChannelInfoSettings><Common><Name>U1</Name></Common>" +
                "<ModeSpecific><Range><Span>20.5</Span></Range></ModeSpecific></Channel></Channels></Recorder></Recorders>");
            var inputs = new Dictionary<string, IPWChannelFormulaInput>();
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // In de-DE the dot is a group separator, so a culture-dependent parse would read
            // "20.5" as 205.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                typeof(PowerWizardUserControl).GetMethod("GetChannelsFromNode", BindingFlags.Static | BindingFlags.NonPublic)
                    .Invoke(null, new object[] { "ePowerGroup", recorders.DocumentElement, inputs });
            }
            finally
            {
                // The culture is restored even when the invoked method throws, so other tests keep
                // the original culture.
                Thread.CurrentThread.CurrentCulture = culture;
            }
            // The key joins the mainframe name, the recorder's physical name and the channel's
            // physical name with '~'. The display names "Rec 1" and "U1" play no part in it.
            Assert.Equal(20.5, inputs["MF~R1~C1"].Span);
        }

        private static string Write(IPWSetup setup)
        {
            // The document element name, the root name and the version reproduce the editor's
            // "PowerWizard"/"setup" wrapping.
            var formatter = new XmlFormatter { DocumentElementName = "PowerWizard", ObjectRootName = "setup", Version = "1.0" };
            var stream = new MemoryStream();
            formatter.Serialize(stream, setup);
            // ToArray returns every written byte whatever the stream's position, and the bytes are
            // decoded back to text as UTF-8.
            return System.Text.Encoding.UTF8.GetString(stream.ToArray());
        }
    }
}
