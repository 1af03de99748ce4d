/*
 * Carries a MarshalPerimeter in a ServerNodeMessageBase message, with custom binary serialization
 * that writes the base fields first and then the perimeter.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Nodes.ClientServer;
using GARVOLIX.TaskServer.Core.Tasks.Messages;

namespace GARVOLIX.TaskServer.Messages.GetPerimeter
{
    [Serializable]
    public class GetPerimeterNodeMessage : ServerNodeMessageBase
    {
        


        public const string ID = "GetPerimeterMessage_ServerNodeMessageBase";

        public MarshalPerimeter Perimeter;

        /// <summary>
        /// Every instance built this way carries the ID constant as its identifier.
        /// </summary>
        public GetPerimeterNodeMessage() : base(ID)
        {

        }

        public override void SerializeInternal(CustomBinaryWriter bw)
        {
            base.SerializeInternal(bw);

            // Must stay after the base call, because DeserializeInternal reads the perimeter after
            // the base fields in the same order.
            bw.WriteObject(Perimeter);
        }

        /// <summary>
        /// Standard serialization constructor; only the base restores state here, and Perimeter is
        /// not set.
        /// </summary>
        protected GetPerimeterNodeMessage(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);

            Perimeter = br.ReadObject<MarshalPerimeter>();
        }


    }
}
