using System;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Exceptions;

namespace GARVOLIX.TaskServer.Core.Tasks
{
    /// <summary>
    /// Хранилище обработчиков серверных задач: тип обработчика по идентификатору типа задачи.
    /// </summary>
    public class ServerTaskHandlerHolder : GenericSimpleHolder<string, Type>
    {
        public static readonly ServerTaskHandlerHolder Instance = new ServerTaskHandlerHolder();

        private ServerTaskHandlerHolder() : base(false, true) { }

        /// <summary>
        /// Зарегистрировать тип обработчика для определенного типа задачи.
        /// Only types implementing IServerTaskHandler are accepted; a second registration of a
        /// task type replaces the first.
        /// </summary>
        public void RegisterHandlerType(string taskTypeId, Type handlerType)
        {
            if (string.IsNullOrEmpty(taskTypeId) || handlerType == null || !handlerType.ImplementsInterface(typeof(IServerTaskHandler)))
            {
                throw new InvalidOperationException(string.Format(Resource.HolderCannotAddElementFormat, taskTypeId, GetType()));
            }
            SetValue(taskTypeId, handlerType);
        }

        public Type GetHandlerType(string taskTypeId)
        {
            return GetValue(taskTypeId);
        }

        /// <summary>
        /// A new handler instance for each call, or null when the task type has no handler here.
        /// </summary>
        public IServerTaskHandler GetHandler(string taskTypeId)
        {
            Type handlerType = GetHandlerType(taskTypeId);

            if (handlerType == null)
                return null;

            return Activator.CreateInstance(handlerType) as IServerTaskHandler;
        }
    }
}
