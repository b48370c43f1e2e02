/*
 * Checks the pouch through the example host: bundle registration, the arm delay, one dump and one
 * belt sound per item in the scaled zone, the rules of CanDump, the belt rotation and the editor
 * gizmo. Results are read through activeInHierarchy, SM.Played and the Gizmos record.
 */
using System.IO;
using System.Reflection;
using DumpPouch;
using FistVR;
using SoldaNex.DumpPouch;
using UnityEngine;
using Xunit;

// The world is shared: each test has its own x, and the tests run one at a time.
public class PouchTests
{
    /// <summary>
    /// Forty steps (0.8 s) pass the arm delay, and clearing Played leaves only the sounds made
    /// after arming.
    /// </summary>
    private static Pouch Armed(float x)
    {
        Pouch pouch = Host.Spawn<Pouch>(new Vector3(x, 0f, 0f));
        for (int i = 0; i < 40; i++) Host.Step(pouch);
        SM.Played.Clear();
        return pouch;
    }

    private static bool Gone(Component c) => !c.gameObject.activeInHierarchy;

    /// <summary>
    /// A squared distance under 1e-6 means the two points lie within 0.001 of each other.
    /// </summary>
    private static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).sqrMagnitude < 1e-6f);

    [Fact]
    public void AddingThePluginRegistersTheBundleFromItsFolder()
    {
        new GameObject().AddComponent<DumpPouchPlugin>();
        string folder = Path.GetDirectoryName(typeof(DumpPouchPlugin).Assembly.Location);
        // The bundle is expected as dump_pouch beside the plug-in's assembly.
        Assert.Contains(Path.Combine(folder, "dump_pouch"), OtherLoader.OtherLoader.Bundles);
    }

    [Fact]
    public void NothingIsDumpedUntilArmDelayHasPassed()
    {
        FVRPhysicalObject item = Host.Item(100f, 0.1f);
        Pouch pouch = Host.Spawn<Pouch>(new Vector3(100f, 0f, 0f));
        // After 35 steps (0.7 s) the item 0.1 above must remain, and five more steps reach 0.8 s,
        // by which time it must be gone.
        for (int i = 0; i < 35; i++) Host.Step(pouch);
        Assert.False(Gone(item));
        for (int i = 0; i < 5; i++) Host.Step(pouch);
        Assert.True(Gone(item));
    }

    [Fact]
    public void ItemsInTheScaledZoneAreDumpedOnceWithOneBeltSound()
    {
        Pouch second = Armed(200f);
        Pouch pouch = Armed(200f);
        // Doubling the scale must stretch the zone, so that 0.35 is inside while 0.45 stays
        // outside.
        pouch.transform.lossyScale = new Vector3(2f, 2f, 2f);
        FVRPhysicalObject shared = Host.Item(200f, 0.1f), scaled = Host.Item(200f, 0.35f), outside = Host.Item(200f, 0.45f), noCol = Host.Item(200f, 0.3f);
        noCol.gameObject.layer = LayerMask.NameToLayer("NoCol");
        // This collider has no Rigidbody, so its attachedRigidbody is the pouch's own, and the
        // pouch must still survive.
        Collider body = new GameObject().AddComponent<Collider>();
        body.transform.parent = pouch.transform;
        body.transform.position = noCol.transform.position;

        // Both pouches step in one frame, and shared must be dumped once, with a single sound at
        // its position.
        Host.Step(pouch, second);

        Assert.True(Gone(shared) && Gone(scaled) && !Gone(outside) && !Gone(noCol) && !Gone(pouch));
        Near(shared.transform.position, Assert.Single(SM.Played));
    }

    [Fact]
    public void OnlyAFreeItemCanBeDumped()
    {
        System.Action<FVRPhysicalObject>[] changes =
        {
            item => item.IsAltHeld = true,
            item => item.QuickbeltSlot = new GameObject().AddComponent<FVRQuickBeltSlot>(),
            item => item.transform.parent = new GameObject().transform,
            item => item.RootRigidbody.isKinematic = true,
            item => item.GetComponentsInChildren<FVRInteractiveObject>()[1].IsHeld = true,
        };
        foreach (System.Action<FVRPhysicalObject> change in changes)
        {
            FVRPhysicalObject item = Host.Item(400f, 0f);
            // This child is what index 1 below reaches, since the item's own components come
            // first.
            new GameObject().AddComponent<FVRInteractiveObject>().transform.parent = item.transform;
            Assert.True(Pouch.CanDump(item));
            change(item);
            Assert.False(Pouch.CanDump(item));
        }
    }

    [Fact]
    public void OnThePlayersBeltItFacesAwayFromTheTorso()
    {
        // atan2(-1, 0) halves to -π/4, so west looks along -x.
        Quaternion west = Quaternion.LookRotation(new Vector3(-1f, 0f, 0f), Vector3.up);
        Pouch pouch = Host.Spawn<Pouch>(new Vector3(500f, 0f, 0f));
        pouch.transform.rotation = west;
        Assert.Equal(west, pouch.GetRotTarget());

        Host.HangOnPlayer(pouch, new Vector3(500f, 1.2f, 0f), new Vector3(500.3f, 1f, 0f));
        // With the slot 0.3 to the right of the torso, forward must be +x, away from it.
        Near(new Vector3(1f, 0f, 0f), pouch.GetRotTarget() * Vector3.forward);

        // With the slot only 0.03 off, the expected forward follows the torso's west rotation
        // instead.
        Host.HangOnPlayer(pouch, new Vector3(500f, 1.2f, 0f), new Vector3(500.03f, 1f, 0f));
        GM.CurrentPlayerBody.Torso.rotation = west;
        Near(new Vector3(-1f, 0f, 0f), pouch.GetRotTarget() * Vector3.forward);
    }

    [Fact]
    public void TheEditorGizmoOutlinesTheZone()
    {
        Pouch pouch = Host.Spawn<Pouch>(new Vector3(600f, 0f, 0f));
        typeof(Pouch).GetMethod("OnDrawGizmosSelected", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pouch, null);
        Near(pouch.transform.TransformPoint(pouch.ZoneCenter), Gizmos.LastCubeCenter);
        Near(pouch.ZoneHalfExtents * 2f, Gizmos.LastCubeSize);
    }
}
