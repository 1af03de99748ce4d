namespace GARVOLIX.ViewModels.Utilities
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;

    using DevExpress.Xpf.Mvvm;

    using GARVOLIX.ViewModels.TreeViewControl;
    using GARVOLIX.ViewModels.TwoTreeTransferingData;
    using System.Windows.Media;
    using System.Windows.Input;
    using GARVOLIX.MarshalObjects.Validator;

    /// <summary>
    /// Базовый класс для моделей представлений редактирования сущностей.
    /// </summary>
    public abstract class EditEntityModelBase<T> : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Список изменяемых полей
        /// </summary>
        private ObservableCollection<EntityProperty> _properties = new ObservableCollection<EntityProperty>();

        /// <summary>
        /// Флаг доступности кнопки "Сохранить"
        /// </summary>
        protected bool _isEnableApply = false;

        /// <summary>
        /// Свойтво получает список измененных полей
        /// </summary>
        public ObservableCollection<EntityProperty> Properties
        {
            get
            {
                return _properties;
            }

            set
            {
                _properties = value;
            }
        }

        /// <summary>
        /// Метод валидирует поля
        /// </summary>
        /// <param name="property">Проверяемое поле</param>
        /// <returns>Сообщение ошибки</returns>
        protected abstract string Validate(string property);

        /// <summary>
        /// Свойство возвращает ошибку модели
        /// </summary>
        public string Error
        {
            get { return "error"; }
        }

        /// <summary>
        /// Индексатор возвращает свойт для проврки
        /// </summary>
        /// <param name="columnName">Имя свойтва</param>
        /// <returns>Текущее значени свойтва или ошибка</returns>
        public string this[string columnName]
        {
            // WPF bindings query this once per bound property. A null or empty result means valid,
            // and each subclass decides through Validate.
            get { return Validate(columnName); }
        }

        /// <summary>
        /// Создает модель представления переноса данных между двумя деревьями
        /// </summary>
        /// <param name="leftVm">левый список наследник от BaseVm Доступные элементы</param>
        /// <param name="rightVm">правый список наследник от BaseVm Избранные элементы</param>
        /// <param name="leftName">Заголовок левого списка</param>
        /// <param name="rightName">Заголовок правого списка</param>
        /// <param name="isReadOnly">Чтение/редактирование</param>
        protected TwoTreeTransferingDataVm CreateTreeTransferingDataVm(TreeViewControlBaseVm leftVm, TreeViewControlBaseVm rightVm, string leftName, string rightName, bool isReadOnly)
        {
            var ttt = new TwoTreeTransferingDataVm(leftVm, rightVm, leftName, rightName, isReadOnly);
            ttt.LeftTree.IsAddNotDataNode = false;
            ttt.LeftTree.Background = Brushes.White;
            ttt.RightTree.IsAddNotDataNode = false;

            // Validation highlighting on the right tree is turned on only when editing is allowed.
            if (isReadOnly == false)
                ttt.RightTree.IsCheckValidation = true;

            ttt.RightTree.Background = Brushes.White;
            return ttt;
        }

        protected string GetError(ValidationResult result)
        {
            // Only the first error message is shown. A passed result yields an empty string, which
            // bindings treat as no error.
            if (result.Succeeded == false)
            {
                return result.Errors.FirstOrDefault();
            }
            return string.Empty;
        }
        protected void SetEnableApply(string source, string value)
        {
            // после того, как нажата кнопка "Сохранить"(Применить) _isEnableApply == false
            // доступность кнопки вычиляется исходя из изменения входных параметров
            if (_isEnableApply)
            {
                // This can only keep or clear the flag and never sets it. A null or empty source
                // counts as unchanged when value is also empty. Example: source "A", value "A"
                // gives false; source null, value "B" keeps true.
                _isEnableApply = string.IsNullOrEmpty(source) ? !string.IsNullOrEmpty(value) : !(source.Equals(value));
            }

            // Makes WPF re-query CanExecute on every command so the Save button follows the flag
            // at once. It runs even when the flag was already false.
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
