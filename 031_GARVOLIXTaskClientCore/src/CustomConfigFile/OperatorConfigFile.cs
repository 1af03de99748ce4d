/*
 * Reads and writes named configuration sections in the operator's XML config file, mapping XML
 * onto ConfigurationSection objects by reflection. Reading creates a fresh section and finds the
 * configuration element and the section's child under it. FillElementFromXml then copies
 * attributes into matching properties, recursing into nested elements. Saving makes sure both
 * elements exist, lets FillXmlFromSection rebuild nested elements and attributes from the
 * section's configuration properties, and writes the document back. Names match
 * case-insensitively, and section names are looked up with their first letter lowercased.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.XPath;
using GARVOLIX.TaskClient.Core.VideoCellConfiguration;
using GARVOLIX.Utils.FileSystem;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.TaskClient.Core.CustomConfigFile
{
    /// <summary>
    /// Конфиг-файл Клиента
    /// </summary>
    public sealed class OperatorConfigFile : BaseConfigFile
    {
        public const string FileName = "GARVOLIX.Operator.config";
        public OperatorConfigFile(string path = "") : base(GetPath(path, FileName))
        {
        }

        #region Public methods
        /// <summary>
        /// Возвращает конфигурацию видеоячейки
        /// </summary>
        /// <returns></returns>
        [Obsolete("лучше использовать GetSection<T>(string sectionName)")]
        public VideoCellConfigurationSection GetVideoCellConfiguration()
        {
            // Follows the same steps as GetSection, fixed to VideoCellConfigurationSection and its
            // SectionName.
            var section = new VideoCellConfigurationSection();
            var doc = PrepareDocument();
            var element = doc.XPathSelectElement(ConfigurationElementName);
            if (element == null)
                return section;

            var videoCellElement = GetChildElementByName(element, VideoCellConfigurationSection.SectionName);
            if (videoCellElement == null)
                return section;

            foreach (var child in videoCellElement.Elements())
            {
                FillElementFromXml(section, child);
            }
            return section;
        }

        /// <summary>
        /// Returns a default-constructed T, with no error, when the file has no configuration
        /// element or no child named after sectionName. Only the section's child elements are
        /// mapped, so attributes on the section element itself are ignored.
        /// </summary>
        public T GetSection<T>(string sectionName) where T : ConfigurationSection, new()
        {
            var section = new T();
            var doc = PrepareDocument();
            var element = doc.XPathSelectElement(ConfigurationElementName);
            if (element == null)
                return section;

            var videoCellElement = GetChildElementByName(element, sectionName);
            if (videoCellElement == null)
                return section;

            foreach (var child in videoCellElement.Elements())
            {
                FillElementFromXml(section, child);
            }
            return section;
        }

        /// <summary>
        /// Сохранение конфигурации видеоячейки
        /// </summary>
        /// <param name="section"></param>
        [Obsolete("лучше использовать Save<T>(T section, string sectionName)")]
        public void Save(VideoCellConfigurationSection section)
        {
            SaveInteranl(section, VideoCellConfigurationSection.SectionName);
        }

        public void Save<T>(T section, string sectionName) where T : ConfigurationSection
        {
            SaveInteranl(section, sectionName);
        }

        /// <summary>
        /// Throws for a null section before touching the document. The configuration element and
        /// the section element are both created when absent, so saving into an empty file produces
        /// the full path.
        /// </summary>
        private void SaveInteranl(ConfigurationSection section, string sectionName)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(section, "");
            var doc = PrepareDocument();
            var element = AddElementToElementIfNotExist(doc, ConfigurationElementName);
            var videoCellElement = AddElementToElementIfNotExist(element, sectionName);
            FillXmlFromSection(section, videoCellElement);
            Save(doc);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Maps one XML element onto the property of obj whose name equals the element's local
        /// name, ignoring case. For example, &lt;autoEnter enable="true"&gt; sets AutoEnter.Enable
        /// to true. The property's existing value is filled in place rather than replaced, and
        /// nested elements are then mapped onto it recursively.
        /// </summary>
        private void FillElementFromXml(object obj, XElement element, PropertyInfo[] properties = null)
        {
            if (properties == null)
            {
                properties = obj.GetType().GetProperties();
            }
            var property = GetPropertyByName(properties, element.Name);

            if (property == null)
                return;

            // An element without attributes is skipped together with all its nested elements. So
            // <autoEnter><autoLogin login="x"/></autoEnter> leaves AutoLogin.Login unset.
            var attributes = element.Attributes().ToList();
            if (!attributes.Any())
                return;

            var newObj = property.GetValue(obj, null);
            var newProperties = property.PropertyType.GetProperties();
            foreach (var attribute in attributes)
            {
                // Attributes with no matching property are ignored. Values are converted by Parse,
                // which throws for an unsupported property type or bad text.
                var pr = GetPropertyByName(newProperties, attribute.Name);
                if (pr == null)
                    continue;
                pr.SetValue(newObj, Parse(pr.PropertyType, attribute.Value), null);
            }
            foreach (var newElement in element.Elements())
            {
                var childProperties = newObj.GetType().GetProperties();
                FillElementFromXml(newObj, newElement, childProperties);
            }
        }

        /// <summary>
        /// Writes the configuration properties of obj into element. Null values are skipped, nested
        /// ConfigurationElement values become child elements, and any other value becomes an
        /// attribute through ModifyAttributeToElement. Recursive calls omit propertyInformations,
        /// so each nested element's own ElementInformation lists its properties.
        /// </summary>
        private void FillXmlFromSection(ConfigurationElement obj, XElement element, PropertyInformationCollection propertyInformations = null)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(obj, "");
            if (propertyInformations == null)
            {
                propertyInformations = obj.ElementInformation.Properties;
            }

            var properties = obj.GetType().GetProperties();

            foreach (PropertyInformation propertyInformation in propertyInformations)
            {
                var property = GetPropertyByName(properties, propertyInformation.Name);
                if (property == null)
                    continue;

                var newObj = property.GetValue(obj, null);
                if (newObj == null)
                    continue;

                var elementType = newObj as ConfigurationElement;

                if (elementType != null)
                {
                    // The existing child is removed and recreated, so attributes or children no
                    // longer present in the section do not survive the save.
                    var el = GetChildElementByName(element, propertyInformation.Name);
                    if (el != null)
                        el.Remove();
                    el = AddElementToElementIfNotExist(element, propertyInformation.Name);
                    FillXmlFromSection(elementType, el);
                }
                else
                {
                    ModifyAttributeToElement(element, propertyInformation.Name, newObj);
                }
            }
        }

        private PropertyInfo GetPropertyByName(PropertyInfo[] properties, XName name)
        {
            // Matches case-insensitively by upper-casing both names, and the first matching
            // property wins.
            return properties.FirstOrDefault(pr => pr.Name.ToUpper() == name.LocalName.ToUpper());
        }

        private XElement GetChildElementByName(XElement element, string name)
        {
            name = GetElementName(name);
            return element.Element(name);
        }

        /// <summary>
        /// Names longer than two characters get only the first letter lowercased, so "AutoEnter"
        /// becomes "autoEnter". Shorter names are lowercased entirely, so "IP" becomes "ip".
        /// </summary>
        private string GetElementName(string name)
        {
            return name.Length > 2
                ? name[0].ToString().ToLower() + name.Substring(1)
                : name.ToLower();
        }

        /// <summary>
        /// Converts attribute text for four property types: bool, string, int and ushort.
        /// bool.Parse accepts "true" or "false" in any case. int and ushort parsing throw on
        /// non-numeric or out-of-range text, such as "70000" for ushort. Any other type throws
        /// NotImplementedException.
        /// </summary>
        private object Parse(Type type, object value)
        {
            if (value == null)
                return null;

            if (type == typeof(bool))
                return bool.Parse(value.ToString());
            if (type == typeof(string))
                return value.ToString();
            if (type == typeof(int))
                return int.Parse(value.ToString());
            if (type == typeof(ushort))
                return ushort.Parse(value.ToString());
            throw new NotImplementedException();
        }
        #endregion
    }
}
