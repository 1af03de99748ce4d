using System;
using System.ComponentModel;

namespace GARVOLIX.Client
{
    /// <summary>
    /// Base of the client-side objects: the Guid of the marshal object it stands for and the
    /// created, edited, deleted and saved flags that tell the server what to do with it on save.
    /// </summary>
    public class clObject : INotifyPropertyChanged
    {
        private bool _isCreated;
        private bool _isEdited;
        private bool _isDeleted;
        private bool _isSavedOk;

        private bool _backupIsCreated;
        private bool _backupIsEdited;
        private bool _backupIsDeleted;
        private bool _backupIsSavedOk;

        public event PropertyChangedEventHandler PropertyChanged;

        public Guid Guid { get; set; }

        public bool IsSavedOK
        {
            get { return _isSavedOk; }
        }

        public bool IsCreated
        {
            get { return _isCreated; }
            set { _isCreated = value; }
        }

        public virtual bool IsEdited
        {
            get { return _isEdited; }
            set { _isEdited = value; }
        }

        public bool IsDeleted
        {
            get { return _isDeleted; }
            set { _isDeleted = value; }
        }

        public virtual void SetCreated()
        {
            _isCreated = true;
            _isSavedOk = false;
        }

        public virtual void ResetCreated()
        {
            _isCreated = false;
        }

        public virtual void SetEdited()
        {
            _isEdited = true;
            _isSavedOk = false;
        }

        public virtual void ResetEdited()
        {
            _isEdited = false;
        }

        public virtual void SetDeleted()
        {
            _isDeleted = true;
            _isSavedOk = false;
        }

        public virtual void ResetDeleted()
        {
            _isDeleted = false;
        }

        /// <summary>
        /// After a save the object is neither new, nor changed, nor waiting for deletion.
        /// </summary>
        public virtual void SetSavedOK()
        {
            _isCreated = false;
            _isEdited = false;
            _isDeleted = false;
            _isSavedOk = true;
        }

        public void BackupState()
        {
            _backupIsCreated = _isCreated;
            _backupIsEdited = _isEdited;
            _backupIsDeleted = _isDeleted;
            _backupIsSavedOk = _isSavedOk;
        }

        public void RestoreState()
        {
            _isCreated = _backupIsCreated;
            _isEdited = _backupIsEdited;
            _isDeleted = _backupIsDeleted;
            _isSavedOk = _backupIsSavedOk;
        }

        public bool NeedToSave()
        {
            return IsCreated || IsEdited || IsDeleted;
        }

        /// <summary>
        /// Reloads the object's data from the server by its Guid. The base object carries only its
        /// state flags, which are the client's own, so it has nothing to reload.
        /// </summary>
        public virtual void LoadProperties()
        {
        }

        public void RaisePropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
