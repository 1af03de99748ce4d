using System;
using System.Collections.Generic;

namespace GARVOLIX.ViewModels.SystemLog.Interfaces
{
    /// <summary>
    /// Интерфейс элемента чекбоксов.
    /// </summary>
    public interface ICheckableItemVm : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Отмечен\не отмечен\не полностью отмечен.
        /// </summary>
        bool? IsChecked { get; set; }

        /// <summary>
        /// Id элемента.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Имя элемента.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Дочерние элементы.
        /// </summary>
        List<ICheckableItemVm> Children { get; }

        /// <summary>
        /// Родительский элемент.
        /// </summary>
        ICheckableItemVm Parent { get; set; }

        /// <summary>
        /// Метод установки состояния всех дочерних и родительских элементов.
        /// </summary>
        void SetIsChecked(bool? value, bool updateChildren, bool updateParent);

        /// <summary>
        /// Метод верификации состояния дочерних элементов.
        /// </summary>
        void VerifyCheckState();
    }
}
