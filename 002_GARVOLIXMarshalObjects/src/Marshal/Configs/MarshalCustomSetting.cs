using System;

namespace GARVOLIX.MarshalObjects.Marshal.Configs
{
    /// <summary>
    /// A named setting kept as text, with the name of the type its value is read as.
    /// </summary>
    [Serializable]
    public class MarshalCustomSetting : MarshalObject
    {
        public string Title { get; set; }

        public int ViewOrder { get; set; }

        public string Value { get; set; }

        public string ValType { get; set; }
    }
}
