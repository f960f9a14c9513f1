using System.IO;
using Unity.Netcode;
using UnityEngine;
using Xunit;

// The scene and Harmony's patches are the process's own: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Loads the Plugin once, as the host does, in a folder whose config sets the Glow stick's price to 55.
public abstract class ShipTest
{
    /// <summary>
    /// The static constructor runs once before the first test of any subclass. This loads the
    /// plugin a single time for the process.
    /// </summary>
    static ShipTest()
    {
        // LoadingTests expects this price of 55 for the Glow stick.
        UseConfig("[Glow Stick]\nPrice = 55\n");
        Ship.Start();
    }

    // Works from now on in a new folder whose BepInEx config file holds this text.
    protected static void UseConfig(string config)
    {
        // A new temp folder per call keeps one test's config from leaking into another.
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
        Directory.CreateDirectory("BepInEx/config");
        File.WriteAllText("BepInEx/config/ImmersiveCompany.cfg", config);
    }

    protected static T Spawn<T>(GameObject prefab, Vector3 position)
    {
        GameObject spawned = Object.Instantiate(prefab);
        spawned.transform.position = position;
        spawned.GetComponent<NetworkObject>().Spawn();
        return spawned.GetComponent<T>();
    }

    protected static void Frames(float seconds)
    {
        // Each frame advances 0.02 seconds, 50 per second, and a fractional count rounds up to a
        // whole frame.
        for (int frame = 0; frame < seconds * 50; frame++)
        {
            Behaviour.RunFrame(0.02f);
        }
    }
}
