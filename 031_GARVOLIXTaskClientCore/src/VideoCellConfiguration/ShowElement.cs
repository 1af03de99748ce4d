/*
 * Abstract base for configuration elements with a boolean "show" flag that defaults to true and
 * can be changed at runtime.
 */
using System.Configuration;

namespace GARVOLIX.TaskClient.Core.VideoCellConfiguration
{
    public abstract class ShowElement:ConfigurationElement
    {
        protected const string ShowName = "show";
        protected static readonly ConfigurationProperty _show;

        static ShowElement()
        {
            _show = new ConfigurationProperty(ShowName, typeof (bool), true);
        }

        [ConfigurationProperty(ShowName, DefaultValue = true)]
        public virtual bool Show
        {
            get { return (bool) base[_show]; }
            set { base[_show] = value; }
        }

        /// <summary>
        /// Returning false lets Show be set on elements that have already been loaded from a file.
        /// </summary>
        public override bool IsReadOnly()
        {
            return false;
        }
    }
}
