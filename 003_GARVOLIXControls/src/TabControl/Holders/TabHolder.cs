/*
 * Keeps one shared registry of tab metadata keyed by Guid, reachable only through the static
 * Instance because the constructor is private. Entries are added, looked up, enumerated and
 * cleared through the inherited collection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using GARVOLIX.Controls.TabControl.Tabs.TabMetadata;
using GARVOLIX.Utils.Generics;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.Controls.TabControl.Holders
{
    public class TabHolder : GenericSimpleHolder<Guid, ITabMetadata>
    {
        private Type _tabsControlType;
        public Type TabsControlType
        {
            get { return _tabsControlType; }
            // A type that is not a Control subclass implementing ITreeTabsControl is silently
            // ignored and the previous type is kept. A null value throws when IsSubclassOf is
            // called on it.
            set
            {
                if (value.IsSubclassOf(typeof(Control)) && 
                    value.ImplementsInterface(typeof(ITreeTabsControl)))
                {
                    _tabsControlType = value;
                }
            }
        }
        public static readonly TabHolder Instance=new TabHolder();

        public IEnumerable<KeyValuePair<Guid, ITabMetadata>> EnumerableCollection
        {
            get { return _collection; }
        }

        TabHolder()
            : base(false)
        {
            // The starting type is written to the field directly, so it does not go through the
            // setter's check.
            _tabsControlType = typeof(ITabMetadata);
        }

        public void Clear()
        {
            _collection.Clear();
        }

        public void AddTabMetadata(Guid id, ITabMetadata tm)
        {
            SetValue(id, tm);
        }

        public ITabMetadata GetTabMetadata(Guid id)
        {
            return GetValue(id);
        }
    }
}
