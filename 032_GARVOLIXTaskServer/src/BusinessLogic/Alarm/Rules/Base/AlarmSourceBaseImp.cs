/*
 * Holds the shared read and save logic for alarm sources of any kind, where T is the source type
 * and R its repository; the validator and the repository come from the IoC container. GetByGuid,
 * GetAll and GetByAlarmId hand each loaded source to the SourceFillData hook, which derived
 * classes override to attach related objects. Save runs SaveInternal inside a Tx call: validation,
 * BeforeSaveFillData, a sync command, then the row write. The explicit ISyncDataLogic members let
 * the sync path load sources and store incoming records.
 */
using GARVOLIX.Utils.Helpers;
using System.Collections.Generic;
using System;
using System.Runtime.Remoting;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Base;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.Alarm.Alarms;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Rules;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Trx;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Rules.Base
{
    using GARVOLIX.Repository.Interfaces.Alarm.Alarms;

    public abstract partial class AlarmSourceBaseImp<T, R>:  ISyncDataLogic
        where T : MarshalAlarmSourceBase
        where R : class, IAlarmSourceBaseRepository<T>
    {
        protected readonly IValidator<T> _triggerValidator = IoCServiceServer.Instance.Get<IValidator<T>>();
        protected readonly R _sourceRepository = IoCServiceServer.Instance.Get<R>();

        public Guid Save(T source)
        {
            var trx = new Tx();
            return trx.RequiredReadUncommitted(() => SaveInternal(source));
        }

        public T GetByAlarmId(Guid alarmId)
        {
            var mSourceOfRule = _sourceRepository.GetByAlarmGuid(alarmId);

            if (mSourceOfRule != null)
            {
                SourceFillData(mSourceOfRule);
            }

            return mSourceOfRule;
        }

        protected virtual void BeforeSaveFillData(T mSource) { }

        protected virtual void SourceFillData(T mSource)
        {
        }

        IMarshalObject ISyncDataLogic.GetByGuid(Guid guid)
        {
            return GetByGuid(guid);
        }

        /// <summary>
        /// With both flags false, an incoming sync record is stored without validation and without
        /// writing a sync command of its own. A record that is not a T reaches SaveInternal as null
        /// through the as cast.
        /// </summary>
        Guid ISyncDataLogic.SaveSyncRecord<TSyncRec>(TSyncRec mEntity)
        {
            var trx = new Tx();
            return trx.RequiredReadUncommitted(() =>
            {
                return SaveInternal(mEntity as T, false, false);
            });
        }

        void ISyncDataLogic.SaveSyncCommand<TSyncRec, TRepSyncRec>(TSyncRec mEntity, TRepSyncRec repository)
        {
            var syncCommand = new SyncCommandImp<TSyncRec, TRepSyncRec>(repository);
            syncCommand.Save(mEntity);
        }

        public T GetByGuid(Guid id)
        {
            var mSource = _sourceRepository.GetByGuid(id);
            if (mSource != null)
            {
                SourceFillData(mSource);
            }
            return mSource;
        }

        public List<T> GetAll()
        {
            var mSources = _sourceRepository.GetAll();
            foreach (var mSource in mSources)
            {
                SourceFillData(mSource);
            }
            return mSources;
        }

        /// <summary>
        /// Unlike the other reads, these results come straight from the repository without
        /// SourceFillData.
        /// </summary>
        public List<T> GetTwiceSources(T mSource)
        {
            return _sourceRepository.GetTwiceSources(mSource);
        }

        string ISyncDataLogic.TableName
        {
            get { return _sourceRepository.TableName; }
        }

        /// <summary>
        /// Validates, writes the sync command and then creates, updates or deletes the source
        /// after its state flags (created is tested first, then edited, then deleted).
        /// </summary>
        private Guid SaveInternal(T source, bool isValidate = true, bool isSync = true)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(source, "source");

            if (isValidate)
            {
                ValidationResult validation = _triggerValidator.Validate(source);
                // A null result skips the check and the save goes on.
                if (validation != null)
                {
                    validation.ThrowIfHasException();
                }
            }

            BeforeSaveFillData(source);

            // The sync command is written after BeforeSaveFillData, so it sees the filled source,
            // and before the row is written.
            if (isSync)
            {
                ((ISyncDataLogic)this).SaveSyncCommand(source, _sourceRepository);
            }

            if (source.IsCreated)
            {
                _sourceRepository.Create(source);
            }
            else if (source.IsEdited)
            {
                _sourceRepository.Update(source);
            }
            else if (source.IsDeleted)
            {
                _sourceRepository.Delete(source);
            }

            // When no state flag is set, nothing is written, yet the Guid is still returned.
            // Unlike BusinessLogicBaseImp, the flags are not checked against the database first.
            return source.Guid;
        }
    }
}
