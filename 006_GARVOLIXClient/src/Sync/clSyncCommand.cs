/*
 * Holds a read-only client copy of one sync command record, built from MarshalSyncCommand,
 * together with static queries against the sync-command facade. Each static method asks
 * ProcessManager for a facade bound to the ServerMetadata passed in, so every call targets the
 * server the caller names.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Sync;
using GARVOLIX.Client.Wcf;
using GARVOLIX.Task.Core.DiscoveryServers;

namespace GARVOLIX.Client.Sync
{
    public class clSyncCommand : clObject
    {
        #region Constructors

        /// <summary>
        /// Copies every field one to one; a null argument throws, which is why
        /// GetLastSuccessCommand checks for null before calling this.
        /// </summary>
        public clSyncCommand(MarshalSyncCommand mSyncCommand)
        {
            this.ServerId = mSyncCommand.ServerId;
            this.TableName = mSyncCommand.TableName;
            this.ObjectId = mSyncCommand.ObjectId;
            this.TransId = mSyncCommand.TransId;
            this.IsDeleteInDb = mSyncCommand.IsDeleteInDb;
            this.User = mSyncCommand.User;
            this.DateCreate = mSyncCommand.DateCreate;
            this.DateExecuted = mSyncCommand.DateExecuted;
            this.IsExecuted = mSyncCommand.IsExecuted;
            this.Error = mSyncCommand.Error;
        }
        #endregion
        #region Properties

        public string ServerId
        {
            get;
            set;
        }
        public string TableName
        {
            get;
            set;
        }
        public Guid ObjectId
        {
            get;
            set;
        }
        public string TransId
        {
            get;
            set;
        }
        public bool IsDeleteInDb
        {
            get;
            set;
        }
        public string User
        {
            get;
            set;
        }
        public DateTime DateCreate
        {
            get;
            set;
        }
        public DateTime DateExecuted
        {
            get;
            set;
        }
        public bool IsExecuted
        {
            get;
            set;
        }
        public string Error
        {
            get;
            set;
        }
        #endregion



        /// <summary>
        /// Returns the marshal object as is, without wrapping it in a client type.
        /// </summary>
        public static MarshalSyncServer GetServerInfo(ServerMetadata server)
        {
            return ProcessManager.GetSyncCommandFacade(server).GetServerInfo();
        }

        public static clSyncCommand GetLastSuccessCommand(ServerMetadata server)
        {
            var mSyncCommand = ProcessManager.GetSyncCommandFacade(server).GetLastSuccessCommand();
            if(mSyncCommand != null)
            {
                return new clSyncCommand(mSyncCommand);
            }
            // Null means the facade reported no successful command for that server.
            return null;
        }

        public static int GetCount(ServerMetadata server)
        {
            // The count is passed through exactly as the facade returns it.
            return ProcessManager.GetSyncCommandFacade(server).GetCount();
        }
    }
    
}
