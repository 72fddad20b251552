using UnityEngine.UI;

namespace Zaltanix.IdleMarket.UI.Buttons
{
    /// <summary>
    /// The game's button. Everything the code uses (onClick, interactable) is Button's own.
    /// </summary>
    public class MarketButton : Button
    {
    }
}
