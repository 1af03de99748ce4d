using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;

namespace GARVOLIX.MarshalObjects.Tasks.Nodes.NodeTranslator
{
    /// <summary>
    /// Данные прогресса выполнения запроса "Старт трансляции"
    /// </summary>
    [Serializable]
    public class StartTranslatorProgressData : BpProgressData
    {
        /// <summary>
        /// Version mark written before the fields; a layout change needs a new mark and a new read
        /// case.
        /// </summary>
        private const string VersionMark_V0 = "V0";

        /// <summary>ID потока трансляции</summary>
        public Guid Channel;

        /// <summary>ID трансляции</summary>
        public uint StreamType;

        /// <summary>
        /// Список ид ретранслятороов
        /// </summary>
        public List<RetranslatorId> RetranslatorIds = new List<RetranslatorId>();

        /// <summary>
        /// Результат выполнения запроса "Старт трансляции" на видеосервере
        /// </summary>
        public StartRetranslatorResult StartResult;

        /// <summary>
        /// true, если при выполнении запроса произошла ошибка
        /// </summary>
        public bool IsError;

        /// <summary>
        /// Инициализирует новый экземпляр <see cref="StartTranslatorProgressData"/> класса.
        /// </summary>
        /// <param name="channel">Id потока</param>
        /// <param name="streamType">Id трансляции</param>
        /// <param name="retranlatorIds">Id ретранслятора</param>
        /// <param name="result">Результат выполнения запроса "Старт трансляции" на видеосервере</param>
        /// <param name="isError">true, если при выполнении запроса произошла ошибка</param>
        public StartTranslatorProgressData(Guid channel, uint streamType, List<RetranslatorId> retranlatorIds, StartRetranslatorResult result, bool isError)
        {
            Channel = channel;
            StreamType = streamType;
            // RetranslatorIds is never left null, so Count in SerializeInternal is always safe
            // after this constructor.
            RetranslatorIds = retranlatorIds ?? new List<RetranslatorId>();

            StartResult = result;
            IsError = isError;
        }

        /// <summary>
        /// Инициализирует новый экземпляр <see cref="StartTranslatorProgressData"/> класса.
        /// </summary>
        /// <param name="channel">Id потока</param>
        /// <param name="streamType">Id трансляции</param>
        /// <param name="retranlatorId">Id ретранслятора</param>
        public StartTranslatorProgressData(Guid channel, uint streamType, RetranslatorId retranlatorId)
            : this(channel, streamType, (retranlatorId == null ? null : new List<RetranslatorId>(){retranlatorId}), null, false)
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр <see cref="StartTranslatorProgressData"/> класса.
        /// </summary>
        public StartTranslatorProgressData()
        {
        }

        /// <summary>
        /// Сериализация.
        /// </summary>
        /// <param name="bw">BinaryWriteк.</param>
        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            base.SerializeInternal(bw);

            bw.Write(VersionMark_V0);
            bw.Write(Channel);
            bw.Write(StreamType);
            bw.Write(IsError);
            bw.WriteObject(StartResult);

            // The list is written as an Int32 count followed by each id; DeserializeInternal reads
            // it back in the same form. A null entry goes through WriteObject and its outcome
            // depends on that writer.
            bw.Write(RetranslatorIds.Count);
            foreach (var id in RetranslatorIds)
            {
                bw.WriteObject(id);
            }
        }

        /// <summary>
        /// Десериализация.
        /// </summary>
        protected StartTranslatorProgressData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Десериализация.
        /// </summary>
        /// <param name="br">BinaryReader.</param>
        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);

            var version = br.ReadString();
            switch (version)
            {
                case VersionMark_V0:
                    {
                        Channel = br.ReadGuid();
                        StreamType = br.ReadUInt32();
                        IsError = br.ReadBoolean();
                        StartResult = br.ReadObject<StartRetranslatorResult>();

                        // Entries are appended to the list made by the field initializer, so a
                        // freshly created instance ends with exactly the serialized entries.
                        var retranslatorIdsCount = br.ReadInt32();
                        for (int i = 0; i < retranslatorIdsCount; i++)
                        {
                            var retranslatorId = br.ReadObject<RetranslatorId>();
                            RetranslatorIds.Add(retranslatorId);
                        }

                        break;
                    }

                default:
                    throw new DeserializeVersionException(GetType(), typeof(StartTranslatorProgressData), version);
            }
        }

        #region Implementation of ICloneable

        /// <summary>
        /// Метод, создающий качественную копию экземпляра, от которого вызван данный метод.
        /// </summary>
        /// <param name="cloneContext"></param>
        /// <returns>Копия экземпляра, от которого вызван данный метод.</returns>
        public override BpProgressData Clone(BpCloneContext cloneContext)
        {
            // The new instance gets its own copy of the list and shares the result reference with
            // this one. StageId and ElapsedTime are copied after construction.
            var clone = new StartTranslatorProgressData(Channel, StreamType, new List<RetranslatorId>(RetranslatorIds), StartResult, IsError);
            clone.StageId = StageId;
            clone.ElapsedTime = ElapsedTime;
            return clone;
        }

        #endregion Implementation of ICloneable

        /// <summary>
        /// Устанавливает прогресс на стадии передачи сообщений на ретранслятор
        /// </summary>
        /// <param name="stageId">Id стадии запроса</param>
        /// <param name="channel">Id потока</param>
        /// <param name="streamType">Id трансляции</param>
        /// <param name="retranlatorIds">Id ретранслятора</param>
        public void SetForTranslatorProgress(string stageId, Guid channel, uint streamType, List<RetranslatorId> retranlatorIds)
        {
            StageId = stageId;
            Channel = channel;
            StreamType = streamType;
            // A null list is replaced by an empty one to keep the never-null rule.
            RetranslatorIds = retranlatorIds ?? new List<RetranslatorId>();
        }

        /// <summary>
        /// Устанавливает прогресс на стадии передачи сообщений на ретранслятор
        /// </summary>
        /// <param name="stageId">Id стадии запроса</param>
        /// <param name="elapsed">Время, затраченное на стадии запроса</param>
        /// <param name="channel">Id потока</param>
        /// <param name="streamType">Id трансляции</param>
        /// <param name="retranlatorIds">Id ретранслятора</param>
        /// <param name="result">Результат выполнения запроса "Старт трансляции" на видеосервере</param>
        /// <param name="isError">true, если при выполнении запроса произошла ошибка</param>
        public void SetForTranslatorProgress(string stageId, TimeSpan elapsed, Guid channel, uint streamType, List<RetranslatorId> retranlatorIds, StartRetranslatorResult result, bool isError)
        {
            StageId = stageId;
            ElapsedTime = elapsed;
            Channel = channel;
            StreamType = streamType;
            // Same never-null rule for the list as in the other overload.
            RetranslatorIds = retranlatorIds ?? new List<RetranslatorId>();
            StartResult = result;
            IsError = isError;
        }
    }
}
