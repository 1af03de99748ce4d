/*
 * Abstract base for video players that draw into a window handle. Subclasses implement the
 * playback controls and Shutdown(bool), while the base routes Open calls, supplies virtual
 * defaults that do nothing or return a fixed result, and checks the native player handle. Dispose
 * and the finalizer share one flag, so Dispose(bool) does its work once.
 */
using System;
using System.ServiceModel;
using System.Threading;
using GARVOLIX.MarshalObjects;
using GARVOLIX.PlayerServiceAPI;

namespace GARVOLIX.PlayerService
{
	public abstract class BaseHwndPlayer : IHwndPassivePlayer
	{
		protected readonly object _changeStreamLock = new object();

		/// <summary>
		/// Starts signaled, so a wait on it returns at once until some stream change resets it.
		/// </summary>
		protected readonly ManualResetEventSlim _changeStreamComplete = new ManualResetEventSlim(true);

		private bool disposed = false;

		/// <summary>
		/// Native player handle; zero means the player is not open or opening failed, which both
		/// the guard method and Dispose check.
		/// </summary>
		protected IntPtr Player;

		protected IntPtr Hwnd;

		protected abstract void Shutdown(bool disposing);

		public abstract void Play(DateTime position);

		public abstract void Pause();

		public abstract void Stop();

		public abstract bool IncreasePlaybackSpeed();

		public abstract bool DecreasePlaybackSpeed();

		public abstract bool ShowNextFrame(long intervalMilliseconds = 0L);

		public abstract bool ShowPreviousFrame(long intervalMilliseconds = 0L);

		public abstract bool SetPosition(long position);

		public abstract StreamParameters GetStreamInfo();

		public abstract void SaveSnapshot(string directoryPath, string fileName);

		public abstract bool Zoom(int x, int y, int width, int height);

		public abstract bool SwitchSound(bool isSoundEnabled);

		public string PlayerId { get; protected set; }

		public string GetPlayerId()
		{
			return PlayerId;
		}

		public void Open(
			ushort vendorType,
			ushort openMode,
			string rtspPath,
			int timeout,
			int hwnd,
			int tcpEnabled = 1,
			int isHardwareRender = 0,
			int probesize = 0,
			int analyzeduration = 0)
		{
			// When vendorType equals the RTSP id, rtspPath, timeout and the stream options go to
			// the RTSP overload; otherwise only vendorType, openMode and hwnd are passed on.
			if (vendorType == MarshalObjects.Marshal.MarshalVendor.Rtsp.Id)
			{
				Open(
					rtspPath: rtspPath,
					hwnd: hwnd,
					tcpEnabled: tcpEnabled,
					timeout: timeout,
					isHardwareRender: isHardwareRender,
					probesize: probesize,
					analyzeduration: analyzeduration);
			}
			else
			{
				Open(vendorType, openMode, hwnd);
			}
		}

		protected virtual void Open(
			string rtspPath,
			int timeout,
			int hwnd,
			int tcpEnabled = 1,
			int isHardwareRender = 0,
			int probesize = 0,
			int analyzeduration = 0)
		{
		}

		protected virtual void Open(ushort vendorType, ushort openMode, int hwnd)
		{
		}

		public virtual void Open(
			int hwnd,
			string path,
			long startTimeMilliseconds = 0,
			int speedDecodeOnlyIframe = 0,
			int isHardwareRender = 0,
			int isShowFirstFrame = 0)
		{
		}

		public void Shutdown()
		{
			// Passes false and leaves the disposed flag unset, so a later Dispose can still call
			// Shutdown(true) if Player is nonzero.
			Shutdown(false);
		}

		public virtual void Refresh()
		{
		}

		public virtual bool SetPlaybackSpeed(double speed)
		{
			return false;
		}

		public virtual void SetVolume(byte volume)
		{
		}

		public virtual bool SetStretchMode(bool isOriginalAspectRatio)
		{
			// By default reports success without changing anything.
			return true;
		}

		public virtual bool ChangeStreamType(string rtspLink = null)
		{
			return false;
		}

		public virtual void InputData(byte[] buffer) { }

		protected void ThrowExceptionIfPlayerIntptrIsZero()
		{
			if (Player == IntPtr.Zero)
			{
				// A FaultException lets WCF return this failure to the client as a fault message.
				throw new FaultException(@"Player ptr is null (possibly due to failure on opening player)");
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposed)
			{
				return;
			}

			if (Player != IntPtr.Zero)
			{
				// Runs with the caller's disposing flag from both Dispose and the finalizer, and is
				// skipped when Player is zero.
				Shutdown(disposing); // Shutdown vendor player.
			}

			disposed = true; // Only once.
		}

		public void Dispose()
		{
			Dispose(true);
			// Cleanup has run, so the finalizer is not needed.
			GC.SuppressFinalize(this);
		}

		~BaseHwndPlayer()
		{
			Dispose(false);
		}
	}
}
