/*
 * Holds one SDK login session to a Sunell device: the handle returned by
 * SunellSdkImplementor.Login, the online flag and the last login error. StartLoginAttempt records
 * SDK wrapper failures instead of throwing and then signals that the connection is established in
 * both cases, so listeners read IsOnline and Error to learn the outcome. The device's Disconnect
 * and Reconnect events drive the connection Status. Alarm subscription is passed to the
 * implementor for the coupled device.
 */
using System;

using GARVOLIX.SdkWrapper;

namespace GARVOLIX.SdkEntities.DeviceOriented.Sunell
{
    internal sealed class SunellDeviceConnection : DeviceConnection
    {
        int _nHandle;
        bool _isOnline;
        string _errorMessage;

        int _error;
        /// <summary>
        /// Конструктор подключения к регистратору вендора Sunell
        /// </summary>
        /// <param name="device">Регистратор</param>
        internal SunellDeviceConnection(Device device)
            : base(device)
        {
            // Subscribed in the constructor, so Status follows the device from creation on.
            device.Disconnect += DeviceOnDisconnect;
            device.Reconnect += DeviceOnReconnect;
        }

        void DeviceOnReconnect(object sender, EventArgs eventArgs)
        {
            Status = DeviceStatuses.Connected;
        }

        void DeviceOnDisconnect(object sender, EventArgs eventArgs)
        {
            Status = DeviceStatuses.NotAvailable;
        }

        protected override SdkImplementor Imp
        {
            get { return SunellSdkImplementor.Instance; }
        }

        internal int NHandle
        {
            get { return _nHandle; }
        }

        public override bool IsOnline
        {
            get { return _isOnline; }
        }

        public override int Error
        {
            get { return _error; }
        }

        /// <summary>
        /// Stores the new handle but leaves IsOnline unchanged and returns null.
        /// </summary>
        internal override object Login()
        {
            _nHandle = ((SunellSdkImplementor)Imp).Login(CoupledDevice.IP, (ushort)CoupledDevice.Port,
                                                         CoupledDevice.UserName, CoupledDevice.Password);

            
            return null;
        }

        protected override void LogoutAttempt()
        {
            try
            {
                Imp.Logout(NHandle);
                // IsOnline is cleared only when Logout returns normally.
                _isOnline = false;
            }
            finally
            {
                // The handle is cleared whether or not logout throws; an error is passed on.
                _nHandle = 0;
            }
        }

        protected override void StartLoginAttempt()
        {
            try
            {
                _nHandle = ((SunellSdkImplementor)Imp).Login(CoupledDevice.IP, (ushort)CoupledDevice.Port,
                                                         CoupledDevice.UserName, CoupledDevice.Password);
                _isOnline = true;

            }
            catch (GarvolixVssSdkWrapperException garvolixVssSdkWrapperException)
            {
                // Only GarvolixVssSdkWrapperException is caught; its message and number stay in
                // the fields for GetLoginErrorMessage and Error, and a later successful attempt
                // does not reset them. Any other exception propagates and skips
                // OnConnectionEstablished.
                _errorMessage = garvolixVssSdkWrapperException.Message;
                _error = garvolixVssSdkWrapperException.ErrorNumber;
                _isOnline = false;
            }
            // Raised both on success and after a caught failure.
            OnConnectionEstablished(); //Подключение к устройству
        }

        protected override string GetLoginErrorMessage()
        {
            return _errorMessage;   
        }

        protected override void SubscribeToAlarmAttempt()
        {
            ((SunellSdkImplementor)Imp).SubscribeToAlarm(CoupledDevice);
        }

        protected override void UnSubscribeFromAlarmAttempt()
        {
            ((SunellSdkImplementor)Imp).UnSubscribeFromAlarm(CoupledDevice);
        }

        public override string ToString()
        {
            return string.Format(
                "_nHandle={0}", NHandle);
        }
    }
}
