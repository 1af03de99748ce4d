/*
 * Defines the auto-login configuration section, with two child elements. AutoEnter holds an enable
 * flag, a server endpoint with a server id, and a login. AutoRun holds only an enable flag. Each
 * class builds its ConfigurationProperty objects once, in a static constructor, and reads or
 * writes values through the base indexer using those objects. The name given to each property
 * object therefore has to match the name in its attribute. Both child elements get the enable flag
 * and the IsReadOnly override from EnableElement.
 */
using System.Configuration;
using GARVOLIX.MarshalObjects.Configuration;

namespace GARVOLIX.TaskClient.Core.AutoLoginConfiguration
{
    public class AutoLoginConfigurationSection : ConfigurationSection
    {
        /// <summary>
        /// Name of the section's XML element. OperatorConfigFile lowercases only the first letter
        /// when it looks up a child element, so this value is unchanged by that lookup.
        /// </summary>
        public const string SectionName = "autoLoginConfiguration";
        private const string AutoEnterName = "AutoEnter";
        private const string AutoRunName = "AutoRun";
        private static readonly ConfigurationProperty _autoEnter;
        private static readonly ConfigurationProperty _autoRun;

        [ConfigurationProperty(AutoEnterName)]
        public AutoEnterElement AutoEnter
        {
            // There is no setter, so callers change the nested element's own properties instead of
            // replacing the element.
            get { return (AutoEnterElement) base[_autoEnter]; }
        }

        [ConfigurationProperty(AutoRunName)]
        public AutoRunElement AutoRun
        {
            get { return (AutoRunElement) base[_autoRun]; }
        }

        /// <summary>
        /// Runs before any instance is created, so the static property objects used by the getters
        /// are set before a getter can read them.
        /// </summary>
        static AutoLoginConfigurationSection()
        {
            _autoEnter = new ConfigurationProperty(AutoEnterName, typeof (AutoEnterElement), null,
                ConfigurationPropertyOptions.None);
            _autoRun = new ConfigurationProperty(AutoRunName, typeof (AutoRunElement), null,
                ConfigurationPropertyOptions.None);
        }
    }

    /// <summary>
    /// Shared base that adds the "enable" flag and runtime writability to AutoEnterElement and
    /// AutoRunElement.
    /// </summary>
    public abstract class EnableElement : ConfigurationElement
    {
        protected const string EnableName = "enable";
        protected static readonly ConfigurationProperty _enable;

        static EnableElement()
        {
            _enable = new ConfigurationProperty(EnableName, typeof (bool), false);
        }

        [ConfigurationProperty(EnableName, DefaultValue = true)]
        public virtual bool Enable
        {
            get { return (bool) base[_enable]; }
            set { base[_enable] = value; }
        }

        /// <summary>
        /// Returning false keeps the setters usable after the element has been loaded from a file,
        /// since System.Configuration otherwise rejects writes to loaded elements.
        /// </summary>
        public override bool IsReadOnly()
        {
            return false;
        }
    }

    public class AutoEnterElement : EnableElement
    {
        private const string ServerName = "Server";
        private const string AutoLoginName = "AutoLogin";
        private static readonly ConfigurationProperty _server;
        private static readonly ConfigurationProperty _autoLogin;

        [ConfigurationProperty(AutoLoginName)]
        public AutoLoginElement AutoLogin
        {
            get { return (AutoLoginElement) base[_autoLogin]; }
            set { base[_autoLogin] = value; }
        }

        [ConfigurationProperty(ServerName)]
        public ServerElement Server
        {
            get { return (ServerElement) base[_server]; }
        }

        static AutoEnterElement()
        {
            _server = new ConfigurationProperty(ServerName, typeof (ServerElement), null, ConfigurationPropertyOptions.None);
            _autoLogin = new ConfigurationProperty(AutoLoginName, typeof (AutoLoginElement), null,
                ConfigurationPropertyOptions.None);
        }
    }

    public class AutoLoginElement : ConfigurationElement
    {
        private const string LoginName = "login";
        private static readonly ConfigurationProperty _login;

        [ConfigurationProperty(LoginName)]
        public string Login
        {
            get { return (string) base[_login]; }
            set { base[_login] = value; }
        }

        static AutoLoginElement()
        {
            _login = new ConfigurationProperty(LoginName, typeof (string), null, ConfigurationPropertyOptions.None);
        }
    }

    /// <summary>
    /// Carries only the inherited enable flag.
    /// </summary>
    public class AutoRunElement : EnableElement
    {
    }

    public class ServerElement : EndpointElementBase
    {
        protected const string ServerIdName = "serverId";

        [ConfigurationProperty(ServerIdName, DefaultValue = "")]
        public virtual string ServerId
        {
            get { return (string) base[ServerIdName]; }
            set { base[ServerIdName] = value; }
        }

        /// <summary>
        /// Adds serverId to the property set inherited from EndpointElementBase, marked required
        /// with an empty default, so the string-indexer lookup in ServerId finds it.
        /// </summary>
        protected override ConfigurationPropertyCollection GetProperties()
        {
            var properties = base.GetProperties();
            properties.Add(new ConfigurationProperty(ServerIdName, typeof (string), "", ConfigurationPropertyOptions.IsRequired));
            return properties;
        }
    }
}
