namespace GARVOLIX.MediaSource.MediaSources
{
    /// <summary>
    /// Бросается, если не удалось найти данный ресурс, например, файл
    /// </summary>
    public class ResourceNotFoundException : System.Exception
    {
        /// <summary>
        /// Carries no message or inner exception; callers can tell the failure only by its type.
        /// </summary>
        public ResourceNotFoundException() { }
    }

    /// <summary>
    /// Бросается, если случилась ошибка при загрузке ресурса, например, файл испорчен 
    /// </summary>
    public class ResourceLoadException : System.Exception
    {
        /// <summary>
        /// Thrown for a resource that exists but cannot be loaded.
        /// </summary>
        public ResourceLoadException() { }
    }
}
