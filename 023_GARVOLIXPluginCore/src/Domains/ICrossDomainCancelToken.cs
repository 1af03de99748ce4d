/*
 * Gives access to a CancellationToken through an interface, so holders can observe cancellation.
 */
using System.Threading;

namespace GARVOLIX.PluginCore.Domains
{
    public interface ICrossDomainCancelToken
    {
        CancellationToken Token { get; }
    }
}
