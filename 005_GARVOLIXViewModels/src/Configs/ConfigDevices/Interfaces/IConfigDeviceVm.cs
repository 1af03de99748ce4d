/*
 * Declares the editable device view model. It holds the name, address, ports and credentials,
 * read-only type, serial, model and alarm port counts, and MaskIP and MaskPort strings. It also
 * has a web link, an edited flag, the underlying clDevice, and navigate and set-name commands.
 */
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.Interfaces
{
    public interface IConfigDeviceVm
    {
        string Name { get; set; }

        string IP { get; set; }
		string MaskIP { get; }

        int Port { get; set; }
        int HttpPort { get; set; }
        int RtspPort { get; set; }
		string MaskPort { get; }

        string Login { get; set; }

        string Password { get; set; }

		string Type { get; }

		string Serial { get; }

		string Model { get; }

        int AlarmInPortNum { get; }

        int AlarmOutPortNum { get; }

		string WebNavigateUri { get; }
		string WebTextLink { get; }

		bool IsEdited { get; }
		clDevice GetDevice { get; }

		DelegateCommand NavigateCommand { get; }
		DelegateCommand SetIpNameCommand { get; }
    }
}
