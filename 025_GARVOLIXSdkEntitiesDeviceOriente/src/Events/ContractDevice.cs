/*
 * Holds the Code Contracts conditions for IDevice: the ContractClassFor attribute binds it to the
 * interface, and when contract rewriting is enabled the conditions in its bodies are applied to
 * every IDevice implementation. The default return values exist only so the bodies compile; they
 * are not device behavior. Only the checked members have bodies, and everything else is declared
 * abstract so that the class still implements IDevice without adding conditions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.SdkEntities.DeviceOriented;

namespace GARVOLIX.SdkEntities.Events
{
    /// <summary>
    /// Contract checks of <see cref="IDevice"/>: a device always hands out its collections, its
    /// factory and vendor, and StartLogin always returns the connection it starts. Members without
    /// a check stay abstract.
    /// </summary>
    [ContractClassFor(typeof(IDevice))]
    internal abstract class ContractDevice : IDevice
    {
        public MarshalVendor Vendor
        {
            get
            {
                // Only the returned value is checked; an implementation returning null breaks the
                // postcondition when runtime contract checking is on.
                Contract.Ensures(Contract.Result<MarshalVendor>() != null);
                return default(MarshalVendor);
            }
        }

        public IEnumerable<IChannel> Channels
        {
            get
            {
                // Non-null is all that is required, so an empty sequence of channels satisfies the
                // postcondition.
                Contract.Ensures(Contract.Result<IEnumerable<IChannel>>() != null);
                return default(IEnumerable<IChannel>);
            }
        }

        public IEnumerable<DeviceConnection> DeviceConnections
        {
            get
            {
                // As with Channels, a device without connections must return an empty sequence
                // rather than null.
                Contract.Ensures(Contract.Result<IEnumerable<DeviceConnection>>() != null);
                return default(IEnumerable<DeviceConnection>);
            }
        }

        public VendorFactory Factory
        {
            get
            {
                Contract.Ensures(Contract.Result<VendorFactory>() != null);
                return default(VendorFactory);
            }
        }

        public DeviceConnection StartLogin(bool performOnlyOneAttempt = false)
        {
            // The postcondition holds for both values of performOnlyOneAttempt, so even with true
            // a connection object, not null, must come back.
            Contract.Ensures(Contract.Result<DeviceConnection>() != null);
            return default(DeviceConnection);
        }

        /// <summary>
        /// The abstract members carry no conditions, so implementations get no checks for them from
        /// this class.
        /// </summary>
        public abstract event PropertyChangedEventHandler PropertyChanged;
        public abstract string IP { get; set; }
        public abstract string Mac { get; set; }
        public abstract int Port { get; set; }
        public abstract string UserName { get; set; }
        public abstract string Password { get; set; }
        public abstract string DeviceId { get; }
        public abstract DeviceStatuses Status { get; set; }
        public abstract byte AlarmInPortNum { get; }
        public abstract byte AlarmOutPortNum { get; }
        public abstract byte ChannelNum { get; }
        public abstract byte[] Serial { get; }
        public abstract DeviceTypes DeviceType { get; }
        public abstract string Name { get; set; }
        public abstract string ModelName { get; }
        public abstract bool PtzEnabled { get; }
        public abstract Guid DeviceGuid { get; }
        public abstract string Message { get; }
        public abstract bool HasLocalRecords { get; }
        public abstract int Id { get; }
        public abstract void Authorize();
        public abstract void TestConnection();
        public abstract void Close();
        public abstract void StartAuthorize(bool performOnlyOneAttempt = false);
        public abstract event EventHandler<AuthorizationCompletedEventArgs> AuthorizationCompleted;
        public abstract void Logout(bool whetherRemoveConnections = false);
        public abstract void StartUpdateChannelNames();
        public abstract event EventHandler ChannelNamesUpdated;
        public abstract event EventHandler<DeviceStatusChangedEventArgs> DeviceStatusChanged;
        public abstract StreamTypes ExtraStreamNum { get; }
        public abstract DateTime? AdditionDate { get; }
        public abstract DateTime? RemovalDate { get; set; }
        public abstract List<string> GetChannelNames();
        public abstract void StartReconnect();
        public abstract event EventHandler Disconnect;
        public abstract event EventHandler Reconnect;
        public abstract event EventHandler VideoStreamLost;
        public abstract event EventHandler VideoStreamRecovery;
    }
}
