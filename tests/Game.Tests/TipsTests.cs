/*
 * Builds a minimal Tips scene by hand, then drives it with taps and elapsed time. Scene must run
 * first, since it resets the host, sets the chapter selection and creates every object Tips reads.
 * The test then records a level, taps until the brain is empty and the hint arrives, and clicks
 * either back or the hint to check the delayed scene change.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TipsTests
{
    /// <summary>The "Tips" scene as it is entered from a chapter's level, with the hint picture registered.</summary>
    static Tips Scene(int chapter, int level, string hintPath)
    {
        Host.Fresh();
        Host.Sound();
        Chapter.selectChapter = chapter;
        Chapter.selectLevel = level;
        Host.Prefab("rain");
        GameObject hint = Host.Prefab(hintPath);
        hint.AddComponent<Image>();
        // The hint prefab gets an Image and a Button so the test can click it at the end, as the
        // alternative to the back button.
        hint.AddComponent<Button>();

        GameObject cav = Host.Make("Canvas", typeof(RectTransform), typeof(Canvas));
        cav.GetComponent<RectTransform>().sizeDelta = new Vector2(1136, 640);
        Host.Make(cav, "back", typeof(Image), typeof(Button));
        Host.Make(cav, "Text", typeof(Text));
        GameObject white = Host.Make(cav, "white", typeof(Image));
        // White starts fully transparent, and its alpha rising above 0.5 later is how the test
        // sees the fade before the scene change.
        white.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        Host.Make(white, "0").SetActive(false);
        Host.Make(white, "1").SetActive(false);
        // The light starts disabled and is expected to be enabled only once the brain has no
        // children left.
        Host.Make("light", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().enabled = false;
        GameObject tor = Host.Make("tor");
        GameObject brain = Host.Make("brain");
        Host.Make(brain, "0");
        Host.Make(brain, "1");

        Tips tips = Host.Make("Tips", typeof(Tips)).GetComponent<Tips>();
        // Index 0 is the figure whose x position the test reads.
        tips.tors = new[] { tor.transform, Host.Make(tor, "leg_l").transform, Host.Make(tor, "leg_r").transform, Host.Make(tor, "turn").transform };
        tips.brain = brain.transform;
        tips.cav = cav.transform;
        // The scene wires the back button's onClick to OnButtonDown(back); the test does that wiring.
        Transform back = cav.transform.Find("back");
        back.GetComponent<Button>().onClick.AddListener(() => tips.OnButtonDown(back));
        return tips;
    }

    /// <summary>One tap at a screen height, then the finger is lifted for a frame.</summary>
    static void Tap(float y)
    {
        // The y value decides the effect: 500 leaves the figure still, while 100 moves it.
        Host.TouchScreen(new Vector2(500, y));
        Host.Frame();
    }

    [Theory]
    [InlineData(0, 4, "p3", "tips1/4_1", false, "Game1")]
    [InlineData(1, 1, "lau5", "tips2/1_1", true, "Game2")]
    public void Taps_below_walk_the_figure_each_return_removes_a_brain_then_the_hint_leads_back(
        int chapter, int level, string record, string hintPath, bool viaBack, string scene)
    {
        Tips tips = Scene(chapter, level, hintPath);
        // A record of the level picks that chapter's second hint picture.
        Chapter.record(record);
        Host.Run(0.6f);
        Assert.True(Sound.instance.auSources[2].isPlaying);
        Transform tor = tips.tors[0], brain = tips.brain;

        Tap(500);
        Assert.Equal(0f, tor.position.x);
        Tap(100);
        Assert.Equal(0.5f, tor.position.x, 3);
        // 15 units right in 0.5 steps, back to -1, and the next tap at the left end takes a brain item.
        for (int i = 0; i < 61; i++) Tap(100);
        // After the first tap brings the figure to 0.5, 29 taps reach 15 and 32 more come back to
        // -1, which makes 61 in all.
        Assert.Equal(-1f, tor.position.x, 3);
        Assert.Equal(2, brain.childCount);
        Tap(100);
        Host.Run(1.1f);
        Assert.Equal(1, brain.childCount);
        Assert.False(GameObject.Find("light").GetComponent<SpriteRenderer>().enabled);

        // The cap of 64 taps keeps the loop finite if a brain item is never taken, and the loop
        // ends as soon as the brain is empty.
        for (int i = 0; i < 64 && brain.childCount > 0; i++) Tap(100);
        Host.Run(1.1f);
        Assert.Equal(0, brain.childCount);
        Assert.True(GameObject.Find("light").GetComponent<SpriteRenderer>().enabled);
        Host.Run(2f);
        GameObject hint = GameObject.Find("tipBc");
        Assert.NotNull(hint);
        Assert.Equal(tips.cav, hint.transform.parent);
        // Chapter 1 shows its hint at 0.8 scale, and the other chapter at full size.
        Assert.Equal(chapter == 1 ? 0.8f : 1f, hint.transform.localScale.x);
        Host.Run(1.1f);
        Assert.Equal(0f, hint.transform.localPosition.y, 3);

        Click(viaBack ? tips.cav.Find("back").gameObject : hint);
        Host.Run(0.4f);
        // At 0.4 s no scene has been requested while white fades in, and 0.2 s later exactly one
        // request is expected, for the chapter's game scene.
        Assert.Empty(SceneManager.requested);
        Assert.True(tips.cav.Find("white").GetComponent<Image>().color.a > 0.5f);
        Host.Run(0.2f);
        Assert.Equal(new[] { scene }, SceneManager.requested);
        Host.NoErrors();
    }

    /// <summary>
    /// Invokes onClick directly, without going through pointer input.
    /// </summary>
    static void Click(GameObject go) { go.GetComponent<Button>().onClick.Invoke(); }
}
