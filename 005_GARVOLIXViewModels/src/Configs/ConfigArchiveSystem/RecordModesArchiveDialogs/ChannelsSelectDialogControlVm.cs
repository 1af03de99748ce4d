/*
 * Lets the user pick channels from a configuration tree, whose filters Initialization sets to one
 * server. The OK command merges the channels of multi-selected device nodes with those of
 * multi-selected channel nodes. It stores the merged list in SelectedChannels, sets Result and
 * closes the window. Cancel only sets Result and closes the window. IsSelectAll copies its value
 * into the multi-select flag of every channel node.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.RecordModesArchiveDialogs.Interfaces;
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.TreeViewControl.Module.ConfigPerimeters;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;
using GARVOLIX.ViewModels.VmBase;
using GARVOLIX.TaskClient.Tasks;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.RecordModesArchiveDialogs
{
	/// <summary>
	/// ChannelsSelectDialog VM. 
	/// </summary>
	public class ChannelsSelectDialogControlVm : DialogViewModelBase, IChannelsSelectDialogControlVm
	{
		#region fields

		private List<clChannel> _selectedChannels = new List<clChannel>();
		private clConfigServer _server;
		private DelegateCommand _okCommand;
		private DelegateCommand _cancelCommand;
		private bool _isSelectAll;

		#endregion

		#region Constructors
		
		/// <summary>
		/// Default ctor.
		/// </summary>
		public ChannelsSelectDialogControlVm()
		{
			TreeViewControlVm = new TreeConfigPerimetersVm();
		}

		#endregion

		#region Methods

		private void OkInternal()
		{
			// A selected device contributes all of its channels, whether or not their own channel
			// nodes are selected.
			List<clChannel> selectedChannels =
				TreeViewControlVm.GetNodes<INodeDevice>()
					.Where(node => node.IsMultiSelect)
					.SelectMany(node => ((INodeDevice)node.NodeData).Device.Channels)
					.ToList();

			// Channels from selected channel nodes come first, in tree order, and device channels
			// are appended after them.
			List<clChannel> result =
				TreeViewControlVm.GetNodes<INodeChannel>()
					.Where(node => node.IsMultiSelect)
					.Select(node => ((INodeChannel)node.NodeData).Channel)
					.ToList();

			foreach (clChannel channel in selectedChannels)
			{
				// Channels already in the result, by Equals, are skipped. For example, selected
				// channel B plus a selected device with channels A and B gives [B, A].
				if (!result.Any(ch => ch.Equals(channel)))
				{
					result.Add(channel);
				}
			}

			// Set before the window closes, so the caller can read it once the close reports true.
			SelectedChannels = result;
			Result = DialogResultForm.Ok;
			RaiseCloseWindow(true);
		}

		private void CancelInternal()
		{
			Result = DialogResultForm.Cancel;
			RaiseCloseWindow(false);
		}

		private void SetSelectAll(bool isSelectAll)
		{
			// Only channel nodes are changed; the flags on device nodes keep their values.
			List<NodeViewData> nodes = TreeViewControlVm.GetNodes<INodeChannel>().ToList();

			foreach (NodeViewData node in nodes)
			{
				node.IsMultiSelect = isSelectAll;
			}
		}

		#endregion

		#region Properties
		
		/// <summary>
		/// Selected channels.
		/// </summary>
		public List<clChannel> SelectedChannels { get { return _selectedChannels; } set { _selectedChannels = value; } }

		/// <summary>
		/// TreeView's VM.
		/// </summary>
		public ITreeViewControlVm TreeViewControlVm { get; private set; }

		/// <summary>
		/// Действие выделения всех объектов tree view.
		/// </summary>
		public bool IsSelectAll { get { return _isSelectAll; } set { _isSelectAll = value; SetSelectAll(value); } }

		/// <summary>
		/// Dialog result.
		/// </summary>
		public DialogResultForm Result { get; private set; }
		
		#endregion
		
		#region Commands

		/// <summary>
		/// OK command VM.
		/// </summary>
		public DelegateCommand OkCommand
		{
			// Created on first read and reused afterwards, so every binding gets the same command
			// instance.
			get { return _okCommand ?? (_okCommand = new DelegateCommand(OkInternal)); }
		}

		/// <summary>
		/// Cancel command VM.
		/// </summary>
		public DelegateCommand CancelCommand
		{
			get { return _cancelCommand ?? (_cancelCommand = new DelegateCommand(CancelInternal)); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Инициализация.
		/// </summary>
		/// <param name="server">Сервер.</param>
		public void Initialization(clConfigServer server)
		{
			_server = server;
			// The tree VM's filters receive the server as the only entry, under this key.
			Dictionary<string, object> dict = new Dictionary<string, object> { { "ConfigPerimetersModule.SelectedServer", server } };
			TreeViewControlVm.ApplyFilterParameters(dict);
		}

		#endregion
	}
}
