using System;
using GARVOLIX.ViewModels.DownloadArchive;

namespace GARVOLIX.Controls.TabControl.Tabs.ChildControls
{
    /// <summary>
    /// The export (download archive) tab: control type and its view model.
    /// </summary>
    public class TabExportViewControlVm : TabControlBase<IDownloadArchivePageControlVm>
    {
        public TabExportViewControlVm(Type control, IDownloadArchivePageControlVm controlVm) : base(control, controlVm)
        {
        }
    }
}
