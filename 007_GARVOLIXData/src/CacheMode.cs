/*
 * Lists the cache modes as uint values, with zero turning caching off.
 */
namespace GARVOLIX.Data
{
    public enum CacheMode : uint
    {
        Disable = 0,
        Default = 1,
        Firebird = 2
    }
}
