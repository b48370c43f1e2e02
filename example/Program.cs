// Plays the loader, the game and the quickbelt.
using DumpPouch;
using FistVR;
using SoldaNex.DumpPouch;
using UnityEngine;
using static System.Console;

// Adding the plug-in is what registers its bundle with OtherLoader, as the tests check.
new GameObject().AddComponent<DumpPouchPlugin>();
WriteLine("OtherLoader was given: " + string.Join(", ", OtherLoader.OtherLoader.Bundles));

Pouch pouch = Host.Spawn<Pouch>(Vector3.zero);
FVRPhysicalObject free = Host.Item(0f, 0.1f), held = Host.Item(0f, 0.15f), far = Host.Item(0f, 0.5f);
held.IsHeld = true;
// Fifty steps add 1 s, more than the 40 steps the tests need before the pouch dumps anything.
for (int i = 0; i < 50; i++) Host.Step(pouch);
WriteLine($"still there: free inside {free.gameObject.activeInHierarchy}, held inside {held.gameObject.activeInHierarchy}, " +
    $"outside {far.gameObject.activeInHierarchy}");
WriteLine("sounds played at: " + string.Join(", ", SM.Played));

// The slot sits 0.25 to the right of the torso on x.
Host.HangOnPlayer(pouch, new Vector3(0f, 1.2f, 0f), new Vector3(0.25f, 1f, 0f));
WriteLine("on the belt, right of the torso, it faces " + pouch.GetRotTarget() * Vector3.forward);
