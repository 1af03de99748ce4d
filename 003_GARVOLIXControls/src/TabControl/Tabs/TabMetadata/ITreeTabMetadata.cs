/*
 * Contract that supplies a tree tab's four child controls: filter, command, archive viewer and
 * tree settings.
 */
using GARVOLIX.Controls.TabControl.Tabs.ChildControls;

namespace GARVOLIX.Controls.TabControl.Tabs.TabMetadata
{
	public interface ITreeTabMetadata
	{
		TabFilterControl FilterControl { get; }

		TabCommandControl TabCommandControl { get; }

		TabArchiveViewerControl ArchiveViewerControl { get; }

		TabTreeSettingsControl TreeSettingsControl { get; }
	}
}
