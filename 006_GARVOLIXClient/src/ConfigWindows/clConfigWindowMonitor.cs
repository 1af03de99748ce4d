/*
 * Client-side model of one numbered monitor in a configuration window, naming its parent by
 * ConfigWindowGuid and a SurvGrid by SurvGridGuid, with the grid object itself optional.
 * clConfigWindow builds it from a MarshalConfigWindowMonitor and turns it back through
 * CreateMarshal.
 */
using System;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.ConfigWindows;

namespace GARVOLIX.Client.ConfigWindows
{
    public class clConfigWindowMonitor : clObject
    {
        #region Public Properties

        public Guid ConfigWindowGuid { get; set; }
        public Guid SurvGridGuid { get; set; }
        public int Number { get; set; }
        /// <summary>
        /// Can be null while SurvGridGuid is set, because a marshal may carry only the Guid.
        /// </summary>
        public clSurvGrid SurvGrid { get; set; }

        #endregion

        #region Constructors

        public clConfigWindowMonitor(MarshalConfigWindowMonitor mConfigWindowMonitor)
            : base()
        {
            Guid = mConfigWindowMonitor.Guid;
            IsCreated = mConfigWindowMonitor.IsCreated;
            IsEdited = mConfigWindowMonitor.IsEdited;
            IsDeleted = mConfigWindowMonitor.IsDeleted;
            Number = mConfigWindowMonitor.Number;
            SurvGridGuid = mConfigWindowMonitor.SurvGridGuid;
            ConfigWindowGuid = mConfigWindowMonitor.ConfigWindowGuid;
            
            // The nested grid is converted only when the marshal carries one; otherwise SurvGrid
            // stays null.
            if (mConfigWindowMonitor.SurvGrid != null)
            {
                SurvGrid = new clSurvGrid((mConfigWindowMonitor.SurvGrid));
            }
        }

        public clConfigWindowMonitor()
        {
        }

        #endregion

        #region IDatabaseConvert Members

        public MarshalConfigWindowMonitor CreateMarshal()
        {
            MarshalConfigWindowMonitor mConfigWindowMonitor;
            mConfigWindowMonitor = new MarshalConfigWindowMonitor{IsCreated = IsCreated,IsEdited = IsEdited,IsDeleted = IsDeleted,Guid = Guid,Number = Number,ConfigWindowGuid = ConfigWindowGuid,SurvGridGuid = SurvGridGuid};

            // With no grid loaded the marshal's SurvGrid is left unset, and the grid is still
            // named through SurvGridGuid.
            if (this.SurvGrid != null)
            {
                mConfigWindowMonitor.SurvGrid = this.SurvGrid.CreateMarshal();
            }

            return mConfigWindowMonitor;
        }

        #endregion
    }
}
