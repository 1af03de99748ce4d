using System;

namespace GARVOLIX.TaskServer.ArchiveService
{
    /// <summary>
    /// Base of the archive service's disposable objects: Dispose runs the object's own
    /// DisposeObject once, however often it is called.
    /// </summary>
    public abstract class RecordingObject : IDisposable
    {
        private bool _isObjectDisposed;

        protected abstract void DisposeObject();

        public void Dispose()
        {
            if (_isObjectDisposed)
            {
                return;
            }

            _isObjectDisposed = true;
            DisposeObject();
            GC.SuppressFinalize(this);
        }
    }
}
