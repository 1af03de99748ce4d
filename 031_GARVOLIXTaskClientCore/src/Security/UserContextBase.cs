/*
 * Abstract description of the current user: login, display name and machine name.
 */
namespace GARVOLIX.TaskClient.Core.Security
{
    public abstract class UserContextBase
    {
        public abstract string UserLogin { get;  }
        public abstract string UserName { get;  }
        public abstract string MachineName { get;  }
    }
}
