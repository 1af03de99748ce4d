/*
 * Holds the outcome of a stream stop: the session id and stream info, with the execute result kept
 * by the base class.
 */
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Results;

namespace GARVOLIX.PluginCore.Base.Streams.Results
{
  /// <typeparam name="TSID"></typeparam>
  public class StreamStopResult<TSID> : BaseTaskResult, IStreamStopResult<TSID>
  {
    /// <param name="sessionId"></param>
    /// <param name="type"></param>
    /// <param name="executeResult"></param>
    public StreamStopResult(TSID sessionId, StreamInfo type, TaskExecuteResult executeResult)
      : base(executeResult)
    {
      SessionId = sessionId;
      Info = type;
    }

    public TSID SessionId { get; private set; }

    public StreamInfo Info { get; private set; }

  }
}
