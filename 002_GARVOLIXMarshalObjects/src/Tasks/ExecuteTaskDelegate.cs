namespace GARVOLIX.MarshalObjects.Tasks
{
    /// <summary>
    /// Делегат для выполнения задачи
    /// </summary>
    /// <param name="task"> Задача на выполнение</param>
    /// <typeparam name="BP"></typeparam>
    public delegate void ExecuteTaskDelegate<in BP>(BP task) where BP : BizTask;
}
