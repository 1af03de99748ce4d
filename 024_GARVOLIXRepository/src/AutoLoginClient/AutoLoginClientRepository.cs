/*
 * Maps AUTOLOGIN_CLIENT rows, each linking a server config, a client config and a user, to
 * MarshalAutoLoginClient objects and back, on top of RepositoryBase. Lookups compare GUID text
 * upper-cased on both sides and fill a new marshal object through Update. The single-client lookup
 * and the three-way lookup also keep their results in _repositoryCache under string keys. Removals
 * delete rows, save, then evict cache entries, so any key built for a lookup has to be rebuilt
 * character for character to be cleared.
 */
using GARVOLIX.MarshalObjects.Marshal.ConfigClient;
using GARVOLIX.Repository.Interfaces.AutoLoginClient;

using System;
using System.Linq;

namespace GARVOLIX.Repository.AutoLoginClient
{
  public class AutoLoginClientRepository : RepositoryBase<Data.AUTOLOGIN_CLIENT, MarshalAutoLoginClient>, IAutoLoginClientRepository
  {
    #region IAutoLoginClientRepository

    /// <summary>
    /// Unlike the single-GUID overload, this result is never put in the cache, so every call
    /// queries the database.
    /// </summary>
    public MarshalAutoLoginClient GetByConfig(Guid configServerGuid, Guid configClientGuid)
    {
      // Looks up the row matching both the server and the client, giving null when none exists.
      var sConfigServerGuid = configServerGuid.ToString().ToUpper();
      var sConfigClientGuid = configClientGuid.ToString().ToUpper();

      using (var context = GarvolixVmsManager.Get)
      {
        // Both sides are upper-cased so stored GUID text matches whatever its case, and the null
        // checks skip rows missing either link.
        var dbAlc = context.AUTOLOGIN_CLIENT.FirstOrDefault(alc => alc.CONFIG_SERVER != null && alc.CONFIG_SERVER.GUID.ToUpper() == sConfigServerGuid &&
          alc.CONFIG_CLIENT != null && alc.CONFIG_CLIENT.GUID.ToUpper() == sConfigClientGuid);

        if (dbAlc == null)
        {
          return null;
        }

        var result = new MarshalAutoLoginClient();

        Update(result, dbAlc, context);

        return result;
      }
    }

    public MarshalAutoLoginClient GetByConfig(Guid configClientGuid)
    {
      // The key embeds the GUID's default hyphenated text; RemoveForClient formats the same string
      // to evict it.
      var cacheKey = string.Format("AutoLoginClientRepository_GetByConfig_{0}", configClientGuid);

      if (_repositoryCache.Get(cacheKey, out MarshalAutoLoginClient result))
      {
        return result;
      }

      var sConfigClientGuid = configClientGuid.ToString().ToUpper();

      using (var context = GarvolixVmsManager.Get)
      {
        var dbAlc = context.AUTOLOGIN_CLIENT.FirstOrDefault(alc => alc.CONFIG_CLIENT != null && alc.CONFIG_CLIENT.GUID.ToUpper() == sConfigClientGuid);

        result = null;

        if (dbAlc != null)
        {
          result = new MarshalAutoLoginClient();

          Update(result, dbAlc, context);
        }

        // Put runs even when no row matched, so a null result is stored as well.
        _repositoryCache.Put(cacheKey, result);

        return result;
      }
    }

    public void RemoveForServer(Guid serverGuid)
    {
      var sServerGuid = serverGuid.ToString();

      using (var context = GarvolixVmsManager.Get)
      {
        var dbAlcs = context.AUTOLOGIN_CLIENT
          .Where(ac => ac.CONFIG_SERVER != null && ac.CONFIG_SERVER.SERVER_ID == sServerGuid)
          .ToList();

        context.AUTOLOGIN_CLIENT.RemoveRange(dbAlcs);
        context.SaveChanges();

        // Cache entries keyed by each row's GUID are dropped only after SaveChanges returns; if it
        // throws, the cache keeps them.
        dbAlcs.ForEach(ac => _repositoryCache.Remove(ac.GUID));
      }
    }

    public void RemoveForClient(Guid clientGuid)
    {
      var sClientGuid = clientGuid.ToString();

      using (var context = GarvolixVmsManager.Get)
      {
        var dbAlcs = context.AUTOLOGIN_CLIENT
          .Where(ac => ac.CONFIG_CLIENT != null && ac.CONFIG_CLIENT.GUID == sClientGuid)
          .ToList();

        // Keys are collected from the loaded rows before they are removed, mirroring the string
        // Get builds. Guid.Parse turns the stored text into a Guid so it prints in the same
        // default format as Get's Guid arguments. Rows without a server or user link produce no
        // key.
        var cacheKeys = dbAlcs
          .Where(ac => ac.CONFIG_SERVER != null && ac.USERS != null)
          .Select(ac => "AutoLoginClientRepository_Get" + "_destServerGuid_" + Guid.Parse(ac.CONFIG_SERVER.GUID) + "_clientGuid_" + clientGuid + "_userGuid_" + Guid.Parse(ac.USERS.GUID))
          .ToList();

        context.AUTOLOGIN_CLIENT.RemoveRange(dbAlcs);
        context.SaveChanges();

        dbAlcs.ForEach(ac => _repositoryCache.Remove(ac.GUID));
        cacheKeys.ForEach(key => _repositoryCache.Remove(key));
        // Also clears the single-GUID GetByConfig entry for this client.
        _repositoryCache.Remove(string.Format("AutoLoginClientRepository_GetByConfig_{0}", clientGuid));
      }
    }

    public bool HasRegisteredAutoLogin(Guid destServerGuid, Guid clientGuid, Guid userGuid)
    {
      // Goes through the cached Get, so a registered triple is answered from the cache after its
      // first hit.
      var autoLogin = Get(destServerGuid, clientGuid, userGuid);

      return autoLogin != null;
    }
    #endregion

    #region Abstract Members

    protected override MarshalAutoLoginClient CreateMarshalEntity()
    {
      return new MarshalAutoLoginClient();
    }

    protected override void BeforeRemove(Data.AUTOLOGIN_CLIENT dbEntity)
    {
    }

    protected override int GetId(Data.AUTOLOGIN_CLIENT dbEntity)
    {
      return dbEntity.ID;
    }

    protected override string GetGuid(Data.AUTOLOGIN_CLIENT dbEntity)
    {
      return dbEntity.GUID;
    }

    protected override void Update(MarshalAutoLoginClient mEntity, Data.AUTOLOGIN_CLIENT dbEntity, GarvolixVmsManager context)
    {
      // Guid.Parse throws if the stored GUID text is malformed.
      mEntity.Guid = Guid.Parse(dbEntity.GUID);

      // Each foreign-key ID is turned back into the related row's GUID through the base-class
      // GetDbGuid lookup for that table.
      mEntity.ConfigClientGuid = GetDbGuid<Data.CONFIG_CLIENT>(dbEntity.CONFIG_CLIENT_ID, client => client.GUID);
      mEntity.ConfigServerGuid = GetDbGuid<Data.CONFIG_SERVER>(dbEntity.CONFIG_SERVER_ID, server => server.GUID);
      mEntity.UserGuid = GetDbGuid<Data.USERS>(dbEntity.USER_ID, user => user.GUID);
    }

    protected override void Update(Data.AUTOLOGIN_CLIENT dbEntity, MarshalAutoLoginClient mEntity, GarvolixVmsManager context, bool isCreating = false)
    {
      // The row ID is resolved from the marshal GUID through the base helper, and the three links
      // are mapped from GUIDs to IDs the same way.
      dbEntity.ID = GetDbId(mEntity.Guid);
      dbEntity.GUID = mEntity.Guid.ToString();

      dbEntity.CONFIG_CLIENT_ID = GetDbId<Data.CONFIG_CLIENT>(mEntity.ConfigClientGuid, client => client.ID, "GUID");
      dbEntity.CONFIG_SERVER_ID = GetDbId<Data.CONFIG_SERVER>(mEntity.ConfigServerGuid, server => server.ID, "GUID");
      dbEntity.USER_ID = GetDbId<Data.USERS>(mEntity.UserGuid, user => user.ID, "GUID");
    }
    #endregion

    #region Privates
    private MarshalAutoLoginClient Get(Guid destServerGuid, Guid clientGuid, Guid userGuid)
    {
      // This format must match the one RemoveForClient rebuilds, or deleted entries stay cached.
      var cacheKey = "AutoLoginClientRepository_Get" + "_destServerGuid_" + destServerGuid + "_clientGuid_" + clientGuid + "_userGuid_" + userGuid;

      if (_repositoryCache.Get(cacheKey, out MarshalAutoLoginClient result) == true)
      {
        return result;
      }

      using (var context = GarvolixVmsManager.Get)
      {
        var sDestServerGuid = destServerGuid.ToString().ToUpper();
        var sClientGuid = clientGuid.ToString().ToUpper();
        var sUserGuid = userGuid.ToString().ToUpper();

        var alc = context.AUTOLOGIN_CLIENT.FirstOrDefault(
          a => a.CONFIG_SERVER.GUID.ToUpper() == sDestServerGuid &&
            a.CONFIG_CLIENT.GUID.ToUpper() == sClientGuid &&
            a.USERS.GUID.ToUpper() == sUserGuid);

        // A miss returns before Put, so only found rows are cached and an unregistered triple is
        // queried on every call.
        if (alc == null)
        {
          return null;
        }

        result = new MarshalAutoLoginClient();

        Update(result, alc, context);

        _repositoryCache.Put(cacheKey, result);

        return result;
      } 
    }
    #endregion
  }
}
