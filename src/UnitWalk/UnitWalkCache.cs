/*
 * Stores walk models under (from, to) key pairs; Initialize must run before any lookup or add,
 * because the dictionary stays null until then.
 */
using System.Collections.Generic;

namespace Zaltanix.UnitWalk
{
    /// <summary>
    /// Paths already walked, kept by their (from, to) keys.
    /// </summary>
    public class UnitWalkCache
    {
        private Dictionary<(string, string), UnitWalkModel> _cache;

        public void Initialize()
        {
            _cache = new Dictionary<(string, string), UnitWalkModel>();
        }

        public UnitWalkModel GetFromCache(string from, string to)
        {
            // A pair that is not stored gives null.
            _cache.TryGetValue((from, to), out UnitWalkModel model);
            return model;
        }

        public void AddToCache(string from, string to, UnitWalkModel model)
        {
            // Replaces any model already stored for the pair.
            _cache[(from, to)] = model;
        }
    }
}
