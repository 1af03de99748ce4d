/*
 * Local file-system module whose GetNodeProvider ignores the tab GUID and returns a new
 * BasicScenario each time.
 */
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using System;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.LocalBrowser
{
    public class FileSystemModule : FileSystemModuleBase
    {
        public override INodeProvider GetNodeProvider(Guid tabGuid)
        {
            return new BasicScenario();
        }
        public override string ID
        {
            get { return "LocalFileSystemModule"; }
        }
    }
}
