// The engine's part for a short run of the game's scripts: the server stand-in, the title flow, a chapter scene
// built in code as it would be held, scripted input, and what the scripts did.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;

static class Program
{
    static readonly Vector2 Low = new Vector2(640f, 200f), High = new Vector2(640f, 300f), Centre = new Vector2(640f, 360f);
    static readonly List<string> served = new List<string>();
    static HeroController hero;
    static GameObject item;

    static void Main()
    {
        Host.EchoLog = false;
        string prefs = Path.Combine(Path.GetTempPath(), "example-prefs-" + Guid.NewGuid() + ".json");
        Host.SetPlayerPrefsPath(prefs);
        Host.SetDeviceId("example-device");
        // The phone held upright: the hero's camera will look level, along +z.
        Host.SetGyro(Quaternion.Euler(90f, 0f, 0f), Vector3.zero);
        Process server = StartServer();
        try
        {
            Run();
        }
        finally
        {
            server.Kill(true);
            File.Delete(prefs);
        }
    }

    // The server stand-in on a free loopback port; the scripts' host names reach it through http_proxy.
    static Process StartServer()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "stubs/GameServer/GameServer.csproj")))
            dir = Path.GetDirectoryName(dir);
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "run --project \"" + Path.Combine(dir, "stubs/GameServer") + "\" -- 0");
        start.RedirectStandardOutput = true;
        Process server = Process.Start(start);
        string line;
        while ((line = server.StandardOutput.ReadLine()) != null && !line.StartsWith("GameServer listening on "))
        {
        }
        if (line == null)
            throw new Exception("The game server stand-in did not start");
        string address = line.Substring(24);
        // What it prints next is a line per request it answered.
        Task.Run(() =>
        {
            while ((line = server.StandardOutput.ReadLine()) != null)
                lock (served) served.Add(line);
        });
        Environment.SetEnvironmentVariable("http_proxy", address);
        Environment.SetEnvironmentVariable("no_proxy", null);
        Environment.SetEnvironmentVariable("NO_PROXY", null);
        Console.WriteLine("Game server stand-in at " + address + " (http_proxy)");
        return server;
    }

    static void Run()
    {
        Host.RegisterScene("Chapter1", BuildChapter);
        Host.RegisterScene("ChapterSelect", () => { });
        // The title scene's TitleController checks the version and the account, then loads the chapter.
        Host.AddComponent<TitleController>(new GameObject("TitleController"), "ChapterSceneName", "Chapter1");
        bool loaded = Host.RunUntil(() => Host.ActiveScene == "Chapter1");
        lock (served) served.ForEach(line => Console.WriteLine("  server: " + line));
        Console.WriteLine("Title: account " + AccountInfo.Instance.Account.UID + " for " + SystemInfo.deviceUniqueIdentifier
            + ", scene loaded: " + (loaded ? Host.ActiveScene : "none"));
        if (loaded)
        {
            Host.RunFrames(3);
            Console.WriteLine("Hero stands at " + hero.transform.position);
            Drag(Low, High, 30);
            Console.WriteLine("Drag forward for 1 s: hero at " + hero.transform.position);
            Drag(Centre, Centre, 0);
            Host.RunSeconds(1.5f);
            Console.WriteLine("Tap on the key: items " + string.Join(",", UserInfo.Instance.UserData.listItem) + ", key shown: " + item.activeSelf);
            Drag(Low, High, 60);
            Host.RunSeconds(2f);
            Console.WriteLine("Walk into the sound zone: hero at " + hero.transform.position);
            Host.PressKey(KeyCode.Escape);
            Host.RunUntil(() => Host.ActiveScene != "Chapter1");
            Console.WriteLine("Escape: scene loaded: " + Host.ActiveScene);
        }
        else
            Environment.ExitCode = 1;

        foreach (KeyValuePair<AudioSource, AudioClip> sound in Host.SoundsPlayed)
            Console.WriteLine("Sound played: " + sound.Value.name + " on " + sound.Key.name);
        // The scripts also log plain values as errors.
        List<string> errors = Host.Logs.FindAll(l => l.StartsWith("Error: ")).ConvertAll(l => l.Substring(7));
        Console.WriteLine("Errors logged: " + errors.Count + " (each kind once: " + string.Join(" | ", new HashSet<string>(errors)) + ")");
    }

    // A floor, the hero with its audio children and main camera, an autosave of this stage, a key of this stage
    // on layer 11 two units ahead of where the drag takes the hero, a sound zone farther on.
    static void BuildChapter()
    {
        GameObject floor = new GameObject("Floor");
        floor.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
        floor.transform.position = new Vector3(0f, -0.5f, 0f);

        GameObject body = new GameObject("Hero");
        body.tag = "Hero";
        body.layer = 10;
        body.transform.position = new Vector3(0f, 1f, 0f);
        body.AddComponent<CharacterController>();
        body.AddComponent<CapsuleCollider>();
        foreach (string name in new[] { "FootAudio", "Mouth", "WallAudio", "Camera" })
            new GameObject(name, name == "Camera" ? typeof(Camera) : typeof(AudioSource)).transform.SetParent(body.transform, false);
        body.transform.Find("Camera").tag = "MainCamera";
        hero = body.AddComponent<HeroController>();

        Host.AddComponent<ChapterAutoSave>(new GameObject("AutoSave"), "autoSaveData", new ChapterSaveData { NextChapterObjName = "Chapter1" });

        item = new GameObject("Key");
        item.layer = 11;
        item.transform.position = new Vector3(0f, 2f, 5f);
        item.AddComponent<MeshRenderer>().material = new Material();
        item.AddComponent<BoxCollider>();
        Host.AddComponent<GetItemEventWithStoryCheck>(item, "eventSound", Clip("pickup", 0.5f), "firstGetSceneName", "Chapter1", "aniTime", 1f, "camDistance", 0.5f);

        GameObject zone = new GameObject("SoundZone");
        zone.transform.position = new Vector3(0f, 1f, 9f);
        BoxCollider trigger = zone.AddComponent<BoxCollider>();
        trigger.size = new Vector3(4f, 2f, 4f);
        trigger.isTrigger = true;
        Host.AddComponent<GooSoundTriggerOnce>(zone, "triggerAudios", new[] { Clip("wind", 1f), Clip("whisper", 1f) });
    }

    static AudioClip Clip(string name, float seconds)
    {
        return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
    }

    // One finger down at from, held at to for the given frames, then lifted.
    static void Drag(Vector2 from, Vector2 to, int frames)
    {
        Host.SetTouch(0, from);
        Host.Frame();
        Host.SetTouch(0, to);
        Host.RunFrames(frames);
        Host.ReleaseTouch(0);
        Host.Frame();
    }
}
