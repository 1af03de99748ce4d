/*
 * Finds the caching provider services for a DbContext by reaching through to its underlying
 * ObjectContext.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;

namespace GARVOLIX.Data.DataCaching.Extensions
{
    internal static class DbContextExtensions
    {
        public static CachingProviderServices GetCachingProviderServices(this DbContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            // Delegates to the ObjectContext overload, so the result is null whenever the resolved
            // provider services are not the caching kind.
            return ((IObjectContextAdapter)context).ObjectContext.GetCachingProviderServices();
        }
    }
}
