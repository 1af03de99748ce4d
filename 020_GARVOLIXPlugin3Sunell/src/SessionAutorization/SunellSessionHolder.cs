/*
 * Finds the keys of stored sessions whose device IP matches case-insensitively and whose port
 * matches, returning them as a list built at call time; no session id is compared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.PluginCore.Base.SessionAutorization;
using GARVOLIX.PluginCore.Generics;

namespace GARVOLIX.Plugin3.Sunell.SessionAutorization {
  internal sealed class SunellSessionHolder : BaseSessionHolder<ISunellSessionAutorization, int>, ISunellSessionHolder {
    #region Implementation of ISessionHolder

    public IEnumerable<ISessionKey> GetKeysBySessionId(string ip, ushort port) {
      var target = _collection.Where(pair => string.Equals(pair.Value.SessionKey.DeviceInfo.Ip, ip, StringComparison.OrdinalIgnoreCase)
                                             && pair.Value.SessionKey.DeviceInfo.Port == port)
                              .Select(pair => pair.Key).ToList();
      return target;
    }

    #endregion
  }
}
