namespace GARVOLIX.MarshalObjects.CustomSerialization
{
    /// <summary>
    /// Marks a typed DataSet whose schema was changed at run time: it is sent as a plain
    /// DataSet, with its schema, rather than as a typed one.
    /// </summary>
    public interface IModifiedTypedDataSet
    {
    }
}
