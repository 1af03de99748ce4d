/*
 * Keeps a data object's Guid and its pending-change flags. Created, edited and deleted mark work
 * for the next save, and saved-ok marks that the last save went through. The Set methods raise a
 * flag and clear saved-ok, while SetSavedOk clears all three pending flags. BackupState and
 * RestoreState copy the four flags out and back.
 */
using System;

namespace GARVOLIX.MarshalObjects.Marshal
{
    /// <summary>
    /// Base of the data objects passed between client and server: a Guid and the created, edited,
    /// deleted and saved flags that tell the server what to do with the object on save.
    /// </summary>
    [Serializable]
    public abstract class MarshalObject : IMarshalObject
    {
        #region fields

        private Guid _guid;
        private bool _isSavedOk;
        private bool _isCreated;
        private bool _isEdited;
        private bool _isDeleted;

        /// <summary>
        /// Copies of the four flags taken by BackupState. Until it is first called they are all
        /// false, so RestoreState would then clear every flag.
        /// </summary>
        private bool _backupIsSavedOk;
        private bool _backupIsCreated;
        private bool _backupIsEdited;
        private bool _backupIsDeleted;

        #endregion

        #region properties

        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        public bool IsSavedOk
        {
            // No setter: only SetCreated, SetEdited, SetDeleted, SetSavedOk and RestoreState
            // change it.
            get { return _isSavedOk; }
        }

        /// <summary>
        /// Unlike SetCreated, SetEdited and SetDeleted, the setters change only their own flag and
        /// leave IsSavedOk as it was.
        /// </summary>
        public bool IsCreated
        {
            get { return _isCreated; }
            set { _isCreated = value; }
        }

        public bool IsEdited
        {
            get { return _isEdited; }
            set { _isEdited = value; }
        }

        public bool IsDeleted
        {
            get { return _isDeleted; }
            set { _isDeleted = value; }
        }

        #endregion

        #region methods

        public void SetCreated()
        {
            _isCreated = true;
            _isSavedOk = false;
        }

        public void ResetCreated()
        {
            _isCreated = false;
        }

        public void SetEdited()
        {
            _isEdited = true;
            _isSavedOk = false;
        }

        public void SetDeleted()
        {
            _isDeleted = true;
            _isSavedOk = false;
        }

        public void ResetEdited()
        {
            _isEdited = false;
        }

        public void ResetDeleted()
        {
            _isDeleted = false;
        }

        /// <summary>
        /// After a save the object is neither new, nor changed, nor waiting for deletion.
        /// </summary>
        public void SetSavedOk()
        {
            _isCreated = false;
            _isEdited = false;
            _isDeleted = false;
            _isSavedOk = true;
        }

        public void BackupState()
        {
            _backupIsSavedOk = _isSavedOk;
            _backupIsCreated = _isCreated;
            _backupIsEdited = _isEdited;
            _backupIsDeleted = _isDeleted;
        }

        public void RestoreState()
        {
            _isSavedOk = _backupIsSavedOk;
            _isCreated = _backupIsCreated;
            _isEdited = _backupIsEdited;
            _isDeleted = _backupIsDeleted;
        }

        /// <summary>
        /// IsSavedOk plays no part here. Example: SetCreated makes this true, a later SetSavedOk
        /// makes it false, and SetDeleted on a saved object makes it true again.
        /// </summary>
        public bool NeedToSave()
        {
            return _isCreated || _isEdited || _isDeleted;
        }

        #endregion
    }
}
