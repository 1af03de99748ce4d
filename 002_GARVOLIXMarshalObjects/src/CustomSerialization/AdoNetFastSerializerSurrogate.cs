using System;
using System.Data;
using System.Runtime.Serialization;

namespace GARVOLIX.MarshalObjects.CustomSerialization
{
    /// <summary>
    /// Surrogate selector for the BinaryFormatter: DataSet and DataTable (typed ones included) are
    /// written as the compact <see cref="AdoNetHelper"/> byte array instead of their own, much
    /// larger, serialized form. Other types go to the next selector in the chain.
    /// </summary>
    public class AdoNetFastSerializerSurrogate : ISurrogateSelector, ISerializationSurrogate
    {
        const string DataKey = "_";

        ISurrogateSelector _nextSelector;

        public void ChainSelector(ISurrogateSelector selector)
        {
            _nextSelector = selector;
        }

        public ISurrogateSelector GetNextSelector()
        {
            return _nextSelector;
        }

        public ISerializationSurrogate GetSurrogate(Type type, StreamingContext context, out ISurrogateSelector selector)
        {
            if (typeof(DataSet).IsAssignableFrom(type) || typeof(DataTable).IsAssignableFrom(type))
            {
                selector = this;
                return this;
            }

            if (_nextSelector != null)
            {
                return _nextSelector.GetSurrogate(type, context, out selector);
            }

            selector = null;
            return null;
        }

        public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
        {
            var ds = obj as DataSet;
            info.AddValue(DataKey, ds != null ? AdoNetHelper.SerializeDataSet(ds) : AdoNetHelper.SerializeDataTable((DataTable)obj));
        }

        /// <summary>
        /// The formatter hands in an object whose constructor has not run, so a fresh instance of
        /// the same type is made, filled and returned in its place.
        /// </summary>
        public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
        {
            var buffer = (byte[])info.GetValue(DataKey, typeof(byte[]));
            var instance = Activator.CreateInstance(obj.GetType());

            var ds = instance as DataSet;
            if (ds != null)
            {
                return AdoNetHelper.DeserializeDataSet(ds, buffer);
            }

            return AdoNetHelper.DeserializeDataTable((DataTable)instance, buffer);
        }
    }
}
