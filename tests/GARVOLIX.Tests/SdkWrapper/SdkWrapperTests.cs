/*
 * Exercises the SDK wrapper's device-free conversions. It covers casts between DateTime and each
 * wrapper time struct, DhClient's login error texts, XmClient turning error codes into typed
 * exceptions, and the fixed byte array behind NetDvrDeviceCfgV40's name properties. It also checks
 * enum aliases that must carry the same numeric codes as the names they duplicate.
 */
using System;
using GARVOLIX.SdkWrapper;
using GARVOLIX.SdkWrapper.Dahua;
using GARVOLIX.SdkWrapper.Hik;
using GARVOLIX.SdkWrapper.Sunell;
using GARVOLIX.SdkWrapper.XM;
using Xunit;

namespace GARVOLIX.Tests.SdkWrapper
{
    public class SdkWrapperTests
    {
        [Fact]
        public void DahuaTimeCarriesADateToTheSecondAndBack()
        {
            // The 500 ms are dropped, because the struct keeps only whole seconds, so converting
            // back gives 14:07:09 exactly.
            NetTime netTime = new DateTime(2024, 3, 5, 14, 7, 9, 500);

            Assert.Equal(new uint[] { 2024, 3, 5, 14, 7, 9 },
                new[] { netTime.Year, netTime.Month, netTime.Day, netTime.Hour, netTime.Minute, netTime.Second });
            Assert.Equal(new DateTime(2024, 3, 5, 14, 7, 9), (DateTime)netTime);
            // A default NetTime has year, month and day zero, which DateTime's constructor rejects
            // with ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => (DateTime)new NetTime());
        }

        [Fact]
        public void HikAndSunellTimesConvertTheSameWay()
        {
            var dateTime = new DateTime(2023, 12, 31, 23, 59, 58);

            // Each struct must give back the same DateTime after a round trip; the last seconds of
            // a year show whether any field is off by one.
            Assert.Equal(dateTime, (DateTime)(NetDvrTime)dateTime);
            Assert.Equal(dateTime, (DateTime)(TimeStruct)dateTime);
        }

        [Fact]
        public void DahuaLoginErrorsHaveTheirOwnTexts()
        {
            // Code 0 yields no message. Codes 8 and 9 share one text, and 11 and the unlisted 99
            // share another.
            Assert.Null(DhClient.GetLoginErrorMessage(0));
            Assert.False(string.IsNullOrEmpty(DhClient.GetLoginErrorMessage(1)));
            Assert.NotEqual(DhClient.GetLoginErrorMessage(1), DhClient.GetLoginErrorMessage(2));
            Assert.Equal(DhClient.GetLoginErrorMessage(8), DhClient.GetLoginErrorMessage(9));
            Assert.Equal(DhClient.GetLoginErrorMessage(11), DhClient.GetLoginErrorMessage(99));
        }

        [Fact]
        public void XmErrorCodesBecomeTypedExceptions()
        {
            // Neither 0 nor 1 produces an exception.
            Assert.Null(XmClient.GetExceptionFromErrorCode(0));
            Assert.Null(XmClient.GetExceptionFromErrorCode(1));

            var wrongPassword = XmClient.GetExceptionFromErrorCode(-11301);
            Assert.IsType<GarvolixVssSdkWrapperAuthenticationException>(wrongPassword);
            Assert.Equal(-11301, wrongPassword.ErrorNumber);
            Assert.Equal(Vendors.XM, wrongPassword.Vendor);

            var unknown = XmClient.GetExceptionFromErrorCode(-12345);
            // The type is compared exactly: an unknown code gives the base exception rather than a
            // subclass, and its message contains the code.
            Assert.Equal(typeof(GarvolixVssSdkWrapperException), unknown.GetType());
            Assert.Contains("-12345", unknown.Message);
        }

        [Fact]
        public void HikDeviceNameFillsItsFixedField()
        {
            // The name property writes into this preallocated 32-byte array.
            var config = new NetDvrDeviceCfgV40 { sDVRName = new byte[32] };

            config.DvrName = "Камера 1";

            Assert.Equal("Камера 1", config.DvrName);
            // The test expects one byte per character: the eight characters fill bytes 0 to 7, and
            // byte 8 is the zero that ends the text.
            Assert.Equal(0, config.sDVRName[8]);
            // On a default struct, whose byte arrays are unset, DevTypeName reads as an empty
            // string instead of failing.
            Assert.Equal(string.Empty, new NetDvrDeviceCfgV40().DevTypeName);
        }

        [Fact]
        public void NamesUsedByThePluginsSendTheSdkCodes()
        {
            // Each alias used by the plugins must equal the SDK name or numeric code it stands
            // for, so either spelling sends the same value.
            Assert.Equal(DhTimeZone.TimeZone3, DhTimeZone.GMTm3M);
            Assert.Equal(DhTimeZone.TimeZone20, DhTimeZone.GMTp1V);
            Assert.Equal(13, (int)DhPtzCommands.DH_EXTPTZ_FUNCMENU_CONTROL);
            Assert.Equal(39, (int)HikPtzCommand.GOTO_PRESET);
            Assert.Equal(1u, (uint)DevConfigCommand.SystemInfo);
            Assert.Equal(290, (int)TimeZoneType.UTC_3);
            Assert.Equal(SdkConfigType.E_SDK_CONFIG_SYS_TIME, SdkConfigType.SDK_TIME);
        }
    }
}
