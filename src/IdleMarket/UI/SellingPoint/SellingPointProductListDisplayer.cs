/*
 * Shows a generator's products as a horizontal row of nodes. Initialize adopts the node children
 * already in the container, keeps the first as a template and hides them all. Showing a model
 * reuses those nodes, clones more when needed, hides the surplus and scrolls to the current
 * product. Refresh updates the visible nodes and animates the scroll.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Zenject;
using System.Collections.Generic;
using Zaltanix.IdleMarket.Generators;

namespace Zaltanix.IdleMarket.UI.SellingPoint
{
    public class SellingPointProductListDisplayer : DisplayerBase<GeneratorModel>
    {
        [SerializeField] private Transform _productsContainer;
        [SerializeField] private ScrollRect _scroll;

        [Inject] protected DiContainer Container { get; private set; }

        private SellingPointProductListNode _nodePrefab;
        private List<SellingPointProductListNode> _nodes;

        protected override void InitializeInternal()
        {
            _nodes = new List<SellingPointProductListNode>();
            // Only active children are found here, and the first one becomes the clone template.
            // The container therefore needs at least one active node at initialization.
            var existingNodes = _productsContainer.GetComponentsInChildren<SellingPointProductListNode>();
            foreach (var node in existingNodes)
            {
                if (_nodePrefab == null)
                {
                    _nodePrefab = node;
                }
                RegisterNode(node);
                HideNode(node);
            }
        }

        protected override void ShowInternal(GeneratorModel element)
        {
            for (var i = 0; i < element.ProductsCount; i++)
            {
                SellingPointProductListNode node;
                if (i >= _nodes.Count)
                {
                    Debug.Log($"Creating new node for product index {i}");
                    var newNode = CreateNode();
                    RegisterNode(newNode);
                }
                node = _nodes[i];
                ShowNode(node);
                node.ShowProduct(element, i);
            }
            for (var i = element.ProductsCount; i < _nodes.Count; i++)
            {
                var node = _nodes[i];
                HideNode(node);
            }
            // A duration of 0 jumps straight to the current product when a model is first shown.
            RepositionListScroll(0);
        }

        public override void Refresh()
        {
            // Touches only the first ProductsCount nodes, which are the ones ShowInternal bound to
            // this model.
            for (var i = 0; i < model.ProductsCount; i++)
            {
                _nodes[i].Refresh();
            }
            RepositionListScroll();
        }

        public void RepositionListScroll(float duration = 1f)
        {
            // Maps the current product to a 0..1 scroll position: index 2 of 5 products gives 2 /
            // 4 = 0.5. With one product the divisor is clamped to 1, so the position stays at 0.
            var posDelta = (float)(model.ProductIndex) / Mathf.Max(1, model.ProductsCount - 1);
            // Stops any running scroll tween so that the new one does not fight it.
            _scroll.DOKill();
            _scroll.DOHorizontalNormalizedPos(posDelta, duration).SetEase(Ease.OutBack);
        }

        private SellingPointProductListNode CreateNode()
        {
            var newNode = Object.Instantiate(_nodePrefab, _productsContainer);
            // Runtime clones are injected explicitly, so the clone's injected members, such as the
            // asset provider, are filled.
            Container.InjectGameObject(newNode.gameObject);
            return newNode;
        }

        private void RegisterNode(SellingPointProductListNode node)
        {
            _nodes.Add(node);
        }

        private void ShowNode(SellingPointProductListNode node)
        {
            node.gameObject.SetActive(true);
        }

        private void HideNode(SellingPointProductListNode node)
        {
            node.gameObject.SetActive(false);
        }
    }
}
