/*
 * Tracks manual recording per user and per video channel. A static nested dictionary, keyed first
 * by user Guid and then by channel Guid, holds one ManualRecordController for each pair. When
 * recording starts, the controller builds one archive event and hands it to the archive manager.
 * On stop it stamps the event's stop time and hands the same event back. GetManualRecordController
 * returns the controller for a pair, creating and registering it on first use, while Stop and
 * StopAll stop controllers and drop them from the dictionary. ManualRecordControllerHelper keeps
 * the first non-null manager passed to Initialize, and StopAllRecords throws until one has been
 * stored.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.ArchiveService.Manager.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Converters;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive
{
    public class RecordEventArgs : EventArgs
    {
        public long ChannelId { get; set; }
    }

    /// <summary>
    /// Класс предоставляет контроллер ручной записи для видео канала
    /// 
    /// </summary>
    class ManualRecordController : IManualRecordController
    {
        readonly MarshalChannel _channel;
        /// <summary>
        /// Owner of this controller; StopRecord ignores calls carrying any other user's Guid.
        /// </summary>
        readonly Guid _userGuid;


        /// <summary>
        /// True from StartRecord until the next effective stop; it keeps a second start from
        /// creating a new event and keeps a stop without a start from touching a null event.
        /// </summary>
        bool _isRecStarted;
        readonly IArchiveManager _archiveManager;

        /// <summary>
        /// Event built by the latest StartRecord. InternalStop sets StopTime on this same object
        /// and sends it to StopAsync, so a stop is only meaningful after a start.
        /// </summary>
        MarshalArchiveEvent _evnt;

        /// <summary>
        /// Private, so controllers are created only inside this class; here that is the nested
        /// manager, which registers each one in the shared dictionary.
        /// </summary>
        ManualRecordController(MarshalChannel channel, Guid userGuid, IArchiveManager archiveManager)
        {
            _channel = channel;

            _userGuid = userGuid;

            _archiveManager = archiveManager;
        }

        /// <summary>
        /// Начать ручную запись
        /// </summary>
        public void StartRecord()
        {
            // A repeated start while recording returns early, so the first event and its start
            // time stay in effect.
            if(_isRecStarted)
                return;

            
            _evnt = ArchiveEventHelper.Create(_channel, DateTime.Now, null, MarshalRecordEventType.ManualRecord);
            // The flag is set before StartAsync is called, so IsRecorded reports true as soon as
            // the request is issued.
            _isRecStarted = true;
            _archiveManager.StartAsync(_evnt);

        }

        /// <summary>
        /// Остановить ручную запись
        /// </summary>
        public void StopRecord(Guid userGuid)
        {
            // The manager always passes the user Guid under which the controller was stored, and
            // that is the Guid it was built with, so its calls pass this check.
            if (userGuid != _userGuid)
                return;
            
            InternalStop();
        }

        void InternalStop()
        {
            // Stopping twice sends only one StopAsync for the event, because the second call finds
            // the flag already false.
            if (_isRecStarted == false)
                return;

            _isRecStarted = false;
            // Local time, matching the local DateTime.Now used as the start time in StartRecord.
            _evnt.StopTime = DateTime.Now;
            _archiveManager.StopAsync(_evnt);

        }


        /// <summary>
        /// записываем ли сейчас
        /// </summary>
        /// <returns></returns>
        public bool IsRecorded()
        {
            return _isRecStarted;
        }

        /// <summary>
        /// Класс предоставляет контроллер ручной записи для видео канала
        /// 
        /// </summary>
        internal sealed class ManualRecordControllerManager
        {
            //Коллекция всех контроллеров ручной записи по количеству клиентов
            static readonly Dictionary<Guid, Dictionary<Guid, IManualRecordController>> ControllerCollection = new Dictionary<Guid, Dictionary<Guid, IManualRecordController>>();


            readonly IArchiveManager _archiveManager;
            /// <summary>
            /// Static like the dictionary, so every manager instance serializes on one lock for the
            /// one shared collection.
            /// </summary>
            static readonly object _lockObj = new object();

            public ManualRecordControllerManager(IArchiveManager archiveManager)
            {
                _archiveManager = archiveManager;
            }

            /// <summary>
            /// Stops every controller of the user and then removes the user's entire entry, so
            /// later requests for that user get new controllers; an unknown user is ignored.
            /// </summary>
            public void StopAll(Guid userGuid)
            {
                // This method, Stop and GetManualRecordController all change the same static
                // dictionary under _lockObj.
                lock (_lockObj)
                {
                    if (ControllerCollection.ContainsKey(userGuid))
                    {
                        foreach (var contrl in ControllerCollection[userGuid])
                        {
                            contrl.Value.StopRecord(userGuid);
                        }

                        ControllerCollection.Remove(userGuid);
                    }
                }
            }

            public void Stop(MarshalChannel channel, Guid userGuid)
            {
                // The lock statement has no braces and guards the whole if statement that follows.
                lock (_lockObj)
                if (ControllerCollection.ContainsKey(userGuid))
                {
                    if (ControllerCollection[userGuid].ContainsKey(channel.Guid))
                    {

                        var recordController = ControllerCollection[userGuid][channel.Guid];
                        recordController.StopRecord(userGuid);
                        // StopRecord was called with the owning Guid, so the flag is false here
                        // and the controller is removed; the user's inner dictionary stays, even
                        // when it becomes empty.
                        if (recordController.IsRecorded() == false)
                        {
                            ControllerCollection[userGuid].Remove(channel.Guid);
                        }
                    }
                }
            }

            /// <summary>
            /// Returns one shared controller per user and channel pair. For example, two calls for
            /// user U and channel A first store {U: {A: c1}} and return c1, then return that same
            /// c1.
            /// </summary>
            public IManualRecordController GetManualRecordController(MarshalChannel channel, Guid userGuid)
            {
                lock (_lockObj)
                {
                    var newChannel = channel;

                    // A new controller is built on every call; when an existing one is returned,
                    // this object is simply dropped, and its constructor only stores fields.
                    var oManualArchiveController = new ManualRecordController(newChannel, userGuid,
                                                                              _archiveManager);
                    
                    //Создана коллекция пользователя в коллекции контроллеров ручной записи
                    if (ControllerCollection.ContainsKey(userGuid))
                    {
                        var dictionController = ControllerCollection[userGuid];
                        //контрллер существует в коллекции
                        if (dictionController.ContainsKey(newChannel.Guid))
                        {
                            //вернем его
                            return dictionController[newChannel.Guid];
                        }
                        //добавляем контроллер в коллекцию контроллеров ручной записи
                        ControllerCollection[userGuid].Add(newChannel.Guid, oManualArchiveController);
                        

                    }
                    else
                    {
                        // The first controller for a user also creates that user's inner
                        // dictionary.
                        ControllerCollection.Add(userGuid, new Dictionary<Guid, IManualRecordController>()
                                                               {
                                                                   {newChannel.Guid, oManualArchiveController}
                                                               });
                      
                    }
                    //вернем новый контроллер
                    return oManualArchiveController;
                }
            }
        }
    }

    public static class ManualRecordControllerHelper
    {
        /// <summary>
        /// Остановить все ручные записи
        /// </summary>
        /// <param name="userGuid"></param>
        public static void StopAllRecords(Guid userGuid)
        {
            // Without a prior Initialize, this throws ArgumentNullException instead of silently
            // doing nothing.
            if (_manualRecordControllerManager != null)
            {
                _manualRecordControllerManager.StopAll(userGuid);
            }
            else
            {
                throw new ArgumentNullException("manualRecordControllerManager");
            }
        }


        /// <summary>
        /// The field is written only while it is null, so the first non-null manager is kept and
        /// later ones are ignored; the lock stops two concurrent first calls from both writing.
        /// </summary>
        internal static void Initialize(ManualRecordController.ManualRecordControllerManager manualRecordControllerManager)
        {
            lock (Lockobj)
            {
                if (_manualRecordControllerManager == null)
                {
                    _manualRecordControllerManager = manualRecordControllerManager;
                }
            }
        }

        static readonly object Lockobj = new object();
        /// <summary>
        /// Read by StopAllRecords without taking Lockobj.
        /// </summary>
        static ManualRecordController.ManualRecordControllerManager _manualRecordControllerManager;

    }
}
