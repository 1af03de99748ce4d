/*
 * Stores and reads sync command rows, each tied to one object by its ObjectId, and converts
 * between the SYNC_COMMAND database entity and MarshalSyncCommand. Every public method opens its
 * own context from GarvolixVmsManager.Get and disposes it before returning, so no tracked entities
 * survive between calls. Writes go through CreateOrUpdateInternal, which matches on ObjectId and
 * either updates the row it finds or stages a new one, leaving SaveChanges to the caller. Reads
 * map each row through the entity-to-marshal Update overload, choosing rows by execution flag,
 * transaction id, creation date or server id.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Sync;
using GARVOLIX.Repository.Interfaces.Sync;

namespace GARVOLIX.Repository.Sync
{
  public class SyncCommandRepository :
    RepositoryBase<Data.SYNC_COMMAND, MarshalSyncCommand>, ISyncCommandRepository
  {
    [SuppressMessage("ReSharper", "PossibleUnintendedReferenceComparison")]
    public void CreateOrUpdate(MarshalSyncCommand mEntity)
    {
      using (var context = GarvolixVmsManager.Get)
      {
        // The entity is only staged here; nothing reaches the database until SaveChanges on the
        // next line.
        CreateOrUpdateInternal(context, mEntity);
        context.SaveChanges();
      }
    }

    [SuppressMessage("ReSharper", "PossibleUnintendedReferenceComparison")]
    public void CreateOrUpdate(IEnumerable<MarshalSyncCommand> list)
    {
      using (var context = GarvolixVmsManager.Get)
      {
        // Each lookup checks staged entities before the database, so two entries with the same
        // ObjectId in one list share one row, the later overwriting the earlier.
        foreach (var mEntity in list)
        {
          CreateOrUpdateInternal(context, mEntity);
        }
        // One SaveChanges covers the whole list, so every staged insert and update is written in a
        // single call after the loop.
        context.SaveChanges();
      }
    }

    public List<MarshalSyncCommand> GetByObjectIds(List<Guid> objectIds)
    {
      var result = new List<MarshalSyncCommand>();
      // Ids are queried ten at a time, which keeps the IN list built from Contains short; for
      // example, 23 ids run as batches of 10, 10 and 3.
      const int portion = 10;
      // A copy is taken so that removing processed ids never changes the caller's list.
      var tmpList = objectIds.ToList();
      using (var context = GarvolixVmsManager.Get)
      {
        while (tmpList.Count > 0)
        {
          var sObjectGuids = tmpList.Take(portion).Select(guid => guid.ToString()).ToList();
          // Each matching row yields one result, so ids with no row add nothing, and results
          // follow database order within each batch rather than the order of objectIds.
          foreach (
            var mEntity in
              from sc in context.SYNC_COMMAND
              where sObjectGuids.Contains(sc.OBJECT_ID)
              select sc)
          {
            var entity = CreateMarshalEntity();
            Update(entity, mEntity, context);
            result.Add(entity);
          }
          // The last batch may be shorter than portion; with 3 ids left, removeCount is 3, so
          // RemoveRange stays in range and the loop ends when the list is empty.
          var removeCount = portion < tmpList.Count ? portion : tmpList.Count;
          tmpList.RemoveRange(0, removeCount);
        }
      }

      return result;
    }

    /// <summary>
    /// Получение записей, ожидающих синхронизации.
    /// </summary>
    /// <param name="maxCount"> Максимальное число групп (transaction id). </param>
    /// <returns> Ключ - trans-id, значение - список записей в транзаакции. </returns>
    public Dictionary<string, List<MarshalSyncCommand>> GetWaitingSyncRecord(int maxCount = 100)
    {
      using (var context = GarvolixVmsManager.Get)
      {
        // Only unexecuted rows (IS_EXECUTED 0) are grouped by transaction id, and maxCount limits
        // the number of groups, not rows; with 150 pending transactions and maxCount 100, 100
        // transactions come back, each with all of its commands.
        var commands = (from sc in context.SYNC_COMMAND where sc.IS_EXECUTED == 0 group sc by sc.TRANS_ID).Take(maxCount);
        var resultDict =
          new Dictionary<string, List<MarshalSyncCommand>>();
        foreach (var command in commands)
        {
          // A null transaction id is stored under the empty-string key.
          resultDict.Add(command.Key ?? "", new List<MarshalSyncCommand>());
          // Within a transaction, commands are listed oldest first by DATE_CREATE.
          var orderTransaction = command.OrderBy(sc => sc.DATE_CREATE);
          foreach (var mEntity in orderTransaction)
          {
            var entity = CreateMarshalEntity();
            Update(entity, mEntity, context);
            resultDict[command.Key ?? ""].Add(entity);
          }
        }
        return resultDict;
      }
    }
    
    /// <summary>
    /// Получение записей, ожидающих отправки на сервер.
    /// </summary>
    /// <param name="minDateCreate"> Минимальная дата создания условной записи (не реальной). </param>
    /// <param name="maxCount"> Максимальное число групп (transaction id). </param>
    public List<MarshalSyncCommand> GetSyncObjectsSendToServer(DateTime minDateCreate, int maxCount = 100)
    {
      using (var context = GarvolixVmsManager.Get)
      {
        // Takes rows created strictly after minDateCreate, executed or not, and again limits the
        // number of transaction groups to maxCount.
        var commands =
          (from sc in context.SYNC_COMMAND where sc.DATE_CREATE > minDateCreate orderby sc.DATE_CREATE group sc by sc.TRANS_ID)
            .Take(maxCount);
        var result = new List<MarshalSyncCommand>();
        // Groups are flattened into one list, with all commands of one transaction, oldest first,
        // placed before those of the next.
        foreach (var command in commands)
        {
          var orderTransaction = command.OrderBy(sc => sc.DATE_CREATE);
          foreach (var mEntity in orderTransaction)
          {
            var entity = CreateMarshalEntity();
            Update(entity, mEntity, context);
            result.Add(entity);
          }
        }
        return result;
      }
    }

    public DateTime GetLastCreateRecordDate(DateTime minDateTime)
    {
      using (var context = GarvolixVmsManager.Get)
      {
        // The cast to DateTime? lets Max return null on an empty table instead of throwing; the
        // result is the latest DATE_CREATE over all rows, or DateTime.MinValue when there are
        // none.
        var res = (from sc in context.SYNC_COMMAND select (DateTime?) sc.DATE_CREATE).Max();
        return res.HasValue ? res.Value : DateTime.MinValue;
      }
    }

    public MarshalSyncCommand GetLastSuccessCommand()
    {
      using (var context = GarvolixVmsManager.Get)
      {
        var maxDateTime = (from sc in context.SYNC_COMMAND where sc.IS_EXECUTED == 1 select (DateTime?) sc.DATE_CREATE).Max();
        var minDateTime = maxDateTime.HasValue ? maxDateTime.Value : DateTime.MinValue;
        // Because DATE_CREATE must be at least the newest executed date, only executed rows
        // created at that moment qualify, and among them the highest ID wins; with no executed
        // rows the query finds nothing and null is returned.
        var command = (from sc in context.SYNC_COMMAND where sc.IS_EXECUTED == 1 && sc.DATE_CREATE >= minDateTime orderby sc.ID descending select sc).FirstOrDefault();
        if (command == null)
        {
          return null;
        }
        var entity = CreateMarshalEntity();
        Update(entity, command, context);
        return entity;
      }
    }

    public MarshalSyncCommand GetFirstErrorCommand()
    {
      using (var context = GarvolixVmsManager.Get)
      {
        // An error command is one that is still unexecuted and has ERROR set; the query sets no
        // order, so which matching row comes first depends on the database.
        var command = (from sc in context.SYNC_COMMAND where (sc.IS_EXECUTED == 0 && sc.ERROR != null) select sc).FirstOrDefault();
        if (command == null)
        {
          return null;
        }
        var entity = CreateMarshalEntity();
        Update(entity, command, context);
        return entity;
      }
    }

    public int GetCount()
    {
      using (var context = GarvolixVmsManager.Get)
      {
        return context.SYNC_COMMAND.Count();
      }
    }

    public void RemoveCommandsFromServer(string serverId)
    {
      using (var context = GarvolixVmsManager.Get)
      {
        // Only the ids are loaded, and each is attached as a bare entity marked Deleted, so
        // SaveChanges deletes by key without reading the full rows.
        var listId = (from x in context.SYNC_COMMAND where x.SERVER_ID == serverId select x.ID).ToList();
        listId.ForEach(x =>
        {
          var entity = new Data.SYNC_COMMAND
          {
            ID = x
          };
          context.Entry(entity).State = EntityState.Deleted;
        });
        context.SaveChanges();
      }
    }

    protected override void BeforeRemove(Data.SYNC_COMMAND dbEntity)
    {
    }

    protected override MarshalSyncCommand CreateMarshalEntity()
    {
      return new MarshalSyncCommand();
    }

    protected override int GetId(Data.SYNC_COMMAND dbEntity)
    {
      return (int) dbEntity.ID;
    }

    protected override string GetGuid(Data.SYNC_COMMAND dbEntity)
    {
      return dbEntity.GUID;
    }

    protected override void Update(MarshalSyncCommand mEntity, Data.SYNC_COMMAND dbEntity, GarvolixVmsManager context)
    {
      // Guid.Parse throws a FormatException when GUID or OBJECT_ID is not a valid guid string.
      mEntity.Guid = Guid.Parse(dbEntity.GUID);
      mEntity.ServerId = dbEntity.SERVER_ID;
      mEntity.TableName = dbEntity.TABLE_NAME;
      mEntity.ObjectId = Guid.Parse(dbEntity.OBJECT_ID);
      mEntity.TransId = dbEntity.TRANS_ID;
      // The short flags map to true only for the value 1, and any other stored value reads as
      // false.
      mEntity.IsDeleteInDb = dbEntity.ISDELETEINDB == 1;
      mEntity.User = dbEntity.USER;
      mEntity.DateCreate = dbEntity.DATE_CREATE;
      mEntity.IsExecuted = dbEntity.IS_EXECUTED == 1;
      mEntity.DateExecuted = dbEntity.DATE_EXECUTED;
      mEntity.Error = dbEntity.ERROR;
    }

    protected override void Update(
      Data.SYNC_COMMAND dbEntity, MarshalSyncCommand mEntity, GarvolixVmsManager context, bool isCreating = false)
    {
      // Every column is overwritten, including GUID, so a row found by ObjectId takes the GUID
      // carried by mEntity.
      dbEntity.GUID = mEntity.Guid.ToString();
      dbEntity.SERVER_ID = mEntity.ServerId;
      dbEntity.TABLE_NAME = mEntity.TableName;
      dbEntity.OBJECT_ID = mEntity.ObjectId.ToString();
      dbEntity.TRANS_ID = mEntity.TransId;
      // Booleans are stored as the short values 1 and 0, which the reverse mapping reads back.
      dbEntity.ISDELETEINDB = (short) (mEntity.IsDeleteInDb ? 1 : 0);
      dbEntity.USER = mEntity.User;
      dbEntity.DATE_CREATE = mEntity.DateCreate;
      dbEntity.IS_EXECUTED = (short) (mEntity.IsExecuted ? 1 : 0);
      dbEntity.DATE_EXECUTED = mEntity.DateExecuted;
      dbEntity.ERROR = mEntity.Error;
    }

    public void CreateOrUpdateInternal(GarvolixVmsManager context, MarshalSyncCommand mEntity)
    {
      //find if exist
      var objectId = mEntity.ObjectId.ToString();
      // Local is searched first, so an entity added earlier in this context but not yet saved is
      // found and reused instead of being added twice.
      var repoEntity = context.SYNC_COMMAND.Local.FirstOrDefault(sc => sc.OBJECT_ID == objectId)
        ?? context.SYNC_COMMAND.FirstOrDefault(sc => sc.OBJECT_ID == objectId);
      var isNew = false;
      if (repoEntity == null)
      {
        //create new
        isNew = true;
        repoEntity = new Data.SYNC_COMMAND();
      }
      //update
      Update(repoEntity, mEntity, context);
      // Add comes after Update, so the new entity is staged with all its fields already set;
      // saving is left to the caller's context.
      if (isNew)
      {
        context.SYNC_COMMAND.Add(repoEntity);
      }
    }
  }
}
