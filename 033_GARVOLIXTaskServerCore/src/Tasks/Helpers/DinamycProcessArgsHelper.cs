/*
 * Carries the ten launch arguments of a dynamically started process: the parent process id, server
 * and translator protocol, address and port, a UDP multicast address range, and a role. A parent
 * builds it from values and calls ConvertToStringArgs to get a space-separated command line. The
 * child process rebuilds it from its args array with the second constructor. Both sides depend on
 * the same fixed order of ten positions; moving one field in either place shifts every field after
 * it.
 */
namespace GARVOLIX.TaskServer.Core.Tasks.Helpers
{
    public class DinamycProcessArgsHelper
    {
        private readonly int _idParentProcess;

        private readonly string _serverProtocol;

        private readonly string _serverIp;

        private readonly ushort _serverPort;        

        private readonly string _translatorProtocol;

        private readonly string _translatorIp;

        private readonly ushort _translatorPort;

        private readonly string _role;

        private string _lowestUdpMulticastAddress;

        private string _highestUdpMulticastAddress;

        public string ServerProtocol
        {
            get { return _serverProtocol; }
        }

        public string ServerIp
        {
            get { return _serverIp; }
        }

        public ushort ServerPort
        {
            get { return _serverPort; }
        }

        public string Role
        {
            get { return _role; }
        }

        public int IdParentProcess
        {
            get { return _idParentProcess; }
        }

        public string TranslatorProtocol
        {
            get { return _translatorProtocol; }
        }

        public string TranslatorIp
        {
            get { return _translatorIp; }
        }

        public ushort TranslatorPort
        {
            get { return _translatorPort; }
        }

        public string LowestUdpMulticastAddress
        {
            get { return _lowestUdpMulticastAddress; }
        }

        public string HighestUdpMulticastAddress
        {
            get { return _highestUdpMulticastAddress; }
        }

        public DinamycProcessArgsHelper(int idParentProcess, string serverProtocol, string serverIp, 
            ushort serverPort,  string translatorProtocol, string translatorIp, ushort translatorPort,
            string lowestMulticastAddress, string highestMulticastAddress, string role)
        {
            _idParentProcess = idParentProcess;
            _serverProtocol = serverProtocol;
            _serverIp = serverIp;
            _serverPort = serverPort;            
            _translatorProtocol = translatorProtocol;
            _translatorIp = translatorIp;
            _translatorPort = translatorPort;
            _lowestUdpMulticastAddress = lowestMulticastAddress;
            _highestUdpMulticastAddress = highestMulticastAddress;
            _role = role;
        }

        /// <summary>
        /// Expects at least ten entries in the order ConvertToStringArgs writes them; fewer throw
        /// IndexOutOfRangeException, and extra entries are ignored.
        /// </summary>
        public DinamycProcessArgsHelper(string[] args)
        {
            // int.Parse and ushort.Parse throw FormatException on non-numeric text and
            // OverflowException out of range, e.g. a port of 70000.
            _idParentProcess = int.Parse(args[0]);
            _serverProtocol = args[1];
            _serverIp = args[2];
            _serverPort = ushort.Parse(args[3]);            
            _translatorProtocol = args[4];
            _translatorIp = args[5];
            _translatorPort = ushort.Parse(args[6]);
            _lowestUdpMulticastAddress = args[7];
            _highestUdpMulticastAddress = args[8];
            _role = args[9];
        }

        internal string ConvertToStringArgs()
       {            
            // Values are joined with single spaces and no quoting, so each must be non-empty and
            // free of spaces to read back into the same positions; e.g. parent id 1234 and server
            // port 8080 come out as the first and fourth tokens.
            string args = string.Format("{0} {1} {2} {3} {4} {5} {6} {7} {8} {9}", IdParentProcess, ServerProtocol, ServerIp, ServerPort,  
                TranslatorProtocol, TranslatorIp, TranslatorPort, LowestUdpMulticastAddress, HighestUdpMulticastAddress, Role);

            return args;
        }       

    }
}
