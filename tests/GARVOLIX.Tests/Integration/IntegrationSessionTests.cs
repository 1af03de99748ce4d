using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;
using GARVOLIX.Integration;
using GARVOLIX.Integration.Helpers;
using GARVOLIX.Integration.Holders;
using GARVOLIX.Integration.WCF;
using GARVOLIX.IntegrationInterface.Exceptions;
using GARVOLIX.IntegrationInterface.XmlSchemas;
using GARVOLIX.IntegrationInterface.XmlSchemas.Alarm;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;
using GARVOLIX.IntegrationSupport.Session;
using GARVOLIX.TaskServer.Core.MultiNodes.Configuration;
using Xunit;

namespace GARVOLIX.Tests.Integration
{
    public class IntegrationSessionTests
    {
        private const string Schemas = "http://schemas.datacontract.org/2004/07/GARVOLIX.IntegrationInterface.XmlSchemas";
        private const string Common = Schemas + ".Common";

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Posts a SOAP request as an outside system writes it, and reads the answer (compressed or not).</summary>
        private static XDocument Post(string url, string action, string body)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            request.Headers.Add("SOAPAction", "\"http://tempuri.org/IIntegration/" + action + "\"");
            byte[] bytes = Encoding.UTF8.GetBytes("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>" + body + "</s:Body></s:Envelope>");
            using (var stream = request.GetRequestStream())
                stream.Write(bytes, 0, bytes.Length);

            using (var response = (HttpWebResponse)request.GetResponse())
            using (var stream = response.GetResponseStream())
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                var data = memory.ToArray();
                if (data.Length > 1 && data[0] == 0x1f && data[1] == 0x8b)
                    data = new GZipStream(new MemoryStream(data), CompressionMode.Decompress).ReadAllBytes();
                return XDocument.Parse(Encoding.UTF8.GetString(data));
            }
        }

        [Fact]
        public void XmlRequestOverHttpIsParsedPerTheSchemaAndAnsweredWithTheSessionError()
        {
            // What Starter.Start does once the server's configuration enables HTTP integration.
            MessageRegister.FillMessageHolder();
            IntegrationServiceHolder.Instance.Clear();
            WcfRegister.FillWcfServiceHolder();
            var config = new IntegrationElement { Protocol = "http", Ip = "127.0.0.1", Port = (ushort)FreePort(), IsEnabled = true };
            // Opened off the test thread, so the hosts don't dispatch calls through xunit's synchronization context.
            var hosts = System.Threading.Tasks.Task.Run(() => IntegrationServiceHolder.Instance.Select(item => item.OpenHost(item, config)).ToList()).Result;
            try
            {
                var session = Guid.NewGuid();
                var requestId = Guid.NewGuid();
                var answer = Post("http://127.0.0.1:" + config.Port + "/Integration", "SessionKeepAlive",
                    "<SessionKeepAlive xmlns=\"http://tempuri.org/\"><document xmlns:c=\"" + Common + "\">"
                    + "<c:Header><c:Request>" + requestId + "</c:Request><c:Session>" + session + "</c:Session></c:Header>"
                    + "</document></SessionKeepAlive>");

                XNamespace c = Common;
                var header = answer.Descendants(c + "Header").Single();
                Assert.Equal(session, Guid.Parse(header.Element(c + "Session").Value));
                Assert.Equal(requestId, Guid.Parse(header.Element(c + "Request").Value));
                Assert.Equal((int)MessageEnum.MessageError.ErrorSessionNotExist, (int)header.Descendants(c + "Code").Single());
            }
            finally
            {
                hosts.ForEach(h => h.Abort());
                IntegrationServiceHolder.Instance.Clear();
            }
        }

        [Fact]
        public void OpenSessionIsAnsweredUntilItIsClosed()
        {
            MessageRegister.FillMessageHolder();
            var session = Guid.NewGuid();
            SessionClient.Instance.Create(session, "operator");
            var helper = new ActionHelper<AlarmRuleCheckExistIn, AlarmRuleCheckExistOut>();
            Func<Func<AlarmRuleCheckExistIn, AlarmRuleCheckExistOut, AlarmRuleCheckExistOut>, HeaderResponseMessage> ask =
                func => helper.Execute(new AlarmRuleCheckExistIn { Header = new HeaderRequest { Session = session, Request = Guid.NewGuid() } }, func).Header.HeaderResponseMessage;

            Assert.Equal(0, ask((d, r) => r).Code);
            var refused = ask((d, r) => { throw new AlarmRuleNotExistException(); });
            Assert.Equal(new AlarmRuleNotExistException().Code, refused.Code);
            Assert.Equal(MessageHolder.Instance.GetMessage(refused.Code), refused.Information);
            Assert.Equal(1000, ask((d, r) => { throw new InvalidOperationException("broken"); }).Code);

            SessionClient.Instance.KeepAlive(session);
            Assert.Equal("operator", SessionClient.Instance.GetLogin(session));
            SessionClient.Instance.Remove(session);
            Assert.Equal((int)MessageEnum.MessageError.ErrorSessionNotExist, ask((d, r) => r).Code);
        }
    }

    internal static class StreamReadExtension
    {
        public static byte[] ReadAllBytes(this System.IO.Stream stream)
        {
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }
    }
}
