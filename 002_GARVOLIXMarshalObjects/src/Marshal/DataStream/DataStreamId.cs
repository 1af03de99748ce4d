using System;
using System.Runtime.Serialization;

namespace GARVOLIX.MarshalObjects.Marshal.DataStream
{
    /// <summary>
    /// Идентификатор запрашиваемого потока данных. Передается заголовком запроса потока; по
    /// <see cref="Type"/> сервер выбирает обработчик, который отдает поток.
    /// </summary>
    [Serializable]
    [KnownType(typeof(ArchiveExportId))]
    [KnownType(typeof(FileStreamingId))]
    public abstract class DataStreamId
    {
        protected DataStreamId(DataStreamType type)
        {
            Type = type;
        }

        public DataStreamType Type { get; private set; }
    }

    /// <summary>
    /// Файл экспорта архива на сервере.
    /// </summary>
    [Serializable]
    public class ArchiveExportId : DataStreamId
    {
        public ArchiveExportId(string fileName)
            : base(DataStreamType.ArchiveExport)
        {
            FileName = fileName;
        }

        public string FileName { get; private set; }
    }

    /// <summary>
    /// Файл записи на сервере, отдаваемый для проигрывания.
    /// </summary>
    [Serializable]
    public class FileStreamingId : DataStreamId
    {
        public FileStreamingId(string fileName)
            : base(DataStreamType.FileStreaming)
        {
            FileName = fileName;
        }

        public string FileName { get; private set; }
    }
}
