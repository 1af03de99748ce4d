using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using GARVOLIX.TaskServer.Core.MultiNodes;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.SystemParameters;
using System.Text.RegularExpressions;

namespace GARVOLIX.TaskServer.Core
{
    /// <summary>
    /// Parameters of one server node.
    /// </summary>
    public class ServerNodeParameters
    {
        #region .ctor

        /// <summary>
        /// Instance.
        /// </summary>
        public static readonly ServerNodeParameters Instance = new ServerNodeParameters();
        #endregion

        #region Private fields

        /// <summary>
        /// Deserialized marshal information about current server.
        /// </summary>
        private MarshalConfigServer _currentServer = new MarshalConfigServer();

        /// <summary>
        /// Parameters, that are shared for all server nodes.
        /// </summary>
        private CommonServerParameters _serverParameters = new CommonServerParameters();
        #endregion

        #region Public properties

        /// <summary>
        /// Server common parameters.
        /// </summary>
        public CommonServerParameters ServerParameters
        {
            get { return _serverParameters; }
        }

        /// <summary>
        /// Common system parameters.
        /// </summary>
        public CommonSystemParameters CommonParameters
        {
            get { return _serverParameters.CommonParameters; }
        }

        /// <summary>
        /// Directory for temporary pack storage.
        /// </summary>
        public string TempPackDirectory { get; private set; }

        /// <summary>
        /// Size of one buffer for record.
        /// </summary>
        public int RecordBufferSize { get; private set; }

        /// <summary>
        /// Default size of first portion that is sent from media server node to agent when 
        /// requested video record.
        /// </summary>
        public int DefaultNewPortionRecordedSize { get; private set; }

        /// <summary>
        /// Marshal information about current server.
        /// </summary>
        public MarshalConfigServer CurrentServer
        {
            get { return _currentServer; }
        }

        /// <summary>
        /// Indicates whether true if will be output debug info about interation server. 
        /// </summary>
        public bool InterationServer_IsLogger { get; private set; }

        /// <summary>
        /// Default name of the grid scheme. Used in Drop all database operation.
        /// </summary>
        public string DefaultGridSchemeName { get; private set; }

        /// <summary>
        /// Indicates whether true is enabled sync from other servers. 
        /// May be used in rare cases.
        /// </summary>
        public bool IsEnableSync { get; private set; }

        /// <summary>
        /// Indicates whether true will be output debug info about alarm service.
        /// </summary>
        public bool AlarmService_IsLogger { get; private set; }

        /// <summary>
        /// Timeout after which Alarm will be automatically reset.
        /// </summary>
        public int AlarmService_AlarmAutoTimeOut { get; private set; }

        /// <summary>
        /// Indicates whether true if startup mediaserver configuration will be saved
        /// in SecuritySettings folder.
        /// </summary>
        public bool AlarmService_IsSecurity { get; private set; }

        /// <summary>
        /// Is used in order to create empty video directories for Media Dispatchers in case 
        /// when the server is deployed for the first time.
        /// </summary>
        public bool CreateDefaultVideoDirectory { get; private set; }

        /// <summary>
        /// Gets connection string from EntityDataModelContainer in the config file.
        /// </summary>
        public string ConnectionString { get; private set; }

        /// <summary>
        /// Gets count of threads used by retranslator.
        /// </summary>
        public int RetranslatorWaitThread
        {
            get { return 10; }
        }

        /// <summary>
        /// Network in which should be search DeviceEmulator.exe
        /// </summary>
        public string SearchDeviceNetwork { get; private set; }

        /// <summary>
        /// Is used in order to create separate application domain for each MediaDispatcher
        /// For debug purpose
        /// </summary>
        public bool IsUseSeparateDomain { get; private set; }

        /// <summary>
        /// Memory limit in bytes before the process is restarted.
        /// </summary>
        public long MemoryMbBeforeRestart { get; private set; }

        /// <summary>
        /// Export logging setting.
        /// </summary>
        public bool Export_IsLogging { get; private set; }

        /// <summary>
        /// Export AVI concat number.
        /// </summary>
        public int Export_AviConcatNumber { get; private set; }

        /// <summary>
        /// Gets the IP server.
        /// </summary>
        /// <value>The IP server.</value>
        public string DefaultIpServer
        {
            get { return "0.0.0.0"; }
        }

        /// <summary>
        /// Rtsp server BackendStreaming Transport parameters.
        /// </summary>
        public string RtspBackendStreamingTransport { get; private set; }

        /// <summary>
        /// Rtsp server Recording Transport parameters.
        /// </summary>
        public string RtspRecordingTransport { get; private set; }
        #endregion

        #region Public methods

        /// <summary>
        /// Initializes from config file.
        /// </summary>
        /// <param name="isMainNode">Is main node of server network</param>
        public void InitializeFromConfigFile(bool isMainNode = true)
        {
            // Parameters are replaced with a fresh set before reading, so values left from an
            // earlier initialization are not kept.
            _serverParameters = new CommonServerParameters();
            ReadConfiguration(isMainNode);
        }

        /// <summary>
        /// Initializes from common server parameters.
        /// </summary>
        /// <param name="serverParams">The server params.</param>
        public void InitializeFromCommonServerParameters(CommonServerParameters serverParams)
        {
            _serverParameters = serverParams;
            // Called without an argument, the connection string is also read, as for the main
            // node.
            ReadConfiguration();
        }

        /// <summary>
        /// Sets marshal information about current server.
        /// </summary>
        /// <param name="configServer">Server configuration information.</param>
        public void LoadConfiguration(MarshalConfigServer configServer)
        {
            _currentServer = configServer;
        }
        #endregion

        #region Main methods for reading configuration

        /// <summary>
        /// The read configuration.
        /// </summary>
        private void ReadConfiguration(bool isMainNode = true)
        {
            // Common parameters are read first; the node-specific values below come only from
            // appSettings.
            _serverParameters.ReadConfiguration();

            TempPackDirectory = GetTempPackDirectory();
            RecordBufferSize = GetRecordBufferSize();
            DefaultNewPortionRecordedSize = GetDefaultNewPortionRecordedSize();
            DefaultGridSchemeName = GetDefaultGridSchemeName();
            IsEnableSync = GetIsEnableSync();

            AlarmService_IsLogger = GetAlarmServiceIsLogger();
            AlarmService_AlarmAutoTimeOut = GetAlarmServiceAlarmAutoTimeOut();
            AlarmService_IsSecurity = GetAlarmServiceIsSecurity();

            InterationServer_IsLogger = GetInterationServerIsLogger();
            CreateDefaultVideoDirectory = GetCreateDefaultVideoDirectory();

            // Only the main node reads the database connection string; on other nodes
            // ConnectionString keeps its previous value, null on first initialization.
            if (isMainNode)
            {
                ConnectionString = GetConnectionString();
            }
            SearchDeviceNetwork = GetSearchDeviceNetwork();
            IsUseSeparateDomain = GetIsUseSeparateDomain();
            MemoryMbBeforeRestart = GetMemoryMbBeforeRestart();

            Export_IsLogging = GetExportLogging();
            Export_AviConcatNumber = GetExportTuningAviConcatNumber();

            RtspBackendStreamingTransport = GetRtspBackendStreamingTransport();
            RtspRecordingTransport = GetRtspRecordingTransport();
        }

        /// <summary>
        /// Gets the rtsp recording transport.
        /// </summary>
        /// <returns>Rtsp recording transport parameter.</returns>
        private string GetRtspRecordingTransport()
        {
            // Possible values: UDP or TCP
            const string netTransport = "RtspRecordingTransport";
            // Any value other than udp, compared ignoring case, falls back to tcp, including a
            // missing, empty or misspelt key.
            var result = ConfigurationManager.AppSettings[netTransport];

            // For example: <add key="RtspRecordingTransport" value="Udp" />
            if (string.IsNullOrEmpty(result)
                || !result.Equals("udp", StringComparison.InvariantCultureIgnoreCase))
            {
                // Returned in lower case whatever case was configured.
                return "tcp";
            }

            return "udp";
        }

        /// <summary>
        /// Gets the rtsp backend streaming transport.
        /// </summary>
        /// <returns>Rtsp backend streaming transport parameter.</returns>
        private string GetRtspBackendStreamingTransport()
        {
            // Possible values: UDP or TCP
            const string netTransport = "RtspBackendStreamingTransport";
            // The default here is the reverse of the recording transport: anything other than tcp
            // gives udp.
            var result = ConfigurationManager.AppSettings[netTransport];

            // For example: <add key="RtspBackendStreamingTransport" value="Tcp" />
            if (string.IsNullOrEmpty(result)
                || !result.Equals("tcp", StringComparison.InvariantCultureIgnoreCase))
            {
                return "udp";
            }

            return "tcp";
        }

        /// <summary>
        /// Gets connection string from EntityDataModelContainer in the config file.
        /// </summary>
        /// <exception cref="Exception">Will be thrown if provider connection string was not founded.</exception>
        /// <returns>Provider connection string.</returns>
        private string GetConnectionString()
        {
            ConnectionStringSettings cnn = ConfigurationManager.ConnectionStrings["EntityDataModelContainer"];
            // A missing or empty connection string yields an empty string rather than an error;
            // only a present string without a provider part throws.
            if (cnn == null || string.IsNullOrEmpty(cnn.ConnectionString))
            {
                return string.Empty;
            }

            // The greedy match runs to the last double quote in the whole string, so any text
            // between the closing quote of the provider part and a later quote is kept as well.
            Match m = Regex.Match(cnn.ConnectionString, "provider connection string=\".*\"", RegexOptions.IgnoreCase);
            if (!m.Success)
            {
                throw new Exception(Resource.ServerNodeParameters_ConnectionStringNotSet);
            }

            // All double quotes are removed, including any inside the provider connection string
            // itself.
            string str = m.Value.Replace("provider connection string=", string.Empty).Replace("\"", string.Empty);
            return str;
        }

        /// <summary>
        /// Gets directory for temporary pack storage.
        /// </summary>
        /// <returns>Returns directory for temporary pack storage.</returns>
        private string GetTempPackDirectory()
        {
            const string key = "TempPackDirectory";
            // Only a missing key uses the default; an empty value is returned as it stands. The
            // default is a TempDirectory folder beside the executing assembly.
            return (ConfigurationManager.AppSettings[key] != null)
                       ? ConfigurationManager.AppSettings[key]
                       : Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "TempDirectory");
        }

        /// <summary>
        /// Gets size of one buffer for record.
        /// </summary>
        /// <returns>Size of one buffer for record.</returns>
        private int GetRecordBufferSize()
        {
            const string key = "RecordBufferSize";
            // The setting is in megabytes and is shifted into bytes: the default 10 << 20 is
            // 10485760 bytes.
            const int defaultValue = 10 << 20;

            int result;
            // A value that does not parse falls back to the default; one that does is shifted by
            // 20, so 2048 or more overflows int and wraps, for example 2048 << 20 gives
            // int.MinValue.
            return (int.TryParse(ConfigurationManager.AppSettings[key], out result))
                       ? (result << 20)
                       : defaultValue;
        }

        /// <summary>
        /// Gets default size of first portion that is sent from media server node to agent when 
        /// requested video record.
        /// </summary>
        /// <returns>Default size of first portion that is sent from media server node to agent when 
        /// requested video record.</returns>
        private int GetDefaultNewPortionRecordedSize()
        {
            const string key = "DefaultNewPortionRecordedSize";
            // Default 100 MB, 104857600 bytes; configured values are megabytes shifted the same
            // way and wrap from 2048 upward.
            const int defaultValue = 100 << 20;

            int result;
            return (int.TryParse(ConfigurationManager.AppSettings[key], out result))
                       ? (result << 20)
                       : defaultValue;
        }

        /// <summary>
        /// Gets Default name of the grid scheme. Used in Drop all database operation. 
        /// </summary>
        /// <returns>Default name of the grid scheme. Used in Drop all database operation.</returns>
        private string GetDefaultGridSchemeName()
        {
            const string key = "DefaultGridSchemeName";
            // Only a missing key gives the 4x default; an empty value is kept.
            return (ConfigurationManager.AppSettings[key] != null)
                ? ConfigurationManager.AppSettings[key]
                : "4x";
        }

        /// <summary>
        /// Gets whether true is enabled sync from other servers. May be used in rare cases.
        /// </summary>
        /// <returns>Whether true is enabled sync from other servers. May be used in rare cases.</returns>
        private bool GetIsEnableSync()
        {
            const string key = "IsEnableSync";

            bool result;
            // Sync is on unless the key parses as false; an unparsable value also leaves it on.
            return (bool.TryParse(ConfigurationManager.AppSettings[key], out result)) ? result : true;
        }

        /// <summary>
        /// Gets whether true will be output debug info about alarm service.        
        /// </summary>
        /// <returns>Whether true will be output debug info about alarm service.        </returns>
        private bool GetAlarmServiceIsLogger()
        {
            const string key = "AlarmService_IsLogger";

            bool result;
            return (bool.TryParse(ConfigurationManager.AppSettings[key], out result)) ? result : false;
        }

        /// <summary>
        /// Gets number of minutes.
        /// </summary>
        /// <returns>Number minutes.</returns>
        private int GetAlarmServiceAlarmAutoTimeOut()
        {
            const string key = "AlarmService_AlarmAutoTimeOut";

            int result;
            // The value is used as given with no unit conversion; a missing or unparsable value
            // gives 10.
            return (int.TryParse(ConfigurationManager.AppSettings[key], out result)) ? result : 10;
        }

        /// <summary>
        /// Gets true or false.
        /// </summary>
        /// <returns>True or false.</returns>
        private bool GetAlarmServiceIsSecurity()
        {
            const string key = "AlarmService_IsSecurity";

            bool result;
            return (bool.TryParse(ConfigurationManager.AppSettings[key], out result)) ? result : false;
        }

        /// <summary>
        /// Gets whether true debug info should be output.
        /// </summary>
        /// <returns> whether true debug info should be output.</returns>
        private bool GetInterationServerIsLogger()
        {
            const string key = "InterationServer_IsLogger";

            bool result;
            return (bool.TryParse(ConfigurationManager.AppSettings[key], out result)) ? result : false;
        }

        /// <summary>
        /// Gets whether empty video directory should be created.
        /// </summary>
        /// <returns>Whether empty video directory should be created.</returns>
        private bool GetCreateDefaultVideoDirectory()
        {
            // The key read here is CreateEmptyVideoDirectory, not the property name.
            const string key = "CreateEmptyVideoDirectory";

            bool result;
            return (bool.TryParse(ConfigurationManager.AppSettings[key], out result)) ? result : false;
        }

        /// <summary>
        /// Gets network in which should be search DeviceEmulator.exe.
        /// </summary>
        /// <returns>Network in which should be search DeviceEmulator.exe.</returns>
        private string GetSearchDeviceNetwork()
        {
            // Null when the key is absent; no default is applied.
            return ConfigurationManager.AppSettings["SearchDeviceNetwork"];
        }

        /// <summary>
        /// Gets is used to create separate application domain for each MediaDispatcher.
        /// </summary>
        /// <returns>Is used to create separate application domain for each MediaDispatcher.</returns>
        private bool GetIsUseSeparateDomain()
        {
            const string key = "IsUseSeparateDomain";

            bool result;
            // Separate domains are used unless the key parses as false.
            return (bool.TryParse(ConfigurationManager.AppSettings[key], out result)) ? result : true;
        }

        /// <summary>
        /// Gets memory limit in bytes (configured in Mb) after which the process will be restarted.
        /// </summary>
        /// <returns>Memory limit in bytes after which the process will be restarted.</returns>
        private long GetMemoryMbBeforeRestart()
        {
            const string key = "MemoryMbBeforeRestart";
            // Default 1200 MB, 1258291200 bytes. The property holds bytes although its name says
            // Mb.
            const int defaultValue = 1200 << 20;

            int result;
            return (int.TryParse(ConfigurationManager.AppSettings[key], out result))
                       ? ((long)result << 20)
                       : defaultValue;
        }

        /// <summary>
        /// Gets export logging parameter.
        /// </summary>
        /// <returns>Export logging parameter.</returns>
        private bool GetExportLogging()
        {
            // The key read is Export_IsLogger, not Export_IsLogging; logging is on unless it
            // parses as false.
            const string key = "Export_IsLogger";

            bool result;
            return (bool.TryParse(ConfigurationManager.AppSettings[key], out result)) ? result : true;
        }

        /// <summary>
        /// Gets export tuning avi concat number.
        /// </summary>
        /// <returns>Export tuning avi concat number.</returns>
        private int GetExportTuningAviConcatNumber()
        {
            const string key = "Export_AviConcatNumber";
            const int defValue = 10;

            int result;
            return int.TryParse(ConfigurationManager.AppSettings[key], out result) ? result : defValue;
        }
        #endregion
    }
}
