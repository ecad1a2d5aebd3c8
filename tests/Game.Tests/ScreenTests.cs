/*
 * Tests drive the intro, main menu, chapter picker, progress rules, credits and share scenes
 * without loading them. Each test starts from Host.Fresh(), builds the named objects the scene
 * script expects, and adds the script last. It then advances time with Host.Frame or Host.Run and
 * checks what changed: activeSelf, positions, alphas, PlayerPrefs keys, SceneManager.requested,
 * opened URLs, leaderboard scores and share calls. Buttons are wired by hand through Wire and
 * pressed with Click. Every test ends with Host.NoErrors().
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ScreenTests
{
    // The scenes wire each UI button's onClick to the script's buttonDown(obj); the tests do that
    // wiring themselves, then click with onClick.Invoke().
    static GameObject Wire(GameObject go, Action<GameObject> buttonDown)
    {
        // The listener captures go, so every button passes itself to buttonDown just as the
        // scene's onClick binding would. Invoke runs the listeners at once, so a test can assert
        // right after Click without running a frame.
        go.AddComponent<Button>().onClick.AddListener(() => buttonDown(go));
        return go;
    }
    static void Click(GameObject go) { go.GetComponent<Button>().onClick.Invoke(); }

    /// <summary>A said line as the intro and credits scenes hold it: hidden, text first, then its bubble.</summary>
    static GameObject Bubble(GameObject group, string name, string text)
    {
        // The order matters: the text child is made first and the "bc" sprite second. The whole
        // bubble starts inactive, so the scene script is the only thing that ever shows it.
        GameObject b = Host.Make(group, name);
        Host.Said(b, "text", text);
        Host.Make(b, "bc", typeof(SpriteRenderer));
        b.SetActive(false);
        return b;
    }

    /// <summary>
    /// Reading Graphic rather than Image lets the same helper measure Image and Text components
    /// alike.
    /// </summary>
    static float Alpha(GameObject go) { return go.GetComponent<Graphic>().color.a; }

    // ---- Intro ----

    [Fact]
    public void Intro_shows_bubbles_in_turn_moves_the_monk_and_goes_to_the_menu()
    {
        Host.Fresh();
        Host.Sound();
        // The flag is cleared here so the later assertion shows that the intro sets it before it
        // hands over to the menu.
        Main.start_an = false;
        GameObject pic = Host.Make("pic");
        GameObject monk = Host.Make(pic, "monk");
        Host.Make(monk, "body");
        Host.Make(monk, "eye");
        // The tooth starts hidden so that its later activeSelf check shows the intro switched it
        // on.
        Host.Make(monk, "tooth").SetActive(false);
        Host.Make("ding");
        GameObject lau0 = Host.Make("lau0");
        GameObject[] first = { Bubble(lau0, "0", "abcd"), Bubble(lau0, "1", "ab"), Bubble(lau0, "2", "ab") };
        // Groups lau1 to lau5 each hold one short bubble. Together they give the intro's later
        // stages something to show.
        for (int i = 1; i <= 5; i++) Bubble(Host.Make("lau" + i), "0", "ab");
        Host.Make("Flash", typeof(Flash)).GetComponent<Flash>().pic = pic.transform;

        Host.Frame();
        // One frame is enough for Flash to store 1 under the "flash" key and to show the first
        // bubble.
        Assert.Equal(1, PlayerPrefs.GetInt("flash"));
        Assert.True(first[0].activeSelf);
        // "abcd" at 0.5 s a letter plus two 1 s fades: the next bubble comes after 4 s.
        Host.Run(3.9f);
        Assert.False(first[1].activeSelf);
        Host.Run(0.2f);
        Assert.True(first[1].activeSelf);
        Assert.False(first[2].activeSelf);
        // The first group lasts 10 s; lau1 ("ab" at 0.15 s a letter: 2.3 s) then the monk climbs 7 in 2 s.
        Host.Run(10.2f);
        // At about 14.3 s the monk has risen to y 7, and the picture has moved to x 57 by then.
        Assert.Equal(7f, monk.transform.position.y, 3);
        Assert.Equal(57f, pic.transform.position.x, 3);
        Host.Run(17f);
        // About 31.3 s have passed, and the intro still has not asked for any scene.
        Assert.Empty(SceneManager.requested);
        Assert.True(monk.transform.Find("tooth").gameObject.activeSelf);
        Host.Run(4f);
        Assert.Equal(2f, monk.transform.position.y, 3);
        // After 4 more seconds the monk is back down at y 2, start_an is set and "Main" is the
        // only scene requested.
        Assert.True(Main.start_an);
        Assert.Equal(new[] { "Main" }, SceneManager.requested);
        Host.NoErrors();
    }

    // ---- Main menu ----

    static Main Menu(bool fromIntro)
    {
        Host.Fresh();
        Host.Sound();
        // Sound is switched on so the music source can be checked as playing.
        PlayerPrefs.SetInt("sound", 1);
        // fromIntro picks between the two starts under test: true means the animated entrance,
        // false means the layout snaps into place.
        Main.start_an = fromIntro;
        GameObject cav = Host.Make("Canvas");
        foreach (string n in new[] { "title", "brain_l", "brain_r", "play", "sound", "rate", "man", "ver" })
            Host.Make(cav, n, typeof(Image));
        Host.Make(cav, "play/text");
        Host.Make(cav, "sound/off");
        // Every element starts away from its resting place (off to the sides, low down, or with
        // play at zero scale), so any motion or snap can be measured.
        cav.transform.Find("title").localPosition = new Vector3(-800, 200, 0);
        cav.transform.Find("brain_l").localPosition = new Vector3(-800, 0, 0);
        cav.transform.Find("brain_r").localPosition = new Vector3(800, 0, 0);
        cav.transform.Find("sound").localPosition = new Vector3(-300, -400, 0);
        cav.transform.Find("rate").localPosition = new Vector3(300, -400, 0);
        cav.transform.Find("play").localScale = Vector3.zero;
        Main m = Host.Make("Main", typeof(Main)).GetComponent<Main>();
        // cav must be assigned before the first frame, because the script finds its children
        // through it.
        m.cav = cav.transform;
        foreach (string n in new[] { "play", "sound", "rate" }) Wire(cav.transform.Find(n).gameObject, m.buttonDown);
        return m;
    }

    [Fact]
    public void Main_menu_plays_the_entrance_after_the_intro_else_snaps_and_play_loads_the_chapters()
    {
        Main m = Menu(true);
        Transform cav = m.cav;
        Host.Run(2.5f);
        Assert.False(Main.start_an);
        float x = cav.Find("title").localPosition.x;
        // At 2.5 s the title is partway in while brain_l has not yet moved, so the entrance is
        // staggered. start_an has already been cleared.
        Assert.True(x > -800 && x < 0, "title slides in: " + x);
        Assert.Equal(-800f, cav.Find("brain_l").localPosition.x, 3);
        Host.Run(10f);
        Assert.Equal(0f, cav.Find("brain_l").localPosition.x, 3);
        Assert.Equal(-195f, cav.Find("rate").localPosition.y, 3);
        Assert.Equal(0.3f, cav.Find("play").localScale.x, 3);
        // By 12.5 s everything has settled: the brains sit at x 0, rate at y -195, play at scale
        // 0.3, and brain_r at alpha 1.5/25.5.
        Assert.Equal(1.5f / 25.5f, Alpha(cav.Find("brain_r").gameObject), 3);

        m = Menu(false);
        cav = m.cav;
        // Without the intro the layout is already in place by 2.3 s. Only play is still growing,
        // and it reaches 0.3 by 3.5 s.
        Host.Run(2.3f);
        Sound sound = Sound.instance;
        Assert.Equal(0f, cav.Find("title").localPosition.x, 3);
        Assert.Equal(0f, cav.Find("brain_r").localPosition.x, 3);
        Assert.Equal(-195f, cav.Find("sound").localPosition.y, 3);
        Assert.Equal(1.5f / 25.5f, Alpha(cav.Find("brain_l").gameObject), 3);
        Assert.True(cav.Find("play").localScale.x < 0.3f);
        Host.Run(1.2f);
        Assert.Equal(0.3f, cav.Find("play").localScale.x, 3);
        Assert.True(sound.auSources[2].isPlaying);

        // Pressing play stops music source 2 at once. Chapter is requested only between 1.9 s and
        // 2.2 s after the press.
        Click(cav.Find("play").gameObject);
        Assert.False(sound.auSources[2].isPlaying);
        Host.Run(1.9f);
        Assert.Empty(SceneManager.requested);
        Host.Run(0.3f);
        Assert.Equal(new[] { "Chapter" }, SceneManager.requested);
        Host.NoErrors();
    }

    [Fact]
    public void Main_menu_sound_mutes_and_unmutes_rate_opens_the_store_and_locked_presses_are_ignored()
    {
        Main m = Menu(false);
        GameObject snd = m.cav.Find("sound").gameObject, rate = m.cav.Find("rate").gameObject;
        // At 3.5 s the menu is settled and the half-second press lock is clear, and the "off"
        // marker is hidden because sound is on.
        Host.Run(3.5f);
        Sound s = Sound.instance;
        Assert.False(snd.transform.GetChild(0).gameObject.activeSelf);

        Click(snd);
        Assert.True(snd.transform.GetChild(0).gameObject.activeSelf);
        Assert.All(s.auSources, a => Assert.False(a.isPlaying));
        Assert.Equal(0, PlayerPrefs.GetInt("sound"));
        // While muted, soundAt(5) leaves source 0 silent.
        s.soundAt(5);
        Assert.False(s.auSources[0].isPlaying);
        // Inside the half-second lock, every press is ignored.
        Click(snd);
        Click(rate);
        Assert.True(snd.transform.GetChild(0).gameObject.activeSelf);
        Assert.Empty(Application.openedURLs);

        // After 0.6 s the lock has passed, and one press on rate opens exactly one store URL.
        Host.Run(0.6f);
        Click(rate);
        Assert.Single(Application.openedURLs);
        Assert.Contains("play.google.com", Application.openedURLs[0]);
        Host.Run(0.6f);
        Click(snd);
        Assert.False(snd.transform.GetChild(0).gameObject.activeSelf);
        // Unmuting hides "off" again, restarts music source 2 and stores 1 under "sound".
        Assert.True(s.auSources[2].isPlaying);
        Assert.Equal(1, PlayerPrefs.GetInt("sound"));
        Host.NoErrors();
    }

    // ---- Chapter picker ----

    static Chapter Picker()
    {
        Host.Fresh();
        Host.Sound();
        PlayerPrefs.SetInt("sound", 1);
        // A "rain" prefab is registered for the picker to use.
        Host.Prefab("rain");
        GameObject cav = Host.Make("Canvas", typeof(RectTransform));
        cav.GetComponent<RectTransform>().sizeDelta = new Vector2(1136, 640);
        Host.Make(cav, "flash", typeof(Image));
        Host.Make(cav, "flash/loading").SetActive(false);
        Host.Make(cav, "playingSet/sound/off");
        GameObject strip = Host.Make(cav, "chapters");
        for (int ch = 0; ch < 4; ch++)
            for (int i = 1; i <= 3; i++)
            {
                // Four chapters of three levels each, all tagged "level", each with a "no" Text
                // and a "title/name" Text.
                GameObject lv = Host.Make(strip, ch + "/levels/" + i, typeof(Image));
                lv.tag = "level";
                Host.Make(lv, "no", typeof(Text));
                Host.Make(lv, "title/name", typeof(Text));
            }
        Chapter c = Host.Make("Chapter", typeof(Chapter)).GetComponent<Chapter>();
        c.cav = cav.transform;
        c.chapters_obj = strip.transform;
        // The strip's Images are exactly the twelve level objects, so every level is wired. next
        // and pre are also stored on the component so their visibility can be checked.
        foreach (Transform lv in strip.GetComponentsInChildren<Image>().Select(i => i.transform)) Wire(lv.gameObject, c.buttonDown);
        Wire(cav.transform.Find("playingSet/sound").gameObject, c.buttonDown);
        c.next_obj = Wire(Host.Make(cav, "next"), c.buttonDown);
        c.pre_obj = Wire(Host.Make(cav, "pre"), c.buttonDown);
        Wire(Host.Make(cav, "back"), c.buttonDown);
        return c;
    }

    [Fact]
    public void Chapter_picker_locks_unopened_levels_pages_and_loads_the_chosen_level()
    {
        Chapter c = Picker();
        PlayerPrefs.SetInt("levelNob_0", 2);
        PlayerPrefs.SetString("pre_level", "0_1");
        PlayerPrefs.SetString("0_1", "p3");
        Host.Run(0.1f);
        Transform ch0 = c.chapters_obj.Find("0/levels"), ch3 = c.chapters_obj.Find("3/levels");
        // levelNob_0 = 2 opens levels 1 and 2 of chapter 0, and the locked third is renamed "-1".
        // Chapter 3 has no key and opens only its first level.
        Assert.Equal(new[] { "1", "2", "-1" }, ch0.Cast<Transform>().Select(t => t.name));
        Assert.Equal(new[] { "1", "-1", "-1" }, ch3.Cast<Transform>().Select(t => t.name));
        Assert.Equal("大嘴", ch0.GetChild(0).Find("title/name").GetComponent<Text>().text);
        Assert.False(c.pre_obj.activeSelf);
        Assert.True(c.next_obj.activeSelf);

        // A press on a locked "-1" level loads nothing and sets no "chapter" key.
        Click(ch0.GetChild(2).gameObject);
        Host.Run(0.5f);
        Assert.Empty(SceneManager.requested);
        Assert.False(PlayerPrefs.HasKey("chapter"));

        foreach (string b in new[] { "next", "next", "pre", "next", "next" })
        {
            Click(c.cav.Find(b).gameObject);
            Host.Run(0.6f);
        }
        // Three pages forward net (next, next, pre, next, next) leave the strip at x -3300, which
        // is 1100 a page. On the last page next is hidden and pre is shown.
        Assert.Equal(-3300f, c.chapters_obj.localPosition.x, 3);
        Assert.False(c.next_obj.activeSelf);
        Assert.True(c.pre_obj.activeSelf);

        // Choosing level 0 of chapter 3 stores chapter 3 and pre_level "3_0", removes the records
        // saved under the old pre_level "0_1" and sets portrait orientation. After 0.4 s it loads
        // Game4.
        Click(ch3.GetChild(0).gameObject);
        Assert.Equal(3, PlayerPrefs.GetInt("chapter"));
        Assert.Equal("3_0", PlayerPrefs.GetString("pre_level"));
        Assert.False(PlayerPrefs.HasKey("0_1"));
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        Host.Run(0.4f);
        Assert.Equal(new[] { "Game4" }, SceneManager.requested);
        Host.NoErrors();
    }

    [Fact]
    public void Chapter_picker_sound_toggles_back_goes_to_the_menu_and_all_chapters_passed_goes_to_the_end()
    {
        Chapter c = Picker();
        Host.Run(0.5f);
        GameObject snd = c.cav.Find("playingSet/sound").gameObject;
        Assert.True(Sound.instance.auSources[2].isPlaying);
        Click(snd);
        // In the picker two presses in a row both take effect, so there is no lock like the
        // menu's.
        Assert.False(Sound.instance.auSources[2].isPlaying);
        Assert.Equal(0, PlayerPrefs.GetInt("sound"));
        Click(snd);
        Assert.True(Sound.instance.auSources[2].isPlaying);
        Assert.Equal(1, PlayerPrefs.GetInt("sound"));
        Click(c.cav.Find("back").gameObject);
        Host.Frame();
        Assert.Equal(new[] { "Main" }, SceneManager.requested);

        c = Picker();
        // With chapter0 to chapter3 all set, choosing any open level starts a flash fade. After
        // about 0.3 s that leads to End instead of a level.
        for (int i = 0; i < 4; i++) PlayerPrefs.SetInt("chapter" + i, 1);
        Host.Run(1.9f);
        Click(c.chapters_obj.Find("0/levels/1").gameObject);
        Assert.Empty(SceneManager.requested);
        Assert.True(Alpha(c.cav.Find("flash").gameObject) > 0.5f);
        Host.Run(0.3f);
        Assert.Equal(new[] { "End" }, SceneManager.requested);
        Host.NoErrors();
    }

    [Fact]
    public void Chapter_picker_reports_the_sum_of_the_four_chapters_bests_to_the_leaderboard()
    {
        Picker();
        int[] bests = { 12, 5, 0, 30 };
        for (int i = 0; i < 4; i++) PlayerPrefs.SetInt("best" + (i + 1), bests[i]);
        Host.Frame();
        // 12 + 5 + 0 + 30 = 47 is posted to "bzAll" within the first frame.
        Assert.Equal(47, Social.scores["bzAll"]);
        Host.NoErrors();
    }

    // ---- Progress rules ----

    [Fact]
    public void Progress_rules_records_per_level_and_only_the_highest_open_level_opens_the_next()
    {
        Host.Fresh();
        Chapter.selectChapter = 0;
        Chapter.selectLevel = 2;
        // The name's number is selectLevel + 1, so level 2 gives "3-…".
        Assert.Equal("3-上芳谷", Chapter.getLevelName());
        Assert.False(Chapter.haveRecord("p3"));
        Chapter.record("p3");
        Chapter.record("p5");
        Chapter.record("p3");
        // Records are kept per "chapter_level" key as a comma list, and a repeated record is
        // stored only once.
        Assert.Equal("p3,p5", PlayerPrefs.GetString("0_2"));
        Assert.True(Chapter.haveRecord("p5"));
        Chapter.selectLevel = 1;
        Assert.False(Chapter.haveRecord("p3"));
        Chapter.selectLevel = 2;
        Chapter.clearRecord();
        Assert.False(Chapter.haveRecord("p3"));

        // Finishing the highest open level opens the next, drops its records and moves pre_level.
        PlayerPrefs.SetInt("levelNob_0", 3);
        PlayerPrefs.SetString("pre_level", "0_2");
        Chapter.record("p1");
        // selectLevel 2 equals levelNob_0 − 1, so it is the highest open level and passing it
        // raises the count to 4.
        Chapter.passNextLevel();
        Assert.Equal(4, Chapter.getLevelNob(0));
        Assert.Equal(3, Chapter.selectLevel);
        Assert.Equal("0_3", PlayerPrefs.GetString("pre_level"));
        Assert.False(PlayerPrefs.HasKey("0_2"));
        // Replaying an earlier level opens nothing but moves on the same way.
        Chapter.selectLevel = 1;
        PlayerPrefs.SetString("pre_level", "0_1");
        Chapter.record("p1");
        Chapter.passNextLevel();
        // Level 1 is below the highest open level, so the count stays at 4. selectLevel and
        // pre_level still advance and the old records are still removed.
        Assert.Equal(4, Chapter.getLevelNob(0));
        Assert.Equal(2, Chapter.selectLevel);
        Assert.Equal("0_2", PlayerPrefs.GetString("pre_level"));
        Assert.False(PlayerPrefs.HasKey("0_1"));
        // Up to 11 levels in chapter 0, 7 in the others.
        PlayerPrefs.SetInt("levelNob_0", 11);
        Chapter.selectLevel = 10;
        Chapter.passNextLevel();
        // At the cap of 11 in chapter 0, passing level 10 changes neither the count nor
        // selectLevel.
        Assert.Equal(11, Chapter.getLevelNob(0));
        Assert.Equal(10, Chapter.selectLevel);
        Chapter.selectChapter = 1;
        Chapter.selectLevel = 0;
        Chapter.passNextLevel();
        Assert.Equal(2, Chapter.getLevelNob(1));
        PlayerPrefs.SetInt("levelNob_1", 7);
        Chapter.selectLevel = 6;
        Chapter.passNextLevel();
        Assert.Equal(7, Chapter.getLevelNob(1));
        Assert.Equal("7-死蠢", Chapter.getLevelName());
        Host.NoErrors();
    }

    // ---- Credits ----

    [Fact]
    public void Credits_show_lines_in_turn_then_fade_in_thanks_and_wipe_the_progress()
    {
        Host.Fresh();
        Host.Sound();
        GameObject lau = Host.Make("lau0");
        GameObject l0 = Bubble(lau, "0", "abcd"), l1 = Bubble(lau, "1", "ab");
        SpriteRenderer thank = Host.Make("thank", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        thank.color = new Color(1, 1, 1, 0);
        PlayerPrefs.SetInt("levelNob_0", 5);
        Host.Make("End", typeof(End));

        Host.Run(0.1f);
        Assert.True(l0.activeSelf);
        Assert.False(l1.activeSelf);
        // "abcd" at 0.3 s a letter plus two 1 s fades: 3.2 s; "ab": 2.6 s; the wipe comes 5 s later.
        Host.Run(3.2f);
        Assert.True(l1.activeSelf);
        Host.Run(7.4f);
        // The trace runs like this: l1 appears at 3.3 s, and the two lines end at 3.2 + 2.6 = 5.8
        // s. The wipe is due at 10.8 s, so at 10.7 s the progress is still there and thank is
        // still transparent.
        Assert.True(PlayerPrefs.HasKey("levelNob_0"));
        Assert.Equal(0f, thank.color.a);
        Host.Run(0.2f);
        Assert.False(PlayerPrefs.HasKey("levelNob_0"));
        Host.Run(2.1f);
        // The wipe has happened by 10.9 s, and thank is fully opaque by 13.0 s.
        Assert.Equal(1f, thank.color.a, 3);
        Host.NoErrors();
    }

    // ---- Share ----

    [Fact]
    public void Share_hands_text_image_and_address_with_the_type_of_the_system_language()
    {
        Host.Fresh();
        Application.systemLanguage = SystemLanguage.ChineseSimplified;
        Chapter.showShare();
        Application.systemLanguage = SystemLanguage.English;
        Chapter.showShare();
        string url = Game.getAppUrl_str(), img = Application.streamingAssetsPath + "/shareImg.png";
        // The first value is the language type: 0 for Simplified Chinese and 1 for English. The
        // text, image path and app address are the same in both calls.
        Assert.Equal(new object[] { 0, Game.getShare_text(), img, url }, SharePluginiOS.shared[0]);
        Assert.Equal(new object[] { 1, Game.getShare_text(), img, url }, SharePluginiOS.shared[1]);
        // The share text ends with the app address itself.
        Assert.EndsWith(url, Game.getShare_text());
        Host.NoErrors();
    }
}
