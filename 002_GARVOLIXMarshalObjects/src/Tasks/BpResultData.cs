/*
 * Holds an untyped task result with its outcome state (ResultType plus an optional exception or
 * business error) and a free-form parameter dictionary. Binary serialization goes through
 * ISerializable. GetObjectData packs the output of the virtual SerializeInternal into one byte
 * array under the key "_", and the serialization constructor unpacks it through the virtual
 * DeserializeInternal, so subclasses append their own versioned block after the base block. The
 * Set* methods write the state that the Is* properties read back.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.CustomSerialization;
using System.IO;

namespace GARVOLIX.MarshalObjects.Tasks
{
	/// <summary>
	/// Не типизированное значение результата выполнения <see cref="TaskBase"/>
	/// </summary>
	[Serializable]
	public class BpResultData : ISerializable
	{
		/// <summary>
		/// Written first in every serialized block and checked on read; any other mark stops
		/// deserialization with DeserializeVersionException.
		/// </summary>
		const string VersionMark_V0 = "V0";

		/// <summary>
		/// One shared instance is returned to every caller of Empty, and it is mutable, so a change
		/// made through Empty is seen by all holders.
		/// </summary>
		static readonly BpResultData empty = new BpResultData ();

		/// <summary>
		/// Не инициализированный empty объект.
		/// </summary>
		public static BpResultData Empty {
			get { return empty; }
		}

		/// <summary>
		/// Результат выполнения задачи.
		/// </summary>
		object _resultObject;
		
		public object ResultObject { 
			get { 
				return _resultObject; 
			}
			set { 
				_resultObject = value; 
			}
		}

		/// <summary>
		/// Тип результата
		/// </summary>
		public BpResultDataType ResultType;

		/// <summary>
		/// Фатальная ошибка
		/// </summary>
		public Exception FatalException;
		/// <summary>
		/// Бизнес-ошибка
		/// </summary>
		public BpErrorData BusinessError;

		#region ISerializable Members

		/// <summary>
		/// Stores the whole object as a single byte array under the key "_", which the
		/// serialization constructor reads back under the same key.
		/// </summary>
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			using (var ms = new MemoryStream ()) {
				using (var nsw = new CustomBinaryWriter (ms)) {
					SerializeInternal (nsw);
				}
				info.AddValue ("_", ms.ToArray ());
			}
		}

		protected virtual void SerializeInternal (CustomBinaryWriter bw)
		{
			// The order is mark, ResultObject, ResultType as one byte, FatalException, then
			// BusinessError; DeserializeInternal reads the same order, so the two must change
			// together. The parameters dictionary is not written, so it is empty after a round
			// trip.
			bw.Write (VersionMark_V0);

			bw.WriteObject (ResultObject);
			bw.Write ((byte)ResultType);
			bw.WriteObject (FatalException);
			bw.WriteObject (BusinessError);
		}

		// Используется при сериализации
		public BpResultData (SerializationInfo info, StreamingContext context)
		{	
			using (var ms = new MemoryStream ((byte[])info.GetValue ("_", typeof(byte[])))) {
				using (var br = new CustomBinaryReader (ms)) {
					DeserializeInternal (br);
				}
			}
		}

		protected virtual void DeserializeInternal (CustomBinaryReader br)
		{
			var version = br.ReadString ();
			// Only "V0" is accepted; for example, a block starting with "V1" throws with this
			// object's runtime type and BpResultData as the failing level.
			if (version == VersionMark_V0) {
				ResultObject = br.ReadObject ();
				ResultType = (BpResultDataType)br.ReadByte ();
				FatalException = (Exception)br.ReadObject ();
				BusinessError = (BpErrorData)br.ReadObject ();
			} else {
				throw new DeserializeVersionException (GetType (), typeof(BpResultData), version);
			}

		}
		#endregion

		#region МЕТОДЫ_ДЛЯ_РАБОТЫ_С_PARAMETERS

		/// <summary>
		/// Uses the default string comparer; a null key throws ArgumentNullException in any of the
		/// parameter methods below.
		/// </summary>
		readonly Dictionary<string, Object> _parameters = new Dictionary<string, object> ();

		public bool HasParameter (String key)
		{
			return _parameters.ContainsKey (key);
		}

		/// <summary>
		/// Выставляет параметр
		/// </summary>
		/// <param name="parameterKey">Ключ параметра</param>
		/// <param name="parameterValue">Значение параметра</param>
		public void SetParameter (String parameterKey, Object parameterValue)
		{
			// Overwrites an existing value for the same key instead of throwing.
			_parameters [parameterKey] = parameterValue;
		}

		/// <summary>
		/// Возвращает значение параметра
		/// </summary>
		/// <param name="parameterKey">Ключ параметра</param>
		/// <returns>Значение параметра</returns>
		public Object GetParameter (String parameterKey)
		{
			object o;
			// A missing key leaves o as null, so an absent key and a key stored with null both
			// return null.
			_parameters.TryGetValue (parameterKey, out o);
			return o;
		}

		/// <summary>
		/// Возвращает значение параметра, если оно имеет нужный тип
		/// </summary>
		/// <typeparam name="T">Требуемый тип параметра</typeparam>
		/// <param name="parameterKey">Ключ параметра</param>
		/// <returns></returns>
		public T GetParameter<T> (String parameterKey)
		{
			object o;
			_parameters.TryGetValue (parameterKey, out o);
			// Returns default(T) when the key is missing or the stored value is not a T. For
			// example, a stored int 5 gives null through GetParameter<string> and 5 through
			// GetParameter<int>, and a stored null read as int gives 0.
			return o is T ? (T)o : default(T);
		}

		#endregion



		//Ошибка
		public bool IsFailed {
			get {
				return ResultType == BpResultDataType.Failed;
			}
		}

		public bool IsFailedOrInterrupted {
			get {
				// Blocked is not counted here; only Failed and Interrupted return true.
				return IsFailed || IsInterrupted;
			}
		}

		public BpResultData ()
		{

		}

		public BpResultData (object resultObject)
		{
			_resultObject = resultObject;
		}

		/// <summary>
		/// Each of the Failed, Interrupted(ex) and Blocked setters overwrites FatalException,
		/// including with null.
		/// </summary>
		public void SetFailed (Exception ex)
		{
			FatalException = ex;
			ResultType = BpResultDataType.Failed;
		}

		//Прерывание
		public bool IsInterrupted {
			get {
				return ResultType == BpResultDataType.Interrupted;
			}
		}

		/// <summary>
		/// Leaves FatalException as it was, unlike the overload below.
		/// </summary>
		public void SetInterrupted ()
		{
			ResultType = BpResultDataType.Interrupted;
		}

		public void SetInterrupted (Exception ex)
		{
			FatalException = ex;
			ResultType = BpResultDataType.Interrupted;
		}


		//Блокировка
		public bool IsBlocked {
			get {
				return ResultType == BpResultDataType.Blocked;
			}
		}

		public void SetBlocked (Exception ex)
		{
			FatalException = ex;
			ResultType = BpResultDataType.Blocked;
		}
	}
}
