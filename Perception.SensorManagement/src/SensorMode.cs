/*
 * Represents one selectable value of a sensor setting together with a display name. Apply writes
 * the stored value into the owning Sensor, and Selected reads the owner's current value back to
 * tell whether this mode is active. Without an owner, Apply does nothing and Selected is false.
 */
using System;
using Perception.Win32;
using PerceptionCommon;

namespace Perception.SensorManagement
{
    public class SensorMode
    {
        internal Sensor m_Owner = null;

        private SensorSettingType m_SettingType;
        private object m_SettingValue = null;
        private string m_FriendlyName = null;

        internal SensorMode(Sensor Owner, SensorSettingType SettingType, object SettingValue,
                            string FriendlyName)
        {
            this.m_Owner = Owner;

            this.m_SettingType = SettingType;
            this.m_SettingValue = SettingValue;
            this.m_FriendlyName = FriendlyName;

        }

        internal virtual void Apply()
        {
            if (this.m_Owner == null) return;
            this.m_Owner.SetSetting(this.m_SettingType, this.m_SettingValue);
        }

        /// <summary>
        /// Returns the friendly name as given, which may be null.
        /// </summary>
        public override string ToString()
        {
            return this.m_FriendlyName;
        }

        public bool Selected
        {
            get
            {
                if (this.m_Owner == null)
                    return false;
                object oTemp;
                this.m_Owner.GetSetting(this.m_SettingType, out oTemp);
                // A null stored value counts as selected only when the current setting is also
                // null.
                if (this.m_SettingValue == null)
                    return (oTemp == null);

                // The typed branches unbox the stored value to the current value's type. A
                // mismatch, e.g. a stored int 5 against a current double 5.0, throws
                // InvalidCastException, which is reported through PERC_ASSERT_FAILURE_EXCEPTION
                // and gives false.
                if (oTemp is double)
                {
                    try
                    {
                        return Object.Equals(oTemp, (double)m_SettingValue);
                    }
                    catch (Exception exc)
                    {
                        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
                        return false;
                    }
                }
                else if (oTemp is int)
                {
                    try
                    {
                        return Object.Equals(oTemp, (int)m_SettingValue);
                    }
                    catch (Exception exc)
                    {
                        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
                        return false;
                    }
                }
                else if (oTemp is string)
                {
                    try
                    {
                        return Object.Equals(oTemp, (string)this.m_SettingValue);
                    }
                    catch (Exception exc)
                    {
                        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
                        return false;
                    }
                }
                else
                {
                    // Other types compare with Object.Equals, which for boxed values needs both
                    // the same type and the same value.
                    return Object.Equals(oTemp, this.m_SettingValue);
                }

            }
        }

        /// <summary>
        /// The raw value that Apply writes, exposed read-only.
        /// </summary>
        public object SettingValue
        {
            get
            {
                return this.m_SettingValue;
            }
        }
    }
}
