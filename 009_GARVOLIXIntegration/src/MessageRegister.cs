/*
 * Loads the shared MessageHolder with the texts that responses carry, all taken from Resource
 * strings. Success messages are keyed by output document type and error messages by
 * MessageEnum.MessageError values. ActionHelper and IntegrationHelper read these entries back, by
 * the response's runtime type on success and by error code on failure, so the texts they return
 * depend on this method having run first.
 */
using GARVOLIX.Integration.Holders;
using GARVOLIX.IntegrationInterface.XmlSchemas;
using GARVOLIX.IntegrationInterface.XmlSchemas.Alarm;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.Integration
{
    public class MessageRegister
    {
        /// <summary>
        /// Static, so it can be run at startup without an instance; each call below adds one key
        /// and its text to the holder.
        /// </summary>
        public static void FillMessageHolder()
        {
            // Session lifecycle outputs: a successful initialization, close or keep-alive response
            // gets these texts through MessageHolder.GetMessage(response.GetType()).
            MessageHolder.Instance.AddMessage(typeof(SessionInitialiazationOut),
                                              Resource.MessageSessionInitialiazation_Success);
            MessageHolder.Instance.AddMessage(typeof(SessionCloseOut),
                                              Resource.MessageSessionClose_Success);
            MessageHolder.Instance.AddMessage(typeof(SessionKeepAliveOut),
                                              Resource.MessageSessionKeepAlive_Success);
            // PerimeterOut is registered with an empty string, so a successful perimeter response
            // carries code 0 and an empty Information field.
            MessageHolder.Instance.AddMessage(typeof(PerimeterOut), "");
            MessageHolder.Instance.AddMessage(typeof(VideoRecordStartOut),
                Resource.MessageVideoRecordStart_Success); 
            MessageHolder.Instance.AddMessage(typeof(VideoRecordStopOut),
                Resource.MessageVideoRecordStop_Success); 
            // VideoFileOut and VideoFileStreamingOut share one text; the streaming type's entry is
            // what the VideoFileStreamingOut overload of IntegrationHelper.CheckSession writes for
            // a live session.
            MessageHolder.Instance.AddMessage(typeof(VideoFileOut),
                Resource.MessageGetVideoFile_Success);
            MessageHolder.Instance.AddMessage(typeof(VideoFileStreamingOut),
                Resource.MessageGetVideoFile_Success);

            // Alarm rule outputs come from the Alarm schema namespace and are keyed by type like
            // the others.
            MessageHolder.Instance.AddMessage(typeof(AlarmRuleCheckExistOut),
                Resource.MessageSessionAlarmRuleCheckExist_Success);
            MessageHolder.Instance.AddMessage(typeof(AlarmRuleExecuteOut),
                Resource.MessageSessionAlarmRuleExecute_Success);

            // From here on the keys are error values; ActionHelper looks these up with the Code of
            // a caught IntegrationBaseException.
            MessageHolder.Instance.AddMessage(MessageEnum.MessageError.ErrorUnknown, Resource.MessageError_ErrorUnknown);
            MessageHolder.Instance.AddMessage(MessageEnum.MessageError.ErrorAutorization, Resource.MessageError_ErrorAutorization);
            // ErrorSessionNotExist supplies the text every CheckSession overload writes when the
            // session GUID is unknown.
            MessageHolder.Instance.AddMessage(MessageEnum.MessageError.ErrorSessionNotExist, Resource.MessageError_ErrorSessionNotExist);

            // Perimeter errors: a perimeter that is not found, followed by the device state and
            // channel errors for its equipment.
            MessageHolder.Instance.AddMessage(MessageEnum.MessageError.ErrorPerimeterNotFounded, Resource.MessageError_PerimeterNotFounded);

            MessageHolder.Instance.AddMessage(MessageEnum.MessageError.ErrorPerimeterDeviceIsDeleted, Resource.MessageError_PerimeterDeviceIsDeleted);
            MessageHolder.Instance.AddMessage(MessageEnum.MessageError.ErrorPerimeterDeviceIsDeleting, Resource.MessageError_PerimeterDeviceIsDeleting);
            MessageHolder.Instance.AddMessage(MessageEnum.MessageError.ErrorPerimeterDeviceIsConnecting, Resource.MessageError_PerimeterDeviceIsConnecting);
            MessageHolder.Instance.AddMessage(MessageEnum.MessageError.ErrorPerimeterDeviceIsError, Resource.MessageError_PerimeterDeviceIsError);
            MessageHolder.Instance.AddMessage(MessageEnum.MessageError.ErrorPerimeterChannelIsError, Resource.MessageError_PerimeterChannelIsError);

            // Lookup failures for devices, channels and streams.
            MessageHolder.Instance.AddMessage(MessageEnum.MessageError.ErrorDeviceNotFound, Resource.MessageError_DeviceNotFound);
            MessageHolder.Instance.AddMessage(MessageEnum.MessageError.ErrorChannelNotFound, Resource.MessageError_ChannelNotFound);
            MessageHolder.Instance.AddMessage(MessageEnum.MessageError.ErrorStreamNotFound, Resource.MessageError_StreamNotFound);

            // PTZ errors: the command is not supported, or the command failed.
            MessageHolder.Instance.AddMessage(MessageEnum.MessageError.ErrorPtzNotSupport, Resource.MessageError_PtzNotSupport);
            MessageHolder.Instance.AddMessage(MessageEnum.MessageError.ErrorPtzCommandError, Resource.MessageError_PtzCommandError);

            // Archive recording and file retrieval errors, including an archive packet that is not
            // ready yet.
            MessageHolder.Instance.AddMessage(MessageEnum.MessageError.ArhiveRecordingStartIsError, Resource.MessageError_ArhiveRecordingStartIsError);
            MessageHolder.Instance.AddMessage(MessageEnum.MessageError.ArhiveRecordingIsError, Resource.MessageError_ArhiveRecordingIsError);
            MessageHolder.Instance.AddMessage(MessageEnum.MessageError.ErrorArhiveNotFindFile, Resource.MessageError_ArhiveNotFindFile);
            MessageHolder.Instance.AddMessage(MessageEnum.MessageError.ErrorArhiveChannelNotAccess, Resource.MessageError_ArhiveChannelNotAccess);
            MessageHolder.Instance.AddMessage(MessageEnum.MessageError.ErrorArchivePacketNotReady, Resource.MessageError_ArchivePacketNotReady);

            // Alarm rule errors, covering a rule failure, a missing rule, an empty external event
            // GUID and denied access.
            MessageHolder.Instance.AddMessage(MessageEnum.MessageError.ErrorAlarmRulesError, Resource.MessageError_AlarmRulesError);
            MessageHolder.Instance.AddMessage(MessageEnum.MessageError.ErrorAlarmRulesNotExist, Resource.MessageError_AlarmRulesNotExist);
            MessageHolder.Instance.AddMessage(MessageEnum.MessageError.ErrorAlarmRuleExternalEventGuidIsEmpty, Resource.MessageError_AlarmRuleExternalEventGuidIsEmpty);
            MessageHolder.Instance.AddMessage(MessageEnum.MessageError.ErrorAlarmRulesAccessDenied, Resource.MessageError_AlarmRulesAccessDenied);

            // The streaming address, channel security access and SurvGrid errors each get a single
            // entry.
            MessageHolder.Instance.AddMessage(MessageEnum.MessageError.ErrorStreamingAdressNotFound, Resource.MessageError_StreamingAdressNotFound);

            MessageHolder.Instance.AddMessage(MessageEnum.MessageError.ErrorSecurityAccessChannel, Resource.MessageError_SecurityAccessChannel);

            MessageHolder.Instance.AddMessage(MessageEnum.MessageError.ErrorSurvGridNotExist, Resource.MessageError_SurvGridNotExist);
        }
    }
}
