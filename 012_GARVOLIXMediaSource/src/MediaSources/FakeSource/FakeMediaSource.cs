/*
 * Simulated file source with no player. A 300 ms timer moves a position through the start..end
 * range, scaled by SpeedRatio, raising PositionChanged on each step and MediaEnded when a step
 * would pass the end. Play and Pause start and stop the timer. Frame stepping pauses and then
 * moves by a given number of milliseconds, and SetPosition jumps within the range. Picture-related
 * members return zeros, false or placeholders.
 */
using System;
using System.Threading;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.MediaSource.MediaSources.Rtsp;
using GARVOLIX.MediaSource.MediaSources.Sdk;
using System.Timers;

namespace GARVOLIX.MediaSource.MediaSources.FakeSource
{
    public class FakeMediaSource : IRtspFileMediaSource, ISdkFileMediaSource
    {
        /// <summary>
        /// Timer interval in milliseconds, which is also the base distance of each automatic step.
        /// </summary>
        private const double TimerStep = 300;

        private readonly System.DateTime _end;
        private readonly System.DateTime _start;
        private DateTime _position;
        private bool _isDisposed;
        private readonly DateTime _initialPosition;
        private readonly System.Timers.Timer _getStreamInfoTimer = new System.Timers.Timer(TimerStep);

        /// <summary>
        /// Only start before end is enforced; initial is not checked against the range.
        /// </summary>
        public FakeMediaSource(System.DateTime start, System.DateTime end, System.DateTime initial)
        {

            if(start >= end)
            {
                throw new ArgumentException("Start should be less than end");
            }
            _start = start;
            _end = end;
            _position = initial;
            _initialPosition = initial;
          
            SpeedRatio = 1.0;

            _getStreamInfoTimer.Elapsed += _getStreamInfoTimer_Elapsed;
        }

        /// <summary>
        /// Runs on a thread-pool thread, so the events it raises arrive off the caller's thread. At
        /// speed 2.0 each tick moves 600 ms; at 0.0625 the 18.75 ms step is truncated to 18.
        /// </summary>
        void _getStreamInfoTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            ChangePosition((int)(TimerStep * SpeedRatio));
        }

        /// <summary>
        /// Rejects a move past either bound without changing the position; landing exactly on the
        /// end is allowed. For example, 100 ms before the end, a 300 ms tick lands 200 ms past it,
        /// so MediaEnded is raised and the timer stops while the position stays 100 ms short.
        /// </summary>
        private bool ChangePosition(int ms)
        {
            var newPos = _position.AddMilliseconds(ms);

            if(newPos > _end)
            {
                RaiseMediaEnded();
                Stop();
                return false;
            }
            else if(newPos < _start)
            {
                return false;
            }

            _position = newPos;
            RaisePositionChanged();
            
            return true;
        }

        #region Implementation of ISdkFileMediaSource

        public bool IsDisposed
        {
            get { return _isDisposed; }
        }

        public string PathToFile
        {
            get { return "-fake-"; }
        }

        /// <summary>
        /// With the default 0, the position is unchanged but PositionChanged still fires and true
        /// is returned.
        /// </summary>
        public bool ShowNextFrame(int milliseconds = 0)
        {
            Pause();
            return ChangePosition(milliseconds);
        }

        public bool ShowPrevFrame(int milliseconds = 0)
        {
            Pause();
            return ChangePosition(-milliseconds);
        }

        public bool SetPlaybackSpeed(double speed)
        {
            // Accepts 1/16x to 16x. Doubling from 16 or halving from 0.0625 is rejected, and the
            // speed stays as it was.
            if (speed < 0.0625 || speed > 16.0) //Ограничению по воспроизведению
            {
                return false;
            }

            SpeedRatio = speed;

            return true;
        }

        private bool _canOpen;
        public bool CanOpen
        {
            get { return _canOpen; }
            private set { _canOpen = value; }
        }

        public DateTime Start
        {
            get { return _start; }
        }

        public DateTime End
        {
            get { return _end; }
        }

        public event EventHandler MediaEnded;
        public event EventHandler PositionChanged;

        public void Open(IntPtr windowHandle)
        {
        }

        #endregion



        #region Implementation of ISdkMediaSource

        /// <summary>
        /// Out-of-range positions return false with no event; reaching the end here does not raise
        /// MediaEnded.
        /// </summary>
        public bool SetPosition(long position)
        {
            var pos = position.ToDateTime();
            
            if(pos < _start || pos > _end)
            {
                return false;
            }

            _position = pos;
            
            RaisePositionChanged();

            return true;
        }

        public void Dispose()
        {
            if (_isDisposed) return;
            _isDisposed = true;

            _getStreamInfoTimer.Dispose();
        }

        #endregion

        #region Implementation of IEquatable<IMediaSource>

        /// <summary>
        /// Two fake sources are equal when their ranges match; position and speed are ignored.
        /// </summary>
        public bool Equals(IMediaSource other)
        {
            var m = other as FakeMediaSource;
            return m != null && m.Start == Start && m.End == End;
        }

        #endregion

        public DateTime Position
        {
            get
            {
                return _position;
            }
        }

        public int Fps { get { return 0; } }

        public uint OriginalFrameSizeHeight { get { return 0; } }

        public uint OriginalFrameSizeWidth { get { return 0; } }

        public uint Bitrate { get { return 0; } }

        public double SpeedRatio { get; set; }

        public double Volume { get; set; }

        public bool IsSoundEnabled { get; set; }

        public void Play()
        {
            _getStreamInfoTimer.Start();
        }

        public void Pause()
        {
            _getStreamInfoTimer.Stop();
        }

        public void Stop()
        {
            Pause();
        }

        /// <summary>
        /// Stops and disposes the timer but does not set IsDisposed.
        /// </summary>
        public void Close()
        {
            Stop();
            _getStreamInfoTimer.Dispose();
        }

        public void SaveSnapshot(string directoryPath, string fileName)
        {

        }

        public bool Zoom(int x, int y, int width, int height)
        {
            return false;
        }

        public void SetAspectRatio(bool isOriginal)
        {

        }

        public string GetCodec()
        {
            return "n/a";
        }

        #region Implementation of IEquatable<IRtspFileMediaSource>

        /// <summary>
        /// Because PathToFile is constant here, any source with the same path text and range
        /// matches.
        /// </summary>
        public bool Equals(IRtspFileMediaSource other)
        {
            if (other == null)
            {
                return false;
            }

            return PathToFile == other.PathToFile
                   && End == other.End
                   && Start == other.Start;
        }

        #endregion

        #region Implementation of ISdkMediaSource

        public bool IsOpened { get { return true; } }

        #endregion

        #region Implementation of ISeekableMediaSource

        public bool IncreasePlaybackSpeed()
        {
            return SetPlaybackSpeed(SpeedRatio * 2);
        }

        public bool DecreasePlaybackSpeed()
        {
            return SetPlaybackSpeed(SpeedRatio / 2);
        }

        #endregion

        #region Implementation of ISdkSeekableMediaSource

        public System.DateTime InitialPosition
        {
            get
            {
                return _initialPosition;
            }
        }

        #endregion

        protected void RaisePositionChanged()
        {
            var handler = PositionChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        protected void RaiseMediaEnded()
        {
            var handler = MediaEnded;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
