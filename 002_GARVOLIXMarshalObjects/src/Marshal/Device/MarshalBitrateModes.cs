namespace GARVOLIX.MarshalObjects.Marshal.Device
{
    /// <summary>
    /// Режим битрейта
    /// </summary>
    public enum MarshalBitrateModes
    {
        /// <summary>
        /// Постоянный битрейт
        /// </summary>
        CBR = 0,
        /// <summary>
        /// Переменный битрейт
        /// </summary>
        VBR = 1,
    }
}
