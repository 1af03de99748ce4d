/*
 * Holds the outcome of a stream-information query: the video and audio encode modes and the frame
 * rate, alongside the base execute result.
 */
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.Streams.Enums;

namespace GARVOLIX.PluginCore.Base.Streams.Results
{
  public class CurrentStreamInfoResult : BaseTaskResult, ICurrentStreamInfoResult
  {
    /// <param name="videoEncodeMode"></param>
    /// <param name="audioEncodeMode"></param>
    /// <param name="frameRate"></param>
    /// <param name="executeResult"></param>
    public CurrentStreamInfoResult(VideoEncodeModes videoEncodeMode, AudioEncodeModes audioEncodeMode, byte frameRate,
                                   TaskExecuteResult executeResult)
      : base(executeResult)
    {
      _videoEncodeMode = videoEncodeMode;
      _audioEncodeMode = audioEncodeMode;
      _frameRate = frameRate;
    }

    /// <param name="executeResult"></param>
    public CurrentStreamInfoResult(TaskExecuteResult executeResult)
      : this(VideoEncodeModes.H264, AudioEncodeModes.Unknown, 25, executeResult)
    {

    }

    public VideoEncodeModes VideoEncodeMode
    {
      get { return _videoEncodeMode; }
    }

    public AudioEncodeModes AudioEncodeMode
    {
      get { return _audioEncodeMode; }
    }

    public byte FrameRate
    {
      get { return _frameRate; }
    }

    /// <summary>
    /// These initializers are overwritten, because every constructor path assigns all three fields.
    /// </summary>
    private readonly VideoEncodeModes _videoEncodeMode = VideoEncodeModes.H264;
    private readonly AudioEncodeModes _audioEncodeMode = AudioEncodeModes.Unknown;
    private readonly byte _frameRate = 25;
  }
}
