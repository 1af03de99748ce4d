/*
 * Stateless node data for the Network entry, which BasicScenario expands into network groups; it
 * has a fixed icon key and a resource caption and overrides no equality members.
 */
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.LocalBrowser.Data
{
    public class NetworkNodeData : NodeDataBase
    {
       
        public override string NodeImageKey
        {
            get { return FileSystemModuleBase.Icons.IconNetwork; }
        }

        public override string NodeCaption
        {
            get { return FileSystemResource.Network; }
        }
      
    }
}
