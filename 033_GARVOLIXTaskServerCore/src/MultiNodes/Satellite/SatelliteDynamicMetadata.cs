using GARVOLIX.Task.Core.NodeBase.Base;

namespace GARVOLIX.TaskServer.Core.MultiNodes.Satellite
{
    /// <summary>
    /// Динамическая метадата стрелая
    /// </summary>
    public class SatelliteDynamicMetadata : SatelliteMetadata, ISatelliteDynamicMetadata
    {
        /// <summary>
        /// Необходимость запуска регистрации
        /// </summary>
        public bool IsWaitRun { get; set; }

        private bool _isActive;

        /// <summary>
        /// Активен
        /// </summary>
        public override bool IsActive
        {
            get { return _isActive; }
            set
            {
                // Activation ends the wait for registration.
                if (IsWaitRun && value) //если активируем а пока еще не успели сделать этого, то значит IsWaitRun должен быть false
                    IsWaitRun = false;
                // Reactivation resets the exception count, so CanRemove starts over.
                if (value)
                    _countException = 0;
                _isActive = value;
            }
        }
        private int _countException;

        private readonly int _vendorId;
        public int VendorId
        {
            get { return _vendorId; }
        }

        public SatelliteDynamicMetadata(string protocol, string ip, ushort port, string role, int vendorId)
            : base(protocol, ip, port, role)
        {
            this._vendorId = vendorId;
            IsWaitRun = true;
            // The address is set to the server id created by the base class.
            Address = ServerId;
        }

        /// <summary>
        /// Количество исключений, которое допускается для активного стрелая
        /// </summary>
        /// <returns></returns>
        public bool CanRemove()
        {
            // True only when the count is exactly 1; after a second exception without reactivation
            // it is false again.
            return _countException == 1;
        }

        /// <summary>
        /// Увеличить количество исключений
        /// </summary>
        public void IncreaseCommunicationException()
        {
            _countException++;
        }
    }
}
