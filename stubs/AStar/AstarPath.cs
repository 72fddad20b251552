// Stands in for the A* Pathfinding Project, written from its callers in src/ (PathFindingSystem,
// UnitWalkController): the AstarPath component (active, Scan raising OnPostScan, StartPath), ABPath and the
// GraphUpdateObject that PathFindingSystem builds. There is no graph: a path is the straight line from its
// start to its end, calculated as soon as it is started.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    public static OnScanDelegate OnPostScan;

    private void Awake()
    {
        active = this;
    }

    public void Scan()
    {
        OnPostScan?.Invoke(this);
    }

    public static void StartPath(Path path)
    {
        path.Calculate();
    }
}

namespace Pathfinding
{
    public delegate void OnScanDelegate(AstarPath script);

    public delegate void OnPathDelegate(Path p);

    public abstract class Path
    {
        public List<Vector3> vectorPath = new List<Vector3>();
        public OnPathDelegate callback;
        public bool error;
        private bool _calculated;

        internal void Calculate()
        {
            if (_calculated)
            {
                return;
            }
            _calculated = true;
            CalculatePoints();
            callback?.Invoke(this);
        }

        protected abstract void CalculatePoints();

        public void BlockUntilCalculated()
        {
            Calculate();
        }
    }

    public class ABPath : Path
    {
        public Vector3 startPoint;
        public Vector3 endPoint;

        public static ABPath Construct(Vector3 start, Vector3 end, OnPathDelegate callback = null)
        {
            return new ABPath { startPoint = start, endPoint = end, callback = callback };
        }

        protected override void CalculatePoints()
        {
            vectorPath.Clear();
            vectorPath.Add(startPoint);
            vectorPath.Add(endPoint);
        }
    }

    public class GraphUpdateObject
    {
        public Bounds bounds;
        public int setTag;
        public bool modifyTag;

        public GraphUpdateObject(Bounds b)
        {
            bounds = b;
        }
    }
}
