/*
 * Holds the state and commands of a WPF trace-selection panel for one page. Two lazily built
 * collections mirror the page's available traces and its current traces, and each trace is wrapped
 * in a ChannelViewModel. The add, remove and move commands act on the page itself rather than on
 * the collections. Each command is created on first access with its current enablement, and
 * UpdateCommands recomputes the enablement of every command created so far. That happens when
 * either selection changes, after a move, and when the page's Restrictions property changes.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Perception.Core.Binding;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Interfaces;
using Perception.Interfaces.Components;

namespace Perception.SpectralDisplay.Data.ViewModel.TraceSelection
{
    public class TraceSelectionViewModel : PropertyChanged, ITraceSelectionViewModel
    {
        #region Member
        /// <summary>
        /// The page is the source of both trace lists and the target of every add, remove and move
        /// operation.
        /// </summary>
        private readonly IWPFBasePage _page;
        private ChannelsCollection _selectedchannels;
        private ChannelsCollection _availablechannels;

        private BasicCommand _commandRemoveChannel;
        private BasicCommand _commandAddChannel;
        private BasicCommand _commandMoveUp;
        private BasicCommand _commandMoveDown;
        private ChannelViewModel _selectedChannel;
        private ChannelViewModel _selectedAvailableChannel;
        #endregion
        public TraceSelectionViewModel(IWPFBasePage page)
        {
            _page = page;
            // The handler is removed in DisposeInternal, which keeps the page from holding a
            // reference to a disposed view model.
            HookPropertyChanged(_page, OnPageChanged);
        }

        #region Override
        /// <summary>
        /// Unhooks from the page and disposes both collections, but only those already created by
        /// their getters.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                UnhookPropertyChanged(_page, OnPageChanged);

                _selectedchannels?.Dispose();
                _availablechannels?.Dispose();
            }

            base.DisposeInternal(disposing);
        }
        #endregion


        #region Event

        private void OnPageChanged(object sender, PropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyName;
            // Only Restrictions matters here, because it is the one page property that IsReadWrite
            // and all four enablement checks read.
            if (propertyName == "Restrictions")
            {
                UpdateCommands();
                NotifyPropertyChanged("IsReadWrite");
            }
        }
        #endregion

        #region Property

        public ObservableCollection<ChannelViewModel> AvailableChannels
        {
            get
            {
                if (_availablechannels == null)
                {
                    // Built on first read and kept afterwards, so it reflects the page's
                    // AvailableTraces as it was passed at that moment.
                    _availablechannels = new ChannelsCollection(_page.AvailableTraces);
                }
                return _availablechannels;
            }
        }

        public ObservableCollection<ChannelViewModel> SelectedChannels
        {
            get
            {
                if (_selectedchannels == null)
                {
                    _selectedchannels = new ChannelsCollection(_page.Traces);
                }
                return _selectedchannels;
            }
        }

        /// <summary>
        /// Every enablement check requires this, so a ReadOnly page disables all four commands.
        /// </summary>
        public bool IsReadWrite
        {
            get { return _page.Restrictions != RestrictionsType.ReadOnly; }
        }
        #endregion Property

        #region Method
        public ICommand CommandAddChannel
        {
            get
            {
                // The enablement is computed once here. After that only UpdateCommands changes it,
                // which explains the null checks there for commands that are not created yet.
                return _commandAddChannel ?? (_commandAddChannel = new BasicCommand(CmdAddChannel, CanAdd()));
            }
        }
        public ICommand CommandRemoveChannel
        {
            get { return _commandRemoveChannel ?? (_commandRemoveChannel = new BasicCommand(CmdRemoveChannel, CanRemove())); }
        }

        public ICommand CommandMoveUp
        {
            get { return _commandMoveUp ?? (_commandMoveUp = new BasicCommand(CmdMoveUp, CanMoveUp())); }
        }

        public ICommand CommandMoveDown
        {
            get { return _commandMoveDown ?? (_commandMoveDown = new BasicCommand(CmdMoveDown, CanMoveDown())); }
        }

        private void CmdRemoveChannel()
        {
            if (SelectedChannel != null)
            {
                _page.RemoveChannel(SelectedChannel.Channel);


                // The list is read after the page removal, so the selection moves to the first
                // remaining channel, or to null when none is left.
                if (SelectedChannels.Count > 0)
                {
                    SelectedChannel = SelectedChannels.First();
                }
                else
                {
                    SelectedChannel = null;
                }
            }
        }

        private void CmdAddChannel()
        {
            // No null check is made here; CanAdd keeps the command disabled while
            // SelectedAvailableChannel is null.
            _page.AddChannel(SelectedAvailableChannel.Channel);

            SelectedAvailableChannel = AvailableChannels.Last();
        }

        private void CmdMoveUp()
        {
            var index = SelectedChannels.IndexOf(SelectedChannel);
            // CanMoveUp keeps this from running on the first item. A channel at index 2 is moved
            // to position 1.
            _page.MoveTo(SelectedChannel.Channel, index - 1);
            // Moving changes which channel is first or last, so both move commands must be
            // re-evaluated even though the selection is unchanged.
            UpdateCommands();
        }

        private void CmdMoveDown()
        {
            var index = SelectedChannels.IndexOf(SelectedChannel);
            _page.MoveTo(SelectedChannel.Channel, index + 1);
            UpdateCommands();
        }

        public ChannelViewModel SelectedChannel
        {
            get
            {
                return _selectedChannel;
            }
            set
            {
                // Every selection change is announced and then re-evaluates all commands, because
                // remove and both moves depend on it.
                _selectedChannel = value;
                NotifyPropertyChanged("SelectedChannel");
                UpdateCommands();
            }
        }

        private void UpdateCommands()
        {
            if (_commandMoveDown != null)
            {
                _commandMoveDown.CanExecute = CanMoveDown();
            }
            if (_commandMoveUp != null)
            {
                _commandMoveUp.CanExecute = CanMoveUp();
            }
            if (_commandAddChannel != null)
            {
                _commandAddChannel.CanExecute = CanAdd();
            }
            if (_commandRemoveChannel != null)
            {
                _commandRemoveChannel.CanExecute = CanRemove();
            }
        }
        private bool CanMoveDown()
        {
            if (SelectedChannel == null)
                return false;
            // Moving down is not allowed for the last channel, because there is no position after
            // it.
            return IsReadWrite && SelectedChannels.Count > 0 && SelectedChannel != SelectedChannels.Last();
        }

        private bool CanMoveUp()
        {
            if (SelectedChannel == null)
                return false;
            return IsReadWrite && SelectedChannels.Count > 0 && SelectedChannel != SelectedChannels.First();
        }
        private bool CanAdd()
        {
            if (SelectedAvailableChannel == null)
                return false;

            //HACK: the follow code need to check to make sure the selected does not already exist
            if (IsReadWrite)
            {
                // Names are compared with string.Equals, which is case-sensitive, so a trace whose
                // name differs only by case counts as not yet selected.
                var exist = SelectedChannels.Any(t => t.Name.Equals(SelectedAvailableChannel.Name));
                if (exist == true)
                    return false;
            }
            // On a read-only page the duplicate check is skipped, and this line returns false
            // anyway.
            return IsReadWrite && AvailableChannels?.Count > 0;
        }

        private bool CanRemove() { return IsReadWrite && SelectedChannel != null; }


        public ChannelViewModel SelectedAvailableChannel
        {
            get
            {
                return _selectedAvailableChannel;
            }
            set
            {
                _selectedAvailableChannel = value;
                NotifyPropertyChanged("SelectedAvailableChannel");
                UpdateCommands();
            }
        }
        #endregion
        /// <summary>
        /// Mirrors a read-only trace collection, and CreateLinkedItem wraps each trace in a
        /// ChannelViewModel.
        /// </summary>
        public class ChannelsCollection : ConcurrentLinkedObservableCollection<IWPFBaseTrace, ChannelViewModel>
        {
            public ChannelsCollection(ReadOnlyObservableCollection<IWPFBaseTrace> traces)
            {
                Attach(traces);
                // Registers SyncRoot as the lock WPF takes when it reads this collection. This
                // lets bindings follow changes made on other threads.
                BindingOperations.EnableCollectionSynchronization(this, SyncRoot);
            }

            [ExcludeFromCodeCoverage]
            protected override TraceSelectionViewModel.ChannelViewModel CreateLinkedItem(IWPFBaseTrace item)
            {
                return new ChannelViewModel(item);
            }

        }
        /// <summary>
        /// Wraps one trace for display and exposes its Name and DataSourcePath.
        /// </summary>
        public class ChannelViewModel : PropertyChanged
        {
            private readonly IWPFBaseTrace _channel;
            public ChannelViewModel(IWPFBaseTrace channel)
            {
                _channel = channel;
                HookPropertyChanged(_channel, OnChannelChanged);
            }

            #region Override
            protected override void DisposeInternal(bool disposing)
            {
                if (disposing)
                {
                    UnhookPropertyChanged(_channel, OnChannelChanged);
                }

                base.DisposeInternal(disposing);
            }
            #endregion


            #region Event

            private void OnChannelChanged(object sender, PropertyChangedEventArgs e)
            {
                // Each change notification from the trace is raised again under the same name, so
                // bindings to Name or DataSourcePath update.
                NotifyPropertyChanged(e.PropertyName);
            }
            #endregion

            #region Property

            public IWPFBaseTrace Channel
            {
                get { return _channel; }

            }

            public string Name { get { return _channel.Name; } }
            public string DataSourcePath { get { return _channel.DataSourcePath; } }
            #endregion Property
        }
    }
}
