/*
 * Wraps a vendor's device calls, which subclasses supply as the abstract *Internal methods, in one
 * shared pattern. Each operation has two overloads. Without a session, it only reads the last
 * result kept in the settings holder, under a KeySettings made of result type, device Guid and,
 * where relevant, channel and stream type. With a session, it checks that the session succeeded,
 * runs the vendor call under a named SettingsHybridLocker, stores the result in the holder and
 * returns it. Failures caught on the way become a logged, failed result with the elapsed time and
 * message. Writes first drop the affected channels' cached settings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using GARVOLIX.PluginCore.Base.Settings.Holders;
using GARVOLIX.PluginCore.Base.Settings.Lockers;
using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Connect;
using GARVOLIX.PluginCore.Info.Ptz;
using GARVOLIX.PluginCore.Info.Settings;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.DeviceInformation;
using GARVOLIX.PluginCore.Results.Ptz;
using GARVOLIX.PluginCore.Results.Settings;

namespace GARVOLIX.PluginCore.Base.Settings
{
    /// <summary>
    /// TH is the holder that carries results from the session overloads to the no-session
    /// overloads; TSID is the session id type, which appears in every lock name and in
    /// AutoCloseSessionId.
    /// </summary>
    public abstract class BaseDeviceSettings<TH, TSID> : IBaseDeviceSettings<TSID>, IDisposable
        where TH : class, IBaseSettingsHolder
    {
        /// <summary>
        /// Being static in a generic class, the logger is shared by all instances of one closed
        /// type (each TH, TSID pair), not kept per instance.
        /// </summary>
        protected static Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// The cache shared by both overload families: session calls write to it through
        /// AddResultInHolder and the no-session overloads read it with GetByKey. The constructor
        /// does not null-check it, so a null holder shows up at the first cached read or write.
        /// </summary>
        protected readonly TH _settingsHolder;
        /// <summary>
        /// Read and set only in Dispose; it is volatile so a flag set on one thread is seen by
        /// another.
        /// </summary>
        private volatile bool _isDisposed;

        /// <summary>
        /// Рекомендуемый номер порта для rtsp-подключения. 
        /// </summary>
        public const int DefaultRtspPort = 554;

        protected abstract int VendorId { get; }

        #region Device information

        /// <summary>
        /// The vendor query for a whole device. It runs inside the GetDeviceInformation lock, and
        /// its result is cached per device Guid with no channel.
        /// </summary>
        protected abstract DeviceInformationResult GetDeviceInformationInternal(ISessionStartResult<TSID> session, CancellationToken token);


        /// <summary>
        /// Unlike the other hooks this one is public; GetPtzInformationAsync caches its result per
        /// device Guid and channel number.
        /// </summary>
        public abstract PtzInformationResult GetPtzInformationInternal(ISessionStartResult<TSID> session, PtzInformationInfo ptzInfo, CancellationToken token);


        /// <summary>
        /// Besides GetStreamRtspLinkAsync, FillRtspLinks also calls this directly, once per channel
        /// and stream, outside any lock and without caching, keeping only the RtspLink of each
        /// result.
        /// </summary>
        public abstract RtspInformationResult GetStreamRtspLinkInternal(ISessionStartResult<TSID> session, RtspInformationInfo rtspInformationInfo, CancellationToken token);

        #endregion


        #region Setting information

        /// <summary>
        /// Serves both the EncodeSettings and CodecSettings templates, and its result is the only
        /// settings read that is cached with a channel number.
        /// </summary>
        protected abstract SettingsInformationResult GetEncodingInformationInternal(ISessionStartResult<TSID> session, SettingsInformationInfo settingsInfo, CancellationToken token);

        /// <summary>
        /// Runs only after the cached SettingsInformationResult entries for every channel in
        /// ChannelsNumbers have been removed.
        /// </summary>
        protected abstract SetSettingsInformationResult SetEncodingInformationInternal(ISessionStartResult<TSID> session, SetSettingsInformationInfo setSettingsInfo, CancellationToken token);


        /// <summary>
        /// Its result is cached under the same key as the Time and Maintenance reads, since none of
        /// the three carries a channel number.
        /// </summary>
        protected abstract SettingsInformationResult GetAccountInformationInternal(ISessionStartResult<TSID> session, SettingsInformationInfo settingsInfo, CancellationToken token);

        /// <summary>
        /// Chosen when the AccountAction value is exactly "CREATE", and UpdateUserPasswordInternal
        /// when it is exactly "UPDATE".
        /// </summary>
        protected abstract SetSettingsInformationResult CreateUserInternal(ISessionStartResult<TSID> session, SetSettingsInformationInfo setSettingsInfo, CancellationToken token);

        /// <summary>
        /// The match is case-sensitive: an AccountAction of "update" matches neither branch and
        /// ends as a failed result for every channel.
        /// </summary>
        protected abstract SetSettingsInformationResult UpdateUserPasswordInternal(ISessionStartResult<TSID> session, SetSettingsInformationInfo setSettingsInfo, CancellationToken token);


        protected abstract SettingsInformationResult GetTimeInformationInternal(ISessionStartResult<TSID> session, SettingsInformationInfo settingsInfo, CancellationToken token);

        /// <summary>
        /// Chosen when TimeAction is "CLIENT". UpdateTime can move the supplied date and time
        /// forward by the wait since editing began before a subclass sends them.
        /// </summary>
        protected abstract SetSettingsInformationResult SetTimeInternal(ISessionStartResult<TSID> session, SetSettingsInformationInfo setSettingsInfo, CancellationToken token);

        /// <summary>
        /// Chosen when TimeAction is "NTP"; any other or missing action reaches the
        /// ArgumentOutOfRangeException and becomes a failed result.
        /// </summary>
        protected abstract SetSettingsInformationResult SetNtpInternal(ISessionStartResult<TSID> session, SetSettingsInformationInfo setSettingsInfo, CancellationToken token);


        /// <summary>
        /// Maintenance reads and writes need no action key; the template type alone selects these
        /// two hooks.
        /// </summary>
        protected abstract SettingsInformationResult GetMaintenanceInternal(ISessionStartResult<TSID> session, SettingsInformationInfo settingsInfo, CancellationToken token);

        protected abstract SetSettingsInformationResult SetMaintenanceInternal(ISessionStartResult<TSID> session, SetSettingsInformationInfo setSettingsInfo,
            CancellationToken token);

        #endregion

        protected BaseDeviceSettings(TH settingsHolder)
        {
            _settingsHolder = settingsHolder;
        }



        #region Device information

        /// <summary>
        /// A cache-only read with no device traffic and no lock. It returns whatever the last
        /// vendor result stored for this device Guid held; failed results built in the catch blocks
        /// are never stored.
        /// </summary>
        public Task<DeviceInformationResult> GetDeviceInformationAsync(DeviceInformationInfo informationInfo, CancellationToken token)
        {
            var keys = new KeySettings(typeof (DeviceInformationResult),
                informationInfo.DeviceInfo.Guid);
            var infoResult = _settingsHolder.GetByKey<DeviceInformationResult>(keys);
            return infoResult.InTask();
        }

        /// <summary>
        /// Получает информацию о устройстве
        /// </summary>
        /// <param name="session">Сессия</param>
        /// <param name="token"></param>
        public Task<DeviceInformationResult> GetDeviceInformationAsync(ISessionStartResult<TSID> session, CancellationToken token)
        {
            // Started first so that a failure result can report how long the call ran before it
            // failed.
            var successWatch = new Stopwatch();
            successWatch.Start();

            try
            {
                // A session that failed to start is turned into an exception here, so the catch
                // below builds the same failed result as for any other error.
                if (!session.ExecuteResult.IsSuccess)
                {
                    var deviceInfo = session.SessionKey.DeviceInfo;
                    var exceptionSessionNotExist = string.Format(PluginCoreResources.BaseDeviceSettings_SesionNotExist, deviceInfo);
                    throw new Exception(exceptionSessionNotExist);
                }

                // The name holds only the session id, so two device-information requests on one
                // session share it, while different sessions get separate names.
                var lockNameString = string.Format("GetDeviceInformation_{0}", session.SessionId);
                using (var locker = new SettingsHybridLocker(lockNameString, token, false))
                {
                    // The lambda runs the vendor query and caches it under
                    // (DeviceInformationResult, Guid) before returning it, so a later cache-only
                    // call sees the same object.
                    return locker.EnterAsync(cancelToken =>
                    {
                        var result = GetDeviceInformationInternal(session, cancelToken);
                        AddResultInHolder(typeof(DeviceInformationResult), result,
                            session.SessionKey.DeviceInfo.Guid);
                        return result;
                    });
                }
            }
            catch (Exception e)
            {
                _logger.Error("{0}, {1}. Message:{2}", session.SessionKey.DeviceInfo,
                              session.SessionKey.StreamInfo, e.Message);
                var info = new DeviceInformationInfo(session.SessionKey.DeviceInfo);
                var exec = new TaskExecuteResult(successWatch.Elapsed, e.Message); 
                // The failed result has a null payload and a fresh info object built from the
                // session's device.
                var failWaitTaskResult = new DeviceInformationResult(info, null, exec);
                return failWaitTaskResult.InTask();
            }
            finally
            {
                successWatch.Stop();
            }
        }

        #endregion

        #region Ptz information

        /// <summary>
        /// Получает информацию о PTZ
        /// </summary>
        /// <param name="ptzInfo">Информация о PTZ</param>
        /// <param name="token"></param>
        public Task<PtzInformationResult> GetPtzInformationAsync(PtzInformationInfo ptzInfo, CancellationToken token)
        {
            // Keyed by device Guid and channel number, matching what the session overload stores,
            // so one channel never reads another channel's entry.
            var keys = new KeySettings(typeof (PtzInformationResult), ptzInfo.DeviceInfo.Guid, ptzInfo.ChannelNumber);
            var finalResult = _settingsHolder.GetByKey<PtzInformationResult>(keys);
            return finalResult.InTask();
        }


        /// <summary>
        /// Получает информацио о PTZ
        /// </summary>
        /// <param name="session">Сессия</param>
        /// <param name="ptzInfo">Информация о PTZ</param>
        /// <param name="token"></param>
        public Task<PtzInformationResult> GetPtzInformationAsync(ISessionStartResult<TSID> session, PtzInformationInfo ptzInfo, CancellationToken token)
        {
            var successWatch = new Stopwatch();
            successWatch.Start();

            try
            {

                if (!session.ExecuteResult.IsSuccess)
                {
                    var deviceInfo = session.SessionKey.DeviceInfo;
                    var exceptionSessionNotExist = string.Format(PluginCoreResources.BaseDeviceSettings_SesionNotExist, deviceInfo);
                    throw new Exception(exceptionSessionNotExist);
                }

                //исключаем случай, когда человек выберет несколько потоков

                var lockNameString = string.Format("GetPtzInformation_{0}_{1}_{2}",
                    session.SessionId, ptzInfo.DeviceInfo, ptzInfo.ChannelNumber);
                // The lock name holds the session id, device and channel, so requests for
                // different channels of one device on the same session do not share it.
                using (var locker = new SettingsHybridLocker(lockNameString, token, false))
                {
                    return locker.EnterAsync(cancelToken =>
                    {
                        var result = GetPtzInformationInternal(session, ptzInfo, cancelToken);
                        AddResultInHolder(typeof(PtzInformationResult),
                            result, ptzInfo.DeviceInfo.Guid, ptzInfo.ChannelNumber);
                        return result;
                    });
                }
            }
            catch (Exception e)
            {
                _logger.Error("{0}, {1}. Message:{2}", session.SessionKey.DeviceInfo,
                              session.SessionKey.StreamInfo, e.Message);
                
                var exec = new TaskExecuteResult(successWatch.Elapsed, e.Message);
                // Unlike the device-information path, the failed result echoes the caller's
                // ptzInfo object instead of building a new one.
                var failWaitTaskResult = new PtzInformationResult(ptzInfo, null, exec);
                return failWaitTaskResult.InTask();
            }
            finally
            {
                successWatch.Stop();
            }
        }

        #endregion


        #region Setting information

        /// <summary>
        /// Получение настроек устройства.
        /// </summary>
        /// <param name="informationInfo">Информация о параметрах настроек.</param>
        public Task<SettingsInformationResult> GetSettingsInformationAsync(SettingsInformationInfo informationInfo,
            CancellationToken token)
        {
            // Only channel-scoped templates get a channel in the key. For example, an
            // EncodeSettings request for channel 2 reads (SettingsInformationResult, Guid, 2).
            // Account, Time and Maintenance requests all read (SettingsInformationResult, Guid,
            // null), so they share one entry per device that holds whichever of them was read
            // last.
            int? objectNo = null;
            if ((informationInfo.TemplateTypeGuid == SettingsTypes.EncodeSettings) ||
                (informationInfo.TemplateTypeGuid == SettingsTypes.CodecSettings))
            {
                objectNo = informationInfo.ChannelNumber;
            }
            var keys = new KeySettings(typeof (SettingsInformationResult), informationInfo.DeviceInfo.Guid, objectNo);
            var infoResult = _settingsHolder.GetByKey<SettingsInformationResult>(keys);
            return infoResult.InTask();
        }

        /// <summary>
        /// Получение настроек устройства.
        /// </summary>
        /// <param name="session">Сессия</param>
        /// <param name="settingsInfo">Информация о параметрах настроек.</param> 
        public Task<SettingsInformationResult> GetSettingsInformationAsync(ISessionStartResult<TSID> session, SettingsInformationInfo settingsInfo, CancellationToken token)
        {
            var successWatch = new Stopwatch();
            successWatch.Start();
            try
            {
                if (!session.ExecuteResult.IsSuccess)
                {
                    var deviceInfo = session.SessionKey.DeviceInfo;
                    var exceptionSessionNotExist = string.Format(PluginCoreResources.BaseDeviceSettings_SesionNotExist, deviceInfo);
                    throw new Exception(exceptionSessionNotExist);
                }

                // Dispatches by TemplateTypeGuid; each branch gives its lock prefix and the
                // channel number used for caching, which is null for device-wide settings.
                if ((settingsInfo.TemplateTypeGuid == SettingsTypes.EncodeSettings) ||
                    (settingsInfo.TemplateTypeGuid == SettingsTypes.CodecSettings))
                {
                    return GetSettingsInformationAsync(GetEncodingInformationInternal, session,
                        settingsInfo, settingsInfo.ChannelNumber,
                        "EncodingInformation", token
                        );
                }
                if (settingsInfo.TemplateTypeGuid == SettingsTypes.AccountSettings)
                {
                    return GetSettingsInformationAsync(GetAccountInformationInternal, session,
                        settingsInfo, null, "AccountInformation", token);
                }
                if (settingsInfo.TemplateTypeGuid == SettingsTypes.TimeSettings)
                {
                    return GetSettingsInformationAsync(GetTimeInformationInternal, session,
                        settingsInfo, null, "TimeInformation", token);
                }

                if (settingsInfo.TemplateTypeGuid == SettingsTypes.MaintenanceSettings)
                {
                    return GetSettingsInformationAsync(GetMaintenanceInternal, session,
                        settingsInfo, null, "Maintenance", token);
                }

                // An unknown template type lands in the catch and comes back as a failed result.
                throw new ArgumentOutOfRangeException();
            }
            catch (Exception e)
            {
                _logger.Error("{0}, {1}. Message:{2}", session.SessionKey.DeviceInfo,
                              session.SessionKey.StreamInfo, e.Message);
                var exec = new TaskExecuteResult(successWatch.Elapsed, e.Message);
                // Unlike the PTZ and RTSP failures, the payload here is an empty settings
                // dictionary rather than null.
                var failWaitTaskResult = new SettingsInformationResult(settingsInfo, new SettingsInitializationResult(new Dictionary<string, string>()), exec);
                return failWaitTaskResult.InTask();
            }
            finally
            {
                successWatch.Stop();
            }
        }


        /// <summary>
        /// Установка параметров настроек устройства.
        /// </summary>
        /// <param name="setSettingsInfo">Информация об установке параметров.</param>
        public Task<SetSettingsInformationResult> SetSettingsInformationAsync(SetSettingsInformationInfo setSettingsInfo, CancellationToken token)
        {
            // Touches neither the cache nor the device: the no-session write always completes with
            // a null result.
            return TaskCoreExtensions.InTask<SetSettingsInformationResult>(null);
        }

        /// <summary>
        /// Установка параметров настроек устройства.
        /// </summary>
        /// <param name="session">Сессия</param>
        /// <param name="setSettingsInfo">Информация об установке параметров.</param>
        public Task<SetSettingsInformationResult> SetSettingsInformationAsync(ISessionStartResult<TSID> session,
                                                                               SetSettingsInformationInfo
                                                                                   setSettingsInfo, CancellationToken token)
        {
            var successWatch = new Stopwatch();
            successWatch.Start();

            try
            {
                if (!session.ExecuteResult.IsSuccess)
                {
                    var deviceInfo = session.SessionKey.DeviceInfo;
                    var exceptionSessionNotExist = string.Format(PluginCoreResources.BaseDeviceSettings_SesionNotExist, deviceInfo);
                    throw new Exception(exceptionSessionNotExist);
                }

                // Encode and Codec writes share one vendor hook, just as their reads do.
                if (setSettingsInfo.TemplateTypeGuid == SettingsTypes.EncodeSettings ||
                    setSettingsInfo.TemplateTypeGuid == SettingsTypes.CodecSettings)
                {
                    return SetSettingsInformationAsync(SetEncodingInformationInternal,
                        session, setSettingsInfo, "EncodingInformation", token);
                }

                if (setSettingsInfo.TemplateTypeGuid == SettingsTypes.AccountSettings)
                {
                    // ExtractValue gives null for a missing key, and the comparisons below are
                    // exact and case-sensitive. A missing or differently cased action therefore
                    // falls through to the ArgumentOutOfRangeException.
                    var actionValueString = ExtractValue(SettingsKeys.AccountAction, setSettingsInfo.SettingsCollection);
                    if (actionValueString == "CREATE")
                    {
                        return SetSettingsInformationAsync(CreateUserInternal,
                            session, setSettingsInfo, "CreateUser", token);
                    }
                    if (actionValueString == "UPDATE")
                    {
                        return SetSettingsInformationAsync(UpdateUserPasswordInternal,
                            session, setSettingsInfo, "UpdateUserPassword", token);
                    }
                }
                else if (setSettingsInfo.TemplateTypeGuid == SettingsTypes.TimeSettings)
                {
                    var actionValueString = ExtractValue(SettingsKeys.TimeAction, setSettingsInfo.SettingsCollection);
                    if (actionValueString == "CLIENT")
                    {
                        return SetSettingsInformationAsync(SetTimeInternal,
                            session, setSettingsInfo, "UserTime", token);
                    }
                    if (actionValueString == "NTP")
                    {
                        return SetSettingsInformationAsync(SetNtpInternal,
                            session, setSettingsInfo, "UserNtp", token);
                    }
                }
                else if (setSettingsInfo.TemplateTypeGuid == SettingsTypes.MaintenanceSettings)
                {
                    return SetSettingsInformationAsync(SetMaintenanceInternal, session,
                        setSettingsInfo, "Maintenance", token);
                }
                // Reached by an unknown template type, or by an Account or Time request whose
                // action matched no branch.
                throw new ArgumentOutOfRangeException();
            }
            catch (Exception e)
            {
                _logger.Error("{0}, {1}. Message:{2}", session.SessionKey.DeviceInfo,
                              session.SessionKey.StreamInfo, e.Message);
                var exec = new TaskExecuteResult(successWatch.Elapsed, e.Message);
                // Builds one failed SetSettingsResult per requested channel, each with a zero byte
                // and the generic set-error text. ChannelsNumbers {0, 1} gives two entries, and an
                // empty ChannelsNumbers gives an empty list.
                var setResults = setSettingsInfo.ChannelsNumbers.Select(channelNumber =>
                    new SetSettingsResult(session.SessionKey.DeviceInfo.Guid, channelNumber, false, new byte(),
                        PluginCoreResources.DeviceSettingsSetError)).ToList();
                var failWaitTaskResult = new SetSettingsInformationResult(setSettingsInfo,
                    new SetSettingsInitializationResult(setResults), exec);
                return failWaitTaskResult.InTask();
            }
            finally
            {
                successWatch.Stop();
            }
        }

        #endregion

        /// <summary>
        /// Получает RTSP-ссылку на устройство.
        /// Используется для того, чтобы можно было насильно заменить RTSP-ссылку.
        /// </summary>
        /// <param name="rtspInformationInfo">Устройство</param>
        /// <param name="token"></param>
        public Task<RtspInformationResult> GetStreamRtspLinkAsync(RtspInformationInfo rtspInformationInfo, CancellationToken token)
        {
            // Keyed by Guid, channel and stream type, so each stream of a channel has its own
            // cached link.
            var keys = new KeySettings(typeof (RtspInformationResult), rtspInformationInfo.DeviceInfo.Guid,
                rtspInformationInfo.ChannelNumber, rtspInformationInfo.StreamType);
            var finalResult = _settingsHolder.GetByKey<RtspInformationResult>(keys);
            return finalResult.InTask();
        }


        /// <summary>
        /// Получает публичную RTSP-ссылку на устройство.
        /// </summary>
        /// <param name="session">Сессия</param>
        /// <param name="rtspInformationInfo">Устройство</param>
        /// <param name="token"></param>
        public Task<RtspInformationResult> GetStreamRtspLinkAsync(ISessionStartResult<TSID> session, RtspInformationInfo rtspInformationInfo, CancellationToken token)
        {
            var successWatch = new Stopwatch();
            successWatch.Start();

            try
            {
                if (!session.ExecuteResult.IsSuccess)
                {
                    var deviceInfo = session.SessionKey.DeviceInfo;
                    var exceptionSessionNotExist = string.Format(PluginCoreResources.BaseDeviceSettings_SesionNotExist, deviceInfo);
                    throw new Exception(exceptionSessionNotExist);
                }

                //исключаем случай, когда человек выберет несколько потоков

                var lockNameString = string.Format("GetStreamRtspLink_{0}_{1}_{2}",
                    session.SessionId, rtspInformationInfo.DeviceInfo, rtspInformationInfo.ChannelNumber);
                // The stream type is not part of this lock name. Requests for different streams of
                // one channel on the same session therefore share the name, even though their
                // results are cached separately.
                using (var locker = new SettingsHybridLocker(lockNameString, token, false))
                {
                    return locker.EnterAsync(cancelToken =>
                    {
                        var result = GetStreamRtspLinkInternal(session, rtspInformationInfo, cancelToken);
                        // Stored with the stream type so that the cache-only overload finds the
                        // link for exactly this stream.
                        AddResultInHolder(typeof(RtspInformationResult), result,
                            rtspInformationInfo.DeviceInfo.Guid, rtspInformationInfo.ChannelNumber,
                            rtspInformationInfo.StreamType);
                        return result;
                    });
                }
            }
            catch (Exception e)
            {
                _logger.Error("{0}, {1}. Message:{2}", session.SessionKey.DeviceInfo,
                              session.SessionKey.StreamInfo, e.Message);
                var exec = new TaskExecuteResult(successWatch.Elapsed, e.Message);
                // As with PTZ, a failure returns the caller's info object with a null payload.
                var failWaitTaskResult = new RtspInformationResult(rtspInformationInfo, null, exec);
                return failWaitTaskResult.InTask();
            }
            finally
            {
                successWatch.Stop();
            }
        }

        /// <summary>
        /// Отключает устройство от плагина
        /// </summary>
        /// <param name="disposeInfo">Информация об отключении устройства от плагина</param>
        /// <param name="token"></param>
        public Task<bool> DisposeDeviceAsync(DisposeDeviceInfo disposeInfo, CancellationToken token)
        {
            // Removes every entry whose key carries this device Guid, whatever its type, channel
            // or stream; the task always reports true.
            var keysToCLear = _settingsHolder.GetKeys(disposeInfo.DeviceInfo.Guid);
            foreach (var keySetting in keysToCLear)
            {
                _settingsHolder.RemoveByKey(keySetting);
            }
            return true.InTask();
        }

        /// <summary>
        /// Метод только для двухсерверных схем
        /// </summary>
        /// <param name="sesionId"></param>
        public void AutoCloseSessionId(TSID sesionId)
        {

        }

        /// <summary>
        /// Освобождает внутренние ресурсы модуля
        /// Вызывается для отключения
        /// </summary>
        protected virtual void DisposeInternal()
        {
        }

        #region Вспомогательные методы

        /// <summary>
        /// Получить список потоков
        /// </summary>
        /// <param name="streamCapTypes"></param>
        /// <returns></returns>
        protected IEnumerable<StreamTypes> GetStreamList(StreamTypes streamCapTypes)
        {
            // Enum.GetValues yields every named member, so any member whose value is 0 passes
            // HasFlag and is always in the list. Composite members are included whenever all their
            // bits are set. The plug-ins' alias names repeat a bit, so each value is taken once.
            var strList = Enum.GetValues(typeof(StreamTypes)).Cast<StreamTypes>()
                .Where(strCapValue => streamCapTypes.HasFlag(strCapValue)).Distinct().ToList();
            return strList;
        }

        /// <summary>
        /// заполняет ссылки на устройства
        /// </summary>
        /// <param name="sessionStartResult"></param>
        /// <param name="token"></param>
        /// <param name="channelNum"></param>
        /// <param name="rtspPort"></param>
        /// <param name="streamList"></param>
        /// <param name="deviceInfo"></param>
        /// <returns></returns>
        protected IEnumerable<IDictionary<StreamTypes, string>> FillRtspLinks(ISessionStartResult<TSID> sessionStartResult, CancellationToken token, int channelNum,
                int rtspPort, IEnumerable<StreamTypes> streamList, DeviceInfo deviceInfo)
        {
            // Builds one dictionary per channel, numbered 0 to channelNum - 1; a channelNum of
            // zero or less gives an empty list. For example, channelNum 2 with two stream types
            // makes four vendor calls and returns two dictionaries of two links each.
            var videoUrlList = new List<IDictionary<StreamTypes, string>>();
            for (int channelNumber = 0; channelNumber < channelNum; channelNumber++)
            {
                var dicUrlList = new Dictionary<StreamTypes, string>();
                foreach (var stream in streamList)
                {
                    // Dictionary.Add throws on a repeated stream type, so streamList must hold
                    // each type once, as GetStreamList returns it. Nothing here catches a vendor
                    // exception, so it propagates to the caller.
                    dicUrlList.Add(stream, GetStreamRtspLinkInternal(sessionStartResult,
                        new RtspInformationInfo(deviceInfo, channelNumber, stream, rtspPort), token).RtspLink);
                }
                videoUrlList.Add(dicUrlList);
            }
            return videoUrlList;
        }

        /// <summary>
        /// All six keys must be present, or the indexer throws KeyNotFoundException. Resolutions
        /// only need to be non-null, and frame rates and bitrates fail only on the exact string
        /// "0", so "" or "0.0" pass.
        /// </summary>
        protected virtual bool ValidateVideoSettings(Dictionary<string, string> settings)
        {
            return
                settings[SettingsKeys.ResolutionMain] != null &&
                settings[SettingsKeys.ResolutionExtra] != null &&
                settings[SettingsKeys.FramerateMain] != "0" &&
                settings[SettingsKeys.FramerateExtra] != "0" &&
                settings[SettingsKeys.BitrateMain] != "0" &&
                settings[SettingsKeys.BitrateExtra] != "0";
        }

        /// <summary>
        /// Преобразует массив симоволов в строку, удаляет null-символы
        /// </summary>
        /// <param name="bytes"></param>
        protected string DefaultBytesToString(byte[] bytes)
        {
            if (bytes == null) return null;
            // Code page 1251 is looked up on every call and used for every byte array passed in.
            Encoding encoding = Encoding.GetEncoding("windows-1251");
            // Removes every null character, not just trailing padding. The bytes for "AB" followed
            // by two zeros give "AB", and "A", a zero byte and "B" also give "AB".
            return encoding.GetString(bytes).Replace("\0", "");
        }

        /// <summary>
        /// Возвращает структуру, заполненную вендорными данными
        /// </summary>
        protected TStruct GetStructure<TStruct>(Func<IntPtr, int, uint> func)
            where TStruct : struct
        {
            using (var wrapper = new StructWrapper<TStruct>(new TStruct()))
            {
                // func receives the buffer pointer and its size. Its uint return value is not
                // examined, so the struct is read back from the buffer whether or not the vendor
                // call reported success.
                func(wrapper.Ptr, wrapper.Size);
                // Copied into a managed TStruct before the using block ends the wrapper.
                return (TStruct)Marshal.PtrToStructure(wrapper.Ptr, typeof (TStruct));
            }
        }

        /// <summary>
        /// Заполняет структуру вендорными данными
        /// </summary>
        protected static void SetStructure<TStruct>(TStruct tStruct, Action<IntPtr, int> action)
            where TStruct : struct
        {
            // Uses the marshalled size, which can differ from the managed size of the struct.
            var size = Marshal.SizeOf(tStruct);
            IntPtr pointerToMemory = IntPtr.Zero;

            try
            {
                pointerToMemory = Marshal.AllocHGlobal(size);
                // Zeroed first so that padding and any bytes StructureToPtr does not write read as
                // 0 to the vendor.
                MemoryHelper.ZeroMemory(pointerToMemory, size);
                // Passes false because the freshly allocated block holds no earlier structure
                // whose fields would need releasing.
                Marshal.StructureToPtr(tStruct, pointerToMemory, false);
                action(pointerToMemory, size);
            }
            finally
            {
                // Freed in every case, including when the action throws, so the pointer is valid
                // only while the action runs.
                if (pointerToMemory != IntPtr.Zero) Marshal.FreeHGlobal(pointerToMemory);
            }
        }

        protected string GetMacAddress(string ipAddress)
        {
            try
            {
                // Parse throws on a malformed or null address, and the catch below turns that into
                // an empty string.
                IPAddress addr = IPAddress.Parse(ipAddress);
                byte[] mac = new byte[6];
                uint macLen = (uint)mac.Length;

                // SendARP takes the IPv4 address as an int in network byte order, and BitConverter
                // reads the address bytes in their memory order, which keeps that layout. Any
                // non-zero return code counts as a failed lookup; on success macLen holds the
                // number of bytes written.
                if (NetHelper.SendARP(BitConverter.ToInt32(addr.GetAddressBytes(), 0), 0, mac, ref macLen) != 0)
                    return string.Empty;

                string[] mString = new string[macLen];

                // Each of the macLen bytes becomes two lowercase hex digits, and the parts are
                // then joined with colons.
                for (int i = 0; i < macLen; i++)
                    mString[i] = mac[i].ToString("x2");

                return string.Join(":", mString);
            }
            catch (Exception e)
            {
                // Logs both the message and the stack trace; the caller gets the same empty string
                // as for a failed lookup.
                _logger.Error(e.Message);
                _logger.Error(e.StackTrace);
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds a failed device-information result with a null payload and the cancellation
        /// message formatted with the device. Nothing here stores it in the holder.
        /// </summary>
        protected DeviceInformationResult GetDeviceInformationCancelOperationMessage(DeviceInfo deviceInfo, TimeSpan timeExecuted)
        {
            var info = new DeviceInformationInfo(deviceInfo);
            string message = string.Format(PluginCoreResources.BaseDeviceSettings_GetDeviceInformationCancelOperationMessage, deviceInfo);
            var exec = new TaskExecuteResult(timeExecuted, message);
            return new DeviceInformationResult(info, null, exec);
        }

        /// <summary>
        /// AddOrUpdate replaces any earlier entry with the same key, so the holder keeps only the
        /// latest result for each type, device, channel and stream combination. Optional parts left
        /// out go into the key as null.
        /// </summary>
        private void AddResultInHolder(Type type, object value, Guid deviceGuid, int? channelNo = null, StreamTypes? streamType = null)
        {
            var keys = new KeySettings(type, deviceGuid, channelNo, streamType);
            _settingsHolder.AddOrUpdate(keys, value);
        }

        #region Смешные обсертки вокруг метода получения настроек устройства
        /// <summary>
        /// Shared by all settings reads. The lock name is info, session id and device, so encoding
        /// reads for channels 1 and 2 of one device on one session share a name, while the cache
        /// key still separates them by channelNumber.
        /// </summary>
        private Task<SettingsInformationResult> GetSettingsInformationAsync(
            Func<ISessionStartResult<TSID>, SettingsInformationInfo, CancellationToken, SettingsInformationResult> action,
            ISessionStartResult<TSID> session, SettingsInformationInfo settingsInfo, int? channelNumber,
            string info, CancellationToken token)
        {
            // не только копирование информации из вендорных интерфейсов медленная, но и
            // может блокировать сами вендорные интерфейсы.

            var lockNameString = string.Format("{0}_{1}_{2}", info, session.SessionId, settingsInfo.DeviceInfo);
            using (var locker = new SettingsHybridLocker(lockNameString, token, false))
            {
                return locker.EnterAsync(cancelToken =>
                {
                    // The vendor result is cached even when it reports a failure, because nothing
                    // here checks it.
                    var resultInfo = action(session, settingsInfo, cancelToken);
                    AddResultInHolder(typeof(SettingsInformationResult), resultInfo,
                        settingsInfo.DeviceInfo.Guid, channelNumber);
                    return resultInfo;
                });
            }
        }

        /// <summary>
        /// The write counterpart. The Set_ prefix keeps its lock names apart from the read names
        /// for the same info, so a read and a write of one category never share a name.
        /// </summary>
        private Task<SetSettingsInformationResult> SetSettingsInformationAsync(
            Func<ISessionStartResult<TSID>, SetSettingsInformationInfo, CancellationToken, SetSettingsInformationResult> action,
            ISessionStartResult<TSID> session, SetSettingsInformationInfo setSettingsInfo, string info, CancellationToken token)
        {
            var lockNameString = string.Format("Set_{0}_{1}_{2}", info, session.SessionId, setSettingsInfo.DeviceInfo);
            using (var locker = new SettingsHybridLocker(lockNameString, token, false))
            {
                return locker.EnterAsync(cancelToken =>
                {
                    var type = typeof (SettingsInformationResult);
                    // Before the vendor write, cached reads are dropped for each channel number
                    // listed in ChannelsNumbers, and only for those keys. A cache-only read right
                    // afterwards misses instead of returning values from before the write. The
                    // write's own result is not cached.
                    foreach (var channelNumber in setSettingsInfo.ChannelsNumbers)
                    {
                        var keysSettings = new KeySettings(type,
                            setSettingsInfo.DeviceInfo.Guid, channelNumber);
                        _settingsHolder.RemoveByKey(keysSettings);                       
                    }
                    return action(session, setSettingsInfo, cancelToken);
                });
            }
        }

        #endregion

        /// <summary>
        /// Returns null for a missing key instead of throwing, but a null settings dictionary
        /// throws.
        /// </summary>
        protected string ExtractValue(string key, IDictionary<string, string> settings)
        {
            string val;
            settings.TryGetValue(key, out val);
            return val;
        }

        /// <summary>
        /// A settings date: "dd.MM.yyyy", as the getters write it, else in the current culture.
        /// </summary>
        protected static DateTime ParseDate(string value)
        {
            DateTime date;
            // Tries the exact parse first. Otherwise Convert.ToDateTime uses the current culture,
            // returns DateTime.MinValue for null and throws FormatException for text it cannot
            // read.
            return DateTime.TryParseExact(value, "dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                ? date
                : Convert.ToDateTime(value);
        }

        /// <summary>
        /// Обновляет время в зависимости от проведенного времени на ожидание от момента начала редактирования до
        /// момента применения настроек
        /// </summary>
        protected void UpdateTime(SetSettingsInformationInfo setSettingsInfo)
        {
            // Measured against the local DateTime.Now, so BegingApplyingTime has to be local time
            // too for the wait to come out right.
            var timeSpan = DateTime.Now - setSettingsInfo.BegingApplyingTime;
            // Convert.ToDateTime uses the current culture; the date is tried in "dd.MM.yyyy" first.
            // A null value gives DateTime.MinValue, and a string it cannot parse throws FormatException.
            var becomeTime = Convert.ToDateTime(ExtractValue(SettingsKeys.Time, setSettingsInfo.SettingsCollection));
            var becomeDate = ParseDate(ExtractValue(SettingsKeys.Date, setSettingsInfo.SettingsCollection));
            // Adds date, time of day and wait. For example, a time of "23:59:00" with a two-minute
            // wait gives 00:01:00 on the following day, and both keys are rewritten to match.
            var newTime = becomeDate + becomeTime.TimeOfDay + timeSpan;
            setSettingsInfo.SettingsCollection[SettingsKeys.Date] = newTime.ToString("dd.MM.yyyy");
            // In a custom format ':' is the current culture's time separator, so the written time
            // follows that culture; SettingsCollection must accept writes.
            setSettingsInfo.SettingsCollection[SettingsKeys.Time] = newTime.ToString("HH:mm:ss");
        }

        protected static string ExceptionMessage(Exception e)
        {
            // The is test also matches types derived from NotImplementedException; every other
            // exception keeps its own message.
            if (e is NotImplementedException)
            {
                return PluginCoreResources.NotSupportedFunction;
            }
            return e.Message;
        }
        #endregion

        public void Dispose()
        {
            // A call made after the flag is set returns at once, so sequential calls run
            // DisposeInternal only once.
            if (_isDisposed) return;
            _isDisposed = true;
            DisposeInternal();
        }

        #region Вспомогательные классы

        /// <summary>
        /// Pairs a PAL resolution string with an optional NTSC string.
        /// </summary>
        protected class Resolution
        {
            private readonly string _pal;
            private readonly string _ntsc;

            public string GetValue(bool isNtsc)
            {
                // Returns NTSC only when it is asked for and was given. new Resolution("704x576")
                // returns "704x576" even when isNtsc is true, while new Resolution("704x576",
                // "704x480") returns "704x480" for true.
                if ((isNtsc) && (_ntsc != null)) return _ntsc;
                return _pal;
            }

            public Resolution(string palResolution, string ntscResolution = null)
            {
                _pal = palResolution;
                _ntsc = ntscResolution;
            }
        }

        #endregion
    }
}
