/*
 * Keeps one process-wide map from task type id to handler type, and creates a handler instance on
 * request.
 */
using System;
using GARVOLIX.MarshalObjects.Exceptions;

namespace GARVOLIX.MarshalObjects.Tasks
{
    /// <summary>
    /// Хранилище обработчиков задач.
    /// </summary>
    public class TaskHandlerHolder : GenericSimpleHolder<string, Type>
    {
        public static readonly TaskHandlerHolder Instance = new TaskHandlerHolder();
        private TaskHandlerHolder() : base(false, true) { }
        
        /// <summary>
        /// Зарегистрировать тип обработчика для определенного типа задачи.
        /// </summary>
        public void RegisterHandlerType(string taskTypeId, Type handlerType)
        {
            // Throws InvalidOperationException for a null or empty id, a null type, or a type that
            // does not implement ITaskHandler. As a result, every stored type is an ITaskHandler.
            if (string.IsNullOrEmpty(taskTypeId) || handlerType == null || !handlerType.ImplementsInterface(typeof(ITaskHandler)))
            {
                throw new InvalidOperationException(string.Format(ExceptionsResources.HolderCannotAddElement, taskTypeId, GetType()));
            }
            SetValue(taskTypeId, handlerType);
        }

        /// <summary>
        /// Получить тип обработчика по типу задачи.
        /// </summary>
        /// <param name="taskTypeId"></param>
        /// <returns></returns>
        public Type GetHandlerType(string taskTypeId)
        {
            return GetValue(taskTypeId);
        }

        /// <summary>
        /// Получить заранее зарегистрированный обработчик для определенной задачи.
        /// Если для задачи не зарегистрирован обработчик, то null
        /// </summary>
        /// <param name="taskTypeId"></param>
        /// <returns></returns>
        public ITaskHandler GetHandler(string taskTypeId)
        {
            Type handlerType = GetHandlerType(taskTypeId);

            if (handlerType == null)
                return (null);

            // A new instance is created on every call, so per-instance state such as Cts is not
            // shared between calls. The type needs a public parameterless constructor, or
            // Activator throws.
            return (Activator.CreateInstance(handlerType) as ITaskHandler);
        }
    }
}
