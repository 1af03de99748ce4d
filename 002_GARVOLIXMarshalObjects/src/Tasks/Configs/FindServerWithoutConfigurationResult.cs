using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.MarshalObjects.Tasks.Configs
{
    /// <summary>
    /// Результат выполнения задачи <see cref="FindServerWithoutConfigurationTask"/>
    /// </summary>
    [Serializable]
    public class FindServerWithoutConfigurationResult
    {
        /// <summary>
        /// Сервера (видеосерверы или сервисные сервера), не имеющие ассоциации в конфигурации
        /// </summary>
        public readonly List<MarshalConfigServer> Servers;

        /// <summary>
        /// Stores the given list itself; the field is readonly but the list can still be changed.
        /// </summary>
        public FindServerWithoutConfigurationResult(List<MarshalConfigServer> servers)
        {
            Servers = servers;
        }
    }
}
