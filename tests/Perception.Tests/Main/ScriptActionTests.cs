/*
 * Checks that an open-recording action, run on a file that does not exist, reports to the user and
 * returns Retry. The nested context records the message it is given and returns the proposed
 * result unchanged. So what RunAction returns is exactly what the action offered to NotifyUser.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Common;
using Perception.Interfaces;
using Perception.Scripting;
using Xunit;

namespace Perception.Tests.Main
{
    public class ScriptActionTests
    {
        /// <summary>
        /// A minimal script context: no owner window, and clones and originals are the action
        /// itself.
        /// </summary>
        private class Context : IScriptContext
        {
            public string Message;

            public IWin32Window OwnerWindow { get { return null; } }

            public ScriptActionResult NotifyUser(IScriptAction action, string message, ScriptActionResult actionResult)
            {
                Message = message;
                // Returning the proposed result lets the test see the action's own choice, as if
                // the user accepted it.
                return actionResult;
            }

            public IScriptAction GetClone(IScriptAction action)
            {
                return action;
            }

            public IScriptAction GetOriginal(IScriptAction action)
            {
                return action;
            }
        }

        /// <summary>The action as a script stores it: the file, opened as the active recording.</summary>
        private static OpenRecordingAction OpenRecording(string file)
        {
            // Builds the action through its serialization constructor, the way a stored script is
            // read back. The keys must match the names that constructor reads.
            var info = new SerializationInfo(typeof(OpenRecordingAction), new FormatterConverter());
            info.AddValue("Recording_Name", file);
            info.AddValue("Reference_Name", "Active");
            // The load type is stored as its integer value.
            info.AddValue("Load_Type", (int)LoadRecordingType.AsReference);
            return new OpenRecordingAction(info, new StreamingContext());
        }

        [Fact]
        public void AMissingRecordingAsksTheUserAndRetries()
        {
            var context = new Context();
            // Nothing creates this file, so the action finds no recording.
            string file = Path.Combine(MainProgram.TempFolder(), "gone.pNRF");
            Assert.Equal(ScriptActionResult.Retry, OpenRecording(file).RunAction(context));
            Assert.NotNull(context.Message);
        }
    }
}
