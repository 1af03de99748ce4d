/*
 * Declares one stream entry: its type and name, a checked flag, and whether it can be selected.
 */
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.ViewModels.Surveillance
{
	public interface IStreamVm
	{
		MarshalStreamTypes StreamType { get; }
		string StreamName { get; }
		bool IsChecked { get; set; }
		bool CanSelect { get; }
	}
}
