namespace GARVOLIX.MarshalObjects.Tasks
{
    /// <summary>
    /// Контекст копирования объекта <see cref="BizTask"/>
    /// </summary>
    public enum BpCloneContext
    {
        /// <summary>
        /// РЕЗЕРВ! (из-за того, что Freeze == true, в Clone все поля будут скопированы точно)
        /// </summary>
        Freeze,
        /// <summary>
        /// Контекст для копирования только значением  <see cref="BizTask.Status"/>
        /// </summary>
        Status,
        /// <summary>
        /// Контекст для копирования объекта с целью отправки на сохранение
        /// </summary>
        Persistence,
        /// <summary>
        /// Контекст для копирования объекта с целью отправки на сервер
        /// </summary>
        SendOnServer,
        /// <summary>
        /// Контекст для копирования объекта в новый объект <see cref="BizTask"/>
        /// </summary>
        Prototype
    }
}
