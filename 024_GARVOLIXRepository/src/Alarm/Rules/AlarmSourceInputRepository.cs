/*
 * Converts alarm source inputs between database rows and marshal objects, and looks them up by
 * alarm rule, by device, or by device plus input number. Each input ties an alarm rule to a
 * numbered input on a device. Each lookup opens its own GarvolixVmsManager context and builds one
 * marshal object per matching row through the row-to-marshal Update. All lookups except
 * GetTwiceSources store their result in the shared _repositoryCache under a key made from the
 * method name and its arguments, so a repeated call with the same arguments skips the database.
 * The reverse Update and BeforeRemove override RepositoryBase members that write and remove rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Repository.Interfaces.Alarm.Alarms;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;

namespace GARVOLIX.Repository.Alarm.Rules
{
  public class AlarmSourceInputRepository : RepositoryBase<GARVOLIX.Data.ALARM_SOURCE_INPUT, MarshalAlarmSourceInput>, IAlarmSourceInputRepository
  {
    /// <summary>
    /// Returns the first input whose alarm rule has the given GUID. A miss returns null before Put
    /// runs, so the miss is not cached and the next call queries again.
    /// </summary>
    public MarshalAlarmSourceInput GetByAlarmGuid(Guid alarmId)
    {
      string cacheKey = "AlarmSourceInputRepository_GetByAlarmGuid_" + alarmId;
      MarshalAlarmSourceInput cached;
      if (_repositoryCache.Get(cacheKey, out cached))
        return cached;

      using (var db = GarvolixVmsManager.Get)
      {
        string sAlarmId = alarmId.ToString();
        // Rows without an alarm rule are skipped before the GUID comparison. The GUID column is
        // compared with the Guid's default string form.
        GARVOLIX.Data.ALARM_SOURCE_INPUT entity = db.ALARM_SOURCE_INPUT.FirstOrDefault(rule => rule.ALARM_RULE != null && rule.ALARM_RULE.GUID == sAlarmId);

        if (entity == null)
          return null;

        var mEntity = new MarshalAlarmSourceInput();
        Update(mEntity, entity, db);
        _repositoryCache.Put(cacheKey, mEntity);

        return mEntity;
      }
    }

    public MarshalAlarmSourceInput GetByDevice(Guid deviceId, long alarmNumber)
    {
      // The key holds both arguments. For example, device g and number 3 give
      // "AlarmSourceInputRepository_GetByDevice_g_alarmNumber_3", so each pair has its own cache
      // entry.
      string cacheKey = "AlarmSourceInputRepository_GetByDevice_" + deviceId + "_alarmNumber_" + alarmNumber;
      MarshalAlarmSourceInput cached;
      if (_repositoryCache.Get(cacheKey, out cached))
        return cached;

      using (var db = GarvolixVmsManager.Get)
      {
        string sDeviceGuid = deviceId.ToString();
        // The input number is cast to long so it compares with the long alarmNumber. Rows with no
        // device are excluded first.
        GARVOLIX.Data.ALARM_SOURCE_INPUT entity = db.ALARM_SOURCE_INPUT.FirstOrDefault(rule => rule.DEVICE != null && rule.DEVICE.GUID == sDeviceGuid && (long)rule.ALARM_SOURCE_INPUT_NO == alarmNumber);

        if (entity == null)
          return null;

        var mEntity = new MarshalAlarmSourceInput();
        Update(mEntity, entity, db);
        _repositoryCache.Put(cacheKey, mEntity);

        return mEntity;
      }
    }

    /// <summary>
    /// Returns every other input on the same device with the same input number as mSource. mSource
    /// itself is excluded by its GUID. The result is never cached, so each call queries the
    /// database.
    /// </summary>
    public List<GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources.MarshalAlarmSourceInput> GetTwiceSources(GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources.MarshalAlarmSourceInput mSource)
    {
      using (GarvolixVmsManager db = GarvolixVmsManager.Get)
      {
        var list = new List<GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources.MarshalAlarmSourceInput>();
        var guidString = mSource.Guid.ToString();
        var deviceGuidString = mSource.DeviceGuid.ToString();
        var results = from s in db.ALARM_SOURCE_INPUT
                      where s.GUID != guidString && s.DEVICE.GUID == deviceGuidString &&
                        s.ALARM_SOURCE_INPUT_NO == mSource.AlarmInputNumber
                      select s;
        foreach (var i in results)
        {
          var mNew = new GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources.MarshalAlarmSourceInput();
          this.Update(mNew, i, db);
          list.Add(mNew);
        }
        return list;
      }
    }

    public List<GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources.MarshalAlarmSourceInput> GetByDeviceGuid(Guid guid, int input)
    {
      // An empty list is cached like any other result. The "_input_" suffix keeps this key apart
      // from the one-argument overload's key: guid g with input 2 gives
      // "..._GetByDeviceGuid_g_input_2", while the overload uses "..._GetByDeviceGuid_g".
      string cacheKey = "AlarmSourceInputRepository_GetByDeviceGuid_" + guid + "_input_" + input;
      List<GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources.MarshalAlarmSourceInput> list;
      if (_repositoryCache.GetList(cacheKey, out list))
        return list;

      using (var db = GarvolixVmsManager.Get)
      {
        list = new List<GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources.MarshalAlarmSourceInput>();
        string sGuid = guid.ToString();
        var results = from asi in db.ALARM_SOURCE_INPUT where asi.DEVICE.GUID == sGuid && asi.ALARM_SOURCE_INPUT_NO == input select asi;
        foreach (var i in results)
        {
          var mNew = new GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources.MarshalAlarmSourceInput();
          this.Update(mNew, i, db);
          list.Add(mNew);
        }
        _repositoryCache.Put(cacheKey, list);

        return list;
      }
    }

    public List<GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources.MarshalAlarmSourceInput> GetByDeviceGuid(Guid deviceGuid)
    {
      // Caches every input on the device under a key that holds only the GUID.
      string cacheKey = "AlarmSourceInputRepository_GetByDeviceGuid_" + deviceGuid;
      List<GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources.MarshalAlarmSourceInput> list;
      if (_repositoryCache.GetList(cacheKey, out list))
        return list;

      using (var db = GarvolixVmsManager.Get)
      {
        list = new List<GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources.MarshalAlarmSourceInput>();
        string sGuid = deviceGuid.ToString();
        var results = from asi in db.ALARM_SOURCE_INPUT where asi.DEVICE.GUID == sGuid select asi;
        foreach (var i in results)
        {
          var mNew = new GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources.MarshalAlarmSourceInput();
          this.Update(mNew, i, db);
          list.Add(mNew);
        }
        _repositoryCache.Put(cacheKey, list);

        return list;
      }
    }

    protected override MarshalAlarmSourceInput CreateMarshalEntity()
    {
      return new MarshalAlarmSourceInput();
    }

    protected override int GetId(GARVOLIX.Data.ALARM_SOURCE_INPUT dbEntity)
    {
      return dbEntity.ID;
    }

    protected override string GetGuid(GARVOLIX.Data.ALARM_SOURCE_INPUT dbEntity)
    {
      return dbEntity.GUID;
    }

    /// <summary>
    /// Guid.Parse throws on a malformed GUID string. The ALARM_RULE and DEVICE of the row must be
    /// present, or dereferencing them fails. Only GetByAlarmGuid and GetByDevice check one of these
    /// for null before calling this.
    /// </summary>
    protected override void Update(MarshalAlarmSourceInput mEntity, GARVOLIX.Data.ALARM_SOURCE_INPUT dbEntity, GarvolixVmsManager context)
    {
      mEntity.Guid = Guid.Parse(dbEntity.GUID);
      mEntity.AlarmRuleGuid = Guid.Parse(dbEntity.ALARM_RULE.GUID);
      mEntity.DeviceGuid = Guid.Parse(dbEntity.DEVICE.GUID);
      mEntity.AlarmInputNumber = dbEntity.ALARM_SOURCE_INPUT_NO;
    }

    /// <summary>
    /// Each foreign key is resolved from its marshal GUID through GetDbId. The row ID is also taken
    /// from the stored row with the marshal Guid.
    /// </summary>
    protected override void Update(GARVOLIX.Data.ALARM_SOURCE_INPUT dbEntity, MarshalAlarmSourceInput mEntity, GarvolixVmsManager context, bool isCreating = false)
    {
      dbEntity.ID = GetDbId(mEntity.Guid);
      dbEntity.GUID = mEntity.Guid.ToString();
      dbEntity.ALARM_RULE_ID = GetDbId<GARVOLIX.Data.ALARM_RULE>(mEntity.AlarmRuleGuid, (rule) => rule.ID);
      dbEntity.DEVICE_ID = GetDbId<GARVOLIX.Data.DEVICE>(mEntity.DeviceGuid, (device) => device.ID);
      dbEntity.ALARM_SOURCE_INPUT_NO = mEntity.AlarmInputNumber;
    }

    /// <summary>
    /// Clears the DEVICE navigation reference of the row before it is removed. DEVICE_ID is not
    /// changed here.
    /// </summary>
    protected override void BeforeRemove(GARVOLIX.Data.ALARM_SOURCE_INPUT dbEntity)
    {
      dbEntity.DEVICE = null;
    }
  }
}
