/*
 * Exercises the hero controller, scene gates, autosaves, menus, blind mode, achievements and saved
 * settings, each wired the way a scene joins them and driven through the host's input, frames and
 * scene loading. Hero builds the standing hero the movement tests start from, with a gyro that
 * levels its camera. Walking comes from drags on the screen or on sticks made by Stick. Block adds
 * tagged colliders that act as gates or traps. Tests that check what lasts past a restart call
 * Host.Reset and read UserInfo again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The hero, scene and save jobs, through the scripts as a scene joins them.
[Collection("Engine")]
public class HeroTests : EngineTest
{
    /// <summary>
    /// Low to High is a 100-pixel upward drag, which walks the hero along its view; High to Low
    /// drags the other way.
    /// </summary>
    static readonly Vector2 Low = new Vector2(640f, 200f), High = new Vector2(640f, 300f);

    // A hero standing on the floor; a gyro attitude of 90 degrees about x (an upright phone) levels its camera.
    static HeroController Hero(bool joyStick = false)
    {
        TestScene.Floor();
        UserInfo.Instance.bIsJoyStick = joyStick;
        Host.SetGyro(Quaternion.Euler(90f, 0f, 0f), Vector3.zero);
        // Placed at y = 3, the hero is expected to rest at y = 1 on the floor after the three
        // frames, as the walk test checks.
        HeroController hero = TestScene.Hero(new Vector3(0f, 3f, 0f));
        Host.RunFrames(3);
        return hero;
    }

    static UIJoystick Stick(Vector2 center)
    {
        UIJoystick stick = new GameObject("Stick").AddComponent<UIJoystick>();
        stick.center = center;
        return stick;
    }

    static GameObject Block(string tag, Vector3 position)
    {
        GameObject block = new GameObject(tag);
        block.tag = tag;
        block.transform.position = position;
        // The tag gives the block its role, such as SceneGate or Trap.
        block.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 0.5f);
        return block;
    }

    static ChapterSaveData Data(string next, bool second)
    {
        return new ChapterSaveData { NextChapterObjName = next, bIsSecondStory = second };
    }

    [Fact]
    public void WalkFollowsTheDragAndTheJoystickUntilLocked()
    {
        HeroController hero = Hero();
        Assert.Equal(1f, hero.transform.position.y, 2);
        Vector3 start = hero.transform.position;
        Vector3 view = hero.mainCamera.transform.forward;
        // A 30-step upward drag walks exactly MoveSpeed along the view, to two decimals.
        TestScene.Drag(Low, High, 30);
        Assert.Equal(hero.MoveSpeed, Vector3.Dot(hero.transform.position - start, view), 2);

        UserInfo.Instance.bIsJoyStick = true;
        // With joysticks on and the rotation reset, a drag 100 pixels up from the stick's centre
        // also moves MoveSpeed, measured along the camera's up.
        hero.ReSetRotation();
        hero.joystick = Stick(new Vector2(200f, 200f));
        start = hero.transform.position;
        TestScene.Drag(new Vector2(200f, 200f), new Vector2(200f, 300f), 30);
        Assert.Equal(hero.MoveSpeed, Vector3.Dot(hero.transform.position - start, hero.mainCamera.transform.up), 2);

        // With rotation and movement locked, the same drag leaves the hero where it was.
        HeroChecker.Instance.SetHeroRotAndMove(false, false, false);
        start = hero.transform.position;
        TestScene.Drag(new Vector2(200f, 200f), new Vector2(200f, 300f), 30);
        Assert.Equal(start, hero.transform.position);
    }

    [Fact]
    public void LookFollowsTheGyroAndTheRotationStick()
    {
        HeroController hero = Hero();
        Transform camera = hero.mainCamera.transform;
        Assert.Equal(0f, camera.forward.y, 3);
        Assert.Equal(1f, camera.up.y, 3);
        // An attitude of 60 degrees instead of 90 pitches the camera 30 degrees down: forward.y =
        // -sin 30 = -0.5 and up.y = cos 30 ≈ 0.866.
        Host.SetGyro(Quaternion.Euler(60f, 0f, 0f), Vector3.zero);
        Host.Frame();
        Assert.Equal(-0.5f, camera.forward.y, 3);
        Assert.Equal(0.866f, camera.up.y, 3);

        UserInfo.Instance.bIsJoyStick = true;
        hero.ReSetRotation();
        hero.rotJoyStick = Stick(new Vector2(1000f, 200f));
        Vector3 before = camera.forward;
        // A 100-pixel drag right on the rotation stick, in ten steps, turns the view by 35
        // degrees.
        TestScene.Drag(new Vector2(1000f, 200f), new Vector2(1100f, 200f), 10);
        Assert.Equal(35f, Vector3.Angle(before, camera.forward), 1);
    }

    [Fact]
    public void PitchStaysWithin55Degrees()
    {
        HeroController hero = Hero(true);
        hero.rotJoyStick = Stick(new Vector2(1000f, 200f));
        // Run for 30 steps instead of ten, the turn would pass 55 degrees. The pitch, asin of
        // forward.y in degrees, is expected between 50 and 55 instead.
        TestScene.Drag(new Vector2(1000f, 200f), new Vector2(1100f, 200f), 30);
        float pitch = Mathf.Asin(hero.mainCamera.transform.forward.y) * Mathf.Rad2Deg;
        Assert.InRange(pitch, 50f, 55f);
    }

    [Fact]
    public void EscapeFadesTheSoundAndLoadsChapterSelectOnce()
    {
        int loads = 0;
        Host.RegisterScene("ChapterSelect", () => loads++);
        Hero();
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        // The second Escape comes while the first is under way. After 15 frames the volume is
        // about half, and after 45 the scene has loaded once.
        Host.PressKey(KeyCode.Escape);
        Host.RunFrames(15);
        Assert.InRange(AudioListener.volume, 0.4f, 0.6f);
        Host.RunFrames(30);
        Assert.Equal(1, loads);
        Assert.Equal("ChapterSelect", Host.ActiveScene);
    }

    [Fact]
    public void WalkingIntoAGateSwitchesItOffAndLoadsItsScene()
    {
        Host.RegisterScene("Next", () => { });
        Hero();
        GameObject gate = Block("SceneGate", new Vector3(0f, 1f, 2f));
        gate.AddComponent<SceneGate>().SceneName = "Next";
        Host.RunFrames(2);
        // The gate stands 2 units ahead; nothing loads until the hero walks into it.
        Assert.Equal("", Host.ActiveScene);
        TestScene.Drag(Low, High, 30);
        Assert.False(gate.activeSelf);
        Assert.Equal("Next", Host.ActiveScene);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ATrapOrDamageStopsTheHero(bool trap)
    {
        HeroController hero = Hero();
        if (trap)
        {
            Block("Trap", new Vector3(0f, 1f, 2f));
            TestScene.Drag(Low, High, 30);
        }
        else
        {
            hero.IsDamage(1f);
        }
        Assert.True(hero.bIsDie);
        Vector3 at = hero.transform.position;
        // A dead hero no longer moves on a drag.
        TestScene.Drag(High, Low, 10);
        Assert.Equal(at, hero.transform.position);
    }

    // The pending list of MainManager goes before a gate's list, which goes before its scene; a
    // return-to scene is where the next gate leads.
    [Fact]
    public void GatesTakeThePendingListThenTheirListThenTheirScene()
    {
        List<string> loaded = new List<string>();
        // Each registered scene, when loaded, makes a floor, a hero at (0, 1, 0) and a gate with
        // the given scene, return-to scene and list, and records its name.
        Action<string, string, string, string[]> scene = (name, gateScene, returnTo, list) =>
            Host.RegisterScene(name, () =>
            {
                loaded.Add(name);
                TestScene.Floor();
                TestScene.Hero(new Vector3(0f, 1f, 0f));
                GameObject go = new GameObject("Gate");
                go.tag = "SceneGate";
                go.AddComponent<BoxCollider>();
                SceneGate gate = go.AddComponent<SceneGate>();
                gate.SceneName = gateScene;
                gate.ReturnToSceneName = returnTo;
                gate.listScenes = new List<string>(list);
            });
        // Start's list A, B comes first, so A loads and B is pending. A's gate points to X, but B
        // comes first. B's gate loads C and keeps R as the return-to scene. C's gate points to X,
        // but R is where it leads. S and X never load.
        scene("Start", "S", "", new[] { "A", "B" });
        scene("A", "X", "", new string[0]);
        scene("B", "C", "R", new string[0]);
        scene("C", "X", "", new string[0]);
        scene("R", "", "", new string[0]);
        scene("S", "", "", new string[0]);
        scene("X", "", "", new string[0]);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Start");
        Host.RunFrames(12);
        Assert.Equal(new[] { "Start", "A", "B", "C", "R" }, loaded);
    }

    [Fact]
    public void AutoSavesAreReportedAfterANewStart()
    {
        Host.AddComponent<ChapterAutoSave>(new GameObject(), "autoSaveData", Data("Ch1", true));
        Host.Frame();
        Assert.Equal("Ch1", UserInfo.Instance.NextChapterObjName);
        // The last save set the second story, so this save reports its second data, Ch2b.
        Host.AddComponent<ChapterAutoSaveWithStoryCheck>(new GameObject(), "firstAutoSaveData", Data("Ch2a", false), "secondAutoSaveData", Data("Ch2b", true));
        Host.Frame();
        Assert.Equal("Ch2b", UserInfo.Instance.NextChapterObjName);
        Host.AddComponent<ChapterAutoSaveWithUserInfo>(new GameObject(), "autoSaveData", Data("Ch3", false));
        Host.Frame();
        // After the new start Ch3 is the saved chapter, and the second-story flag still reads true
        // though Ch3's own flag is false.
        Host.Reset();
        Assert.Equal("Ch3", UserInfo.Instance.NextChapterObjName);
        Assert.True(UserInfo.Instance.GetSecondStoryFlag());
    }

    [Fact]
    public void MenusSwitchTheirViews()
    {
        GameObject onePage = new GameObject("OnePage"), scroll = new GameObject("Scroll");
        ChapterPanelUI panel = Host.AddComponent<ChapterPanelUI>(new GameObject(), "OnePageUI", onePage, "ScrollPageUI", scroll);
        Assert.True(onePage.activeSelf && !scroll.activeSelf);
        panel.OnClickViewChange();
        Assert.True(scroll.activeSelf && !onePage.activeSelf);
        Assert.True(UserInfo.Instance.UserData.bUIScroll);

        string[] names = { "menuPanel", "optionUI", "languageUI", "subtitleUI", "graphicsUI", "soundUI", "tipUI", "achivementUI" };
        List<object> fields = new List<object>();
        Dictionary<string, GameObject> views = new Dictionary<string, GameObject>();
        foreach (string name in names)
        {
            fields.Add(name);
            fields.Add(views[name] = new GameObject(name));
        }
        // fields pairs each view's field name with a new object, as Host.AddComponent expects.
        ChapterOptionUI options = Host.AddComponent<ChapterOptionUI>(new GameObject(), fields.ToArray());
        // Each button opens its view and hides the options view; OnClickUIExit reverses it.
        foreach (KeyValuePair<Action, string> open in new Dictionary<Action, string> {
            { options.OnClickLanguageBtn, "languageUI" }, { options.OnClickSubTitlesBtn, "subtitleUI" },
            { options.OnClickGraphicsBtn, "graphicsUI" }, { options.OnClickVolumeBtn, "soundUI" }, { options.OnClickTipBtn, "tipUI" } })
        {
            open.Key();
            Assert.True(views[open.Value].activeSelf && !views["optionUI"].activeSelf);
            options.OnClickUIExit();
            Assert.True(views["optionUI"].activeSelf && !views[open.Value].activeSelf);
        }
        options.OnClickAchievementBtn();
        Assert.Equal(1, Host.AchievementsShown);
        views["menuPanel"].SetActive(false);
        options.OnClickExitBtn();
        Assert.True(views["menuPanel"].activeSelf && !options.gameObject.activeSelf);
    }

    [Fact]
    public void BlindModeSwitchesTheMaskAndANewStartRestoresIt()
    {
        // Each call makes a camera and a FakeBlind whose masks are 1 normally and 2 in blind mode,
        // then runs a frame.
        Func<Camera> blind = () =>
        {
            Camera camera = new GameObject("Camera").AddComponent<Camera>();
            Host.AddComponent<FakeBlind>(new GameObject(), "targetCamera", camera, "originMask", (LayerMask)1, "deltaMask", (LayerMask)2);
            Host.Frame();
            return camera;
        };
        Camera view = blind();
        Assert.Equal(1, view.cullingMask);
        UnityEngine.Object.FindObjectOfType<FakeBlind>().OnClickFakeBtn();
        Assert.True(view.cullingMask == 2 && UserInfo.Instance.bisBlindMode);
        Assert.Equal(Vector3.one * 2f, EventMgr.Instance.transform.localScale);
        Host.PressKey(KeyCode.I);
        Host.Frame();
        Assert.True(view.cullingMask == 1 && !UserInfo.Instance.bisBlindMode);
        Assert.Equal(Vector3.one, EventMgr.Instance.transform.localScale);
        // Blind mode is on again before the restart, so the new FakeBlind starts with mask 2.
        UnityEngine.Object.FindObjectOfType<FakeBlind>().OnClickFakeBtn();
        Host.Reset();
        Assert.Equal(2, blind().cullingMask);
    }

    [Fact]
    public void AnAchievementIsReportedAtEveryEnable()
    {
        EnableGPGSAchievement achievement = Host.AddComponent<EnableGPGSAchievement>(new GameObject(), "AchievementStr", "ach_walk");
        // The achievement is reported at 100 as soon as it is added, and again on each later
        // enable.
        Assert.Equal(100.0, Host.AchievementProgress["ach_walk"]);
        Host.AchievementProgress.Clear();
        achievement.gameObject.SetActive(false);
        achievement.gameObject.SetActive(true);
        Assert.True(Host.AchievementProgress.ContainsKey("ach_walk"));
    }

    [Fact]
    public void SettingsAndItemsAreReadBackAtTheNextStart()
    {
        Assert.Equal(eLanguage.KOR, UserInfo.Instance.GetSubLanguage());
        Utility.Game.SetLanguage("Japanese");
        UserInfo.Instance.UserData.bUIScroll = true;
        UserInfo.Instance.AddItem("Key");
        // After the restart the language, for subtitles and audio alike, the scroll view and the
        // items are all read back.
        Host.Reset();
        Assert.Equal(eLanguage.JAP, UserInfo.Instance.GetSubLanguage());
        Assert.Equal(eLanguage.JAP, UserInfo.Instance.GetAudioLanguage());
        Assert.True(UserInfo.Instance.UserData.bUIScroll);
        Assert.Equal(new[] { "Key" }, UserInfo.Instance.UserData.listItem);
    }
}
