/*
 * Converts template-application status rows to and from their marshal objects and answers queries
 * about them. GetStatuses reports the newest status for each target across all templates of one
 * template type. ClearOldStatuses trims one target's history for a template type. DeleteTemplate
 * and RemoveStatusByTargets remove rows in bulk. Each removal path saves its deletions first and
 * then calls SetDeletedInSyncCommand, which flags the SYNC_COMMAND rows whose OBJECT_ID equals a
 * removed row's GUID. Each public method opens and disposes its own context.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;
using GARVOLIX.Repository.Helpers;
using GARVOLIX.Repository.Interfaces.Devices.GroupConfig;
using GARVOLIX.Repository.Linq;

namespace GARVOLIX.Repository.Devices.GroupConfig
{
    public class GroupTemplateApplicationStatusRepository : RepositoryBase<GR_TEMPLATE_APPLY_STATUS, MarshalTemplateApplicationStatus>, IGroupTemplateApplicationStatusRepository
    {
        protected override MarshalTemplateApplicationStatus CreateMarshalEntity()
        {
            return new MarshalTemplateApplicationStatus();
        }

        protected override int GetId(GR_TEMPLATE_APPLY_STATUS dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(GR_TEMPLATE_APPLY_STATUS dbEntity)
        {
            return dbEntity.GUID;
        }

        /// <summary>
        /// Copies a database row into the marshal object. Guid.Parse throws if a stored GUID string
        /// is malformed. The applied template GUID is read through the GR_TEMPLATE navigation, so
        /// that related row must be reachable.
        /// </summary>
        protected override void Update(MarshalTemplateApplicationStatus mEntity, GR_TEMPLATE_APPLY_STATUS dbEntity, GarvolixVmsManager context)
        {
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.ApplyedTemplateGuid = Guid.Parse(dbEntity.GR_TEMPLATE.GUID);
            mEntity.TargetGuid = Guid.Parse(dbEntity.TARGET_GUID);
            // The stored short is cast directly to ApplicationStatus; an unmapped number still
            // casts without error.
            mEntity.Status = (ApplicationStatus)dbEntity.STATUS;
            mEntity.Date = dbEntity.MOMENT;
            mEntity.Description = dbEntity.DESCRIPTION;
        }

        /// <summary>
        /// Copies a marshal object into a database row. ID and TEMPLATE_ID are looked up from GUIDs
        /// through GetDbId, the template by its GUID column.
        /// </summary>
        protected override void Update(GR_TEMPLATE_APPLY_STATUS dbEntity, MarshalTemplateApplicationStatus mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.TARGET_GUID = mEntity.TargetGuid.ToString();
            dbEntity.STATUS = (short)mEntity.Status;
            dbEntity.MOMENT = mEntity.Date;
            dbEntity.DESCRIPTION = mEntity.Description;
            dbEntity.TEMPLATE_ID = GetDbId<GR_TEMPLATE>(mEntity.ApplyedTemplateGuid, x => x.ID, "GUID");
        }

        protected override void BeforeRemove(GR_TEMPLATE_APPLY_STATUS dbEntity)
        {
        }

        /// <summary>
        /// Finds the template type, collects the IDs of its templates and queries each target
        /// separately. A target only appears in the result when it has at least one status above
        /// zero.
        /// </summary>
        public IEnumerable<MarshalTemplateApplyStatusInfo> GetStatuses(Guid templateTypeGuid, IEnumerable<Guid> targets)
        {
            var res = new List<MarshalTemplateApplyStatusInfo>();

            // Target GUIDs are lowercased so they match TARGET_GUID.ToLower() in the query below.
            var targetsStr = targets.Select(x => x.ToString().ToLower());
            using (var db = GarvolixVmsManager.Get)
            {
                var type =
                    LinqHelper.FirstOrDefault(db.GR_TEMPLATE_TYPE.Include(x => x.GR_TEMPLATE), x => x, templateTypeGuid, "GUID");
                if (type != null)
                {
                    var templateIds = type.GR_TEMPLATE.Select(x => x.ID).ToList();
                    foreach (var target in targetsStr)
                    {
                        // The query is deferred and ordered newest first, so each FirstOrDefault
                        // below runs as its own database query.
                        var statuses =
                            db.GR_TEMPLATE_APPLY_STATUS
                                .Where(
                                    x =>
                                        x.TEMPLATE_ID.HasValue && templateIds.Contains(x.TEMPLATE_ID.Value) &&
                                        x.TARGET_GUID.ToLower() == target)
                                .OrderByDescending(x => x.MOMENT);

                        // The newest row with status 1 supplies LastSuccessfulTemplateGuid;
                        // without one, Guid.Empty is used.
                        var status = statuses.FirstOrDefault(x => x.STATUS == 1);
                        // Rows with status 0 are ignored here. For example, with statuses 2, 0, 1
                        // from newest to oldest, the last status is 2 and the last successful
                        // template comes from the status-1 row.
                        var lastStatus = statuses.FirstOrDefault(x => x.STATUS > 0);
                        if (lastStatus != null)
                        {
                            res.Add(new MarshalTemplateApplyStatusInfo
                            {
                                TargetGuid = Guid.Parse(target),
                                LastApplicationDate = lastStatus.MOMENT,
                                LastApplyedTempalteGuid = Guid.Parse(lastStatus.GR_TEMPLATE.GUID),
                                LastStatus = (ApplicationStatus)lastStatus.STATUS,
                                LastStatusDescription = lastStatus.DESCRIPTION,
                                LastSuccessfulTemplateGuid = status != null ? Guid.Parse(status.GR_TEMPLATE.GUID) : Guid.Empty
                            });
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Keeps only the newest row of any status and the newest row with status 1 for this
        /// target, across every template sharing the given template's type; all other rows are
        /// deleted. For example, with A(2), B(1), C(1) from newest to oldest, A and B remain and C
        /// is deleted. If the newest row has status 1, it is the only row kept.
        /// </summary>
        public void ClearOldStatuses(Guid templateGuid, Guid targetGuid)
        {
            var targetStr = targetGuid.ToString().ToLower();
            using (var db = GarvolixVmsManager.Get)
            {
                var template = LinqHelper.FirstOrDefault(db.GR_TEMPLATE, x => x, templateGuid, "GUID");
                if (template == null) return;

                var list =
                    db.GR_TEMPLATE_APPLY_STATUS.Where(
                        x =>
                            x.GR_TEMPLATE.TYPE_ID == template.TYPE_ID &&
                            x.TARGET_GUID.ToLower() == targetStr)
                        .OrderByDescending(x => x.MOMENT)
                        .ToList();
                var lastSuccessfulstatus = list.FirstOrDefault();
                var lastUnknownStatus = list.FirstOrDefault(x => x.STATUS == 1);
                foreach (var item in list)
                {
                    if (lastSuccessfulstatus != null && item.ID == lastSuccessfulstatus.ID) continue;
                    if (lastUnknownStatus != null && item.ID == lastUnknownStatus.ID) continue;

                    db.Entry(item).State = EntityState.Deleted;
                }
                // Deletions are saved before the sync commands are flagged.
                db.SaveChanges();
                // Uses the same exclusion as the loop, so only commands for deleted rows are
                // flagged.
                SetDeletedInSyncCommand(db, list.Where(x =>
                    (lastSuccessfulstatus == null || x.ID != lastSuccessfulstatus.ID) &&
                    (lastUnknownStatus == null || x.ID != lastUnknownStatus.ID)).ToList());
            }
        }

        public void DeleteTemplate(Guid templateGuid)
        {
            using (var db = GarvolixVmsManager.Get)
            {
                // The template is resolved by its GUID column. All status rows pointing at its ID
                // are removed.
                var templateId = GetDbId<GR_TEMPLATE>(templateGuid, x => x.ID, "GUID");
                var list = db.GR_TEMPLATE_APPLY_STATUS.Where(x => x.TEMPLATE_ID == templateId).ToList();
                db.GR_TEMPLATE_APPLY_STATUS.RemoveRange(list);
                db.SaveChanges();
                SetDeletedInSyncCommand(db, list);
            }
        }

        public void RemoveStatusByTargets(IEnumerable<Guid> targets)
        {
            using (var db = GarvolixVmsManager.Get)
            {
                // Status rows for the given targets are loaded through LoadByParts, which receives
                // the target GUIDs and a query for each part.
                var list = DatabaseLinqHelper.LoadByParts(targets, db, (context, guids) => context.GR_TEMPLATE_APPLY_STATUS
                             .Where(item => guids.Contains(item.TARGET_GUID)));

                db.GR_TEMPLATE_APPLY_STATUS.RemoveRange(list);
                db.SaveChanges();
                SetDeletedInSyncCommand(db, list);
            }
        }

        /// <summary>
        /// Flags the sync commands of already-removed status rows as deleted and stamps them with
        /// the current UTC time. The rows stay in memory after removal, so their GUIDs are still
        /// readable here.
        /// </summary>
        private void SetDeletedInSyncCommand(GarvolixVmsManager context, IEnumerable<GR_TEMPLATE_APPLY_STATUS> list)
        {
            var guids = list.Select(item => item.GUID);

            var commands = DatabaseLinqHelper.LoadByParts(guids, context, (c, partGuids) =>
                {
                    return c.SYNC_COMMAND.Where(item => partGuids.Contains(item.OBJECT_ID));
                })
                .ToList();

            foreach (var item in commands)
            {
                item.ISDELETEINDB = 1;
                item.DATE_CREATE = DateTime.UtcNow;
            }
            context.SaveChanges();
        }
    }
}
