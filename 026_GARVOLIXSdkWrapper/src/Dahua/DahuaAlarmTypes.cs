using System;
using System.Text;

namespace GARVOLIX.SdkWrapper.Dahua
{
    // Alarm event type for data callback
    public enum DahuaAlarmTypes
    {
        // Legacy alarm types
        CommAlarm = 0x1100,		        /*!< Protocol standard alarm */
        /// <summary>
        /// Members without an explicit value count up by one from the previous member, so inserting
        /// a member shifts every later code.
        /// </summary>
        ShelterAlarm,			        /*!< Video mask alarm */
        DiskFullAlarm,			        /*!< Disk full alarm */
        DiskErrorAlarm,			        /*!< Disk failure alarm */
        SoundDetectAlarm,		        /*!< Audio detection alarm */
        AlarmDecoderAlarm,		        /*!< External DEC alarm */

        // Standard alarm types
        AlarmAlarmEx            = 0x2101, /*!< External alarms */
        /// <summary>
        /// Counts on from 0x2101, so MotionAlarmEx is 0x2102 and DiskErrorAlarmEx is 0x2107.
        /// </summary>
        MotionAlarmEx,                  /*!< Motion detection alarms */
        VideolostAlarmEx,               /*!< Video loss alarm */
        ShelterAlarmEx,                 /*!< Video mask alarm */
        SoundDetectAlarmEx,             /*!< Audio detection alarm */
        DiskFullAlarmEx,                /*!< Disk full alarm */
        DiskErrorAlarmEx,               /*!< Disk failure alarm */
        /// <summary>
        /// Explicit value leaves 0x2108 and 0x2109 without a name in this enum.
        /// </summary>
        EncoderAlarmEx          = 0x210A, /*!< Encoder alarms */
        UrgencyAlarmEx,                 /*!< Scram alarm */
        WirelessAlarmEx,                /*!< Wireless alarm */
        NewSoundDetectAlarmEx,          /*!< New audio detection alarm */
        AlarmDecoderAlarmEx,            /*!< External DEC alarm */
        DecoderDecodeAbility,		    /*!< Decoder decoding capability alert */
        FddiDecoderAbility,			    /*!< Fiber decoder decoding capability alert */

        /// <summary>
        /// Still counting on from EncoderAlarmEx at 0x210A; reordering any member here changes the
        /// codes that callbacks are matched against.
        /// </summary>
        PanoramaSwitchAlarmEx,		/*!< Panoramic switch alarm */
        LostFocusAlarmEx,			/*!< Focus loss alarm */
        OemStateEx,					/*!< To avoid a device state change in anhui oem, have to send the state information to turkey server*/
        DspAlarmEx,					/*!< Dsp exception alarm */
        AtmposBrokenEx,				/*!< Atmpos net broken */
        RecordChangedEx,            /*!< Channel state change alarm */
        ConfigChangedEx,			/*!< Device configuration modification alarm */
        DeviceRebootEx,				/*!< Device reboot alarm */
        WingdingAlarmEx,			/*!< Video dithering alarm */
        TrafCongestionAlarmEx,		/*!< Traffic jam alarm */
        TrafExceptionAlarmEx,		/*!< Traffic event alarm */
        EquipmentFillAlarmEx,		/*!< Equipment full alarm */
        AlarmArmDisarmState,		/*!< Alarm deploy/revoke state information*/
        AlarmAccPoweroff,			/*!< Alarm define device_accpoweroff */
        Alarm3GflowExceed,			/*!< 3G flow exceeded */
        AlarmSpeedLimit,			/*!< Speeding arming alarm */

        AlarmVehicleInfoUpload,		/*!< Vehicle information upload alarm */
        StaticAlarmEx,				/*!< Stationary alarm */
        PtzLocationEx,				/*!< PTZ positioning information */
        AlarmCardRecordUpload,		/*!< Upload the passenger induction card information of vehicle passenger station */
        AlarmAtmInfoUpload,			/*!< Atm data transparent information */
        AlarmEnclosure,				/*!< Enclosure alarm bus information */
        AlarmSipState,				/*!< SIP state */
        AlarmRaidState, 			/*!< Disk management state */

        AlarmCrossingSpeedLimit,	/*!< Speed-over overrun alarm */
        AlarmOverLoading,			/*!< Overload alarm */
        AlarmHardBraking,			/*!< Emergency terminating alarm */
        AlarmSmokeSensor,			/*!< Smoke sensing alarm */
        AlarmTrafficLightFault,		/*!< Traffic light fault alarm */
        AlarmTrafficFluxStat,		/*!< Traffic flow statistics alarm */
        AlarmCameraMove,			/*!< Camera moving alarm */
        AlarmDetailedMotion,		/*!< Detailed motion detection alarm */
        AlarmStorageFailure,	    /*!< Storage failure alarm */
        AlarmFrontdisconnect,		/*!< Soft photosensitive connection alarm declaration */
        AlarmAlarmExRemote,		    /*!< Remote alarm*/
        AlarmBatteryLowPower,		/*!< Electric low alarm*/
        AlarmTemperature,		    /*!< Temperature alarm */

        AlarmTireddrive,		    /*!< Fatigue alarm */
        AlarmLostRecord,		    /*!< Video Lost */
        AlarmHighCpu,		        /*!< CPU high alarm */
        AlarmLostNetpacket,		    /*!< Packet loss alarm */
        AlarmHighMemory,		    /*!< Memory exhaustion alarm */
        LongTimeNoOperation,		/*!< Inactivity alarm */
        BlacklistSnap,              /*!< Blacklist snaps */

        /// <summary>
        /// Explicit restart at 0x213E pins this block no matter how many members precede it.
        /// </summary>
        AlarmDisk = 0x213E,         /*!< Disk alarm */
        AlarmFileSystem,            /*!< File system alarm */
        AlarmIvs,                   /*!< Smart Alarm */
        AlarmGoodsWeightUpload,     /*!< Upload cargo volume weight data*/
        AlarmGoodsWeight,           /*!< Cargo size weight alarm in anhui */
        GpsStatus,                  /*!< Gps state of realtime information */
        AlarmDiskburnedFull,        /*!< Storage space is full */
        AlarmStorageLowSpace        /*!< Storage is low capacity warning */

        , AlarmDiskFlux            = 0x2160,        /*!< Disk flux detect abnormal */
        AlarmNetFlux,                               /*!< Network flux detect abnormal */
        AlarmFanSpeed,                              /*!< Fan speed detect abnormal*/
        AlarmStorageFailureEx,                      /*!< Storage failure event*/
        AlarmRecordFailed,                          /*!<Storage Full Event*/
        AlarmStorageBreakDown,                      /*!<Storage Break Down Event*/
        AlarmVideoIninvalid,		                /*!<Alarm Video iCVR Input invalid*/

        /////////////////////////////////////////////MSS alarm type//////////////////////////////////////////
        ConfigResultEventEx = 0x3000,                       /*!< Configuration event*/
	    /// <summary>
	    /// Counts on from 0x3000, so RebootEventEx is 0x3001.
	    /// </summary>
	    RebootEventEx,                                      /*!< Remote reboot event*/
        AutoTalkStartEx,                                    /*!< Start automatic dialing voice*/
	    AutoTalkStopEx,                                     /*!< End automatic dialing speech*/
        ConfigChangeEx,                                     /*!< Configuration change reporting*/
        IpsearchEventEx,                                    /*!< Search remote host*/

        /// <summary>
        /// Follows IpsearchEventEx, giving 0x3006.
        /// </summary>
        AutoReconnectFaild,                                 /*!< Automatic reconnection failed*/
        RealplayFaildEvent,                                 /*!< Monitoring failed events*/
		PlaybackFaildEvent,			                        /*!< Record play failed events*/
        IvsTrafficRealflowinfo,		                        /*!< Realtime statistical flow information*/

        // Names the callers in other parts use for the members above.
        Motion = MotionAlarmEx,
        MotionDetect = MotionAlarmEx,
        ExternalAlarm = AlarmAlarmEx,
        ALARM_ALARM_EX = AlarmAlarmEx
    }
}
