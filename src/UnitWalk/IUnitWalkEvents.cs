using UnityEngine;

namespace Zaltanix.UnitWalk
{
    /// <summary>
    /// Callbacks of a walking unit: a new segment starts (with its direction), or the whole path is done.
    /// Neither is raised by ForceStopWalk.
    /// </summary>
    public interface IUnitWalkEvents
    {
        void OnPathCompleted();
        void OnSegmentCompleted(Vector3 newDirection);
    }
}
