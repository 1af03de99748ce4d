using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.Controller;
using GARVOLIX.ViewModels.TreeViewControl.EventArgs;
using GARVOLIX.ViewModels.TreeViewControl.State;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using System.Windows.Controls;

namespace GARVOLIX.ViewModels.TreeViewControl
{
    using Task = System.Threading.Tasks.Task;
    /// <summary>
    /// Values act as bits: All equals First | Second (0x1 | 0x2 = 0x3). The enum has no Flags
    /// attribute, so test the bits explicitly.
    /// </summary>
    public enum RefreshTreeMode : byte
    {
        /// <summary>
        /// Only the first-level branches are refreshed.
        /// </summary>
        First = 0x1, // Обновление первых веток по требованию пользователя
        Second = 0x2, // Обновление вторых веток по требованию пользователя
        /// <summary>
        /// Both First and Second together.
        /// </summary>
        All = 0x3
    }

    /// <summary>
    /// Model behind the tree's filter panel. FilterValue is the text the nodes are filtered by.
    /// </summary>
    public interface ITreeViewFilterControlVm
    {
        string FilterValue { get; set; }
    }

    /// <summary>
    /// Tree view model. It is IDisposable, so whoever creates it must dispose it when the tree is
    /// discarded.
    /// </summary>
    public interface ITreeViewControlVm : IDisposable
    {
        /// <summary>
        /// Инициализация
        /// </summary>
        void Initialization(System.Windows.Controls.TreeView treeView, bool isNeedLoad = true, Visibility visibilityFilterPanel = Visibility.Collapsed);

        /// <summary>
        /// Parameters arrive as an untyped key/value map. GetParameter must be asked for the same
        /// type the value was stored with.
        /// </summary>
        void ApplyTreeParameters(Dictionary<string, object> treeParameters);
        /// <summary>
        /// Takes the same dictionary shape as ApplyTreeParameters, but for the filter.
        /// </summary>
        void ApplyFilterParameters(Dictionary<string, object> treeParameters);
        /// <summary>
        /// Typed read of a value stored by the Apply methods above.
        /// </summary>
        T GetParameter<T>(string key);

        #region Добавление, удаление нод

        /// <summary>
        /// Добавить список НОД в поддерево этой НОДЫ
        /// </summary>
        void AddOrUpdate(IList<NodeViewData> nodeViewData);

        /// <summary>
        /// Добавить НОДУ в поддерево данной НОДЫ
        /// </summary>
        void AddOrUpdate(NodeViewData nodeViewData);

        /// <summary>
        /// Удалить НОД
        /// </summary>
        /// <param name="isRemoveIfEmpty">Удалить НОД, если нет дочерних НОД и дочерних данных</param>
        void RemoveNode(NodeViewData nodeViewData, bool isRemoveIfEmpty = false);

        /// <summary>
        /// Возвращает НОДЫ верхнего уровня
        /// </summary>
        AsyncObservableCollection<NodeViewData> GetTopNodes();

        /// <summary>
        /// Удаляет НОДЫ верхнего уровня
        /// </summary>
        void Clear();

        #endregion

        #region Обновление

        /// <summary>
        /// Начать обновление
        /// Вызывать одновременно с EndUpdate
        /// </summary>
        void BeginUpdate();

        /// <summary>
        /// Закончить обновление
        /// Вызывать одновременно с BeginUpdate
        /// </summary>
        void EndUpdate();

        /// <summary>
        /// Синхронное обновление дерева
        /// </summary>
        void RefreshSync();
        /// <summary>
        /// Асинхронное обновление дерева
        /// </summary>
        Task RefreshAsync();
        /// <summary>
        /// Асинхронное обновление дерева с параметрами
        /// </summary>
        Task RefreshAsync(TreeCreateParameters parameters);

        /// <summary>
        /// Синхронное обновление дерева с параметрами
        /// </summary>
        /// <param name="itemData">Нода, которую нужно обновить. Если указать Null - обновится всё дерево.</param>
        void RefreshSync(ItemData itemData);
        /// <summary>
        /// Асинхронное обновление дерева с параметрами
        /// </summary>
        /// <param name="itemData">Нода, которую нужно обновить. Если указать Null - обновится всё дерево.</param>
        Task RefreshAsync(ItemData itemData);

        /// <summary>
        /// Обновление выделенных нодов
        /// </summary>
        void RefreshSelection();

        #endregion

        #region Сохраниение состояния дерева

        /// <summary>
        /// Сохранить состояние дерева
        /// </summary>
        TreeViewMemento SaveState();

        /// <summary>
        /// Загрузить состояние дерева
        /// </summary>
        void LoadState(TreeViewMemento state);

        #endregion

        #region Дополнительные методы

        /// <summary>
        /// Выделить нод в дереве
        /// </summary>
        /// <param name="data">Данные НОДА</param>
        void SetSelectedNode(ItemData data);

        /// <summary>
        /// Развернуть (поиска по входным данным)свернуты ноды
        /// </summary>
        void ExpandNodes(NodeViewData node);
        /// <summary>
        /// Takes node data rather than a view node, so the node is first located by its data.
        /// </summary>
        void ExpandNodes(ItemData data);

        /// <summary>
        /// Свернуть (поиска по входным данным) ноды
        /// </summary>
        void CollapseNodes(NodeViewData node);
        /// <summary>
        /// Takes node data rather than a view node, so the node is first located by its data.
        /// </summary>
        void CollapseNodes(ItemData data);

        #endregion
        /// <summary>
        /// A nullable value gives three states; null stands for the mixed state between checked and
        /// unchecked. The two flags control propagation to the subtree and to the ancestors. Pass
        /// false to stop re-entry when already propagating.
        /// </summary>
        void SetIsChecked(NodeViewData nodeViewData, bool? value, bool updateChildren = true, bool updateParent = true);
        /// <summary>
        /// Takes object because it is reached through CheckedNodeCommand from the view.
        /// </summary>
        void CheckNode(object nodeView);
        /// <summary>
        /// Applies one check state to every node.
        /// </summary>
        void SetAllChecked(bool? value);
        #region Свойства

        /// <summary>
        /// Контроллер дерева
        /// </summary>
        ITreeController TreeController { get; }

        /// <summary>
        /// Выделенный НОД
        /// </summary>
        NodeViewData SelectedNodeViewData { get; }
        /// <summary>
        /// Выделенные НОДЫ
        /// </summary>
        List<NodeViewData> SelectedNodeViewDatas { get; }
        /// <summary>
        /// Данные НОДА
        /// </summary>
        ItemData SelectedNodeData { get; }

        /// <summary>
        /// В фокусе ли дерево
        /// </summary>
        bool IsFocused { get; }
        /// <summary>
        /// Read-only trees are meant to block user edits such as checking.
        /// </summary>
        bool IsReadOnly { get; set; }

        /// <summary>
        /// Есть ли НОДЫ верхнего уреовня?
        /// </summary>
        bool HasNodes { get; }

        /// <summary>
        /// Добавлять НОД "Нет данных"
        /// </summary>
        bool IsAddNotDataNode { get; set; }

        /// <summary>
        /// Brushes are exposed here so the owning screen can restyle the tree without its own
        /// template.
        /// </summary>
        Brush Background { get; set; }

        /// <summary>
        /// Returns the nodes whose data is of type T.
        /// </summary>
        List<NodeViewData> GetNodes<T>();

        /// <summary>
        /// Set when validation fails; valid only while IsCheckValidation is on.
        /// </summary>
        bool HasError { get; }

        /// <summary>
        /// Turns on validation of the checked nodes, reported through HasError and Error.
        /// </summary>
        bool IsCheckValidation { get; set; }

        /// <summary>
        /// Validation message shown to the user.
        /// </summary>
        string Error { get; set; }

        /// <summary>
        /// Panel and marker visibilities are independent, so a tree can show check boxes, radio
        /// buttons, both or neither.
        /// </summary>
        Visibility VisibilityCheckBoxes { get; set; }
        Visibility VisibilityRadioButtons { get; set; }
        Visibility VisibilityIcons { get; set; }
        Visibility VisibilityFilterPanel { get; set; }
        Visibility VisibilitySelectAllPanel { get; set; }
        /// <summary>
        /// Nullable to show the mixed state when only some nodes are checked.
        /// </summary>
        bool? IsSelectAllChecked { get; set; }
        Brush SelectionBackground { get; set; }
        Brush HoverBackground { get; set; }
        /// <summary>
        /// Index of the parent node whose children are being checked.
        /// </summary>
        int CheckedNodeParentIndex { get; set; }

        #endregion

        /// <summary>
        /// Filter model bound to the filter panel; see VisibilityFilterPanel.
        /// </summary>
        ITreeViewFilterControlVm FilterVm { get; }

        #region Команды

        /// <summary>
        /// Parameter is the node object passed from the view.
        /// </summary>
        DelegateCommand<object> CheckedNodeCommand { get; }
        DelegateCommand ExpandAllCommand { get; }
        DelegateCommand CollapseAllCommand { get; }

        #endregion

        #region Events

        /// <summary>
        /// Raised after Initialization finishes, so handlers can start working with the nodes.
        /// </summary>
        event EventHandler Initializated;
        /// <summary>
        /// Raised when a refresh ends, whether it was sync or async.
        /// </summary>
        event EventHandler OnRefreshEnd;
        event TreeViewEventHandler SelectedNodeChanged;
        event TreeViewEventHandler Expand;
        event TreeViewEventHandler Collapse;
        event TreeViewEventHandler MouseDoubleClick;
        /// <summary>
        /// Raised on the preview event, so it fires before the tree handles the click.
        /// </summary>
        event TreeViewEventHandler PreviewMouseLeftButtonDown;

        #endregion
    }
}
