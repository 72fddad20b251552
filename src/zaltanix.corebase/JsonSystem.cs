using System.Collections.Generic;

namespace zaltanix.corebase
{
    /// <summary>
    /// Helpers for models filled from JSON.
    /// </summary>
    public class JsonSystem
    {
        /// <summary>
        /// Makes target hold exactly the entries of source, keeping the target instance.
        /// </summary>
        public void PopulateDictionary<K, V>(Dictionary<K, V> target, Dictionary<K, V> source)
        {
            target.Clear();
            foreach (var pair in source)
            {
                target[pair.Key] = pair.Value;
            }
        }
    }
}
