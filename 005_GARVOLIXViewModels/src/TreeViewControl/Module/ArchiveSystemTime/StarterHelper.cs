/*
 * Registers the three ArchiveSystemTime icons in the shared TreeImageHolder. Each module icon key
 * is mapped to its icon in the ArchiveSystemTimeResource, so tree nodes can resolve their
 * NodeImageKey.
 */
using GARVOLIX.TaskClient;
using GARVOLIX.ViewModels.Holders;
using GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;


namespace GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime
{
	public class StarterHelper : ViewModels.TreeViewControl.Starter.StarterHelperBase
	{
		protected override void FillTreeIconHolder()
		{
			TreeImageHolder.Instance.SetIcon(ArchiveSystemTimeModule.Icons.IconChannel,
				ArchiveSystemTimeResource.IconChannel);
			TreeImageHolder.Instance.SetIcon(ArchiveSystemTimeModule.Icons.IconTime,
				ArchiveSystemTimeResource.IconTime);
			TreeImageHolder.Instance.SetIcon(ArchiveSystemTimeModule.Icons.IconRecordType,
				ArchiveSystemTimeResource.IconRecordType);
		}
	}
}
