namespace GARVOLIX.Plugin2.HikVision.Helpers
{
    /// <summary>
    /// A key and its value as a reference type, so a search that finds nothing gives null.
    /// </summary>
    internal class Kvp<TKey, TValue>
    {
        public TKey Key { get; private set; }

        public TValue Value { get; private set; }

        public Kvp(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }
    }
}
