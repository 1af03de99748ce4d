using System;

namespace GARVOLIX.MarshalObjects.Marshal
{
    /// <summary>
    /// Each state flag has a Set and Reset pair. BackupState stores the flags so that RestoreState
    /// can return to them, for example after a failed save.
    /// </summary>
    public interface IMarshalObject
    {
        /// <summary>
        /// Идентификатор объекта
        /// </summary>
        Guid Guid { get; set; }

        /// <summary>
        /// Объект успешно сохранен
        /// </summary>
        bool IsSavedOk { get; }

        /// <summary>
        /// Установка флага что объект создан
        /// </summary>
        bool IsCreated { get; set; }

        /// <summary>
        /// Set through SetEdited and cleared through ResetEdited.
        /// </summary>
        bool IsEdited { get; set; }

        /// <summary>
        /// Маркер удаления объекта
        /// </summary>
        bool IsDeleted { get; set; }

        /// <summary>
        /// Установить маркер, что объект создан
        /// </summary>
        void SetCreated();

        /// <summary>
        /// Сбросить состояние объекта на созданный
        /// </summary>
        void ResetCreated();

        /// <summary>
        /// Установить маркер, что объект отредактирован
        /// </summary>
        void SetEdited();

        /// <summary>
        /// Установить маркер о удалении
        /// </summary>
        void SetDeleted();

        /// <summary>
        /// Сброс события о редактировании объекта
        /// </summary>
        void ResetEdited();

        /// <summary>
        /// Сброс состояния удалия
        /// </summary>
        void ResetDeleted();

        /// <summary>
        /// The only way to set IsSavedOk, since that property has no setter.
        /// </summary>
        void SetSavedOk();

        /// <summary>
        /// Сохранить состояния объекта
        /// </summary>
        void BackupState();

        /// <summary>
        /// Откатить состояния на прежние установки
        /// </summary>
        void RestoreState();

        /// <summary>
        /// Проверка необходимости сохранения
        /// </summary>
        /// <returns></returns>
        bool NeedToSave();

        
    }
}
