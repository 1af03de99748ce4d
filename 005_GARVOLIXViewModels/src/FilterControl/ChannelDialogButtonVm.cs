using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.ChannelsDialog;
using GARVOLIX.ViewModels.FilterControl.EventArgs;
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace GARVOLIX.ViewModels.FilterControl
{
	/// <summary>
	/// Button model for the video channel picker: opens the dialog through OnOpen and shows a
	/// summary of the selection.
	/// </summary>
	public class ChannelDialogButtonVm : ViewModelBase, IChannelDialogButtonVm
	{
		#region Variables

		/// <summary>
		/// ViewModel окна выбора видеоканалов
		/// </summary>
		private readonly IChannelsDialogWindowVm _windowVm;
		/// <summary>
		/// Текст отображаемый на кнопке
		/// </summary>
		private string _result;
		/// <summary>
		/// Команда открытия диалога выбора видеоканалов
		/// </summary>
		private DelegateCommand _openCommand;

		#endregion

		#region Constructors

		/// <summary>
		/// Конструктор
		/// </summary>
		public ChannelDialogButtonVm(ITreeViewControlVm controlTreeVm, List<Guid> channels = null)
		{
			_windowVm = new ChannelsDialogWindowVm(controlTreeVm, channels);
			// The button text is refreshed whenever the dialog initializes or its selection
			// changes.
			_windowVm.ChannelsDialogVm.OnChanged += ChannelsDialogVm_OnChanged;
			_windowVm.ChannelsDialogVm.OnInitialization += ChannelsDialogVm_OnInitialization;
			_windowVm.ChannelsDialogVm.OnAutoApply += ChannelsDialogVm_OnAutoApply;
		}

		#endregion

		/// <summary>
		/// Forwards the dialog's auto apply event with the original sender.
		/// </summary>
		void ChannelsDialogVm_OnAutoApply(object sender, System.EventArgs e)
		{
			if (OnAutoApply != null)
				OnAutoApply(sender, e);
		}

		private void ChannelsDialogVm_OnChanged(object sender, System.EventArgs e)
		{
			OpenResult();
		}

		private void ChannelsDialogVm_OnInitialization(object sender, System.EventArgs e)
		{
			OpenResult();
		}

		#region Properties


		/// <summary>
		/// Выбранные ноды
		/// </summary>
		public List<NodeViewData> SelectedNodes { get; private set; }

		/// <summary>
		/// Заголовок кнопки выбора видеоканалов
		/// </summary>
		public string Caption
		{
			get
			{
				return Resources.ChannelDialogButtonVm_Caption;
			}
		}

		/// <summary>
		/// Текст, отображаемый на кнопке
		/// </summary>
		public string Result
		{
			get
			{
				return _result;
			}
			private set
			{
				_result = value;
				RaisePropertyChanged("Result");
			}
		}

		#endregion

		#region Commands

		/// <summary>
		/// Команда открытия диалога выбора видеоканалов 
		/// </summary>
		public DelegateCommand OpenCommand
		{
			get
			{
				return _openCommand ?? (_openCommand = new DelegateCommand(OpenInternal, true));
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// Обработчик открытия диалога выбора видеоканалов
		/// </summary>
		public event EventHandler<OpenChannelDialogEventArgs> OnOpen;

		/// <summary>
		/// Обработчик автоматического выбора источников
		/// </summary>
		public event EventHandler OnAutoApply;

		#endregion

		#region Methods

		/// <summary>
		/// Инициализация 
		/// </summary>
		public void Initialization(bool clearTree = false)
		{
			_windowVm.Initialization(clearTree);
			OpenResult();
		}

		/// <summary>
		/// Открыть окно выбора видеоканалов
		/// </summary>
		private void OpenInternal()
		{
			// Nothing opens unless a subscriber handles OnOpen; the text is refreshed after the
			// handler returns.
			if (OnOpen != null)
			{
				OnOpen(this, new OpenChannelDialogEventArgs(_windowVm));
				OpenResult();
			}
		}

		/// <summary>
		/// Обработать выбранные видеоканалы
		/// </summary>
		private void OpenResult()
		{
			SelectedNodes = _windowVm.ChannelsDialogVm.SelectedNodes;
			SetResult(_windowVm.ChannelsDialogVm);
			// Asks WPF to requery CanExecute, since command availability may depend on the new
			// selection.
			CommandManager.InvalidateRequerySuggested();
		}

		/// <summary>
		/// Установить отображение на кнопке
		/// </summary>
		/// <param name="dialogVm">ViewModel окна выбора видеоканалов</param>
		private void SetResult(IChannelsDialogVm dialogVm)
		{
			// No selection shows its own text. Otherwise, with 3 of 10 channels selected the
			// format gets 3 and 10; with all 10 selected the "all" text is used.
			if (dialogVm.CountSelectedNodes == 0)
			{
				Result = Resources.ChannelDialogButtonVm_ResultNotFSelectAll;
				return;
			}
			Result = dialogVm.CountNodes == dialogVm.CountSelectedNodes
						 ? Resources.ChannelDialogButtonVm_ResultAll
						 : String.Format(Resources.ChannelDialogButtonVm_Result, dialogVm.CountSelectedNodes, dialogVm.CountNodes);
		}

		#endregion
	}
}
