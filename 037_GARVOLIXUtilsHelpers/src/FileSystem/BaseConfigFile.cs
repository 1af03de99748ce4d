using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace GARVOLIX.Utils.FileSystem
{
    /// <summary>
    /// A program's own XML config file in the .NET config layout
    /// (&lt;configuration&gt;&lt;appSettings&gt;&lt;add key="" value=""/&gt;...), read and written
    /// directly, so that settings changed at run time are kept in the file.
    /// </summary>
    public abstract class BaseConfigFile
    {
        protected const string ConfigurationElementName = "configuration";
        private const string AppSettingsElementName = "appSettings";
        private const string AddElementName = "add";
        private const string KeyAttributeName = "key";
        private const string ValueAttributeName = "value";

        private readonly object _fileLock = new object();
        private readonly string _path;

        protected BaseConfigFile(string path)
        {
            _path = path;
        }

        /// <summary>
        /// Full path of the file.
        /// </summary>
        public string FilePath
        {
            get { return _path; }
        }

        /// <summary>
        /// The file named fileName in the folder path; an empty path means the program's own folder.
        /// </summary>
        protected static string GetPath(string path, string fileName)
        {
            var folder = string.IsNullOrEmpty(path) ? AppDomain.CurrentDomain.BaseDirectory : path;
            return Path.Combine(folder, fileName);
        }

        /// <summary>
        /// Value of the appSettings key, or null when the file, the section or the key is missing.
        /// </summary>
        public string GetAppSetting(string key)
        {
            var doc = PrepareDocument();
            var add = FindAppSetting(doc, key);
            if (add == null)
                return null;

            var value = add.Attribute(ValueAttributeName);
            return value != null ? value.Value : null;
        }

        /// <summary>
        /// The setting as a number, or defaultValue when it is missing or not a number.
        /// </summary>
        public int GetAppSettingAsInt(string key, int defaultValue)
        {
            int result;
            return int.TryParse(GetAppSetting(key), out result) ? result : defaultValue;
        }

        /// <summary>
        /// The setting as true/false, or defaultValue when it is missing or not a boolean.
        /// </summary>
        public bool GetAppSettingAsBool(string key, bool defaultValue)
        {
            bool result;
            return bool.TryParse(GetAppSetting(key), out result) ? result : defaultValue;
        }

        /// <summary>
        /// Writes the value (as text) under the appSettings key, adding the file's configuration
        /// and appSettings elements and the key when missing, and saves the file.
        /// </summary>
        public void SetAppSetting(string key, object value)
        {
            lock (_fileLock)
            {
                var doc = PrepareDocument();
                var add = FindAppSetting(doc, key);
                if (add == null)
                {
                    var configuration = AddElementToElementIfNotExist(doc, ConfigurationElementName);
                    var appSettings = AddElementToElementIfNotExist(configuration, AppSettingsElementName);
                    add = new XElement(AddElementName, new XAttribute(KeyAttributeName, key));
                    appSettings.Add(add);
                }

                add.SetAttributeValue(ValueAttributeName, value != null ? value.ToString() : string.Empty);
                Save(doc);
            }
        }

        /// <summary>
        /// The file as it stands now, or an empty document when the file does not exist yet.
        /// </summary>
        protected XDocument PrepareDocument()
        {
            lock (_fileLock)
            {
                return File.Exists(_path) ? XDocument.Load(_path) : new XDocument();
            }
        }

        /// <summary>
        /// Writes the document over the file.
        /// </summary>
        protected void Save(XDocument doc)
        {
            lock (_fileLock)
            {
                doc.Save(_path);
            }
        }

        /// <summary>
        /// The child element of that name, added first when the parent has none.
        /// </summary>
        protected XElement AddElementToElementIfNotExist(XContainer parent, string name)
        {
            var element = parent.Element(name);
            if (element == null)
            {
                element = new XElement(name);
                parent.Add(element);
            }
            return element;
        }

        /// <summary>
        /// Sets the attribute of that name to the value, adding the attribute when missing.
        /// </summary>
        protected void ModifyAttributeToElement(XElement element, string name, object value)
        {
            element.SetAttributeValue(name, value);
        }

        private XElement FindAppSetting(XDocument doc, string key)
        {
            var appSettings = doc.XPathSelectElement(ConfigurationElementName + "/" + AppSettingsElementName);
            if (appSettings == null)
                return null;

            return appSettings.Elements(AddElementName).FirstOrDefault(e =>
            {
                var attribute = e.Attribute(KeyAttributeName);
                return attribute != null && attribute.Value == key;
            });
        }
    }
}
