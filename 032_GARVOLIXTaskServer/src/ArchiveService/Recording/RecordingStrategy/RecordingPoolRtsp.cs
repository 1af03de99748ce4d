/*
 * Shares one RtspRecorder per RTSP link. GetRecord returns the pooled recorder for the link, or
 * creates, stores and subscribes to a new one. A recorder leaves the pool when it reports no
 * subscribers or an error, and its handlers are detached then, so the next GetRecord for that link
 * builds a new recorder. Every access to the dictionary happens under Locker.
 */
using System;
using System.Collections.Generic;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy
{
    public class RecordingPoolRtsp
    {
        static private readonly Dictionary<string, RtspRecorder> RtspRecordersPool = new Dictionary<string, RtspRecorder>();
        private static readonly object Locker = new object();

        public static RtspRecorder GetRecord(string rtsp, TimeSpan timeout,
            RtspRecorder.WriteMessageDelegate writeMessageCallback, Boolean useTcpForRecord = true)
        {
            lock (Locker)
            {
                if (!RtspRecordersPool.ContainsKey(rtsp))
                {
                    RtspRecorder newRecorder = new RtspRecorder(rtsp, writeMessageCallback,
                        (int) timeout.TotalMilliseconds, useTcpForRecord);

                    RtspRecordersPool.Add(rtsp, newRecorder);

                    newRecorder.OnNoSubscribers += OnDeleteRtspRecorder;
                    newRecorder.OnErrorOccured += OnErrorOccured;

                    return newRecorder;
                }

                RtspRecorder oldRecorder;
                if (RtspRecordersPool.TryGetValue(rtsp, out oldRecorder))
                {
                    return oldRecorder;
                }

                return null;
            }
        }

        private static void OnDeleteRtspRecorder(string rtsp)
        {
            lock (Locker)
            {
                RemoveRecorderFromPool(rtsp);
            }
        }

        /// <summary>
        /// The caller must hold Locker. An unknown link does nothing, and the removed recorder is
        /// not stopped here.
        /// </summary>
        private static void RemoveRecorderFromPool(string rtsp)
        {
            if (RtspRecordersPool.ContainsKey(rtsp))
            {
                RtspRecorder rec;
                if (RtspRecordersPool.TryGetValue(rtsp, out rec))
                {
                    RtspRecordersPool.Remove(rtsp);

                    rec.OnNoSubscribers -= OnDeleteRtspRecorder;
                    rec.OnErrorOccured -= OnErrorOccured;
                }
            }
        }

        private static void OnErrorOccured(string rtsp, string errorMessage)
        {
            lock (Locker)
            {
                RemoveRecorderFromPool(rtsp);
            }
        }
    }
}
