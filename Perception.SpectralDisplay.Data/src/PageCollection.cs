/*
 * Mirrors a read-only observable collection of layout pages as a collection of page view models,
 * creating one PageViewModel per page through CreateLinkedItem after the source is attached. It
 * enables WPF cross-thread binding on its SyncRoot. GetReadOnlyCollection copies the items under
 * that same lock, so callers iterate a stable snapshot even if the pages change. PageViewModel
 * simply exposes the wrapped page and its name.
 */
using System.Collections.Generic;
using Perception.Interfaces;
using System.Collections.ObjectModel;
using System.Windows.Data;
using Perception.Core.Binding;

namespace Perception.SpectralDisplay.Data
{
    public class PageCollection : ConcurrentLinkedObservableCollection<IWPFBasePage, IPageViewModel>
    {
        public PageCollection(ReadOnlyObservableCollection<IWPFBasePage> collection)
        {
            Attach(collection);
            BindingOperations.EnableCollectionSynchronization(this, SyncRoot);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public ReadOnlyCollection<IPageViewModel> GetReadOnlyCollection()
        {
            lock (SyncRoot)
            {
                // The copy is taken once, so later additions or removals do not appear in the
                // returned snapshot.
                List<IPageViewModel> copyOfCollection = new List<IPageViewModel>(this);
                return new ReadOnlyCollection<IPageViewModel>(copyOfCollection);
            }
        }

        protected override IPageViewModel CreateLinkedItem(IWPFBasePage item)
        {
            return new PageViewModel(item);
        }


    }
    internal class PageViewModel : IPageViewModel
    {
        private IWPFBasePage _page;
        public PageViewModel(IWPFBasePage page)
        {
            _page = page;
        }

        #region IPageViewModel members
        public string Name
        {
            get { return _page.Name; }
        }

        public IWPFBasePage Page
        {
            get { return _page; }
        }

        #endregion
    }
}
