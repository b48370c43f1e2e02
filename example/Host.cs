/*
 * Builds the world the pouch runs in, held in static globals that every caller shares. Spawn makes
 * an object with a Rigidbody, a Collider and the asked-for component. Step moves time around one
 * fixed update per pouch, and HangOnPlayer sets up a player body and a belt slot.
 */
using DumpPouch;
using FistVR;
using UnityEngine;

// The game's part, shared by the example and the tests.
public static class Host
{
    public static T Spawn<T>(Vector3 position) where T : Component, new()
    {
        GameObject go = new GameObject();
        go.transform.position = position;
        // Both are added before T, so the Awake of an FVRPhysicalObject finds its Rigidbody.
        go.AddComponent<Rigidbody>();
        go.AddComponent<Collider>();
        return go.AddComponent<T>();
    }

    public static FVRPhysicalObject Item(float x, float y) => Spawn<FVRPhysicalObject>(new Vector3(x, y, 0f));

    // One fixed step, then the end of the frame.
    public static void Step(params Pouch[] pouches)
    {
        Time.time += 0.02f;
        foreach (Pouch pouch in pouches) pouch.FVRFixedUpdate();
        // Destroy marks the current frame, so after this line anything a pouch destroyed reads as
        // inactive.
        Time.frameCount++;
    }

    public static void HangOnPlayer(Pouch pouch, Vector3 torso, Vector3 slot)
    {
        FVRPlayerBody body = GM.CurrentPlayerBody = new GameObject().AddComponent<FVRPlayerBody>();
        FVRQuickBeltSlot belt = pouch.QuickbeltSlot = new GameObject().AddComponent<FVRQuickBeltSlot>();
        body.Torso = body.transform;
        body.Torso.position = torso;
        belt.PoseOverride = belt.transform;
        belt.PoseOverride.position = slot;
        belt.IsPlayer = true;
    }
}
