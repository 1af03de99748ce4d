using System;
using System.Windows.Controls;

namespace GARVOLIX.Controls.TabControl.Tabs.TabPage
{
    /// <summary>
    /// A page of the operator's tab controls: a tab item with its header and id whose content is
    /// MainGrid (derived pages lay their parts out in it).
    /// </summary>
    public class TabPage : TabItem, IDisposable
    {
        protected readonly Grid MainGrid = new Grid();

        public Guid Id { get; private set; }

        public TabPage(string header, Guid id)
        {
            Header = header;
            Id = id;
            Content = MainGrid;
        }

        /// <summary>
        /// Releases the page's parts.
        /// </summary>
        public virtual void Dispose()
        {
            MainGrid.Children.Clear();
        }
    }
}
