using System;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.StreamsSettings;
using GARVOLIX.TaskServer.BusinessLogic.ConfigClient.Interfaces;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.BusinessLogic.ConfigClient
{
    /// <summary>
    /// Stream settings of the current server, kept in one record like the snapshot settings:
    /// reading with nothing stored gives an unsaved default, and each single-value save creates
    /// the record first when it is missing.
    /// </summary>
    internal class StreamsSettingsImp : BusinessLogicBaseImp<MarshalStreamsSettings, IStreamsSettingsRepository, IValidator<MarshalStreamsSettings>>, IStreamsSettingsImp
    {
        public MarshalStreamsSettings Get()
        {
            var data = _repository.Get() ?? CreateStreamsSettings();
            FillData(data);
            return data;
        }

        public void SaveSelectMainStream(bool flag)
        {
            CreateDefaultIfNeed();
            _repository.SaveSelectMainStream(flag);
        }

        public void SaveSelectAdditionalStream(bool flag)
        {
            CreateDefaultIfNeed();
            _repository.SaveSelectAdditionalStream(flag);
        }

        public void SaveNumberOpenCells(int count)
        {
            CreateDefaultIfNeed();
            _repository.SaveNumberOpenCells(count);
        }

        /// <summary>
        /// The settings have no child data to load.
        /// </summary>
        protected override void FillData(MarshalStreamsSettings mEntity, bool isLoadChild = true)
        {
        }

        /// <summary>
        /// Default: neither stream switch set and no cell count, i.e. the main stream is used.
        /// </summary>
        private MarshalStreamsSettings CreateStreamsSettings()
        {
            var settings = new MarshalStreamsSettings(ServerNodeParameters.Instance.CurrentServer);
            settings.Guid = Guid.NewGuid();
            settings.IsCreated = true;
            return settings;
        }

        private void CreateDefaultIfNeed()
        {
            if (_repository.Get() != null)
            {
                return;
            }

            Save(CreateStreamsSettings());
        }
    }
}
