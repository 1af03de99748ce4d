namespace GARVOLIX.MarshalObjects.CustomSerialization
{
    /// <summary>
    /// Кастомная сериализация объектов. 
    /// Это необходимо использовать для MarshalObject если высока нагрузка в создании быстродействия счета
    /// </summary>
    public interface IOwnedDataSerializable
    {
        /// <summary>
        /// DeserializeOwnedData must read fields in exactly the order SerializeOwnedData wrote
        /// them.
        /// </summary>
        void SerializeOwnedData(SerializationWriter writer, object context);

        void DeserializeOwnedData(SerializationReader reader, object context);
    }
}
