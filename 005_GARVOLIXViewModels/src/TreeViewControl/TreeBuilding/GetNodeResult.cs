/*
 * Result of rebuilding one node. Succeeded comes from the public constructor and carries the
 * rebuilt node. Remove and NotSupported can only be made through the factory methods, which use
 * the private constructor and leave Node null.
 */
namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding
{
    public class GetNodeResult
    {
        public enum Result { Succeeded, Remove, NotSupported }

        public readonly GetNodeResult.Result Type;
        public readonly NodeViewData Node;

        private GetNodeResult(Result type)
        {
            Type = type;
        }

        public GetNodeResult(NodeViewData node)
        {
            this.Node = node;
            Type = Result.Succeeded;
        }

        public static GetNodeResult CreateRemove()
        {
            return new GetNodeResult(Result.Remove);
        }

        public static GetNodeResult CreateNotSupported()
        {
            return new GetNodeResult(Result.NotSupported);
        }
    }
}
