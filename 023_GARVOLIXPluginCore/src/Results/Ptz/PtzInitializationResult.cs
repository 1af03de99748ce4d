using System;

namespace GARVOLIX.PluginCore.Results.Ptz
{
    /// <summary>
    /// Данные для инициализации ПТЗ
    /// </summary>
    [Serializable]
    public class PtzInitializationResult
    {
        /// <summary>
        /// Доступность ПТЗ
        /// </summary>
        public bool IsEnable { get; private set; }

        /// <summary>
        /// Минимальная скорость 
        /// </summary>
        public byte MinPtzSpeed { get; private set; }

        /// <summary>
        /// Максимальная скорость 
        /// </summary>
        public byte MaxPtzSpeed { get; private set; }

        /// <summary>
        /// Минимальный пресет
        /// </summary>
        public int MinPesetIndex { get; private set; }

        /// <summary>
        /// Мактимальный пресет
        /// </summary>
        public int MaxPresetIndex { get; private set; }

        /// <summary>
        /// Минимальный обход
        /// </summary>
        public int MinTourIndex { get; private set; }

        /// <summary>
        /// Максимальный обход
        /// </summary>
        public int MaxTourIndex { get; private set; }

        /// <summary>
        /// Скорость
        /// </summary>
        public byte Speed { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="isEnable">Доступность ПТЗ</param>
        /// <param name="minPtzSpeed">Минимальная скорость</param>
        /// <param name="maxPtzSpeed">Максимальная скорость</param>
        /// <param name="minPesetIndex">Минимальный пресет</param>
        /// <param name="maxPresetIndex">Мактимальный пресет</param>
        /// <param name="minTourIndex">Минимальный обход</param>
        /// <param name="maxTourIndex">Максимальный обход</param>
        /// <param name="speed">Скорость</param>
        public PtzInitializationResult(
            bool isEnable,
            byte minPtzSpeed,
            byte maxPtzSpeed,
            int minPesetIndex,
            int maxPresetIndex,
            int minTourIndex,
            int maxTourIndex,
            byte speed = 1
            )
        {
            // The limits are stored unchecked; min is not required to be at most max.
            IsEnable = isEnable;
            MinPtzSpeed = minPtzSpeed;
            MaxPtzSpeed = maxPtzSpeed;
            MinPesetIndex = minPesetIndex;
            MaxPresetIndex = maxPresetIndex;
            MinTourIndex = minTourIndex;
            MaxTourIndex = maxTourIndex;
            // Speed defaults to 1 when not given, and is not clamped to the min–max range.
            Speed = speed;
        }
    }
}
