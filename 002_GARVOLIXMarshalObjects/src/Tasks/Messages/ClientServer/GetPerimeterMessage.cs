/*
 * Message that carries a single MarshalPerimeter object through the custom binary serialization,
 * under a fixed type id. Serialization appends the perimeter after the base message fields, and
 * deserialization reads it back from the same position, so both sides must keep this order.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Nodes.ClientServer;
using GARVOLIX.Utils;

namespace GARVOLIX.MarshalObjects.Tasks.Messages.ClientServer
{
    /// <summary>
    /// Сообщение с клиента к экспорту о запросе
    /// </summary>
    [Serializable]
    public class GetPerimeterMessage : MessageBase
    {
        /// <summary>
        /// Type id passed to the base constructor for every instance.
        /// </summary>
        public const string ID = "GetPerimeterMessage";

        #region Variables
        public MarshalPerimeter Perimeter;
        #endregion Variables

        #region Constructors

        public GetPerimeterMessage()
            : base(ID)
        { }
        #endregion Constructors

        #region Serialization

        public override void SerializeInternal(CustomBinaryWriter bw)
        {
            base.SerializeInternal(bw);

            // The whole perimeter is written as one object, and ReadObject restores it on the
            // reading side.
            bw.WriteObject(Perimeter);
        }

        protected GetPerimeterMessage(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        public override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);

            Perimeter = br.ReadObject<MarshalPerimeter>();
        }
        #endregion Serialization
    }
}
