/*
 * Runs an alarm template by walking its triggers in order and handing each one to a subtask chosen
 * by its runtime type: record, alarm, preset transfer, open window or play sound. Channel triggers
 * take their channel from the configured source, while event triggers use the channel carried by
 * the task itself. Each trigger kind has a pair of private helpers: the first resolves the target
 * from the trigger, and the second returns early when that target is missing before calling the
 * subtask's RunSync. Record and alarm results are gathered into the task's Result, and any failure
 * is logged and rethrown to the caller.
 */
using System;
using System.Collections.Generic;

using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Records;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Alarms;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.OpenWindows;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Sound;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.PresetTransfer;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Alarms;
using GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Helpers;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Handlers
{
    /// <summary>
    /// Handler bound to StartAlarmTemplateTask through ServerTaskHandlerBase; it keeps no fields of
    /// its own, so everything it needs comes from the task passed to Execute.
    /// </summary>
    internal class StartAlarmTemplateTaskServerHandler : ServerTaskHandlerBase<StartAlarmTemplateTask>
    {
        /// <summary>
        /// Sets task.Result only after every trigger has been handled; a throw part way through
        /// leaves the earlier triggers already run and Result not set by this call.
        /// </summary>
        public override void Execute(StartAlarmTemplateTask task)
        {
            try
            {
                Logger.Debug(
                    Resource.StartAlarmTemplateTaskServerHandler_RunningTemplate,
                    task.Template.Name, task.Template.Guid);

                // execute triggers
                List<StartTriggerRecordTaskResult> triggerRecordsResults = new List<StartTriggerRecordTaskResult>();
                // One result variable per kind is reused across iterations, and only non-null
                // results are added to the lists.
                StartTriggerRecordTaskResult resultTriggerRecord;
                List<StartTriggerAlarmTaskResult> triggerAlarmResults = new List<StartTriggerAlarmTaskResult>();
                StartTriggerAlarmTaskResult resultTriggerAlarm;
                List<StartTriggerPresetTransferTaskResult> triggerPresetTransferResults = new List<StartTriggerPresetTransferTaskResult>();
                StartTriggerPresetTransferTaskResult resultPresetTransfer;

                // Triggers are handled one at a time in template order, and each subtask call
                // returns before the next trigger is looked at.
                foreach (MarshalTriggerBase trigger in task.Template.Triggers)
                {
                    if (trigger is MarshalTriggerRecordChannel || trigger is MarshalTriggerRecordEvent)
                    {
                        // record
                        resultTriggerRecord = StartTriggerRecord(task, trigger, task.StartTriggerInfo);
                        // Null means no channel could be resolved or the channel has no record
                        // folder, so nothing was started for this trigger.
                        if (resultTriggerRecord != null)
                        {
                            triggerRecordsResults.Add(resultTriggerRecord);
                        }
                    }
                    else if (trigger is MarshalTriggerAlarmChannel || trigger is MarshalTriggerAlarmEvent)
                    {
                        // open alarm page
                        resultTriggerAlarm = StartTriggerAlarm(task, trigger, task.StartTriggerInfo);
                        // Null here means no channel could be resolved for the alarm trigger.
                        if (resultTriggerAlarm != null)
                        {
                            triggerAlarmResults.Add(resultTriggerAlarm);
                        }
                    }
                    else if (trigger is MarshalTriggerOpenWindow)
                    {
                        // open window
                        StartTriggerOpenWindow(task, trigger, task.StartTriggerInfo);
                    }
                    else if (trigger is MarshalTriggerPlaySound)
                    {
                        // play sound
                        StartTriggerPlaySound(task, trigger, task.StartTriggerInfo);
                    }
                    else if (trigger is MarshalTriggerPresetTransferChannel || trigger is MarshalTriggerPresetTransferEvent)
                    {
                        // preset transfer
                        resultPresetTransfer = StartTriggerPresetTransfer(task, trigger, task.StartTriggerInfo);
                        if (resultPresetTransfer != null)
                        {
                            triggerPresetTransferResults.Add(resultPresetTransfer);
                        }
                    }
                    else
                    {
                        // An unknown trigger type aborts the whole template; the catch below logs
                        // it and rethrows.
                        throw new NotImplementedException();
                    }
                }

                // Wraps the record and alarm result lists in a StartAlarmTemplateTaskResult inside
                // BpResultData.
                task.Result = new BpResultData(
                    new StartAlarmTemplateTaskResult(
                        triggerRecordsResults, triggerAlarmResults));

                Logger.Debug(Resource.StartAlarmTemplateTaskServerHandler_TemplateExecuted);
            }
            catch (Exception ex)
            {
                // Message and stack trace are logged as separate entries, and the bare throw keeps
                // the original stack trace for the caller.
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
                throw;
            }
        }

        #region Trigger Record

        /// <summary>
        /// A channel trigger uses its source's channel only if the source is a
        /// MarshalTriggerChannelSource, and an event trigger uses task.Channel; the parameters are
        /// cast with as and may be null.
        /// </summary>
        private StartTriggerRecordTaskResult StartTriggerRecord(StartAlarmTemplateTask task, MarshalTriggerBase mTrigger, StartTriggerInfo startTriggerInfo)
        {
            MarshalTriggerRecordParameters mParameters = mTrigger.Parameters as MarshalTriggerRecordParameters;

            MarshalChannel mChannel = null;

            MarshalTriggerRecordChannel mTriggerChannel = mTrigger as MarshalTriggerRecordChannel;
            if (mTriggerChannel != null)
            {
                MarshalTriggerChannelSource mSource =
                    mTriggerChannel.Source as MarshalTriggerChannelSource;
                if (mSource != null)
                {
                    mChannel = mSource.Channel;
                }
            }

            // Checked after the channel case, so for an event trigger the task's own channel is
            // the one passed on.
            MarshalTriggerRecordEvent mTriggerEvent = mTrigger as MarshalTriggerRecordEvent;
            if (mTriggerEvent != null)
            {
                mChannel = task.Channel;
            }

            return StartTriggerRecord(mChannel, mParameters, startTriggerInfo);
        }

        private StartTriggerRecordTaskResult StartTriggerRecord(MarshalChannel mChannel, MarshalTriggerRecordParameters mParameters, StartTriggerInfo startTriggerInfo)
        {
            // Recording needs both a channel and an assigned record folder; if either is missing
            // the trigger is skipped with a null result.
            if (mChannel == null || !mChannel.AssignedRecordFolderGuid.HasValue)
            {
                return null;
            }

            return StartTriggerRecordTask.RunSync(mChannel, mParameters, startTriggerInfo);            
        }

        #endregion

        #region Trigger Alarm

        /// <summary>
        /// Same channel resolution as the record path, but the parameters are read only after a
        /// channel is known.
        /// </summary>
        private StartTriggerAlarmTaskResult StartTriggerAlarm(StartAlarmTemplateTask task, MarshalTriggerBase mTrigger, StartTriggerInfo startTriggerInfo)
        {
            MarshalChannel mChannel = null;

            MarshalTriggerAlarmChannel mTriggerChannel = mTrigger as MarshalTriggerAlarmChannel;
            if (mTriggerChannel != null)
            {
                MarshalTriggerChannelSource mSource =
                    mTriggerChannel.Source as MarshalTriggerChannelSource;
                if (mSource != null)
                {
                    mChannel = mSource.Channel;
                }
            }

            MarshalTriggerAlarmEvent mTriggerEvent = mTrigger as MarshalTriggerAlarmEvent;
            if (mTriggerEvent != null)
            {
                mChannel = task.Channel;
            }

            return StartTriggerAlarm(mTrigger, mChannel, startTriggerInfo);
        }

        private StartTriggerAlarmTaskResult StartTriggerAlarm(MarshalTriggerBase mTrigger, MarshalChannel mChannel, StartTriggerInfo startTriggerInfo)
        {
            if (mChannel == null)
            {
                return null;
            }

            // Alarm triggers carry window parameters; any other parameter type becomes null here
            // and is passed on as is.
            MarshalTriggerWindowParameters mParameters = mTrigger.Parameters as MarshalTriggerWindowParameters;

            return StartTriggerAlarmTask.RunSync(mChannel, mParameters, startTriggerInfo);
        }

        #endregion

        #region Trigger Open Window

        /// <summary>
        /// The target is a surveillance grid taken from a MarshalTriggerSurvSource; any other
        /// source leaves it null.
        /// </summary>
        private void StartTriggerOpenWindow(StartAlarmTemplateTask task, MarshalTriggerBase mTrigger, StartTriggerInfo startTriggerInfo)
        {
            MarshalSurvGrid mSurvGrid = null;
            MarshalTriggerOpenWindow mTriggerOpenWindow = mTrigger as MarshalTriggerOpenWindow;
            if (mTriggerOpenWindow != null)
            {
                MarshalTriggerSurvSource mSource =
                    mTriggerOpenWindow.Source as MarshalTriggerSurvSource;
                if (mSource != null)
                {
                    mSurvGrid = mSource.SurvGrid;
                }
            }

            MarshalTriggerWindowParameters parameters = mTrigger.Parameters as MarshalTriggerWindowParameters;

            StartTriggerOpenWindow(mSurvGrid, parameters, startTriggerInfo);
        }

        private void StartTriggerOpenWindow(MarshalSurvGrid survGrid, MarshalTriggerWindowParameters parameters, StartTriggerInfo startTriggerInfo)
        {
            // Without a grid nothing opens, and this path reports no result either way.
            if (survGrid == null)
            {
                return;
            }

            StartTriggerOpenWindowTask.RunSync(survGrid, parameters, startTriggerInfo);
        }

        #endregion

        #region Trigger Play Sound

        /// <summary>
        /// Zero stands for no sound: presetNumber stays 0 when the source is not a
        /// MarshalTriggerSoundSource.
        /// </summary>
        private void StartTriggerPlaySound(StartAlarmTemplateTask task, MarshalTriggerBase mTrigger, StartTriggerInfo startTriggerInfo)
        {
            int presetNumber = 0;

            MarshalTriggerPlaySound mTriggerPlaySound = mTrigger as MarshalTriggerPlaySound;
            if (mTriggerPlaySound != null)
            {
                MarshalTriggerSoundSource mSource =
                    mTriggerPlaySound.Source as MarshalTriggerSoundSource;
                if (mSource != null)
                {
                    presetNumber = mSource.PresetNumber;
                }
            }

            MarshalTriggerSoundParameters parameters = mTrigger.Parameters as MarshalTriggerSoundParameters;

            StartTriggerPlaySound(presetNumber, parameters, startTriggerInfo);
        }

        private void StartTriggerPlaySound(int presetNumber, MarshalTriggerSoundParameters parameters, StartTriggerInfo startTriggerInfo)
        {
            // A preset number of 0, configured or left at the default above, skips playback; for
            // example a source with PresetNumber 3 plays preset 3, while a missing source plays
            // nothing.
            if (presetNumber == 0)
            {
                return;
            }

            StartTriggerPlaySoundTask.RunSync(presetNumber, parameters, startTriggerInfo);
        }

        #endregion

        #region Trigger Preset Transfer

        /// <summary>
        /// Resolves the channel the same way as the record path, with event triggers using
        /// task.Channel.
        /// </summary>
        private StartTriggerPresetTransferTaskResult StartTriggerPresetTransfer(StartAlarmTemplateTask task, MarshalTriggerBase mTrigger, StartTriggerInfo startTriggerInfo)
        {
            MarshalTriggerPresetTransferParameters mParameters = mTrigger.Parameters as MarshalTriggerPresetTransferParameters;

            MarshalChannel mChannel = null;

            MarshalTriggerPresetTransferChannel mTriggerChannel = mTrigger as MarshalTriggerPresetTransferChannel;
            if (mTriggerChannel != null)
            {
                MarshalTriggerChannelSource mSource =
                    mTriggerChannel.Source as MarshalTriggerChannelSource;
                if (mSource != null)
                {
                    mChannel = mSource.Channel;
                }
            }

            MarshalTriggerPresetTransferEvent mTriggerEvent = mTrigger as MarshalTriggerPresetTransferEvent;
            if (mTriggerEvent != null)
            {
                mChannel = task.Channel;
            }

            return StartTriggerPresetTransfer(mChannel, mParameters, startTriggerInfo);
        }

        private StartTriggerPresetTransferTaskResult StartTriggerPresetTransfer(MarshalChannel mChannel, MarshalTriggerPresetTransferParameters mParameters, StartTriggerInfo startTriggerInfo)
        {
            // Unlike recording, no record folder is checked; a channel alone is enough to start
            // the transfer.
            if (mChannel == null)
            {
                return null;
            }

            return StartTriggerPresetTransferTask.RunSync(mChannel, mParameters, startTriggerInfo);
        }

        #endregion
    }
}
