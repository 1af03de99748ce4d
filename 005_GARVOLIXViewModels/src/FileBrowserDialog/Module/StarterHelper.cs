/*
 * Startup helper for the file-browser module. When StarterHelperBase.Start runs, it registers the
 * module's tree icons in the shared TreeImageHolder instance, while the command-metadata step
 * keeps the base class's empty implementation.
 */
using GARVOLIX.ViewModels.Holders;
using GARVOLIX.ViewModels.TreeViewControl.Starter;

// ReSharper disable CheckNamespace

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module
{
	public class StarterHelper : StarterHelperBase
	{
		protected override void FillTreeIconHolder()
		{
			// Each icon is registered under a string key prefixed FileSystemModule. A node that
			// asks for an icon must use exactly the same key.
			TreeImageHolder.Instance.SetIcon("FileSystemModule.IconFolder", FileSystemResource.IconFolder);
			TreeImageHolder.Instance.SetIcon("FileSystemModule.IconDrive3_5", FileSystemResource.IconDrive3_5);
			TreeImageHolder.Instance.SetIcon("FileSystemModule.IconDriveCDROM", FileSystemResource.IconDriveCDROM);
			TreeImageHolder.Instance.SetIcon("FileSystemModule.IconDriveFixed", FileSystemResource.IconDriveFixed);
			TreeImageHolder.Instance.SetIcon("FileSystemModule.IconDriveNetwork", FileSystemResource.IconDriveNetwork);
			TreeImageHolder.Instance.SetIcon("FileSystemModule.IconDriveNoAccess", FileSystemResource.IconDriveNoAccess);
			TreeImageHolder.Instance.SetIcon("FileSystemModule.IconFile", FileSystemResource.IconFile);
			TreeImageHolder.Instance.SetIcon("FileSystemModule.IconDesktop", FileSystemResource.IconDesktop);
			TreeImageHolder.Instance.SetIcon("FileSystemModule.IconNetworkComputer", FileSystemResource.IconNetworkComputer);
			TreeImageHolder.Instance.SetIcon("FileSystemModule.IconNetworkComputerShare", FileSystemResource.IconNetworkComputerShare);
			TreeImageHolder.Instance.SetIcon("FileSystemModule.IconComputer", FileSystemResource.IconComputer);
			TreeImageHolder.Instance.SetIcon("FileSystemModule.IconNetwork", FileSystemResource.IconNetwork);
			TreeImageHolder.Instance.SetIcon("FileSystemModule.IconNetworkGroup", FileSystemResource.IconNetworkGroup);
		}
	}
}
