/*
 * Exception carrying a file path; FilePath survives serialization because GetObjectData writes it
 * and the protected constructor reads it back.
 */
using System;
using System.Runtime.Serialization;

namespace GARVOLIX.PluginCore.Results.DeviceRecords
{
    [Serializable]
    public class RawFileNotExistException : Exception
    {
        public string FilePath { get; private set; }

        /// <summary>
        /// The base gets no message, so the path exists only in FilePath.
        /// </summary>
        public RawFileNotExistException(string filePath) : base()
        {
            FilePath = filePath;
        }

        protected RawFileNotExistException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            FilePath = info.GetString("FilePath");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // This key must match the one read at deserialization, otherwise GetString throws.
            info.AddValue("FilePath", FilePath);
        }
    }
}
