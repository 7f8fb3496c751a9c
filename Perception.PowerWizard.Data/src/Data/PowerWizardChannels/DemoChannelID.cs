using System;
using System.Runtime.Serialization;

using Perception.Core.Serialization;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.PowerWizardChannels
{
    /// <summary>
    /// Demo channel ID implementation
    /// </summary>
#pragma warning disable S3925 // "ISerializable" should be implemented correctly
    [Serializable]
    internal class DemoChannelID : IPWChannelID, ISerializable, IComparable, IEquatable<IPWChannelID>, IEquatable<DemoChannelID>
#pragma warning restore S3925 // "ISerializable" should be implemented correctly
    {
        #region constants
        /// <summary>
        /// Key under which the identifier is written and read during serialization; both sides must
        /// use the same name.
        /// </summary>
        private const string serID = "ID";
        #endregion

        /// <summary>
        /// Constructs a channel ID based on specified demoPowerWizardChannel
        /// </summary>
        /// <param name="demoPowerWizardChannel">The channel</param>
        public DemoChannelID(IPWChannel demoPowerWizardChannel)
        {
            // The identity is the channel name at construction time; renaming the channel later
            // does not change an existing ID.
            Identifier = demoPowerWizardChannel.Name;
        }

        /// <summary>
        /// Constuct from de-serialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public DemoChannelID(SerializationInfo info, StreamingContext context)
        {
            // A missing entry falls back to null, which later makes comparison and hashing throw.
            Identifier = info.GetValue<string>(serID, null);
        }

        private string Identifier { get; set; }

        #region IPWChannelID Members
        string IPWChannelID.Identifier
        {
            get { return Identifier; }
        }
        #endregion

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serID, Identifier);
        }

        /// <summary>
        /// Ordering is reversed, since other is compared to this, so sorting yields descending
        /// names; null sorts first.
        /// </summary>
        private int CompareTo(DemoChannelID other)
        {
            if (other == null)
                return -1;
            // Comparison is culture-sensitive string comparison, so equality depends on the
            // current culture rules.
            return other.Identifier.CompareTo(Identifier);
        }

        int IComparable.CompareTo(object obj)
        {
            return CompareTo(obj as DemoChannelID);
        }

        bool IEquatable<IPWChannelID>.Equals(IPWChannelID other)
        {
            // A different IPWChannelID implementation becomes null here and is never equal.
            return CompareTo(other as DemoChannelID) == 0;
        }

        /// <summary>
        /// Compares object
        /// </summary>
        /// <param name="obj">Other instance</param>
        /// <returns>Returns true when obj is reference to same channel as this</returns>
        public override bool Equals(object obj)
        {
            return CompareTo(obj as DemoChannelID) == 0;
        }

        bool IEquatable<DemoChannelID>.Equals(DemoChannelID other)
        {
            return CompareTo(other) == 0;
        }

        /// <summary>
        /// See <see cref="object.GetHashCode()"/>
        /// </summary>
        /// <returns>See <see cref="object.GetHashCode()"/></returns>
        public override int GetHashCode()
        {
            // Equal IDs share a name, so hashing the name keeps the hash consistent with Equals.
            return Identifier.GetHashCode();
        }
    }
}
