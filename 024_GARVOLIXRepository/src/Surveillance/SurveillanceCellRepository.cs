/*
 * Maps GRID_CHANNEL_LINK rows, each placing a channel in a surveillance grid cell, to and from
 * MarshalSurvCell objects on top of RepositoryBase. GetBySurveillanceGuid caches the list of cells
 * for one grid under a key built from the grid GUID. Delete removes that same key after the base
 * delete, so the next read reloads the grid. AddOrUpdateCell checks in a short-lived context
 * whether a row with the cell's GUID exists, then hands the object to the base Update or Create.
 * The two Update overrides translate fields in each direction and resolve the related channel and
 * grid rows by GUID.
 */
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;
using GARVOLIX.Repository.DataCaching;
using GARVOLIX.Repository.Interfaces.Surveillance;
using GARVOLIX.Repository.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GARVOLIX.Repository.Surveillance
{
    public class SurveillanceCellRepository : RepositoryBase<GRID_CHANNEL_LINK, MarshalSurvCell>, ISurveillanceCellRepository
    {
        #region Public methods

        public IEnumerable<MarshalSurvCell> GetBySurveillanceGuid(Guid gridId)
        {
            string key = "SurveillanceCellRepository_GetBySurveillanceGuid_" + gridId;

            List<MarshalSurvCell> result;

            if (_repositoryCache.GetList(key, out result))
            {
                return result;
            }

            result = new List<MarshalSurvCell>();

            using (GarvolixVmsManager context = GarvolixVmsManager.Get)
            {
                string sGridId = gridId.ToString();
                // The null check on SURV_GRID drops links with no grid; the GUID is matched as the
                // exact string produced by Guid.ToString().
                IQueryable<GRID_CHANNEL_LINK> bdCells = context.GRID_CHANNEL_LINK.Where(c => c.SURV_GRID != null && 
                    c.SURV_GRID.GUID == sGridId);

                foreach (GRID_CHANNEL_LINK databaseEntity in bdCells)
                {
                    MarshalSurvCell marshalEntity = CreateMarshalEntity();
                    Update(marshalEntity, databaseEntity, context);
                    result.Add(marshalEntity);
                }
            }

            _repositoryCache.Put(key, result);
            return result;
        }

        public override void Delete(MarshalSurvCell mEntity)
        {
            base.Delete(mEntity);
            // This key must match the one built in GetBySurveillanceGuid, so it uses the grid GUID
            // carried by the deleted cell.
            string key = "SurveillanceCellRepository_GetBySurveillanceGuid_" + mEntity.GridGuid;
            _repositoryCache.Remove(key);

        }

        public void AddOrUpdateCell(MarshalSurvCell mSurvCell)
        {
            bool isCellExist;
            using (GarvolixVmsManager context = GarvolixVmsManager.Get)
            {
                string sGuid = mSurvCell.Guid.ToString();
                // This context is disposed before Update or Create runs, so the existence test
                // does not share a context with the write that follows.
                isCellExist = context.GRID_CHANNEL_LINK.Any(c => c.GUID == sGuid);
            }

            if (isCellExist)
            {
                Update(mSurvCell);
            }
            else
            {
                Create(mSurvCell);
            }
        }
        #endregion

        #region RepositoryBase
        protected override MarshalSurvCell CreateMarshalEntity()
        {
            return new MarshalSurvCell();
        }

        protected override int GetId(GRID_CHANNEL_LINK dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(GRID_CHANNEL_LINK dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void BeforeRemove(GRID_CHANNEL_LINK dbEntity)
        {
        }

        protected override void Update(MarshalSurvCell mEntity, GRID_CHANNEL_LINK dbEntity, GarvolixVmsManager context)
        {
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.ChannelGuid = Guid.Parse(dbEntity.CHANNEL.GUID);
            mEntity.SelectedStreamTypeId = dbEntity.STREAM_TYPE_ID;
            // Flags are stored as shorts and only the value 1 reads as true, so a stored 2 becomes
            // false.
            mEntity.IsSoundSwitchOn = dbEntity.IS_PLAY_SOUND == 1;
            mEntity.KeepAspectRatio = dbEntity.IS_KEEP_ASPECT_RATIO == 1;
            mEntity.GridGuid = Guid.Parse(dbEntity.SURV_GRID.GUID);
            mEntity.GridPosition = dbEntity.GRID_POSITION;
        }

        protected override void Update(GRID_CHANNEL_LINK dbEntity, MarshalSurvCell mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            // The channel and grid foreign keys are found through LinqHelper by matching the GUID
            // column to the marshal object's GUID, then taking that row's ID.
            dbEntity.CHANNEL_ID = LinqHelper.FirstOrDefault(context.CHANNEL, channel => channel, mEntity.ChannelGuid, "GUID").ID;
            // A cell with no stream type selected (0) is saved with stream type ID 1.
            dbEntity.STREAM_TYPE_ID = mEntity.SelectedStreamTypeId != 0 ? mEntity.SelectedStreamTypeId : 1;
            dbEntity.IS_PLAY_SOUND = (short)(mEntity.IsSoundSwitchOn ? 1 : 0);
            dbEntity.IS_KEEP_ASPECT_RATIO = (short)(mEntity.KeepAspectRatio ? 1 : 0);
            dbEntity.GRID_ID = LinqHelper.FirstOrDefault(context.SURV_GRID, gcl => gcl, mEntity.GridGuid, "GUID").ID;
            dbEntity.GRID_POSITION = mEntity.GridPosition;
        }
        #endregion
    }
}
