/*
 * Extension that copies a transform's direct children into a new array in sibling order;
 * grandchildren are not included.
 */
using UnityEngine;

namespace Zaltanix.IdleMarket.Utils
{
    public static class TransformExtensions
    {
        public static Transform[] GetAllChildPoints(this Transform transform)
        {
            Transform[] childs = new Transform[transform.childCount];
            for (int i = 0; i < childs.Length; i++)
            {
                childs[i] = transform.GetChild(i);
            }

            return childs;
        }
    }
}
