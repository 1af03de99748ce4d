/*
 * Reads CONFIG_WINDOW_MONITOR rows as MarshalConfigWindowMonitor objects and writes them back, on
 * top of RepositoryBase. Both lookups first try the repository cache under a key built from the
 * method name and Guid. On a miss they open a GarvolixVmsManager context, query the rows, convert
 * each one with the row-to-object Update and put the whole list in the cache. The two Update
 * overloads map in opposite directions: an object holds one window Guid and one SURV_GRID Guid,
 * while a row holds a CONFIG_WINDOW reference and a SURV_GRID collection.
 */
#region using directives
using System;
using System.Linq;
using System.Collections.Generic;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.ConfigWindows;
using GARVOLIX.Repository.Interfaces.ConfigWindows;
using System.Linq.Expressions;
#endregion using directives


namespace GARVOLIX.Repository.ConfigWindows
{
    public class ConfigWindowMonitorRepository
        : RepositoryBase<CONFIG_WINDOW_MONITOR, MarshalConfigWindowMonitor>
        , IConfigWindowMonitorRepository
    {
        #region IConfigWindowMonitorRepository Members

        public List<MarshalConfigWindowMonitor> GetByConfigWindow(Guid guid)
        {
            // Each method uses its own key text, so the two lookups never share an entry for the
            // same Guid.
            var cacheKey = String.Format("{0}GetByConfigWindow_{1}", "ConfigWindowMonitorRepository_", guid);
            List<MarshalConfigWindowMonitor> result;

            if (_repositoryCache.GetList(cacheKey, out result))
            {
                return result;
            }

            var res = new List<MarshalConfigWindowMonitor>();
            using (var context = GarvolixVmsManager.Get)
            {
                // Guid.ToString gives the lowercase hyphenated form, and both sides are
                // uppercased, so the stored GUID text matches whatever its case.
                var sGuid = guid.ToString().ToUpper();
                // Rows with no CONFIG_WINDOW are filtered out before its GUID is read.
                var dbEnty = context.CONFIG_WINDOW_MONITOR.Where(dbEnt => dbEnt.CONFIG_WINDOW != null
                                                                        &&
                                                                        (dbEnt.CONFIG_WINDOW.GUID).ToUpper() == sGuid);
                foreach (var cfgItem in dbEnty)
                {
                    var entity = CreateMarshalEntity();
                    // Conversion stays inside the using block because enumerating dbEnty runs the
                    // query against this context.
                    Update(entity, cfgItem, context);
                    res.Add(entity);
                }

                // An empty list is put as well when no rows match.
                _repositoryCache.Put(cacheKey, res);

                return res;
            }
        }

        public List<MarshalConfigWindowMonitor> GetBySurvGrid(Guid survGridGuid)
        {
            var cacheKey = String.Format("{0}GetBySurvGrid_{1}", "ConfigWindowMonitorRepository_", survGridGuid);
            List<MarshalConfigWindowMonitor> result;

            if (_repositoryCache.GetList(cacheKey, out result))
            {
                return result;
            }

            var res = new List<MarshalConfigWindowMonitor>();
            using (var context = GarvolixVmsManager.Get)
            {
                var sGuid = survGridGuid.ToString().ToUpper();
                // A monitor matches when any of its SURV_GRID entries has the GUID, so a monitor
                // linked to several grids appears under each of them.
                var dbEnty = context.CONFIG_WINDOW_MONITOR.Where(dbEnt => dbEnt.SURV_GRID.Any(sg => sg.GUID.ToUpper() == sGuid));
                foreach (var cfgItem in dbEnty)
                {
                    var entity = CreateMarshalEntity();
                    Update(entity, cfgItem, context);
                    res.Add(entity);
                }

                _repositoryCache.Put(cacheKey, res);

                return res;
            }
        }

        #endregion

        #region Overrides of RepositoryBase<CONFIG_WINDOW_MONITOR,MarshalConfigWindowMonitor>

        protected override MarshalConfigWindowMonitor CreateMarshalEntity()
        {
            return new MarshalConfigWindowMonitor();
        }

        protected override int GetId(CONFIG_WINDOW_MONITOR dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(CONFIG_WINDOW_MONITOR dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void BeforeRemove(CONFIG_WINDOW_MONITOR dbEntity)
        {
            dbEntity.SURV_GRID.Clear();
        }

        protected override void Update(MarshalConfigWindowMonitor mEntity, CONFIG_WINDOW_MONITOR dbEntity,
                                       GarvolixVmsManager context)
        {
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.Number = dbEntity.NUMBER;

            if (dbEntity.CONFIG_WINDOW != null)
            {
                mEntity.ConfigWindowGuid = Guid.Parse(dbEntity.CONFIG_WINDOW.GUID);
            }

            // Only the first linked SURV_GRID is copied. With none linked, SurvGridGuid keeps the
            // value the new object started with.
            SURV_GRID survGrid = dbEntity.SURV_GRID.FirstOrDefault();

            if (survGrid != null)
            {
                mEntity.SurvGridGuid = Guid.Parse(survGrid.GUID);
            }
        }

        protected override void Update(CONFIG_WINDOW_MONITOR dbEntity, MarshalConfigWindowMonitor mEntity,
                                       GarvolixVmsManager context, bool isCreating = false)
        {
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.NUMBER = mEntity.Number;
            dbEntity.CONFIG_WINDOW_ID = GetDbId<CONFIG_WINDOW>(mEntity.ConfigWindowGuid, window => window.ID);

            string guidSurvGrid = mEntity.SurvGridGuid.ToString().ToUpper();
            // The old links are replaced by every SURV_GRID whose GUID matches, ignoring case.
            // After saving, the monitor points only at that grid, or at none if nothing matches.
            dbEntity.SURV_GRID.Clear();
            dbEntity.SURV_GRID = context.SURV_GRID.Where(survGrid => survGrid.GUID.ToUpper() == guidSurvGrid).ToList();
        }

        #endregion
    }
}
