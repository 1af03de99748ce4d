/*
 * Represents one role as a leaf tree node that holds the role's display name and Guid. The caption
 * returns the name. Equality and hashing are both built from the caption and the Guid, so two
 * instances describing the same role compare equal and produce the same hash code.
 */
namespace GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.User.Data
{
    using System;
    using GARVOLIX.MarshalObjects;
    using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
    using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;

    public class RoleNodeData : NodeDataBase, IRoleNode, INodeSelectCtrl, INodeLeaf
    {
        private readonly string _name;

        public readonly Guid Guid;

        public RoleNodeData(string name, Guid guid)
        {
            _name = name;
            Guid = guid;
        }

        #region Overrides of NodeDataBase


        public override string NodeImageKey
        {
            get { return string.Empty; }
        }

        public override string NodeCaption
        {
            get { return _name; }
        }

        /// <summary>
        /// Equalses to.
        /// </summary>
        /// <param name="obj">Объект, с которым сравнивается.</param>
        /// <returns></returns>
        public override bool EqualsTo(ItemData obj)
        {
            // The argument must be a RoleNodeData: this direct cast throws InvalidCastException
            // for any other ItemData type, and a null argument fails on the member access below.
            var nodeData = ((RoleNodeData)obj);

            return NodeCaption == nodeData.NodeCaption &&
                   Guid == nodeData.Guid;
        }

        /// <summary>
        /// Gets the hashcode dict.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCodeDict()
        {
            // Uses the same caption and Guid as EqualsTo, so equal nodes always get equal codes;
            // XOR-ing in the runtime type's hash mixes the type into the code. A null name throws
            // here.
            return NodeCaption.GetHashCode() ^
                   Guid.GetHashCode() ^
                   GetType().GetHashCode();
        }

        #endregion

        public Guid GuidRole
        {
            get { return Guid; }
        }
    }
}
