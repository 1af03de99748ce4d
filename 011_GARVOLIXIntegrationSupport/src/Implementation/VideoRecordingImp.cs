/*
 * Exposes archive operations to an external client: starting and stopping recording on a channel,
 * and returning exported video either as an open file stream or as fixed-size byte segments. Start
 * creates an archive event and starts recording through ArchiveManager. It then either stops at
 * once or keeps a stop timer in the shared RecordingHolder, where Stop later finds the event by
 * its guid, stops it and removes it. Both file paths find the event, check the session's access to
 * its channel and build an avi export named after the request guid. They call GetFile, which runs
 * the exporter synchronously, and map known exporter exceptions to integration exceptions after
 * logging.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GARVOLIX.IntegrationInterface.XmlSchemas;
using GARVOLIX.IntegrationSupport.Holders;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.TaskServer;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Exceptions;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Converters;
using GARVOLIX.Utils.Timers;
using GARVOLIX.IntegrationInterface.Exceptions;
using GARVOLIX.IntegrationSupport.Helpers;

namespace GARVOLIX.IntegrationSupport.Implementation
{
    /// <summary>
    /// Реализация контракта архива сторонней системе.
    /// </summary>
    public class VideoRecordingImp : ImplementationBase
    {
        /// <summary>
        /// Segment size in bytes for GetVideoFile: segment n starts at n*1024000, so a
        /// 2,500,000-byte file gives segments 0 and 1 of 1,024,000 bytes and segment 2 of 452,000
        /// bytes.
        /// </summary>
        private const int bufferSize = 1024000;

        /// <summary>
        /// Shared holder that links events started here to their stop timers, so a later Stop call
        /// can find them by guid.
        /// </summary>
        private readonly RecordingHolder _recordingHolder = RecordingHolder.Instance;

        /// <summary>
        /// Включение или остановка записи с канала.
        /// </summary>
        /// <param name="documentIn">Входные данные.</param>
        /// <param name="documentOut">Выходные данные.</param>
        public VideoRecordStartOut Start(VideoRecordStartIn documentIn, VideoRecordStartOut documentOut)
        {
            // Called before the try block, so any exception from the channel lookup is not
            // replaced by ArhiveRecordingStartIsErrorException.
            MarshalChannel channel = GetChannel(documentIn.DeviceGuid, documentIn.ChannelNumber);

            // Every failure inside, including a denied access check, is logged and rethrown as
            // ArhiveRecordingStartIsErrorException, so the caller never sees the original
            // exception type.
            try
            {
                CheckAllowChannel(documentIn.Header.Session, channel.Guid);

                var evnt = ArchiveEventHelper.Create(channel, DateTime.Now, null, MarshalRecordEventType.ExternalClient, documentIn.EventGuid);

                //запускаем запись
                IoCServiceHelper.ArchiveManager.StartSync(evnt);

                // With a zero or negative timeout the recording is started and stopped at once;
                // the event is not put in the holder and StarTime stays unset, so Stop cannot find
                // it later.
                if (documentIn.TimeOut <= 0)
                {
                    IoCServiceHelper.ArchiveManager.StopSync(evnt);
                }
                else if (documentIn.TimeOut > 0)
                {
                    // The timer stops the same event when it fires; storing it with the event in
                    // the holder lets Stop end the recording early.
                    var timer = new TimerAction(documentIn.TimeOut, () => IoCServiceHelper.ArchiveManager.StopSync(evnt), false);

                    timer.Start();

                    _recordingHolder.Add(evnt, timer);
                    documentOut.StarTime = evnt.StartTime;
                }
            }
            catch (Exception ex)
            {
                _loggerHelper.WriteLog(documentIn.Header.Session, ex.Message);
                throw new ArhiveRecordingStartIsErrorException();
            }

            return documentOut;
        }

        /// <summary>
        /// Остановка записи с канала.
        /// </summary>
        /// <param name="documentIn">Входные данные.</param>
        /// <param name="documentOut">Выходные данные.</param>
        public VideoRecordStopOut Stop(VideoRecordStopIn documentIn, VideoRecordStopOut documentOut)
        {
            GetChannel(documentIn.DeviceGuid, documentIn.ChannelNumber);

            // Only events registered by Start with a positive timeout are found here.
            MarshalArchiveEvent evnt = _recordingHolder.GetEvent(documentIn.EventGuid);
            if (evnt == null)
            {
                throw new ArhiveRecordingIsErrorException();
            }

            // Access is checked against the channel stored in the event, not the device and
            // channel given in the request.
            CheckAllowChannel(documentIn.Header.Session, evnt.ChannelGuid);

            IoCServiceHelper.ArchiveManager.StopSync(evnt);
            _recordingHolder.RemoveEvent(documentIn.EventGuid);

            return documentOut;
        }

        /// <summary>
        /// Получить видеофайл.
        /// </summary>
        /// <param name="videoFileStreamingIn">Входные данные.</param>
        /// <param name="videoFileStreamingOut">Выходные данные по видеофайлу.</param>
        public VideoFileStreamingOut GetVideoFileStreaming(VideoFileStreamingIn videoFileStreamingIn, 
            VideoFileStreamingOut videoFileStreamingOut)
        {
            videoFileStreamingOut.FileContent = System.IO.Stream.Null;

            // The returned FileStream stays open for the caller to read and dispose; unlike
            // GetVideoFile, the exported file is not deleted here.
            videoFileStreamingOut.FileContent = GetFileStream(videoFileStreamingIn.Session, videoFileStreamingIn.Request, videoFileStreamingIn.EventGuid);

            return videoFileStreamingOut;
        }

        /// <summary>
        /// Получить видеофайл.
        /// </summary>
        /// <param name="videoFileStreamingIn">Входные данные.</param>
        /// <param name="videoFileStreamingOut">Выходные данные по видеофайлу.</param>
        public VideoFileStreamingByEventOut GetVideoFileStreaming(VideoFileStreamingByEventIn videoFileStreamingIn,
            VideoFileStreamingByEventOut videoFileStreamingOut)
        {
            videoFileStreamingOut.FileContent = System.IO.Stream.Null;

            videoFileStreamingOut.FileContent = GetFileStream(videoFileStreamingIn.Session, videoFileStreamingIn.Request, videoFileStreamingIn.EventGuid);

            return videoFileStreamingOut;
        }

        private FileStream GetFileStream(Guid session, Guid request, Guid externalEventGuid)
        {
            // When the facade has no event for this external guid, the archive manager's queue of
            // external events is tried.
            MarshalArchiveEvent evnt = IoCServiceHelper.ArchiveEventFacade.GetByExtGuid(externalEventGuid) ?? IoCServiceHelper.ArchiveManager.GetExternalEventFromQueue(externalEventGuid);

            if (evnt == null)
            {
                _loggerHelper.WriteLog(session, Resource.EventNotFoundedError, externalEventGuid);
                throw new ArhiveNotFindFileException();
            }

            // A finished event with no record files may still have its files waiting in the
            // manager's queue, so they are fetched from there.
            if (!IoCServiceHelper.ArchiveManager.IsRecording(evnt) && evnt.RecordFiles.Count == 0)
            {
                evnt.RecordFiles = IoCServiceHelper.ArchiveManager.GetRecordFileFromQueue(evnt.Guid);
            }

            // Readiness is checked before channel access, so a missing packet is reported even for
            // a session without access.
            if (evnt.RecordFiles.Count == 0)
                throw new ArchivePacketNotReadyException();

            CheckAllowChannel(session, evnt.ChannelGuid);

            // The output directory is the relative "ArchiveTemp", while GetVideoFile uses an
            // absolute path next to the executing assembly.
            MarshalLocalPackInfo packInfo = new MarshalLocalPackInfo
            {
                ArchiveEvents = new List<MarshalArchiveEvent> { evnt },
                OutputDirectory = "ArchiveTemp",
                OutputFormat = "avi",
                FileName = request.ToString(),
                CreateNewFileIfExist = true
            };

            string resultFile = string.Empty;

            // Only these three exception types are mapped; others, such as the plain Exception
            // thrown by GetFile when nothing was exported, pass through unchanged.
            try
            {
                resultFile = GetFile(packInfo);
            }
            catch (RecordFilesCollectionIsEmptyException ex)
            {
                _loggerHelper.WriteLog(session, ex.Message);
                throw new ArhiveNotFindFileException();
            }
            catch (NoFlushedRecordFilesException ex)
            {
                _loggerHelper.WriteLog(session, ex.Message);
                throw new ArchivePacketNotReadyException();
            }
            catch (FileNotFoundException ex)
            {
                _loggerHelper.WriteLog(session, ex.Message);
                throw new ArhiveChannelNotAccessException();
            }

            return new FileStream(resultFile, FileMode.Open, FileAccess.Read);
        }

        /// <summary>
        /// Получить видеофайл
        /// </summary>
        /// <param name="videoFileIn">Входные данные.</param>
        /// <param name="videoFileOut">Выходные данные по видеофайлу.</param>
        /// <returns>Видеофайл.</returns>
        public VideoFileOut GetVideoFile(VideoFileIn videoFileIn, VideoFileOut videoFileOut)
        {
            // Only the facade is searched here, with no queue fallback and no record-file
            // readiness check as in GetFileStream.
            MarshalArchiveEvent evnt = IoCServiceHelper.ArchiveEventFacade.GetByExtGuid(videoFileIn.EventGuid);

            if (evnt == null)
            {
                _loggerHelper.WriteLog(videoFileIn.Header.Session, Resource.EventNotFoundedError, videoFileIn.EventGuid);
                throw new ArhiveNotFindFileException();
            }

            CheckAllowChannel(videoFileIn.Header.Session, evnt.ChannelGuid);

            MarshalLocalPackInfo packInfo = new MarshalLocalPackInfo
            {
                ArchiveEvents = new List<MarshalArchiveEvent> { evnt },
                OutputDirectory = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "ArchiveTemp"),
                OutputFormat = "avi",
                FileName = videoFileIn.Header.Request.ToString(),
                CreateNewFileIfExist = true
            };

            string resultFile = string.Empty;

            try
            {
                // Each segment request runs the full export again and deletes the result
                // afterwards, so reading n segments exports the event n times.
                resultFile = GetFile(packInfo);

                try
                {
                    using (FileStream fStream = new FileStream(resultFile, FileMode.Open, FileAccess.Read))
                    {
                        // Bytes left from the segment start; for 2,500,000 bytes and NumberSegment
                        // 2 this is 2,500,000 - 2,048,000 = 452,000, below bufferSize, so 452,000
                        // bytes are read.
                        long nextSize = fStream.Length - bufferSize*videoFileIn.NumberSegment;
                        long currentSize = nextSize > bufferSize ? bufferSize : nextSize;

                        // Past the end of the file, currentSize is zero or negative: FileContent
                        // and HasNextSegment keep the values passed in, but NextNumberSegment is
                        // still advanced.
                        if (currentSize > 0)
                        {
                            videoFileOut.FileContent = new byte[currentSize];
                            fStream.Seek(bufferSize*videoFileIn.NumberSegment, SeekOrigin.Begin);
                            fStream.Read(videoFileOut.FileContent, 0, (int) currentSize);

                            // True while bytes remain after this segment; for the 2,500,000-byte
                            // file, segment 1 gives 2,500,000 - 2,048,000 > 0, segment 2 gives a
                            // negative value.
                            videoFileOut.HasNextSegment = fStream.Length - bufferSize*(videoFileIn.NumberSegment + 1) > 0;
                        }
                    }

                    videoFileOut.NextNumberSegment = videoFileIn.NumberSegment + 1;
                }
                finally
                {
                    // The temporary export is deleted even if reading failed.
                    File.Delete(resultFile);
                }
            }
            catch (RecordFilesCollectionIsEmptyException ex)
            {
                _loggerHelper.WriteLog(videoFileIn.Header.Session, ex.Message);
                throw new ArhiveNotFindFileException();
            }
            catch (NoFlushedRecordFilesException ex)
            {
                _loggerHelper.WriteLog(videoFileIn.Header.Session, ex.Message);
                throw new ArchivePacketNotReadyException();
            }
            catch (FileNotFoundException ex)
            {
                _loggerHelper.WriteLog(videoFileIn.Header.Session, ex.Message);
                throw new ArhiveChannelNotAccessException();
            }

            return videoFileOut;
        }

        private string GetFile(MarshalPackInfoBase packInfo)
        {
            // A new exporter is created for every call from the factory registered in the IoC
            // container.
            IExporter exporter = IoCServiceServer.Instance.Get<IExporterFactory>().CreateExporter(packInfo);
            
            var export = exporter.Export(CancellationToken.None);
            // Blocks until the export task finishes; GetAwaiter().GetResult() rethrows the task's
            // own exception rather than an AggregateException, which lets the callers' catch
            // blocks match specific types.
            export.GetAwaiter().GetResult();

            var resultFiles = export.Result.OutputFiles.ToList();

            if (resultFiles.Count == 0)
            {
                // A plain Exception is thrown here, which none of the callers' catch blocks
                // handle.
                throw new Exception(Resource.NoExportedFiles);
            }

            // Only the first output file is used when the exporter produces several.
            return resultFiles[0];
        }
    }
}
