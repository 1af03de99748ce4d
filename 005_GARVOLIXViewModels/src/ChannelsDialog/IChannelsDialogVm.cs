using System;
using System.Collections.Generic;
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.ChannelsDialog
{
    /// <summary>
    /// Окно с веткой устройств, по которым можно проверять checkbox
    /// </summary>
    public interface IChannelsDialogVm
    {
        /// <summary>
        /// Дерево
        /// </summary>
        ITreeViewControlVm TreeControl { get; }

        /// <summary>
        /// Выбранные ячейки
        /// </summary>
        List<NodeViewData> SelectedNodes { get; }

        /// <summary>
        /// Количество выбранных ячеек
        /// </summary>
        int CountSelectedNodes { get; }

        // Ячейки
        List<NodeViewData> Nodes { get; }

        // кол-во ячеек 
        int CountNodes { get; }

        /// <summary>
        /// Apply raises OnApply; Cancel closes without applying.
        /// </summary>
        DelegateCommand ApplyCommand { get; }
        DelegateCommand CancelCommand { get; }

        /// <summary>
        ///     Инициализация
        /// </summary>
        void Initialization(bool clearTree = false);

        /// <summary>
        /// Raised once the selection is applied.
        /// </summary>
        event EventHandler OnApply;

        /// <summary>
        /// Raised whenever a checkbox changes.
        /// </summary>
        event EventHandler OnChanged;

        /// <summary>
        /// Raised after Initialization has run.
        /// </summary>
        event EventHandler OnInitialization;

        /// <summary>
        /// Raised when the selection is applied without an explicit Apply.
        /// </summary>
        event EventHandler OnAutoApply;

        /// <summary>
        /// Clears the checked nodes.
        /// </summary>
        void ResetSelectedNodes();
    }
}
