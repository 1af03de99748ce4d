using System;
using GARVOLIX.Controls.TabControl.Tabs.ChildControls;
using GARVOLIX.ViewModels.DownloadArchive;

namespace GARVOLIX.Controls.TabControl.Tabs.TabMetadata
{
    /// <summary>
    /// The export (download archive) tab: one control over the page's view model.
    /// </summary>
    public class ExportTabMetadata : BaseTabMetadata<IDownloadArchivePageControlVm>
    {
        public ExportTabMetadata(Guid id, string header, TabExportViewControlVm exportViewControlVm)
            : base(id, header, exportViewControlVm)
        {
        }
    }
}
