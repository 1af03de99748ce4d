using System;
using System.Collections.Generic;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TwoTreeTransferingData.TransferingEventArgs;

namespace GARVOLIX.ViewModels.TwoTreeTransferingData
{
    /// <summary>
    /// Интерфейс контрола переноса НОДОВ из одного дерева в другое
    /// </summary>
    public interface ITwoTreeTransferingDataVm : IDisposable
    {
        /// <summary>
        /// Лэйбл левого дерева
        /// </summary>
        string LabelLeftTree { get; }
        /// <summary>
        /// Данные левого дерева
        /// </summary>
        ITreeViewControlVm LeftTree { get; }

        /// <summary>
        /// Лэйбл правого дерева
        /// </summary>
        string LabelRightTree { get; }
        /// <summary>
        /// Данные правого дерева
        /// </summary>
        ITreeViewControlVm RightTree { get; }

        /// <summary>
        /// НОДЫ выделенные в правом дереве
        /// </summary>
        List<NodeViewData> SelectedRightTree { get; }

        /// <summary>
        /// Только для чтения?
        /// Скрывает кнопки переноса
        /// </summary>
        bool IsReadOnly { get; set; }

        /// <summary>
        /// Доступность кнопок переноса
        /// </summary>
        bool IsEnableButton { get; set; }

        #region Команды

        /// <summary>
        /// Перенос
        /// </summary>
        DelegateCommand MoveLeft { get; }
        /// <summary>
        /// Moves every node instead of only the selected ones.
        /// </summary>
        DelegateCommand MoveLeftAll { get; }
        /// <summary>
        /// Moves the selected nodes to the right tree.
        /// </summary>
        DelegateCommand MoveRight { get; }
        DelegateCommand MoveRightAll { get; }

        #endregion

        #region Events

        /// <summary>
        /// Raised when both trees are ready.
        /// </summary>
        event EventHandler Initializated;

        /// <summary>
        /// Обратный вызов для решения возможности переноса элемента
        /// </summary>
        event EventHandler<CanMoveCallbackEventArgs> CanMoveLeftCallback;
        /// <summary>
        /// Обратный вызов для решения возможности переноса элемента
        /// </summary>
        event EventHandler<CanMoveCallbackEventArgs> CanMoveRightCallback;

        /// <summary>
        /// Обратный вызов кастомного переноса элемента
        /// </summary>
        event EventHandler<CustomMoveCallbackEventArgs> CustomMoveCallback;

        #endregion
    }
}
