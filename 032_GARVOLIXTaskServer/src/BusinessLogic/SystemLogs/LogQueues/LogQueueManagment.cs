/*
 * Collects system log events and writes them to the database either at once or in timed batches.
 * StartAddSync builds a LogEvent and saves it in its own connection and transaction. StartAddAsync
 * only puts it on the shared LogQueueEvents singleton, which a RecurrentTask drains through
 * ExecuteQueue. Both paths go through SaveInDatabase, which fills in the user name, builds a
 * MarshalSystemLog from the configured event type and raises LogEvent after each write. Dispose
 * stops the timer and runs one last ExecuteQueue, so queued events are written before the instance
 * is marked disposed.
 */
using System;
using System.Data;

using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.Repository.Interfaces.SystemLogs;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.SystemLogs.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.SystemLogs.LogQueues.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.BusinessLogic.SystemLogs.LogQueues
{
    public class LogQueueManagment : Interfaces.ILogQueueManagment, IDisposable
    {
        #region Fields

        /// <summary>
        /// Static, so the re-entry guard in ExecuteQueue is shared by every instance of this class,
        /// not held per instance.
        /// </summary>
        private static bool _isExecute;
        private bool _isDisposed;
        
        /// <summary>
        /// Set to LogQueueEvents.Instance, so every instance and every caller of StartAddAsync uses
        /// one queue.
        /// </summary>
        private readonly Interfaces.ILogQueueEvents _gueue;
        private readonly ISystemLogRepository _systemLogRepository = 
            IoCServiceServer.Instance.Get<ISystemLogRepository>();
        private readonly IEventConcreteTypeImp _eventConcreteTypeImp =
            IoCServiceServer.Instance.Get<IEventConcreteTypeImp>();
        /// <summary>
        /// Taken by ExecuteQueue and again by SaveInDatabase on the same thread; Monitor locks are
        /// reentrant, so the nested lock does not block.
        /// </summary>
        private readonly object _lockObj = new object();

        private readonly IRecordingLoggerImp _logger;
        /// <summary>
        /// Stays null on a Satellite node, and Dispose checks for that before stopping it.
        /// </summary>
        private MarshalObjects.Utils.RecurrentTask _taskQueue;
        #endregion Fields

        #region  ILogQueueMagment members

        #region  Events

        /// <summary>
        /// Raised by OnLogEvent after each CreateCommand that does not throw, with the event type
        /// and the built MarshalSystemLog.
        /// </summary>
        public event EventHandler<LogQueuesEventArgs> LogEvent;
        #endregion  Events
        
        #endregion  ILogQueueMagment members

        #region Constructor
        
        public LogQueueManagment()
        {
            _gueue = LogQueueEvents.Instance;

            _logger = RecordingLoggerProvider.Create(GetType().Name, false);
            
            // Only a node that is not a Satellite runs the save timer; on a Satellite, queued events
            // are never written by this instance.
            if (TaskDispatcher.Instance != null && TaskDispatcher.Instance.NodeInformation.NodeType != MarshalObjects.Tasks.BpRunningNode.Type.Satellite)
            {
                // The configured interval is multiplied by 1000; for example, a value of 10 gives
                // 10000 between ExecuteQueue runs, in the unit RecurrentTask takes.
                _taskQueue = new RecurrentTask(ServerNodeParameters.Instance.ServerParameters.LogQueueEventsManagment_IntervalSave * 1000,
                    ExecuteQueue, "LogQueueManagment execute queue", true);
                _taskQueue.Start();
            }
        }
        
        #endregion Constructor 
        
        #region Public operators

        #region ILogQueueMagment Members

        public void StartAddSync(DateTime dateTime, SystemLogEventTypes systemLogEventType, string userName = null, string[] messageParameters = null, MarshalObjects.Marshal.Device.MarshalDevice device = null, MarshalObjects.Marshal.Device.MarshalChannel channel = null)
        {
            //  Fake bpl node can create logs!
            if (TaskDispatcher.Instance != null && TaskDispatcher.Instance.NodeInformation.NodeType == MarshalObjects.Tasks.BpRunningNode.Type.Satellite)
            {
                return;
            }

            // Each synchronous call opens its own connection and transaction, so the event is
            // committed before the method returns, independent of the queue.
            using (IDbConnection dbConnection = _systemLogRepository.GetConnection())
            {
                dbConnection.Open();
                using (IDbTransaction dbTransaction = dbConnection.BeginTransaction())
                {
                    try
                    {
                        SaveInDatabase(new LogEvent(dateTime, systemLogEventType, userName, messageParameters, device, channel), dbConnection, dbTransaction);
                        dbTransaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        // On failure the exception is logged at debug level and the transaction
                        // rolled back; nothing is rethrown to the caller.
                        _logger.Debug(Resource.UnsuccessfulAttemptSaveError, ex.Message);
                        _logger.Debug("StackTrace: {0}", ex.StackTrace);

                        dbTransaction.Rollback();
                    }
                }
            }
        }

        public void StartAddAsync(DateTime dateTime, SystemLogEventTypes eventType, string userName = null,  string[] messageParameters = null, MarshalObjects.Marshal.Device.MarshalDevice device = null, MarshalObjects.Marshal.Device.MarshalChannel channel = null)
        {
            //  Fake bpl node can create logs!
            if (TaskDispatcher.Instance != null && TaskDispatcher.Instance.NodeInformation.NodeType == MarshalObjects.Tasks.BpRunningNode.Type.Satellite)
            {
                return;
            }
            // Only queues the event; it reaches the database on the next ExecuteQueue run or on
            // Dispose.
            _gueue.Equeue(new LogEvent(dateTime, eventType, userName, messageParameters,device, channel));
        }

        #endregion ILogQueueMagment Members

        #endregion Public operators

        #region Private operators
        
        /// <summary>
        /// Runs under _lockObj, so a synchronous save and a batch run never write at the same time
        /// through this instance.
        /// </summary>
        private void SaveInDatabase(ILogEvent logEvent, IDbConnection connection, IDbTransaction transaction)
        {
            lock (_lockObj)
            {
                //  589 : set user name.
                var userName = logEvent.UserName;
                // A null or empty name from the caller falls back to the current client login.
                if (string.IsNullOrEmpty(userName))
                {
                    userName = ContextDataHelper.GetClientLogin();
                }

                //  589 : Pass user name.
                MarshalSystemLog systemLog = CreateSystemLogEntity(logEvent.DateTime, logEvent.EventType, userName,
                                                                                  logEvent.MessageParameters, logEvent.Device, logEvent.Channel);
                try
                {
                    // An exception here is logged and swallowed, so the caller's transaction can
                    // still commit and LogEvent is not raised for this event.
                    _systemLogRepository.CreateCommand(systemLog, connection, transaction);

                    OnLogEvent(new LogQueuesEventArgs(logEvent.EventType, systemLog));
                }
                catch(Exception ex)
                {
                    Logger.Write(Resource.Error + " EF is systemLog. Channel = " + systemLog.Channel + " username = " + systemLog.Username
                    + " message = " + systemLog.Message + " device = " + systemLog.Device + " eventType = " + systemLog.EventConcreteTypeGuid + " dateTime = " + systemLog.Date + " stackTrace = " +  ex.StackTrace);
                }
            }
        }
        
        /// <summary>
        /// Wrights a system log into database
        /// </summary>
        private void ExecuteQueue()
        {
            // Checked before the lock: a tick that arrives while a batch is running returns at
            // once instead of waiting, and after Dispose no further batch runs.
            if(_isExecute || _isDisposed) 
                return;

            _isExecute = true;
            lock (_lockObj)
            {
                try
                {
                    _logger.Debug(Resource.SaveQueueDatabaseTimer, _gueue.Count());

                    //  Caution!!! Can not be serialized.
                    using (IDbConnection dbConnection = _systemLogRepository.GetConnection())
                    {
                        dbConnection.Open();
                        using (IDbTransaction dbTransaction = dbConnection.BeginTransaction())
                        {
                            try
                            {
                                // GetAll empties the queue before any save, so events queued
                                // during this batch wait for the next run; drained events are not
                                // put back if the transaction rolls back.
                                foreach (ILogEvent logEvent in _gueue.GetAll())
                                {
                                    //  Execute sql query.
                                    try
                                    {
                                        // Per-event failures are caught here so one failing event
                                        // does not stop the rest of the batch.
                                        SaveInDatabase(logEvent, dbConnection, dbTransaction);
                                    }
                                    catch (Exception ex)
                                    {
                                        _logger.Error(Resource.UnsuccessfulAttemptToSave +
                                                     " Channel = " + logEvent.Channel + 
                                                     " username = " + logEvent.UserName + 
                                                     " message = " + logEvent.MessageParameters + 
                                                     " device = " + logEvent.Device + 
                                                     " eventType = " + logEvent.EventType + 
                                                     " dateTime = " + logEvent.DateTime + 
                                                     " stackTrace = " + ex.StackTrace);                                        
                                    }
                                }

                                // All drained events are committed together in one transaction.
                                dbTransaction.Commit();
                            }
                            catch (Exception e)
                            {
                                _logger.Debug(Resource.UnsuccessfulAttemptSaveError, e.Message);
                                _logger.Debug("StackTrace: {0}", e.StackTrace);
                                dbTransaction.Rollback();
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    _logger.Debug(Resource.RecordingQueueEventsStrategy_Error, e.Message);
                    _logger.Debug("StackTrace: {0}", e.StackTrace);
                }
                finally
                {
                    // Reset in finally so a failed batch does not block later timer ticks.
                    _isExecute = false;
                }
            }
        }
        
        /// <summary>
        /// Returns null when no event concrete type is found for the numeric value of
        /// systemLogEventType; otherwise the entity gets a new Guid, the given date and user name,
        /// and the composed message.
        /// </summary>
        private MarshalSystemLog CreateSystemLogEntity(DateTime dateTime, SystemLogEventTypes systemLogEventType, string userName, string[] messageParameters = null, MarshalObjects.Marshal.Device.MarshalDevice device = null, MarshalObjects.Marshal.Device.MarshalChannel channel = null)
        {
            // Find message format in configuration.
            var eventConcreteType = _eventConcreteTypeImp.GetById((int)systemLogEventType);
            if (eventConcreteType == null)
                return null;

            // Формриуем лог-сообщение собщая MessageStringFormat и MessageParameters:
            var message = ComposeMessage(eventConcreteType.MessageStringFormat, messageParameters);
            
            var systemLog = new MarshalSystemLog(ServerNodeParameters.Instance.CurrentServer)
                                {
                                    Guid = Guid.NewGuid(),
                                    Date = dateTime,
                                    Message = message,
                                    EventConcreteTypeGuid = eventConcreteType.Guid,
                                    Username = userName
                                };

            // Device and channel names are copied only when those objects are given; otherwise the
            // fields keep what the MarshalSystemLog constructor set.
            if (device != null)
            {
                systemLog.Device = device.Name;
            }
            if (channel != null)
            {
                systemLog.Channel = channel.Name;
            }

            return systemLog;
        }

        private string ComposeMessage(string messageStringFormat, params string[] messageParameters)
        {
            string result = null;
            // With no parameters the format string is returned unchanged, so any placeholders such
            // as {0} stay in the message text.
            if (messageParameters == null || messageParameters.Length == 0)
            {
                return messageStringFormat;
            }

            // Copies the strings into an object array so String.Format receives them as separate
            // format arguments.
            var objParam = new object[messageParameters.Length];
            for (int i = 0; i < messageParameters.Length; i++)
                objParam[i] = messageParameters[i];
            try
            {
                // For example, format "Kept {0} days" with parameters ["30"] gives "Kept 30 days";
                // a format using {1} with only one parameter throws FormatException, and the
                // method then returns null.
                result = String.Format(messageStringFormat, objParam);
            }
            catch (FormatException)
            {
            }
            return result;
        }

        private void OnLogEvent(LogQueuesEventArgs logIssueEventArgs)
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // handler list even if a subscriber is removed in between.
            EventHandler<LogQueuesEventArgs> handler = LogEvent;
            if (handler != null) handler(this, logIssueEventArgs);
        }
        #endregion Private operators
        /// <summary>
        /// Stops the timer first so no tick overlaps the final flush, then runs ExecuteQueue before
        /// setting _isDisposed, because ExecuteQueue returns at once when that flag is set.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // A second call returns here, so the flush and the logger disposal happen once.
                if (_isDisposed)
                {
                    return;
                }

                //Dispose timer.
                if (_taskQueue != null)
                {
                    _taskQueue.Stop();
                    _taskQueue = null;
                }

                //Save log: the events still queued (the server's exit record among them).
                ExecuteQueue();
                _isDisposed = true;

                if (_logger != null)
                {
                    _logger.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Any failure during disposal goes to the static Logger and is not rethrown.
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
            }
        }
    }
}
