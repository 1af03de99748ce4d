/*
 * Disposable contract for a panel that shows stream details: timestamp, channel, frame size with
 * bitrate, codec, device and channel names, and frame rate. It also takes cell video settings,
 * returns settings as text and reports its information panel width.
 */
using System;
using System.Windows.Controls;
using GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces;

namespace GARVOLIX.Controls.Surveillance.Panels
{
	public interface IStreamInfoView : IDisposable
	{
		void Set(DateTime dateTime);
		void Set(GARVOLIX.Client.Device.clChannel channel);
		void Set(uint frameWidth, uint frameHeight, uint bitrate);
		void SetCodec(string codec);
		void SetDeviceName(string name);
		void SetChannelName(string name);
		void SetSettings(IConfigCellVideoVm configCellVideoVm);
		string GetSettings();
		int GetWidthInformationPanel();

		void SetFps(int fps);
	}
}
