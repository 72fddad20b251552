using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.UI;
using zaltanix.input;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace Zaltanix.IdleMarket.Selection
{
    /// <summary>
    /// Turns a tap on the market into a menu. A tap that is not over the UI is cast from the main
    /// camera; the SelectController of the object hit tells what was tapped: a generator (zone,
    /// checkout, parking) opens its menu, the office opens the general manager menu. While the
    /// tutorial's input filter is on, only the object that it names can be selected, and while
    /// AllowedType is set only objects of that type.
    /// </summary>
    public class SelectSystem
    {
        [Inject] private MarketSystem _marketSystem;
        [Inject] private UISystem _uiSystem;
        [Inject] private FilteredInputModule _input;

        private Camera _camera;

        /// <summary>
        /// While set (the tutorial's lock), only objects of this type can be selected.
        /// </summary>
        public SelectController.eType? AllowedType { get; set; }

        public void Init()
        {
            _camera = Camera.main;
        }

        public void Tick(float deltaTime)
        {
            if (!Input.GetMouseButtonUp(0) || EventSystem.current.IsPointerOverGameObject())
                return;

            if (!Physics.Raycast(_camera.ScreenPointToRay(Input.mousePosition), out var hit))
                return;

            var selected = hit.collider.GetComponentInParent<SelectController>();
            if (selected == null)
                return;

            if (_input.isFilterEnabled && _input.clickableObject != selected.name)
                return;

            if (AllowedType.HasValue && selected.type != AllowedType.Value)
                return;

            Select(selected);
        }

        public void Select(SelectController selected)
        {
            switch (selected.type)
            {
                case SelectController.eType.ZONE:
                case SelectController.eType.CHECKOUT:
                case SelectController.eType.PARKING:
                    var generator = FindGenerator(selected);
                    if (generator != null)
                        _uiSystem.ShowGeneratorMenu(generator);
                    break;

                case SelectController.eType.OFFICE:
                    _uiSystem.ShowGeneralManagerMenu();
                    break;
            }
        }

        /// <summary>
        /// The generator whose controller or view holds the tapped object.
        /// </summary>
        private GeneratorModel FindGenerator(SelectController selected)
        {
            foreach (var pair in _marketSystem.GetModel().generatorControllers)
            {
                var controller = pair.Value;
                if (selected.transform.IsChildOf(controller.transform) ||
                    selected.transform.IsChildOf(controller.View.transform))
                    return _marketSystem.FindModel(pair.Key);
            }

            return null;
        }
    }
}
