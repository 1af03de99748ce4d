/*
 * Keeps one one-shot countdown timer per alarm source and raises OnAlarmSourceAutoStop with that
 * source when the countdown runs out. Set starts or restarts the countdown, RemoveSource cancels
 * it, and Dispose releases every timer. Sources are matched through AlarmSourceKeyHelper.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Base;
using GARVOLIX.MarshalObjects;
using System.Timers;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Helpers;

namespace GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Holders
{
    /// <summary>
    /// Carries the source whose timeout elapsed to OnAlarmSourceAutoStop handlers.
    /// </summary>
    internal class AlarmSourceAutoStopEventArgs : EventArgs
    {
        #region private fields

        private MarshalAlarmSourceBase _source;

        #endregion

        #region public properties

        public MarshalAlarmSourceBase Source
        {
            get { return _source; }
            private set { _source = value; }
        }

        #endregion

        #region constructor

        public AlarmSourceAutoStopEventArgs(MarshalAlarmSourceBase source)
        {
            Source = source;
        }

        #endregion
    }

    internal class AlarmSourceAutoStopHolder : GenericSimpleHolder<MarshalAlarmSourceBase, Timer>, IDisposable
    {
        #region event

        public event EventHandler<AlarmSourceAutoStopEventArgs> OnAlarmSourceAutoStop;

        #endregion

        #region singleton

        public static readonly AlarmSourceAutoStopHolder Instance = new AlarmSourceAutoStopHolder();

        protected AlarmSourceAutoStopHolder()
            : base(readOnly: false, createValueIfMiss: false)
        {
            
        }

        #endregion

        #region public methods

        public void Set(MarshalAlarmSourceBase source)
        {
            if (source is MarshalAlarmSourceDetection)
                return; // экземпляры детекции не отключаются автоматически по таймауту

            // A matching timer is disposed and replaced, so calling Set again for the same source
            // restarts the full countdown instead of stacking a second timer.
            var key = AlarmSourceKeyHelper.GetKey(_collection.Keys, source);
            if (key != null)
            {
                _collection[key].Dispose();
                _collection.Remove(key);
            }

            // The setting is multiplied into milliseconds, so a value of 30 gives 30000 ms;
            // AutoReset false makes the timer fire only once.
            var timer = new Timer(ServerNodeParameters.Instance.AlarmService_AlarmAutoTimeOut * 1000)
            {
                AutoReset = false
            };
            // Elapsed runs on a thread-pool thread; the handler disposes the timer but leaves its
            // entry in _collection until a later Set, RemoveSource or Dispose removes it.
            timer.Elapsed += (sender, elap) =>
                {
                    timer.Dispose();
                    RaiseOnAlarmSourceAutoStop(source);
                };
            timer.Start();

            _collection.Add(source, timer);
        }

        /// <summary>
        /// Disposing the timer before removing the entry stops its countdown for a source removed
        /// this way.
        /// </summary>
        public void RemoveSource(MarshalAlarmSourceBase source)
        {
            var key = AlarmSourceKeyHelper.GetKey(_collection.Keys, source);
            if (key != null)
            {
                _collection[key].Dispose();
                base.Remove(key);
            }
        }

        #endregion

        #region private methods

        private void RaiseOnAlarmSourceAutoStop(MarshalAlarmSourceBase source)
        {
            // With no subscribers the timeout passes without any effect.
            if (OnAlarmSourceAutoStop != null)
            {
                OnAlarmSourceAutoStop(this, new AlarmSourceAutoStopEventArgs(source));
            }
        }
        #endregion

        #region implementations of IDisposable

        public void Dispose()
        {
            foreach (var value in _collection.Values)
            {
                value.Dispose();
            }
            _collection.Clear();
        }

        #endregion
    }
}
