/*
 * Carries a server id, a date and a list of sync commands between servers, with a custom binary
 * format. SerializeInternal and DeserializeInternal must handle the base state first and then the
 * same fields in the same order, or the reader falls out of step with the stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Sync;

namespace GARVOLIX.TaskServer.Core.Tasks.Messages.Servers.Sync
{
    /// <summary>
    /// 获取Server上的同步记录
    /// </summary>
    [Serializable()]
    public class GetSyncRecordServerRemoteMessage : ServerNodeMessageBase
    {
        /// <summary>
        /// ID
        /// </summary>
        public const String ID = "GetSyncRecordServerRemoteMessage";
        /// <summary>
        /// 服务器ID
        /// </summary>
        public String ServerId;
        public DateTime LastCreateDate; 
        /// <summary>
        /// 同步记录列表
        /// </summary>
        public List<MarshalSyncCommand> SyncRecordList;

        /// <summary>
        /// 构造函数
        /// </summary>
        public GetSyncRecordServerRemoteMessage()
            : base(ID)
        {
        }


        #region BinarySerialization

        /// <summary>
        /// [Binary] 将对象状态写入BinaryWriter
        /// </summary>
        public override void SerializeInternal(CustomBinaryWriter bw)
        {
            // Base fields go first so the reader can consume them before this class's fields.
            base.SerializeInternal(bw);
            bw.Write(ServerId);
            bw.Write(LastCreateDate);
            // A null list is written as count 0, so the receiver always gets an empty list instead
            // of null.
            if (SyncRecordList == null)
            {
                bw.Write(0);
            }
            else
            {
                // The count prefix tells DeserializeInternal how many objects to read back.
                bw.Write(SyncRecordList.Count);
                foreach (MarshalSyncCommand item in SyncRecordList)
                {
                    bw.WriteObject(item);
                }
            }
        }

        /// <summary>
        /// [Binary] 反序列化构造函数
        /// </summary>
        protected GetSyncRecordServerRemoteMessage(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// [Binary] 从ByteArray里面读取对象状态
        /// </summary>
        public override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);
            ServerId = br.ReadString();
            LastCreateDate = br.ReadDateTime();
            // Reads the count written by SerializeInternal, for example 3 followed by three
            // serialized commands.
            int count = br.ReadInt32();
            // A new list is always created, so SyncRecordList is never null after deserialization.
            SyncRecordList = new List<MarshalSyncCommand>();
            for (int i = 0; i < count; i++)
            {
                SyncRecordList.Add(br.ReadObject<MarshalSyncCommand>());
            }
        }

        #endregion
    }
}
