using System;
using System.IO;
using UnityEngine;
using Xunit;

// Tests share the engine stand-in's static state, so they run one after another, with saved
// preferences in a file of this run.
[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection : ICollectionFixture<EngineFixture>
{
}

public class EngineFixture : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");

    public EngineFixture()
    {
        Host.EchoLog = false;
        Host.SetPlayerPrefsPath(prefs);
    }

    public void Dispose()
    {
        File.Delete(prefs);
    }
}

// Each test is a new start with nothing saved.
[Collection("Engine")]
public abstract class EngineTest
{
    protected EngineTest()
    {
        Host.Reset();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }
}
