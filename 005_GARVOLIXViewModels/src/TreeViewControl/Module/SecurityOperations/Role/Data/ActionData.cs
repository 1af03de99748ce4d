/*
 * Describes one security operation as a leaf in the role's action tree, with a display name, the
 * operation it grants and an optional hint. Two instances count as equal when both caption and
 * operation match. The dictionary hash mixes those same two values with the runtime type, so equal
 * nodes hash alike.
 */
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.Role.Data
{
    public class ActionData : NodeDataBase, IActionData, INodeSelectCtrl, INodeLeaf
    {
        private readonly string _name;
        private readonly MarshalSecurityOperation _operation;
        private readonly string _hint;

        public ActionData(string name, MarshalSecurityOperation operation, string hint = null)
        {
            _name = name;
            _operation = operation;
            _hint = hint;
        }

        public override string NodeImageKey
        {
            get { return string.Empty; }
        }

        public override string NodeCaption
        {
            get { return _name; }
        }

        public override string NodeHint
        {
            get
            {
                return _hint;
            }
        }

        public override bool EqualsTo(ItemData obj)
        {
            // Expects obj to be an ActionData; the direct cast throws InvalidCastException for any
            // other item type.
            var nodeData = (ActionData)obj;
            return NodeCaption == nodeData.NodeCaption &&
                   Operation == nodeData.Operation;
        }

        public override int GetHashCodeDict()
        {
            return NodeCaption.GetHashCode() ^ Operation.GetHashCode() ^ GetType().GetHashCode();
        }

        public MarshalSecurityOperation Operation
        {
            get { return _operation; }
        }
    }
}
