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
        /// Set once in a constructor; the data contract serializer fills it
        /// through the private setter on the receiving side.
        /// </summary>
        private string _message;

        [DataMember]
        public string Message
        {
            get
            {
                return _message;
            }
            private set
            {
                _message = value;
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
