using System;
using System.Linq;
using GARVOLIX.Integration;
using GARVOLIX.IntegrationInterface.Exceptions;
using GARVOLIX.IntegrationInterface.XmlSchemas;
using GARVOLIX.IntegrationSupport.Helpers;
using GARVOLIX.MarshalObjects.Marshal.Device;
using Xunit;

namespace GARVOLIX.Tests.Integration
{
    public class IntegrationAnswerTests
    {
        [Fact]
        public void EveryErrorCodeAndSuccessIsAnsweredWithItsText()
        {
            // ActionHelper answers a failed request with MessageHolder.GetMessage(ex.Code), a
            // refused login with MessageIncorectPassword and a success with the text of the reply type.
            MessageRegister.FillMessageHolder();

            var codes = typeof(IntegrationBaseException).Assembly.GetTypes()
                .Where(t => typeof(IntegrationBaseException).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => ((IntegrationBaseException)Activator.CreateInstance(t)).Code);
            Assert.All(codes, code => Assert.False(string.IsNullOrEmpty(MessageHolder.Instance.GetMessage(code)), code.ToString()));
            Assert.False(string.IsNullOrEmpty(MessageHolder.Instance.GetMessage(MessageEnum.MessageError.MessageIncorectPassword)));
            Assert.False(string.IsNullOrEmpty(MessageHolder.Instance.GetMessage(typeof(SessionInitialiazationOut))));
        }

        [Theory]
        [InlineData(MarshalDeviceStatuses.Connected, DeviceStatus.Connected)]
        [InlineData(MarshalDeviceStatuses.NotAvailable, DeviceStatus.Error)]
        public void PerimeterReportsDeviceStatusInProtocolTerms(MarshalDeviceStatuses status, DeviceStatus expected)
        {
            Assert.Equal(expected, status.ConvertTo());
        }
    }
}
