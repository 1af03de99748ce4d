/*
 * Wraps an external user for the selection list and exposes the user's login as the displayed
 * Name.
 */
using GARVOLIX.Client.Security;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages
{
    public class WisardAlarmExternalItem
    {
        public string Name { get; private set; }

        public clUser User { get; private set; }

        public WisardAlarmExternalItem(clUser user)
        {
            User = user;
            Name = user.Login;
        }
    }
}
