using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh engine and save folder, with no cohort, ad or sign-in settings.
/// </summary>
public abstract class GameTestBase : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTestBase()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
        foreach (var name in new[] { "GAME_COHORT", "GAME_GDPR", "GAME_NO_VIDEO", "GAME_SIGNED_OUT" })
            Environment.SetEnvironmentVariable(name, null);
        EngineHost.Reset();
        SdkTestControls.Reset();
        NewSession();
    }

    /// <summary>Forgets the loaded save, as a new process would.</summary>
    protected static void NewSession()
    {
        typeof(Singleton<SaveManager>).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
    }

    public void Dispose()
    {
        EngineHost.Reset();
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
    }
}
