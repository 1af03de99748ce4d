/*
 * Describes where a task runs, as client, main server or a named satellite, and turns that into
 * display text.
 */
namespace GARVOLIX.MarshalObjects.Tasks
{
    #region Using directives

    using System;

    using GARVOLIX.MarshalObjects.Tasks.Resources;

    #endregion


    public class BpRunningNode
    {
        #region Constructors: Public

        /// <summary>
        /// With this constructor NodeName stays null.
        /// </summary>
        public BpRunningNode(Type nodeType)
        {
            NodeType = nodeType;
        }

        public BpRunningNode(Type nodeType, String nodeName)
            : this(nodeType)
        {
            NodeName = nodeName;
        }

        #endregion

        #region Properties: Public

        public readonly Type NodeType;
        public readonly string NodeName;

        /// <summary>
        /// Inside this class the name Type refers to this enum, not System.Type, so NodeType and
        /// both constructors use the enum.
        /// </summary>
        public enum Type : Byte
        {
            Client,
            MainServer,
            Satellite
        }

        #endregion

        #region Methods: Public

        public static String ToString(BpRunningNode nodedata)
        {
            if (nodedata == null)
            {
                return TaskResources.NA;
            }
            if (nodedata.NodeType == Type.Client)
            {
                return TaskResources.Client;
            }
            if (nodedata.NodeType == Type.MainServer)
            {
                return TaskResources.MainServer;
            }
            if (nodedata.NodeType == Type.Satellite)
            {
                return String.Format(TaskResources.Satellite, nodedata.NodeName);
            }

            // Reached only for values outside the three named members; for example, a value cast
            // from byte 7 yields "7".
            return nodedata.NodeType.ToString();
        }

        #endregion
    }
}
