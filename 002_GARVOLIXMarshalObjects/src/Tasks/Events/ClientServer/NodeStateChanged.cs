/*
 * Event reporting that a node, identified by its server id, is active or inactive. Serialization
 * writes the server id and the flag before the EventDataBase data, and deserialization reads them
 * in the same order before handing the rest to the base.
 */
namespace GARVOLIX.MarshalObjects.Tasks.Events.ClientServer
{
    #region Using directives

    using System;
    using System.Runtime.Serialization;

    using GARVOLIX.Exceptions;
    using GARVOLIX.MarshalObjects.CustomSerialization;

    #endregion
    
    /// <summary>
    ///     Собтие о измнении состояния node
    /// </summary>
    [Serializable]
    public class NodeStateChanged : EventDataBase
    {
        #region Constants: Public

        /// <summary>
        /// Event type id passed to the base constructor.
        /// </summary>
        public const string ID = "NodeStateChanged";

        #endregion

        #region Properties: Public

        /// <summary>
        ///     ServerId node.
        /// </summary>
        public string ServerId;

        /// <summary>
        ///     Признак активности
        /// </summary>
        public bool IsActive;

        #endregion

        #region Constructors: Public

        public NodeStateChanged(string serverId, bool isActive)
            : base(ID)
        {
            ServerId = serverId;
            IsActive = isActive;
        }

        #endregion

        #region Methods: Private

        #region Methods: Serialization

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            bw.Write(ServerId);
            bw.Write(IsActive);
            base.SerializeInternal(bw);
        }

        #endregion

        #region Methods: Deserialization

        /// <summary>
        /// Adds nothing beyond the base deserialization constructor.
        /// </summary>
        protected NodeStateChanged(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            ServerId = br.ReadString();
            IsActive = br.ReadBoolean();

            // The base reads last to match the write order in SerializeInternal; swapping these
            // would misread the stream.
            base.DeserializeInternal(br);
        }

        #endregion

        #endregion
    }
}
