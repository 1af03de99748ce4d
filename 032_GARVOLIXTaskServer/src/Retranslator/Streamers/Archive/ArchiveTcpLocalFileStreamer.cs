/*
 * Sends a record file stored on the local disk to one TCP client. Sending starts at the byte
 * matching a requested moment. When the client connects, the moment is turned into an offset from
 * the file's recorded start. The native player maps that offset to a byte position for the file's
 * vendor. The file is then read from that byte to its end in 10240-byte chunks, each pushed to the
 * listener. Whether the file is sent in full, missing or failing, the streamer stops afterwards.
 */
using System;
using System.IO;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.SdkNativePlayerWrap;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Retranslator.Listeners.Tcp;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.Retranslator.Streamers.Archive
{
    //менгер для обработки RIP файлов на диске и добавление  пакета rip потоку в памяти
    internal sealed class ArchiveTcpLocalFileStreamer : FileBaseStreamer
    {
        private const int BufferSize = 10240;//размер буфера отправки
        private const int BufferStreamSize = 1024*1024;//размер буфера для чтения с диска

        private readonly MarshalRecordFile _recordFile;
        /// <summary>
        /// Absolute moment at which the client wants playback to begin. It is compared with the
        /// file's StartRecord.
        /// </summary>
        private readonly DateTime _positon;

        public ArchiveTcpLocalFileStreamer(MarshalRecordFile recordFile, DateTime positon, System.Threading.CancellationTokenSource tokenSource) : 
            base(new TcpServerListener(ServerNodeParameters.Instance.CurrentServer.ConfigRetranslator.IP, 0, tokenSource, false), tokenSource)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(recordFile, "recordFile");
            _recordFile = recordFile;
            _positon = positon;
        }

        //после подключения клиента
        protected override void ClientConnected()
        {
            // Example: a file starting at 12:00:00 with a position of 12:01:30 gives an offset of
            // 90 seconds.
            TimeSpan st = _positon - _recordFile.StartRecord;
            SeekInternal(_recordFile.FilePath, _recordFile.VendorId, st);
        }

        //внутрений метод запуска
        private void SeekInternal(string path, int vendor, TimeSpan time)
        {
            try
            {
                var bytes = GetBytesOffset(path, vendor, time);

                // The large read buffer and the SequentialScan option suit this single
                // front-to-back pass over the file.
                using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, BufferStreamSize, FileOptions.SequentialScan))
                {
                    fs.Seek(bytes, SeekOrigin.Begin);

                    byte[] buffer = new byte[BufferSize];

                    int read;
                    // Read returns 0 only at end of file, which ends the loop.
                    while ((read = fs.Read(buffer, 0, BufferSize)) > 0)
                    {
                        // A short read, usually the last one, is copied into an array of exactly
                        // that length, so no stale bytes from an earlier chunk are sent. Full
                        // reads hand over the same buffer instance each time, and the next Read
                        // overwrites it.
                        if (read < BufferSize)
                        {
                            var tail = new byte[read];
                            Array.Copy(buffer, tail, read);
                            _serverListener.NewFrameData(tail);
                        }
                        else
                        {
                            _serverListener.NewFrameData(buffer);
                        }
                    }
                }
            }
            //если файл невозможно найти
            catch (FileNotFoundException e)
            {
                // A missing file is only logged as a warning and is not rethrown. The finally
                // block still stops the streamer.
                Logger.Warn(e.Message);
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                Logger.Error(e.StackTrace);
                // Other errors are logged and rethrown after the finally block has stopped the
                // streamer.
                throw;
            }
            finally
            {
                Stop();
            }
        }
        //вернуть смещение байта в потоке
        private uint GetBytesOffset(string path, int vendor, TimeSpan time)
        {
            uint byteoffset = 0;
            // An offset of zero or less means the position is at or before the file start, so
            // reading begins at byte 0 without asking the native player. Fractions of a
            // millisecond are dropped by the uint cast.
            if (time.TotalMilliseconds > 0)
            {
                SdkNativePlayer.SeekPositionByTime(vendor, path, (uint) time.TotalMilliseconds, ref byteoffset);
            }

            return byteoffset;
        }

        //переопределение метода Equals
        public override bool Equals(object obj)
        {
            var other = obj as ArchiveTcpLocalFileStreamer;
            if (other == null)
            {
                return false;
            }
            // Equality depends only on the file path, so two streamers for the same file compare
            // equal whatever their positions.
            return _recordFile.FilePath == other._recordFile.FilePath;
        }

        //переопределение метода GetHashCode
        public override int GetHashCode()
        {
            return _recordFile.GetHashCode() ^ GetType().GetHashCode();
        }
    }
}
