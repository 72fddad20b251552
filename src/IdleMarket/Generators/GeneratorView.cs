using System.Collections.Generic;
using Zaltanix.IdleMarket.UI.Widgets;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.Generators
{
    /// <summary>
    /// View of a shop or checkout: one EmployeeProgressWidget per employee index shows the service under way.
    /// The widgets come from the "gameplay" pool and live on the scene's canvas.
    /// </summary>
    public class GeneratorView : GeneratorViewBase
    {
        [Inject(Id = "gameplay")] private Pool.GameObjectPool _pool;

        private readonly Dictionary<int, EmployeeProgressWidget> _widgets = new Dictionary<int, EmployeeProgressWidget>();

        public int EmployeeSlotsCount => _visualModel == null ? 0 : _visualModel.employees.Length;

        public void StartProduction(int employeeIndex)
        {
            EmployeeProgressWidget widget = GetWidget(employeeIndex);
            widget.AssociateWith(this, employeeIndex);
            widget.Show();
        }

        /// <param name="remainingFraction">From 1 at the start down to 0.</param>
        public void UpdateProductionStatus(int employeeIndex, float remainingFraction)
        {
            GetWidget(employeeIndex).SetProgress(remainingFraction);
        }

        public void EndProduction(int employeeIndex)
        {
            EmployeeProgressWidget widget = GetWidget(employeeIndex);
            widget.Hide();
            widget.Clean();
        }

        public override void Reset()
        {
            // A service cut short (the market evolves) leaves no bar behind.
            foreach (EmployeeProgressWidget widget in _widgets.Values)
            {
                widget.Clean();
            }
            base.Reset();
        }

        private EmployeeProgressWidget GetWidget(int employeeIndex)
        {
            if (!_widgets.TryGetValue(employeeIndex, out EmployeeProgressWidget widget))
            {
                widget = _pool.Provide<EmployeeProgressWidget>("EmployeeProgressWidget");
                widget.transform.SetParent(FindObjectOfType<Canvas>().transform);
                _widgets.Add(employeeIndex, widget);
            }
            return widget;
        }
    }
}
