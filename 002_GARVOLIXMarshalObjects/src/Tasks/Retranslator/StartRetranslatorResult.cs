/*
 * Carries the outcome of starting a retranslator. On success it holds player setup data, the
 * endpoint to listen on, the server address, a stream link and the transport flag; on failure it
 * holds an error message. Success is not stored as a flag but derived from the message, so the
 * success constructor chains to the error constructor with an empty message. Every field except
 * the stream-change flag is fixed at construction.
 */
namespace GARVOLIX.MarshalObjects.Tasks.Retranslator
{
	using System;
	using System.Net;

	/// <summary>
	/// Результат выполнения задания запуска ретранслятора.
	/// </summary>
	[Serializable]
    public class StartRetranslatorResult
    {
        /// <summary> Сообщение об ошибке </summary>
        private readonly string _errorMessage;
        /// <summary> Данные для настройки плеера. </summary>
        private readonly byte[] _initPlayerInfo;
        /// <summary> Адрес сервера. </summary>
        private readonly string _serverIp;
        /// <summary> Данные о точке на сервере, которую надо слушать. </summary>
        private readonly IPEndPoint _ipEndPoint;
        /// <summary>Ссылка для видеострима </summary>
        private readonly string _rtspLink;
        /// <summary>
        /// Признак того,что работаем по протоколу tcp
        /// </summary>
        private readonly bool _isTcp;
        /// <summary> Смена потока</summary>
        private bool _isChangeStream;

        /// <summary> Индикатор успешного запуска </summary>
        public bool IsSuccessful
        {
            // Returns true for a null or empty message, so a result built with the error
            // constructor and a null or empty message also counts as successful.
            get { return (string.IsNullOrEmpty(_errorMessage)); }
        }

        /// <summary> Сообщение об ошибке </summary>
        public string ErrorMessage
        {
            get { return _errorMessage; }
        }

        /// <summary> Данные для настройки плеера. </summary>
        public byte[] InitPlayerInfo
        {
            get { return _initPlayerInfo; }
        }

        /// <summary> Данные о точке на сервере, которую надо слушать. </summary>
        public IPEndPoint IPEndPoint
        {
            get { return _ipEndPoint; }
        }

        /// <summary>
        /// Признак того, что работаем по протоколу tcp
        /// </summary>
        public bool IsTcp
        {
            get { return _isTcp; }
        }

        /// <summary> Адрес сервера. </summary>       
        public string ServerIp
        {
            get { return _serverIp; }
        }

        /// <summary> Смена потока</summary>
        public bool IsChangeStream
        {
            get { return _isChangeStream; }
            // This is the only member that can change after construction, and both constructors
            // leave it false.
            set { _isChangeStream = value; }
        }

        /// <summary> Ссылка для видеострима </summary>
        public string RtspLink
        {
            get { return _rtspLink; }
        }

        /// <summary>
        /// Конструктор для успешного запуска ретранслирования.
        /// </summary>
        /// <param name="initPlayerInfo">данные для настройки плеера</param>
        /// <param name="ipEndPoint">endpoint сервера ретрансляции</param>
        /// <param name="serverIp"> локальный адрес сервера, в случае передачи данных через NAT - может быть null </param>
        public StartRetranslatorResult(byte[] initPlayerInfo, IPEndPoint ipEndPoint, string serverIp = "", string rtspLink = null, bool isTcp = true)
            : this ("", isTcp)
        {            
            // Chaining to this("", isTcp) leaves _errorMessage empty and sets _isTcp, so
            // IsSuccessful is true. The other values are stored as given; serverIp defaults to an
            // empty string and rtspLink to null.
            _initPlayerInfo = initPlayerInfo;
            _ipEndPoint = ipEndPoint;
            _rtspLink = rtspLink;
            _serverIp = serverIp;
        }

        /// <summary>
        /// Конструктор запуска ретранслирования, в режиме ошибки.
        /// </summary>
        /// <param name="errorMessage">Сообщение об ошибке</param>
        public StartRetranslatorResult(string errorMessage, bool isTcp = true)
        {
            // Only the message and the transport flag are set here. Player data, endpoint, server
            // address and link stay null when this constructor is called directly.
            _errorMessage = errorMessage;
            _isTcp = isTcp;
        }
    }
}
