/*
 * Exposes common system parameters taken from a node-parameters object kept in a static field. One
 * of the two static loaders must run before GetParameters: one initializes from the config file,
 * the other from the object's own ServerParameters.
 */
using GARVOLIX.MarshalObjects.Marshal.SystemParameters;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.Core.ServerParams
{ 
    public class ServerParamImp : IServerParamImp
    {
        /// <summary>
        /// Static, so every instance returns parameters from whichever object was loaded last.
        /// </summary>
        static ServerNodeParameters _serverNodeParameters;

        public static void ReadConfiguration(ServerNodeParameters serverNodeParameters)
        {
            _serverNodeParameters = serverNodeParameters;
            _serverNodeParameters.InitializeFromConfigFile(true);
        }

        public static void ReadFromServerNodeParams(ServerNodeParameters serverNodeParameters)
        {
            _serverNodeParameters = serverNodeParameters;
            _serverNodeParameters.InitializeFromCommonServerParameters(serverNodeParameters.ServerParameters);
        }
        
        public CommonSystemParameters GetParameters()
        {
            return _serverNodeParameters.CommonParameters;
        }
    }
}
