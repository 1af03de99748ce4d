/*
 * Menu command that starts a channel reconnect. It is registered for any node whenever the current
 * user has online access, and it shows a localized label.
 */
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.Commands.ReconnectChannel
{
    public class ReconnectChannelCommand : Command
    {
        #region public
        public override bool CanRegister(ItemData data)
        {
            return UserSecurityOperationsHelper.IsOnlineAvailable;
        }

        public override string Text
        {
            get
            {
                return Resources.TreeViewModel_ReconnectChannelCommand;//"Запустить подключение к каналу"
            }
        }

        #endregion
    }
}
