using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;

namespace GARVOLIX.MarshalObjects.Tasks.Nodes.NodeTranslator
{
    /// <summary>
    /// Результаты выполнения задачи запуска трансляции на видеосервере
    /// </summary>
    [Serializable]
    public class StartTranslatorTaskResult : BpResultData<StartTranslatorProgressData>
    {
        /// <summary>
        /// Unused here; this class adds no fields and so writes no version of its own.
        /// </summary>
        private const string VersionMark_V0 = "V0";

        /// <summary>
        /// Инициализирует новый экземпляр <see cref="StartTranslatorTaskResult"/> класса.
        /// </summary>
        /// <param name="channel">Id потока</param>
        /// <param name="streamType">Id трансляции</param>
        /// <param name="retranlatorIds">Id ретранслятора</param>
        /// <param name="result">Результат выполнения запроса "Старт трансляции" на видеосервере</param>
        /// <param name="isError">true, если при выполнении запроса произошла ошибка</param>
        public StartTranslatorTaskResult(Guid channel, uint streamType, List<RetranslatorId> retranlatorIds, StartRetranslatorResult result, bool isError)
            : base(new StartTranslatorProgressData(channel, streamType, retranlatorIds, result, isError))
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр <see cref="StartTranslatorTaskResult"/> класса.
        /// </summary>
        public StartTranslatorTaskResult()
            : base(new StartTranslatorProgressData())
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр <see cref="StartTranslatorTaskResult"/> класса.
        /// Инициализация объекта из потока, созданного механизмом вызова удаленных процедур (.Net Remoting).
        /// </summary>
        /// <param name="info">Поток с сериализованным объектом.</param>
        /// <param name="context">Контекст для выполнения удаленного вызова.</param>
        public StartTranslatorTaskResult(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
