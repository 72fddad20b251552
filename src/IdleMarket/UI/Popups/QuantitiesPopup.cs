/*
 * Keeps a PlayerPrefs flag telling whether this popup was shown; any assignment stores 1.
 */
using UnityEngine;

namespace Zaltanix.IdleMarket.UI.Popups
{
    public class QuantitiesPopup : MarketPopup
    {
        public bool HasBeenShownBefore
        {
            get { return PlayerPrefs.GetInt("QUANTITIES_POPUP_SHOWN") == 1; }
            set { PlayerPrefs.SetInt("QUANTITIES_POPUP_SHOWN", 1); }
        }
    }
}
