namespace GARVOLIX.PluginCore.Generics
{
    /// <summary>
    /// Key and value read out of a holder; a class, so a lookup that finds nothing gives null
    /// rather than an empty pair.
    /// </summary>
    public class GenericSimpleDictionaryEntry<KEY, VALUE>
    {
        public GenericSimpleDictionaryEntry(KEY key, VALUE value)
        {
            Key = key;
            Value = value;
        }

        public KEY Key { get; private set; }

        public VALUE Value { get; private set; }
    }
}
