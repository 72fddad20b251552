/*
 * A parallel transform job that places each walking unit at its point along the current segment at
 * the given time. Index i reads segment i, so a unit's segment slot must equal the index at which
 * its transform was added to the TransformAccessArray.
 */
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
using UnityEngine.Jobs;

namespace Zaltanix.UnitWalk
{
    public struct UnitWalkJob : IJobParallelForTransform
    {
        [ReadOnly]
        public NativeArray<UnitWalkSegment> segments;

        [ReadOnly]
        public float time;

        public void Execute(int index, TransformAccess transform)
        {
            UnitWalkSegment data = segments[index];
            // A slot with inUse 0 leaves its transform untouched.
            if(data.inUse > 0)
            {
                if (time < data.StartTime)
                {
                    transform.position = data.Start;
                    return;
                }

                // A zero or NaN duration would divide by zero below, so the unit is held at Start
                // instead.
                if (double.IsNaN(data.MaxTimeToReachEnd) || data.MaxTimeToReachEnd == 0)
                {
                    transform.position = data.Start;
                    return;
                }

                if (time > data.StartTime + data.MaxTimeToReachEnd)
                {
                    transform.position = data.End;
                    return;
                }

                // Quadratic Bezier from Start through curvePivotPoint to End, with the rotation
                // facing along its derivative. For example, at t = 0.5 the position is 0.25·Start
                // + 0.5·pivot + 0.25·End.
                if (data.isCurve == 1)
                {
                    float t = (float)(time - data.StartTime) / (float)data.MaxTimeToReachEnd;
			        float s = 1-t;
                    transform.position = s * s * data.Start + 2 * s * t * data.curvePivotPoint + t * t * data.End;
                    transform.rotation = Quaternion.LookRotation(2 * (1 - t) * (data.curvePivotPoint - data.Start) + 
                                                2 * t * (data.End - data.curvePivotPoint));
                }
                else
                    transform.position = data.Start + (data.Displacement * ((float)(time - data.StartTime) / (float)data.MaxTimeToReachEnd));
                
            }
        }
    }
}
