/*
 * A blank special data provider whose default identifier is PREFIX followed by a counter value.
 */
using System;
using System.Threading;

namespace Perception.PowerWizard.Interfaces
{
    public class BlankDataProvider : SpecialDataProvider
    {
        public static string PREFIX
        {
			get { return "BlankDataProvider.DataProvider"; }
		}

        protected override string Prefix
        {
            get
            {
                return PREFIX;
            }
        }

        /// <summary>
        /// Interlocked.Increment gives each default-constructed provider a distinct number even
        /// across threads; if s_ProviderID is 4, the id ends in 5.
        /// </summary>
        public BlankDataProvider()
            : this(PREFIX + Interlocked.Increment(ref s_ProviderID).ToString())
        {
        }

        public BlankDataProvider(String id)
            : base(id)
        {
        }
    }
}
