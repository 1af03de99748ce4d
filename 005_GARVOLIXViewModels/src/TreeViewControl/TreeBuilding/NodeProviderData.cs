/*
 * Pairs the provider that built a node with the tree creation parameters, which scenarios read for
 * keys such as the selected user guid. Both fields are public and can be reassigned.
 */
namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding
{
    public class NodeProviderData
    {
        public INodeProvider Provider;
        public TreeCreateParameters TreeCreateParameters;
        public NodeProviderData(INodeProvider provider, TreeCreateParameters treeCreateParameters)
        {
            Provider = provider;
            this.TreeCreateParameters = treeCreateParameters;
        }
    }
}
