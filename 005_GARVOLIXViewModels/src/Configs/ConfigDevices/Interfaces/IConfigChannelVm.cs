/*
 * Declares a read-only channel row: name, edited flag and underlying clChannel.
 */
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.Interfaces
{
	public interface IConfigChannelVm
	{
		string Name { get; }
		bool IsEdited { get; }

		clChannel GetChannel { get; }
	}
}
