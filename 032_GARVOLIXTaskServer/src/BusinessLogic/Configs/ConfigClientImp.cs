/*
 * Manages client configs, each keyed by a string in its IP field that may hold an address or a
 * workplace name. Save upserts by that string, GetByClientIP finds one within a config system, and
 * IsRegistered checks all stored strings. Adding a config also creates its user-window configs.
 * Removing one first deletes its window configs, alarm-template links and auto-login records, then
 * deletes the config and raises a ConfigClientEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.ConfigWindows;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.AutoLoginClient;
using GARVOLIX.Repository.Interfaces.Configs;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Templates;
using GARVOLIX.TaskServer.BusinessLogic.ConfigClient.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.ConfigWindows.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Tasks.Events;

namespace GARVOLIX.TaskServer.BusinessLogic.Configs
{
    /// <summary>
    /// Реализация бизнес-логики для clientConfigs
    /// </summary>
    internal class ConfigClientImp : BusinessLogicBaseImp<MarshalConfigClient,
        IConfigClientRepository,
        IValidator<MarshalConfigClient>>,
        IConfigClientImp
    {
        #region Реализация IConfigClientImp

        /// <summary>
        /// Сохраняет IP клиента
        /// </summary>
        /// <param name="configSystemGuid">guid системной конфигурации(идентификатор системы!!)</param>
        /// <param name="clientIp">IP адрес клиента</param>
        /// <returns></returns>
        public Guid Save(Guid configSystemGuid, string clientIp)
        {
            // The lookup by IP is not limited to a config system, so an existing client is moved
            // to configSystemGuid instead of being duplicated.
            var mEntity = _repository.GetByIp(clientIp);

            if (mEntity != null)
            {
                mEntity.ConfigSystemGuid = configSystemGuid;
                mEntity.SetEdited();
            }
            else
            {
                mEntity = new MarshalConfigClient
                {
                    IsCreated = true,
                    Guid = Guid.NewGuid(),
                    ConfigSystemGuid = configSystemGuid,
                    IP = clientIp
                };
            }
            //настройки сохраняются на уровне window
            return Save(mEntity);
        }

        /// <summary>
        /// Возвращает список ip клиентов
        /// </summary>
        /// <returns></returns>
        public List<string> GetClientIps()
        {
            return _repository.GetAll().Select(mClientLocation => mClientLocation.IP).ToList();
        }
        /// <summary>
        /// Поиск конфигов по конфигу системы
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public List<MarshalConfigClient> GetByConfigSystem(Guid guid)
        {
            return _repository.GetByConfigSystem(guid);
        }

        /// <summary>
        /// Получает конфигурацию клиента по IP адресу клиента
        /// </summary>
        /// <param name="configSystemGuid"></param>
        /// <param name="ip">IP адрес клиента</param>
        /// <returns>Конфигурацию клиента</returns>
        public MarshalConfigClient GetByClientIP(Guid configSystemGuid, string ip)
        {
            List<MarshalConfigClient> marshalConfigClients = GetByConfigSystem(configSystemGuid);
            // Matching is ordinal and case-insensitive, so "PC-01" finds a config stored as
            // "pc-01". With no match the result is null, which callers treat as "not registered".
            return marshalConfigClients.FirstOrDefault(cc => cc.IP.Equals(ip, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Проверяет был ли зарегистрирован артефакт с указанным IP
        /// </summary>
        /// <param name="ip">IP-адрес артефакта</param>
        /// <param name="workplaceName">Имя устройства</param>
        /// <returns></returns>
        public bool IsRegistered(string ip, string workplaceName)
        {
            // The search covers configs from every config system, and a match on either the IP or
            // the workplace name counts as registered.
            return GetClientIps().Any(item => string.Equals(item, ip, StringComparison.InvariantCultureIgnoreCase)
                                              || string.Equals(item, workplaceName, StringComparison.InvariantCultureIgnoreCase));
        }

        #endregion
        //Добавляет сущность, если не существует
        protected override void AddEntityInternal(MarshalConfigClient mEntity)
        {
            // An entity whose IP is already stored is skipped silently, and no window configs are
            // created for it.
            if (_repository.IsExist(mEntity.IP))
                return;
            
            _repository.Create(mEntity);
            IoCServiceServer.Instance.Get<IConfigUserWindowImp>().AddForConfigClient(mEntity);
        }

        //Удаляет сущность
        protected override void RemoveEntityInternal(MarshalConfigClient mEntity)
        {
            //удаляем только если сущность у нас есть
            if (!_repository.IsExist(mEntity.IP))
                return;
            // Dependents are removed before the config row itself, so nothing is left pointing to
            // a deleted client.
            IoCServiceServer.Instance.Get<IConfigUserWindowImp>().DeleteForConfigClient(mEntity);
            IoCServiceServer.Instance.Get<IAlarmTemplateImp>().DeleteConfigClient(mEntity.Guid);

			IoCServiceServer.Instance.Get<IAutoLoginClientImp>().RemoveForClient(mEntity.Guid);

            _repository.Delete(mEntity);
          
            // The event is raised only after the delete, so listeners see the config already
            // removed.
            var relatedChangeEvent = new ConfigClientEvent(ServerNodeParameters.Instance.CurrentServer, mEntity);
            EventHolder.Instance.RaiseEvent(relatedChangeEvent);
        }

        /// <summary>
        /// Client configs have no child data to load.
        /// </summary>
        protected override void FillData(MarshalConfigClient mEntity, bool isLoadChild = true)
        {
        }
    }
}
