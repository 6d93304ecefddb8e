using UnityEngine;
using Xunit;

// The game keeps its state in statics, as the engine's scripts do: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test from a fresh engine with the host's scenes and prefabs registered.</summary>
public static class Play
{
    public static void Reset()
    {
        Engine.Reset();
        Scenes.Register();
    }
}
