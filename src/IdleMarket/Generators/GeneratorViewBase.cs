/*
 * Shows a generator in the scene by instantiating the prefab that the GeneratorModel names from
 * Resources, and answers position queries for customers, employees, tables and waiting spots. Init
 * stores the model and calls RefreshVisuals, which replaces the prefab only when its name changes,
 * then reapplies the last known position, employee and manager visibility, and, in the frame of a
 * change, table seating. Most position helpers read the GeneratorVisualModel on the spawned prefab
 * and fall back to other points when it or its arrays are absent. Subclasses can change the prefab
 * choice and post-spawn work through the virtual methods.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Zaltanix.IdleMarket.People;
using Zaltanix.IdleMarket.PremiumResearch;
using Zaltanix.IdleMarket.Shops;

using TMPro;

using UnityEngine;

using Zenject;

namespace Zaltanix.IdleMarket.Generators
{
    public class GeneratorViewBase : MonoBehaviour
    {
        [Inject]
        PremiumResearchRuntimeModel _premiumResearchRuntimeModel;
        [Inject]
        PeopleSystem _peopleSystem;

        /// <summary>
        /// The model is set by Init and must be non-null before RefreshVisuals; the visual model is
        /// the component on the current instantiated prefab and may be null.
        /// </summary>
        protected GeneratorModel _model;
        protected GeneratorVisualModel _visualModel;

        /// <summary>
        /// Track the current instance, its anchor and its prefab name; the empty name forces the
        /// first refresh to instantiate.
        /// </summary>
        Transform lastVisualPrefab;
        Transform lastKnownPosition;
        string lastNameVisual = "";
        /// <summary>
        /// Stores Time.time of the last prefab swap; RefreshVisuals compares it with the current
        /// time to re-seat tables.
        /// </summary>
        float lastTimeHasChangedVisuals;

        /// <summary>
        /// Prefers the visual model's focus point, falling back to the root of the instantiated
        /// prefab when there is no model or no focus point.
        /// </summary>
        public GameObject VisualElement
        {
            get
            {
                if (_visualModel == null || _visualModel.focusPoint == null)
                {
                    return lastVisualPrefab.gameObject;
                }
                return _visualModel.focusPoint.gameObject;
            }
        }

        #region Public

        /// <summary>
        /// Virtual so subclasses can extend setup; the base stores the model and builds visuals at
        /// once.
        /// </summary>
        public virtual void Init(GeneratorModel model)
        {
            _model = model;
            RefreshVisuals();
        }

        /// <summary>
        /// Stores the anchor transform and refreshes, which copies its position and rotation onto
        /// the current prefab.
        /// </summary>
        public void SetPosition(Transform newPosition, bool refresh = false)
        {
            lastKnownPosition = newPosition;
            RefreshVisuals();
        }

        /// <summary>
        /// Falls back in order: last known anchor when no visual model, waiting position when no
        /// customer points, else a customer point chosen by modulo.
        /// </summary>
        public Vector3 GetCostumerPosition(int attendingEmployee)
        {
            if (_visualModel == null)
            {
                return lastKnownPosition.position;
            }

            if (_visualModel.pointCustomer.Length == 0)
            {
                return GetWaitingPosition(attendingEmployee).position;
            }

            // Wraps the employee index over the customer points: employee 5 with 3 points gives
            // index 2.
            var index = attendingEmployee % _visualModel.pointCustomer.Length;
            return _visualModel.pointCustomer[index].position;
        }

        /// <summary>
        /// Returns Vector3.zero with a warning when no visual exists.
        /// </summary>
        public Vector3 GetEmployeePosition(int employeeIndex)
        {
            if (_visualModel == null)
            {
                Debug.LogWarning($"No visual mode for generator view {name}. Unable to get employee position.");
                return Vector3.zero;
            }

            // An index past the configured employees yields the visual model's root position.
            if (employeeIndex >= _visualModel.employees.Length)
            {
                return _visualModel.transform.position;
            }

            var visualEmployee = _visualModel.employees[employeeIndex];
            // Prefers the first child of the employee slot when it has one, otherwise the slot
            // itself.
            Transform subEmployee = visualEmployee.childCount > 0 ? visualEmployee.GetChild(0) : null;
            return subEmployee != null ? subEmployee.position : visualEmployee.position;
        }

        /// <summary>
        /// Returns Vector3.zero when the model, its employee array or the index is unavailable, or
        /// when that employee is dispatching no one.
        /// </summary>
        public Vector3 GetTablePositionByEmployee(int employeeIndex)
        {
            if (_model == null || _model.shopEmployees == null || _model.shopEmployees.Length <= employeeIndex)
            {
                return Vector3.zero;
            }

            // The person this employee is serving; their table's position is used, or the person's
            // own visual object when they have no table.
            var people = _model.shopEmployees[employeeIndex].peopleDispatching;

            if (people != null)
            {
                if (people.table != null)
                {
                    return people.table.transform.position;
                }
                else
                {
                    return people.VisualObject.transform.position;
                }
            }

            return Vector3.zero;
        }

        /// <summary>
        /// Unlike GetEmployeePosition, there is no bounds check, so employeeIndex must be within
        /// the employees array.
        /// </summary>
        public GameObject GetEmployeeGameObject(int employeeIndex)
        {
            if (_visualModel == null)
            {
                Debug.LogWarning($"No visual mode for generator view {name}. Unable to get employee position.");
                return null;
            }

            var visualEmployee = _visualModel.employees[employeeIndex];

            if (visualEmployee != null)
            {
                return visualEmployee.gameObject;
            }

            return null;
        }

        /// <summary>
        /// Clears every cached visual field, including the empty name, so the next RefreshVisuals
        /// instantiates again.
        /// </summary>
        public virtual void DeleteLastVisual()
        {
            if (lastVisualPrefab != null)
            {
                Destroy(lastVisualPrefab.gameObject);
                _visualModel = null;
                lastVisualPrefab = null;
                lastKnownPosition = null;
                lastNameVisual = "";
            }
        }

        /// <summary>
        /// Returns true only when the prefab was replaced on this call. Level 0 means nothing is
        /// built yet, so no visual is created and false is returned.
        /// </summary>
        public bool RefreshVisuals(bool refreshTables = false)
        {
            if (_model.level == 0)
            {
                return false;
            }

            var newVisualPrefab = GetVisualPrefab();
            // The prefab name is the cache key; a name equal to the last one skips destroy and
            // instantiate.
            bool hasVisualChange = lastNameVisual != newVisualPrefab;
            if (hasVisualChange)
            {
                lastTimeHasChangedVisuals = Time.time;
                Debug.Log($"Changed visual from {lastNameVisual} to {newVisualPrefab}");

                // The old instance is deactivated before Destroy, which Unity defers to the end of
                // the frame, so it disappears at once.
                if (lastVisualPrefab != null)
                {
                    lastVisualPrefab.gameObject.SetActive(false);
                    Destroy(lastVisualPrefab.gameObject);
                }

                // Prefabs are loaded by name from the Resources folder "Restaurant"; a missing one
                // logs an error and returns false.
                var prefab = Resources.Load<Transform>("Restaurant/" + newVisualPrefab);

                if (prefab == null)
                {
                    Debug.LogError("No prefab with name " + newVisualPrefab + " found in resources.");
                    return false;
                }

                // Parented to this view so it moves with the generator.
                lastVisualPrefab = Instantiate(prefab);
                lastVisualPrefab.SetParent(transform);

                lastNameVisual = newVisualPrefab;

                _visualModel = lastVisualPrefab.GetComponent<GeneratorVisualModel>();

                // Checkout labels show the first run of digits in the model id as two digits: an
                // id "checkout_3" gives "03".
                if (_visualModel != null && _visualModel.indexLabel != null && _model.isCheckout)
                {
                    var number = int.Parse(Regex.Match(_model.id, @"\d+").Value);
                    _visualModel.indexLabel.text = number.ToString("D2");
                    _visualModel.RandomizeVisuals();
                }

                // A replaced prefab has fresh particles, so an active boost is restarted on it.
                if (_model.IsBoosted)
                {
                    StartBoost();
                }
            }

            // Position and rotation are reapplied on every call, not only after a prefab change.
            if (lastKnownPosition != null)
            {
                lastVisualPrefab.position = lastKnownPosition.position;
                lastVisualPrefab.rotation = lastKnownPosition.rotation;
            }

            // Subclass hook, called after positioning and only when a new prefab was spawned.
            if (hasVisualChange)
            {
                OnAfterVisualRefresh(lastVisualPrefab);
            }

            // Employees and manager are refreshed on every call, since employee count and research
            // level can change without a prefab swap.
            RefreshEmployees();
            RefreshManager();

            // Time.time stays constant within a frame, so tables are re-seated on any call made in
            // the same frame as the last prefab swap, such as a later SetPosition.
            if (Time.time == lastTimeHasChangedVisuals)
            {
                RefreshTables();
            }

            return hasVisualChange;
        }

        /// <summary>
        /// Only shops with a manager object are affected, and _visualModel must be set for shops.
        /// </summary>
        private void RefreshManager()
        {
            if (_model.isShop && _visualModel.manager != null)
            {
                // The manager is shown when the premium research speed multiplier for this id
                // differs from 1, e.g. 2 shows it and 1 hides it.
                bool has2PremiumResearchLevel = _premiumResearchRuntimeModel.GetSpeedMultiplier(_model.id) != 1;
                if (has2PremiumResearchLevel)
                {
                    _visualModel.manager.gameObject.SetActive(true);
                }
                else
                {
                    _visualModel.manager.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// The first TotalEmployees slots are activated and the rest hidden; with 4 slots and 2
        /// employees, slots 0 and 1 show.
        /// </summary>
        private void RefreshEmployees()
        {
            if (_visualModel != null && _visualModel.employees != null && _visualModel.employees.Length > 0)
            {
                for (int index = 0; index < _visualModel.employees.Length; ++index)
                {
                    if (index < _model.TotalEmployees)
                    {
                        _visualModel.employees[index].gameObject.SetActive(true);
                    }
                    else
                    {
                        _visualModel.employees[index].gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Seats every person recorded in occupiedTables onto their table instantly, so they line
        /// up with the newly spawned prefab's tables.
        /// </summary>
        private void RefreshTables()
        {
            foreach (int index in _model.occupiedTables.Keys)
            {
                // People the PeopleSystem cannot resolve, or who have no table, are skipped.
                PeopleController people = _peopleSystem.GetControllerFor(_model.occupiedTables[index]);
                if (people != null && people.table != null)
                {
                    people.SitOnTableInstantly(people.table);
                }
            }
        }

        /// <summary>
        /// Pairs each visual slot with the controller of the same index, stopping at the shorter of
        /// the two lists.
        /// </summary>
        private void RefreshEmployees(List<EmployeeController> employees)
        {
            if (_visualModel != null && _visualModel.employees != null && _visualModel.employees.Length > 0)
            {
                for (int index = 0; index < _visualModel.employees.Length && index < employees.Count; index++)
                {
                    var employee = employees[index];
                    employee.RefreshVisual(_visualModel.employees[index].gameObject);
                }
            }
        }


        /// <summary>
        /// The base numbers each table by its position in the visual model's array.
        /// </summary>
        protected virtual void OnAfterVisualRefresh(Transform prefab)
        {
            for (int index = 0; index < TablesCount; ++index)
            {
                GetTable(index).index = index;
            }
        }

        /// <summary>
        /// Override to choose a prefab name other than the model's current level prefab.
        /// </summary>
        protected virtual string GetVisualPrefab()
        {
            return _model.currentLevelPrefab;
        }

        /// <summary>
        /// Destroys the current visual and clears the cache.
        /// </summary>
        public virtual void Reset()
        {
            DeleteLastVisual();
        }

        /// <summary>
        /// Does nothing when there is no visual model or no boost particle system; FinishBoost has
        /// the same guard.
        /// </summary>
        public virtual void StartBoost()
        {
            if (_visualModel == null || _visualModel.boostParticles == null)
            {
                return;
            }

            _visualModel.boostParticles.Play();
        }

        public virtual void FinishBoost()
        {
            if (_visualModel == null || _visualModel.boostParticles == null)
            {
                return;
            }

            _visualModel.boostParticles.Stop();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Reads the current visual model's table array, counting a null array as 0; the visual
        /// model itself must be set.
        /// </summary>
        public int TablesCount
        {
            get
            {
                // A null array counts as zero tables.
                if (_visualModel.tables == null)
                {
                    return 0;
                }

                return _visualModel.tables.Length;
            }
        }

        #endregion

        #region Public

        /// <summary>
        /// Returns null for any index outside the table array instead of throwing.
        /// </summary>
        public Table GetTable(int index)
        {
            if (index < 0)
            {
                return null;
            }

            if (index >= _visualModel.tables.Length)
            {
                return null;
            }

            return _visualModel.tables[index];
        }

        /// <summary>
        /// Only the upper bound is clamped: index 7 with 4 waiting positions returns position 3.
        /// </summary>
        public Transform GetWaitingPosition(int index)
        {
            if (index >= _visualModel.waitingPosition.Length)
            {
                index = _visualModel.waitingPosition.Length - 1;
            }

            return _visualModel.waitingPosition[index];
        }

        #endregion
    }
}
