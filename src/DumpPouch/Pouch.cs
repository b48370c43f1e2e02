using System.Collections.Generic;
using FistVR;
using UnityEngine;

namespace DumpPouch
{
    public partial class Pouch : FVRPhysicalObject
    {
        public Pouch()
        {
            ZoneCenter = new Vector3(0f, 0.11f, 0f);
            ZoneHalfExtents = new Vector3(0.055f, 0.09f, 0.036f);
            HangUpright = true;
            SoundCooldown = 0.08f;
            ArmDelay = 0.75f;

            m_mask = -1;
        }

        public override void Awake()
        {
            base.Awake();
            int noCol = LayerMask.NameToLayer("NoCol");
            // Everything except the NoCol layer is tested; if that layer doesn't exist, the mask
            // is -1 and every layer is tested.
            m_mask = noCol < 0 ? -1 : ~(1 << noCol);
            // Scanning starts ArmDelay seconds after Awake, so nothing is swallowed the moment the
            // pouch appears.
            m_armedAt = Time.time + ArmDelay;
        }

        public override void FVRFixedUpdate()
        {
            base.FVRFixedUpdate();
            if (Time.time < m_armedAt) return;
            Scan();
        }

        private void Scan()
        {
            // These buffers are shared by every pouch. Resetting once per frame lets two pouches
            // covering the same object in one frame destroy it only once.
            if (s_dumpedFrame != Time.frameCount)
            {
                s_dumpedFrame = Time.frameCount;
                s_dumpedThisFrame.Clear();
            }

            Transform t = transform;
            Vector3 worldCenter = t.TransformPoint(ZoneCenter);
            // The box follows the object's scale. At a uniform scale of 2, the half extents become
            // 0.11, 0.18, 0.072.
            Vector3 halfExtents = Vector3.Scale(ZoneHalfExtents, t.lossyScale);

            // Only the first 64 hits fit in the buffer, and any beyond that wait for a later tick.
            // Trigger colliders are never counted.
            int count = Physics.OverlapBoxNonAlloc(
                worldCenter, halfExtents, s_hits, t.rotation, m_mask, QueryTriggerInteraction.Ignore);

            s_found.Clear();
            for (int i = 0; i < count; i++)
            {
                Collider col = s_hits[i];
                s_hits[i] = null; // drop the reference so we never pin the collider

                if (col == null) continue;
                Rigidbody rb = col.attachedRigidbody;
                // Colliders on the pouch's own body are skipped.
                if (rb == null || rb == RootRigidbody) continue;

                FVRPhysicalObject obj = rb.GetComponent<FVRPhysicalObject>();
                // An object with several colliders is hit several times, but it is queued only
                // once.
                if (obj == null || obj == this || s_found.Contains(obj)) continue;
                if (s_dumpedThisFrame.Contains(obj.GetInstanceID())) continue;

                if (CanDump(obj)) s_found.Add(obj);
            }

            // All candidates are collected before any is destroyed.
            for (int i = 0; i < s_found.Count; i++) Dump(s_found[i]);
            s_found.Clear();
        }

        // A whole-object gate.
        public static bool CanDump(FVRPhysicalObject obj)
        {
            if (!obj.gameObject.activeInHierarchy) return false;
            if (obj.IsHeld || obj.IsAltHeld) return false;

            // Objects that are slotted, parented or locked stay put.
            if (obj.QuickbeltSlot != null) return false;
            // Any parented object is refused, not just slotted ones.
            if (obj.transform.parent != null) return false;
            if (obj.IsPickUpLocked) return false;

            // Only objects with an active physical body.
            if (obj.RootRigidbody == null || obj.RootRigidbody.isKinematic) return false;

            if (obj.AltGrip != null && obj.AltGrip.IsHeld) return false;

            // A child grip can be held while the root object itself reports
            // unheld. Anything held in the object's grips takes it off the list.
            FVRInteractiveObject[] grips = obj.GetComponentsInChildren<FVRInteractiveObject>();
            for (int i = 0; i < grips.Length; i++)
            {
                if (grips[i] != null && grips[i].IsHeld) return false;
            }

            return true;
        }

        private void Dump(FVRPhysicalObject obj)
        {
            // Destroy doesn't take effect until end of frame, and the entrance
            // is still overlapping this frame. Remember who we took so we
            // don't destroy them twice.
            s_dumpedThisFrame.Add(obj.GetInstanceID());

            Vector3 pos = obj.transform.position;
            UnityEngine.Object.Destroy(obj.gameObject);

            // Each dump still destroys its object, but only one sound plays per pouch within
            // SoundCooldown (0.08 s).
            if (Time.time < m_nextSound) return;
            m_nextSound = Time.time + SoundCooldown;
            SM.PlayHandlingReleaseIntoSlotSound(HandlingReleaseIntoSlotType.Belt, pos);
        }

        // While slotted, hang upright with the mouth turned away from the player.
        public override Quaternion GetRotTarget()
        {
            if (!HangUpright || IsHeld || QuickbeltSlot == null || QuickbeltSlot.PoseOverride == null)
            {
                return base.GetRotTarget();
            }

            Transform pose = QuickbeltSlot.PoseOverride;

            // Face the mouth away from the player's torso, keeping global up
            // as the reference so the pouch stays level.
            Vector3 facing = Vector3.zero;
            if (QuickbeltSlot.IsPlayer && GM.CurrentPlayerBody != null &&
                GM.CurrentPlayerBody.Torso != null)
            {
                Transform torso = GM.CurrentPlayerBody.Torso;
                // A slot within about 5 cm of the torso horizontally counts as dead centre.
                facing = Vector3.ProjectOnPlane(
                    pose.position - torso.position, Vector3.up);

                // Dead centre has no usable direction; use the torso's
                // forward axis instead.
                if (facing.sqrMagnitude < 0.05f * 0.05f)
                    facing = Vector3.ProjectOnPlane(torso.forward, Vector3.up);
            }

            // Fall back to the slot pose's forward, then its up, then the
            // default rotation target.
            if (facing.sqrMagnitude < 1e-6f)
                facing = Vector3.ProjectOnPlane(pose.forward, Vector3.up);
            // A vertical forward projects to zero, so the slot's up axis is tried next.
            if (facing.sqrMagnitude < 1e-6f)
                facing = Vector3.ProjectOnPlane(pose.up, Vector3.up);
            if (facing.sqrMagnitude < 1e-6f)
                return base.GetRotTarget();

            Quaternion rot = Quaternion.LookRotation(facing.normalized, Vector3.up);

            // Re-apply the authored pose tilt after yaw, unless the slot uses
            // straight-axis alignment.
            if (QBPoseOverride != null && !QuickbeltSlot.UseStraightAxisAlignment)
                rot = rot * QBPoseOverride.localRotation;

            return rot;
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = new Color(1f, 0.3f, 0.2f, 0.6f);
            Gizmos.matrix = transform.localToWorldMatrix;
            // The cube takes full sizes, so the half extents are doubled.
            Gizmos.DrawWireCube(ZoneCenter, ZoneHalfExtents * 2f);
        }

        // ================================================================== //
        //  Statics -- one buffer for the whole session
        // ================================================================== //

        private static readonly Collider[] s_hits = new Collider[64];
        private static readonly List<FVRPhysicalObject> s_found = new List<FVRPhysicalObject>();
        private static readonly HashSet<int> s_dumpedThisFrame = new HashSet<int>();
        private static int s_dumpedFrame = -1;
    }
}
