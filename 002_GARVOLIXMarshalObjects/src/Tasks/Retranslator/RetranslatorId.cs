using System;

namespace GARVOLIX.MarshalObjects.Tasks.Retranslator
{
    /// <summary>
    /// Id ретранслятора
    /// </summary>
    [Serializable]
    public class RetranslatorId
    {
        private readonly Guid _threadId;
        private readonly string _clientIp;

        /// <summary>
        /// Id потока
        /// </summary>
        public Guid ThreadId
        {
            get { return _threadId; }
        }

        /// <summary>
        /// Ip адрес
        /// </summary>
        public string ClientIp
        {
            get { return _clientIp; }
        }

        /// <summary>
        /// Конструтор
        /// </summary>
        /// <param name="clientIp">IP-адрес</param>
        /// <param name="threadId">Id потока</param>
        public RetranslatorId(string clientIp, Guid threadId)
        {
            _clientIp = clientIp;
            _threadId = threadId;
        }

        /// <summary>
        /// Определяет, равен ли заданный <see cref="T:System.Object"/> текущему объекту <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// true, если заданный объект равен текущему объекту; в противном случае false.
        /// </returns>
        /// <param name="obj">Объект <see cref="T:System.Object"/>, сравниваемый с текущим объектом <see cref="T:System.Object"/>. </param><filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            var id = obj as RetranslatorId;
            if (id == null)
            {
                return false;
            }

            // Two ids are equal when both the IP string, compared by value, and the thread Guid
            // match.
            return _clientIp == id._clientIp && _threadId == id._threadId;
        }

        /// <summary>
        /// Служит хэш-функцией для конкретного типа.
        /// </summary>
        /// <returns>
        /// Хэш-код для текущего объекта <see cref="T:System.Object"/>.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            // _clientIp.GetHashCode throws on a null IP, while Equals accepts null IPs. Equal ids
            // always give equal hashes because the type term is the same for both.
            return _clientIp.GetHashCode() ^ _threadId.GetHashCode() ^ GetType().GetHashCode();
        }

        /// <summary>
        /// Возвращает строку, которая представляет текущий объект.
        /// </summary>
        /// <returns>
        /// Строка, представляющая текущий объект.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override string ToString()
        {
            // Shows the raw field values for logs.
            return string.Format("_clientIp :{0}, _threadId :{1}", _clientIp, _threadId);
        }
    }
}
