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
        SocialTestControls.Reset();
        NewSession();
    }

    /// <summary>Forgets the loaded save, as a new process would.</summary>
    protected static void NewSession()
    {
        typeof(Singleton<SaveManager>).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
    }

    /// <summary>Starts the example as a player build starts: Preload, then the Game scene.</summary>
    protected static void Open() { Example.Open(); }

    /// <summary>Runs one example command (tap, drag DX, wait S, click NAME, ...) and returns what it printed.</summary>
    protected static string Do(string command) { return Example.Execute(command); }

    protected static string Screen() { return Example.Show(); }

    /// <summary>Stores values through the game's own SaveManager, as an earlier session would have.</summary>
    protected static void Saved(params (string key, object value)[] values)
    {
        foreach (var (key, value) in values) Singleton<SaveManager>.Instance.Set(key, value);
        NewSession();
    }

    public void Dispose()
    {
        EngineHost.Reset();
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
    }
}
