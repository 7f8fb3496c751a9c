/*
 * Keeps the channels known to the power wizard and answers lookups, type-filtered queries and
 * grouping queries over them. Each query loops over ReadOnlyList, a fresh copy of the collection,
 * and skips null entries. Bulk add, remove and replace methods feed items one at a time to
 * AddChannel and RemoveChannel. Each bulk method brackets its work with a SuspendNotifications and
 * ResumeNotifications pair, and these pairs nest when ReplaceChannels calls RemoveChannels and
 * AddChannels.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Perception.Core;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Data;

namespace Perception.PowerWizard.Data.PowerWizardChannels
{
    /// <summary>
    /// This collection contains all the channels known by the PowerWizard.
    /// </summary>
    internal class PowerWizardChannelCollection : RangeObservableCollection<IPWChannel>
    {
        /// <summary>
        /// Returns the first channel, in collection order, whose Identification satisfies
        /// identifier.Equals. Returns null for a null identifier or when no channel matches.
        /// </summary>
        internal IPWChannel GetChannelFromID(IPWChannelID identifier)
        {
            if (identifier == null)
                return null;
            foreach(IPWChannel channel in ReadOnlyList)
            {
                if (channel != null && identifier.Equals(channel.Identification))
                    return channel;
            }
            return null;
        }
        /// <summary>
        /// A channel is admitted when any set flag matches its kind. Each admitted channel is
        /// compared only with the first member of each existing group. It joins every group that
        /// matches and starts a new group only when none does. For example, with A combining with B
        /// and B with C but not A with C, the result is [A,B] and [C], because C is tested against
        /// A alone.
        /// </summary>
        internal List<List<IPWChannel>> GetChannelsThatAreLogicalCombinations(bool electrical, bool mechanicalDigital, bool mechanicalAnalog)
        {
            List<List<IPWChannel>> list = new List<List<IPWChannel>>();
            foreach(IPWChannel channel in ReadOnlyList)
            {
                if (channel == null)
                    continue;

                bool allowElecticalChannel = false;
                bool allowMechanicalDigitalChannel = false;
                bool allowMechanicalAnalogChannel = false;
                if (electrical && IsElectrical(channel))
                {
                    allowElecticalChannel = true;
                }
                if (mechanicalDigital && IsMechanicalDigital(channel))
                {
                    allowMechanicalDigitalChannel = true;
                }
                if (mechanicalAnalog && IsMechanicalAnalog(channel))
                {
                    allowMechanicalAnalogChannel = true;
                }

                if (allowElecticalChannel || allowMechanicalAnalogChannel || allowMechanicalDigitalChannel)
                {
                    bool added = false;
                    foreach (List<IPWChannel> newList in list)
                    {
                        // Index 0 always exists, because each group is created holding one
                        // channel.
                        if (newList[0].IsLogicalCombinationWith(channel))
                        {
                            newList.Add(channel);
                            added = true;
                        }
                    }
                    if (!added)
                    {
                        List<IPWChannel> newList = new List<IPWChannel>();
                        newList.Add(channel);
                        list.Add(newList);
                    }
                }
            }
            return list;
        }
        private static bool IsMechanicalDigital(IPWChannel channel)
        {
            return channel is IPWDigitalSpeedChannel || channel is IPWDigitalTorqueChannel;
        }
        private static bool IsMechanicalAnalog(IPWChannel channel)
        {
            return channel is IPWAnalogSpeedChannel || channel is IPWAnalogTorqueChannel;
        }
        private static bool IsElectrical(IPWChannel channel)
        {
            return channel is IPWCurrentChannel || channel is IPWVoltageChannel;
        }
        internal List<IPWChannel> GetAllUnusedChannels()
        {
            // The Current argument has no effect here, since checkType is false and no type filter
            // is applied.
            return GetAllUnusedChannels(false, PWChannelType.Current);
        }
        internal List<IPWChannel> GetAllUnusedChannels(PWChannelType channelType)
        {
            return GetAllUnusedChannels(true, channelType);
        }
        /// <summary>
        /// Returns channels whose InUse is false, in collection order, optionally narrowed by
        /// ChannelSupportsType.
        /// </summary>
        private List<IPWChannel> GetAllUnusedChannels(bool checkType, PWChannelType channelType)
        {
            List<IPWChannel> unusedChannels = new List<IPWChannel>();
            foreach (IPWChannel channel in ReadOnlyList)
            {
                if (channel == null)
                    continue;
                if (channel.InUse)
                    continue;
                if (checkType && !ChannelSupportsType(channel, channelType))
                    continue;
                unusedChannels.Add(channel);
            }
            return unusedChannels;
        }
        /// <summary>
        /// Speed and Torque accept only the digital interfaces, and Analog accepts only analog
        /// speed channels. Any other enum value yields false, so a filtered query with it returns
        /// an empty list.
        /// </summary>
        private bool ChannelSupportsType(IPWChannel channel, PWChannelType type)
        {
            switch(type)
            {
                case PWChannelType.Voltage:
                    return channel is IPWVoltageChannel;
                case PWChannelType.Current:
                    return channel is IPWCurrentChannel;
                case PWChannelType.Speed:
                    return channel is IPWDigitalSpeedChannel;
                case PWChannelType.Torque:
                    return channel is IPWDigitalTorqueChannel;
                case PWChannelType.Analog:
                    return channel is IPWAnalogSpeedChannel;
                case PWChannelType.AnalogTorque:
                    return channel is IPWAnalogTorqueChannel;
                default:
                    break;
            }
            return false;
        }
        /// <summary>
        /// Removal runs before addition, so a channel listed in both ends up present once, re-added
        /// at the end of the collection.
        /// </summary>
        internal void ReplaceChannels(IList itemsToAdd, IList itemsToRemove)
        {
            SuspendNotifications();
            RemoveChannels(itemsToRemove);
            AddChannels(itemsToAdd);
            ResumeNotifications();
        }
        internal void AddChannels(IList newItems)
        {
            if (newItems == null)
                return;
            SuspendNotifications();
            foreach (var item in newItems)
            {
                // Items that are not IPWChannel become null through the as cast and are ignored by
                // AddChannel.
                AddChannel(item as IPWChannel);
            }
            ResumeNotifications();
        }
        internal void RemoveChannels(IList channels)
        {
            if (channels == null)
                return;
            SuspendNotifications();
            foreach (var item in channels)
            {
                RemoveChannel(item as IPWChannel);
            }
            ResumeNotifications();
        }
        internal void AddAllChannelsFromProvider(IPWHardwareProvider provider)
        {
            // A null provider gives a null list, which AddChannels treats as nothing to add.
            AddChannels(provider?.Channels);
        }
        internal void RemoveAllChannelsFromProvider(IPWHardwareProvider provider)
        {
            // A null provider gives a null list, which RemoveChannels treats as nothing to remove.
            RemoveChannels(provider?.Channels);
        }
        private bool RemoveChannel(IPWChannel channel)
        {
            if (channel == null) return false;
            // The Contains check means Remove is called only for present items, and the result
            // reports whether anything was removed.
            if (Contains(channel))
            {
                Remove(channel);
                return true;
            }
            return false;
        }
        private void AddChannel(IPWChannel channel)
        {
            if (channel == null) return;
            // The Contains check keeps duplicates out, so adding the same channel twice leaves a
            // single entry.
            if (!Contains(channel))
            {
                Add(channel);
            }
        }
        private IReadOnlyList<IPWChannel> ReadOnlyList
        {
            get
            {
                // A new list is built on every access. Loops over it are therefore not disturbed
                // if the collection changes meanwhile, at the cost of one copy per query.
                return new List<IPWChannel>(this);
            }
        }
    }
}
