/*
 * Reads and re-points the monitor entries of a config window, attaching a surveillance grid to
 * each one. GetByConfigWindow loads the rows from the repository and runs FillData on each.
 * FillData resolves the grid by its Guid, or falls back to the default monitor grid, then copies
 * that grid's Guid back onto the entity. SetSurvGrid moves every monitor from one grid Guid to
 * another.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.ConfigWindows;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.ConfigWindows;
using GARVOLIX.TaskServer.BusinessLogic.ConfigWindows.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Surveillance.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.ConfigWindows
{
    internal class ConfigWindowMonitorImp : BusinessLogicBaseImp<MarshalConfigWindowMonitor, IConfigWindowMonitorRepository, IValidator<MarshalConfigWindowMonitor>>, IConfigWindowMonitorImp
    {
        #region const
        
        /// <summary>
        /// Resolved from the IoC container once per instance when it is constructed, and shared by
        /// FillData for every lookup.
        /// </summary>
        private readonly ISurvGridImp _survGridImp = IoCServiceServer.Instance.Get<ISurvGridImp>();

        #endregion


        #region public methods

        public List<MarshalConfigWindowMonitor> GetByConfigWindow(Guid guid)
        {
            var ret = _repository.GetByConfigWindow(guid);
            foreach (var mEntity in ret)
            {
                FillData(mEntity);
            }
            return ret;
        }

        /// <summary>
        /// Each matching monitor gets its own Update call; if no monitor references the old grid,
        /// nothing is written.
        /// </summary>
        public void SetSurvGrid(Guid oldSurvGridGuid, Guid newSurvGridGuid)
        {
            var list = _repository.GetBySurvGrid(oldSurvGridGuid);
            foreach (var monitor in list)
            {
                monitor.SurvGridGuid = newSurvGridGuid;
                _repository.Update(monitor);
            }
        }
        #endregion


        #region private methods

        protected override void FillData(MarshalConfigWindowMonitor mEntity, bool isLoadChild = true)
        {
            if (mEntity == null) return;
            if (isLoadChild)
            {
                // An unknown or missing grid Guid falls back to the default monitor grid. The next
                // line then replaces the stale Guid on the object only, since nothing here saves
                // it to the repository.
                mEntity.SurvGrid = _survGridImp.GetByGuid(mEntity.SurvGridGuid) ?? _survGridImp.GetDefaultForMonitor();
                mEntity.SurvGridGuid = mEntity.SurvGrid.Guid;
            }
        }


        #endregion
    }
}
