/*
 * Holds a fixed array of 150 walk segments, two indices into it that both start at 0, and a flag
 * for using curves.
 */
using UnityEngine;

namespace Zaltanix.UnitWalk
{
    public class UnitWalkModel
    {
        public bool useCurves = false;
        public const int MAX_SEGMENTS = 150;
        public readonly UnitWalkSegment[] Segments = new UnitWalkSegment[MAX_SEGMENTS];
        public int CurrentReadSegment = 0;
        public int CurrentWriterSegment = 0;
    }
}
