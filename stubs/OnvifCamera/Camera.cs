// Stand-in for an ONVIF camera (a device, not rebuilt). It answers over HTTP the SOAP 1.2 operations
// that plug-in 022 (GARVOLIX.Plugin5.Onvif) sends, and no others, from a small state it keeps: users,
// clock, two media profiles on one video source, their encoder settings, PTZ presets and position,
// and pull-point subscriptions that receive motion events. Every request but GetSystemDateAndTime
// must carry the WS-Security UsernameToken digest of a user it knows; otherwise it answers the
// NotAuthorized fault. Its stream is served by RtspServer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace GARVOLIX.OnvifCamera
{
    /// <summary>
    /// Each SOAP request runs on a pool thread and is answered under one lock, picked by its body
    /// element's name. Failures become SOAP 1.2 faults sent with status 400 for Sender and 500
    /// otherwise. The PTZ position is brought up to date from speed and elapsed time only when it
    /// is read or changed. Motion changes queue an event on every live pull point and wake any
    /// PullMessages that is waiting. All state lives in this object and is lost when it goes, and
    /// Start must be called before it answers.
    /// </summary>
    public sealed class Camera : IDisposable
    {
        private static readonly XNamespace S = "http://www.w3.org/2003/05/soap-envelope";
        private static readonly XNamespace Tt = "http://www.onvif.org/ver10/schema";
        private static readonly XNamespace Tds = "http://www.onvif.org/ver10/device/wsdl";
        private static readonly XNamespace Trt = "http://www.onvif.org/ver10/media/wsdl";
        private static readonly XNamespace Tptz = "http://www.onvif.org/ver20/ptz/wsdl";
        private static readonly XNamespace Tev = "http://www.onvif.org/ver10/events/wsdl";
        private static readonly XNamespace Wsnt = "http://docs.oasis-open.org/wsn/b-2";
        private static readonly XNamespace Wsa = "http://www.w3.org/2005/08/addressing";
        private static readonly XNamespace Ter = "http://www.onvif.org/ver10/error";
        private static readonly XNamespace Wsse = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        private static readonly XNamespace Wsu = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";
        private const string PasswordDigest = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordDigest";
        private const string VideoSource = "VideoSource_1";
        private const string PtzConfigurationToken = "PTZ_1";

        private readonly object _lock = new object();
        private readonly HttpListener _listener = new HttpListener();
        private readonly RtspServer _rtsp;
        private readonly int _httpPort;
        private readonly int _motionSeconds;
        private Timer _motionTimer;

        private readonly Dictionary<string, User> _users = new Dictionary<string, User>();
        private TimeSpan _clockOffset;
        private string _dateTimeType = "Manual", _timeZone = "UTC0";
        private bool _daylightSavings;
        private string[] _ntpServers = new string[0];

        private readonly List<Encoder> _encoders = new List<Encoder>
        {
            new Encoder { Token = "Profile_1", Width = 1280, Height = 720, FrameRate = 25, Bitrate = 4096, GovLength = 50, H264Profile = "High" },
            new Encoder { Token = "Profile_2", Width = 640, Height = 360, FrameRate = 15, Bitrate = 512, GovLength = 30, H264Profile = "Main" },
        };

        private readonly List<Preset> _presets = new List<Preset>
        {
            new Preset("1", "Home", 0, 0, 0),
            new Preset("2", "Gate", -0.5f, 0.2f, 0.3f),
            new Preset("3", "Parking", 0.7f, -0.4f, 0.6f),
        };
        private float _pan, _tilt, _zoom, _panSpeed, _tiltSpeed, _zoomSpeed;
        private DateTime _moveStart, _moveEnd;

        private readonly Dictionary<int, Subscription> _subscriptions = new Dictionary<int, Subscription>();
        private int _lastSubscription;
        private bool _motion;

        public Camera(int httpPort, string user, string password, int rtspPort, int motionSeconds)
        {
            _httpPort = httpPort;
            _motionSeconds = motionSeconds;
            _users[user] = new User { Password = password, Level = "Administrator" };
            _rtsp = new RtspServer(rtspPort, () => _encoders[0]);
            _listener.Prefixes.Add(string.Format("http://*:{0}/", httpPort));
        }

        public int RtspPort
        {
            get { return _rtsp.Port; }
        }

        /// <summary>
        /// Pan, tilt and zoom where the head is now (moving ones included).
        /// </summary>
        public float[] Position
        {
            get
            {
                lock (_lock)
                {
                    Settle();
                    return new[] { _pan, _tilt, _zoom };
                }
            }
        }

        /// <summary>
        /// The first profile's encoder resolution, width and height, as set last.
        /// </summary>
        public int[] Resolution
        {
            get
            {
                lock (_lock)
                {
                    return new[] { _encoders[0].Width, _encoders[0].Height };
                }
            }
        }

        public void Start()
        {
            _listener.Start();
            _rtsp.Start();
            new Thread(Listen) { IsBackground = true, Name = "OnvifCamera" }.Start();
            if (_motionSeconds > 0)
            {
                var period = TimeSpan.FromSeconds(_motionSeconds);
                _motionTimer = new Timer(s => SetMotion(!_motion), null, period, period);
            }
        }

        /// <summary>
        /// The motion detector's state; a change is queued as an event for every live pull point.
        /// </summary>
        public void SetMotion(bool isMotion)
        {
            lock (_lock)
            {
                if (_motion == isMotion)
                {
                    return;
                }
                _motion = isMotion;
                Console.WriteLine("Motion {0}", isMotion);
                DropEndedSubscriptions();
                foreach (var subscription in _subscriptions.Values)
                {
                    subscription.Messages.Enqueue(MotionMessage(isMotion));
                }
                Monitor.PulseAll(_lock);
            }
        }

        public void Dispose()
        {
            if (_motionTimer != null)
            {
                _motionTimer.Dispose();
            }
            _listener.Close();
            _rtsp.Dispose();
            lock (_lock)
            {
                Monitor.PulseAll(_lock);
            }
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(state => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            int status = 200;
            XElement answer;
            try
            {
                var envelope = XDocument.Load(context.Request.InputStream).Root;
                var request = envelope.Element(S + "Body").Elements().First();
                if (request.Name != Tds + "GetSystemDateAndTime" && !IsAuthorized(envelope.Element(S + "Header")))
                {
                    throw new SoapFault("Sender", "NotAuthorized", "Sender not authorized");
                }
                Console.WriteLine(request.Name.LocalName);
                answer = Answer(request, context.Request);
            }
            catch (Exception exception)
            {
                var fault = exception as SoapFault ?? new SoapFault("Sender", "InvalidArgVal", exception.Message);
                status = fault.Code == "Sender" ? 400 : 500;
                answer = new XElement(S + "Fault",
                    new XElement(S + "Code", new XElement(S + "Value", "s:" + fault.Code),
                        new XElement(S + "Subcode", new XElement(S + "Value", "ter:" + fault.Subcode))),
                    new XElement(S + "Reason", new XElement(S + "Text", new XAttribute(XNamespace.Xml + "lang", "en"), fault.Message)));
            }

            var reply = new XElement(S + "Envelope",
                new XAttribute(XNamespace.Xmlns + "s", S), new XAttribute(XNamespace.Xmlns + "tt", Tt),
                new XAttribute(XNamespace.Xmlns + "ter", Ter), new XAttribute(XNamespace.Xmlns + "wsnt", Wsnt),
                new XElement(S + "Body", answer));
            var bytes = Encoding.UTF8.GetBytes(reply.ToString(SaveOptions.DisableFormatting));
            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/soap+xml; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client has gone.
            }
        }

        /// <summary>
        /// UsernameToken profile: Password = Base64(SHA1(nonce + created + password)) of a known user.
        /// </summary>
        private bool IsAuthorized(XElement header)
        {
            var token = header == null ? null : header.Descendants(Wsse + "UsernameToken").FirstOrDefault();
            if (token == null)
            {
                return false;
            }
            var password = token.Element(Wsse + "Password");
            User user;
            lock (_lock)
            {
                if (!_users.TryGetValue((string)token.Element(Wsse + "Username") ?? "", out user))
                {
                    return false;
                }
            }
            if (password == null || (string)password.Attribute("Type") != PasswordDigest)
            {
                return false;
            }
            var nonce = Convert.FromBase64String((string)token.Element(Wsse + "Nonce") ?? "");
            var created = Encoding.UTF8.GetBytes((string)token.Element(Wsu + "Created") ?? "");
            var secret = Encoding.UTF8.GetBytes(user.Password);
            using (var sha1 = SHA1.Create())
            {
                var digest = sha1.ComputeHash(nonce.Concat(created).Concat(secret).ToArray());
                return Convert.ToBase64String(digest) == password.Value.Trim();
            }
        }

        private XElement Answer(XElement request, HttpListenerRequest http)
        {
            var name = request.Name;
            var baseUrl = string.Format("http://{0}:{1}/onvif/", http.Url.Host, _httpPort);
            lock (_lock)
            {
                // Device service
                if (name == Tds + "GetDeviceInformation")
                {
                    return new XElement(Tds + "GetDeviceInformationResponse",
                        new XElement(Tds + "Manufacturer", "GARVOLIX"),
                        new XElement(Tds + "Model", "OnvifCamera"),
                        new XElement(Tds + "FirmwareVersion", "1.0"),
                        new XElement(Tds + "SerialNumber", "OC" + _httpPort),
                        new XElement(Tds + "HardwareId", "OnvifCamera"));
                }
                if (name == Tds + "GetCapabilities")
                {
                    var categories = request.Elements(Tds + "Category").Select(e => e.Value).ToList();
                    // A category that is not supported leaves the Capabilities element empty here,
                    // whereas an ONVIF device answers such a request with the ter:NoSuchService
                    // fault.
                    Func<string, string, XElement> capability = (category, path) =>
                        categories.Count == 0 || categories.Contains("All") || categories.Contains(category)
                            ? new XElement(Tt + category, new XElement(Tt + "XAddr", baseUrl + path))
                            : null;
                    return new XElement(Tds + "GetCapabilitiesResponse", new XElement(Tds + "Capabilities",
                        capability("Device", "device_service"), capability("Events", "event_service"),
                        capability("Media", "media_service"), capability("PTZ", "ptz_service")));
                }
                if (name == Tds + "GetNetworkProtocols")
                {
                    return new XElement(Tds + "GetNetworkProtocolsResponse",
                        Protocol("HTTP", _httpPort), Protocol("RTSP", _rtsp.Port));
                }
                if (name == Tds + "GetNetworkInterfaces")
                {
                    return new XElement(Tds + "GetNetworkInterfacesResponse",
                        new XElement(Tds + "NetworkInterfaces", new XAttribute("token", "eth0"),
                            new XElement(Tt + "Enabled", true),
                            new XElement(Tt + "Info", new XElement(Tt + "Name", "eth0"),
                                new XElement(Tt + "HwAddress", string.Format("02:00:00:00:{0:x2}:{1:x2}", _httpPort >> 8 & 255, _httpPort & 255)))));
                }
                if (name == Tds + "GetUsers")
                {
                    return new XElement(Tds + "GetUsersResponse", _users.Select(u =>
                        new XElement(Tds + "User", new XElement(Tt + "Username", u.Key), new XElement(Tt + "UserLevel", u.Value.Level))));
                }
                if (name == Tds + "CreateUsers" || name == Tds + "SetUser")
                {
                    var isCreate = name == Tds + "CreateUsers";
                    foreach (var user in request.Elements(Tds + "User"))
                    {
                        var username = (string)user.Element(Tt + "Username");
                        if (isCreate == _users.ContainsKey(username))
                        {
                            throw isCreate
                                ? new SoapFault("Sender", "UsernameClash", "Username already exists")
                                : new SoapFault("Sender", "UsernameMissing", "Username not recognized");
                        }
                        _users[username] = new User
                        {
                            Password = (string)user.Element(Tt + "Password") ?? _users[username].Password,
                            Level = (string)user.Element(Tt + "UserLevel") ?? "User"
                        };
                    }
                    return new XElement(Tds + (isCreate ? "CreateUsersResponse" : "SetUserResponse"));
                }
                if (name == Tds + "GetSystemDateAndTime")
                {
                    // LocalDateTime is sent with the same value as UTCDateTime whatever TimeZone
                    // and DaylightSavings were set, whereas an ONVIF device reports local time by
                    // its TZ rule.
                    var utc = DateTime.UtcNow + _clockOffset;
                    return new XElement(Tds + "GetSystemDateAndTimeResponse", new XElement(Tds + "SystemDateAndTime",
                        new XElement(Tt + "DateTimeType", _dateTimeType),
                        new XElement(Tt + "DaylightSavings", _daylightSavings),
                        new XElement(Tt + "TimeZone", new XElement(Tt + "TZ", _timeZone)),
                        DateTimeElement("UTCDateTime", utc),
                        DateTimeElement("LocalDateTime", utc)));
                }
                if (name == Tds + "SetSystemDateAndTime")
                {
                    _dateTimeType = (string)request.Element(Tds + "DateTimeType");
                    _daylightSavings = (bool)request.Element(Tds + "DaylightSavings");
                    _timeZone = (string)request.Element(Tds + "TimeZone").Element(Tt + "TZ");
                    var utc = request.Element(Tds + "UTCDateTime");
                    if (_dateTimeType == "Manual")
                    {
                        Func<string, string, int> part = (element, item) => (int)utc.Element(Tt + element).Element(Tt + item);
                        var time = new DateTime(part("Date", "Year"), part("Date", "Month"), part("Date", "Day"),
                            part("Time", "Hour"), part("Time", "Minute"), part("Time", "Second"), DateTimeKind.Utc);
                        _clockOffset = time - DateTime.UtcNow;
                    }
                    else
                    {
                        // With a DateTimeType other than Manual, the clock simply follows the
                        // host's clock here. The servers stored by SetNTP are never queried,
                        // whereas an ONVIF device set to NTP synchronises with them.
                        _clockOffset = TimeSpan.Zero;
                    }
                    return new XElement(Tds + "SetSystemDateAndTimeResponse");
                }
                if (name == Tds + "SetNTP")
                {
                    // Only the IPv4Address of each NTPManual entry is kept. FromDHCP, DNS names
                    // and IPv6 entries are ignored, and there is no GetNTP to read the list back,
                    // since it falls to the ActionNotSupported fault.
                    _ntpServers = request.Elements(Tds + "NTPManual").Select(h => (string)h.Element(Tt + "IPv4Address")).ToArray();
                    return new XElement(Tds + "SetNTPResponse");
                }

                // Media service
                if (name == Trt + "GetProfiles")
                {
                    return new XElement(Trt + "GetProfilesResponse", _encoders.Select(encoder =>
                        new XElement(Trt + "Profiles", new XAttribute("token", encoder.Token), new XAttribute("fixed", true),
                            new XElement(Tt + "Name", encoder.Token),
                            new XElement(Tt + "VideoSourceConfiguration", new XAttribute("token", "VideoSourceConfig_1"),
                                new XElement(Tt + "Name", "VideoSourceConfig_1"), new XElement(Tt + "UseCount", _encoders.Count),
                                new XElement(Tt + "SourceToken", VideoSource),
                                new XElement(Tt + "Bounds", new XAttribute("x", 0), new XAttribute("y", 0),
                                    new XAttribute("width", _encoders[0].Width), new XAttribute("height", _encoders[0].Height))),
                            encoder.ToXml(Tt + "VideoEncoderConfiguration"),
                            new XElement(Tt + "PTZConfiguration", new XAttribute("token", PtzConfigurationToken),
                                new XElement(Tt + "Name", PtzConfigurationToken), new XElement(Tt + "UseCount", _encoders.Count),
                                new XElement(Tt + "NodeToken", "PTZNode_1")))));
                }
                if (name == Trt + "GetStreamUri")
                {
                    // The request's StreamSetup is never read, so every profile gets the same kind
                    // of rtsp URI whatever stream type or transport was asked for.
                    var profile = FindEncoder((string)request.Element(Trt + "ProfileToken"));
                    return new XElement(Trt + "GetStreamUriResponse", new XElement(Trt + "MediaUri",
                        new XElement(Tt + "Uri", string.Format("rtsp://{0}:{1}/{2}", http.Url.Host, _rtsp.Port, profile.Token)),
                        new XElement(Tt + "InvalidAfterConnect", false),
                        new XElement(Tt + "InvalidAfterReboot", false),
                        new XElement(Tt + "Timeout", "PT0S")));
                }
                if (name == Trt + "SetVideoEncoderConfiguration")
                {
                    var configuration = request.Element(Trt + "Configuration");
                    // Only encoding and resolution bounds are checked. ForcePersistence is not
                    // read, and values last only as long as this object.
                    FindEncoder((string)configuration.Attribute("token")).Read(configuration);
                    return new XElement(Trt + "SetVideoEncoderConfigurationResponse");
                }

                // PTZ service
                if (name == Tptz + "GetConfigurations")
                {
                    return new XElement(Tptz + "GetConfigurationsResponse",
                        new XElement(Tptz + "PTZConfiguration", new XAttribute("token", PtzConfigurationToken),
                            new XElement(Tt + "Name", PtzConfigurationToken), new XElement(Tt + "UseCount", _encoders.Count),
                            new XElement(Tt + "NodeToken", "PTZNode_1")));
                }
                if (name == Tptz + "GetConfigurationOptions")
                {
                    if ((string)request.Element(Tptz + "ConfigurationToken") != PtzConfigurationToken)
                    {
                        throw new SoapFault("Sender", "NoConfig", "No such PTZ configuration");
                    }
                    return new XElement(Tptz + "GetConfigurationOptionsResponse", new XElement(Tptz + "PTZConfigurationOptions",
                        new XElement(Tt + "Spaces",
                            new XElement(Tt + "ContinuousPanTiltVelocitySpace",
                                new XElement(Tt + "URI", "http://www.onvif.org/ver10/tptz/PanTiltSpaces/VelocityGenericSpace"),
                                Range("XRange", -1, 1), Range("YRange", -1, 1)),
                            new XElement(Tt + "ContinuousZoomVelocitySpace",
                                new XElement(Tt + "URI", "http://www.onvif.org/ver10/tptz/ZoomSpaces/VelocityGenericSpace"),
                                Range("XRange", -1, 1))),
                        new XElement(Tt + "PTZTimeout", new XElement(Tt + "Min", "PT1S"), new XElement(Tt + "Max", "PT60S"))));
                }
                if (name == Tptz + "GetPresets")
                {
                    FindEncoder((string)request.Element(Tptz + "ProfileToken"));
                    return new XElement(Tptz + "GetPresetsResponse", _presets.Select(p =>
                        new XElement(Tptz + "Preset", new XAttribute("token", p.Token), new XElement(Tt + "Name", p.Name))));
                }
                if (name == Tptz + "GetPresetTours")
                {
                    FindEncoder((string)request.Element(Tptz + "ProfileToken"));
                    return new XElement(Tptz + "GetPresetToursResponse");
                }
                if (name == Tptz + "GotoPreset")
                {
                    FindEncoder((string)request.Element(Tptz + "ProfileToken"));
                    var preset = _presets.FirstOrDefault(p => p.Token == (string)request.Element(Tptz + "PresetToken"));
                    if (preset == null)
                    {
                        throw new SoapFault("Sender", "NoToken", "No such preset");
                    }
                    // The head jumps to the preset at once and any Speed element is ignored, so
                    // Position reads the preset's values immediately, unlike a real PTZ unit,
                    // which travels there over time.
                    _panSpeed = _tiltSpeed = _zoomSpeed = 0;
                    _pan = preset.Pan;
                    _tilt = preset.Tilt;
                    _zoom = preset.Zoom;
                    return new XElement(Tptz + "GotoPresetResponse");
                }
                if (name == Tptz + "ContinuousMove")
                {
                    FindEncoder((string)request.Element(Tptz + "ProfileToken"));
                    Settle();
                    var velocity = request.Element(Tptz + "Velocity");
                    var panTilt = velocity.Element(Tt + "PanTilt");
                    var zoom = velocity.Element(Tt + "Zoom");
                    _panSpeed = panTilt == null ? 0 : (float)panTilt.Attribute("x");
                    _tiltSpeed = panTilt == null ? 0 : (float)panTilt.Attribute("y");
                    _zoomSpeed = zoom == null ? 0 : (float)zoom.Attribute("x");
                    var timeout = (string)request.Element(Tptz + "Timeout");
                    _moveStart = DateTime.UtcNow;
                    _moveEnd = _moveStart + (timeout == null ? TimeSpan.FromSeconds(60) : XmlConvert.ToTimeSpan(timeout));
                    return new XElement(Tptz + "ContinuousMoveResponse");
                }
                if (name == Tptz + "Stop")
                {
                    FindEncoder((string)request.Element(Tptz + "ProfileToken"));
                    Settle();
                    if ((bool?)request.Element(Tptz + "PanTilt") != false)
                    {
                        _panSpeed = _tiltSpeed = 0;
                    }
                    if ((bool?)request.Element(Tptz + "Zoom") != false)
                    {
                        _zoomSpeed = 0;
                    }
                    return new XElement(Tptz + "StopResponse");
                }

                // Event service
                if (name == Tev + "CreatePullPointSubscription")
                {
                    var initial = (string)request.Element(Tev + "InitialTerminationTime");
                    // The Filter element is not read, so every subscription receives every motion
                    // event, unlike an ONVIF device, which delivers only topics matching the
                    // filter. InitialTerminationTime is taken only as a duration. An absolute
                    // dateTime, which ONVIF also allows, fails XmlConvert.ToTimeSpan and comes
                    // back as an InvalidArgVal fault.
                    var subscription = new Subscription { Lifetime = initial == null ? TimeSpan.FromMinutes(1) : XmlConvert.ToTimeSpan(initial) };
                    subscription.Terminates = DateTime.UtcNow + subscription.Lifetime;
                    _subscriptions.Add(++_lastSubscription, subscription);
                    return new XElement(Tev + "CreatePullPointSubscriptionResponse",
                        new XElement(Tev + "SubscriptionReference", new XElement(Wsa + "Address", baseUrl + "subscription_" + _lastSubscription)),
                        new XElement(Wsnt + "CurrentTime", DateTime.UtcNow),
                        new XElement(Wsnt + "TerminationTime", subscription.Terminates));
                }
                if (name == Tev + "PullMessages")
                {
                    return PullMessages(request, http.Url.AbsolutePath);
                }
            }
            throw new SoapFault("Receiver", "ActionNotSupported", "Optional action not implemented: " + name.LocalName);
        }

        /// <summary>
        /// Waits up to the asked timeout for messages; each pull keeps the subscription alive for
        /// its lifetime again. A subscription not pulled within its lifetime is dropped.
        /// </summary>
        private XElement PullMessages(XElement request, string path)
        {
            DropEndedSubscriptions();
            int id;
            Subscription subscription;
            if (!path.StartsWith("/onvif/subscription_") || !int.TryParse(path.Substring("/onvif/subscription_".Length), out id)
                || !_subscriptions.TryGetValue(id, out subscription))
            {
                throw new SoapFault("Sender", "InvalidArgVal", "Unknown subscription");
            }
            var limit = (int?)request.Element(Tev + "MessageLimit") ?? 1;
            var timeout = (string)request.Element(Tev + "Timeout");
            var until = DateTime.UtcNow + (timeout == null ? TimeSpan.Zero : XmlConvert.ToTimeSpan(timeout));
            var left = until - DateTime.UtcNow;
            while (subscription.Messages.Count == 0 && left > TimeSpan.Zero && _listener.IsListening)
            {
                Monitor.Wait(_lock, left);
                left = until - DateTime.UtcNow;
            }
            subscription.Terminates = DateTime.UtcNow + subscription.Lifetime;
            var messages = new List<XElement>();
            while (subscription.Messages.Count > 0 && messages.Count < limit)
            {
                messages.Add(subscription.Messages.Dequeue());
            }
            return new XElement(Tev + "PullMessagesResponse",
                new XElement(Tev + "CurrentTime", DateTime.UtcNow),
                new XElement(Tev + "TerminationTime", subscription.Terminates),
                messages);
        }

        private void DropEndedSubscriptions()
        {
            var now = DateTime.UtcNow;
            foreach (var ended in _subscriptions.Where(s => s.Value.Terminates < now).Select(s => s.Key).ToList())
            {
                _subscriptions.Remove(ended);
            }
        }

        private XElement MotionMessage(bool isMotion)
        {
            return new XElement(Wsnt + "NotificationMessage",
                new XElement(Wsnt + "Topic", new XAttribute("Dialect", "http://www.onvif.org/ver10/tev/topicExpression/ConcreteSet"),
                    new XAttribute(XNamespace.Xmlns + "tns1", "http://www.onvif.org/ver10/topics"),
                    "tns1:RuleEngine/CellMotionDetector/Motion"),
                new XElement(Wsnt + "Message",
                    new XElement(Tt + "Message", new XAttribute("UtcTime", DateTime.UtcNow + _clockOffset), new XAttribute("PropertyOperation", "Changed"),
                        new XElement(Tt + "Source",
                            SimpleItem("VideoSourceConfigurationToken", "VideoSourceConfig_1"),
                            SimpleItem("VideoAnalyticsConfigurationToken", "VideoAnalyticsConfig_1"),
                            SimpleItem("Rule", "MotionDetectorRule")),
                        new XElement(Tt + "Data", SimpleItem("IsMotion", isMotion ? "true" : "false")))));
        }

        /// <summary>
        /// Moves the head on by the time it has been moving, within its range, and stops it once
        /// the move's timeout has passed.
        /// </summary>
        private void Settle()
        {
            var now = DateTime.UtcNow;
            var end = now < _moveEnd ? now : _moveEnd;
            if (end > _moveStart)
            {
                var seconds = (float)(end - _moveStart).TotalSeconds;
                _pan = Math.Max(-1, Math.Min(1, _pan + _panSpeed * seconds));
                _tilt = Math.Max(-1, Math.Min(1, _tilt + _tiltSpeed * seconds));
                _zoom = Math.Max(0, Math.Min(1, _zoom + _zoomSpeed * seconds));
            }
            _moveStart = now;
            if (now >= _moveEnd)
            {
                _panSpeed = _tiltSpeed = _zoomSpeed = 0;
            }
        }

        private Encoder FindEncoder(string token)
        {
            var encoder = _encoders.FirstOrDefault(e => e.Token == token);
            if (encoder == null)
            {
                throw new SoapFault("Sender", "NoProfile", "No such profile or configuration: " + token);
            }
            return encoder;
        }

        private static XElement Protocol(string name, int port)
        {
            return new XElement(Tds + "NetworkProtocols", new XElement(Tt + "Name", name), new XElement(Tt + "Enabled", true), new XElement(Tt + "Port", port));
        }

        private static XElement DateTimeElement(string name, DateTime time)
        {
            return new XElement(Tt + name,
                new XElement(Tt + "Time", new XElement(Tt + "Hour", time.Hour), new XElement(Tt + "Minute", time.Minute), new XElement(Tt + "Second", time.Second)),
                new XElement(Tt + "Date", new XElement(Tt + "Year", time.Year), new XElement(Tt + "Month", time.Month), new XElement(Tt + "Day", time.Day)));
        }

        private static XElement Range(string name, float min, float max)
        {
            return new XElement(Tt + name, new XElement(Tt + "Min", min), new XElement(Tt + "Max", max));
        }

        private static XElement SimpleItem(string name, string value)
        {
            return new XElement(Tt + "SimpleItem", new XAttribute("Name", name), new XAttribute("Value", value));
        }

        private sealed class User
        {
            public string Password;
            public string Level;
        }

        private sealed class Preset
        {
            public readonly string Token, Name;
            public readonly float Pan, Tilt, Zoom;

            public Preset(string token, string name, float pan, float tilt, float zoom)
            {
                Token = token;
                Name = name;
                Pan = pan;
                Tilt = tilt;
                Zoom = zoom;
            }
        }

        private sealed class Subscription
        {
            public readonly Queue<XElement> Messages = new Queue<XElement>();
            public TimeSpan Lifetime;
            public DateTime Terminates;
        }
    }

    /// <summary>
    /// A SOAP fault the camera answers: code Sender or Receiver, ONVIF subcode (ter:) and reason.
    /// </summary>
    internal sealed class SoapFault : Exception
    {
        public readonly string Code, Subcode;

        public SoapFault(string code, string subcode, string reason) : base(reason)
        {
            Code = code;
            Subcode = subcode;
        }
    }

    /// <summary>
    /// A profile's video encoder configuration (its token is the profile's).
    /// </summary>
    internal sealed class Encoder
    {
        private static readonly XNamespace Tt = "http://www.onvif.org/ver10/schema";

        public string Token;
        public string Encoding = "H264";
        public int Width, Height, FrameRate, Bitrate, GovLength;
        public float Quality = 5;
        public string H264Profile;

        public XElement ToXml(XName name)
        {
            return new XElement(name, new XAttribute("token", Token),
                new XElement(Tt + "Name", Token),
                new XElement(Tt + "UseCount", 1),
                new XElement(Tt + "Encoding", Encoding),
                new XElement(Tt + "Resolution", new XElement(Tt + "Width", Width), new XElement(Tt + "Height", Height)),
                new XElement(Tt + "Quality", Quality),
                new XElement(Tt + "RateControl", new XElement(Tt + "FrameRateLimit", FrameRate),
                    new XElement(Tt + "EncodingInterval", 1), new XElement(Tt + "BitrateLimit", Bitrate)),
                Encoding == "H264" ? new XElement(Tt + "H264", new XElement(Tt + "GovLength", GovLength), new XElement(Tt + "H264Profile", H264Profile)) : null,
                new XElement(Tt + "Multicast",
                    new XElement(Tt + "Address", new XElement(Tt + "Type", "IPv4"), new XElement(Tt + "IPv4Address", "0.0.0.0")),
                    new XElement(Tt + "Port", 0), new XElement(Tt + "TTL", 0), new XElement(Tt + "AutoStart", false)),
                new XElement(Tt + "SessionTimeout", "PT60S"));
        }

        /// <summary>
        /// Takes the values of a configuration sent by a client; the camera encodes H.264 and JPEG.
        /// </summary>
        public void Read(XElement configuration)
        {
            var encoding = (string)configuration.Element(Tt + "Encoding");
            var resolution = configuration.Element(Tt + "Resolution");
            var width = (int)resolution.Element(Tt + "Width");
            var height = (int)resolution.Element(Tt + "Height");
            if ((encoding != "H264" && encoding != "JPEG") || width < 16 || height < 16 || width > 1920 || height > 1080)
            {
                throw new SoapFault("Sender", "ConfigModify", "Parameters can not be set");
            }
            var rate = configuration.Element(Tt + "RateControl");
            var h264 = configuration.Element(Tt + "H264");
            Encoding = encoding;
            Width = width;
            Height = height;
            Quality = (float)configuration.Element(Tt + "Quality");
            FrameRate = (int)rate.Element(Tt + "FrameRateLimit");
            Bitrate = (int)rate.Element(Tt + "BitrateLimit");
            if (h264 != null)
            {
                GovLength = (int)h264.Element(Tt + "GovLength");
                H264Profile = (string)h264.Element(Tt + "H264Profile");
            }
        }
    }
}
