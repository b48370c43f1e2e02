/*
 * Declares the pouch's zone box, hanging flag and timings, plus private timers and mask.
 */
using UnityEngine;

namespace DumpPouch
{
    public partial class Pouch
    {
        public Vector3 ZoneCenter, ZoneHalfExtents;
        public bool HangUpright;
        public float SoundCooldown, ArmDelay;

        private int m_mask;
        private float m_armedAt, m_nextSound;
    }
}
