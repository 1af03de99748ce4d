using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ServiceModel.Channels;

using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.Wcf.Holders;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.Task.Core.Tasks;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.Task.Core.NodeBase.DiscoveryBase
{
    /// <summary>
    /// ServerAvailabilityDispatcher - класс, который периодически (каждую секунду) проверяет доступность сервера
    /// и если он недоступен, то начинает его поиск по UDP
    /// </summary>
    public class ServerAvailabilityDispatcher
    {
        //interval - интервал работы
        private int _interval = 1000;
        //_countTry - кол-во попыток перед рассылкой событий NodeStateChanged с IsActive = false
        private int _countTry;
        //Recurrent задача
        private RecurrentTask _availabilityServerTask;
        //_notAvailableServers - пул проверяемых серверов (не пингующихся)
        private readonly ConcurrentDictionary<ServerMetadata, LostConnectionInfo> _notAvailableServers = new ConcurrentDictionary<ServerMetadata, LostConnectionInfo>();
        //_intervalLost - интервал, при котором сервер еще не считается потерянным
        private int _intervalLost = 30000;
        //Обработчик проверки
        private Func<ServerMetadata, bool> _pollAction;
        //Список серверов
        private ServerHolder _holder;
        //Обновлятор Ip
        private IUpdaterServerIp _updaterServerIp;
        //Начата ли проверка серверов по UDP
        private bool _isStartedFindServer = false;

        protected ServerAvailabilityDispatcher()
        {
            
        }

        public static readonly ServerAvailabilityDispatcher Instance = new ServerAvailabilityDispatcher();

        /// <summary>
        /// Запуск RecurrantTask для проверки доступности серверов
        /// </summary>
        /// <param name="pollAction">Обработчик доступности</param>
        /// <param name="interval">Интервал Task, по умолчанию 1секунда</param>
        /// <param name="countTry">Кол-во попыток</param>
        /// <param name="intervalLost">Интервал обнаружения серверов по UDP</param>
        /// <param name="holder">Список серверов</param>
        /// <param name="updaterServerIp">Обновлятор ip</param>
        public void Start(Func<ServerMetadata, bool> pollAction, ServerHolder holder, IUpdaterServerIp updaterServerIp,  int interval = 1000, int intervalLost = 30000, int countTry = 1 )
        {
            if (_availabilityServerTask != null)
            {
                return;
            }
            
            _pollAction = pollAction;
            _holder = holder;
            _updaterServerIp = updaterServerIp;
            _interval = interval;
            _intervalLost = intervalLost;
            _countTry = countTry;

            _availabilityServerTask = new RecurrentTask(_interval, PollInternal, "availability network servers for client", false);
            _availabilityServerTask.Start();
        }

        /// <summary>
        /// Проверка доступности серверов (вызывается каждую Секунду)
        /// </summary>
        protected void PollInternal()
        {
            foreach (var serverMetadata in _holder.GetAll())
            {
                var lastState = serverMetadata.IsActive;
                var isRaiseEvent = false;
                try
                {
                    var isPing = PollSatelliteInternal(serverMetadata);
                    if (isPing && !string.IsNullOrEmpty(serverMetadata.Address))
                    {
                        serverMetadata.IsActive = true;
                        _holder.SetActive(serverMetadata.ServerId);
                        RemoveFromNotAvailableServers(serverMetadata);
                    }
                    else
                    {
                        serverMetadata.IsActive = false;
                        _holder.SetInactive(serverMetadata.ServerId);
                        AddToNotAvailableServers(serverMetadata);
                    }
                }
                catch
                {
                    serverMetadata.IsActive = false;
                    _holder.SetInactive(serverMetadata.ServerId);
                    AddToNotAvailableServers(serverMetadata);
                }
                finally
                {
                    //Если сервер был ранее недоступен, а сейчас доступен, то рассылаем событие в Event Task, что состояние изменилось
                    //Или сервер ни разу не пинговался и определено кол-во попыток получилось, то тоже рассылаем событие в Event Task, что сервер недоступен
                    if ((!lastState && serverMetadata.IsActive) || CanRaiseNotAvalaibleState(serverMetadata))
                    {
                        var ts = new NodeStateChanged(serverMetadata.ServerId, serverMetadata.IsActive);
                        EventProducer.Instance.EnqueueEvent(ts);
                        isRaiseEvent = true;
                    }
                }

                if (isRaiseEvent)
                {
                    SetRaiseEventForServer(serverMetadata);
                }
            }
            //Проверяем список не найденных серверов по UDP
            FindServerByUdp();
        }


        /// <summary>
        /// Добавление сервера в список недоступных
        /// </summary>
        private void AddToNotAvailableServers(ServerMetadata serverMetadata)
        {
            if (_notAvailableServers.ContainsKey(serverMetadata))
            {
                _notAvailableServers[serverMetadata].TryConnection += 1;
            }
            else if(!_notAvailableServers.ContainsKey(serverMetadata) && _updaterServerIp.CanUpdate(serverMetadata))
            {
                _notAvailableServers.TryAdd(serverMetadata, new LostConnectionInfo(DateTime.Now));
            }
        }
        /// <summary>
        /// Удаление сервера из списка недоступных
        /// </summary>
        private void RemoveFromNotAvailableServers(ServerMetadata serverMetadata)
        {
            if (_notAvailableServers.ContainsKey(serverMetadata))
            {
                LostConnectionInfo v;
                _notAvailableServers.TryRemove(serverMetadata, out v);
            }
        }
        
        /// <summary>
        /// Проверка сервера, что можно разослать событие в Event Task, что сервер недоступен
        /// </summary>
        private bool CanRaiseNotAvalaibleState(ServerMetadata serverMetadata)
        {
            try
            {
                if (serverMetadata.IsActive)
                {
                    return false;
                }
                var serverFirst = _notAvailableServers.Keys.FirstOrDefault(item => item.ServerId == serverMetadata.ServerId);
                if (serverFirst == null && _countTry == 1)
                {
                    return true;
                }
                if (serverFirst != null)
                {
                    var valueServerLostInfo = _notAvailableServers[serverFirst];
                    return valueServerLostInfo.TryConnection >= _countTry && valueServerLostInfo.IsRaiseEvent == false;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
            }
            return false;
        }

        //Установить флаг, что событие о недоступности сервера разослано
        private void SetRaiseEventForServer(ServerMetadata serverMetadata)
        {
            try
            {
                if (_notAvailableServers.ContainsKey(serverMetadata))
                {
                    _notAvailableServers[serverMetadata].IsRaiseEvent = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }
        }
       
        /// <summary>
        /// Найти сервер по UDP (Отдельный поток)
        /// </summary>
        private void FindServerByUdp()
        {
            // Mono's UDP discovery answers no probe (UdpDiscoveryNodeItem): there a lost server keeps its address,
            // where the poll finds it again once it answers.
            if (_isStartedFindServer || _notAvailableServers.Count == 0 || Type.GetType("Mono.Runtime") != null)
            {
                return;
            }
            _isStartedFindServer = true;
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    //Серверы, которые не пингуются дольше _intervalLost
                    var notAvailableServers =
                        (from pair in _notAvailableServers
                            where (DateTime.Now - pair.Value.Date).TotalMilliseconds >= _intervalLost
                            select pair.Key).ToList();

                    foreach (var item in notAvailableServers)
                    {
                        try
                        {
                            item.ResetSettings();
                            NetworkContext netContext;
                            if (_updaterServerIp.FindAndUpdateUrl(item, out netContext, 5000))
                            {
                                //Чтобы разослалось оповещение об IsActive
                                _holder.Remove(item.ServerId);
                                _holder.RegisterOrUpdate(item);
                                RemoveFromNotAvailableServers(item);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.Message);
                }
                finally
                {
                    _isStartedFindServer = false;
                }
            });
        }

        /// <summary>
        /// Вызов обработчика проверки доступности
        /// </summary>
        protected bool PollSatelliteInternal(ServerMetadata serverMetadata)
        {
            return _pollAction != null && _pollAction(serverMetadata);
        }
    }
}
