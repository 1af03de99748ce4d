using System.Runtime.Serialization;

namespace GARVOLIX.PlayerServiceAPI
{
    /// <summary>
    /// Ошибка, возникающая в тех случаях недостатка памяти
    /// (например, когда GDI+ выдает ошибку о нехватке ее для создания изображения).
    /// </summary>
    [DataContract]
    public class InsufficientMemoryFault
    {
        /// <summary>
        /// Set once in a constructor; with no setter, the data contract serializer fills it
        /// directly on the receiving side.
        /// </summary>
        private readonly string _message;

        [DataMember]
        public string Message
        {
            get
            {
                return _message;
            }
        }

        public InsufficientMemoryFault()
        {
            // Parameterless form supplies the localized default text from the resource.
            _message = Resource.ThereNotEnoughMemoryPerformOperation;
        }

        public InsufficientMemoryFault(string customMessage)
        {
            _message = customMessage;
        }
    }
}
