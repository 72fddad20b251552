/*
 * Wraps the A* pathfinding library's graph scanning. Init subscribes to AstarPath.OnPostScan and
 * starts a first scan, and every finished scan increments gridVersion, so callers can compare
 * versions to see that the graph was rebuilt. Manage forces a full rescan and clears the
 * invalidation flag. Dispose removes the static event subscription.
 */
using Pathfinding;
using UnityEngine;

namespace Zaltanix.IdleMarket.PathFinding
{
    internal class PathFindingSystem
    {
        // Set this to true when something changes on the graph
        bool pathfindingInvalidated = false;

        Vector3 _safePathFrom;
        Vector3 _safePathTo;
        GraphUpdateObject guo;

        /// <summary>
        /// Counts completed scans since Init, which resets it to zero.
        /// </summary>
        public int gridVersion { get; private set; } = 0;

        public void Init()
        {
            gridVersion = 0;
            AstarPath.OnPostScan += OnRebuildEnds;
            ResetPathfinding();
        }

        private void ResetPathfinding()
        {
            if (guo == null)
            {
                guo = new GraphUpdateObject(new Bounds(new Vector3(0, 0, 0), new Vector3(100f, 100f, 100f)));
            }
            guo.setTag = 0;
            guo.modifyTag = true;
            // AstarPath.active must already exist when Init runs, because the scan is started
            // here.
            AstarPath.active.Scan();
        }

        public void Dispose()
        {
            AstarPath.OnPostScan -= OnRebuildEnds;
        }

        public void InvalidatePathFinding()
        {
            pathfindingInvalidated = true;
        }

        public void Manage()
        {
            Debug.Log("Rebuilding...");
            AstarPath.active.Scan();

            pathfindingInvalidated = false;
        }

        // This tiny function will be called whenever scanning is done.
        void OnRebuildEnds(AstarPath script)
        {
            Debug.Log("Rebuild complete!");
            gridVersion++;
        }

    }
}
