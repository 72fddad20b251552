/*
 * Holds the scene references of one generator prefab — employee and manager slots, customer and
 * waiting points, a label, boost particles and tables — for GeneratorViewBase to read at runtime.
 * Odin attributes call its private methods from the inspector: FindTables re-collects tables when
 * the container changes, the validators flag missing data, and the change hooks reassign meshes.
 * RandomizeVisuals is the runtime entry point and re-rolls employee meshes and sets the manager
 * mesh.
 */
using Zaltanix.IdleMarket.Shops;

using Sirenix.OdinInspector;

using TMPro;

using UnityEngine;

namespace Zaltanix.IdleMarket.Generators
{
    public class GeneratorVisualModel : MonoBehaviour
    {
        /// <summary>
        /// Changing the slots in the inspector re-rolls meshes through OnEmployeesChanged; a null
        /// array fails validation.
        /// </summary>
        [Header("Employess")]
        [SerializeField, OnValueChanged("OnEmployeesChanged")]
        [ValidateInput("HasEmployees", null, InfoMessageType.Error)]
        public Transform[] employees;
        /// <summary>
        /// Pool from which each employee slot picks a mesh at random; an empty or null pool fails
        /// validation.
        /// </summary>
        [SerializeField, OnValueChanged("OnEmployeesMeshesChanged")]
        [ValidateInput("HasMeshes", null, InfoMessageType.Error)]
        Mesh[] _employeeMeshes;

        [Header("Customers")]

        [SerializeField]
        public Transform[] pointCustomer;

        [Header("Manager")]
        [SerializeField]
        [Required]
        public Transform manager;
        /// <summary>
        /// Applied to the first MeshFilter under the manager whenever it changes or
        /// RandomizeVisuals runs.
        /// </summary>
        [SerializeField, Required, OnValueChanged("OnManagerMeshChanged")]
        Mesh _managerMesh;

        /// <summary>
        /// Used by GeneratorViewBase.VisualElement as the object to focus on; may be left null.
        /// </summary>
        [Header("Points")]
        public Transform focusPoint;

        [SerializeField]
        public Transform[] waitingPosition;

        [SerializeField]
        public TextMeshPro indexLabel;

        [SerializeField]
        public ParticleSystem boostParticles;

        /// <summary>
        /// Setting the container collects its tables, and validation fails when it holds none.
        /// </summary>
        [SerializeField]
        [OnValueChanged("FindTables")]
        [ValidateInput("HasTables", null, InfoMessageType.Error)]
        public Transform tablesContainer;

        /// <summary>
        /// Filled by FindTables, read-only in the inspector.
        /// </summary>
        [SerializeField]
        [ReadOnly]
        public Table[] tables;

        #region Public

        /// <summary>
        /// Re-rolls every employee mesh from the pool and reapplies the manager mesh.
        /// </summary>
        public void RandomizeVisuals()
        {
            OnEmployeesMeshesChanged(_employeeMeshes);
            OnManagerMeshChanged(_managerMesh);
        }

        #endregion

        #region Events

        /// <summary>
        /// A null container leaves the existing tables array unchanged.
        /// </summary>
        private void FindTables(Transform container)
        {
            if (container == null)
            {
                return;
            }

            // Includes inactive children and numbers each table by its position in the result.
            tables = container.GetComponentsInChildren<Table>(true);
            for (int index = 0; index < tables.Length; ++index)
            {
                tables[index].index = index;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Validation also refreshes the tables array, since it calls FindTables before counting.
        /// </summary>
        private bool HasTables(Transform container)
        {
            if (container == null)
            {
                return false;
            }
            // Called for its side effect of rebuilding tables before the count check.
            FindTables(container);

            if (tables.Length < 1)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Events

        /// <summary>
        /// Only a null array fails; an empty array passes.
        /// </summary>
        private bool HasEmployees(Transform[] employees)
        {
            if (employees == null)
            {
                return false;
            }

            return true;
        }

        private void OnEmployeesChanged(Transform[] employees)
        {
            RandomizeVisuals();
        }

        #endregion

        #region Events

        /// <summary>
        /// Does nothing when the manager slot is unset.
        /// </summary>
        private void OnManagerMeshChanged(Mesh mesh)
        {
            if (manager == null)
            {
                return;
            }

            // Replaces the mesh on the first MeshFilter found in the manager's hierarchy.
            manager.GetComponentInChildren<MeshFilter>().mesh = mesh;
        }

        #endregion

        #region Events

        /// <summary>
        /// Fails for a null or empty mesh array, so at least one mesh is required.
        /// </summary>
        private bool HasMeshes(Mesh[] meshes)
        {
            if (meshes == null)
            {
                return false;
            }

            if (meshes.Length < 1)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Each non-null employee gets a random mesh and its first MeshRenderer is stripped of
        /// shadows, probes and motion vectors.
        /// </summary>
        private void OnEmployeesMeshesChanged(Mesh[] meshes)
        {
            if (meshes == null)
            {
                return;
            }

            // Null slots are skipped so a partly filled array still works.
            foreach (var employee in employees)
            {
                if (employee == null)
                {
                    continue;
                }

                var filter = employee.GetComponentInChildren<MeshFilter>();

                // Called from RandomizeVisuals, meshes is _employeeMeshes, so the range matches
                // the array being indexed.
                var index = Random.Range(0, _employeeMeshes.Length);

                filter.mesh = meshes[index];

                var renderer = employee.GetComponentInChildren<MeshRenderer>();

                // Turns off shadow casting and receiving, light and reflection probes, and motion
                // vectors on each employee renderer.
                renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                renderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
                renderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
                renderer.receiveShadows = false;
                renderer.motionVectorGenerationMode = UnityEngine.MotionVectorGenerationMode.ForceNoMotion;
            }
        }

        #endregion
    }
}
