using System;
using System.Collections.Generic;

namespace GARVOLIX.TaskServer.BusinessLogic.Configs
{
    /// <summary>
    /// Reads the server's first-start arguments (the installer passes them when no server
    /// configuration is stored yet). Each argument is one name=value pair, the name being one of
    /// the properties below, case-insensitive, with an optional leading '-' or '/'
    /// (e.g. -ServerIp=10.0.0.5 -ServerPort=8090 -TcpIntegrationIsEnabled=false), or a
    /// '-'/'/'-led name followed by its value as the next argument (-serverIP 10.0.0.5).
    /// A value that is missing or cannot be read leaves the property unset, so the caller's
    /// default is used.
    /// </summary>
    internal class ArgumentParser
    {
        private readonly string[] _args;

        public ArgumentParser(string[] args)
        {
            _args = args ?? new string[0];
        }

        public string ConfigurationName { get; private set; }
        public string WorkplaceName { get; private set; }

        public string ServerName { get; private set; }
        public string ServerIp { get; private set; }
        public ushort ServerPort { get; private set; }
        public string ServerProtocol { get; private set; }

        public ushort TcpIntegrationPort { get; private set; }
        public bool? TcpIntegrationIsEnabled { get; private set; }
        public ushort HttpIntegrationPort { get; private set; }
        public bool? HttpIntegrationIsEnabled { get; private set; }

        public ushort RetranslatorPort { get; private set; }
        public string RetranslatorProtocol { get; private set; }
        public string RetranslatorLowestUdpMulticastAddress { get; private set; }
        public string RetranslatorHighestUdpMulticastAddress { get; private set; }

        public void Parse()
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (var i = 0; i < _args.Length; i++)
            {
                var arg = _args[i];
                if (string.IsNullOrEmpty(arg))
                {
                    continue;
                }
                var pair = arg.TrimStart('-', '/');
                var separator = pair.IndexOf('=');
                if (separator <= 0)
                {
                    // "-name value" as two arguments (the form CleanConfigurationServiceImp passes).
                    if (pair.Length < arg.Length && i + 1 < _args.Length)
                    {
                        values[pair.Trim()] = _args[++i].Trim().Trim('"');
                    }
                    continue;
                }
                values[pair.Substring(0, separator).Trim()] = pair.Substring(separator + 1).Trim().Trim('"');
            }

            ConfigurationName = GetString(values, "ConfigurationName");
            WorkplaceName = GetString(values, "WorkplaceName");
            ServerName = GetString(values, "ServerName");
            ServerIp = GetString(values, "ServerIp");
            ServerPort = GetPort(values, "ServerPort");
            ServerProtocol = GetString(values, "ServerProtocol");
            TcpIntegrationPort = GetPort(values, "TcpIntegrationPort");
            TcpIntegrationIsEnabled = GetBool(values, "TcpIntegrationIsEnabled");
            HttpIntegrationPort = GetPort(values, "HttpIntegrationPort");
            HttpIntegrationIsEnabled = GetBool(values, "HttpIntegrationIsEnabled");
            RetranslatorPort = GetPort(values, "RetranslatorPort");
            RetranslatorProtocol = GetString(values, "RetranslatorProtocol");
            RetranslatorLowestUdpMulticastAddress = GetString(values, "RetranslatorLowestUdpMulticastAddress");
            RetranslatorHighestUdpMulticastAddress = GetString(values, "RetranslatorHighestUdpMulticastAddress");
        }

        private static string GetString(IDictionary<string, string> values, string name)
        {
            string value;
            return values.TryGetValue(name, out value) ? value : null;
        }

        private static ushort GetPort(IDictionary<string, string> values, string name)
        {
            ushort port;
            return ushort.TryParse(GetString(values, name), out port) ? port : (ushort)0;
        }

        private static bool? GetBool(IDictionary<string, string> values, string name)
        {
            bool flag;
            return bool.TryParse(GetString(values, name), out flag) ? flag : (bool?)null;
        }
    }
}
