using System;
using GARVOLIX.Repository.Interfaces.Surveillance;
using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;
using GARVOLIX.Data;

namespace GARVOLIX.Repository.Surveillance
{
    public class GridSchemeRepository : RepositoryBase<GRID_SCHEME, MarshalGridScheme>, IGridSchemeRepository
    {
        /// <summary>
        /// Создание mashal объекта
        /// </summary>
        protected override MarshalGridScheme CreateMarshalEntity()
        {
            return new MarshalGridScheme();
        }

        /// <summary>
        /// Получение Id о БД сущности
        /// </summary>
        protected override int GetId(GRID_SCHEME dbEntity)
        {
            return dbEntity.ID;
        }

        /// <summary>
        /// Получение Guid у БД сущности
        /// </summary>
        protected override string GetGuid(GRID_SCHEME dbEntity)
        {
            return dbEntity.GUID;
        }

        /// <summary>
        /// Действия перед удалением
        /// </summary>
        protected override void BeforeRemove(GRID_SCHEME dbEntity)
        {
            // Clearing the grid list unlinks the grids that use this scheme before the scheme is
            // removed.
            dbEntity.SURV_GRID.Clear();
        }

        /// <summary>
        /// Маппинг на Marshal сущность
        /// </summary>
        protected override void Update(MarshalGridScheme mEntity, GRID_SCHEME dbEntity, GarvolixVmsManager context)
        {
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.SchemeName = dbEntity.NAME;
            // The scheme layout is kept as the serialized string and is not parsed here.
            mEntity.SerializedScheme = dbEntity.SCHEME;
        }

        /// <summary>
        /// Маппинг на БД сущность
        /// </summary>
        protected override void Update(GRID_SCHEME dbEntity, MarshalGridScheme mEntity, GarvolixVmsManager context, 
            bool isCreating = false)
        {
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.NAME = mEntity.SchemeName;
            dbEntity.SCHEME = mEntity.SerializedScheme;
        }
    }
}
