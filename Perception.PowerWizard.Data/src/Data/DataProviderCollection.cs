/*
 * Keeps an observable collection of data providers filtered to speed, current and voltage signals,
 * and keeps that filter current as providers change. The batch add, remove and replace methods
 * take untyped lists, such as a hardware provider's channels, and wrap the per-item work in
 * SuspendNotifications and ResumeNotifications calls on the base collection. Each added provider
 * is recorded in a private list and subscribed to if it raises PropertyChanged. Only providers
 * whose SignalType qualifies enter the visible collection, and a later SignalType change moves a
 * subscribed provider in or out.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Perception.Core;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data
{
	internal class DataProviderCollection: RangeObservableCollection<IPWDataProvider>
	{
		List<IPWDataProvider> _dataProviders = new List<IPWDataProvider>();

		/// <summary>
		/// Removal runs before addition, so a provider in both lists is unsubscribed and dropped,
		/// then subscribed and added again. The inner calls nest their own suspend and resume pairs
		/// inside this one.
		/// </summary>
		internal void ReplaceDataProviders(IList itemsToAdd, IList itemsToRemove)
		{
            this.SuspendNotifications();

            RemoveDataProviders(itemsToRemove);
            AddDataProviders(itemsToAdd);

            this.ResumeNotifications();
		}

		internal void AddDataProviders(IList newItems)
		{
			if (newItems == null)
				return;

            this.SuspendNotifications();

            // Items that are not IPWDataProvider become null through the cast, and AddDataProvider
            // skips them.
            foreach (object item in newItems)
			{
				AddDataProvider(item as IPWDataProvider);
			}
            this.ResumeNotifications();
		}

		internal void RemoveDataProviders(IList dataProviders)
		{
			if (dataProviders == null)
				return;

            this.SuspendNotifications();

            foreach (object item in dataProviders)
			{
				RemoveDataProvider(item as IPWDataProvider);
			}

            this.ResumeNotifications();
		}

		internal void AddAllChannelsFromProvider(IPWHardwareProvider provider)
		{
			AddDataProviders(provider?.Channels);
		}

		internal void RemoveAllChannelsFromProvider(IPWHardwareProvider provider)
		{
			RemoveDataProviders(provider?.Channels);
		}

		/// <summary>
		/// Unsubscribes first so that no further SignalType events can re-add the provider. Returns
		/// true only when the provider was in the visible collection.
		/// </summary>
		bool RemoveDataProvider(IPWDataProvider dataProvider)
		{
			if (dataProvider == null)
				return false;

			UnhookDataProvider(dataProvider);
			_dataProviders.Remove(dataProvider);
			return RemoveInternal(dataProvider);
		}

		bool RemoveInternal(IPWDataProvider dataProvider)
		{
			if (Contains(dataProvider))
			{
				Remove(dataProvider);
				return true;
			}

			return false;
		}

		void AddDataProvider(IPWDataProvider dataProvider)
		{
			if (dataProvider == null)
				return;
			_dataProviders.Add(dataProvider);
			HookDataProvider(dataProvider);
			AddInternal(dataProvider, dataProvider.SignalType);
		}

		/// <summary>
		/// Contains keeps a provider from appearing twice. Other signal types are left out, but the
		/// provider stays subscribed, so switching its SignalType to voltage later brings it in.
		/// </summary>
		void AddInternal(IPWDataProvider dataProvider, PWSignalType signalType)
		{
			if (Contains(dataProvider) == false)
			{
				switch (signalType)
				{
					case PWSignalType.PW_Digital_Speed:
					case PWSignalType.PW_Current:
					case PWSignalType.PW_Voltage:
						{
							Add(dataProvider);
							break;
						}
				}
			}
		}

        void HookDataProvider(IPWDataProvider dataProvider)
		{
			if (dataProvider is INotifyPropertyChanged notifyProvider)
            {
                notifyProvider.PropertyChanged += OnDataProviderPropertyChanged;
            }
		}

		void UnhookDataProvider(IPWDataProvider dataProvider)
		{
			if (dataProvider is INotifyPropertyChanged notifyProvider)
            {
                notifyProvider.PropertyChanged -= OnDataProviderPropertyChanged;
            }
		}

		void OnDataProviderPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (!(sender is IPWDataProvider dataProvider))
				return;

			// Only SignalType changes matter here: a qualifying type adds the provider if it is
			// absent, and any other type takes it out.
			switch (e.PropertyName)
			{
				case "SignalType":
					{
						var signalType = dataProvider.SignalType;
						switch (signalType)
						{
							case PWSignalType.PW_Digital_Speed:
							case PWSignalType.PW_Current:
							case PWSignalType.PW_Voltage:
								{
									AddInternal(dataProvider, signalType);
									break;
								}
							default:
                                {
                                    RemoveInternal(dataProvider);
                                    break;
                                }
						}
						break;
					}
			}
		}
	}
}
