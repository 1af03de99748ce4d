/*
 * Reads and writes the ONVIF media settings of a device and builds RTSP links for its channels.
 * Each public call gets a media client through ServiceCore from the device address and
 * credentials, fetches the device profiles through GetOrAdd, and groups those profiles into
 * channels by video source token. Within a channel, the first profile is treated as the main
 * stream and the second as the sub stream. Link and profile lookups go through GetOrAdd with keys
 * built from the device info, channel and stream kind, while SendVideoSettingsOnDevice pushes
 * encoder configurations back to the device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using System.Threading;
using GARVOLIX.Plugin5.MediaManagment;
using GARVOLIX.Plugin5.Onvif.Core.Media;
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.PluginCore.Info;
using NLog;

namespace GARVOLIX.Plugin5.Onvif.Core
{
    internal class MediaService : BaseService
    {
        private readonly ServiceCore _serviceCore = new ServiceCore();
        private readonly MediaVideoSettings _mediaVideoSettings = new MediaVideoSettings();

        /// <summary>
        /// Returns the number of channel groups and hands back the raw profile array, so
        /// GetRtspLinks can reuse it instead of fetching the profiles again.
        /// </summary>
        public int GetCountChannels(DeviceInfo deviceInfo, AutorizationInfo autorizationInfo, out Profile[] profiles)
        {
            var mediaClient = GetMediaClient(deviceInfo, autorizationInfo);
            profiles = GetProfiles(mediaClient);

            return GetProfilesByChannel(profiles).Count();
        }

        public Dictionary<string, string> GetStreamSettings(DeviceInfo deviceInfo, AutorizationInfo autorizationInfo, int channelNumber)
        {
            Profile mainProfile, subProfile;
            GetStreamProfiles(deviceInfo, autorizationInfo, channelNumber, out mainProfile, out subProfile);

            return _mediaVideoSettings.GetStreamSettings(mainProfile, subProfile);
        }

        /// <summary>
        /// The main video encoder is sent first, then the sub video encoder, then the audio
        /// encoders. The token is checked between device calls, so a cancellation can leave only
        /// some configurations applied. The false argument is the ONVIF ForcePersistence flag.
        /// </summary>
        public void SendVideoSettingsOnDevice(DeviceInfo deviceInfo, AutorizationInfo autorizationInfo, int channelNumber, IDictionary<string, string> settingsCollection, CancellationToken token)
        {
            Profile mainProfile = null;
            Profile subProfile = null;
            GetStreamProfiles(deviceInfo, autorizationInfo, channelNumber, out mainProfile, out subProfile);

            // The bool marks which profile is the main stream, and the sub profile is adjusted
            // only when the channel has a second profile.
            mainProfile = _mediaVideoSettings.SetSettingsInitialization(mainProfile, channelNumber, true, settingsCollection);
            if (subProfile != null)
                subProfile = _mediaVideoSettings.SetSettingsInitialization(subProfile, channelNumber, false, settingsCollection);

            var mediaClient = GetMediaClient(deviceInfo, autorizationInfo);

            mediaClient.SetVideoEncoderConfiguration(mainProfile.VideoEncoderConfiguration, false);
            token.ThrowIfCancellationRequested();
            if (subProfile != null)
                mediaClient.SetVideoEncoderConfiguration(subProfile.VideoEncoderConfiguration, false);

            token.ThrowIfCancellationRequested();
            if (mainProfile.AudioEncoderConfiguration != null)
                mediaClient.SetAudioEncoderConfiguration(mainProfile.AudioEncoderConfiguration, false);

            token.ThrowIfCancellationRequested();
            if (subProfile != null && subProfile.AudioEncoderConfiguration != null)
                mediaClient.SetAudioEncoderConfiguration(subProfile.AudioEncoderConfiguration, false);
        }

        public IEnumerable<IDictionary<StreamTypes, string>> GetRtspLinks(
            Profile[] profiles, 
            int channelCount,
            DeviceInfo deviceInfo,
            AutorizationInfo autorizationInfo,
            CancellationToken token)
        {
	    // The key is built only from the device info, so one stored list serves the device
	    // whatever channelCount or profiles argument is passed.
	    var cacheKey = string.Concat(deviceInfo, "_GetRtspLinks");
            return GetOrAdd(cacheKey, (s) =>
            {
                var mediaClient = GetMediaClient(deviceInfo, autorizationInfo);
                // A null profiles argument makes the factory fetch the profiles itself.
                if (profiles == null)
                    profiles = GetProfiles(mediaClient);

                var list = new List<IDictionary<StreamTypes, string>>();

                // Channel indexes are zero-based, and each channel yields a dictionary with Main
                // and/or Sub entries. A channel without a second profile gets only Main, and an
                // index with no group at all gets an empty dictionary.
                for (var i = 0; i < channelCount; i++)
                {
                    token.ThrowIfCancellationRequested();

                    var rtspLinkDictionary = new Dictionary<StreamTypes, string>();

                    var mainMediaUri = GetMainMediaUri(mediaClient, profiles, i);
                    if (mainMediaUri != null)
                    {
                        var mainLink = InsertAutorizationInRtsp(mainMediaUri.Uri, autorizationInfo);
                        rtspLinkDictionary.Add(StreamTypes.Main, mainLink);
                    }

                    token.ThrowIfCancellationRequested();

                    var subMediaUri = GetSubMediaUri(mediaClient, profiles, i);
                    if (subMediaUri != null)
                    {
                        var subLink = InsertAutorizationInRtsp(subMediaUri.Uri, autorizationInfo);
                        rtspLinkDictionary.Add(StreamTypes.Sub, subLink);
                    }

                    list.Add(rtspLinkDictionary);
                }

                return list;
            });
        }

        public string GetRtspLink(DeviceInfo deviceInfo, AutorizationInfo autorizationInfo, int channelNumber, bool isMainStream)
        {
            // Keys differ per channel and stream kind; for example, channel 1 with the main stream
            // gives "<device>_1_GetRtspLink_True".
            var cacheKey = string.Format("{0}_{1}_{2}_{3}", deviceInfo, channelNumber, "GetRtspLink", isMainStream);
	    
            return GetOrAdd(cacheKey, (s) =>
            {
                var mediaClient = GetMediaClient(deviceInfo, autorizationInfo);
                var profiles = GetProfiles(mediaClient);
                var mediaUri = isMainStream ? GetMainMediaUri(mediaClient, profiles, channelNumber) : GetSubMediaUri(mediaClient, profiles, channelNumber);

                return InsertAutorizationInRtsp(mediaUri.Uri, autorizationInfo);
            });
        }

        public Profile GetStreamProfile(DeviceInfo deviceInfo, AutorizationInfo autorizationInfo, int channelNumber, bool isMainStream)
        {
            var cacheKey = string.Format("{0}_{1}_{2}_{3}", deviceInfo, channelNumber, "GetStreamProfile", isMainStream);
            return GetOrAdd(cacheKey, (s) =>
            {
                var mediaClient = GetMediaClient(deviceInfo, autorizationInfo);
                var profiles = GetProfiles(mediaClient);

                // Returns null when the channel, or its second profile, does not exist.
                return GetMediaProfile(profiles, channelNumber, isMainStream ? StreamTypes.Main : StreamTypes.Sub);
            });
        }

        private MediaClient GetMediaClient(DeviceInfo deviceInfo, AutorizationInfo autorizationInfo)
        {
            var serviceUrl = _serviceCore.GetMediaServiceUrl(deviceInfo.Ip, deviceInfo.Port, autorizationInfo.Login, autorizationInfo.Password);
            var mediaClient = _serviceCore.GetMediaClient(serviceUrl, autorizationInfo.Login, autorizationInfo.Password);

            return mediaClient;
        }

        private Profile[] GetProfiles(MediaClient mediaClient)
        {
            // Profiles go through GetOrAdd keyed by the media service endpoint address, so every
            // lookup on one device uses the same key.
            var cacheKey = string.Concat(mediaClient.Endpoint.Address, "_GetProfiles");
            return GetOrAdd(cacheKey, (s) => mediaClient.GetProfiles());
        }

        private void GetStreamProfiles(DeviceInfo deviceInfo, AutorizationInfo autorizationInfo, int channelNumber, out Profile mainProfile, out Profile subProfile)
        {

            var mediaClient = GetMediaClient(deviceInfo, autorizationInfo);
            var profiles = GetProfiles(mediaClient);

            var profileByChannel = GetProfilesByChannel(profiles);
            // channelNumber is a zero-based index into the channel groups. A missing index throws,
            // while a channel with only one profile leaves subProfile null.
            var channelProfiles = profileByChannel.ElementAtOrDefault(channelNumber);
            if (channelProfiles != null)
            {
                mainProfile = channelProfiles.ElementAtOrDefault(0);
                subProfile = channelProfiles.ElementAtOrDefault(1);
            }
            else
            {
                throw new NotImplementedException("Not found profiles for channel");
            }
        }

        private string InsertAutorizationInRtsp(string url, AutorizationInfo autorizationInfo)
        {
            // A URL that already contains an '@' is taken to carry credentials and is returned
            // unchanged.
            if (url.Contains("@"))
                return url;

            return url.Replace("rtsp://", string.Format("rtsp://{0}:{1}@", autorizationInfo.Login, autorizationInfo.Password));
        }

        private MediaUri GetMainMediaUri(MediaClient mediaClient, Profile[] profiles, int channelNumber)
        {
            return GetMediaUri(mediaClient, profiles, channelNumber, StreamTypes.Main);
        }

        private MediaUri GetSubMediaUri(MediaClient mediaClient, Profile[] profiles, int channelNumber)
        {
            return GetMediaUri(mediaClient, profiles, channelNumber, StreamTypes.Sub);
        }

        private MediaUri GetMediaUri(MediaClient mediaClient, Profile[] profiles, int channelNumber, StreamTypes streamType)
        {
            var inputProfile = GetMediaProfile(profiles, channelNumber, streamType);
            if (inputProfile != null)
            {
                // Requests a unicast RTP stream carried over RTSP for the profile token.
                var setup = new StreamSetup
                {
                    Stream = StreamType.RTPUnicast,
                    Transport = new Transport
                    {
                        Protocol = TransportProtocol.RTSP
                    }
                };

                return mediaClient.GetStreamUri(setup, inputProfile.token);
            }

            return null;
        }

        private Profile GetMediaProfile(Profile[] profiles, int channelNumber, StreamTypes streamType)
        {
            IEnumerable<IGrouping<string, Profile>> profileByChannel = this.GetProfilesByChannel(profiles);

            var profileSelected = profileByChannel.ElementAtOrDefault(channelNumber);
            if(profileSelected != null)
            {
                // Main is the first profile in the channel group and Sub the second, in the order
                // the device returned them.
                var indexProfile = streamType == StreamTypes.Main ? 0 : 1;
                return profileSelected.ElementAtOrDefault(indexProfile);
            }
            return null;
        }

        private IEnumerable<IGrouping<string, Profile>> GetProfilesByChannel(Profile[] profiles)
        {
            // Fixed profiles are preferred. For example, A and B fixed on source V1 with C
            // non-fixed on V2 give one channel [A, B], and C is ignored. If none were fixed, the
            // fallback would group every profile with a video source, giving V1 [A, B] and V2 [C].
            var profileByChannel = profiles.Where(p => p.@fixed == true && p.VideoSourceConfiguration != null)
                .GroupBy(p => p.VideoSourceConfiguration.SourceToken);

            if (!profileByChannel.Any())
                profileByChannel = profiles.Where(p => p.VideoSourceConfiguration != null)
                    .GroupBy(p => p.VideoSourceConfiguration.SourceToken);

            // The query is deferred, so each enumeration runs the filtering and grouping over the
            // array again.
            return profileByChannel;
        }
    }
}
