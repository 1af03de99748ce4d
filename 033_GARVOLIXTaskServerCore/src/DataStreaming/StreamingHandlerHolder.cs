/*
 * Process-wide registry that maps each DataStreamType to a handler type. GetHandler creates a
 * fresh handler instance on every call through Activator, so registered types need a public
 * parameterless constructor.
 */
using System;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.DataStream;
using GARVOLIX.TaskServer.Core.DataStreaming.Handlers;

namespace GARVOLIX.TaskServer.Core.DataStreaming
{
    public class StreamingHandlerHolder : GenericSimpleHolder<DataStreamType, Type>
    {
        public static readonly StreamingHandlerHolder Instance = new StreamingHandlerHolder();

        private StreamingHandlerHolder() : base(false, true)
        {
        }

        public void RegisterHandlerType(DataStreamType dataType, Type handlerType)
        {
            // Null types, and types for which ImplementsInterface reports no IStreamingHandler,
            // are refused with InvalidOperationException, so the as-cast in GetHandler succeeds
            // for types registered here.
            if (handlerType == null || !handlerType.ImplementsInterface(typeof(IStreamingHandler)))
            {
                throw new InvalidOperationException(string.Format(Resource.HolderCannotAddElementFormat, dataType, GetType()));
            }
            base.SetValue(dataType, handlerType);
        }

        public Type GetHandlerType(DataStreamType dataType)
        {
            return base.GetValue(dataType);
        }

        public IStreamingHandler GetHandler(DataStreamType dataType)
        {
            var type = GetHandlerType(dataType);
            return Activator.CreateInstance(type) as IStreamingHandler;
        }
    }
}
