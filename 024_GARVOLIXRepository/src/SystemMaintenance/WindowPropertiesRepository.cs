/*
 * Maps WINDOW_PROPERTIES rows (a user's window position, size, type, state, monitor and optional
 * SURV_GRID link) to MarshalWindowProperties objects and back, on top of RepositoryBase. Each read
 * method builds a string cache key from a fixed prefix plus a GUID, returns the cached value on a
 * hit, and otherwise queries a fresh GarvolixVmsManager context, maps rows through the
 * row-to-marshal Update and stores the result. DeleteAll removes a user's rows and then evicts the
 * GetWindowProperties and GetAllBySurvGuid keys, so those key formats must stay in step with the
 * read methods.
 */
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.SystemMaintenance;
using GARVOLIX.Repository.Interfaces.SystemMaintenance;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace GARVOLIX.Repository.SystemMaintenance
{
    public class WindowPropertiesRepository : RepositoryBase<WINDOW_PROPERTIES, MarshalWindowProperties>, IWindowPropertiesRepository
    {
        public List<MarshalWindowProperties> GetAllBySurvGuid(Guid survId)
        {
            // Example: survId 11111111-2222-3333-4444-555555555555 gives the key
            // WindowPropertiesRepository_GetAllBySurvGuid_11111111-2222-3333-4444-555555555555,
            // the same form DeleteAll rebuilds.
            string cacheKey = "WindowPropertiesRepository_GetAllBySurvGuid_" + survId;
            List<MarshalWindowProperties> ret;
            // On a hit no database context is opened.
            if (_repositoryCache.GetList(cacheKey, out ret))
                return ret;

            using (var ctx = GarvolixVmsManager.Get)
            {
                // The GUID column holds text, so the Guid is turned into a string before it is
                // used in the query.
                string sSurvGuid = survId.ToString();
                // Rows with no SURV_GRID are excluded; the query runs when the loop below
                // enumerates it, while ctx is still open.
                var windowsPropertiesDb = ctx.WINDOW_PROPERTIES.Where(wp => wp.SURV_GRID != null && wp.SURV_GRID.GUID == sSurvGuid);

                ret = new List<MarshalWindowProperties>();

                foreach (var wpProperties in windowsPropertiesDb)
                {
                    var mWindow = CreateMarshalEntity();
                    // Mapping stays inside the using block, where the rows are still attached to
                    // ctx.
                    Update(mWindow, wpProperties, ctx);
                    ret.Add(mWindow);
                }
            }
            // Put is called even when the list is empty, so a grid with no windows is stored under
            // its key as well.
            _repositoryCache.Put(cacheKey, ret);
            return ret;
        }
        
        /// <summary>
        /// Deletes all window rows of one user, then evicts the cache entries built from them.
        /// </summary>
        public void DeleteAll(Guid user)
        {
            using (var ctx = GarvolixVmsManager.Get)
            {
                var userGuid = user.ToString();
                // This is a query, not a list: the loop, the grid projection and RemoveRange each
                // enumerate it again.
                var windowsPropertiesDb = ctx.WINDOW_PROPERTIES.Where(wp => wp.USERS.GUID == userGuid);
                foreach (var wpProperties in windowsPropertiesDb)
                {
                    // The per-row GUID entries are evicted here; the list keys built by
                    // GetWindowProperties and GetAllBySurvGuid are cleared after the delete.
                    _repositoryCache.Remove(wpProperties.GUID);
                }
                // The affected grid GUIDs are collected before RemoveRange and SaveChanges; after
                // the delete the query would find no rows to name them.
                var gridGuids = windowsPropertiesDb.Where(wp => wp.SURV_GRID != null).Select(wp => wp.SURV_GRID.GUID).Distinct().ToList();
                
                ctx.WINDOW_PROPERTIES.RemoveRange(windowsPropertiesDb);
                ctx.SaveChanges();
                // Built from the Guid parameter itself, so it matches the key GetWindowProperties
                // creates for the same user.
                _repositoryCache.Remove("WindowPropertiesRepository_GetWindowProperties_" + user);
                // Parsing and re-concatenating puts each stored grid GUID into Guid.ToString()
                // form, so an upper-case value in the column still yields the lower-case key
                // GetAllBySurvGuid built.
                foreach (var gridGuid in gridGuids)
                    _repositoryCache.Remove("WindowPropertiesRepository_GetAllBySurvGuid_" + Guid.Parse(gridGuid));
            }
        }

        /// <summary>
        /// Same cache-then-query pattern as GetAllBySurvGuid, but filtered by owning user.
        /// </summary>
        public List<MarshalWindowProperties> GetWindowProperties(Guid user)
        {
            string cacheKey = "WindowPropertiesRepository_GetWindowProperties_" + user;
            List<MarshalWindowProperties> ret;

            if (_repositoryCache.GetList(cacheKey, out ret))
                return ret;

            using (var ctx = GarvolixVmsManager.Get)
            {
                string userGuid = user.ToString();
                // A user's rows are included whether or not they have a SURV_GRID.
                var windowsPropertiesDb = ctx.WINDOW_PROPERTIES.Where(wp => wp.USERS.GUID == userGuid);

                ret = new List<MarshalWindowProperties>();

                foreach (var wpProperties in windowsPropertiesDb)
                {
                    var mWindow = CreateMarshalEntity();
                    Update(mWindow, wpProperties, ctx);
                    ret.Add(mWindow);
                }
            }

            _repositoryCache.Put(cacheKey, ret);
            return ret;
        }

        public bool ExistForSurv(Guid survId)
        {
            string cacheKey = "WindowPropertiesRepository_ExistForSurv_" + survId;
            bool ret;
            if (_repositoryCache.Get(cacheKey, out ret))
                return ret;

            using (var ctx = GarvolixVmsManager.Get)
            {
                string sSurvGuid = survId.ToString();
                // Any stops at the first match; rows without a SURV_GRID never count.
                ret = ctx.WINDOW_PROPERTIES.Any(wp => wp.SURV_GRID != null && wp.SURV_GRID.GUID == sSurvGuid);
            }

            // A false result is stored too, so a later miss for that grid is served from the
            // cache.
            _repositoryCache.Put(cacheKey, ret);
            return ret;
        }

        #region RepositoryBase methods

        protected override MarshalWindowProperties CreateMarshalEntity()
        {
            return new MarshalWindowProperties();
        }

        /// <summary>
        /// Together with GetGuid, supplies RepositoryBase with the row's integer key and its GUID
        /// text.
        /// </summary>
        protected override int GetId(WINDOW_PROPERTIES dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(WINDOW_PROPERTIES dbEntity)
        {
            return dbEntity.GUID;
        }

        /// <summary>
        /// Nothing extra runs before a window row is removed.
        /// </summary>
        protected override void BeforeRemove(WINDOW_PROPERTIES dbEntity) { }

        /// <summary>
        /// Guid.Parse throws if GUID or the user's GUID is not valid GUID text, and USERS must be
        /// set on the row.
        /// </summary>
        protected override void Update(MarshalWindowProperties mEntity, WINDOW_PROPERTIES dbEntity, GarvolixVmsManager context)
        {
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.UserGuid = Guid.Parse(dbEntity.USERS.GUID);
            mEntity.Left = dbEntity.LEFT_POSITION;
            mEntity.Top = dbEntity.TOP_POSITION;
            mEntity.Height = dbEntity.HEIGHT_POSITION;
            mEntity.Width = dbEntity.WIDTH_POSITION;
            // A plain enum cast: an id with no matching WindowType member still yields that
            // numeric value rather than failing.
            mEntity.WindowType = (MarshalObjects.Marshal.SystemMaintenance.Enums.WindowType)dbEntity.WINDOW_TYPE_ID;
            // The grid GUID is resolved from SURV_GRID_ID through GetDbGuid, not through the
            // SURV_GRID navigation.
            mEntity.SurveillanceGridGuid = GetDbGuid<SURV_GRID>(dbEntity.SURV_GRID_ID, grid => grid.GUID);
            mEntity.WindowState = dbEntity.WINDOW_STATE;
            mEntity.MonitorNumber = dbEntity.MONITOR_NUMBER;
        }

        /// <summary>
        /// Writes a marshal object into a row; the user link is resolved by GUID through
        /// context.USERS.
        /// </summary>
        protected override void Update(WINDOW_PROPERTIES dbEntity, MarshalWindowProperties mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            // A new row has no user yet, so it is looked up first; this keeps the comparison below
            // from dereferencing null. First throws InvalidOperationException when no user has
            // that GUID.
            if (dbEntity.USERS == null)
            {
                var userGuid = mEntity.UserGuid.ToString();
                dbEntity.USERS = context.USERS.First(u => u.GUID == userGuid);
            }
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            // A different marshal user GUID relinks the window row to that user.
            var mUserGuid = mEntity.UserGuid.ToString();
            // Example: for a new row with UserGuid U, U is loaded above, this check finds it equal
            // and no second lookup runs.
            if (dbEntity.USERS.GUID != mUserGuid)
                dbEntity.USERS = context.USERS.First(u => u.GUID == mUserGuid);
            dbEntity.LEFT_POSITION = mEntity.Left;
            dbEntity.TOP_POSITION = mEntity.Top;
            dbEntity.HEIGHT_POSITION = mEntity.Height;
            dbEntity.WIDTH_POSITION = mEntity.Width;
            // Stored as the enum's integer value, the reverse of the cast in the row-to-marshal
            // Update.
            dbEntity.WINDOW_TYPE_ID = (int)mEntity.WindowType;
            dbEntity.SURV_GRID_ID = GetDbIdNull<SURV_GRID>(mEntity.SurveillanceGridGuid, grid => grid.ID, "GUID");
            dbEntity.WINDOW_STATE = mEntity.WindowState;
            dbEntity.MONITOR_NUMBER = mEntity.MonitorNumber;
        }

        #endregion
    }
}
