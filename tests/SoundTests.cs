/*
 * Drives the game's sound components through the test host, which advances frames and simulated
 * time and logs each clip played, paired with what played it. Each test builds its objects and
 * clips in code and sets fields by name through Host.AddComponent's name-value pairs. It then runs
 * the clock in chosen steps and asserts on the logged clips, audio source state, volumes and
 * toggled objects. Clips come from TestScene.Clip, so a clip's length in seconds decides when the
 * next one in a sequence starts, and the timings below rely on that.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Xunit;

// Sounds, voices, subtitles and footsteps (issue 7, jobs 1 to 7).
[Collection("Engine")]
public class SoundTests : EngineTest
{
    internal static List<AudioClip> Played()
    {
        // Drops the player half of each logged pair, leaving the clips in play order.
        return Host.SoundsPlayed.ConvertAll(p => p.Value);
    }

    static AudioClip Named(string name)
    {
        // A one-second clip; in the language theory, its name alone tells the languages apart.
        AudioClip clip = TestScene.Clip(1f);
        clip.name = name;
        return clip;
    }

    static GameObject Inactive(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    [Fact]
    public void SequenceTogglesStartObjectsPlaysInOrderAndAppliesEndObjects()
    {
        AudioClip a = TestScene.Clip(2f), b = TestScene.Clip(3f);
        GameObject starts = Inactive("Start"), ends = Inactive("End");
        // The null between a (2 s) and b (3 s) is skipped: only a and b are logged, and b ending
        // near 5 s is what turns the end objects on.
        GooSoundBase seq = Host.AddComponent<GooSoundBase>(new GameObject("Seq"), "audios", new[] { a, null, b }, "StartActiveObjs", new[] { starts }, "EndedActiveObjs", new[] { ends });
        seq.PlayVRSound();
        Assert.True(starts.activeSelf);
        Host.RunSeconds(2.5f);
        // A second play call mid-sequence must not restart it, or a would be logged twice.
        seq.PlayVRSound();
        // At 4.9 s b is still running; at 5.3 s it has ended.
        Host.RunSeconds(2.4f);
        Assert.True(seq.bIsPlaying);
        Assert.False(ends.activeSelf);
        Host.RunSeconds(0.4f);
        Assert.False(seq.bIsPlaying);
        Assert.True(ends.activeSelf);
        Assert.Equal(new[] { a, b }, Played());
    }

    [Fact]
    public void StopEndsTheSequenceAtOnceAndPlayingAgainStartsAfresh()
    {
        AudioClip a = TestScene.Clip(2f), b = TestScene.Clip(1f), c = TestScene.Clip(1f);
        GooSoundBase seq = Host.AddComponent<GooSoundBase>(new GameObject("Seq"), "audios", new[] { a, b, c });
        GooSoundPlayer player = Host.AddComponent<GooSoundPlayer>(new GameObject("Player"), "audios", new[] { a, b, c });
        GooOncePlayer once = Host.AddComponent<GooOncePlayer>(new GameObject("Once"), "audios", new[] { a, b, c });
        GameObject voice = new GameObject("Voice");
        TestScene.Child(voice, "Text").AddComponent<TextMeshProUGUI>();
        GooOncePlayerWithUISub sub = Host.AddComponent<GooOncePlayerWithUISub>(voice, "audios", new[] { Sub(a, "A"), Sub(b, "B"), Sub(c, "C") });
        seq.PlayVRSound();
        player.VRAudioPlay();
        once.VRAudioPlay();
        sub.VRAudioPlay();
        Host.RunSeconds(0.5f);
        seq.StopSound();
        player.VRAudioStop();
        once.VRAudioStop();
        sub.VRAudioStop();
        // Only the sequence and the player are restarted; the two once players stay silent, so
        // each logs just its first a.
        seq.PlayVRSound();
        player.VRAudioPlay();
        Host.RunSeconds(2.2f);
        // Filters the log by game object, since all four components share the same clips.
        List<AudioClip> Of(Component s) => Host.SoundsPlayed.FindAll(p => p.Key.gameObject == s.gameObject).ConvertAll(p => p.Value);
        // The restart plays a again from the start, and b follows 2 s later, so the log holds the
        // stopped a, the fresh a and b.
        Assert.Equal(new[] { a, a, b }, Of(seq));
        Assert.Equal(new[] { a, a, b }, Of(player));
        Assert.Equal(new[] { a }, Of(once));
        Assert.Equal(new[] { a }, Of(sub));
        // Stopping the subtitled player also hides its bottom subtitle window.
        Assert.False(UISubController.instance.transform.Find("sub_Bottom").gameObject.activeSelf);
    }

    [Fact]
    public void ManagerPlaysStopsAndRemovesTheRegisteredSounds()
    {
        GameObject ends = Inactive("End");
        GooSoundBase seq = Host.AddComponent<GooSoundBase>(new GameObject("Seq"), "audios", new[] { TestScene.Clip(2f) }, "EndedActiveObjs", new[] { ends });
        GooOneSoundBase one = Host.AddComponent<GooOneSoundBase>(new GameObject("One"), "thisAudio", TestScene.Clip(3f));
        GooSoundManager manager = Singleton<GooSoundManager>.Instance;
        manager.AllPlaySounds();
        // One frame lets the started sources report that they are playing.
        Host.Frame();
        Assert.True(seq.bIsPlaying && one.VRAudio.audioSource.isPlaying);
        manager.AllStopSounds();
        Assert.False(seq.bIsPlaying || one.bIsPlaying || one.VRAudio.audioSource.isPlaying);
        // Stopping through the manager still applies the sequence's end objects.
        Assert.True(ends.activeSelf);
        manager.RemoveAllSound();
        // Unity's overloaded == reports destroyed components as null.
        Assert.True(seq == null && one == null);
        // A second removal with nothing registered must not throw.
        manager.RemoveAllSound();
    }

    [Fact]
    public void SoundPlayerPlaysAgainAfterItEndsButOncePlayerPlaysOnce()
    {
        AudioClip a = TestScene.Clip(1f), b = TestScene.Clip(1f);
        GooSoundPlayer player = Host.AddComponent<GooSoundPlayer>(new GameObject("Player"), "audios", new[] { a });
        GooOncePlayer once = Host.AddComponent<GooOncePlayer>(new GameObject("Once"), "audios", new[] { b });
        for (int i = 0; i < 2; i++)
        {
            player.VRAudioPlay();
            once.VRAudioPlay();
            // 1.2 s outlasts the 1 s clips, so each round starts after both have finished: the
            // player plays a again in round two, while the once player ignores its second call.
            Host.RunSeconds(1.2f);
        }
        Assert.Equal(new[] { a, b, a }, Played());
        Assert.False(once.GetPlaying());
    }

    static GooOnceSub Sub(AudioClip clip, string text)
    {
        return new GooOnceSub { clip = clip, text = text, fontSize = 30f, InFadetime = 0.5f, removeTime = 0.2f, subType = SubType.sub_Bottom };
    }

    [Fact]
    public void SubtitledVoicePlaysTheLanguageClipShowsItsSubtitleAndTurnsTheBookBack()
    {
        // Setting "0" selects English, so the English clip, subtitle and page text are used.
        PlayerPrefs.SetString("Language", "0");
        AudioClip kor = TestScene.Clip(1f), eng = TestScene.Clip(2f);
        BookProCustom book = new GameObject("Book").AddComponent<BookProCustom>();
        book.currentPage = 3;
        GameObject voice = TestScene.Child(book.gameObject, "Voice");
        TestScene.Child(voice, "Text").AddComponent<TextMeshProUGUI>();
        GooOncePlayerWithUISub player = Host.AddComponent<GooOncePlayerWithUISub>(voice, "korText", "Page", "engText", "Page EN", "reverseBook", true,
            "audios", new[] { Sub(kor, "Annyeong") }, "engAudios", new[] { Sub(eng, "Hello") });
        // The English page text is applied as soon as the component is added, before any play.
        Assert.Equal("Page EN", voice.GetComponentInChildren<TextMeshProUGUI>().text);
        player.VRAudioPlay();
        GameObject window = UISubController.instance.transform.Find("sub_Bottom").gameObject;
        Assert.Equal(new[] { eng }, Played());
        Assert.True(window.activeSelf);
        Assert.Equal("Hello", window.GetComponent<UILabel>().text);
        // The 2 s English clip has ended and the book is back on page 0, but the window still
        // shows; 0.2 s later, matching removeTime, it is gone.
        Host.RunSeconds(2.1f);
        Assert.True(window.activeSelf);
        Assert.Equal(0, book.currentPage);
        Host.RunSeconds(0.2f);
        Assert.False(window.activeSelf);
    }

    [Fact]
    public void TriggerZonesPlayWhileTheHeroIsInside()
    {
        TestScene.Floor();
        HeroController hero = TestScene.Hero(new Vector3(0f, 1f, 0f));
        AudioClip a = TestScene.Clip(1f), b = TestScene.Clip(1f), c = TestScene.Clip(1f), d = TestScene.Clip(5f);
        GameObject zone = new GameObject("Zone"), fadeZone = new GameObject("FadeZone");
        zone.transform.position = new Vector3(0f, 1f, 10f);
        fadeZone.transform.position = new Vector3(10f, 1f, 0f);
        zone.AddComponent<BoxCollider>().isTrigger = fadeZone.AddComponent<BoxCollider>().isTrigger = true;
        Host.AddComponent<GooSoundTriggerOnce>(zone, "triggerAudios", new[] { a, b, c });
        GooSoundTriggerOnceFadeOut fade = Host.AddComponent<GooSoundTriggerOnceFadeOut>(fadeZone, "audios", new[] { d }, "fadeTime", 1f, "bIsTriggerExitStop", true);
        // Three frames let every Start run before the hero moves.
        Host.RunFrames(3);
        hero.transform.position = zone.transform.position;
        Host.RunSeconds(0.3f);
        // Stepping out for one frame and back in restarts the zone's sequence from a, which is why
        // a is logged twice.
        hero.transform.position = Vector3.up;
        Host.Frame();
        hero.transform.position = zone.transform.position;
        // After 1.2 s, a has ended and b is playing; moving to the fade zone means c is never
        // reached and d begins.
        Host.RunSeconds(1.2f);
        hero.transform.position = fadeZone.transform.position;
        Host.RunSeconds(2f);
        Assert.Equal(new[] { a, a, b, d }, Played());
        Assert.True(fade.bIsPlaying);
        hero.transform.position = Vector3.up;
        Host.Frame();
        // With bIsTriggerExitStop set, leaving the fade zone ends playback within one frame,
        // though d had 3 s left.
        Assert.False(fade.bIsPlaying || fade.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void RoyceVoiceRepeatsUntilTheHeroWalksIn()
    {
        TestScene.Floor();
        HeroController hero = TestScene.Hero(new Vector3(0f, 1f, 0f));
        // Nothing plays before firstDelay: silence at 1.9 s, one play by 2.2 s, a second by 7.2 s.
        EnableRoyceVoiceWithTrigger royce = Host.AddComponent<EnableRoyceVoiceWithTrigger>(new GameObject("Royce"), "defaultClip", TestScene.Clip(1f), "firstDelay", 2f);
        royce.transform.position = new Vector3(0f, 1f, 10f);
        royce.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        Host.RunSeconds(1.9f);
        Assert.Empty(Played());
        Host.RunSeconds(0.3f);
        Assert.Single(Played());
        Host.RunSeconds(5f);
        Assert.Equal(2, Played().Count);
        hero.transform.position = royce.transform.position;
        Host.Frame();
        // The hero's entry switches the object off, which ends the repeats for good.
        Assert.False(royce.gameObject.activeSelf);
        Host.RunSeconds(5f);
        Assert.Equal(2, Played().Count);
    }

    [Fact]
    public void FakeHelpVoiceRepeatsAtTheEnabledObjectOnlyInBlindMode()
    {
        PlayerPrefs.SetString("Language", "0");
        UserInfo.Instance.bisBlindMode = true;
        AudioClip line = TestScene.Clip(1f);
        // With language "0" the English list is used; firstDelay 0.5, a 1 s clip and anyDelay 0.5
        // put plays at about 0.5 s and 2.0 s, so 2.6 s holds exactly two.
        FakeHelpVoice fake = Host.AddComponent<FakeHelpVoice>(new GameObject("FakeHelpVoice"), "voices", new[] { TestScene.Clip(1f) }, "engVoices", new[] { line }, "firstDelay", 0.5f, "anyDelay", 0.5f);
        GameObject spot = Inactive("Spot");
        spot.transform.position = new Vector3(3f, 0f, 4f);
        spot.AddComponent<EnablePlayFakeVoice>();
        // Enabling the spot moves the voice object to it.
        spot.SetActive(true);
        Assert.Equal(spot.transform.position, fake.transform.position);
        Host.RunSeconds(2.6f);
        Assert.Equal(new[] { line, line }, Played());
        // Leaving blind mode stops both the repeats and the source.
        UserInfo.Instance.bisBlindMode = false;
        Host.RunSeconds(2f);
        Assert.Equal(2, Played().Count);
        Assert.False(fake.GetComponent<AudioSource>().isPlaying);
        // With the spot off, turning blind mode back on does not bring the voice back.
        spot.SetActive(false);
        UserInfo.Instance.bisBlindMode = true;
        Host.RunSeconds(2f);
        Assert.Equal(2, Played().Count);
    }

    static Texture2D Texture(string name)
    {
        return new Texture2D(1, 1) { name = name };
    }

    // A FootDBManager listing each texture with its clips, in the same order.
    static FootDBManager FootDB(params object[] textureAndClips)
    {
        List<FootInfo> types = new List<FootInfo>();
        List<FootTextureInfo> textures = new List<FootTextureInfo>();
        // Arguments alternate texture and clip array; the two lists keep each pair at the same
        // index.
        for (int i = 0; i < textureAndClips.Length; i += 2)
        {
            FootInfo info = new FootInfo();
            FootTextureInfo tex = new FootTextureInfo();
            Host.SetField(info, "footAudios", textureAndClips[i + 1]);
            Host.SetField(tex, "footTexture", textureAndClips[i]);
            types.Add(info);
            textures.Add(tex);
        }
        return Host.AddComponent<FootDBManager>(new GameObject("FootDB"), "footTypes", types, "footTextureTypes", textures);
    }

    static Collider WoodFloor(Texture2D wood)
    {
        GameObject floor = TestScene.Floor();
        // The floor's material texture is what the database matches to the wood clips.
        floor.AddComponent<MeshRenderer>().sharedMaterial = new Material { mainTexture = wood };
        return floor.GetComponent<Collider>();
    }

    [Fact]
    public void FootstepsPlayTheClipsOfTheSurfaceUnderfoot()
    {
        Texture2D wood = Texture("Wood"), rock = Texture("Rock");
        AudioClip[] woodSteps = { TestScene.Clip(0.2f), TestScene.Clip(0.2f), TestScene.Clip(0.2f) };
        AudioClip rockStep = TestScene.Clip(0.2f);
        WoodFloor(wood);
        FootDBManager db = FootDB(wood, woodSteps, rock, new[] { rockStep });
        GameObject terrainObj = new GameObject("Terrain");
        terrainObj.transform.position = new Vector3(100f, -1f, 0f);
        TerrainData data = new TerrainData { size = new Vector3(10f, 1f, 10f) };
        data.splatPrototypes = new[] { new SplatPrototype { texture = Texture("Grass") }, new SplatPrototype { texture = rock } };
        // Alphamaps are indexed [row, column, layer], with grass and rock as the layers: three
        // cells favour grass 0.6 to 0.4, and only the far corner favours rock 0.7 to 0.3.
        data.SetAlphamaps(0, 0, new float[,,] { { { 0.6f, 0.4f }, { 0.6f, 0.4f } }, { { 0.6f, 0.4f }, { 0.3f, 0.7f } } });
        terrainObj.AddComponent<Terrain>().terrainData = data;
        terrainObj.AddComponent<TerrainCollider>();

        GameObject walker = new GameObject("Walker");
        walker.transform.position = new Vector3(0f, 0.05f, 0f);
        CharacterController cc = walker.AddComponent<CharacterController>();
        cc.center = Vector3.up;
        FootStepPlayer steps = Host.AddComponent<FootStepPlayer>(walker, "dbManager", db, "audioSource", walker.AddComponent<AudioSource>(), "characterController", cc,
            "triggerBy", Footsteps.TriggeredBy.TRAVELED_DISTANCE, "distanceBetweenSteps", 2.5f, "maxVol", 1f);
        // Ninety moves of 0.1 cover 9 units; with 2.5 between steps, steps fall at 2.5, 5 and 7.5,
        // which gives three wood clips.
        for (int i = 0; i < 90; i++)
        {
            cc.Move(new Vector3(0.1f, 0f, 0f));
            Host.Frame();
        }
        List<AudioClip> played = Played();
        Assert.Equal(3, played.Count);
        Assert.All(played, clip => Assert.Contains(clip, woodSteps));

        Host.SoundsPlayed.Clear();
        // Local (7, 7) on the terrain, but 5 units up in the air, so no step is logged.
        walker.transform.position = new Vector3(107f, 5f, 7f);
        cc.Move(Vector3.zero);
        Host.Frame();
        steps.TryPlayFootstep();
        Assert.Empty(Played());
        // On the ground at local (7, 7) of the 10 x 10 terrain, the walker stands in the
        // rock-heavy cell, so the rock clip plays.
        walker.transform.position = new Vector3(107f, 0.05f, 7f);
        Host.Frame();
        steps.TryPlayFootstep();
        Assert.Equal(new[] { rockStep }, Played());
    }

    [Fact]
    public void FootstepShuffleNeverRepeatsAClipInARow()
    {
        Texture2D wood = Texture("Wood");
        AudioClip[] woodSteps = { TestScene.Clip(0.2f), TestScene.Clip(0.2f), TestScene.Clip(0.2f) };
        Collider floor = WoodFloor(wood);
        // Clone gives the database its own array, leaving woodSteps untouched for the final check.
        FootDBManager db = FootDB(wood, woodSteps.Clone());
        List<AudioClip> picks = new List<AudioClip>();
        for (int i = 0; i < 40; i++)
        {
            picks.Add(db.GetFootStep(floor, Vector3.zero));
            // Across forty draws from three clips, neighbours always differ, and every clip still
            // turns up.
            Assert.True(i == 0 || picks[i] != picks[i - 1]);
        }
        Assert.All(woodSteps, clip => Assert.Contains(clip, picks));
    }

    [Fact]
    public void FadesRiseAndFallLinearly()
    {
        GooSoundFadaIn fadeIn = Host.AddComponent<GooSoundFadaIn>(new GameObject("In"), "audios", new[] { TestScene.Clip(4f) }, "fadeTime", 2f);
        GooSoundFadaOut fadeOut = Host.AddComponent<GooSoundFadaOut>(new GameObject("Out"), "audios", new[] { TestScene.Clip(4f) }, "fadeTime", 2f);
        GooSoundFadeInOut both = Host.AddComponent<GooSoundFadeInOut>(new GameObject("Both"), "audios", new[] { TestScene.Clip(4f) }, "fadeInTime", 1f, "fadeOutTime", 1f);
        GooSoundBase[] sounds = { fadeIn, fadeOut, both };
        float[] Volumes() => Array.ConvertAll(sounds, s => s.GetComponent<AudioSource>().volume);
        foreach (GooSoundBase s in sounds)
        {
            s.PlayVRSound();
        }
        Host.RunSeconds(0.5f);
        // At 0.5 s the 2 s fade-in gives 0.5 / 2 = 0.25, the fade-out is still at full volume, and
        // the combined sound's 1 s fade-in gives 0.5.
        Assert.Equal(new[] { 0.25f, 1f, 0.5f }, Volumes(), (x, y) => Mathf.Abs(x - y) < 0.05f);
        Host.RunSeconds(2.5f);
        // At 3.0 s the fade-out is 1 s into the clip's last 2 s, giving 0.5, and the combined
        // sound's 1 s fade-out is just starting.
        Assert.Equal(new[] { 1f, 0.5f, 1f }, Volumes(), (x, y) => Mathf.Abs(x - y) < 0.05f);
        Host.RunSeconds(0.5f);
        // At 3.5 s the fade-out is at 0.25 and the combined sound at 0.5.
        Assert.Equal(new[] { 1f, 0.25f, 0.5f }, Volumes(), (x, y) => Mathf.Abs(x - y) < 0.05f);
        Host.RunSeconds(0.7f);
        // By 4.2 s the 4 s clips are over, both fades have reached 0 and nothing is playing.
        Assert.Equal(new[] { 1f, 0f, 0f }, Volumes(), (x, y) => Mathf.Abs(x - y) < 0.05f);
        Assert.DoesNotContain(sounds, s => s.bIsPlaying);
    }

    [Theory]
    [InlineData("0", "eng")]
    [InlineData("2", "chn")]
    [InlineData("4", "jap")]
    [InlineData("9", "kor")]
    public void LanguageSettingChoosesVoicesAndTexts(string setting, string language)
    {
        PlayerPrefs.SetString("Language", setting);
        UserInfo.Instance.bisBlindMode = true;
        FakeHelpVoice fake = Host.AddComponent<FakeHelpVoice>(new GameObject("FakeHelpVoice"), "voices", new[] { Named("kor") }, "engVoices", new[] { Named("eng") },
            "chnVoices", new[] { Named("chn") }, "japVoices", new[] { Named("jap") });
        fake.SetPlayVoice(new GameObject("Spot"));
        // Two frames let the voice start.
        Host.RunFrames(2);
        // Per the data rows, "0" picks English, "2" Chinese, "4" Japanese and "9" the Korean
        // "voices" list.
        Assert.Equal(language, Played()[0].name);
        GameObject sub = new GameObject("Sub");
        TestScene.Child(sub, "Text").AddComponent<TextMeshProUGUI>();
        // The same setting chooses the page text as soon as the subtitled player is added.
        Host.AddComponent<GooOncePlayerWithUISub>(sub, "korText", "kor", "engText", "eng", "chnText", "chn", "japText", "jap");
        Assert.Equal(language, sub.GetComponentInChildren<TextMeshProUGUI>().text);
    }
}
