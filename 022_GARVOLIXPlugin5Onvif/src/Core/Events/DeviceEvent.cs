/*
 * Watches one ONVIF device for motion through a pull-point event subscription and reports changes
 * to alarm and error callbacks. Subscribe looks up the event service address from the device
 * capabilities, creates a pull-point subscription and starts a background task. That task polls
 * the subscription until UnSubcribe or Dispose cancels the token source. Each message carrying a
 * Rule source and an IsMotion value is compared with the last state, and only changes are raised
 * as motion alarms. SetActions can replace the callbacks at any time, and the polling task reads
 * them on each use.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.Plugin5.EventService;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.PluginCore.Results.Alarm.Actions;
using GARVOLIX.PluginCore.Results.Alarm.Enum;

namespace GARVOLIX.Plugin5.Onvif.Core.Events
{
    internal class DeviceEvent : IDisposable
    {
        private readonly Guid _deviceGuid;
        private readonly string _deviceServiceUrl;
        private Action<EventDeviceAlarm> _alarmAction;
        private Action<EventDeviceError> _alarmError;
        /// <summary>
        /// Set before any network call in Subscribe, so later calls return at once even if the
        /// first one threw.
        /// </summary>
        private bool _isStarted;
        private readonly string _login;
        private readonly string _password;
        private readonly ServiceCore _serviceCore = new ServiceCore();
        private readonly CancellationTokenSource _tokenSource = new CancellationTokenSource();

        public Guid DeviceGuid
        {
            get { return _deviceGuid; }
        }

        public DeviceEvent(Guid deviceGuid, string deviceServiceUrl, string login, string password, Action<EventDeviceAlarm> alarmAction, Action<EventDeviceError> alarmError)
	    {
	    	_deviceGuid = deviceGuid;
	    	_deviceServiceUrl = deviceServiceUrl;
	    	_login = login;
	    	_password = password;

	    	_alarmAction = alarmAction;
	    	_alarmError = alarmError;
	    }

        public void Subscribe()
        {
            try
            {
                if (_isStarted)
                {
                    return;
                }

                _isStarted = true;

                // A fresh device client is built from the stored URL and credentials for each
                // subscription.
                var deviceClient = _serviceCore.GetDeviceClient(_deviceServiceUrl, _login, _password);
                var capability = deviceClient.GetCapabilities(new[] { DeviceManagement.CapabilityCategory.Events });
                ExceptionHelper.ThrowIfArgumentIsNull(capability.Events, "capability.Events is null");

                // create service client
                var eventService = _serviceCore.GetEventPortTypeClient(capability.Events.XAddr, _login, _password);

                // create a subscription
                System.Xml.XmlElement[] elements = null;

                // get pull point reference
                DateTime terminationTime;
                DateTime? currentTimeRet;
                // PT1M is an ISO 8601 duration asking for an initial termination time one minute
                // ahead.
                var refPoint = eventService.CreatePullPointSubscription(null, "PT1M", null, ref elements,
                    out terminationTime, out currentTimeRet);

                // create pull service client
                var pullClient = _serviceCore.GetPullPointSubscriptionClient(refPoint.Address.Value, _login, _password);

                var task = Task.Factory.StartNew(() =>
                {
                    // Starts as false, so a first IsMotion false raises nothing, while messages
                    // true, true, false raise a start and then an end.
                    var prevState = false;
                    while (true)
                    {
                        // Cancellation is only checked here, between polls, so stopping can wait
                        // up to about ten seconds for the current pull and sleep to finish; it
                        // then ends the task as cancelled.
                        _tokenSource.Token.ThrowIfCancellationRequested();

                        try
                        {
                            // get one pullsubscription message
                            DateTime currentTime;
                            NotificationMessageHolderType[] messages;
                            // Waits up to five seconds for at most ten messages.
                            pullClient.PullMessages("PT5S", 10, null, out currentTime, out messages);

                            foreach (var message in messages)
                            {
                                var newState = IsMotitionStarted(message);
                                if (newState != null && newState.Value != prevState)
                                {
                                    prevState = newState.Value;
                                    RaiseAlarmAction(prevState);
                                }
                            }
                            // Polling slows to every five seconds while nobody listens for alarms.
                            if (_alarmAction==null)
                            {
                                Thread.Sleep(5000);
                            }
                            else
                            {
                                Thread.Sleep(1000);
                            }
                        }
                        catch (System.ServiceModel.FaultException)
                        {
                            RaiseAlarmError();
                            // SOAP faults and protocol errors end the polling task after the error
                            // is reported; any other exception is reported and polling continues.
                            throw;
                        }
                        catch (System.ServiceModel.ProtocolException)
                        {
                            RaiseAlarmError();
                            throw;
                        }
                        catch (Exception)
                        {
                            RaiseAlarmError();
                        }
                    }
// ReSharper disable once FunctionNeverReturns
                }, _tokenSource.Token);
            }
            catch
            {
                // Setup failures are reported to the error callback and then rethrown to the
                // caller.
                RaiseAlarmError();
                throw;
            }
        }

        public void SetActions(Action<EventDeviceAlarm> alarmAction, Action<EventDeviceError> alarmError)
        {
            _alarmAction = alarmAction;
            _alarmError = alarmError;
        }

        public void UnSubcribe()
        {
            CancelToken();
        }

        private void CancelToken()
        {
            try
            {
                if (_tokenSource != null && !_tokenSource.IsCancellationRequested)
                {
                    _tokenSource.Cancel();
                }
            }
            catch (ObjectDisposedException)
            {
                //если источник уаже удалился то ничего делать не надо
            }
        }

        private bool? IsMotitionStarted(NotificationMessageHolderType message)
        {
            if (message == null)
            {
                return null;
            }
            // Messages without a Source item named Rule are ignored and return null, so they never
            // change the state.
            var node = message.Message.SelectSingleNode(".//*[local-name()='Source']//*[local-name()='SimpleItem'][@*[local-name()='Name' and .='Rule']]");
            if (node != null)
            {
                var nodeValue = message.Message.SelectSingleNode(
                    ".//*[local-name()='Data']//*[local-name()='SimpleItem'][@*[local-name()='Name' and .='IsMotion']]");
                if (nodeValue != null && nodeValue.Attributes != null && nodeValue.Attributes["Value"] != null)
                {
                    // bool.Parse accepts only true or false, ignoring case; anything else throws,
                    // and the loop reports that as an error and skips the rest of the batch.
                    return bool.Parse(nodeValue.Attributes["Value"].Value);
                }
            }
            return null;
        }

        private void RaiseAlarmAction(bool isReceiveStarted)
        {
            if (_alarmAction != null)
            {
                //пришло из подписки
                _alarmAction.Invoke(new EventDeviceAlarm(DeviceGuid, AlarmType.Motion, isReceiveStarted));
            }
        }
        
        private void RaiseAlarmError()
        {
            if(_alarmError != null)
            {
                //пришло из подписки
                _alarmError.Invoke(new EventDeviceError(DeviceGuid, AlarmType.Motion, 0));
            }
        }

        public void Dispose()
        {
            CancelToken();
            // The token is cancelled before the source is disposed so that the polling task sees
            // the cancellation.
            _tokenSource.Dispose();
        }
    }
}
