using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.Core.Game.UI.Graph
{
    /// <summary>A table of colours by key; a key that is not in it gives white.</summary>
    public class ColorLibrary : IColorLibrary
    {
        public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Color GetAssociatedColor(string key)
        {
            return colors.TryGetValue(key, out Color color) ? color : Color.white;
        }
    }
}
