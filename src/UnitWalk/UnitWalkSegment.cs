/*
 * One movement from Start to End that begins at StartTime and lasts MaxTimeToReachEnd. inUse and
 * isCurve are ints that the job treats as flags.
 */
using UnityEngine;
using UnityEngine.Jobs;

namespace Zaltanix.UnitWalk
{
    public struct UnitWalkSegment
    {
        public int inUse;
        public int isCurve;
        public double StartTime;
        public Vector3 Start;
        public Vector3 Direction;
        public Vector3 End;
        public Vector3 curvePivotPoint;
        public double EndTime;
        public double MaxTimeToReachEnd;
        public Vector3 Displacement;

        public Vector3 GetPositionAt(double time)
        {
            if (time < StartTime)
            {
                return Start;
            }

            // Returns Start for a zero or NaN duration rather than dividing by zero.
            if (double.IsNaN(MaxTimeToReachEnd) || MaxTimeToReachEnd == 0)
            {
                return Start;
            }

            if (time > StartTime + MaxTimeToReachEnd)
            {
                return End;
            }

            // Straight-line interpolation, matching the job's non-curve branch. For example, with
            // StartTime 10, a duration of 2 and time 11, the result is Start plus half of
            // Displacement.
            return Start + (Displacement * ((float)(time - StartTime) / (float)MaxTimeToReachEnd));

        }
    }
}
