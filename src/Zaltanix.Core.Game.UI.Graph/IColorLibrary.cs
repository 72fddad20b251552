using UnityEngine;

namespace Zaltanix.Core.Game.UI.Graph
{
    public interface IColorLibrary
    {
        /// <summary>The colour configured for the key.</summary>
        Color GetAssociatedColor(string key);
    }
}
