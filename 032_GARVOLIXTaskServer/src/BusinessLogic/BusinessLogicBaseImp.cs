/*
 * Provides the common read and save pipeline for entity logic, where T is the entity, TR its
 * repository and TV its validator, each resolved from the IoC container at construction. Reads
 * call the abstract FillData on every loaded entity so subclasses can attach related data. Every
 * save runs SaveInternal inside a Tx call: validate, reconcile the state flags with the database,
 * BeforeSave, sync command, create/update/delete, then AfterSave, with each step a virtual hook.
 * The explicit ISyncDataLogic members let the sync path load entities and store incoming records
 * with validation and the sync command skipped.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.Utils;
using GARVOLIX.TaskServer.Core.Trx;
using GARVOLIX.TaskServer.DataCaching;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.BusinessLogic
{
    using Core;

    internal abstract class BusinessLogicBaseImp<T, TR, TV> : IBusinessLogicBaseImp<T>, ISyncDataLogic
        where T: class, IMarshalObject
        where TR: class, IRepository<T>
        where TV : class, IValidator<T>
    {
        protected readonly IServerCache _serverCache = IoCServiceServer.Instance.Get<IServerCache>();

        protected readonly TR _repository = IoCServiceServer.Instance.Get<TR>();
        protected readonly TV _validator = IoCServiceServer.Instance.Get<TV>();

        protected BusinessLogicBaseImp()
        {
        }

        protected abstract void FillData(T mEntity, bool isLoadChild = true);

        public virtual List<T> GetAll()
        {
            var mEntityList = _repository.GetAll();
            foreach (var mEntity in mEntityList)
            {
                FillData(mEntity);
            }
            return mEntityList;
        }

        /// <summary>
        /// A call with only a Guid binds to this overload, because C# prefers the candidate that
        /// needs no default argument. FillData then runs with its own isLoadChild default.
        /// </summary>
        public virtual T GetByGuid(Guid guid)
        {
            var mEntity = _repository.GetByGuid(guid);
            if (mEntity != null)
            {
                FillData(mEntity);
            }
            return mEntity;
        }

        public virtual T GetByGuid(Guid guid, bool isLoadChild = true)
        {
            var mEntity = _repository.GetByGuid(guid);
            if (mEntity != null)
            {
                FillData(mEntity, isLoadChild);
            }
            return mEntity;
        }

        public virtual Guid Save(T mEntity)
        {
            var trx = new Tx();
            return trx.RequiredReadUncommitted(() => SaveInternal(mEntity));
        }

        /// <summary>
        /// The whole list is saved within one Tx call and the returned Guids are dropped. The loop
        /// stops at the first entity whose save throws.
        /// </summary>
        public virtual void Save(List<T> mEntityList)
        {
            var trx = new Tx();
            trx.RequiredReadUncommitted(() => mEntityList.ForEach(mEntity => this.SaveInternal(mEntity)));
        }

        protected virtual void SaveSync(T mEntity)
        {
            ((ISyncDataLogic)this).SaveSyncCommand(mEntity, _repository);
        }

        protected virtual void SaveSyncAsDelete(List<Guid> objectGuids)
        {
            Action action = () =>
            {
                var syncCommand = new SyncCommandImp<T, TR>(_repository);
                syncCommand.SaveSyncAsDelete(objectGuids);
            };
            // Inside a running transaction the action runs directly; otherwise it runs through a
            // new Tx.
            if (Tx.IsInTx)
            {
                action();
            }
            else
            {
                var trx = new Tx();
                trx.RequiredReadUncommitted(action);
            }
        }

        protected virtual void ValidateEntity(T mEntity)
        {
            ValidationResult validation = _validator.Validate(mEntity);
            if (validation != null)
            {
                validation.ThrowIfHasException();
            }
        }

        /// <summary>
        /// Reads the stored row once and may rewrite the state flags, which then decide the branch
        /// SaveInternal takes. An entity with no flag set passes, and then nothing is written.
        /// </summary>
        protected virtual bool CheckStateBeforeSave(T mEntity)
        {
            //проверяем есть ли объект в базе,
            var dbEntity = _repository.GetByGuid(mEntity.Guid);
            //если сущность помечена как добавить,
            if (mEntity.IsCreated)
            {
                //если уже есть то помечаем объект на обновление и разрешаем сохранение,
                if (dbEntity != null)
                {
                    mEntity.ResetCreated();
                    mEntity.SetEdited();
                    return true;
                }
            }
            else if (mEntity.IsEdited)
            {
                //если сущность помечена как обновить,
                //если нет то помечаем объект на добавление и разрешаем сохранение,
                if (dbEntity == null)
                {
                    mEntity.SetCreated();
                    mEntity.ResetEdited();
                    return true;
                }
                //если да то разрешаем сохранение
            }
            else if (mEntity.IsDeleted)
            {
                //если сущность помечена как удалить,
                //если нет то запрещаем сохранение
                if (dbEntity == null)
                {
                    return false;
                }
                //если да то разрешаем сохранение
            }

            return true;
        }

        protected virtual void BeforeSave(T mEntity)
        {
        }

        /// <summary>
        /// By default the three write hooks call the repository's Create, Update and Delete
        /// directly.
        /// </summary>
        protected virtual void AddEntityInternal(T mEntity)
        {
            _repository.Create(mEntity);
        }

        protected virtual void UpdateEntityInternal(T mEntity)
        {
            _repository.Update(mEntity);
        }

        protected virtual void RemoveEntityInternal(T mEntity)
        {
            _repository.Delete(mEntity);
        }

        protected virtual void AfterSave(T mEntity)
        {
        }

        /// <summary>
        /// Validation sees the flags as given, before CheckStateBeforeSave rewrites them, while the
        /// sync command and the repository write see the reconciled flags. Example: an entity
        /// flagged created whose Guid is already stored is validated as a create, then synced and
        /// updated as an edit.
        /// </summary>
        private Guid SaveInternal(T mEntity, bool isValidate = true, bool isSync = true)
        {
            try
            {
                ExceptionHelper.ThrowIfArgumentIsNull(mEntity, String.Format(TaskServerResources.BuisnessLogicBaseImp_EntityIsNull, typeof(T).Name));
                ExceptionHelper.ThrowIfArgumentIsNull(_repository, String.Format(TaskServerResources.BuisnessLogicBaseImp_RepositoryIsNull, typeof(TR).Name));
                ExceptionHelper.ThrowIfArgumentIsNull(_validator, String.Format(TaskServerResources.BuisnessLogicBaseImp_RepositoryIsNull, typeof(TV).Name));

                if (isValidate)
                {
                    ValidateEntity(mEntity);
                }

                var enableSave = CheckStateBeforeSave(mEntity);
                if (!enableSave)
                {
                    // Guid.Empty marks a refused save, here a delete of a row that is not stored;
                    // no hook, sync command or write runs.
                    return Guid.Empty;
                }

                BeforeSave(mEntity);

                if (isSync)
                {
                    SaveSync(mEntity);
                }

                if (mEntity.IsCreated)
                {
                    AddEntityInternal(mEntity);
                }
                else if (mEntity.IsEdited)
                {
                    UpdateEntityInternal(mEntity);
                }
                else if (mEntity.IsDeleted)
                {
                    RemoveEntityInternal(mEntity);
                }

                AfterSave(mEntity);

                return mEntity.Guid;
            }
            catch (Exception ex)
            {
                // Message and stack trace are logged separately, and throw rethrows the same
                // exception with its stack intact.
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
                throw;
            }
        }

        string ISyncDataLogic.TableName
        {
            get
            {
                return _repository.TableName;
            }
        }

        IMarshalObject ISyncDataLogic.GetByGuid(Guid guid)
        {
            return GetByGuid(guid);
        }

        Guid ISyncDataLogic.SaveSyncRecord<TSyncRec>(TSyncRec mEntity)
        {
            var trx = new Tx();
            return trx.RequiredReadUncommitted(() =>
            {
                // The prepare hook runs inside the same Tx call, before the save. Validation and
                // the sync command are skipped, yet CheckStateBeforeSave still reconciles the
                // record's flags with the database.
                this.PrepareToSaveSync(mEntity);
                return SaveInternal(mEntity as T, false, false);
            });
        }

        void ISyncDataLogic.SaveSyncCommand<TSyncRec, TRepSyncRec>(TSyncRec mEntity, TRepSyncRec repository)
        {
            var syncCommand = new SyncCommandImp<TSyncRec, TRepSyncRec>(repository);
            syncCommand.Save(mEntity);
        }

        /// <summary>
        /// Empty by default; subclasses override it to adjust an incoming sync record before it is
        /// stored.
        /// </summary>
        protected virtual void PrepareToSaveSync<TSyncRec>(TSyncRec mEntity) 
        {
        }
    }
}
