/*
 * Drives a row of page dots: Initialize finds every child node, including inactive ones, and
 * shrinks them all at once, then ChangeActiveNode shrinks the current dot and grows the requested
 * one. Initialize must run first, because the other methods index the node array it fills.
 */
using UnityEngine;

namespace Zaltanix.IdleMarket.UI.Pagination
{
    public class PaginationIndicator : MonoBehaviour
    {
        public int CurrentActiveIndex { get; private set; }

        protected PaginationIndicatorNode[] _nodes;

        public void Initialize()
        {
            _nodes = GetComponentsInChildren<PaginationIndicatorNode>(true);
            foreach (var node in _nodes)
            {
                node.AsInactive(0);
            }
            // -1 means no node is active yet, so the first DeactivateCurrentNode call does
            // nothing.
            CurrentActiveIndex = -1;
        }

        public void ChangeActiveNode(int nodeIndex, float duration = 0.4f)
        {
            DeactivateCurrentNode(duration);
            ActivateNode(nodeIndex, duration);
        }

        public void DeactivateCurrentNode(float duration = 0.4f)
        {
            if (CurrentActiveIndex < 0)
            {
                return;
            }
            if (CurrentActiveIndex >= _nodes.Length)
            {
                return;
            }
            _nodes[CurrentActiveIndex].AsInactive(duration);
        }

        /// <summary>
        /// Out-of-range indices are ignored and leave CurrentActiveIndex unchanged.
        /// </summary>
        public void ActivateNode(int nodeIndex, float duration = 0.4f)
        {
            if (nodeIndex < 0)
            {
                return;
            }
            if (nodeIndex >= _nodes.Length)
            {
                return;
            }
            _nodes[nodeIndex].AsActive(duration);
            CurrentActiveIndex = nodeIndex;
        }
    }
}
