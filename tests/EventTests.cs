/*
 * Drives the event scripts through the engine host. Each test builds scene objects with the
 * helpers here, sets their fields by name, advances the host by frames or seconds, and then checks
 * what the player would see. Each visible result is read from state. An outline is the mesh
 * holding the shared glow material. An icon is an active child of the event manager at the same
 * position. Sounds come from the host's play record, and messages from the subtitle window labels.
 * Every test starts from the constructor's floor and hero, and aims the hero's camera with Look
 * before tapping the centre of the screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Events: outline and eye, tap, item pickup, memos, pinch and swipe, animation events (issue 6).
[Collection("Engine")]
public class EventTests : EngineTest
{
    /// <summary>
    /// The tests use this as the point a tap must hit: after Look aims the camera at an object, a
    /// tap here reaches it, while a tap at (100, 100) does not.
    /// </summary>
    static readonly Vector2 Centre = new Vector2(640f, 360f);
    /// <summary>
    /// Every event built by Ev gets this one instance as its targetMat, so a reference check on the
    /// mesh's material tells whether the outline is on.
    /// </summary>
    readonly Material glow = new Material();
    HeroController hero;

    public EventTests()
    {
        // With this saved language the item messages and the memo label come out in the English
        // texts the tests expect.
        PlayerPrefs.SetString("Language", "0");
        TestScene.Floor();
        // Stands at (0, 1, 0) with its camera at (0, 2, 0).
        hero = TestScene.Hero(new Vector3(0f, 1f, 0f));
        Host.Frame();
    }

    /// <summary>
    /// Objects an event should switch on start inactive, so a later activeSelf of true can only
    /// come from the event.
    /// </summary>
    static GameObject Inactive(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    // An event as scenes hold it: a mesh with its material, a box collider and the glow material.
    T Ev<T>(Vector3 at, params object[] fields) where T : BaseEvent
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.transform.position = at;
        go.AddComponent<MeshRenderer>().material = new Material();
        go.AddComponent<BoxCollider>();
        // fields alternate a field name and its value, as in "eventSound", ding.
        T ev = Host.AddComponent<T>(go, fields);
        Host.SetField(ev, "targetMat", glow);
        return ev;
    }

    /// <summary>
    /// A pinchable object: the ZoomHandObj tag, a collider and the hero's camera as its mainCamera,
    /// which it is parented to once held. It has no mesh, so only its icon, tag and layer show its
    /// state.
    /// </summary>
    ZoomHandEventWithStoryCheckTarget Cube(Vector3 at, params object[] fields)
    {
        GameObject go = new GameObject("Cube");
        go.tag = "ZoomHandObj";
        go.transform.position = at;
        go.AddComponent<BoxCollider>();
        ZoomHandEventWithStoryCheckTarget cube = Host.AddComponent<ZoomHandEventWithStoryCheckTarget>(go, fields);
        Host.SetField(cube, "mainCamera", hero.mainCamera);
        return cube;
    }

    static EventMgr Mgr { get { return Singleton<EventMgr>.Instance; } }

    // The kind of icon EventMgr shows at the object, or null.
    static string Icon(Component c)
    {
        // Only an active icon placed exactly on the object's position counts, and the first one
        // found wins; the icon's name is its kind, such as e_None, e_Eye, e_Pinch or e_Throw.
        foreach (Transform icon in Mgr.transform)
        {
            if (icon.gameObject.activeSelf && icon.position == c.transform.position)
            {
                return icon.name;
            }
        }
        return null;
    }

    static UILabel Window(string name)
    {
        return UISubController.instance.transform.Find(name).GetComponent<UILabel>();
    }

    static void Stage(string name, bool second = false)
    {
        // Item and pinch events compare their scene names with NextChapterObjName, and second
        // makes them use their second-story objects, as the stage test shows.
        UserInfo.Instance.SaveChapterData(new ChapterSaveData { NextChapterObjName = name, bIsSecondStory = second });
    }

    // Turns the phone so that the hero's camera looks at the point.
    void Look(Vector3 at)
    {
        // The direction is taken from the camera, which sits one unit above the hero's body.
        Quaternion look = Quaternion.LookRotation(at - hero.mainCamera.transform.position);
        // The attitude is made relative to the hero's own turn and then given a half turn about z.
        // The tests rely on the camera then facing the point. The frame that follows applies the
        // reading before the next tap.
        Host.SetGyro(Quaternion.Inverse(hero.transform.rotation) * look * new Quaternion(0f, 0f, -1f, 0f), Vector3.zero);
        Host.Frame();
    }

    static GameObject Wall(Vector3 at, int layer)
    {
        GameObject wall = new GameObject("Wall");
        // The layer decides whether the wall hides events behind it: a layer-16 wall hides one in
        // the outline test, a layer-0 wall does not in the five-unit test.
        wall.layer = layer;
        wall.transform.position = at;
        wall.AddComponent<BoxCollider>().size = new Vector3(0.2f, 3f, 3f);
        return wall;
    }

    static List<AudioClip> Played()
    {
        return Host.SoundsPlayed.ConvertAll(p => p.Value);
    }

    [Fact]
    public void NearEventsInViewGetTheirOutlineFartherOnesOnlyTheEye()
    {
        // Seen from the camera at (0, 2, 0), near is 2 units away and far is 4. Hidden is 2 units
        // away, behind the layer-16 wall at x = -1. Only near is close enough for the outline,
        // while far still gets the eye icon.
        BaseEvent near = Ev<BaseEvent>(new Vector3(0f, 2f, 2f));
        BaseEvent far = Ev<BaseEvent>(new Vector3(4f, 2f, 0f));
        BaseEvent hidden = Ev<BaseEvent>(new Vector3(-2f, 2f, 0f));
        Wall(new Vector3(-1f, 2f, 0f), 16);
        Host.RunFrames(2);
        Assert.Same(glow, near.ThisMesh.material);
        Assert.Equal("e_None", Icon(near));
        Assert.NotSame(glow, far.ThisMesh.material);
        Assert.Equal("e_Eye", Icon(far));
        Assert.Null(Icon(hidden));
        // With its collider off, near loses both icon and outline at the next frame.
        near.ThisCol.enabled = false;
        Host.Frame();
        Assert.Null(Icon(near));
        Assert.NotSame(glow, near.ThisMesh.material);
        near.ThisCol.enabled = true;
        // With bIsTouched cleared, no icon shows even for events in reach.
        hero.bIsTouched = false;
        Host.Frame();
        Assert.Null(Icon(near));
        Assert.Null(Icon(far));
    }

    [Fact]
    public void ATapOnAnEventWithinReachPlaysItsSound()
    {
        AudioClip ding = TestScene.Clip(1f);
        // ev is 3 units from the camera and beyond is 6. The tap aimed at beyond plays nothing,
        // and the tap at (100, 100) misses ev. Only the centred tap on ev plays, so the played
        // list holds ding alone.
        BaseEvent ev = Ev<BaseEvent>(new Vector3(0f, 2f, 3f), "eventSound", ding);
        BaseEvent beyond = Ev<BaseEvent>(new Vector3(6f, 2f, 0f), "eventSound", TestScene.Clip(1f));
        Look(beyond.transform.position);
        TestScene.Tap(Centre);
        Look(ev.transform.position);
        TestScene.Tap(new Vector2(100f, 100f));
        Assert.Empty(Played());
        TestScene.Tap(Centre);
        Assert.Equal(new[] { ding }, Played());
    }

    [Fact]
    public void AnItemOfTheStageIsCollectedSpunThenItsStoryApplied()
    {
        Stage("Cellar");
        GameObject on = Inactive("On"), off = new GameObject("Off");
        StoryActiveObjs story = new StoryActiveObjs { activeObjs = new[] { on }, disableObjs = new[] { off } };
        // The stage Cellar matches firstGetSceneName, so the first-story objects apply; aniTime
        // gives the item a 1-second show before it is put away.
        GetItemEventWithStoryCheck key = Ev<GetItemEventWithStoryCheck>(new Vector3(0f, 2f, 2f), "firstGetSceneName", "Cellar", "aniTime", 1f, "camDistance", 0.5f, "firstStoryObjs", story);
        key.name = "Key";
        Host.Frame();
        Mgr.StartTouchEvent(key.gameObject);
        // Two frames after the touch, the item named Key is in both the saved list and the item
        // UI's list. The key hangs from the camera, the hero is held, and the story is not yet
        // applied.
        Host.RunFrames(2);
        Assert.Equal(new[] { "Key" }, UserInfo.Instance.UserData.listItem);
        Assert.Equal(new[] { "Key" }, (List<string>)Host.GetField(Singleton<UIItemManager>.Instance, "items"));
        Assert.Same(hero.mainCamera.transform, key.transform.parent);
        Assert.False(hero.bIsMove || on.activeSelf);
        // After the 1-second show the key is gone, the story switches its objects, the hero may
        // move again, and a second touch adds no duplicate.
        Host.RunSeconds(1f);
        Assert.False(key.gameObject.activeSelf || off.activeSelf);
        Assert.True(on.activeSelf && hero.bIsMove);
        Mgr.StartTouchEvent(key.gameObject);
        Assert.Single(UserInfo.Instance.UserData.listItem);
    }

    [Fact]
    public void ItemMessagesShowInTheSubtitleLanguage()
    {
        Stage("Attic");
        // locked names Cellar while the stage is Attic, so touching it fails with the English
        // failure message in the centre window.
        GetItemEventWithStoryCheck locked = Ev<GetItemEventWithStoryCheck>(new Vector3(0f, 2f, 2f), "firstGetSceneName", "Cellar", "GetEngFailedMsg", "Not yet");
        AnimEndedChecker ani = Inactive("Ani").AddComponent<AnimEndedChecker>();
        GameObject on = Inactive("On");
        // found matches Attic; its success message appears in the bottom window, and its story
        // waits for the animation and then a tap.
        GetItemEventWithStoryCheck found = Ev<GetItemEventWithStoryCheck>(new Vector3(2f, 2f, 0f), "firstGetSceneName", "Attic", "uiAni", ani,
            "GetSuccessMsg", "찾았다", "GetEngSuccessMsg", "Found it", "firstStoryObjs", new StoryActiveObjs { activeObjs = new[] { on } });
        Host.Frame();
        Mgr.StartTouchEvent(locked.gameObject);
        Assert.Equal("Not yet", Window("sub_Center").text);
        Mgr.StartTouchEvent(found.gameObject);
        // The test calls AnimationStart and AnimationEnded itself, where an animation's events
        // would.
        ani.AnimationStart();
        Assert.Equal("Found it", Window("sub_Bottom").text);
        Assert.True(ani.gameObject.activeSelf && Window("sub_Bottom").gameObject.activeSelf);
        Host.RunFrames(3);
        ani.AnimationEnded();
        Host.RunFrames(3);
        // Three frames after the animation ends the story objects are still off; the tap turns
        // them on and closes the animation object, and within 2.5 seconds both windows close.
        Assert.False(on.activeSelf);
        TestScene.Tap(Centre);
        Assert.True(on.activeSelf);
        Assert.False(ani.gameObject.activeSelf);
        Host.RunSeconds(2.5f);
        Assert.False(Window("sub_Center").gameObject.activeSelf || Window("sub_Bottom").gameObject.activeSelf);
    }

    [Fact]
    public void AMemoShowsItsTextForItsVoiceThenTogglesItsObjects()
    {
        GameObject page = Inactive("Page"), after = Inactive("After"), shown = Inactive("Shown"), gone = new GameObject("Gone");
        UILabel label = page.AddComponent<UILabel>();
        TweenAlphaCtrl ctrl = Host.AddComponent<TweenAlphaCtrl>(new GameObject("MemoUI"), "page", page, "label", label);
        AudioClip[] voice = { TestScene.Clip(1f), TestScene.Clip(2f) };
        SoundPlayWithDelay so = Inactive("Voice").AddComponent<SoundPlayWithDelay>();
        // The voice waits 0.5 seconds, then plays clips of 1 and 2 seconds.
        Host.SetField(so, "delay", 0.5f);
        Host.SetField(so, "clips", voice);
        // A layer-8 object is sent DisableObject: ActiveChecker receives it.
        GameObject checker = new GameObject("Checker");
        checker.layer = 8;
        // The checker tracks the voice object. Being on layer 8, it stays active though listed in
        // disableObjs, and the log checks confirm the message reached it.
        Host.AddComponent<ActiveChecker>(checker, "activeCheckList", new[] { new SoundPlayed { soundObj = so.gameObject } });
        MemoTouchEvent memo = Ev<MemoTouchEvent>(new Vector3(0f, 2f, 2f), "text", "일기", "engText", "Diary", "engClips", voice,
            "alphaCtrl", ctrl, "so", so, "soEnd", after, "activeObjs", new[] { shown }, "disableObjs", new[] { gone, checker });
        Host.Frame();
        // The touch shows the page with engText, switches shown on and gone off, and turns off the
        // memo's collider.
        Mgr.StartTouchEvent(memo.gameObject);
        Assert.True(page.activeSelf && shown.activeSelf && checker.activeSelf);
        Assert.Equal("Diary", label.text);
        Assert.False(memo.ThisCol.enabled || gone.activeSelf);
        Assert.Contains("Log: Active Check ~ing", Host.Logs);
        Assert.DoesNotContain(Host.Logs, l => l.Contains("no receiver"));
        // 3.4 seconds falls short of the 3.5 that the 0.5-second delay and the 1- and 2-second
        // clips add up to. Both clips have started, but the page is still up. By 4.1 seconds it
        // has closed and soEnd is on.
        Host.RunSeconds(3.4f);
        Assert.Equal(voice, Played());
        Assert.True(page.activeSelf);
        Assert.False(after.activeSelf);
        Host.RunSeconds(0.7f);
        Assert.False(page.activeSelf);
        Assert.True(after.activeSelf);
    }

    [Fact]
    public void AMapMemoHoldsTheHeroUntilTheNextTouch()
    {
        GameObject map = Inactive("Map");
        TweenAlphaCtrl ctrl = Host.AddComponent<TweenAlphaCtrl>(new GameObject("MemoUI"));
        MemoTouchEventWithMap memo = Ev<MemoTouchEventWithMap>(new Vector3(0f, 2f, 2f), "targetObj", map, "alphaCtrl", ctrl);
        Look(memo.transform.position);
        TestScene.Tap(Centre);
        Host.RunSeconds(2f);
        Assert.True(map.activeSelf);
        // While the map is open the hero can neither move, turn nor touch; the next tap closes it
        // and within 0.6 seconds gives all three back.
        Assert.False(hero.bIsMove || hero.bIsRot || hero.bIsTouched);
        TestScene.Tap(Centre);
        Host.RunSeconds(0.6f);
        Assert.False(map.activeSelf);
        Assert.True(hero.bIsMove && hero.bIsRot && hero.bIsTouched);
    }

    [Fact]
    public void APinchedObjectIsHeldThenSwipedOntoItsTarget()
    {
        Stage("Cellar");
        // target, 6 units ahead at camera height, is what the cube is thrown at; spot lies under
        // it on the floor; zoom shows only while the cube is held.
        GameObject target = new GameObject("Target"), spot = new GameObject("Spot"), zoom = Inactive("Zoom"), on = Inactive("On");
        target.transform.position = new Vector3(0f, 2f, 6f);
        spot.transform.position = new Vector3(0f, 0f, 6f);
        zoom.transform.position = new Vector3(0f, 2f, 4f);
        ZoomHandEventWithStoryCheckTarget cube = Cube(new Vector3(0f, 0.5f, 2f), "firstSceneName", "Cellar", "target", target, "targetPos", spot,
            "ZoomActiveObj", zoom, "firstStoryObjs", new StoryActiveObjs { activeObjs = new[] { on } });
        Look(cube.transform.position);
        Assert.Equal("e_Pinch", Icon(cube));
        // Two fingers 480 pixels apart close to 80 pixels apart over three frames, a pinch that
        // picks up the cube once both are released.
        Host.SetTouch(0, new Vector2(400f, 360f));
        Host.SetTouch(1, new Vector2(880f, 360f));
        Host.Frame();
        Host.SetTouch(0, new Vector2(600f, 360f));
        Host.SetTouch(1, new Vector2(680f, 360f));
        Host.RunFrames(3);
        Host.ReleaseTouch(0);
        Host.ReleaseTouch(1);
        Host.RunFrames(2);
        // Held, the cube sits 3 units in front of the camera, tagged SwipeObj, with the hero kept
        // still and the throw icon shown.
        Assert.Same(hero.mainCamera.transform, cube.transform.parent);
        Assert.True(new Vector3(0f, 0f, 3f) == cube.transform.localPosition);
        Assert.Equal("SwipeObj", cube.tag);
        Assert.False(hero.bIsMove);
        Assert.True(zoom.activeSelf);
        Assert.Equal("e_Throw", Icon(cube));
        Look(target.transform.position);
        // A 200-pixel upward drag from the centre in three steps throws it. The test expects it to
        // end within 0.1 of (0, 1, 6), on layer 1, with the story on, zoom off and no icon.
        TestScene.Drag(Centre, Centre + new Vector2(0f, 200f), 3);
        Assert.True(Vector3.Distance(new Vector3(0f, 1f, 6f), cube.transform.position) < 0.1f);
        Assert.Equal(1, cube.gameObject.layer);
        Assert.True(on.activeSelf);
        Assert.False(zoom.activeSelf);
        Assert.Null(Icon(cube));
    }

    [Fact]
    public void AnimationEventsRunTheirCallbacksAndToggles()
    {
        // The blur starts off so the checks can see AnimEndedChecker turn it on.
        hero.mainCamera.gameObject.AddComponent<SuperBlur.SuperBlur>().enabled = false;
        Animator door = new GameObject("Door").AddComponent<Animator>();
        // On start this fires the Open trigger on the door's animator, which the host records.
        Host.AddComponent<AnimTriggerEvents>(new GameObject("Trigger"), "ctrlAnimCtrl", door, "animTrigger", "Open");
        BaseEvent near = Ev<BaseEvent>(new Vector3(0f, 2f, 2f));
        GameObject shown = Inactive("Shown"), gone = new GameObject("Gone"), end = Inactive("End");
        BoxCollider wakes = gone.AddComponent<BoxCollider>();
        wakes.enabled = false;
        UILabel lb = Inactive("Label").AddComponent<UILabel>();
        AnimEndedChecker ani = Host.AddComponent<AnimEndedChecker>(new GameObject("Fade"), "lb", lb);
        Assert.True(lb.gameObject.activeSelf && hero.mainCamera.GetComponent<SuperBlur.SuperBlur>().enabled);
        Assert.Equal("Fade", lb.text);
        // On KeyFrameEventSuccess, sent as an animation would, it switches shown on and runs its
        // delegate, the checker's AnimationStart. It then turns its own object off.
        AnimationEndedEvent ended = Host.AddComponent<AnimationEndedEvent>(new GameObject("Ended"), "activeObjs", new[] { shown },
            "events", new List<EventDelegate> { new EventDelegate { target = ani, methodName = "AnimationStart" } });
        // On AnimationEvent it switches end on and shown off, enables wakes and disables near's
        // collider, then runs the checker's AnimationEnded.
        AnimationObjActiveEvent toggles = Host.AddComponent<AnimationObjActiveEvent>(new GameObject("Toggles"), "activeObjs", new[] { end }, "disableObjs", new[] { shown },
            "activeCollider", new Collider[] { wakes }, "disableCollider", new[] { near.GetComponent<Collider>() },
            "endedEvent", new EventDelegate { target = ani, methodName = "AnimationEnded" });
        Host.RunFrames(2);
        Assert.Contains(new KeyValuePair<Animator, string>(door, "Open"), Host.AnimatorTriggers);
        Assert.Equal("e_None", Icon(near));
        ended.SendMessage("KeyFrameEventSuccess");
        Assert.True(shown.activeSelf && ani.bIsPlaying);
        Assert.False(ended.gameObject.activeSelf);
        toggles.SendMessage("AnimationEvent");
        // Losing its collider takes near's icon and outline away without waiting for a frame.
        Assert.Null(Icon(near));
        Assert.NotSame(glow, near.ThisMesh.material);
        Assert.True(end.activeSelf && wakes.enabled);
        Assert.False(shown.activeSelf || near.ThisCol.enabled || ani.bIsPlaying);
        ani.gameObject.SetActive(false);
        Assert.False(lb.gameObject.activeSelf || hero.mainCamera.GetComponent<SuperBlur.SuperBlur>().enabled);
    }

    [Fact]
    public void AnActiveCheckerWaitsForEverySound()
    {
        GameObject a = new GameObject("A"), b = new GameObject("B"), end = Inactive("End");
        // a starts with isPlayed set. After one frame that preset flag no longer counts, since end
        // stays off until both a and b are reported through PlaySound.
        ActiveChecker checker = Host.AddComponent<ActiveChecker>(new GameObject("Checker"), "checkEndedActiveObj", end,
            "activeCheckList", new[] { new SoundPlayed { soundObj = a, isPlayed = true }, new SoundPlayed { soundObj = b } });
        Host.Frame();
        checker.PlaySound(b);
        Assert.False(end.activeSelf);
        checker.PlaySound(a);
        Assert.True(end.activeSelf);
    }

    [Fact]
    public void TheHeroIsSeenWithinFiveUnitsAndOnlyHeroLayersBlockTheView()
    {
        // From the camera at (0, 2, 0), beyond is 6 units away and shows nothing. pastWall, 4
        // units away behind a layer-0 wall, still gets the eye. pinch, 2 units away, shows the
        // icon its touchIcon names.
        BaseEvent beyond = Ev<BaseEvent>(new Vector3(0f, 2f, 6f));
        BaseEvent pastWall = Ev<BaseEvent>(new Vector3(-4f, 2f, 0f));
        BaseEvent pinch = Ev<BaseEvent>(new Vector3(0f, 2f, -2f), "touchIcon", eTouchIcon.e_Pinch);
        Wall(new Vector3(-2f, 2f, 0f), 0);
        Host.RunFrames(2);
        Assert.Null(Icon(beyond));
        Assert.Equal("e_Eye", Icon(pastWall));
        Assert.Equal("e_Pinch", Icon(pinch));
    }

    [Fact]
    public void ItemsAndPinchObjectsWakeOnlyForTheirStage()
    {
        Stage("Attic", true);
        GameObject first = Inactive("First"), second = Inactive("Second");
        // listed names both stages and unlisted only Cellar. The cube awake lists both in
        // sceneNames, while inert knows only Cellar through firstSceneName.
        GetItemEventWithStoryCheck listed = Ev<GetItemEventWithStoryCheck>(new Vector3(0f, 2f, 2f), "GetSceneName", new[] { "Cellar", "Attic" }, "aniTime", 0.1f,
            "firstStoryObjs", new StoryActiveObjs { activeObjs = new[] { first } }, "secondStoryObjs", new StoryActiveObjs { activeObjs = new[] { second } });
        GetItemEventWithStoryCheck unlisted = Ev<GetItemEventWithStoryCheck>(new Vector3(2f, 2f, 0f), "GetSceneName", new[] { "Cellar" });
        ZoomHandEventWithStoryCheckTarget awake = Cube(new Vector3(0f, 0.5f, 2f), "sceneNames", new[] { "Cellar", "Attic" });
        ZoomHandEventWithStoryCheckTarget inert = Cube(new Vector3(2f, 0.5f, 0f), "firstSceneName", "Cellar");
        Look(awake.transform.position);
        // Touching unlisted does nothing. listed gives one item and, after its 0.1-second show,
        // applies only its second-story objects, since the stage is a second story.
        Mgr.StartTouchEvent(unlisted.gameObject);
        Mgr.StartTouchEvent(listed.gameObject);
        Host.RunSeconds(0.3f);
        Assert.Single(UserInfo.Instance.UserData.listItem);
        Assert.True(second.activeSelf);
        Assert.False(first.activeSelf);
        Assert.Equal("e_Pinch", Icon(awake));
        Assert.Null(Icon(inert));
        // The cube for another stage shows no icon and sits on layer 1.
        Assert.Equal(1, inert.gameObject.layer);

        // A stage name of null matches no listed name.
        Stage(null);
        Mgr.StartTouchEvent(unlisted.gameObject);
        Assert.Single(UserInfo.Instance.UserData.listItem);
    }

    [Fact]
    public void ASwipeThrowsOnlyWhenAimedWithin30Degrees()
    {
        Stage("Cellar");
        GameObject target = new GameObject("Target");
        ZoomHandEventWithStoryCheckTarget cube = Cube(new Vector3(0f, 0.5f, 2f), "firstSceneName", "Cellar", "target", target);
        Look(new Vector3(0f, 2f, 10f));
        cube.ZoomAction();
        // The target is 5 units ahead and 5 tan 35 ≈ 3.50 units aside, 35 degrees off the view, so
        // the swipe leaves the cube held. At 5 tan 25 ≈ 2.33 units aside, 25 degrees off, the
        // swipe throws it.
        target.transform.position = new Vector3(5f * Mathf.Tan(35f * Mathf.Deg2Rad), 2f, 5f);
        cube.SwipeAction();
        Assert.Equal("SwipeObj", cube.tag);
        target.transform.position = new Vector3(5f * Mathf.Tan(25f * Mathf.Deg2Rad), 2f, 5f);
        cube.SwipeAction();
        Assert.Equal(1, cube.gameObject.layer);
        // The throw's velocity points from the cube to the target at a speed of 10, to three
        // decimals.
        Vector3 toTarget = (target.transform.position - cube.transform.position).normalized;
        Assert.Equal(10f, Vector3.Dot(cube.GetComponent<Rigidbody>().velocity, toTarget), 3);
    }
}
