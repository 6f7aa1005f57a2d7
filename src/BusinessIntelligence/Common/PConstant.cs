/*
 * Holds the name that identifies the default in-memory cache.
 */
namespace BusinessIntelligence.Common
{
    public class PConstant
    {
        public const string CacheName = "DefaultInMemory";
    }
}
