using System;

namespace GARVOLIX.MarshalObjects.Marshal.SystemMaintenance
{
    /// <summary>
    /// Сведения о сеансе работы сервера: время запуска, остановки и последней отметки о работе.
    /// Пустое время остановки значит, что сеанс не был завершен штатно.
    /// </summary>
    [Serializable]
    public class SessionInfo : MarshalObject
    {
        public DateTime StartTime { get; set; }

        public DateTime? StopTime { get; set; }

        public DateTime LastLogTime { get; set; }
    }
}
