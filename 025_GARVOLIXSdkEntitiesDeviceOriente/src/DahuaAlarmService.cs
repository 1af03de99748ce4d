/*
 * Turns Dahua SDK alarm messages into AlarmService events. MessCallBack is handed to the SDK
 * through the FMessCallBack property. For each message it finds the subscribed connection that
 * matches the login id, IP and port. It then compares the message's one-byte-per-channel or
 * one-byte-per-input state with the last state stored for that login, and raises an event only for
 * bytes that changed between zero and nonzero. These events then pass through the base class
 * debouncing.
 */
using System.Linq;
using GARVOLIX.SdkWrapper.Dahua;
using System.Runtime.InteropServices;
using FMessCallBack = GARVOLIX.SdkWrapper.Dahua.FMessCallBack;
using DahuaDeviceConnection = GARVOLIX.SdkEntities.DeviceOriented.Dahua.DahuaDeviceConnection;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    public sealed class DahuaAlarmService:AlarmService
    {
        /// <summary>
        /// Created once in the private constructor and kept in this field of the singleton, so the
        /// delegate given to the SDK stays referenced for as long as the service lives.
        /// </summary>
        private readonly FMessCallBack _fMessCallBack;

        private DahuaAlarmService()
        {
            _fMessCallBack = MessCallBack;
        }

        public static DahuaAlarmService Instance
        {
            get
            {
                // The constructor is private, so Singleton builds the single instance through
                // reflection.
                return Singleton<DahuaAlarmService>.Instance;
            }
        }

        /// <summary>
        /// Previous state bytes per login id, one buffer per alarm kind. Each buffer is sized from
        /// the length of the first message for that login.
        /// </summary>
        readonly System.Collections.Generic.Dictionary<int, byte[]> _motionDetectDict = new System.Collections.Generic.Dictionary<int, byte[]>();
        readonly System.Collections.Generic.Dictionary<int, byte[]> _alarmInputDict = new System.Collections.Generic.Dictionary<int, byte[]>();

        internal FMessCallBack FMessCallBack
        {
            get
            {
                return _fMessCallBack;
            }
        }

        bool MessCallBack(DahuaAlarmTypes dahuaAlarmType, int loginId, System.IntPtr buf, uint bufLen, string dvrIp, int dvrPort, uint dwUser)
        {

            // true is returned on every path, including messages that no subscribed connection
            // matches.
            if(SubscribedDeviceConnections.Count==0)
            {
                return true;
            }
            var deviceConnection =
                SubscribedDeviceConnections.OfType<DahuaDeviceConnection>().FirstOrDefault(
                    dc => (dc.LoginId == loginId && dc.CoupledDevice.IP==dvrIp && dc.CoupledDevice.Port==dvrPort));
            if (deviceConnection==null)
            {
                return true;
            }
            

            switch (dahuaAlarmType)
            {
                case DahuaAlarmTypes.MotionDetect:

                    if(!_motionDetectDict.ContainsKey(loginId))
                    {
                        _motionDetectDict.Add(loginId, new byte[bufLen]);
                    }
                    var activitiesMotion = GetActivities(buf, bufLen, _motionDetectDict[loginId]);
                    for (int i = 0; i < activitiesMotion.Length; i++)
                    {

                        if (activitiesMotion[i] != null)
                        {
                            var channel =
                                deviceConnection.CoupledDevice.Channels.FirstOrDefault(
                                    ch => ch.ChannelNumber == i);
                            if (channel != null)
                            {
                                // Byte index i is matched directly to ChannelNumber i; a byte with
                                // no matching channel is skipped.
                                OnChannelAlarm(new ChannelAlarmEventArgs(ChannelAlarmTypes.MotionDetect, channel, activitiesMotion[i].Value));
                            }
                        }
                    }
            
                    break;
                case DahuaAlarmTypes.ALARM_ALARM_EX:

                    if (!_alarmInputDict.ContainsKey(loginId))
                    {
                        _alarmInputDict.Add(loginId, new byte[bufLen]);
                    }
                    var activitiesAlarm = GetActivities(buf, bufLen, _alarmInputDict[loginId]);

                    for (int i = 0; i < activitiesAlarm.Length; i++)
                    {
                        if (activitiesAlarm[i] != null)
                        {
                            // Alarm inputs are numbered from 1, so byte index 0 becomes input 1.
                            OnDeviceAlarmInput(new DeviceAlarmInputEventArgs(deviceConnection.CoupledDevice,
                                                                         activitiesAlarm[i].Value, i + 1));
                        }
                    }
                    break;
            }
            return true;
        }

        static bool?[] GetActivities(System.IntPtr buf, uint bufLen, byte[] previousBytes)
        {
            var activitiesMotion = new bool?[bufLen];

            var arr = new byte[bufLen];
            Marshal.Copy(buf, arr, 0, (int) bufLen);
            for (int i = 0; i < arr.Length; i++)
            {
                activitiesMotion[i] = null;

                // A change from zero to nonzero marks a start and a change from nonzero to zero
                // marks a stop; unchanged bytes stay null. Example: previous {0,1,1} and current
                // {1,1,0} give {true, null, false}.
                if (arr[i] > 0 && previousBytes[i] == 0)
                {
                    activitiesMotion[i] = true;
                }
                if (arr[i] == 0 && previousBytes[i] > 0)
                {
                    activitiesMotion[i] = false;
                }
            }


            // The current bytes become the previous state for the next message from this login. On
            // the first message the stored buffer is all zeros, so any nonzero byte counts as a
            // start.
            System.Array.Copy(arr, previousBytes, arr.Length);
            return activitiesMotion;
        }
    }
}
