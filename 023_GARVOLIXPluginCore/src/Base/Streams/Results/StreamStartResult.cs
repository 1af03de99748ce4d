/*
 * Holds the outcome of a stream start: the session id and stream info, with the execute result
 * kept by the base class.
 */
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Results;

namespace GARVOLIX.PluginCore.Base.Streams.Results
{
  /// <typeparam name="TSID"></typeparam>
  public sealed class StreamStartResult<TSID> : BaseTaskResult, IStreamStartResult<TSID>
  {
    /// <param name="sessionId"></param>
    /// <param name="info"></param>
    /// <param name="executeResult"></param>
    public StreamStartResult(TSID sessionId, StreamInfo info, TaskExecuteResult executeResult)
      : base(executeResult)
    {
      SessionId = sessionId;
      Info = info;
    }

    public TSID SessionId { get; private set; }

    public StreamInfo Info { get; private set; }

  }
}
