/*
 * Tests camera moves, zooms, look-at turns, blur, billboards, tiled-texture effects, arrows,
 * video, frame rate and the wait indicator, each on a freshly built scene. Each test makes game
 * objects with the helpers below, adds the component under test through Host.AddComponent with
 * field names and values in pairs, then advances game time with Host.Frame, RunFrames, RunSeconds
 * or RunUntil and checks transforms, materials, flags or the sounds played. Arrows and Flipbook
 * build the fixtures that more than one test shares. The xUnit collection "Engine" keeps these
 * tests from running in parallel with others of that collection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Video;
using Xunit;
using Axis = EF_Billboard.Billboard_type;
using Play = AnimateTiledTexture.EPlayType;

// Issue 8: the camera and visual effects.
[Collection("Engine")]
public class CameraTests : EngineTest
{
    static GameObject Go(string name, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        return go;
    }

    static Camera Cam(Vector3 position)
    {
        GameObject go = Go("Main Camera", position);
        // The MainCamera tag is what Unity's Camera.main looks up, so code that reaches the camera
        // that way finds this one.
        go.tag = "MainCamera";
        return go.AddComponent<Camera>();
    }

    static GameObject Box(string name, Vector3 position, Vector3 size, bool trigger)
    {
        GameObject go = Go(name, position);
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        // Triggers make zones the tests walk into or shoot through (the CamPosEvent zone, the
        // ground); false gives the solid EventObj target.
        box.isTrigger = trigger;
        return go;
    }

    static Renderer Rend(GameObject go)
    {
        Renderer r = go.AddComponent<MeshRenderer>();
        // A material is set up front so the tests can read texture offsets, scales and tint
        // colours back from it.
        r.sharedMaterial = new Material();
        return r;
    }

    static void Near(Vector3 want, Vector3 got, float tolerance = 1e-3f)
    {
        // Positions count as equal when the difference vector is shorter than the tolerance; the
        // message shows both values.
        Assert.True((want - got).magnitude < tolerance, want + " != " + got);
    }

    static void Near(Quaternion want, Quaternion got)
    {
        // Rotations count as equal within 0.05 degrees, whatever their quaternion signs.
        Assert.InRange(Quaternion.Angle(want, got), 0f, 0.05f);
    }

    [Fact]
    public void ZoomWithEnableRunsTheJoystickZoomWithItsDelegateAndBack()
    {
        // With the joystick flag on, the test expects the camera to end at B, the zoomCtrl_H
        // target, not at A.
        Singleton<UserInfo>.Instance.bIsJoyStick = true;
        Camera cam = Cam(Vector3.zero);
        Transform a = Go("A", new Vector3(0, 0, 4)).transform, b = Go("B", new Vector3(4, 0, 0)).transform;
        b.rotation = Quaternion.Euler(0, 90, 0);
        CameraZoomCtrl zoom = Host.AddComponent<CameraZoomCtrl>(new GameObject("Zoom"), "target", a, "zoomTime", 0.5f);
        CameraZoomCtrl zoomH = Host.AddComponent<CameraZoomCtrl>(new GameObject("ZoomH"), "target", b, "zoomTime", 0.5f);
        int ended = 0, back = 0;
        GameObject go = new GameObject("WithEnable");
        // The object stays inactive while the component is added, so its activation, and whatever
        // runs on enable, comes only at SetActive(true), after its fields are set.
        go.SetActive(false);
        CameraZoomCtrlWithEnable with = Host.AddComponent<CameraZoomCtrlWithEnable>(go, "zoomCtrl", zoom, "zoomCtrl_H", zoomH, "InDel", (DefaultDelegate)(() => ended++));
        go.SetActive(true);
        // 0.7 s leaves 0.2 s over zoomTime 0.5, so the zoom and its InDel callback have finished.
        Host.RunSeconds(0.7f);
        Near(b.position, cam.transform.position);
        Near(b.rotation, cam.transform.rotation);
        Assert.Equal(1, ended);

        // Ending the zoom brings the camera back to the origin; InDel is not called again, only
        // the callback given here, so the counts end at (1, 1).
        with.EndedZoom(() => back++);
        Host.RunSeconds(0.7f);
        Near(Vector3.zero, cam.transform.position);
        Near(Quaternion.identity, cam.transform.rotation);
        Assert.Equal((1, 1), (ended, back));
    }

    [Fact]
    public void ZoomEventMovesTheHeroAndTogglesObjectsAtEachEnd()
    {
        TestScene.Floor();
        HeroController hero = TestScene.Hero(new Vector3(0, 1, 0));
        Transform near = Go("Near", new Vector3(0, 1, 3)).transform;
        near.rotation = Quaternion.Euler(20, 90, 0);
        CPC_HeroZoomCtrl zoom = Host.AddComponent<CPC_HeroZoomCtrl>(new GameObject("HeroZoom"), "heroCtrl", hero, "target", near, "zoomTime", 1f);
        GameObject shown = new GameObject("Shown"), hidden = new GameObject("Hidden"), go = new GameObject("ZoomEvent");
        shown.SetActive(false);
        go.SetActive(false);
        CameraZoomCtrlEvent zoomEvent = Host.AddComponent<CameraZoomCtrlEvent>(go, "bIsEnabled", true, "heroZoomCtrl", zoom, "heroMoveRotEndedState", false,
            "ActiveObjs", new[] { shown }, "DisableObjs", new[] { hidden },
            "reverseActiveObjs", new[] { hidden }, "reverseDisableObjs", new[] { shown });
        Host.Frame();
        // Taken after one frame, this is the hero camera's pose before any zoom, the pose the
        // reverse zoom must return to.
        Quaternion look = hero.mainCamera.transform.rotation;
        // The path's target set, as a scene may hold it, before any forward zoom: reverse waits.
        zoom.heroPath.target = near;
        zoom.ReversPlayZoomAction();

        go.SetActive(true);
        // Enabling the event starts the hero zoom and takes movement from the hero at once.
        Assert.False(hero.bIsMove);
        // 1.2 s leaves 0.2 s over zoomTime 1.
        Host.RunSeconds(1.2f);
        Near(near.position, hero.transform.position);
        Near(near.rotation, hero.mainCamera.transform.rotation);
        // At the forward end ActiveObjs are shown and DisableObjs hidden.
        Assert.True(shown.activeSelf && !hidden.activeSelf);

        zoomEvent.EndedZoom();
        // EndedZoom gives movement and rotation back at once, before the reverse move has
        // finished.
        Assert.True(hero.bIsMove && hero.bIsRot);
        Host.RunSeconds(1.2f);
        Near(new Vector3(0, 1, 0), hero.transform.position);
        Near(look, hero.mainCamera.transform.rotation);
        // The reverse lists swap the two objects, so the end state is the mirror of the forward
        // one.
        Assert.True(hidden.activeSelf && !shown.activeSelf);
    }

    [Fact]
    public void CamPosEventSlidesTheCameraInAndOutWithTheHero()
    {
        TestScene.Floor();
        HeroController hero = TestScene.Hero(new Vector3(0, 1, 0));
        GameObject target = new GameObject("Target"), zone = Box("Zone", new Vector3(0, 1, 10), new Vector3(3, 3, 3), true);
        Host.AddComponent<CamPosEvent>(zone, "target", target, "deltaY", 0.5f);
        Host.Frame();
        Transform cam = hero.mainCamera.transform;
        // Before the hero reaches the zone the camera sits 1 unit behind it.
        Assert.Equal(-1f, cam.localPosition.z);

        hero.transform.position = new Vector3(0, 1, 10);
        Host.RunSeconds(0.5f);
        // Halfway from -1 to 0 after 0.5 s, so the slide takes about a second.
        Assert.InRange(cam.localPosition.z, -0.6f, -0.4f);
        Host.RunSeconds(0.6f);
        Assert.Equal(0f, cam.localPosition.z);
        // The target's y scale has moved from 1 to about deltaY 0.5.
        Assert.InRange(target.transform.localScale.y, 0.5f, 0.55f);

        hero.transform.position = new Vector3(0, 1, 0);
        Host.RunSeconds(1.1f);
        // Leaving the zone slides the camera back to -1 and the scale back toward 1 in the same
        // time.
        Assert.Equal(-1f, cam.localPosition.z);
        Assert.InRange(target.transform.localScale.y, 0.95f, 1f);
    }

    [Fact]
    public void LookTargetsTurnTheLockedHeroAndCameraTowardThemselves()
    {
        TestScene.Floor();
        HeroController hero = TestScene.Hero(new Vector3(0, 1, 0));
        HeroLookTarget look = Host.AddComponent<HeroLookTarget>(Go("Look", new Vector3(5, 1, 0)), "speed", 1f, "bIsZoomIn", true, "zoomFactor", 30f, "zoomOutDelay", 0.5f);
        // The look target starts disabled and acts only when enabled.
        Assert.False(look.enabled);
        Host.Frame();
        Camera cam = hero.mainCamera;

        look.enabled = true;
        Host.RunSeconds(1.1f);
        Near(Vector3.right, hero.transform.forward);
        Near(Vector3.right, cam.transform.forward);
        // The field of view is narrowed to zoomFactor 30 while the look runs.
        Assert.InRange(cam.fieldOfView, 29.99f, 30.01f);
        // Rotation, movement and touch input all stay off for the hero during the look.
        Assert.False(hero.bIsRot || hero.bIsMove || hero.bIsTouched);
        Host.RunSeconds(2.8f);
        Assert.InRange(cam.fieldOfView, 59.99f, 60.01f);
        // By 3.9 s the view is back to 60 degrees, the hero may rotate again and the look target
        // has switched itself off.
        Assert.True(hero.bIsRot && !look.enabled);

        Transform at = Host.AddComponent<LookAtThisObject>(Go("At", new Vector3(0, 1, 5)), "targetObj", hero.transform, "targetCam", cam.transform, "speed", 3f).transform;
        Host.Frame();
        Assert.False(hero.bIsRot);
        // RunUntil returns whether the condition came true, so this fails if the hero never gets
        // rotation back.
        Assert.True(Host.RunUntil(() => hero.bIsRot));
        Near(Vector3.forward, hero.transform.forward);
        Near((at.position - cam.transform.position).normalized, cam.transform.forward);

        // A target up and to the side: the hero only turns, the camera takes the pitch.
        look = Host.AddComponent<HeroLookTarget>(Go("High", hero.transform.position + new Vector3(5, 5, 0)), "speed", 1f, "bIsZoomIn", true, "zoomFactor", 60f);
        look.enabled = true;
        Host.RunSeconds(1.1f);
        Near(Vector3.right, hero.transform.forward);
        // The target is 5 right and 5 up, so the camera pitches 45 degrees: (1, 1, 0) normalised
        // is (0.707, 0.707, 0), while the hero stays level.
        Near(new Vector3(1, 1, 0).normalized, cam.transform.forward);
    }

    [Fact]
    public void BlurEventFadesInAndOutThenHidesItself()
    {
        SuperBlur.SuperBlur blur = Cam(Vector3.zero).gameObject.AddComponent<SuperBlur.SuperBlur>();
        blur.enabled = false;
        GameObject go = Host.AddComponent<BlurEvent>(new GameObject("Blur"), "blur", blur, "blurDelay", 2f).gameObject;
        Host.Frame();
        Assert.True(blur.enabled);
        Host.RunSeconds(0.6f);
        Assert.InRange(blur.interpolation, 0.59f, 0.61f);
        Assert.Equal(1, blur.downsample);
        Host.RunSeconds(1.4f);
        Assert.InRange(blur.interpolation, 0.4f, 0.6f);
        Host.RunSeconds(1.2f);
        Assert.False(blur.enabled || go.activeSelf);
    }

    [Fact]
    public void BillboardsFaceTheCameraAndHeroListenerFollowsItsTarget()
    {
        Camera cam = Cam(new Vector3(0, 5, -10));
        cam.transform.rotation = Quaternion.Euler(30, 20, 0);
        // dir is (-3, 5, -10), the way from every board to the camera.
        Vector3 pos = new Vector3(3, 0, 0), dir = cam.transform.position - pos;
        Transform Board(Axis axis)
        {
            GameObject go = Go(axis.ToString(), pos);
            Rend(go);
            return Host.AddComponent<EF_Billboard>(go, "Axis", axis).transform;
        }
        Transform all = Board(Axis.ALL), x = Board(Axis.X), y = Board(Axis.Y), z = Board(Axis.Z), localY = Board(Axis.LocalY), bar = Board(Axis.Bar);
        GameObject mirror = Go("Mirror", pos);
        Rend(mirror);
        Host.AddComponent<EF_Billboard>(mirror, "Mirror", true);
        Transform billboard = Host.AddComponent<Billboard>(Go("Billboard", pos)).transform;
        Transform map = Host.AddComponent<BillboardMap>(Go("Map", pos), "cameraToLookAt", cam).transform;
        Transform followed = Go("Followed", new Vector3(1, 2, 3)).transform;
        followed.rotation = Quaternion.Euler(0, 45, 0);
        Transform listener = Host.AddComponent<HeroListener>(new GameObject("Listener"), "target", followed).transform;
        Host.RunFrames(2);
        Near(dir.normalized, all.forward);
        // The X axis mode drops the x part: (0, 5, -10) / 11.18 gives (0, 0.447, -0.894).
        Near(new Vector3(0, dir.y, dir.z).normalized, x.forward);
        // The Y axis mode drops the y part: (-3, 0, -10) / 10.44 gives (-0.287, 0, -0.958).
        Near(new Vector3(dir.x, 0, dir.z).normalized, y.forward);
        Near(new Vector3(dir.x, dir.y, 0).normalized, z.forward);
        // The board has no rotation of its own, so LocalY gives the same facing as Y.
        Near(y.forward, localY.forward);
        Near(cam.transform.rotation, bar.rotation);
        // Without the joystick flag the plain Billboard points its forward along the camera's up.
        Near(cam.transform.up, billboard.forward);
        Near(dir.normalized, map.forward);
        Near(followed.position, listener.position);
        Near(followed.forward, listener.forward);

        Singleton<UserInfo>.Instance.bIsJoyStick = true;
        Host.Frame();
        // With the joystick flag on it points along the camera's right instead.
        Near(cam.transform.right, billboard.forward);

        // A pooled mirrored effect stays mirrored when it is enabled again.
        mirror.SetActive(false);
        mirror.SetActive(true);
        Near(-Vector3.one, mirror.transform.localScale);
    }

    [Fact]
    public void AnimateTiledTextureRunsItsEffectsUntilItsLifetimeEnds()
    {
        Camera cam = Cam(new Vector3(0, 0, -10));
        GameObject fx = new GameObject("Fx");
        Renderer r = Rend(fx);
        // Colour goes red to blue once over 1 s, scale to twice and position to one unit up once,
        // rotation runs, and DisableObjTime 1.5 s hides the effect.
        Host.AddComponent<AnimateTiledTexture>(fx, "PlayType", Play.Loop, "m_fScrollSpeedX", 0.5f,
            "AnimColor", new[] { Color.red, Color.blue }, "AnimColorTime", 1f, "AnimColorOneshot", true,
            "AnimFadeScaleTime", 2f, "AnimScaleMultiple", new Vector3(2, 2, 2), "AnimScaleOneshot", true,
            "AnimPositionSecond", 2f, "AnimMaxPosition", Vector3.up, "AnimPositionOneshot", true,
            "AnimRotatePerSecond", 10f, "AnimRotateValue", 10f, "DisableObjTime", 1.5f);
        GameObject board = Go("Board", new Vector3(3, 0, 0));
        Renderer boardR = Rend(board);
        // These spin 10 degrees a tick about their facing (the billboard tinted by its one colour) until
        // their flipbook plays once, 4 ticks.
        Host.AddComponent<AnimateTiledTexture>(board, "BillboardAxis", AnimateTiledTexture.EBillboard_type.ALL,
            "AnimRotatePerSecond", 1f, "AnimRotateValue", 100f, "AnimColor", new[] { Color.green }, "AnimColorTime", 1f);
        GameObject spin = Go("Spin", Vector3.zero);
        Rend(spin);
        spin.transform.rotation = Quaternion.Euler(0, 90, 0);
        // Spin already faces along +x (yaw 90), so its roll about its own forward shows as the z
        // Euler angle.
        Host.AddComponent<AnimateTiledTexture>(spin, "AnimRotateAxis", AnimateTiledTexture.ERotateAxis.Forward,
            "AnimRotatePerSecond", 10f, "AnimRotateValue", 100f);

        // Ticks at 0, 0.1 ... 0.5 s: the sixth frame is index 3 (0.5, 0.5), scrolled from 0.5 by 6 x 0.05.
        Host.RunFrames(5, 0.1f);
        Near(new Vector2(1.3f, 0.5f), r.material.GetTextureOffset("_MainTex"));
        // Scale and position count the time a tick late: 0.4 of the way at 0.5 s.
        Near(new Vector3(1.4f, 1.4f, 1.4f), fx.transform.localScale);
        Near(new Vector3(0, 0.4f, 0), fx.transform.localPosition);
        // 6 degrees is six ticks of AnimRotateValue 10 times 0.1 s.
        Assert.InRange(fx.transform.eulerAngles.y, 5.99f, 6.01f);
        Near((cam.transform.position - board.transform.position).normalized, board.transform.forward);
        // The board faces the camera and adds 40 degrees of roll: four ticks of 100 times 0.1 s.
        Near(Quaternion.LookRotation(cam.transform.position - board.transform.position) * Quaternion.Euler(0, 0, 40), board.transform.rotation);
        Assert.Equal(Color.green, boardR.material.GetColor("_TintColor"));
        // Spin gets the same 40 degrees about its forward on top of its 90 degree yaw.
        Near(Quaternion.Euler(0, 90, 40), spin.transform.rotation);

        // Seven more ticks take the effect past the one-shot colour time and the ends of the scale
        // and position moves.
        Host.RunFrames(7, 0.1f);
        Assert.Equal(Color.blue, r.material.GetColor("_TintColor"));
        Near(new Vector3(2, 2, 2), fx.transform.localScale);
        Near(Vector3.up, fx.transform.localPosition);

        Host.RunFrames(5, 0.1f);
        // Past DisableObjTime 1.5 s the renderer is off.
        Assert.False(r.enabled);
        float angle = fx.transform.eulerAngles.y;
        Host.RunFrames(3, 0.1f);
        // Once the effect is hidden its rotation no longer advances.
        Assert.Equal(angle, fx.transform.eulerAngles.y);
    }

    [Fact]
    public void DragableTextureStretchesAndDestroyDTimeHidesItsObject()
    {
        GameObject rope = new GameObject("Rope");
        Renderer r = Rend(rope);
        // Clamp at the start shows that the component switches the texture to Repeat itself.
        Texture2D tex = new Texture2D(2, 2) { wrapMode = TextureWrapMode.Clamp };
        r.sharedMaterial.mainTexture = tex;
        // The mesh is 2 units tall along y.
        rope.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { Vector3.zero, new Vector3(0, 2, 0) } };
        DragableTexture drag = Host.AddComponent<DragableTexture>(rope, "OriginScale", Vector3.one, "Dist", 17f);
        GameObject fx = Host.AddComponent<DestroyDTime>(new GameObject("Fx"), "DTime", 0.5f).gameObject;
        Host.RunFrames(2);
        Assert.Equal(TextureWrapMode.Repeat, tex.wrapMode);
        // Dist 17 gives a y scale of 5 and a matching y tiling of 5.
        Near(new Vector3(1, 5, 1), rope.transform.localScale);
        Near(new Vector2(1, 5), r.material.GetTextureScale("_MainTex"));

        drag.Dist = 12f;
        Host.Frame();
        // Dist 12 gives a y tiling of 2.5.
        Near(new Vector2(1, 2.5f), r.material.GetTextureScale("_MainTex"));
        rope.SetActive(false);
        // Disabling the rope puts its scale back to OriginScale.
        Near(Vector3.one, rope.transform.localScale);
        Assert.True(fx.activeSelf);
        // DestroyDTime hides its object after DTime 0.5 s, not before.
        Host.RunSeconds(0.5f);
        Assert.False(fx.activeSelf);
    }

    // The pool's arrows fly from the origin along z at 10 m/s; their clips: bow miss, gun miss, bow hit, gun hit.
    static ArrowManager Arrows(out List<ArrowObj> pool, out AudioClip[] clips)
    {
        // Four distinct 0.3 s clips, so the tests can tell from the last sound played which one an
        // arrow chose.
        clips = Enumerable.Range(0, 4).Select(i => TestScene.Clip(0.3f)).ToArray();
        GameObject prefab = new GameObject("ArrowObj");
        // A small sphere without gravity keeps the arrow on a straight line along z.
        prefab.AddComponent<SphereCollider>().radius = 0.1f;
        Rigidbody body = prefab.AddComponent<Rigidbody>();
        body.useGravity = false;
        Host.AddComponent<ArrowObj>(prefab, "speed", 500f, "thisRig", body, "ao", prefab.AddComponent<AudioSource>(),
            "bowMiss", clips[0], "gunMiss", clips[1], "bowAtk", clips[2], "gunAtk", clips[3]);
        // Registered under the name ArrowObj, so a resource load by that name gets this prefab.
        Host.RegisterResource("ArrowObj", prefab);
        ArrowManager manager = Host.AddComponent<ArrowManager>(new GameObject("ArrowManager"), "arrowCount", 2, "hitObj", new GameObject("Hit"));
        // The manager's private arrowObjs list is read so the tests can see which pooled arrows
        // are in flight.
        pool = (List<ArrowObj>)Host.GetField(manager, "arrowObjs");
        return manager;
    }

    [Fact]
    public void ArrowsPlayTheModesMissClipOnTheGroundAndHitClipOnAnEventObj()
    {
        ArrowManager manager = Arrows(out List<ArrowObj> pool, out AudioClip[] clips);
        // A 4 by 4 trigger slab, 1 thick, across the arrows' path at z 5.
        GameObject ground = Box("Ground", new Vector3(0, 0, 5), new Vector3(4, 4, 1), true);
        ground.tag = "GROUND";

        Host.PressKey(KeyCode.Space);
        Host.Frame();
        Assert.True(pool[0].gameObject.activeSelf && !pool[1].gameObject.activeSelf);
        Host.RunSeconds(0.6f);
        // The default mode is the bow, so hitting the ground plays the bow miss clip.
        Assert.Same(clips[0], Host.SoundsPlayed.Last().Value);
        Host.RunSeconds(0.3f);
        // By 0.9 s the arrow has gone back to the pool.
        Assert.False(pool[0].gameObject.activeSelf);

        manager.OnClickGunItem();
        Host.PressKey(KeyCode.Space);
        Host.RunSeconds(0.6f);
        Assert.Same(clips[1], Host.SoundsPlayed.Last().Value);

        ground.SetActive(false);
        // The wait lets the gun arrow go back to the pool, so the next shot uses pool[0] again.
        Host.RunSeconds(0.4f);
        // Solid and tagged EventObj, so the shot counts as a hit rather than a miss.
        Box("Target", new Vector3(0, 0, 5), new Vector3(4, 4, 1), false).tag = "EventObj";
        Host.PressKey(KeyCode.Space);
        Host.RunSeconds(0.6f);
        Assert.Same(clips[3], Host.SoundsPlayed.Last().Value);
        // After a hit the arrow is still active, now at z 12.
        Assert.Equal(new Vector3(0, 0, 12), pool[0].transform.position);
        Assert.True(pool[0].gameObject.activeSelf);
    }

    [Fact]
    public void VideoPlaysItsClipsInOrderOnceOnTheFirstInput()
    {
        GameObject screen = new GameObject("Screen");
        VideoPlayer player = screen.AddComponent<VideoPlayer>();
        VideoClip a = Host.CreateVideoClip("a", 1), b = Host.CreateVideoClip("b", 2);
        Host.AddComponent<VideoPlayerController>(screen, "clips", new List<VideoClip> { a, b });
        Host.RunFrames(3);
        // Without input nothing is chosen or played.
        Assert.Null(player.clip);

        Host.PressKey(KeyCode.Space);
        Host.Frame();
        Assert.Same(a, player.clip);
        Assert.True(player.isPlaying);
        // Clip a is 1 s long; the VideoPlayer counts as playing only while game time since Play is
        // under the clip length.
        Host.RunSeconds(1.1f);
        Assert.Same(b, player.clip);
        Host.RunSeconds(2f);
        // Clip b runs 2 s, so by 3.1 s the list has ended.
        Assert.False(player.isPlaying);

        TestScene.Tap(new Vector2(100, 100));
        // A later tap neither restarts the video nor changes the clip: the clips play once.
        Assert.False(player.isPlaying);
        Assert.Same(b, player.clip);
    }

    [Fact]
    public void FPSDisplaySetsThirtyFramesASecondAndRemovesItsObject()
    {
        // Starting from -1 shows that the 30 is set by the component.
        Application.targetFrameRate = -1;
        GameObject go = new GameObject("FPS", typeof(FPSDisplayScript));
        Host.Frame();
        Assert.Equal(30, Application.targetFrameRate);
        // Unity's == reports a destroyed object as null although the reference is not, which
        // Assert.Null would not see.
        Assert.True(go == null);
    }

    [Fact]
    public void WaitIndicatorShowsUnderTheUIRootAfterTheDelayAndSpins()
    {
        GameObject root = Go("UIRoot", new Vector3(10, 0, 0));
        // The UIRoot tag is how the indicator is expected to find its parent.
        root.tag = "UIRoot";
        GameObject prefab = new GameObject("WaitIndicator");
        prefab.AddComponent<WaitIndicator>();
        TestScene.Child(TestScene.Child(prefab, "Panel"), "indicator");
        Host.RegisterResource("WaitIndicator", prefab);

        // The instance is built from the prefab registered above.
        WaitIndicator wait = WaitIndicator.instance;
        wait.Open(0.5f);
        Assert.Same(root.transform, wait.transform.parent);
        Transform indicator = wait.transform.Find("Panel/indicator");
        Assert.False(indicator.gameObject.activeSelf);
        Host.RunSeconds(0.4f);
        // At 0.4 s the 0.5 s delay has not run out.
        Assert.False(indicator.gameObject.activeSelf);
        Host.RunSeconds(0.2f);
        Assert.True(indicator.gameObject.activeSelf);
        float z = indicator.localEulerAngles.z;
        Host.Frame(0.1f);
        // 54 degrees in a 0.1 s frame is 540 degrees a second; DeltaAngle copes with wrapping past
        // 360.
        Assert.InRange(Mathf.DeltaAngle(z, indicator.localEulerAngles.z), 53.9f, 54.1f);

        wait.Close();
        Assert.False(wait.gameObject.activeSelf);
    }

    [Fact]
    public void ZoomPathEasesOverZoomTimeAndReversesFromTheCamerasPose()
    {
        Camera cam = Cam(Vector3.zero);
        Transform target = Go("Target", new Vector3(0, 0, 8)).transform;
        CameraZoomCtrl zoom = Host.AddComponent<CameraZoomCtrl>(new GameObject("Zoom"), "target", target, "zoomTime", 2f);
        int calls = 0;
        // A reverse before any forward zoom leaves the camera where it is.
        zoom.ReversePlayZoomAction(() => calls++);
        Host.Frame();
        Assert.Equal(Vector3.zero, cam.transform.position);

        zoom.PlayZoomAction(() => calls++);
        Host.RunSeconds(0.5f);
        // Linear motion would be at 2 by 0.5 s; the range shows an eased, slow start.
        Assert.InRange(cam.transform.position.z, 0.3f, 1f);
        Host.RunSeconds(0.5f);
        // At half of zoomTime 2 the camera is near the midpoint, 4.
        Assert.InRange(cam.transform.position.z, 3.6f, 4.4f);
        Host.RunSeconds(0.9f);
        // The callback comes only at the end of the path, not at 1.9 s.
        Assert.Equal(0, calls);
        Host.RunSeconds(0.2f);
        Assert.Equal(new Vector3(0, 0, 8), cam.transform.position);
        Assert.False(zoom.cameraPath.IsPlaying());
        Assert.Equal(1, calls);

        cam.transform.position = new Vector3(2, 0, 8);
        zoom.ReversePlayZoomAction(() => calls++);
        Host.Frame();
        // The reverse starts from where the camera is now, (2, 0, 8), without jumping to the
        // target.
        Near(new Vector3(2, 0, 8), cam.transform.position, 0.05f);
        Host.RunSeconds(2.1f);
        Assert.Equal(Vector3.zero, cam.transform.position);
        Assert.Equal(2, calls);

        // A path on another object with its target already set: reverse waits for a forward zoom.
        CPC_CameraPath path = new GameObject("Path").AddComponent<CPC_CameraPath>();
        path.target = target;
        // The path comes from another object and already has its target, unlike the one above.
        zoom = Host.AddComponent<CameraZoomCtrl>(new GameObject("Zoom2"), "target", target, "zoomTime", 1f, "cameraPath", path);
        zoom.ReversePlayZoomAction(() => calls++);
        zoom.PlayZoomAction(() => calls++);
        Host.RunSeconds(1.1f);
        Assert.Equal(new Vector3(0, 0, 8), cam.transform.position);
        // Only the forward callback has run: calls goes from 2 to 3, and the camera rests at the
        // target.
        Assert.Equal(3, calls);
    }

    static List<Vector2> Flipbook(Play type, int frames, out Renderer r, int rows = 2)
    {
        // Reset comes first because one test builds several flipbooks in a row.
        Host.Reset();
        GameObject go = new GameObject("Flipbook");
        r = Rend(go);
        Host.AddComponent<AnimateTiledTexture>(go, "PlayType", type, "m_uvTileY", rows);
        // The first entry is the offset before any tick, so the list holds frames + 1 offsets.
        List<Vector2> offsets = new List<Vector2> { r.material.GetTextureOffset("_MainTex") };
        for (int i = 0; i < frames; i++)
        {
            Host.Frame(0.1f);
            offsets.Add(r.material.GetTextureOffset("_MainTex"));
        }
        return offsets;
    }

    [Fact]
    public void FlipbookStartsOnRowOneAndOnceStopsAfterWrapping()
    {
        // Offsets of a 2 by 2 sheet with tiles of 0.5: a and b on the row at y 0.5, c and d on the
        // row at y 0.
        Vector2 a = new Vector2(0, 0.5f), b = new Vector2(0.5f, 0.5f), c = new Vector2(0, 0), d = new Vector2(0.5f, 0);
        // Once runs a, b, c, d, wraps to a and stays there with the renderer off.
        Assert.Equal(new[] { a, b, c, d, a, a, a }, Flipbook(Play.Once, 6, out Renderer once));
        Assert.False(once.enabled);
        Assert.Equal(new Vector2(0.5f, 0.5f), once.material.GetTextureScale("_MainTex"));
        // Loop keeps cycling through the four frames with the renderer on.
        Assert.Equal(new[] { a, b, c, d, a, b, c, d, a }, Flipbook(Play.Loop, 8, out Renderer loop));
        Assert.True(loop.enabled);
        // Playing again restarts the flipbook alone, one frame a tick.
        loop.GetComponent<AnimateTiledTexture>().Play();
        Host.Frame(0.1f);
        Assert.Equal(b, loop.material.GetTextureOffset("_MainTex"));
        // A single row played once shows each of its frames.
        Assert.Equal(new[] { c, d, c }, Flipbook(Play.Once, 2, out _, 1));
    }

    [Fact]
    public void ArrowPoolKeepsAtMostArrowCountInFlight()
    {
        ArrowManager manager = Arrows(out List<ArrowObj> pool, out _);
        for (int i = 0; i < 3; i++)
        {
            // Three shots, each with a frame, for a pool of arrowCount 2.
            Host.PressKey(KeyCode.Space);
            Host.Frame();
        }
        // The third shot finds no free arrow, so only two fly.
        Assert.Equal(2, pool.Count(arrow => arrow.gameObject.activeSelf));

        // AllVisibleOff returns every arrow, so the next shot takes pool[0] again.
        manager.AllVisibleOff();
        Host.PressKey(KeyCode.Space);
        Host.Frame();
        Assert.True(pool[0].gameObject.activeSelf && !pool[1].gameObject.activeSelf);
        // One frame after the shot the arrow has only just left the origin.
        Assert.InRange(pool[0].transform.position.z, 0.2f, 0.5f);
    }
}
