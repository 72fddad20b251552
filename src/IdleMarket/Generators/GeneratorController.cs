using System.Collections.Generic;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.People;
using Zaltanix.IdleMarket.Shops;
using Zenject;

namespace Zaltanix.IdleMarket.Generators
{
    /// <summary>
    /// A shop: one EmployeeController per employee shown by the visual. A free employee takes the first
    /// waiting customer who has not visited this shop, seats the group at a free table and serves it.
    /// </summary>
    public class GeneratorController : GeneratorControllerBase
    {
        [Inject] private MarketSystem _marketSystem;
        [Inject] private DiContainer _container;

        private readonly List<EmployeeController> _employees = new List<EmployeeController>();

        private GeneratorView GeneratorView => (GeneratorView)_view;

        public string GetId()
        {
            return _model.id;
        }

        public override void Init(GeneratorModel model)
        {
            base.Init(model);
            AddEmployees();
        }

        public override bool RefreshVisuals()
        {
            bool changed = base.RefreshVisuals();
            if (changed)
            {
                // The old visual was destroyed, so every employee moves onto its figure in the new one.
                for (int i = 0; i < _employees.Count; i++)
                {
                    _employees[i].RefreshVisual(_view.GetEmployeeGameObject(i));
                }
            }
            AddEmployees();
            return changed;
        }

        public override void Reset()
        {
            _employees.Clear();
            base.Reset();
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            foreach (EmployeeController employee in _employees)
            {
                employee.Tick(deltaTime);
            }

            foreach (EmployeeController employee in _employees)
            {
                if (!employee.IsWaitingCustomer())
                {
                    continue;
                }

                Table table = FindAvailableTable();
                if (table == null)
                {
                    return;
                }

                PeopleController customer = _marketSystem.GetCustomer(_model.bitId);
                if (customer == null)
                {
                    return;
                }

                _model.occupiedTables[table.index] = customer.GetId();
                customer.RefresTable(table);
                customer.ComeToShop(this, table.entryPoint.position);
                employee.SetCustomer(customer);
            }
        }

        public Table FindAvailableTable()
        {
            for (int i = 0; i < _view.TablesCount; i++)
            {
                Table table = _view.GetTable(i);
                if (!_model.occupiedTables.ContainsKey(table.index))
                {
                    return table;
                }
            }
            return null;
        }

        public void FreeTable(Table table)
        {
            _model.occupiedTables.Remove(table.index);
            table.HideFood();
        }

        /// <summary>
        /// Offline placement: the group already sits at its table and the employee keeps the production
        /// time left by the simulation.
        /// </summary>
        public void SetPeopleOnEmployee(EmployeeModel employee, PeopleController people)
        {
            _model.occupiedTables[people.table.index] = people.GetId();
            _employees[employee.Index].SetCustomerInstantly(people);
        }

        private void AddEmployees()
        {
            for (int i = _employees.Count; i < _model.TotalEmployees && i < GeneratorView.EmployeeSlotsCount; i++)
            {
                var employee = new EmployeeController(_model.shopEmployees[i], GeneratorView, _model);
                _container.Inject(employee);
                _employees.Add(employee);
            }
        }
    }
}
