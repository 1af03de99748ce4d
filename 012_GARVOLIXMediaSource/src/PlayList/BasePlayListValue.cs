/*
 * Serves as the base for play list entries: a path on a server, that server's config, a start and
 * end time, and download events that subclasses raise. Derived types supply the status, the fake
 * flag and the loading from the server. By default an entry counts as loaded and not loading, and
 * its file path is the server path. Entries sort by start time and are equal by server path. For
 * fake entries or blank paths, equality needs both path and start time to match.
 */
using System;
using GARVOLIX.Client.Configs;

namespace GARVOLIX.MediaSource.PlayList
{
    public abstract class BasePlayListValue : IDisposable, IComparable<BasePlayListValue>
    {
        public event EventHandler OnDownloaded;
        public event EventHandler OnDownloadFailed;
        
        protected BasePlayListValue(
            string pathOnServer, 
            clConfigServer server, 
            DateTime startTime, 
            DateTime endTime)
        {
            PathOnServer = pathOnServer;
            Server = server;
            StartTime = startTime;
            EndTime = endTime;
        }

        protected void RaiseOnDownloaded()
        {
            // The null check skips raising the event when nobody has subscribed.
            if (OnDownloaded != null)
            {
                OnDownloaded(this, EventArgs.Empty);
            }
        }

        protected void RaiseOnDownloadFailed()
        {
            if (OnDownloadFailed != null)
            {
                OnDownloadFailed(this, EventArgs.Empty);
            }
        }
        
        public string PathOnServer { get; private set; }
        public virtual string PathToFile { 
            get
            {
                return PathOnServer;
            }
        }
        public virtual bool IsLoaded
        {
            get
            {
                return true;
            }
        }
        public virtual bool IsLoading
        {
            get
            {
                return false;
            }
        }
        public clConfigServer Server { get; private set; }
        public DateTime StartTime { get; private set; }
        public DateTime EndTime { get; private set; }
        public abstract PlayListFileStatus Status { get; }
        public abstract bool IsFake { get; }
        public abstract void LoadFromServerAsync();

        public int CompareTo(BasePlayListValue other)
        {
            if (other == null)
            {
                // A null entry is rejected instead of being given a sort position.
                throw new ArgumentNullException();
            }

            // Only StartTime is compared, so two entries with the same start give 0 even when
            // their paths differ.
            return StartTime < other.StartTime ? -1 : (StartTime == other.StartTime ? 0 : 1);
        }
        
        public override bool Equals(object obj)
        {
            BasePlayListValue other = obj as BasePlayListValue;
            if (other == null)
            {
                return false;
            }

            // A real entry with a non-blank path equals any entry with the same path, whatever its
            // start. For example, two entries for one file starting at 10:00 and 11:00 are equal.
            if (!string.IsNullOrWhiteSpace(PathOnServer) && !IsFake)
            {
                return PathOnServer.Equals(other.PathOnServer);
            }

            return PathOnServer == other.PathOnServer && StartTime == other.StartTime;
        }
        
        public override int GetHashCode()
        {
            if (!string.IsNullOrEmpty(PathOnServer))
            {
                // An entry with a non-empty path hashes by path and runtime type, and any other
                // entry hashes by type alone.
                return PathOnServer.GetHashCode() ^ GetType().GetHashCode();
            }

            return GetType().GetHashCode();
        }

        public void Dispose()
        {
            // Dispose only forwards to DisposeInternal, which derived classes override to release
            // their own resources.
            DisposeInternal();
        }

        public virtual void DisposeInternal()
        {
            // Используем в наследниках
        }
    }
}
