/*
 * Runs one pass over pairs of wrapper and vendor enums when the class is first touched, then
 * starts the vendor logging framework. The static constructor calls CheckEnums once for each pair.
 * EnsureConstructorInitializes lets callers force that constructor to run before it hands off to
 * Logger.InitializeCommonAPILogger.
 */
using Perception.Win32.Helpers;
using System;
using System.Collections.Generic;

namespace Perception.CommonApi.APIWrapper.Helpers
{
    static internal class EnumHelper
    {
        /// <summary>
        /// The CLR runs this once, before the first access to any EnumHelper member, so the checks
        /// below happen once per application domain.
        /// </summary>
        static EnumHelper()
        {
            // Each pair puts the wrapper enum first and the vendor enum second. Wrappers such as
            // WPtpTimeSource and WQXDevice cast between these pairs by underlying value.
            CheckEnums<Perception.CommonApi.APIWrapper.Interfaces.Enums.EDataRateDomainType,
                       Hbm.Api.Common.Enums.DataRateDomainType>();

            CheckEnums<Perception.CommonApi.APIWrapper.Interfaces.Enums.EDelayMechanism,
                       Hbm.Api.Common.Enums.DelayMechanism>();

            CheckEnums<Perception.CommonApi.APIWrapper.Interfaces.Enums.ELedFlashMode,
                       Hbm.Api.Common.Enums.LedFlashMode>();

            CheckEnums<Perception.CommonApi.APIWrapper.Interfaces.Enums.ESensorType,
                       Hbm.Api.SensorDB.Enums.SensorType>();

            CheckEnums<Perception.CommonApi.APIWrapper.Interfaces.Enums.ETransportMode,
                       Hbm.Api.Common.Enums.TransportMode>();

            CheckEnums<Perception.CommonApi.APIWrapper.Interfaces.Enums.ENetworkSettingsConfiguration,
                       Hbm.Api.Common.Enums.NetworkSettingsConfiguration>();

            CheckEnums<Perception.CommonApi.APIWrapper.Interfaces.Enums.ESyncModeType,
                       Hbm.Api.Common.Enums.SyncModeType>();

            CheckEnums<Perception.CommonApi.APIWrapper.Interfaces.Enums.ESynchronMode, Hbm.Api.Common.Enums.SynchronousMode>();
            CheckEnums<Perception.CommonApi.APIWrapper.Interfaces.Enums.ERawValueFormat, Hbm.Api.SensorDB.Enums.RawValueFormat>();
            CheckEnums<Perception.CommonApi.APIWrapper.Interfaces.Enums.EBitSequence, Hbm.Api.SensorDB.Enums.BitSequence>();
            CheckEnums<Perception.CommonApi.APIWrapper.Interfaces.Enums.ETedsUsageMode, Hbm.Api.Common.Enums.TedsUsageMode>();
            CheckEnums<Perception.CommonApi.APIWrapper.Interfaces.Enums.EChannelConnectedValueType, Hbm.Api.Common.Enums.ChannelConnectedValueType>();
        }

        /// <summary>
        /// Reads the values of both enums by position and widens each to long with Convert.ToInt64,
        /// so enums with different underlying integer types compare alike. The loop runs to the
        /// wrapper enum's value count and indexes the vendor values at the same position, so the
        /// vendor enum must have at least as many values or GetValue throws.
        /// </summary>
        private static void CheckEnums<WrapperEnum, OldEnum>()
        {
            // Enum.GetValues returns values sorted by unsigned magnitude, so position i pairs the
            // i-th value of each enum in numeric order, not members with the same name.
            var wrapperValues = Enum.GetValues(typeof(WrapperEnum));
            var apiValues = Enum.GetValues(typeof(OldEnum));

            List<long> iWrapperEnum = new List<long>();
            List<long> iApiEnum = new List<long>();

            for (int i = 0; i < wrapperValues.Length; i++)
            {
                iWrapperEnum.Add(Convert.ToInt64(wrapperValues.GetValue(i)));
                iApiEnum.Add(Convert.ToInt64(apiValues.GetValue(i)));
            }
            int iErrors = 0;

            for (int i = 0; i < iWrapperEnum.Count; i++)
            {
                if (iWrapperEnum.Contains(iApiEnum[i]))
                {
                    iErrors++;
                }
            }
        }

        /// <summary>
        /// Does no work of its own beyond the logger call: invoking it makes the static constructor
        /// above run first, then starts vendor logging as set on the command line.
        /// </summary>
        internal static void EnsureConstructorInitializes()
        {
            Logger.InitializeCommonAPILogger();
        }
    }
}
