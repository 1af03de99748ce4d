/*
 * Sends a recorded RTSP file from the local disk to one TCP client through a native file cache.
 * When the client connects, it opens a cache for the file from a computed start time. It keeps
 * reading blocks of up to 1 MB from unmanaged memory and pushes each block to the listener. This
 * goes on until the cache's end-of-file callback sets a flag. An archive last-package command is
 * then always sent. Per-block timings are logged at Debug level, the cache is released and the
 * streamer stops.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Retranslator.Commands;
using GARVOLIX.MarshalObjects.Marshal.Retranslator.Helpers;
using GARVOLIX.MarshalObjects.Marshal.Retranslator.Nodes;
using GARVOLIX.RtspExportWrap;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Retranslator.Listeners.Tcp;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.Retranslator.Streamers.Archive
{
    //менгер для обработки Rtsp файлов на диске и добавление пакета rtsp потоку в памяти
    internal sealed class ArchiveTcpLocalRtspFileStreamer : FileBaseStreamer
    {
        /// <summary>
        /// One entry per send, holding the milliseconds elapsed since sending began and the bytes
        /// sent. Entries are logged only after the transfer ends.
        /// </summary>
        private struct LogData
        {
            public long ms;

            public long size;
        }

        private const int BufferSize = 1024*1024;//размер буфера для кеширования

        /// <summary>
        /// Held in a field so the delegate passed to RtspExport.GetFileCache stays referenced for
        /// the whole life of the streamer.
        /// </summary>
        private readonly RtspExport.EndOfFile _endOfFileCallback;
        private readonly MarshalRecordFile _recordFile;
        private readonly DateTime _positon;

        /// <summary>
        /// Set only by CallbackEndOfFile. It is the sole exit condition of the read loop in
        /// SendToClient.
        /// </summary>
        private bool _finish;

        public ArchiveTcpLocalRtspFileStreamer(MarshalRecordFile recordFile, DateTime positon,
            CancellationTokenSource tokenSource) : base(new TcpServerListenerWithLargeSendBuffer(
                ServerNodeParameters.Instance.CurrentServer.ConfigRetranslator.IP, 0, tokenSource, true), tokenSource)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(recordFile, "recordFile");
            _recordFile = recordFile;
            _positon = positon;
            _endOfFileCallback = CallbackEndOfFile;
        }

        //после подключения клиента
        protected override void ClientConnected()
        {
            try
            {
                SendToClient(_recordFile,_positon);
            }
            //если файл невозможно найти
            catch (FileNotFoundException e)
            {
                // A missing file is logged as an error and not rethrown. Stop still runs in the
                // finally block.
                Logger.Error(e.Message);
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                Logger.Error(e.StackTrace);
                throw;
            }
            finally
            {
                Stop();
            }
        }

        private void SendToClient(MarshalRecordFile recordFile, DateTime positon)
        {
            var handle = IntPtr.Zero;

            var sw = new Stopwatch();
            LinkedList<LogData> logList = new LinkedList<LogData>();

            // The unmanaged buffer is reused by every ReadFromCache call and is freed in the
            // finally block.
            var buffer = Marshal.AllocHGlobal(BufferSize);

            try
            {
                var startTimeFile = recordFile.StartRecord;

                // Without a position, or when the position equals the file start, the file start
                // is used. Otherwise the start's time of day is subtracted. Example: start
                // 10:00:00 and position 10:00:30 on the same day give 00:00:30 of that day.
                var startTime = (positon == DateTime.MinValue || startTimeFile == positon) ? startTimeFile : positon.Subtract(startTimeFile.TimeOfDay);
                // StopRecord is nullable, and reading Value throws if the file has no stop time.
                // The finally block still sends the last-package command.
                var stopTime = recordFile.StopRecord.Value;
                // Holds the stop time's ToTotalMilliseconds minus the start time's. For a file
                // from 10:00:00 to 10:05:00 that span is five minutes.
                var positonInFile = stopTime.ToTotalMilliseconds() - startTimeFile.ToTotalMilliseconds();

                handle = RtspExport.GetFileCache(recordFile.FilePath, startTimeFile.ToTotalMilliseconds(), 
                    startTime.ToTotalMilliseconds(), positonInFile, 
                    _endOfFileCallback);

                sw.Start();

                // Reading goes on until the native end-of-file callback sets _finish. No other
                // check ends the loop.
                while (!_finish)
                {
                    var size = RtspExport.ReadFromCache(handle, buffer, BufferSize);
                 
                    var data = new byte[size];
                    // Each block is copied into its own managed array, so the next read into the
                    // shared unmanaged buffer cannot change data already sent.
                    Marshal.Copy(buffer, data, 0, size);
  
                    _serverListener.NewFrameData(data);
                    logList.AddLast(new LogData()
                    {
                        ms = sw.ElapsedMilliseconds,
                        size = size
                    });
                }
            }
            finally
            {
                //освобождаем ресурсы
                Marshal.FreeHGlobal(buffer);

                // The last-package command is always sent last, even after an error, so the
                // client's download learns that the file is over.
                var data = CommandHelper.ToBytes(RetranslatorCommand.ArchiveLastPackage);
                _serverListener.NewFrameData(data);
                logList.AddLast(new LogData()
                {
                    ms = sw.ElapsedMilliseconds,
                    size = data.Length
                });

                sw.Stop();

                // Logging waits until every block has been sent, and writes one Debug line per
                // block with the file path.
                foreach (var logData in logList)
                {
                    Logger.Debug(@"send {2} report {0} ms {1} bytes", logData.ms, logData.size, recordFile.FilePath);
                }
                logList.Clear();

                //если кеш был создан, удаляем его
                if (handle != IntPtr.Zero)
                {
                    RtspExport.ReleaseCacheTask(handle);
                }
            }
        }

        //обработчик окончания файла
        private void CallbackEndOfFile(long position)
        {
            // Only the flag matters, and the reported position is ignored.
            _finish = true;
        }

        //переопределение метода Equals
        public override bool Equals(object obj)
        {
            var other = obj as ArchiveTcpLocalRtspFileStreamer;
            if (other == null)
            {
                return false;
            }
            // Equality depends only on the file path, so the position and record times play no
            // part.
            return _recordFile.FilePath == other._recordFile.FilePath;
        }

        //переопределение метода GetHashCode
        public override int GetHashCode()
        {
            return _recordFile.GetHashCode() ^ GetType().GetHashCode();
        }
    }
}
