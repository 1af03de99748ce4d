/*
 * Maps surveillance grid rows to and from MarshalSurvGrid. It translates the scheme reference
 * between the numeric SCHEME_ID and the scheme's GUID, and stores the system-grid flag as a short
 * 0 or 1.
 */
using System;
using GARVOLIX.Repository.Interfaces.Surveillance;
using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;
using GARVOLIX.Data;
using System.Collections.ObjectModel;

namespace GARVOLIX.Repository.Surveillance
{
    public class SurvGridRepository : RepositoryBase<SURV_GRID, MarshalSurvGrid>, ISurvGridRepository
    {
        /// <summary>
        /// Создание mashal объекта
        /// </summary>
        protected override MarshalSurvGrid CreateMarshalEntity()
        {
            return new MarshalSurvGrid();
        }

        /// <summary>
        /// Получение Id о БД сущности
        /// </summary>
        protected override int GetId(SURV_GRID dbEntity)
        {
            return dbEntity.ID;
        }

        /// <summary>
        /// Получение Guid у БД сущности
        /// </summary>
        protected override string GetGuid(SURV_GRID dbEntity)
        {
            return dbEntity.GUID;
        }

        /// <summary>
        /// Действия перед удалением
        /// </summary>
        protected override void BeforeRemove(SURV_GRID dbEntity)
        {
            // The three dependent collections are replaced with new empty ones instead of being
            // cleared. This method does not modify the previously loaded child objects.
            dbEntity.ALARM_TRIGGER_OPEN_WINDOW = new Collection<ALARM_TRIGGER_OPEN_WINDOW>();
            dbEntity.GRID_CHANNEL_LINK = new Collection<GRID_CHANNEL_LINK>();
            dbEntity.WINDOW_PROPERTIES = new Collection<WINDOW_PROPERTIES>();
        }

        /// <summary>
        /// Маппинг на Marshal сущность
        /// </summary>
        protected override void Update(MarshalSurvGrid mEntity, SURV_GRID dbEntity, GarvolixVmsManager context)
        {
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.Name = dbEntity.NAME;
            // Looks up the GRID_SCHEME row whose id is SCHEME_ID and returns its GUID.
            mEntity.SchemeGuid = GetDbGuid<GRID_SCHEME>(dbEntity.SCHEME_ID, (s) => s.GUID);
            // Only 1 maps to true; 0, 2 or any other value maps to false.
            mEntity.IsSystemGrid = dbEntity.IS_SYSTEM_GRID == 1;
        }

        /// <summary>
        /// Маппинг на БД сущность
        /// </summary>
        protected override void Update(SURV_GRID dbEntity, MarshalSurvGrid mEntity, GarvolixVmsManager context,  bool isCreating = false)
        {
            // ID is always looked up by Guid here, and isCreating is not consulted.
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.NAME = mEntity.Name;
            // The scheme id is found by matching the GRID_SCHEME GUID column against SchemeGuid.
            dbEntity.SCHEME_ID = this.GetDbId<GRID_SCHEME>(mEntity.SchemeGuid, (s) => s.ID, "GUID");
            // true is stored as 1 and false as 0, matching the read rule above.
            dbEntity.IS_SYSTEM_GRID = (short)(mEntity.IsSystemGrid ? 1 : 0);            
        }
    }
}
