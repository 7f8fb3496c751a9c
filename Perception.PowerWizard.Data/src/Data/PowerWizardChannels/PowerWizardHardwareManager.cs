/*
 * Combines any number of registered hardware providers behind one manager, keeping at most one
 * provider per concrete type. Their channels and additional data providers are merged into shared
 * collections, and acquisition state, fast and slow sample rates, triggers and name checks are
 * forwarded to the registered providers. Registration hooks each provider's collection and
 * property events, so later channel changes reach the merged collections and provider property
 * changes are raised again by the manager. Setup building pairs unused channels into candidate
 * setups and drops invalid ones, while channel lookup filters unused channels by phase limit and
 * compatibility. Disposal unhooks and disposes the providers and then nulls the shared
 * collections.
 */
namespace Perception.PowerWizard.Data.PowerWizardChannels
{
   using System;
   using Perception.Core.Property;
   using System.Collections.ObjectModel;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Linq;
   using Perception.PowerWizard.Interfaces;
   using Perception.Common.ExtensionMethods;
   using System.Runtime.Serialization;
   using Perception.Core.Serialization;
   using System.Collections.Specialized;
   using Perception.PowerWizard.Data.ConfigSetups;
   using Perception.Core.Diagnostics;
   using Perception.Core.Extensions;

   /// <summary>
   /// Only the two sample rates are serialized. Field initializers also run in the deserialization
   /// constructor, so a restored manager starts with empty provider, type and channel lists, and
   /// providers must register again.
   /// </summary>
   [Serializable]
   internal class PowerWizardHardwareManager : PropertyChanged, IPWHardwareManager, ISerializable, IPWAdditionalDataProvider, IPWDisposing
   {
      /// <summary>
      /// This key name serves as the serialization key and as the suffix of the config dictionary
      /// key, so renaming it stops stored fast rates from being read back.
      /// </summary>
      const string serAcquisitionSampleRateFast = "AcquisitionSampleRate";
      /// <summary>
      /// Created on first access and cached, so every caller shares one read-only view that follows
      /// the live merged channel collection.
      /// </summary>
      private ReadOnlyObservableCollection<IPWChannel> _publicChannels;
      private ReadOnlyObservableCollection<IPWDataProvider> _publicAdditionalDataProviders;

      /// <summary>
      /// Holds the merged channels of all providers. It is filled at registration and by provider
      /// collection events, and set to null on dispose, which is why most accesses use the
      /// null-conditional operator.
      /// </summary>
      private PowerWizardChannelCollection _powerWizardChannels = new PowerWizardChannelCollection();
      /// <summary>
      /// Kept in registration order. Index 0 is the default provider for new setups, and the
      /// formula database is taken from the first provider that has one. The list also serves as
      /// the lock object for register and unregister.
      /// </summary>
      private List<IPWHardwareProvider> _powerWizardProviders = new List<IPWHardwareProvider>(10);
      /// <summary>
      /// Runs alongside the provider list and allows only one provider per concrete runtime type.
      /// Unregistering removes the type again, so another instance of that type can then register.
      /// </summary>
      private List<Type> _providerTypes = new List<Type>(10);
      /// <summary>
      /// These are the manager's target rates. They are pushed to providers at registration and on
      /// every change, and the initial values apply until a setter, config or deserialization
      /// replaces them.
      /// </summary>
      private double _acquisitionSampleRateFast = 5000000;
      private double _acquisitionSampleRateSlow = 20000;

      /// <summary>
      /// Holds the merged additional data providers. It is fed both from provider channels and from
      /// providers that implement the additional data interface.
      /// </summary>
      private DataProviderCollection _additionalDataProviders = new DataProviderCollection();

      public PowerWizardHardwareManager()
      {
      }

      /// <summary>
      /// Forwards the trigger to every registered provider in registration order.
      /// </summary>
      void IPWHardwareManager.GenerateTrigger()
      {
         foreach (IPWHardwareProvider provider in _powerWizardProviders)
         {
            provider.GenerateTrigger();
         }
      }

      ReadOnlyObservableCollection<IPWChannel> IPWHardwareManager.Channels
      {
         get
         {
            if (_publicChannels == null)
            {
               _publicChannels = new ReadOnlyObservableCollection<IPWChannel>(_powerWizardChannels);
            }
            return _publicChannels;
         }
      }

      /// <summary>
      /// Returns null once the manager is disposed, because the channel collection is nulled then.
      /// </summary>
      IPWChannel IPWHardwareManager.GetChannelFromID(IPWChannelID identifier)
      {
         return _powerWizardChannels?.GetChannelFromID(identifier);
      }

      /// <summary>
      /// Returns the internal list itself rather than a copy, so callers see later registrations.
      /// After disposal the list is null.
      /// </summary>
      IReadOnlyList<IPWHardwareProvider> IPWHardwareManager.Providers { get { return _powerWizardProviders; } }

      /// <summary>
      /// Only an exact runtime type matches. Passing a base class or an interface type returns null
      /// even when a derived provider is registered.
      /// </summary>
      IPWHardwareProvider IPWHardwareManager.GetProviderByType(Type provider_type)
      {
         var providers = _powerWizardProviders;
         if (providers == null)
         {
            return null;
         }
         foreach (var provider in providers)
         {
            if (provider.GetType() == provider_type)
            {
               return provider;
            }
         }

         return null;
      }

      /// <summary>
      /// Each typed overload only picks the channel type from the argument's interface. For
      /// example, an IPWCurrentChannel argument goes to the general version with
      /// PWChannelType.Current.
      /// </summary>
      private IReadOnlyList<IPWChannel> GetChannelsAvailableForSetup(ref IPWConfigSetupInfo setupInfo, IPWConfigurationSetupRequirements request, IPWCurrentChannel channel)
      {
         return GetChannelsAvailableForSetup(ref setupInfo, request, channel, PWChannelType.Current);
      }

      private IReadOnlyList<IPWChannel> GetChannelsAvailableForSetup(ref IPWConfigSetupInfo setupInfo, IPWConfigurationSetupRequirements request, IPWVoltageChannel channel)
      {
         return GetChannelsAvailableForSetup(ref setupInfo, request, channel, PWChannelType.Voltage);
      }

      private IReadOnlyList<IPWChannel> GetChannelsAvailableForSetup(ref IPWConfigSetupInfo setupInfo, IPWConfigurationSetupRequirements request, IPWDigitalSpeedChannel channel)
      {
         return GetChannelsAvailableForSetup(ref setupInfo, request, channel, PWChannelType.DigitalSpeed);
      }

      private IReadOnlyList<IPWChannel> GetChannelsAvailableForSetup(ref IPWConfigSetupInfo setupInfo, IPWConfigurationSetupRequirements request, IPWDigitalTorqueChannel channel)
      {
         return GetChannelsAvailableForSetup(ref setupInfo, request, channel, PWChannelType.DigitalTorque);
      }

      // This should only be used for remaining channels, so channelToMatch cannot be null
      private IReadOnlyList<IPWChannel> GetChannelsAvailableForSetup(ref IPWConfigSetupInfo setupInfo, IPWConfigurationSetupRequirements request, IPWChannel channelToMatch, PWChannelType channelType)
      {
         // A list is produced only when no setup is passed in. In that case a new setup is created
         // on the first provider and handed back through the ref parameter, and all unused
         // channels of the type are returned. An existing setup yields an empty list.
         List<IPWChannel> channelList = new List<IPWChannel>();

         if (setupInfo == null)
         {
            DiagnosticsLogger.Assert(channelToMatch == null, "When requesting a new empty setup, you cannot match to another channel");
            // Indexing the first provider requires at least one registered provider at this point.
            setupInfo = new ConfigSetupInfo(request, _powerWizardProviders[0], this, false);

            // Provide all possible channels
            channelList.AddRange(_powerWizardChannels.GetAllUnusedChannels(channelType));
         }

         return channelList;
      }

      /// <summary>
      /// Phases are 1-based, as the index phase - 1 used later shows. For example, if the request
      /// allows 3 voltage channels, asking for voltage phase 4 returns an empty list. setupInfo
      /// must be non-null because its Requirements are read first.
      /// </summary>
      IReadOnlyList<IPWChannel> IPWHardwareManager.GetAvailableChannels(IPWConfigSetupInfo setupInfo, PWChannelType type, int phase)
      {
         List<IPWChannel> passedListbox = new List<IPWChannel>();

         IPWConfigurationSetupRequirements request = setupInfo.Requirements;
         // The phase limit is the request's maximum channel count for the type. Unknown types give
         // 0, so any positive phase returns nothing.
         int maxPhaseNumber = GetMaximumPhaseForChannelType(request, type);
         if (phase > maxPhaseNumber)
         {
            return passedListbox;
         }

         // The result starts from the unused channels of the type and is then narrowed by one of
         // two compatibility rules.
         passedListbox = _powerWizardChannels.GetAllUnusedChannels(type);

         // With all channels related, candidates are checked against the setup's first channel.
         // Otherwise they are checked only against the partner channel in the same phase.
         bool completelyRelated = request.GetCapability(PWCapsBool.AllChannelsAreRelated);
         if (completelyRelated)
         {
            passedListbox = ClipAllChannelsAreRelated(passedListbox, setupInfo);
         }
         else
         {
            passedListbox = ClipMustBeRelatedWithinPhase(passedListbox, setupInfo, type, phase);
         }
         return passedListbox;
      }

      /// <summary>
      /// Finds the partner of the requested phase among the setup's channels of the counterpart
      /// type and keeps only candidates that partner can combine with. For example, for current
      /// phase 2 with voltage channels [V1, V2], only currents that V2 accepts remain. With no
      /// partner yet, the list passes through unchanged.
      /// </summary>
      private static List<IPWChannel> ClipMustBeRelatedWithinPhase(List<IPWChannel> channels, IPWConfigSetupInfo setupInfo, PWChannelType type, int phase)
      {
         // This compares the total channel count of the setup, not the count of one type. The
         // per-type count is checked again below.
         if (setupInfo == null || setupInfo.Channels == null || setupInfo.Channels.Count < phase)
         {
            return channels;
         }

         PWChannelType counterTupleType = GetCounterTupletype(setupInfo.Requirements, type);
         IReadOnlyList<IPWChannel> counterTupleChannels = setupInfo.GetChannels(counterTupleType);

         if (counterTupleChannels == null || counterTupleChannels.Count < phase)
         {
            return channels;
         }
         IPWChannel counterTupleChannel = counterTupleChannels[phase - 1];

         if (counterTupleChannel == null)
         {
            return channels;
         }

         // The input is copied so the caller's list stays intact. Rejected channels are collected
         // first and removed in a second pass, because removing from a list while enumerating it
         // throws.
         List<IPWChannel> validChannels = new List<IPWChannel>(channels);

         // Only get matchables
         if (counterTupleChannel != null)
         {
            List<IPWChannel> invalidChannels = new List<IPWChannel>();
            foreach (IPWChannel channel in validChannels)
            {
               if (!counterTupleChannel.CanCombineWith(channel))
               {
                  invalidChannels.Add(channel);
               }
            }
            foreach (IPWChannel invalidChannel in invalidChannels)
            {
               validChannels.Remove(invalidChannel);
            }
         }
         return validChannels;
      }

      /// <summary>
      /// Uses the setup's first channel, whatever its type, as the reference every candidate must
      /// combine with. An empty or missing setup leaves the list unfiltered.
      /// </summary>
      private static List<IPWChannel> ClipAllChannelsAreRelated(List<IPWChannel> channels, IPWConfigSetupInfo setupInfo)
      {
         if (setupInfo == null || setupInfo.Channels == null || setupInfo.Channels.Count <= 0)
         {
            return channels;
         }

         List<IPWChannel> validChannels = new List<IPWChannel>(channels);
         IPWChannel channelToMatch = setupInfo.Channels[0];
         if (channelToMatch != null)
         {
            List<IPWChannel> invalidChannels = new List<IPWChannel>();
            foreach (IPWChannel channel in validChannels)
            {
               if (!channelToMatch.CanCombineWith(channel))
               {
                  invalidChannels.Add(channel);
               }
            }
            foreach (IPWChannel invalidChannel in invalidChannels)
            {
               validChannels.Remove(invalidChannel);
            }
         }
         return validChannels;
      }

      /// <summary>
      /// Maps each channel type to the request's maximum-channel capability. Types not listed
      /// return 0.
      /// </summary>
      private static int GetMaximumPhaseForChannelType(IPWConfigurationSetupRequirements request, PWChannelType type)
      {
         switch (type)
         {
            case PWChannelType.Current:
               return request.GetCapability(PWCapsInt.CurrentMaximumChannels);
            case PWChannelType.Voltage:
               return request.GetCapability(PWCapsInt.VoltageMaximumChannels);
            case PWChannelType.DigitalTorque:
               return request.GetCapability(PWCapsInt.DigitalTorqueMaximumChannels);
            case PWChannelType.DigitalSpeed:
               return request.GetCapability(PWCapsInt.DigitalSpeedMaximumChannels);
            case PWChannelType.AnalogTorque:
               return request.GetCapability(PWCapsInt.AnalogTorqueMaximumChannels);
            case PWChannelType.AnalogSpeed:
               return request.GetCapability(PWCapsInt.AnalogSpeedMaximumChannels);
            default:
               return 0;
         }
      }

      /// <summary>
      /// Pairs current with voltage and torque with speed. Digital partners are preferred whenever
      /// the request allows any digital channel of the partner kind. For example, AnalogTorque with
      /// DigitalSpeedMaximumChannels of 1 pairs with DigitalSpeed, and with 0 it pairs with
      /// AnalogSpeed.
      /// </summary>
      private static PWChannelType GetCounterTupletype(IPWConfigurationSetupRequirements requirements, PWChannelType type)
      {
         switch (type)
         {
            case PWChannelType.Current:
               return PWChannelType.Voltage;
            case PWChannelType.Voltage:
               return PWChannelType.Current;
            case PWChannelType.DigitalTorque:
            case PWChannelType.AnalogTorque:
               if (requirements.GetCapability(PWCapsInt.DigitalSpeedMaximumChannels) > 0)
               {
                  return PWChannelType.DigitalSpeed;
               }
               else
               {
                  return PWChannelType.AnalogSpeed;
               }
            case PWChannelType.DigitalSpeed:
            case PWChannelType.AnalogSpeed:
               if (requirements.GetCapability(PWCapsInt.DigitalTorqueMaximumChannels) > 0)
               {
                  return PWChannelType.DigitalTorque;
               }
               else
               {
                  return PWChannelType.AnalogTorque;
               }
            default:
               // An unknown type raises a diagnostic assertion and then falls back to Current, so
               // callers still receive a usable type.
               DiagnosticsLogger.Assert(false, "requesting unknown power wizard channel type");
               return PWChannelType.Current;
         }
      }

      /// <summary>
      /// Returns null when there is no request or no registered provider. A null provider argument
      /// defaults to the first registered provider.
      /// </summary>
      IPWConfigSetupInfo IPWHardwareManager.CreateEmptyConfiguration(IPWConfigurationSetupRequirements request, IPWHardwareProvider provider)
      {
         if (request == null)
         {
            return null;
         }
         if (_powerWizardProviders == null || _powerWizardProviders.Count <= 0)
         {
            return null;
         }
         if (provider == null)
         {
            provider = _powerWizardProviders[0];
         }
         return new ConfigSetupInfo(request, provider, this, true);
      }

      /// <summary>
      /// digitals sums the digital torque and speed limits, and analogTorques sums the analog
      /// torque and speed limits. Only when a request allows both kinds are setups built per
      /// logical group. Otherwise channels are paired. Either way, invalid candidates are disposed
      /// and only valid ones are returned.
      /// </summary>
      IReadOnlyList<IPWConfigSetupInfo> IPWHardwareManager.GetPossibleConfigurations(IPWConfigurationSetupRequirements request)
      {
         int digitals = request.GetCapability(PWCapsInt.DigitalTorqueMaximumChannels)
              + request.GetCapability(PWCapsInt.DigitalSpeedMaximumChannels);

         int analogTorques = request.GetCapability(PWCapsInt.AnalogTorqueMaximumChannels)
         + request.GetCapability(PWCapsInt.AnalogSpeedMaximumChannels);

         // The channel count serves only as a starting capacity for the list.
         List<ConfigSetupInfo> resultsTmp = new List<ConfigSetupInfo>(_powerWizardChannels.Count);

         if (digitals > 0 && analogTorques > 0)
         {
            GetPossibleConfigurationsOnlyAnalogANDDigital(request, resultsTmp);
         }
         else
         {
            GetPossibleConfigurationsOnlyAnalogORDigital(request, resultsTmp);
         }
         return ValidateConfigSetups(resultsTmp);
      }

      /// <summary>
      /// The channel collection is asked for groups using the same three flags the pairing path
      /// computes, here with the current/voltage flag off and both torque flags on. Setups built
      /// from different groups never share channels.
      /// </summary>
      private void GetPossibleConfigurationsOnlyAnalogANDDigital(IPWConfigurationSetupRequirements request, List<ConfigSetupInfo> results)
      {
         List<List<IPWChannel>> logicCombinations = _powerWizardChannels.GetChannelsThatAreLogicalCombinations(false, true, true);

         foreach (List<IPWChannel> logicalGroup in logicCombinations)
         {
            List<ConfigSetupInfo> possibleResultFirst = new List<ConfigSetupInfo>();
            foreach (IPWChannel item in logicalGroup)
            {
               // Channels already used elsewhere are skipped, so they never reach a candidate
               // setup.
               if (item.InUse)
               {
                  continue;
               }
               // Combine changes the first setup that accepts the channel. A new setup on the
               // channel's own provider is started only when no existing setup in this group
               // accepted it.
               bool addedToExisting = AddedToExisting(possibleResultFirst, item);
               if (addedToExisting == false)
               {
                  ConfigSetupInfo setup = new ConfigSetupInfo(request, item.Provider, this, false);
                  setup.Combine(item);
                  possibleResultFirst.Add(setup);
               }
            }
            results.AddRange(possibleResultFirst);
         }
      }

      /// <summary>
      /// Builds two candidate lists from the same channel pairs, offering each pair in both orders,
      /// because the order of Combine calls can produce different setups. Entries from the second
      /// list are added only when the comparer finds no equal setup already in the results.
      /// </summary>
      private void GetPossibleConfigurationsOnlyAnalogORDigital(IPWConfigurationSetupRequirements request, List<ConfigSetupInfo> resultsTmp)
      {
         int analogsAmountAllowed = request.GetCapability(PWCapsInt.CurrentMaximumChannels)
                                  + request.GetCapability(PWCapsInt.VoltageMaximumChannels);
         int digitalsAmountAllowed = request.GetCapability(PWCapsInt.DigitalTorqueMaximumChannels)
                                   + request.GetCapability(PWCapsInt.DigitalSpeedMaximumChannels);
         int analogsTorqueAllowed = request.GetCapability(PWCapsInt.AnalogTorqueMaximumChannels)
                                  + request.GetCapability(PWCapsInt.AnalogSpeedMaximumChannels);

         bool completeRelated = request.GetCapability(PWCapsBool.AllChannelsAreRelated);

         List<List<IPWChannel>> logicalCombination = _powerWizardChannels.GetChannelsThatAreLogicalCombinations((analogsAmountAllowed > 0), (digitalsAmountAllowed > 0), (analogsTorqueAllowed > 0));
         List<ConfigSetupInfo> possibleResultFirst = new List<ConfigSetupInfo>();
         List<ConfigSetupInfo> possibleResultSecond = new List<ConfigSetupInfo>();

         ConfigSetupInfoComparor comparator;

         foreach (List<IPWChannel> logicalGroup in logicalCombination)
         {
            // The regular path pairs the first half of a group with the second half. A group of 6
            // gives pairs (0,3), (1,4) and (2,5). In a group of 7, index 6 is never paired.
            int count = logicalGroup.Count / 2;
            // Electrical groups with more than 8 channels use a stride of 4 instead. Each index n
            // is tried against n+4, n+8 and so on; for example, with 12 channels n=0 tries 4 and
            // 8.
            if (count > 4 && request is ElectricalConfigurationSetupRequirements)
            {
               int step = 4;
               for (int n = 0; n < logicalGroup.Count; n++)
               {
                  for (int m = n + step; m < logicalGroup.Count; m += step)
                  {
                     IPWChannel item = logicalGroup[n];
                     IPWChannel item2 = logicalGroup[m];
                     // Pairs of the same channel type are skipped, since only different types form
                     // a pair here.
                     if (item.ChannelType == item2.ChannelType) continue;
                     // When 6 current and voltage channels are allowed, at every fourth n (n = 3,
                     // 7, 11, ...) the partner search stops as soon as the first list holds no
                     // invalid setup. An empty first list also counts as having none.
                     if (analogsAmountAllowed == 6 && ((n + 1) % step == 0))
                     {
                        if (possibleResultFirst.Where(c => { return !c.IsValid(); }).Count() == 0)
                           break;
                     }
                     AddPossibleConfiguration(request, possibleResultFirst, item, item2);
                     AddPossibleConfiguration(request, possibleResultSecond, item2, item);
                     List<ConfigSetupInfo> possibleResultCombined = new List<ConfigSetupInfo>();
                     possibleResultCombined.AddRange(possibleResultFirst);
                     possibleResultCombined.AddRange(possibleResultSecond);
                     // The partner search for n ends once item2 sits in the current or voltage
                     // channels of any setup in either list, so each n usually takes only one
                     // partner.
                     bool allContained = false;
                     foreach (ConfigSetupInfo cfg in possibleResultCombined)
                     {
                        IReadOnlyList<IPWChannel> cur = cfg.GetChannels(PWChannelType.Current, false);
                        IReadOnlyList<IPWChannel> vol = cfg.GetChannels(PWChannelType.Voltage, false);
                        if (cur.Contains(item2) || vol.Contains(item2))
                        {
                           allContained = true;
                           break;
                        }
                     }
                     if (allContained)
                        break;
                  }
               }
            }
            else
            {
               for (int n = 0; n < count; n++)
               {
                  IPWChannel item = logicalGroup[n];
                  IPWChannel item2 = logicalGroup[n + count];
                  AddPossibleConfiguration(request, possibleResultFirst, item, item2);
                  AddPossibleConfiguration(request, possibleResultSecond, item2, item);
               }
            }
            // ValidateConfigSetups removes invalid setups from the lists it is given. This pruning
            // after each group is what matters here, and its returned list is not needed.
            if (completeRelated)
            {
               ValidateConfigSetups(possibleResultFirst);
               ValidateConfigSetups(possibleResultSecond);
            }
         }
         resultsTmp.AddRange(possibleResultFirst);
         comparator = new ConfigSetupInfoComparor();
         foreach (ConfigSetupInfo second in possibleResultSecond)
         {
            if (!resultsTmp.Contains(second, comparator))
            {
               resultsTmp.Add(second);
            }
         }
      }

      /// <summary>
      /// Both channels must be unused. Each is first offered to the existing setups, and any that
      /// none accepts goes into a new setup on item's provider. The new setup is kept only when
      /// both Combine calls on it succeeded. So if item was absorbed elsewhere but item2 was not,
      /// the new setup holds only item2 and is discarded.
      /// </summary>
      private void AddPossibleConfiguration(IPWConfigurationSetupRequirements request, List<ConfigSetupInfo> results, IPWChannel item, IPWChannel item2)
      {
         if (item.InUse)
         {
            return;
         }
         if (item2.InUse)
         {
            return;
         }
         bool firstAdded = AddedToExisting(results, item);
         bool secondAdded = AddedToExisting(results, item2);

         if (!firstAdded || !secondAdded)
         {
            ConfigSetupInfo setup = new ConfigSetupInfo(request, item.Provider, this, false);
            bool firstAdded2 = false;
            if (!firstAdded)
            {
               firstAdded2 = setup.Combine(item);
            }
            bool secondAdded2 = false;
            if (!secondAdded)
            {
               secondAdded2 = setup.Combine(item2);
            }

            if (firstAdded2 && secondAdded2)
            {
               results.Add(setup);
            }
            else
            {
               // A discarded setup is disposed here because nothing else keeps a reference to it.
               setup?.Dispose();
            }
         }
      }

      /// <summary>
      /// Returns the valid setups as a new list and also removes the invalid ones from the input
      /// list in place, disposing each. Some callers use the returned list and others rely only on
      /// the in-place removal.
      /// </summary>
      private List<IPWConfigSetupInfo> ValidateConfigSetups(List<ConfigSetupInfo> setups)
      {
         List<IPWConfigSetupInfo> results = new List<IPWConfigSetupInfo>(setups.Count);
         List<ConfigSetupInfo> toRemove = new List<ConfigSetupInfo>();
         foreach (ConfigSetupInfo setup in setups)
         {
            if (setup.IsValid())
            {
               results.Add(setup);
            }
            else
            {
               toRemove.Add(setup);
               setup?.Dispose();
            }
         }
         foreach (var item in toRemove)
         {
            setups.Remove(item);
         }
         return results;
      }

      /// <summary>
      /// Under the lock, a second provider of an already registered concrete type is rejected with
      /// false, and none of its events are hooked. Merging its channels and additional data
      /// providers happens after the lock is released.
      /// </summary>
      bool IPWHardwareManager.RegisterChannelProvider(IPWHardwareProvider provider)
      {
         lock (_powerWizardProviders)
         {
            Type type = provider.GetType();
            if (_providerTypes.Contains(type))
            {
               return false;
            }

            _providerTypes.Add(type);
            _powerWizardProviders.Add(provider);
            HookProviderEvents(provider);
         }

         _additionalDataProviders?.AddAllChannelsFromProvider(provider);

         IPWAdditionalDataProvider addProvider = provider as IPWAdditionalDataProvider;

         if (addProvider != null)
         {
            _additionalDataProviders?.AddDataProviders(addProvider.AdditionalDataProviders);
         }

         _powerWizardChannels?.AddAllChannelsFromProvider(provider);

         // Pushing the manager's current rates to all providers makes a new provider adopt them.
         // Both rate change notifications are raised on every successful registration.
         SetAcquisitionSampleRateFastInternal(_acquisitionSampleRateFast);
         SetAcquisitionSampleRateSlowInternal(_acquisitionSampleRateSlow);

         return true;
      }

      /// <summary>
      /// Looks the provider up by instance. Its events are unhooked before it leaves the list, so
      /// later changes to its collections no longer reach the merged collections, and its channels
      /// are then removed from both.
      /// </summary>
      bool IPWHardwareManager.UnregisterChannelProvider(IPWHardwareProvider provider)
      {
         lock (_powerWizardProviders)
         {
            if (_powerWizardProviders.Contains(provider) == false)
            {
               return false;
            }

            Type type = provider.GetType();
            _providerTypes.Remove(type);

            UnhookProviderEvents(provider);

            _powerWizardProviders.Remove(provider);
         }

         _additionalDataProviders?.RemoveAllChannelsFromProvider(provider);
         _powerWizardChannels?.RemoveAllChannelsFromProvider(provider);

         return true;
      }

      /// <summary>
      /// No state field exists, so the getter recomputes the combined state from the providers on
      /// every read.
      /// </summary>
      PWAcquisitionState IPWHardwareManager.AcquisitionState
      {
         get
         {
            return GetAcquisitionStateFromProviders();
         }
         set
         {
            // Nothing happens when the combined state already equals the requested one. Otherwise
            // every non-null provider is set and a change is raised whether or not the providers
            // took the value.
            var curstate = GetAcquisitionStateFromProviders();
            if (curstate == value)
            {
               return;
            }

            var providerList = _powerWizardProviders;
            foreach (var provider in providerList)
            {
               if (provider != null)
               {
                  provider.AcquisitionState = value;
               }
            }
            // we'll believe the provider change notification..
            NotifyPropertyChanged(nameof(IPWHardwareManager.AcquisitionState));
         }
      }

      /// <summary>
      /// Setting the rate to the value it already holds returns early. This also ends the loop
      /// started when a provider reports a change back through the property handler. If a provider
      /// settles on a different value, the manager adopts it and pushes it to all providers.
      /// </summary>
      double IPWHardwareManager.AcquisitionSampleRateFast
      {
         get
         {
            return _acquisitionSampleRateFast;
         }
         set
         {
            // This is exact double equality, so even a tiny difference counts as a change and is
            // pushed to all providers.
            if (_acquisitionSampleRateFast == value)
            {
               return;
            }

            _acquisitionSampleRateFast = value;
            SetAcquisitionSampleRateFastInternal(_acquisitionSampleRateFast);
         }
      }
      /// <summary>
      /// Pushes the rate to every non-null provider and raises the change on the manager whatever
      /// the providers did with it.
      /// </summary>
      private void SetAcquisitionSampleRateFastInternal(double new_samplerate)
      {
         var providerList = _powerWizardProviders;
         foreach (var provider in providerList)
         {
            if (provider != null)
            {
               provider.AcquisitionSampleRateFast = new_samplerate;
            }
         }

         // we'll believe the provider change notification..
         NotifyPropertyChanged(nameof(IPWHardwareManager.AcquisitionSampleRateFast));
      }

      /// <summary>
      /// Returns the union of the providers' rates, not their intersection, in first-seen order.
      /// For example, provider A with [1, 2] and provider B with [2, 3] give [1, 2, 3].
      /// </summary>
      IReadOnlyList<double> IPWHardwareManager.AvailableAcquisitionSampleRatesFast
      {
         get
         {
            var results = new List<double>();
            var providerList = _powerWizardProviders;
            foreach (var provider in providerList)
            {
               if (provider != null)
               {
                  CombineSupportedRates(results, provider.AvailableAcquisitionSampleRatesFast);
               }
            }
            return results;
         }
      }

      /// <summary>
      /// Works like the fast rate: an unchanged value returns early, and any other value is stored
      /// and pushed to all providers.
      /// </summary>
      double IPWHardwareManager.AcquisitionSampleRateSlow
      {
         get
         {
            return _acquisitionSampleRateSlow;
         }
         set
         {
            if (_acquisitionSampleRateSlow == value)
            {
               return;
            }

            _acquisitionSampleRateSlow = value;
            SetAcquisitionSampleRateSlowInternal(_acquisitionSampleRateSlow);
         }
      }
      private void SetAcquisitionSampleRateSlowInternal(double new_samplerate)
      {
         var providerList = _powerWizardProviders;
         foreach (var provider in providerList)
         {
            if (provider != null)
            {
               provider.AcquisitionSampleRateSlow = new_samplerate;
            }
         }

         // we'll believe the provider change notification..
         NotifyPropertyChanged(nameof(IPWHardwareManager.AcquisitionSampleRateSlow));
      }
      IReadOnlyList<double> IPWHardwareManager.AvailableAcquisitionSampleRatesSlow
      {
         get
         {
            var results = new List<double>();
            var providerList = _powerWizardProviders;
            foreach (var provider in providerList)
            {
               if (provider != null)
               {
                  CombineSupportedRates(results, provider.AvailableAcquisitionSampleRatesSlow);
               }
            }
            return results;
         }
      }

      /// <summary>
      /// Keys are the ID, "!" and the rate key name. The caller's dictionary must not be null.
      /// </summary>
      void IPWHardwareManager.GetConfig(ref Dictionary<string, string> hwConfig)
      {
         hwConfig.SetValue(ID + "!" + serAcquisitionSampleRateFast, _acquisitionSampleRateFast);
         hwConfig.SetValue(ID + "!" + serAcquisitionSampleRateSlow, _acquisitionSampleRateSlow);
      }

      /// <summary>
      /// Each rate is applied only when its key is present, and the current value is the fallback
      /// if parsing fails. Both go through the property setters, so providers receive the value and
      /// change notifications fire.
      /// </summary>
      void IPWHardwareManager.SetConfig(ref Dictionary<string, string> hwConfig)
      {
         // The cast is needed to reach the explicitly implemented properties. The class implements
         // the interface, so it does not yield null.
         var trgt = this as IPWHardwareManager;
         if (trgt == null)
         {
            return;
         }
         if (hwConfig.ContainsKey(ID + "!" + serAcquisitionSampleRateFast))
         {
            trgt.AcquisitionSampleRateFast = hwConfig.GetDouble(ID + "!" + serAcquisitionSampleRateFast, trgt.AcquisitionSampleRateFast);
         }
         if (hwConfig.ContainsKey(ID + "!" + serAcquisitionSampleRateSlow))
         {
            trgt.AcquisitionSampleRateSlow = hwConfig.GetDouble(ID + "!" + serAcquisitionSampleRateSlow, trgt.AcquisitionSampleRateSlow);
         }
         // The applied entries are taken out, so the caller sees what nobody handled.
         hwConfig.Remove(ID + "!" + serAcquisitionSampleRateFast);
         hwConfig.Remove(ID + "!" + serAcquisitionSampleRateSlow);
      }

      /// <summary>
      /// This text equals the name of the slow-rate property, so the constant also works as a case
      /// label in the property change handler. Renaming it would affect that case and the stored
      /// keys.
      /// </summary>
      const string serAcquisitionSampleRateSlow = "AcquisitionSampleRateSlow";
      /// <summary>
      /// Used only as the prefix that groups this manager's entries in the config dictionary.
      /// </summary>
      private string ID
      {
         get { return "GHS.HWMANAGER"; }
      }

      /// <summary>
      /// The name goes through every provider in registration order, so each provider sees and may
      /// change the result of the ones before it.
      /// </summary>
      void IPWHardwareManager.MakeValidName(ref string name)
      {
         var providerList = _powerWizardProviders;
         foreach (var provider in providerList)
         {
            provider.MakeValidName(ref name);
         }
      }

      /// <summary>
      /// The first registered provider's real-time formula database.
      /// </summary>
      IPWFormulaDatabase IPWHardwareManager.RealTimeFormulaDatabase
      {
         // Providers that are null or have no database are skipped. With no registered providers
         // the result is null.
         get
         {
            foreach (var provider in _powerWizardProviders)
            {
               if (provider?.RealTimeFormulaDatabase != null)
               {
                  return provider.RealTimeFormulaDatabase;
               }
            }
            return null;
         }
      }

      /// <summary>
      /// Reports false as soon as any non-null provider is not initialized. With no providers at
      /// all it reports true.
      /// </summary>
      bool IPWHardwareManager.RealTimeFormulaDatabaseInitialized
      {
         get
         {
            var providerList = _powerWizardProviders;
            foreach (var provider in providerList)
            {
               if (provider != null && provider.RealTimeFormulaDatabaseInitialized == false)
               {
                  return false;
               }
            }
            return true;
         }
      }

      /// <summary>
      /// Appends only rates not already present, using exact double equality and a linear Contains
      /// for each rate.
      /// </summary>
      private void CombineSupportedRates(List<double> supportedRates, IReadOnlyList<double> availableAcquisitionSampleRates)
      {
         foreach (double availableRate in availableAcquisitionSampleRates)
         {
            if (supportedRates.Contains(availableRate) == false)
            {
               supportedRates.Add(availableRate);
            }
         }
      }

      #region Event handling
      /// <summary>
      /// Raised at the start of disposal, before providers are disposed and the collections nulled,
      /// so handlers can still reach them.
      /// </summary>
      private event EventHandler _disposing;

      event EventHandler IPWDisposing.Disposing
      {
         add { _disposing += value; }
         remove { _disposing -= value; }
      }

      private void NotifyDisposing()
      {
         _disposing?.Invoke(this, EventArgs.Empty);
      }

      #endregion

      #region Provider event hooking
      /// <summary>
      /// Subscribes to up to three sources, each only when the provider supports the matching
      /// interface. UnhookProviderEvents must remove exactly the same subscriptions, or a removed
      /// provider would keep updating the merged collections.
      /// </summary>
      private void HookProviderEvents(IPWHardwareProvider provider)
      {
         var providerCollection = provider.Channels as INotifyCollectionChanged;
         if (providerCollection != null)
         {
            providerCollection.CollectionChanged += ProviderChannelCollectionChanged;
         }

         var providerPropNotify = provider as INotifyPropertyChanged;
         if (providerPropNotify != null)
         {
            providerPropNotify.PropertyChanged += NotifyPowerWizardHardwareProvider_PropertyChanged;
         }

         var addProvider = provider as IPWAdditionalDataProvider;
         var addProviderCollection = addProvider?.AdditionalDataProviders as INotifyCollectionChanged;
         if (addProviderCollection != null)
         {
            addProviderCollection.CollectionChanged += AdditionalDataProviderCollectionChanged;
         }
      }

      private void UnhookProviderEvents(IPWHardwareProvider provider)
      {
         var providerCollection = provider.Channels as INotifyCollectionChanged;
         if (providerCollection != null)
         {
            providerCollection.CollectionChanged -= ProviderChannelCollectionChanged;
         }

         var providerPropNotify = provider as INotifyPropertyChanged;
         if (providerPropNotify != null)
         {
            providerPropNotify.PropertyChanged -= NotifyPowerWizardHardwareProvider_PropertyChanged;
         }

         var addProvider = provider as IPWAdditionalDataProvider;
         var addProviderCollection = addProvider?.AdditionalDataProviders as INotifyCollectionChanged;
         if (addProviderCollection != null)
         {
            addProviderCollection.CollectionChanged -= AdditionalDataProviderCollectionChanged;
         }
      }

      /// <summary>
      /// A change to a provider's channel list updates both merged collections, matching how
      /// registration adds a provider's channels to both. A Reset is not handled: it only raises a
      /// diagnostic assertion and leaves the merged collections as they were.
      /// </summary>
      private void ProviderChannelCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         switch (e.Action)
         {
            case NotifyCollectionChangedAction.Add:
               _additionalDataProviders?.AddDataProviders(e.NewItems);
               _powerWizardChannels?.AddChannels(e.NewItems);
               break;
            case NotifyCollectionChangedAction.Remove:
               _additionalDataProviders?.RemoveDataProviders(e.OldItems);
               _powerWizardChannels?.RemoveChannels(e.OldItems);
               break;
            case NotifyCollectionChangedAction.Replace:
               _additionalDataProviders?.ReplaceDataProviders(e.NewItems, e.OldItems);
               _powerWizardChannels?.ReplaceChannels(e.NewItems, e.OldItems);
               break;
            case NotifyCollectionChangedAction.Reset:// should never happen
            default:
               DiagnosticsLogger.Assert(false, "Unexpected action on channel provider channel collection: " + e.Action.ToString());
               break;
         }
      }
      /// <summary>
      /// This only updates the additional data collection, because these lists hold data providers
      /// rather than channels.
      /// </summary>
      private void AdditionalDataProviderCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         switch (e.Action)
         {
            case NotifyCollectionChangedAction.Add:
               _additionalDataProviders?.AddDataProviders(e.NewItems);
               break;
            case NotifyCollectionChangedAction.Remove:
               _additionalDataProviders?.RemoveDataProviders(e.OldItems);
               break;
            case NotifyCollectionChangedAction.Replace:
               _additionalDataProviders?.ReplaceDataProviders(e.NewItems, e.OldItems);
               break;
            case NotifyCollectionChangedAction.Reset:// should never happen
            default:
               DiagnosticsLogger.Assert(false, "Unexpected action on additional data provider collection: " + e.Action.ToString());
               break;
         }
      }

      /// <summary>
      /// A sample rate change on a provider is pulled into the manager through its setter, which
      /// then pushes the value to all providers, so they follow the last provider that changed. The
      /// other listed properties are only raised again under the same name, and any property not
      /// listed is ignored.
      /// </summary>
      private void NotifyPowerWizardHardwareProvider_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         var provider = sender as IPWHardwareProvider;
         if (provider == null)
         {
            return;
         }
         var target = this as IPWHardwareManager;
         if (target == null)
         {
            return;
         }
         switch (e.PropertyName)
         {
            case nameof(IPWHardwareManager.AcquisitionSampleRateFast):
               target.AcquisitionSampleRateFast = provider.AcquisitionSampleRateFast;
               break;
            case serAcquisitionSampleRateSlow:
               target.AcquisitionSampleRateSlow = provider.AcquisitionSampleRateSlow;
               break;
            // The stacked empty case labels fall through, so each of these names reaches the
            // single NotifyPropertyChanged call.
            case nameof(IPWHardwareManager.AcquisitionState):
               // propagate only careless of change 
            case nameof(IPWHardwareManager.AvailableAcquisitionSampleRatesFast):
               // propagate only careless of change
            case nameof(IPWHardwareManager.AvailableAcquisitionSampleRatesSlow):
               // propagate only careless of change
            case "RealTimeFormulaDatabase":
               // propagate only careless of change
            case "PostProcessingFormulaDatabase":
               // propagate only careless of change
            case nameof(IPWHardwareManager.RealTimeFormulaDatabaseInitialized):
               // propagate only careless of change
               NotifyPropertyChanged(e.PropertyName);
               break;
         }
      }
      #endregion

      /// <summary>
      /// Offers the channel to each setup in order. The first setup whose Combine succeeds keeps it
      /// and is changed by it, and the search stops there.
      /// </summary>
      private bool AddedToExisting(List<ConfigSetupInfo> result, IPWChannel item)
      {
         foreach (ConfigSetupInfo setup in result)
         {
            if (setup.Combine(item))
            {
               return true;
            }
         }
         return false;
      }

      /// <summary>
      /// The first non-null provider sets the starting state, and later providers can only move it
      /// upward. From RidingHigh it can move to CollectedData or GeneratingData, and from
      /// CollectedData to GeneratingData. For example, [RidingHigh, CollectedData, RidingHigh]
      /// gives CollectedData, and [None, RidingHigh] gives RidingHigh. Any state outside these
      /// cases stays once reached.
      /// </summary>
      private PWAcquisitionState GetAcquisitionStateFromProviders()
      {
         PWAcquisitionState state = PWAcquisitionState.AcquisitionStateNone;
         var providerList = _powerWizardProviders;
         if (providerList != null)
         {
            foreach (var provider in providerList)
            {
               if (provider != null)
               {
                  var providerstate = provider.AcquisitionState;
                  switch (state)
                  {
                     case PWAcquisitionState.AcquisitionStateNone:
                        state = providerstate;
                        break;
                     case PWAcquisitionState.AcquisitionStateRidingHigh:
                        if (providerstate == PWAcquisitionState.AcquisitionStateCollectedData ||
                            providerstate == PWAcquisitionState.AcquisitionStateGeneratingData)
                        {
                           state = providerstate;
                        }
                        break;
                     case PWAcquisitionState.AcquisitionStateCollectedData:
                        if (providerstate == PWAcquisitionState.AcquisitionStateGeneratingData)
                        {
                           state = providerstate;
                        }
                        break;
                  }
               }
            }
         }

         return state;
      }

      /// <summary>
      /// Disposing is raised before anything is torn down. Each provider is then unhooked and
      /// disposed, the list is cleared and the shared collections are nulled, after which members
      /// depending on them return null or do nothing.
      /// </summary>
      protected override void DisposeInternal(bool disposing)
      {
         if (disposing)
         {
            NotifyDisposing();
            foreach (IPWHardwareProvider provider in _powerWizardProviders)
            {
               UnhookProviderEvents(provider);
               provider?.Dispose();
            }
            _powerWizardProviders.Clear();
            _powerWizardProviders = null;
            _powerWizardChannels = null;
            _additionalDataProviders = null;
         }
         base.DisposeInternal(disposing);
      }

      /// <summary>
      /// Reads both rates with the field defaults as fallbacks. Providers and channels are not
      /// restored and must register again.
      /// </summary>
      protected PowerWizardHardwareManager(SerializationInfo info, StreamingContext context)
      {
         _acquisitionSampleRateFast = SerializationHelper.GetValue<double>(info, serAcquisitionSampleRateFast, _acquisitionSampleRateFast);
         _acquisitionSampleRateSlow = SerializationHelper.GetValue<double>(info, serAcquisitionSampleRateSlow, _acquisitionSampleRateSlow);
      }

      /// <summary>
      /// Writes the rates under the same keys the deserialization constructor reads.
      /// </summary>
      void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
      {
         info.AddValue(serAcquisitionSampleRateFast, _acquisitionSampleRateFast, typeof(double));
         info.AddValue(serAcquisitionSampleRateSlow, _acquisitionSampleRateSlow, typeof(double));
      }

      /// <summary>
      /// Created on first access and cached, like the channel view, so every caller shares one
      /// read-only view of the merged additional data providers.
      /// </summary>
      ReadOnlyObservableCollection<IPWDataProvider> IPWAdditionalDataProvider.AdditionalDataProviders
      {
         get
         {
            if (_publicAdditionalDataProviders == null)
            {
               _publicAdditionalDataProviders = new ReadOnlyObservableCollection<IPWDataProvider>(_additionalDataProviders);
            }
            return _publicAdditionalDataProviders;
         }
      }
   }

}
