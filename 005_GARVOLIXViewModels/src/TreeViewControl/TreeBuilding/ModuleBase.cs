/*
 * Base class for tree modules, which are node providers that can also hand out a provider per tab.
 * By default GetNodeProvider returns the module itself and GetNodes returns an empty collection,
 * so a subclass must override one of them to show anything. Tab GUIDs and a cancellation parameter
 * key are kept as constants.
 */
using System;
using System.Collections.ObjectModel;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding
{
    public abstract class ModuleBase : NodeProviderBase
    {
        #region Tab constants

        /// <summary>
        /// Fixed GUIDs that identify tabs; they are passed to GetNodeProvider.
        /// </summary>
        public static class Tabs
        {
            public static readonly Guid FileSystem = new Guid("{D6C68BF1-E677-49CB-B4B9-8A066D872D82}");
            public static readonly Guid ArchiveSystem = new Guid("{F871CCDB-1B1D-4F33-B409-FF0599D59F04}");
            public static readonly Guid DrivesDevice = new Guid("{C5885480-00A4-40DA-AA3E-0D4A6454CEE5}");
            public static Guid ExportArchiveFragments = new Guid("{DAFCC008-97B1-42EA-A295-6650D12B782A}");
        }

        #endregion

       
        #region Services
        /// <summary>
        /// The tabGuid is ignored here; overrides such as FileSystemModule's can return a different
        /// provider.
        /// </summary>
        public virtual INodeProvider GetNodeProvider(Guid tabGuid)
        {
            return this;
        }

        #endregion

        /// <summary>
        /// A new empty collection is built on each call, so a module that is its own provider shows
        /// no children.
        /// </summary>
        public override ObservableCollection<NodeViewData> GetNodes(NodeViewData nodeViewData)
        {
            return new ObservableCollection<NodeViewData>();
        }

        public static class ParameterKeys
        {
            public const string CancellationToken = "TreeBuildingCancellationToken";
        }
    }
}
