/*
 * Looks up the provider services registered for an ObjectContext's store provider and returns them
 * only if they are CachingProviderServices.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;

namespace GARVOLIX.Data.DataCaching.Extensions
{
    internal static class ObjectContextExtensions
    {
        public static CachingProviderServices GetCachingProviderServices(this ObjectContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // The store-space metadata carries the provider invariant name, which serves as the
            // key for the resolver lookup.
            var storeItems = (StoreItemCollection)context.MetadataWorkspace.GetItemCollection(DataSpace.SSpace);
            var resolver = DbConfiguration.DependencyResolver;

            // The 'as' cast yields null instead of throwing when the resolved services are not a
            // CachingProviderServices.
            return resolver.GetService(typeof(DbProviderServices), storeItems.ProviderInvariantName) as CachingProviderServices;
        }
    }
}
