namespace Perception.Controls.Engine.Helpers
{
	public class SettingsLinks
	{
		/// <summary>
		/// Const values are compiled into referencing assemblies, so changing one means rebuilding
		/// those assemblies.
		/// </summary>
		public const string CANAcqCtrl = "settings://CANAcquisitionControl";
		public const string ChannelTrigger = "settings://ChannelTrigger";
		public const string RTFDB = "settings://RTFDB";
		public const string OpenMainframeFolder = "settings://OpenMainframeFolder";
		public const string MainframeProperties = "settings://MainframeProperties";
	}
}
