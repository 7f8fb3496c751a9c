/*
 * Wraps one file in a recording with a single group, "Group1", and at most one recorder. A missing
 * file adds no group, and an invalid recorder is disposed and not added.
 */
using System.Runtime.InteropServices;
using Perception.Recording.Loader.Base;

namespace Perception.Recording.Loader.ASCII
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class ASCIIRecording : DataRecording
    {
        private DataGroup m_Group;

        public ASCIIRecording(string strFile)
            : base(strFile)
        {
            if (!System.IO.File.Exists(Filename))
                return;
            m_Group = AddGroup("Group1");
            ASCIIRecorder Recorder = new ASCIIRecorder("Recorder1", strFile, m_Group);
            if (Recorder.Valid)
            {
                Comment = Recorder.Comment;
                m_Group.AddRecorder(Recorder);
            }
            else
            {
                Recorder.Dispose();
            }
        }

        public override string Title
        {
            // The file name without extension, for example "test" for "test.asc".
            get { return System.IO.Path.GetFileNameWithoutExtension(Filename); }
        }
    }
}
