/*
 * Lets a node report and change its enabled state through a getter and setter pair. It also
 * exposes two image keys and a config server.
 */
using GARVOLIX.Client.Configs;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding
{
    public interface INodeEnabled
    {
        /// <summary>
        /// IsEnable
        /// </summary>
        bool GetIsEnable();
        /// <summary>
        /// Изменение IsEnable
        /// </summary>
        void SetIsEnable(bool isEnable);

        string NodeImageKey { get; }

        string NodeImageKey2 { get; }

        clConfigServer Server { get; }
    }
}
