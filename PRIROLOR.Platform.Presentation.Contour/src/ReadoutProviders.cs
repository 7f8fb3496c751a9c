/*
 * Keeps a control's readout providers in a list with unique names, telling each provider when it
 * joins or leaves and passing it the owner's readout data. That data is read from the owner only
 * if the owner also implements IReadoutProviderDataInternal<T>; otherwise providers get null.
 * FormatReadout hands the given data and the owner to each provider in the order the providers
 * were added. Dispose removes all providers, so each one gets ProviderRemoved.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The readout providers of a control: each formats its part of the control's readout data.
    /// </summary>
    internal class ReadoutProviders<T> : IReadoutProviders<T>
    {
        private readonly IReadoutProviderData<T> owner;
        private readonly List<IReadoutProvider<T>> providers = new List<IReadoutProvider<T>>();

        public ReadoutProviders(IReadoutProviderData<T> owner)
        {
            this.owner = owner;
        }

        private IReadoutData ReadoutData
        {
            get { return (this.owner as IReadoutProviderDataInternal<T>)?.ReadoutData; }
        }

        public bool HasProviders
        {
            get { return this.providers.Count > 0; }
        }

        /// <summary>
        /// Adds the provider unless one of the same name is there.
        /// </summary>
        public bool Add(IReadoutProvider<T> provider)
        {
            // A null provider, or one whose Name matches a provider already in the list, is
            // rejected with false and is never notified.
            if (provider == null || HasProvider(provider.Name))
                return false;
            this.providers.Add(provider);
            provider.ProviderAdded(this.ReadoutData);
            return true;
        }

        public bool Remove(IReadoutProvider<T> provider)
        {
            if (provider == null || !this.providers.Remove(provider))
                return false;
            provider.ProviderRemoved(this.ReadoutData);
            return true;
        }

        public bool Remove(string name)
        {
            // An unknown name gives null from FirstOrDefault, and Remove turns that into false.
            return Remove(this.providers.FirstOrDefault(x => x.Name == name));
        }

        public bool HasProvider(string name)
        {
            return this.providers.Any(x => x.Name == name);
        }

        public void Clear()
        {
            // ToList takes a snapshot because Remove deletes from the list during the loop.
            foreach (var provider in this.providers.ToList())
                Remove(provider);
        }

        /// <summary>
        /// Lets every provider format its part of the readout data.
        /// </summary>
        public void FormatReadout(IReadoutData readoutData, bool dataChanged = false)
        {
            if (readoutData == null)
                return;
            foreach (var provider in this.providers.ToList())
                provider.FormatReadout(readoutData, this.owner, dataChanged);
        }

        public void Dispose()
        {
            Clear();
        }
    }
}
