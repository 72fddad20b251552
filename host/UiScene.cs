using UnityEngine;
using Zaltanix.IdleMarket.UI;

namespace IdleMarket.Host
{
    /// <summary>The market scene's UI: UISystem with its header, main menu, menus, popups and effects.</summary>
    public static class UiScene
    {
        public static void Build()
        {
            Placeholders.Scene<UISystem>("UISystem");
        }
    }
}
