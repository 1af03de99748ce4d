/*
 * Represents a group node in the action tree, pairing the caption shown to the user with the
 * RootDescription key that the scenario uses to look up the group's actions in TreeActions.
 */
using GARVOLIX.ViewModels.ConfigSecurity.TreeAction;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.Role.Data
{
    public class GroupActionData : NodeDataBase
    {
        private readonly string _name;
        public readonly RootDescription GropAction;

        public GroupActionData(string name, RootDescription gropAction)
        {
            _name = name;
            GropAction = gropAction;
        }

        public override string NodeImageKey
        {
            get { return string.Empty; }
        }

        public override string NodeCaption
        {
            get { return _name; }
        }

        public override bool EqualsTo(GARVOLIX.MarshalObjects.ItemData obj)
        {
            // As in ActionData, equality needs both the caption and the group key to match, and
            // the cast throws for any other item type.
            var nodeData = (GroupActionData)obj;
            return NodeCaption == nodeData.NodeCaption &&
                   GropAction == nodeData.GropAction;
        }

        public override int GetHashCodeDict()
        {
            return NodeCaption.GetHashCode() ^ GropAction.GetHashCode() ^ GetType().GetHashCode();
        }
    }
}
