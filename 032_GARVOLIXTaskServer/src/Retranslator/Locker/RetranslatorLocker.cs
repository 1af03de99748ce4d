/*
 * Builds a BaseHybridLocker keyed by a channel Guid and a stream type, with no cancellation token.
 */
using System.Threading;
using GARVOLIX.PluginCore.Base.Lockers;

namespace GARVOLIX.TaskServer.Retranslator.Locker
{
	public class RetranslatorLocker : BaseHybridLocker<RetranslatorLockerKey>
	{
		public RetranslatorLocker(System.Guid channel, uint streamType)
			: base(new RetranslatorLockerKey(channel, streamType), CancellationToken.None, false)
		{
		}
	}

	public class RetranslatorLockerKey : ILockerKey
	{
		private readonly System.Guid _channel;
		private readonly uint _streamType;

		public RetranslatorLockerKey(System.Guid channel, uint streamType)
		{
			_channel = channel;
			_streamType = streamType;
		}

		/// <summary>
		/// Explicit interface member: object.Equals is not overridden, so this value match applies
		/// only through ILockerKey, and any other key type gives false.
		/// </summary>
		bool ILockerKey.Equals(object key)
		{
		    var pairLockerKey = key as RetranslatorLockerKey;
		    if (pairLockerKey == null) return false;
			return _channel.Equals(pairLockerKey._channel) && _streamType.Equals(pairLockerKey._streamType);
		}
	}
}
