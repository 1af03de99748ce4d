/*
 * Converts tasks and other objects to and from byte arrays with BinaryFormatter. Both directions
 * build the formatter the same way, with the AdoNetFastSerializerSurrogate selector and a
 * Persistence streaming context. Because of that, bytes from GetByteArrayFromObject are read back
 * by GetObjectFromByteArray. The task and generic overloads only add a cast over the object
 * methods.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.IO;
using GARVOLIX.MarshalObjects.CustomSerialization;

namespace GARVOLIX.MarshalObjects.Tasks
{
    /// <summary>
    /// Сериализатор/десериализатор для задач.
    /// </summary>
    public static class TaskSerializer
    {
        /// <summary>
        /// Распаковать задачу из массива байт.
        /// </summary>
        /// <param name="ba"></param>
        /// <returns></returns>
        public static BizTask GetTaskFromByteArray(byte[] ba)
        {
            // A payload holding something other than a BizTask throws InvalidCastException here,
            // after deserialization has finished.
            return (BizTask)GetObjectFromByteArray(ba);
        }
        /// <summary>
        /// Упаковать задачу в массив байт.
        /// </summary>
        /// <param name="bp"></param>
        /// <returns></returns>
        public static byte[] GetByteArrayFromTask(BizTask bp)
        {
            return GetByteArrayFromObject(bp);
        }

        /// <summary>
        /// Распаковать задачу из массива байт с заданным типом.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ba"></param>
        /// <returns></returns>
        public static T GetObjectFromByteArray<T>(byte[] ba)
        {
            return (T)GetObjectFromByteArray(ba);
        }
        /// <summary>
        /// Распаковать задачу из массива байт с заданным типом.
        /// </summary>
        /// <param name="ba"></param>
        /// <returns></returns>
        public static object GetObjectFromByteArray(byte[] ba)
        {
            var binForm = new BinaryFormatter(new AdoNetFastSerializerSurrogate(), new StreamingContext(StreamingContextStates.Persistence));
            // A null array makes the MemoryStream constructor throw ArgumentNullException before
            // anything is read.
            using (var memStream = new MemoryStream(ba))
            {
                memStream.Position = 0;
                return binForm.Deserialize(memStream);
            }
        }

        /// <summary>
        /// Упаковать задачу в массив байт.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static byte[] GetByteArrayFromObject(object obj)
        {
            var binForm = new BinaryFormatter(new AdoNetFastSerializerSurrogate(), new StreamingContext(StreamingContextStates.Persistence));
            using (var memoryStream = new MemoryStream())
            {
                binForm.Serialize(memoryStream, obj);
                // ToArray copies only the bytes that were written, not the spare capacity of the
                // stream's buffer.
                return memoryStream.ToArray();
            }
        }
    }
}
