// A plain stand-in for the game's own assembly.
using System.Collections.Generic;
using UnityEngine;

namespace FistVR;

public class FVRInteractiveObject : MonoBehaviour
{
    public bool IsHeld;
    public virtual void Awake() { }
    public virtual void FVRFixedUpdate() { }
}

public class FVRPhysicalObject : FVRInteractiveObject
{
    public bool IsAltHeld, IsPickUpLocked;
    public FVRQuickBeltSlot QuickbeltSlot;
    public FVRAlternateGrip AltGrip;
    public Transform QBPoseOverride;
    public Rigidbody RootRigidbody;

    public override void Awake() { RootRigidbody = GetComponent<Rigidbody>(); }

    public virtual Quaternion GetRotTarget() => transform.rotation;
}

public class FVRAlternateGrip : FVRInteractiveObject
{
}

public class FVRQuickBeltSlot : MonoBehaviour
{
    public Transform PoseOverride;
    public bool IsPlayer, UseStraightAxisAlignment;
}

public class FVRPlayerBody : MonoBehaviour
{
    public Transform Torso;
}

public static class GM
{
    public static FVRPlayerBody CurrentPlayerBody;
}

public enum HandlingReleaseIntoSlotType { Belt }

// No sound is played: where each was asked for is kept.
public static class SM
{
    public static readonly List<Vector3> Played = new List<Vector3>();

    public static void PlayHandlingReleaseIntoSlotSound(HandlingReleaseIntoSlotType type, Vector3 pos) => Played.Add(pos);
}
