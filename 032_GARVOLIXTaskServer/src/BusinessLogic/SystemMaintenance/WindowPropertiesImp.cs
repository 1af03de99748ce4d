/*
 * Manages a user's stored window layout records at a registered workplace, each of which may point
 * to a surveillance grid. GetWindowProperties and SaveAll do nothing, or return an empty list,
 * unless the ip and workplace name are registered. Reading loads the user's records and then
 * attaches their user and grid objects through FetchEntities. SaveAll replaces the whole set: it
 * reads the old records, deletes all of the user's records, marks system grids that are no longer
 * referenced as deleted, then saves each new record, creating first any grid that has no Guid yet.
 * The create, update and remove hooks keep each record's grid in step with the record.
 */
namespace GARVOLIX.TaskServer.BusinessLogic.SystemMaintenance
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;
    using GARVOLIX.MarshalObjects.Marshal.SystemMaintenance;
    using GARVOLIX.MarshalObjects.Validator.SystemMaintenance;
    using GARVOLIX.Repository.Interfaces.SystemMaintenance;
    using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;
    using GARVOLIX.TaskServer.BusinessLogic.SystemMaintenance.Interfaces;
    using GARVOLIX.TaskServer.BusinessLogic.Surveillance.Interfaces;
    using GARVOLIX.TaskServer.Core;
    using GARVOLIX.TaskServer.Interface.Interfaces;

    /// <summary>
    /// The window properties imp.
    /// </summary>
    internal class WindowPropertiesImp :
        BusinessLogicBaseImp<MarshalWindowProperties, IWindowPropertiesRepository, WindowPropertiesValidator>,
        IWindowPropertiesImp,
        IWindowPropertiesFacade
    {
        #region Fields

        /// <summary>
        /// The _surv grid imp.
        /// </summary>
        private readonly ISurvGridImp _survGridImp = IoCServiceServer.Instance.Get<ISurvGridImp>();

        /// <summary>
        /// The window properties repository.
        /// </summary>
        private readonly IWindowPropertiesRepository _windowPropertiesRepository =
            IoCServiceServer.Instance.Get<IWindowPropertiesRepository>();

        /// <summary>
        /// The m config client imp.
        /// </summary>
        private readonly IConfigClientImp _configClientImp = IoCServiceServer.Instance.Get<IConfigClientImp>();

        /// <summary>
        /// The _user repository.
        /// </summary>
        private readonly GARVOLIX.Repository.Interfaces.Security.IUserRepository _userRepository =
            IoCServiceServer.Instance.Get<GARVOLIX.Repository.Interfaces.Security.IUserRepository>();

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The delete all.
        /// </summary>
        public void DeleteAll(Guid user)
        {
            // Goes straight to the repository with no registration check and without passing
            // through RemoveEntityInternal, so grid cleanup for these records is left to the
            // caller, as SaveAll does with RemoveUnusuedSurveillances.
            this._windowPropertiesRepository.DeleteAll(user);
        }

        /// <summary>
        /// The delete if exist surveillance.
        /// </summary>
        /// <param name="survGuid">
        /// The surv guid.
        /// </param>
        public void DeleteIfExistSurveillance(Guid survGuid)
        {
            // The existence check skips loading any records when no window references the grid.
            if (this._windowPropertiesRepository.ExistForSurv(survGuid))
            {
                var clients = this.GetAllBySurvGuid(survGuid);
                foreach (var client in clients)
                {
                    // Each record is marked deleted and then handed to Save, so the deletion runs
                    // through the same save path as other edits.
                    client.SetDeleted();
                    this.Save(client);
                }
            }
        }

        /// <summary>
        /// The save all.
        /// </summary>
        /// <param name="user">
        /// The user.
        /// </param>
        /// <param name="ip">
        /// The ip.
        /// </param>
        /// <param name="workplaceName">
        /// The workplace name.
        /// </param>
        /// <param name="mWindowsProperties">
        /// The m windows properties.
        /// </param>
        public void SaveAll(
            Guid user, string ip, string workplaceName, List<MarshalWindowProperties> mWindowsProperties)
        {
            // An unregistered workplace makes the whole call a silent no-op: nothing is deleted or
            // saved.
            if (!this._configClientImp.IsRegistered(ip, workplaceName))
            {
                return;
            }

            // The old records must be read before DeleteAll, because afterwards they are gone, and
            // they carry the loaded Surveillance objects that RemoveUnusuedSurveillances needs.
            // This read returns an empty list for a non-default window config, and in that case no
            // old grids are cleaned up.
            var previousProperties = this.GetWindowProperties(user, ip, workplaceName);

            // Every previous record of the user is dropped, so the incoming list becomes the
            // complete new set. An empty list leaves the user with no records.
            this.DeleteAll(user);

            this.RemoveUnusuedSurveillances(previousProperties, mWindowsProperties);

            foreach (var mProperties in mWindowsProperties)
            {
                // A grid attached with an empty Guid is new and is saved first, so the record can
                // store the Guid it receives. A grid that already has a Guid keeps whatever
                // SurveillanceGridGuid the caller sent.
                if (mProperties.Surveillance != null && mProperties.Surveillance.Guid == Guid.Empty)
                {
                    mProperties.SurveillanceGridGuid = this._survGridImp.Save(mProperties.Surveillance);
                }

                // Records are marked created because the old rows were deleted above. The Guid
                // returned by Save is written back into the caller's object.
                mProperties.SetCreated();
                mProperties.Guid = this.Save(mProperties);
            }
        }

        /// <summary>
        /// The get window properties.
        /// </summary>
        /// <param name="user">
        /// The user.
        /// </param>
        /// <param name="ip">
        /// The ip.
        /// </param>
        /// <param name="workplaceName">
        /// The workplace name.
        /// </param>
        /// <returns>
        /// The list of marshal window properties
        /// </returns>
        public List<MarshalWindowProperties> GetWindowProperties(Guid user, string ip, string workplaceName)
        {
            // An unregistered workplace gets an empty list, never null.
            if (!this._configClientImp.IsRegistered(ip, workplaceName))
            {
                return new List<MarshalWindowProperties>();
            }

            // Просмотрщик поддерживает только главное окно, поэтому проверяем только главное окно.
            var currentWindowConfig =
                IoCServiceServer
                    .Instance.Get<GARVOLIX.TaskServer.BusinessLogic.ConfigWindows.Interfaces.IConfigUserWindowImp>().GetByUserGuid(
                        user, ip, workplaceName);

            // When the user has no window config, the lookup goes ahead. Only a config whose
            // window differs from the default window yields an empty list.
            if (currentWindowConfig != null
                && currentWindowConfig.ConfigWindowGuid != ServerNodeParameters.Instance.CommonParameters.DefaultConfigLastWindow)
            {
                return new List<MarshalWindowProperties>();
            }

            // The repository lookup is by user alone; ip and workplace name only gate access
            // above.
            var windowProperties = this._windowPropertiesRepository.GetWindowProperties(user);
            this.FetchEntities(windowProperties);
            return windowProperties;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The add entity internal.
        /// </summary>
        /// <param name="mEntity">
        /// The m entity.
        /// </param>
        protected override void AddEntityInternal(MarshalWindowProperties mEntity)
        {
            // Saving the grid first and taking its returned Guid makes the created record point at
            // the saved grid.
            if (mEntity.Surveillance != null)
            {
                mEntity.SurveillanceGridGuid = this._survGridImp.Save(mEntity.Surveillance);
            }

            // When only UserGuid is set, the user object is loaded before the record is created.
            if (mEntity.User == null)
            {
                var userImp = IoCServiceServer.Instance.Get<GARVOLIX.TaskServer.BusinessLogic.Security.Interfaces.IUserImp>();
                mEntity.User = userImp.GetByGuid(mEntity.UserGuid);
            }

            this._windowPropertiesRepository.Create(mEntity);
        }

        /// <summary>
        /// The update entity internal.
        /// </summary>
        /// <param name="mEntity">
        /// The m entity.
        /// </param>
        protected override void UpdateEntityInternal(MarshalWindowProperties mEntity)
        {
            // The grid is saved together with every update of its record.
            this._survGridImp.Save(mEntity.Surveillance);
            this._windowPropertiesRepository.Update(mEntity);
        }

        /// <summary>
        /// The remove entity internal.
        /// </summary>
        /// <param name="mEntity">
        /// The m entity.
        /// </param>
        protected override void RemoveEntityInternal(MarshalWindowProperties mEntity)
        {
            // Only a grid that is already stored and flagged as a system grid is deleted along
            // with the record; any other grid is left as it is.
            if (mEntity.Surveillance != null && mEntity.Surveillance.Guid != Guid.Empty && mEntity.Surveillance.IsSystemGrid)
            {
                mEntity.Surveillance.SetDeleted();
                this._survGridImp.Save(mEntity.Surveillance);
            }

            this._windowPropertiesRepository.Delete(mEntity);
        }

        /// <summary>
        /// The fill data.
        /// </summary>
        /// <param name="mEntity">
        /// The m entity.
        /// </param>
        /// <param name="isLoadChild">
        /// The is load child.
        /// </param>
        protected override void FillData(MarshalWindowProperties mEntity, bool isLoadChild = true)
        {
        }

        /// <summary>
        /// The get all by surv guid.
        /// </summary>
        /// <param name="survId">
        /// The surv id.
        /// </param>
        /// <returns>System.Collections.Generic.IEnumerable`1[T -&gt; MarshalObjects.Marshal.SystemMaintenance.MarshalWindowProperties]</returns>
        private IEnumerable<MarshalWindowProperties> GetAllBySurvGuid(Guid survId)
        {
            return this._windowPropertiesRepository.GetAllBySurvGuid(survId);
        }

        /// <summary>
        /// The remove unuseds surveillances.
        /// </summary>
        /// <param name="previousProperties">
        /// The previous properties.
        /// </param>
        /// <param name="newProperties">
        /// The new properties.
        /// </param>
        private void RemoveUnusuedSurveillances(
            List<MarshalWindowProperties> previousProperties, List<MarshalWindowProperties> newProperties)
        {
            // A null new list means no grid is checked for removal.
            if (newProperties == null)
            {
                return;
            }

            // These are the grid Guids still referenced by the new list, with empty Guids skipped.
            // New grids only get their Guid later in SaveAll, so they are not in this set. The
            // query is lazy and is re-run on each Contains call.
            var survIds = newProperties.Select(s => s.SurveillanceGridGuid).Where(id => id != Guid.Empty);

            // Old records that Except, using the record type's own equality, finds absent from the
            // new list, and whose system grid is no longer referenced. Example: old records point
            // to system grids A and B and the new list references only B, so A is marked deleted
            // and saved; a non-system grid C would be left alone.
            var unsuedSurveillances =
                previousProperties.Except(newProperties)
                    .Where(p => p.Surveillance != null && p.Surveillance.IsSystemGrid && !survIds.Contains(p.Surveillance.Guid))
                    .Select(p => p.Surveillance);

            foreach (var surveillance in unsuedSurveillances)
            {
                surveillance.SetDeleted();
                this._survGridImp.Save(surveillance);
            }
        }

        /// <summary>
        /// The fetch entities.
        /// </summary>
        /// <param name="mWindowsProperties">
        /// The m windows properties.
        /// </param>
        private void FetchEntities(IEnumerable<MarshalWindowProperties> mWindowsProperties)
        {
            foreach (var mWindowProperty in mWindowsProperties)
            {
                // Each record costs one user lookup and at most one grid lookup, so the cost grows
                // with the number of records.
                mWindowProperty.User = this._userRepository.GetByGuid(mWindowProperty.UserGuid);
                // An empty SurveillanceGridGuid means the record has no grid, and Surveillance is
                // left unchanged.
                if (mWindowProperty.SurveillanceGridGuid != Guid.Empty)
                {
                    mWindowProperty.Surveillance = this._survGridImp.GetByGuid(mWindowProperty.SurveillanceGridGuid);
                }
            }
        }

        #endregion
    }
}
