/*
 * Converts between a flat string dictionary of stream settings and ONVIF media Profile objects, in
 * both directions. SetSettingsInitialization fills a profile, or creates one if none is given. It
 * first makes sure a video encoder configuration exists, adds an audio encoder only when the
 * stream's enable flag is "1", then applies each setting found under either the Main or the Extra
 * key set. GetStreamSettings goes the other way, reading a main and a sub profile into one
 * dictionary under Main and Extra keys. A missing key leaves a profile field unchanged, while an
 * unparseable number is written as 0.
 */
using System.Collections.Generic;
using GARVOLIX.Plugin5.MediaManagment;
using GARVOLIX.Plugin5.Onvif.Settings.Extentions;
using GARVOLIX.PluginCore.Info.Settings;

namespace GARVOLIX.Plugin5.Onvif.Core.Media
{
    public class MediaVideoSettings
    {
        /// <summary>
        /// A null profile is replaced by one from CreateProfile, which already has both encoder
        /// configurations, so the audio enable flag has no effect on a newly created profile.
        /// </summary>
        public Profile SetSettingsInitialization(Profile profile, int channelNumber, bool isMainStream, IDictionary<string, string> settings)
        {
            if (profile == null)
            {
                profile = CreateProfile(channelNumber);
            }

            // The default video configuration must exist before the setters below run, because
            // every one of them dereferences profile.VideoEncoderConfiguration without a null
            // check.
            CreateDefaultVideoEncoderConfiguration(profile, channelNumber);
            CreateDefaultAudioEncoderConfiguration(profile, channelNumber, isMainStream, settings);

            if (isMainStream)
            {
                SetVideoEncoding(profile, SettingsKeys.VideoEncodeMain, settings);
                SetVideoResolution(profile, SettingsKeys.ResolutionMain, settings);
                SetVideoFramerate(profile, SettingsKeys.FramerateMain, settings);
                SetVideoBitrate(profile, SettingsKeys.BitrateMain, settings);
                SetVideoIframeMain(profile, SettingsKeys.IframeMain, settings);
                SetAudioEncoding(profile, SettingsKeys.AudioEncodeMain, settings);
            }
            else
            {
                SetVideoEncoding(profile, SettingsKeys.VideoEncodeExtra, settings);
                SetVideoResolution(profile, SettingsKeys.ResolutionExtra, settings);
                SetVideoFramerate(profile, SettingsKeys.FramerateExtra, settings);
                SetVideoBitrate(profile, SettingsKeys.BitrateExtra, settings);
                // SetVideoIframeMain handles both streams, and the key passed in decides which
                // value is read.
                SetVideoIframeMain(profile, SettingsKeys.IframeExtra, settings);
                SetAudioEncoding(profile, SettingsKeys.AudioEncodeExtra, settings);
            }

            return profile;
        }

        /// <summary>
        /// Either profile may be null, and its keys are then absent from the result. With both null
        /// the dictionary is empty. Entries are merged with Add, so a key that both parts produce
        /// would throw.
        /// </summary>
        public Dictionary<string, string> GetStreamSettings(Profile mainStreamProfile, Profile subStreamProfile)
        {
            var result = new Dictionary<string, string>();

            if (mainStreamProfile != null)
            {
                foreach (var item in GetMainStreamSettings(mainStreamProfile))
                {
                    result.Add(item.Key, item.Value);
                }
            }

            if (subStreamProfile != null)
            {
                foreach (var item in GetSubStreamSettings(subStreamProfile))
                {
                    result.Add(item.Key, item.Value);
                }
            }

            return result;
        }

        /// <summary>
        /// For a profile whose video encoder has an H264 block with GovLength 30, IframeMain
        /// becomes "30". The audio enable key is written in every case once the profile is
        /// non-null.
        /// </summary>
        private Dictionary<string, string> GetMainStreamSettings(Profile mainProfile)
        {
            var result = new Dictionary<string, string>();
            if (mainProfile == null)
            {
                return result;
            }
            var videoEncoder = mainProfile.VideoEncoderConfiguration;
            var audioEncoder = mainProfile.AudioEncoderConfiguration;

            if (videoEncoder != null)
            {
                // Resolution is read without a null check, so a camera encoder missing it throws
                // here. Without RateControl, no framerate or bitrate key is emitted.
                result.Add(SettingsKeys.VideoEncodeMain, videoEncoder.Encoding.ConverVideoCodec(videoEncoder.H264));
                result.Add(SettingsKeys.ResolutionMain, videoEncoder.Resolution.ConvertResolution());
                if (videoEncoder.RateControl != null)
                {
                    result.Add(SettingsKeys.FramerateMain, videoEncoder.RateControl.FrameRateLimit.ToString());
                }
                // The encoder configuration is not consulted for the bitrate mode, so this key
                // carries the same value for every profile that has a video encoder.
                result.Add(SettingsKeys.BitrateModeMain, "unknown");
                if (videoEncoder.RateControl != null)
                {
                    result.Add(SettingsKeys.BitrateMain, videoEncoder.RateControl.BitrateLimit.ToString());
                }
                // If both H264 and MPEG4 blocks are present, the GOV length is taken from H264 and
                // the MPEG4 one is ignored.
                if (videoEncoder.H264 != null)
                {
                    result.Add(SettingsKeys.IframeMain, videoEncoder.H264.GovLength.ToString());
                } else if(videoEncoder.MPEG4!=null)
                {
                    result.Add(SettingsKeys.IframeMain, videoEncoder.MPEG4.GovLength.ToString());
                }
            }

            // Writing "0" when there is no audio encoder lets a reader tell audio switched off
            // apart from a missing profile, where the key does not appear at all.
            if(audioEncoder!=null)
            {
                result.Add(SettingsKeys.AudioEncodeMain, audioEncoder.Encoding.ConvertAudioCodec());
                result.Add(SettingsKeys.AudioEnableMain, "1");
            } else
            {
                result.Add(SettingsKeys.AudioEnableMain, "0");
            }

            return result;
        }

        /// <summary>
        /// Mirrors GetMainStreamSettings key for key, writing to the Extra keys instead of the Main
        /// ones.
        /// </summary>
        private Dictionary<string, string> GetSubStreamSettings(Profile subProfile)
        {
            var result = new Dictionary<string, string>();
            if (subProfile == null)
            {
                return result;
            }
            var videoEncoder = subProfile.VideoEncoderConfiguration;
            var audioEncoder = subProfile.AudioEncoderConfiguration;

            if (videoEncoder != null)
            {
                result.Add(SettingsKeys.VideoEncodeExtra, videoEncoder.Encoding.ConverVideoCodec(videoEncoder.H264));
                result.Add(SettingsKeys.ResolutionExtra, videoEncoder.Resolution.ConvertResolution());
                if (videoEncoder.RateControl != null)
                {
                    result.Add(SettingsKeys.FramerateExtra, videoEncoder.RateControl.FrameRateLimit.ToString());
                }
                result.Add(SettingsKeys.BitrateModeExtra, "unknown");
                if (videoEncoder.RateControl != null)
                {
                    result.Add(SettingsKeys.BitrateExtra, videoEncoder.RateControl.BitrateLimit.ToString());
                }
                if (videoEncoder.H264 != null)
                {
                    result.Add(SettingsKeys.IframeExtra, videoEncoder.H264.GovLength.ToString());
                }
                else if (videoEncoder.MPEG4 != null)
                {
                    result.Add(SettingsKeys.IframeExtra, videoEncoder.MPEG4.GovLength.ToString());
                }
            }

            if (audioEncoder != null)
            {
                result.Add(SettingsKeys.AudioEncodeExtra, audioEncoder.Encoding.ConvertAudioCodec());
                result.Add(SettingsKeys.AudioEnableExtra, "1");
            }
            else
            {
                result.Add(SettingsKeys.AudioEnableExtra, "0");
            }

            return result;
        }

        /// <summary>
        /// The codec string is converted with the existing H264 and MPEG4 blocks as input. Choosing
        /// H264 then drops the MPEG4 block, and choosing MPEG4 drops the H264 block, so only one
        /// block remains for SetVideoIframeMain and for GetMainStreamSettings to read. Any other
        /// result leaves both blocks in place.
        /// </summary>
        private void SetVideoEncoding(Profile profile, string settingsKey, IDictionary<string, string> settings)
        {
            // Each setter accepts only its own Main and Extra key and throws
            // NotImplementedException for any other key. A key passed to the wrong setter
            // therefore fails at once instead of writing one setting's value into another field.
            if (settingsKey != SettingsKeys.VideoEncodeMain && settingsKey != SettingsKeys.VideoEncodeExtra)
            {
                throw new System.NotImplementedException("Need video encode key!");
            }

            // A missing key gives null, so the encoding already in the profile is kept.
            string videoEncodingMain = ExtractValue(settingsKey, settings);
            if (videoEncodingMain != null)
            {
                profile.VideoEncoderConfiguration.Encoding = videoEncodingMain.ConvertVideoCodec(profile.VideoEncoderConfiguration.H264, profile.VideoEncoderConfiguration.MPEG4);

                if (profile.VideoEncoderConfiguration.Encoding == VideoEncoding.H264)
                {
                    profile.VideoEncoderConfiguration.MPEG4 = null;
                    return;
                }

                if (profile.VideoEncoderConfiguration.Encoding == VideoEncoding.MPEG4)
                {
                    profile.VideoEncoderConfiguration.H264 = null;
                    return;
                }
            }
        }

        private void SetVideoResolution(Profile profile, string settingsKey, IDictionary<string, string> settings)
        {
            if (settingsKey != SettingsKeys.ResolutionMain && settingsKey != SettingsKeys.ResolutionExtra)
            {
                throw new System.NotImplementedException("Need video resolution key!");
            }

            string videoResolution = ExtractValue(settingsKey, settings);
            if (videoResolution != null)
            {
                // The same extension name used for reading in GetMainStreamSettings is used here
                // on the string side, turning the setting into the profile's resolution.
                profile.VideoEncoderConfiguration.Resolution = videoResolution.ConvertResolution();
            }
        }

        private void SetVideoFramerate(Profile profile, string settingsKey, IDictionary<string, string> settings)
        {
            if (settingsKey != SettingsKeys.FramerateMain && settingsKey != SettingsKeys.FramerateExtra)
            {
                throw new System.NotImplementedException("Need Framerate resolution key!");
            }

            string videoFramerate = ExtractValue(settingsKey, settings);
            if (videoFramerate != null)
            {
                // SetVideoFramerate and SetVideoBitrate share this RateControl object. Whichever
                // of them runs first creates it, and the other only sets its own field on it.
                if (profile.VideoEncoderConfiguration.RateControl == null)
                {
                    profile.VideoEncoderConfiguration.RateControl = new VideoRateControl();
                }
                // A value that does not parse, such as "25fps", becomes 0, so the limit is
                // overwritten with 0 rather than left unchanged.
                profile.VideoEncoderConfiguration.RateControl.FrameRateLimit = GetIntValue(videoFramerate);
            }
        }

        private void SetVideoBitrate(Profile profile, string settingsKey, IDictionary<string, string> settings)
        {
            if (settingsKey != SettingsKeys.BitrateMain && settingsKey != SettingsKeys.BitrateExtra)
            {
                throw new System.NotImplementedException("Need Bitrate resolution key!");
            }

            string videoBitrate = ExtractValue(settingsKey, settings);
            if (videoBitrate != null)
            {
                if (profile.VideoEncoderConfiguration.RateControl == null)
                {
                    profile.VideoEncoderConfiguration.RateControl = new VideoRateControl();
                }
                profile.VideoEncoderConfiguration.RateControl.BitrateLimit = GetIntValue(videoBitrate);
            }
        }

        private void SetVideoIframeMain(Profile profile, string settingsKey, IDictionary<string, string> settings)
        {
            if (settingsKey != SettingsKeys.IframeMain && settingsKey != SettingsKeys.IframeExtra)
            {
                throw new System.NotImplementedException("Need Iframe resolution key!");
            }

            string iframeMain = ExtractValue(settingsKey, settings);
            // The GOV length goes into whichever codec block survived SetVideoEncoding, checking
            // H264 first. If neither block exists, the value is dropped.
            if (iframeMain != null)
            {
                if (profile.VideoEncoderConfiguration.H264 != null)
                {
                    profile.VideoEncoderConfiguration.H264.GovLength = GetIntValue(iframeMain);
                    return;
                }

                if (profile.VideoEncoderConfiguration.MPEG4 != null)
                {
                    profile.VideoEncoderConfiguration.MPEG4.GovLength = GetIntValue(iframeMain);
                    return;
                }
            }
        }

        private void SetAudioEncoding(Profile profile, string settingsKey, IDictionary<string, string> settings)
        {
            if (settingsKey != SettingsKeys.AudioEncodeMain && settingsKey != SettingsKeys.AudioEncodeExtra)
            {
                throw new System.NotImplementedException("Need AudioEncode resolution key!");
            }

            string audioEncodeMain = ExtractValue(settingsKey, settings);
            // The audio codec is applied only when an audio encoder exists, meaning the profile
            // already had one or CreateDefaultAudioEncoderConfiguration created it from the enable
            // flag. Otherwise the setting is ignored.
            if (audioEncodeMain != null && profile.AudioEncoderConfiguration != null)
            {
                profile.AudioEncoderConfiguration.Encoding = audioEncodeMain.ConvertAudioCodec();
            }
        }

        private void CreateDefaultVideoEncoderConfiguration(Profile profile, int channelNumber)
        {
            if (profile.VideoEncoderConfiguration == null)
            {
                profile.VideoEncoderConfiguration = CreateVideoEncoderConfiguration(channelNumber);
            }
        }

        /// <summary>
        /// Nothing changes when audio is already configured. Otherwise an encoder is created only
        /// if the chosen stream's enable key equals exactly "1". A missing key, or any other value
        /// such as "true", leaves audio null.
        /// </summary>
        private void CreateDefaultAudioEncoderConfiguration(Profile profile, int channelNumber, bool isMainStream, IDictionary<string, string> settings)
        {
            if (profile.AudioEncoderConfiguration != null)
            {
                return;
            }

            bool createAudio = false;
            if (isMainStream)
            {
                if (settings.ContainsKey(SettingsKeys.AudioEnableMain))
                {
                    createAudio = this.ExtractValue(SettingsKeys.AudioEnableMain, settings) == "1";
                }
            }
            else
            {
                if (settings.ContainsKey(SettingsKeys.AudioEnableExtra))
                {
                    createAudio = this.ExtractValue(SettingsKeys.AudioEnableExtra, settings) == "1";
                }
            }

            if (createAudio)
            {
                profile.AudioEncoderConfiguration = CreateAudioEncoderConfiguration(channelNumber);
            }
        }

        /// <summary>
        /// Returns null for a missing key or for a key stored with a null value, and every setter
        /// treats null as "leave unchanged".
        /// </summary>
        private string ExtractValue(string key, IDictionary<string, string> settings)
        {
            string setting;
            settings.TryGetValue(key, out setting);
            return setting;
        }

        /// <summary>
        /// TryParse leaves 0 on failure, so null, "", "abc" or a number beyond int range all give
        /// 0, while "25" gives 25.
        /// </summary>
        private int GetIntValue(string setting)
        {
            int value;
            int.TryParse(setting, out value);
            return value;
        }

        /// <summary>
        /// The token and the name both embed the channel, so channel 2 gives
        /// "MediaProfile_Channel2". Each sub-configuration gets a fresh GUID token, so two profiles
        /// built for the same channel share a profile token but not their configuration tokens.
        /// </summary>
        private Profile CreateProfile(int channelNumber)
        {
            var annex = new Profile
            {
                token = string.Format("MediaProfile_Channel{0}", channelNumber),
                Name = string.Format("MediaProfile_Channel{0}", channelNumber),
                VideoSourceConfiguration = CreateVideoSourceConfiguration(channelNumber),
                AudioSourceConfiguration = CreateAudioSourceConfiguration(channelNumber),
                VideoEncoderConfiguration = CreateVideoEncoderConfiguration(channelNumber),
                AudioEncoderConfiguration = CreateAudioEncoderConfiguration(channelNumber)
            };
            return annex;
        }

        private VideoSourceConfiguration CreateVideoSourceConfiguration(int channelNumber)
        {
            var result = new VideoSourceConfiguration
            {
                token = string.Format("{0}", System.Guid.NewGuid()),
                SourceToken = string.Format("00_{0}", channelNumber)
            };
            return result;
        }

        private VideoEncoderConfiguration CreateVideoEncoderConfiguration(int channelNumber)
        {
            var result = new VideoEncoderConfiguration
            {
                token = string.Format("{0}", System.Guid.NewGuid()),
            };
            return result;
        }

        private AudioSourceConfiguration CreateAudioSourceConfiguration(int channelNumber)
        {
            var result = new AudioSourceConfiguration
            {
                token = string.Format("{0}", System.Guid.NewGuid()),
                SourceToken = string.Format("01_{0}", channelNumber)
            };
            return result;
        }

        private AudioEncoderConfiguration CreateAudioEncoderConfiguration(int channelNumber)
        {
            var result = new AudioEncoderConfiguration
            {
                token = string.Format("{0}", System.Guid.NewGuid()),
            };
            return result;
        }
    }
}
