/*
 * Keeps a pool of file media sources that may be played next, opens them ahead of time and
 * disposes those no longer wanted. A timer action started in the constructor calls
 * ProcessNextSources. That method opens each pooled source reporting CanOpen into the stored
 * window handle, then applies any pending cleanup. SetNextCleanup records a cleanup mode and
 * position under a lock of its own, to be applied on the next tick or at once, and TakeNextSource
 * swaps the current source for a matching pooled one. Until SetHwndControlHandle is called,
 * sources are opened with IntPtr.Zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MediaSource.MediaSources;
using GARVOLIX.MediaSource.MediaSources.Sdk;
using GARVOLIX.Utils.Logger;
using GARVOLIX.Utils.Timers;

namespace GARVOLIX.MediaSource
{
    internal class NextSourceHolder : IDisposable
    {
        private readonly object _lockNextSource = new object();
        private readonly List<IFileMediaSource> _nextSources = new List<IFileMediaSource>();
        private readonly TimerAction _processNextSourceRecurrentAction;
        
        private IntPtr _handle;

        private readonly object _cleanupLock = new object();
        private ClearNextSourceMode _cleanupMode = ClearNextSourceMode.None;
        private DateTime _position;
        private bool _isDisposed = false;

        public NextSourceHolder()
        {
            // The timer starts at once, so processing may begin before any handle has been set.
            _processNextSourceRecurrentAction = new TimerAction(1, ProcessNextSources, true);
            _processNextSourceRecurrentAction.Start();
        }

        public void SetHwndControlHandle(IntPtr handle)
        {
            _handle = handle;
        }

        public void SetNextSource(IFileMediaSource nextSource)
        {
            lock (_lockNextSource)
            {
                // Null is ignored, as is a source equal to one already pooled, so equal sources
                // are never held twice.
                if (nextSource != null && !_nextSources.Contains(nextSource))
                {
                    _nextSources.Add(nextSource);
                }
            }
        }

        public void SetNextCleanup(
            DateTime position,
            ClearNextSourceMode mode,
            bool immediate = false)
        {
            // Once disposed, the holder drops further cleanup requests.
            if (_isDisposed)
            {
                return;
            }
            
            lock (_cleanupLock)
            {
                // A new request overwrites one not yet applied, so only the latest mode and
                // position take effect.
                _cleanupMode = mode;
                _position = position;
            }
            
            // An immediate request is applied on the caller's thread instead of waiting for the
            // timer.
            if (immediate)
            {
                ClearNextSources();
            }
        }

        /// <summary>
        /// Returns compareWith, or a pooled source equal to it, and disposes the other one. Of
        /// several pooled matches, the first is kept and the rest are disposed. When nothing
        /// matches, compareWith is returned untouched.
        /// </summary>
        public IFileMediaSource TakeNextSource(IFileMediaSource compareWith, double startShiftTolerance)
        {
            IFileMediaSource result;

            lock (_lockNextSource)
            {
                result = compareWith;

                var list = _nextSources
                    .Where(ns => ns.Equals(compareWith))
                    .ToList();

                var resultFile = list.FirstOrDefault();

                list.Remove(resultFile);
                foreach (var src in list)
                {
                    src.Dispose();
                }

                list.Clear();
                
                if (resultFile != null)
                {
                    _nextSources.Remove(resultFile);

                    // Example: with tolerance 2 and a pooled source starting at 10:00:00, a
                    // compareWith starting at 10:00:01 is below 10:00:02, so compareWith is
                    // disposed and the pooled source is returned. A compareWith starting at
                    // 10:00:03 is kept, and the pooled source is disposed.
                    if (compareWith.Start >= resultFile.Start.AddSeconds(startShiftTolerance))
                    {
                        resultFile.Dispose();
                    }
                    else
                    {
                        compareWith.Dispose();
                        result = resultFile;
                    }
                }
            }

            return result;
        }

        private void ProcessNextSources()
        {
            OpenNextSources();
            ClearNextSources();
        }
        
        private void OpenNextSources()
        {
            lock (_lockNextSource)
            {
                // Open runs while the pool lock is held, so SetNextSource, TakeNextSource and
                // cleanup wait until every opening finishes.
                var list = _nextSources.ToList();
                foreach (var ns in list)
                {
                    if (ns.CanOpen)
                    {
                        Logger.Debug("Going to open {0}", ns.ToString());
                        ns.Open(_handle);
                    }
                }
            }
        }

        private void ClearNextSources()
        {
            ClearNextSourceMode mode;
            DateTime pos;
            
            lock (_cleanupLock)
            {
                // The mode is read and reset in one locked step, so each request is applied once
                // even when the timer and an immediate call overlap.
                mode = _cleanupMode;
                pos = _position;
                _cleanupMode = ClearNextSourceMode.None;
            }
            
            if (mode == ClearNextSourceMode.None)
            {
                return;
            }
            
            lock (_lockNextSource)
            {
                IEnumerable<IFileMediaSource> list;
                if (mode == ClearNextSourceMode.All)
                {
                    list = _nextSources.ToList();
                }
                else
                {
                    // Forward removes sources starting after pos, and Backward removes those
                    // starting before it. A source starting exactly at pos is kept, and All
                    // removes everything regardless of pos.
                    list = _nextSources.Where(s => mode.HasFlag(ClearNextSourceMode.Forward) 
                                                    ? s.Start > pos 
                                                    : s.Start < pos
                                             ).ToList();
                }
                
                foreach (var src in list)
                {
                    src.Dispose();
                    _nextSources.Remove(src);
                }
            }
        }

        public void Dispose()
        {
            // The timer is stopped first so that no tick reopens sources while the pool is
            // emptied. Cleanup runs before _isDisposed is set because SetNextCleanup ignores calls
            // after that.
            _processNextSourceRecurrentAction.Stop();
            _processNextSourceRecurrentAction.Dispose();

            SetNextCleanup(DateTime.MinValue, ClearNextSourceMode.All, true);
            _isDisposed = true;
        }
        
        /// <summary>
        /// All equals Forward + Backward, 0x3, so HasFlag(Forward) is also true for All.
        /// </summary>
        [Flags]
        public enum ClearNextSourceMode : byte
        {
            None       = 0,
            Forward    = 0x1,
            Backward   = 0x2,

            All = Forward + Backward
        }
    }
}
