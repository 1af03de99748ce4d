/*
 * System.Configuration classes for the video cell section. Each element class builds a static
 * ConfigurationProperty in its static constructor, and each getter reads base[] through that
 * object, with the same name as in its attribute. The per-item classes add nothing to ShowElement;
 * each one only gives its XML child element a type of its own.
 */
using System.Configuration;

namespace GARVOLIX.TaskClient.Core.VideoCellConfiguration
{
    /// <summary>
    /// Section named "videoCellConfiguration" of the operator config file: what the top panel of a
    /// video cell shows. Each property is read through the static ConfigurationProperty built in
    /// the static constructor.
    /// </summary>
    public class VideoCellConfigurationSection : ConfigurationSection
    {
        public const string SectionName = "videoCellConfiguration";
        private const string TopPanelName = "topPanel";
        /// <summary>
        /// Built once in the static constructor and used as the lookup key by the TopPanel getter.
        /// </summary>
        private static readonly ConfigurationProperty _topPanel;

        [ConfigurationProperty(TopPanelName)]
        public TopPanelElement TopPanel
        {
            // An element-typed property that is missing from the file yields an element with
            // default values rather than null, so callers can read TopPanel without a null check.
            get { return (TopPanelElement) base[_topPanel]; }
        }

        static VideoCellConfigurationSection()
        {
            // The name must stay equal to the attribute's TopPanelName, so that the attribute and
            // this property name the same XML element.
            _topPanel = new ConfigurationProperty(TopPanelName, typeof (TopPanelElement), null,
                ConfigurationPropertyOptions.None);
        }
    }

    /// <summary>
    /// Top panel of a video cell: its own "show" flag keeps the panel always shown, the child
    /// elements switch each value shown on it.
    /// </summary>
    public class TopPanelElement : ShowElement
    {
        /// <summary>
        /// These strings are the XML element names inside topPanel. Each one feeds both a
        /// property's attribute and its static ConfigurationProperty, so renaming one means
        /// changing the file too.
        /// </summary>
        private const string ServerTimeName = "serverTime";
        private const string DeviceNameName = "deviceName";
        private const string ChannelNameName = "channelName";
        private const string FrameSizeName = "frameSize";
        private const string FrameFpsName = "frameFps";
        private const string CodecName = "codec";
        private const string BitrateName = "bitrate";
        /// <summary>
        /// Each static property is the key its matching getter passes to base[]. All are set in the
        /// static constructor before any instance is used.
        /// </summary>
        private static readonly ConfigurationProperty _serverTime;
        private static readonly ConfigurationProperty _deviceName;
        private static readonly ConfigurationProperty _channelName;
        private static readonly ConfigurationProperty _frameSize;
        private static readonly ConfigurationProperty _frameFps;
        private static readonly ConfigurationProperty _codec;
        private static readonly ConfigurationProperty _bitrate;

        [ConfigurationProperty(ServerTimeName)]
        public ServerTimeElement ServerTime
        {
            // Like every getter here, this casts the stored value to its element type. When the
            // child is absent, the value is a default element.
            get { return (ServerTimeElement) base[_serverTime]; }
        }

        [ConfigurationProperty(DeviceNameName)]
        public DeviceNameElement DeviceName
        {
            get { return (DeviceNameElement) base[_deviceName]; }
        }

        [ConfigurationProperty(ChannelNameName)]
        public ChannelNameElement ChannelName
        {
            get { return (ChannelNameElement) base[_channelName]; }
        }

        [ConfigurationProperty(FrameSizeName)]
        public FrameSizeElement FrameSize
        {
            get { return (FrameSizeElement) base[_frameSize]; }
        }

        [ConfigurationProperty(FrameFpsName)]
        public FrameFpsElement FrameFps
        {
            get { return (FrameFpsElement) base[_frameFps]; }
        }

        [ConfigurationProperty(CodecName)]
        public CodecElement Codec
        {
            get { return (CodecElement) base[_codec]; }
        }

        [ConfigurationProperty(BitrateName)]
        public BitrateElement Bitrate
        {
            get { return (BitrateElement) base[_bitrate]; }
        }

        /// <summary>
        /// The static constructor runs before the first instance is created or a static member is
        /// used, so no getter can see a null ConfigurationProperty.
        /// </summary>
        static TopPanelElement()
        {
            // Each call passes a null default and no options, so no child element is required in
            // the file.
            _serverTime = new ConfigurationProperty(ServerTimeName, typeof (ServerTimeElement), null, ConfigurationPropertyOptions.None);
            _deviceName = new ConfigurationProperty(DeviceNameName, typeof (DeviceNameElement), null, ConfigurationPropertyOptions.None);
            _channelName = new ConfigurationProperty(ChannelNameName, typeof (ChannelNameElement), null, ConfigurationPropertyOptions.None);
            _frameSize = new ConfigurationProperty(FrameSizeName, typeof (FrameSizeElement), null, ConfigurationPropertyOptions.None);
            _frameFps = new ConfigurationProperty(FrameFpsName, typeof (FrameFpsElement), null, ConfigurationPropertyOptions.None);
            _codec = new ConfigurationProperty(CodecName, typeof (CodecElement), null, ConfigurationPropertyOptions.None);
            _bitrate = new ConfigurationProperty(BitrateName, typeof (BitrateElement), null, ConfigurationPropertyOptions.None);
        }
    }

    /// <summary>
    /// This class and the six after it inherit everything from ShowElement: one show switch per
    /// item of the top panel.
    /// </summary>
    public class ServerTimeElement : ShowElement
    {
    }

    public class DeviceNameElement : ShowElement
    {
    }

    public class ChannelNameElement : ShowElement
    {
    }

    public class FrameSizeElement : ShowElement
    {
    }

    public class FrameFpsElement : ShowElement
    {
    }

    public class CodecElement : ShowElement
    {
    }

    public class BitrateElement : ShowElement
    {
    }
}
