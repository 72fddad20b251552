using UnityEngine;

namespace Zaltanix.IdleMarket.Cars
{
    /// <summary>
    /// Placed in a decoration scene: the car skins used while that scene is loaded.
    /// </summary>
    public class CustomCarVisuals : MonoBehaviour
    {
        [SerializeField] private CarSystem.Visuals _carVisuals;

        public CarSystem.Visuals CarVisuals => _carVisuals;
    }
}
