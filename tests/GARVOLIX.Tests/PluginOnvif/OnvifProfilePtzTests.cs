using System.IO;
using System.Xml.Serialization;
using GARVOLIX.Plugin5.MediaManagment;
using GARVOLIX.Plugin5.Onvif.Core;
using Xunit;

namespace GARVOLIX.Tests.PluginOnvif
{
    /// <summary>
    /// PTZ support as the plug-in judges it from a media profile the device returns.
    /// </summary>
    public class OnvifProfilePtzTests
    {
        /// <summary>
        /// A PTZ camera's profile lists its video analytics configuration before the PTZ one (the
        /// schema's order); the PTZ configuration is still read, so PTZ counts as enabled.
        /// </summary>
        [Fact]
        public void PtzIsEnabledWhenTheProfileAlsoCarriesAnalytics()
        {
            const string xml =
                "<Profiles xmlns='http://www.onvif.org/ver10/media/wsdl' xmlns:tt='http://www.onvif.org/ver10/schema' token='Profile_1' fixed='true'>" +
                "<tt:Name>mainStream</tt:Name>" +
                "<tt:VideoSourceConfiguration token='VSC'><tt:Name>VSC</tt:Name><tt:UseCount>2</tt:UseCount><tt:SourceToken>VS_1</tt:SourceToken></tt:VideoSourceConfiguration>" +
                "<tt:VideoAnalyticsConfiguration token='VAC'><tt:Name>VAC</tt:Name><tt:UseCount>2</tt:UseCount>" +
                "<tt:AnalyticsEngineConfiguration/><tt:RuleEngineConfiguration/></tt:VideoAnalyticsConfiguration>" +
                "<tt:PTZConfiguration token='PTZ'><tt:Name>PTZ</tt:Name><tt:UseCount>2</tt:UseCount><tt:NodeToken>PTZNODE</tt:NodeToken></tt:PTZConfiguration>" +
                "</Profiles>";
            var serializer = new XmlSerializer(typeof(Profile), new XmlRootAttribute("Profiles") { Namespace = "http://www.onvif.org/ver10/media/wsdl" });
            var profile = (Profile)serializer.Deserialize(new StringReader(xml));

            Assert.True(new PtzService().GetIsEnabled(null, null, profile));
        }
    }
}
