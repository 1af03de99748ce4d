using System;
using System.Collections.ObjectModel;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client;
using GARVOLIX.ViewModels.Utilities;

namespace GARVOLIX.ViewModels.PopupWindow
{
    /// <summary>
    /// Модель модального окна.
    /// </summary>
    /// <typeparam name="T">Тип объекта.</typeparam>
    /// <typeparam name="Tid">Тип id объекта.</typeparam>
    public interface IWindowModalModel<T, Tid> where T : clObject
    {
        /// <summary>
        /// Свойства.
        /// </summary>
        ObservableCollection<EntityProperty> Properties { get; set; }
        /// <summary>
        /// Добавить объект.
        /// </summary>
        void Add();

        /// <summary>
        /// Редактировать объект.
        /// </summary>
        void Edit(Tid guid);

        /// <summary>
        /// Просмотр объекта.
        /// </summary>
        void Watch(T obj);

        /// <summary>
        /// Событие сохранения.
        /// </summary>
        event EventHandler<AfterSaveEventArgs<T>> AfterSave;

        /// <summary>
        /// Команда применения.
        /// </summary>
        DelegateCommand ApplyCommand { get; }

        /// <summary>
        /// Команда закрытия.
        /// </summary>
        DelegateCommand CloseCommand { get; }
    }
}
