/*
 * Serves a stored data stream by its id and ties cleanup to the end of the WCF operation. Get
 * picks the handler registered for the id's stream type and asks it for the result. It then hooks
 * OperationCompleted, so the stream is disposed only after the response has gone out. For Snapshot
 * streams backed by a file, the file is then deleted in the background.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.Threading.Tasks;
using GARVOLIX.MarshalObjects.Marshal.DataStream;
using GARVOLIX.TaskServer.Core.DataStreaming.Handlers;
using GARVOLIX.TaskServer.Interface;
using GARVOLIX.TaskServer.Interface.DataStreaming;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.Core.DataStreaming
{
    public class DataStreaming : IDataStreaming
    {
        /// <summary>
        /// Получение потока по идентификатору
        /// В случае типа Snapshot - сразу возвращает поток и на очистку устанавливает событие, которое очищает ресурс на обработчике системы.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public DataStreamResult Get(DataStreamParams input)
        {
            var handler = StreamingHandlerHolder.Instance.GetHandler(input.Id.Type);
            var streamResult = handler.ReturnStream(input.Id);

            // Must run inside a service call, because it reads OperationContext.Current, which is
            // null outside an operation.
            AddStreamSendingFinishedHandler(streamResult.Data, input.Id.Type);

            return streamResult;
        }

        private void AddStreamSendingFinishedHandler(Stream stream, DataStreamType type)
        {
            var context = OperationContext.Current;
            context.OperationCompleted += (s, e) =>
            {
                if (stream != null)
                {
                    string filePath = string.Empty;
                    // The file name is read before disposing, and the handle is released before
                    // deletion starts, so the open stream does not hold the file.
                    if (stream is FileStream fileStream)
                    {
                        filePath = fileStream.Name;
                    }

                    stream.Dispose();

                    if (type == DataStreamType.Snapshot && !string.IsNullOrEmpty(filePath) && File.Exists(filePath))
                    {
                        // Deletion runs on a separate task with attemptNumber set to 50, and each
                        // error is passed to Logger.Error through the callback instead of being
                        // thrown.
                        System.Threading.Tasks.Task.Factory.StartNew(() => FileSystemHelper.DeleteFileOrDirectory(filePath, attemptNumber: 50, errorCallback: (error) => Logger.Error(error)));
                    }

                }
            };
        }
    }
}
