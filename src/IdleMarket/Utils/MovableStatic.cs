using UnityEngine;

namespace Zaltanix.IdleMarket.Utils
{
    /// <summary>
    /// Marks a container as static (its children are not moved and may be batched) or movable while the
    /// market rearranges it.
    /// </summary>
    public class MovableStatic : MonoBehaviour
    {
        public bool IsStatic { get; private set; }

        public void MakeStatic()
        {
            IsStatic = true;
        }

        public void MakeMovable()
        {
            IsStatic = false;
        }
    }
}
