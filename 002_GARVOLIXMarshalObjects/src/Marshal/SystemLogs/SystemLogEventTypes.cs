using System;

namespace GARVOLIX.MarshalObjects.Marshal.SystemLogs
{
    /// <summary>
    /// Типы событий в лог системы
    /// </summary>
    [Serializable]
    public enum SystemLogEventTypes
    {
        /// <summary>
        /// Добавление пользователя
        /// </summary>
        UserAccountAdd = 1,
        /// <summary>
        /// Предоставление прав
        /// </summary>
        UserAccountGrantRights = 2,
        /// <summary>
        /// Пользователь удален из системы
        /// </summary>
        UserAccountRemove = 3,
        /// <summary>
        /// Смена пароля пользователя
        /// </summary>
        UserChangePassword = 4,

        /// <summary>
        /// Запуск системы
        /// </summary>
        SystemStart = 5,

        /// <summary>
        /// Удачный запуск
        /// </summary>
        UserLoggedIn = 6,

        /// <summary>
        /// Завершение работы
        /// </summary>
        SystemExit = 7,

        /// <summary>
        /// Добавление устройства в систему
        /// </summary>
        AddDeviceToSystemPerimeter = 8,
        /// <summary>
        /// При добавлении устройства в систему произошла ошибка
        /// </summary>
        AddDeviceError = 9,
        /// <summary>
        /// Установлен новый логин/пароль на устройстве
        /// </summary>
        DeviceChangeLoginPassword = 10,
        /// <summary>
        /// Изменен name устройства
        /// </summary>
        DeviceChangeName = 11,
        /// <summary>
        /// Изменено имя канала
        /// </summary>
        DeviceChangeChannelName = 12,
        /// <summary>
        /// Изменен ip устройства
        /// </summary>
        DeviceChangeIp = 13,
        /// <summary>
        /// Удаление устройства из системы
        /// </summary>
        RemoveDeviceFromSystemPerimeter = 14,

        /// <summary>
        /// Очистка системного лога
        /// </summary>
        SystemLogCleanup = 15,
        /// <summary>
        /// Добавлен на запись был папка
        /// </summary>
        ArchiveAddRecordFolder = 16,
        /// <summary>
        /// Удалена папка из системы
        /// </summary>
        ArchiveDeleteRecordFolder = 17,
        /// <summary>
        /// Изменена настройка квоты в папке
        /// </summary>
        ArchiveEditRecordFolderQuota = 18,
        /// <summary>
        /// Настройки снимков сохранены
        /// </summary>
        ArchiveAddSnapshotSettings = 19,
        /// <summary>
        /// Отредактированы настройки снимков
        /// </summary>
        ArchiveEditSnapshotSettings = 20,
        /// <summary>
        /// Очисщен архив по актуальностиv
        /// </summary>
        ArchiveCleanedByUser = 21,
        /// <summary>
        /// Старт записи архива
        /// </summary>
        ChannelStartRecord = 23,
        /// <summary>
        /// Конец записи архива
        /// </summary>
        ChannelStopRecord = 24,
        /// <summary>
        /// Включено правило детектирования движения
        /// </summary>
        AlarmRuleMotionDetectionRuleOn = 25,
        /// <summary>
        /// Выключено правило детектирования
        /// </summary>
        AlarmRuleMotionDetectionRuleOff = 26,
        /// <summary>
        /// Изменено правило детектирования движения
        /// </summary>
        AlarmRuleMotionDetectionRuleChange = 27,
        /// <summary>
        /// Включено правило входного алярма
        /// </summary>
        AlarmRuleAlarmInputRuleOn = 28,
        /// <summary>
        /// Выключено правило входного алярма
        /// </summary>
        AlarmRuleAlarmInputRuleOff = 29,
        /// <summary>
        /// Изменено правило входного алярма
        /// </summary>
        AlarmRuleAlarmInputRuleChange = 30,
        /// <summary>
        /// Аварийное завершении работы
        /// </summary>
        SystemErrorAbnormalTerminate = 31,
        /// <summary>
        /// Системная ошибка
        /// </summary>
        SystemError = 32,
        /// <summary>
        /// Ошибка. При удалении папки из архива
        /// </summary>
        ArchiveErrorDeleteRecordFolder = 33,
        /// <summary>
        /// Ошибка. Папка архива не доступна при старте системы
        /// </summary>
        ArchiveErrorRecordFolderNotAccessible = 34,
        /// <summary>
        /// При удалении папки 
        /// </summary>
        ArchiveErrorChangeChannelRecordFolder = 35,
        /// <summary>
        /// При старте системы нет достпных папок
        /// </summary>
        ArchiveErrorNoAccessibleRecordFolders = 36,
        /// <summary>
        /// Не возможно связаться с устройством
        /// </summary>
        DeviceErrorLoseConnection = 37,
        /// <summary>
        /// Не возможно связаться, reconnect
        /// </summary>
        DeviceErrorConnectAttempt = 38,
        /// <summary>
        /// Соединение с устройством
        /// </summary>
        DeviceConnected = 39,
        /// <summary>
        /// Нет видеопотока
        /// </summary>
        DeviceErrorVideoStreamLost = 40,
        /// <summary>
        /// Запрос на установку видеопотока
        /// </summary>
        DeviceErrorVideoStreamGettingAttempt = 41,

        /// <summary>
        /// Видеопоток восстановлен
        /// </summary>
        VideoStreamRecovery = 42,

        /// <summary>
        /// Старт детектирования движения
        /// </summary>
        MotionDetectionStart = 43,

        /// <summary>
        /// Завершение детектирования движения
        /// </summary>
        MotionDetectionStop = 44,

        /// <summary>
        /// Старт аларма входного сигнала
        /// </summary>
        AlarmInputStart = 45,

        /// <summary>
        /// Завершение аварийного сигнала входного
        /// </summary>
        AlarmInputStop = 46,

        /// <summary>
        /// При подключении по данному адресу не найдено устройство с таким guid
        /// </summary>
        ThisAddressIsNotFoundDevice = 47,

        /// <summary>
        /// При подключении по данному адресу имеется другое устройство.
        /// </summary>
        FoundAtThisAddressOtherDevice = 48,

        /// <summary>
        /// Залогинивание неуспешно, неправлиьный логин и пароль
        /// </summary>
        IncorrectUsernameAndPasswordToLogin = 49,

        /// <summary>
        /// Создание правил
        /// </summary>
        CreatingAlarmRules = 50,

        /// <summary>
        /// Удаление правил
        /// </summary>
        DeletingAlarmRules = 51,

        /// <summary>
        /// Правило вызвано внешним клиентом
        /// </summary>
        ExternalClientExecuteAlarmRule = 52,

        /// <summary>
        /// Попытка добавить еще раз устройство в систему
        /// </summary>
        DeviceAlreadyAddToSystem =53,

        /// <summary>
        /// Очистка архива процессором записи
        /// </summary>
        ArchiveCleanByRecycleRule = 54
    }
}
