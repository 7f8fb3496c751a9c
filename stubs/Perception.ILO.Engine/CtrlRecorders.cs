// Stand-in for the engine's recorder list (COM type library Perception.ILO.Engine): indexed from 1, as COM
// collections are.
using System.Collections;
using System.Collections.Generic;

namespace Perception.ILO.Engine
{
    /// <summary>
    /// Serves a mainframe, where Add(name) numbers new recorders from 1, or a group, where Add and
    /// Remove set each recorder's group and raise the group's events; the indexer throws out of
    /// range.
    /// </summary>
    public class CtrlRecorders : IEnumerable
    {
        private readonly List<CtrlRecorder> _recorders = new List<CtrlRecorder>();
        private readonly CtrlMainFrame _mainFrame;
        private readonly CtrlGroup _group;

        public CtrlRecorders(CtrlMainFrame mainFrame)
        {
            _mainFrame = mainFrame;
        }

        public CtrlRecorders(CtrlGroup group)
        {
            _group = group;
        }

        public int Count { get { return _recorders.Count; } }

        public CtrlRecorder this[int index] { get { return _recorders[index - 1]; } }

        /// <summary>Makes a recorder of the mainframe (a mainframe's list only).</summary>
        public CtrlRecorder Add(string name)
        {
            var recorder = new CtrlRecorder(_mainFrame, name);
            _recorders.Add(recorder);
            recorder.Index = _recorders.Count;
            return recorder;
        }

        /// <summary>Adds a recorder to the group (a group's list only).</summary>
        public void Add(CtrlRecorder recorder)
        {
            if (_group != null)
                recorder.SetGroupField(_group);
            if (!_recorders.Contains(recorder))
            {
                _recorders.Add(recorder);
                if (_group != null)
                    _group.OnRecorderAdded(recorder);
            }
        }

        public void Remove(CtrlRecorder recorder)
        {
            if (_recorders.Remove(recorder) && _group != null)
            {
                if (recorder.Group == _group)
                    recorder.SetGroupField(null);
                _group.OnRecorderRemoved(recorder);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return _recorders.GetEnumerator();
        }
    }
}
