/*
 * Builds channel display names and passes them through Transliterator.Convert when the vendor id
 * equals the Sunell vendor's id.
 */
namespace GARVOLIX.ViewModels.Helpers
{
	using GARVOLIX.Client.Device;
	using GARVOLIX.MarshalObjects.Marshal;
	using GARVOLIX.Utils.Helpers;

	public static class DeviceChannelNameHelper
    {
		private static bool IsNeedTransliteration(int vendorId)
		{
			return vendorId == MarshalVendor.Sunell.Id;
		}

		/// <summary>
		/// Formats the device name, then the channel name, into format; the default joins them with
		/// an underscore.
		/// </summary>
		public static string GetChannelName(clChannel channel, string format = "{0}_{1}")
        {
            string channelName = string.Format(format, channel.CoupledDevice.Name, channel.Name);
		    if (IsNeedTransliteration(channel.CoupledDevice.Vendor.Id))
		    {
				channelName = Transliterator.Convert(channelName);
		    }
			return channelName;
        }

		public static string GetChannelName(string name, int vendorId)
		{
			if (IsNeedTransliteration(vendorId))
			{
				name = Transliterator.Convert(name);
			}
			return name;
		}
    }
}
