using System.Windows;
using System.Windows.Controls;
using GARVOLIX.ViewModels.TreeViewControl;

namespace GARVOLIX.Controls.TreeControl
{
    /// <summary>
    /// Контрол дерева: показывает НОДЫ вьюмодели дерева и отдаёт ей свой TreeView
    /// </summary>
    public partial class TreeViewControl : ITreeViewControl
    {
        #region Конструкторы

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public TreeViewControl()
        {
            FilterPanelVisibility = Visibility.Collapsed;
            InitializeComponent();
            DataContextChanged += TreeViewControl_DataContextChanged;
        }

        #endregion // Конструкторы

        #region Обработчики событий

        /// <summary>
        /// Обработчик изменения свойства DataContext. Инициализирует новую вьюмодель дерева
        /// этим TreeView.
        /// </summary>
        private void TreeViewControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var treeVm = e.NewValue as ITreeViewControlVm;
            if (treeVm != null)
            {
                treeVm.Initialization(treeView, IsNeedLoadWhenDataContextChanged, FilterPanelVisibility);
            }
        }

        #endregion // Обработчики событий

        #region Реализация ITreeViewControl

        /// <summary>
        /// Строить ли дерево сразу при смене DataContext
        /// </summary>
        public bool IsNeedLoadWhenDataContextChanged { get; set; }

        /// <summary>
        /// Видимость панели фильтра дерева
        /// </summary>
        public Visibility FilterPanelVisibility { get; set; }

        /// <summary>
        /// Возвращает текущий контрол
        /// </summary>
        public Control GetControl()
        {
            return this;
        }

        /// <summary>
        /// Свойство, представляющее DataContext контрола
        /// </summary>
        public object DataContextControl
        {
            get
            {
                return DataContext;
            }
            set
            {
                DataContext = value;
            }
        }

        #endregion
    }
}
