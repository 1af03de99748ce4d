namespace GARVOLIX.TaskClient.Tasks
{
    /// <summary>
    /// Элемент ответа формы
    /// </summary>
    public enum DialogResultForm
    {
        /// <summary>
        /// OK
        /// </summary>
        Ok = 0,
        /// <summary>
        /// Отменить
        /// </summary>
        Cancel = 1,
    }
}
