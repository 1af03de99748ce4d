/*
 * Holds the settings for one tree tab. The id, header and tree view model go to the base class.
 * The filter, command, archive viewer and tree settings controls are set once in the constructor
 * and can only be read afterwards. The archive viewer and tree settings controls are optional and
 * stay null when they are left out.
 */
using System;
using GARVOLIX.Controls.TabControl.Tabs.ChildControls;
using GARVOLIX.ViewModels.TreeViewControl;

namespace GARVOLIX.Controls.TabControl.Tabs.TabMetadata
{
    public class TreeTabMetadata : BaseTabMetadata<ITreeViewControlVm>, ITreeTabMetadata
    {
        #region Свойства

        public TabFilterControl FilterControl { get; private set; }

        public TabCommandControl TabCommandControl { get; private set; }

        public TabArchiveViewerControl ArchiveViewerControl { get; private set; }

        public TabTreeSettingsControl TreeSettingsControl { get; private set; }

        #endregion

        #region Конструктор

        /// <summary>
        /// The tree model must be the concrete TabTreeViewControlVm. It is passed to the base class
        /// as its ITreeViewControlVm model.
        /// </summary>
        public TreeTabMetadata(Guid id, string header, TabTreeViewControlVm treeViewControlVm,
            TabFilterControl filterControl, TabCommandControl commandControl,
            TabArchiveViewerControl archiveViewerControl = null, TabTreeSettingsControl treeSettingsControl = null)
            : base(id, header, treeViewControlVm)
        {
            FilterControl = filterControl;
            TabCommandControl = commandControl;
            ArchiveViewerControl = archiveViewerControl;
            TreeSettingsControl = treeSettingsControl;
        }

        #endregion
    }
}
