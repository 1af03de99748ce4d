using System;
using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.Wizard
{
    /// <summary>
    /// Базовый класс для страниц мастера
    /// </summary>
    public abstract class WizardPageVmBase : ViewModelBase, IWizardPageVmBase
    {

        #region Поля

        /// <summary>
        /// Признак того, что страница мастера является текущей
        /// </summary>
        private bool _isCurrentPage;

        /// <summary>
        /// Порядковый номера для страниц мастера
        /// </summary>
        private readonly int _number;

        #endregion Поля
        #region Свойства

        /// <summary>
        /// Отображаемое в списке представление страницы мастера. 
        /// Это отображение имени текушей страницы в навигации.
        /// </summary>
        public abstract string DisplayName { get; }

        /// <summary>
        /// Признак того, что страница мастера является текущей
        /// </summary>
        public bool IsCurrentPage
        {
            get { return _isCurrentPage; }
            set
            {
                // Notification is raised only on a real change, so setting the same value twice
                // does not fire IsCurrentPage handlers again.
                if (value != _isCurrentPage)
                {
                    _isCurrentPage = value;
                    RaisePropertyChanged("IsCurrentPage");
                }
            }
        }

        /// <summary>
        /// Порядковый номера для страниц мастера
        /// </summary>
        public int Number
        {
            get { return _number; }
        }


        /// <summary>
        /// Имя текущей страницы мастера
        /// </summary>
        public virtual string GroupBoxName
        {
            // The empty string is the default for pages that don't override this and therefore
            // show no group box title.
            get { return String.Empty;}
        }


        #endregion Свойства
        #region Конструктор(ы)

        /// <summary>
        /// Базовый класс для страниц мастера
        /// </summary>
        /// <param name="number">Порядковый номера для страниц мастера</param>
        protected WizardPageVmBase(int number)
        {
            // The number is fixed at construction and cannot change; ordering pages by Number
            // relies on each subclass passing its own value.
            _number = number;
        }

        #endregion

        #region Методы(ы)
        /// <summary>
        /// Выполняет применение настроек введённых пользователем.
        /// </summary>
        public virtual void ApplyChanges()
        { 
            // переопределяется в классе-наследнике
        }

        /// <summary>
        /// Метод, позволяющий контролировать момент перехода к следующей странице.
        /// Может проверять значения, производить какие-либо действия с базой данных и т.д.
        /// </summary>
        /// <returns>true - если переход разрешен</returns>
        public virtual bool CanNextPage()
        {
            // By default the move to the next page is always allowed; subclasses override this to
            // block it, for example after checking the database.
            return true;
        }

        /// <summary>
        /// Валидирует введённые пользователем значения на странице мастера.
        /// </summary>
        /// <returns>true - если страница мастера отвалидирована без проблем</returns>
        public abstract bool IsValid();

        #endregion
    }
}
