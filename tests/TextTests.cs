/*
 * Tests text effects by building GameObjects with TextMeshPro and effect components, advancing
 * simulated time through Host, and asserting on text, alpha, position and active state. Caption()
 * returns the shared caption under the TxMeshRotationRemove singleton, which both the path-follow
 * and the sound-caption tests check. The helpers Item and Spot build the objects those tests need.
 * Every test is in the "Engine" xUnit collection, so none of them runs in parallel with another.
 */
using TMPro;
using UnityEngine;
using Xunit;

// Text effects (issue 7, job 8).
[Collection("Engine")]
public class TextTests : EngineTest
{
    static TextMeshPro Caption()
    {
        // Passing true also searches inactive children, which the tests need because they assert
        // that the caption ends up inactive.
        return TxMeshRotationRemove.Instance.gameObject.GetComponentInChildren<TextMeshPro>(true);
    }

    [Fact]
    public void TypewriterBlanksTheTextThenFadesItInOnSpaceOrTouch()
    {
        TextMeshPro tm = new GameObject("Typed").AddComponent<TextMeshPro>();
        tm.text = "abcd";
        // With a 1 s fadeDelay, the text is partly faded in at 0.5 s and plain at 1.1 s.
        tm.gameObject.AddComponent<TxMeshTypewriterEffect>().fadeDelay = 1f;
        Host.Frame();
        Assert.Equal("", tm.text);
        Host.PressKey(KeyCode.Space);
        Host.RunSeconds(0.5f);
        Assert.Matches("^<alpha=#[0-9A-F]{2}>a.*<alpha=#00>d$", tm.text);
        // "<alpha=#00>a" is the first 12 characters when 'a' is fully transparent, so this asserts
        // that the first letter has started fading in.
        Assert.NotEqual("<alpha=#00>a", tm.text.Substring(0, 12));
        Host.RunSeconds(0.6f);
        Assert.Equal("abcd", tm.text);
        // A touch makes every character fully transparent again.
        Host.SetTouch(0, Vector2.one);
        Host.Frame();
        Assert.Equal("<alpha=#00>a<alpha=#00>b<alpha=#00>c<alpha=#00>d", tm.text);
    }

    static TxPathFollowItem Item(GameObject go)
    {
        // The TextMeshPro is added first so that the tests can read its alpha.
        go.AddComponent<TextMeshPro>();
        return go.AddComponent<TxPathFollowItem>();
    }

    [Fact]
    public void PathFollowChainFadesOutFollowsTheRootAndHidesTheCaption()
    {
        // Shows "Hi" on the caption, so the last assert can see it hidden once the chain ends.
        TxMeshRotationRemove.Instance.SetActiveTextWithAlphaFollow(new GameObject("Anchor").transform, "Hi", 5f, 0f);
        TxMeshPath path = new GameObject("Root").AddComponent<TxMeshPath>();
        path.points.Add(new TxPathPoint(Vector3.zero, Quaternion.identity));
        // The path runs 4 units along z while turning from 0 to 90 degrees of yaw. At 0.5 s the
        // root is near z = 2 and yaw 45, roughly halfway.
        path.points.Add(new TxPathPoint(new Vector3(0f, 0f, 4f), Quaternion.Euler(0f, 90f, 0f)));
        TxPathFollowItem root = Item(path.gameObject), child = Item(new GameObject("Child"));
        GameObject last = new GameObject("Last");
        // Unity does not run callbacks on an inactive object, so this tail item stays idle.
        last.SetActive(false);
        root.bIsRoot = true;
        root.childTr = child;
        child.parentTr = root;
        child.pathObj = path;
        child.followDelay = 0.2f;
        child.childTr = last.AddComponent<TxPathFollowItem>();
        // One frame runs before PlayPathFollow so that the components start up first.
        Host.Frame();
        root.PlayPathFollow(path);
        Host.RunSeconds(0.5f);
        Assert.Equal(0.5f, root.GetComponent<TextMeshPro>().alpha, 1);
        Assert.InRange(root.transform.position.z, 1.8f, 2.3f);
        Assert.InRange(root.transform.eulerAngles.y, 30f, 60f);
        Assert.True(path.IsPlaying());
        Host.RunSeconds(1.5f);
        Assert.False(path.IsPlaying());
        Assert.Equal(4f, root.transform.position.z, 3);
        // The child follows 0.2 s behind the root, yet both reach z ≈ 4 within 2 s.
        Assert.Equal(4f, child.transform.position.z, 1);
        Assert.Equal(0f, child.GetComponent<TextMeshPro>().alpha);
        Assert.False(Caption().gameObject.activeSelf);
    }

    [Fact]
    public void PathFollowChainWithoutFadingKeepsEveryItemVisible()
    {
        TxMeshPath path = new GameObject("Root").AddComponent<TxMeshPath>();
        path.points.Add(new TxPathPoint(Vector3.zero, Quaternion.identity));
        path.points.Add(new TxPathPoint(new Vector3(0f, 0f, 4f), Quaternion.identity));
        TxPathFollowItem root = Item(path.gameObject), child = Item(new GameObject("Child")), grand = Item(new GameObject("Grand"));
        root.bIsRoot = true;
        root.childTr = child;
        child.childTr = grand;
        child.parentTr = root;
        grand.parentTr = child;
        child.pathObj = grand.pathObj = path;
        Host.Frame();
        // Passing false turns off fading, so the child and grandchild keep alpha 1.
        root.PlayPathFollow(path, false);
        Host.RunSeconds(1.5f);
        Assert.Equal(1f, child.GetComponent<TextMeshPro>().alpha);
        Assert.Equal(1f, grand.GetComponent<TextMeshPro>().alpha);
    }

    static TXSoundObject Spot(string text, Vector3 position)
    {
        TXSoundObject obj = new GameObject(text).AddComponent<TXSoundObject>();
        obj.text = text;
        obj.transform.position = position;
        return obj;
    }

    [Fact]
    public void CaptionsShowAtTheirObjectsFadingInAndAreRemovedAfterwards()
    {
        AudioClip clip = TestScene.Clip(4f);
        TXSoundObject first = Spot("one", new Vector3(1f, 2f, 3f)), second = Spot("two", new Vector3(-1f, 2f, 0f));
        GameObject narrator = new GameObject("Narrator");
        // The clip, the audio source and a font size of 4 are set on the player's named fields,
        // and the caption later shows that size.
        TxSoundPlayer player = Host.AddComponent<TxSoundPlayer>(narrator, "vrAudio", narrator.AddComponent<ResonanceAudioSource>(), "audioClip", clip, "fontSize", 4f);
        // Timeline: the clip plays at frame 0, "one" appears at 0.5 s and is at half alpha at 1.0
        // s. It is opaque by 1.8 s and hidden by 2.2 s.
        player.txObject.Add(new TxSoundObjectWithDelay { obj = first, delay = 0.5f, fadeTime = 1f });
        player.txObject.Add(new TxSoundObjectWithDelay { obj = second, delay = 0.5f, fadeTime = 1f });
        Host.Frame();
        Assert.Equal(new[] { clip }, SoundTests.Played());
        Host.RunSeconds(1f);
        TextMeshPro caption = Caption();
        Assert.Equal("one", caption.text);
        Assert.Equal(4f, caption.fontSize);
        Assert.Equal(first.transform.position, caption.transform.position);
        Assert.Equal(0.5f, caption.alpha, 1);
        // Moving the object after the caption appears checks that the caption tracks it every
        // frame.
        first.transform.position = Vector3.zero;
        Host.RunSeconds(0.8f);
        Assert.Equal(1f, caption.alpha);
        Assert.Equal(Vector3.zero, caption.transform.position);
        Host.RunSeconds(0.4f);
        Assert.False(caption.gameObject.activeSelf);
        Host.RunSeconds(0.6f);
        Assert.True(caption.gameObject.activeSelf);
        Assert.Equal("two", caption.text);
        Assert.Equal(second.transform.position, caption.transform.position);

        // Adding TxSetRotationRemove hides the current caption between 0.45 s and 0.65 s later.
        new GameObject("Remover").AddComponent<TxSetRotationRemove>();
        Host.RunSeconds(0.45f);
        Assert.True(caption.gameObject.activeSelf);
        Host.RunSeconds(0.2f);
        Assert.False(caption.gameObject.activeSelf);
    }
}
