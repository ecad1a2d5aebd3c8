/*
 * Builds the Game1 scene one object at a time, using the names and hierarchy that Game0, Player0,
 * InputManager0 and Gui0 look up. It then drives the scene frame by frame through Host and checks
 * prefs, UI state and scene requests. Scene sets the chapter, the level and the Game flags before
 * the first frame runs any Start, so a test can still set prefs after calling it. LevelPrefab,
 * Dialogue and Ground add only the level content a test needs. WalkOff, Die, Click and Move take
 * the place of the player's input. Every test ends with Host.NoErrors, so a logged error fails it
 * even when all asserts pass.
 */
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Chapter 1 (scene "Game1", chapter index 0): the Game0 family as the scene joins it.</summary>
public class Chapter1Tests
{
    // ---- the scene "Game1", built as the scripts look it up ----
    GameObject cav, end, player, playerBts;

    // Objects of the scene; PlayerPrefs may be set after this, since Start runs on the first frame.
    void Scene(int level)
    {
        Host.Fresh();
        // Chapter 1 is index 0 and levels count from zero, so Scene(10) appears as level 11 in the
        // title and score texts.
        Chapter.selectChapter = 0;
        Chapter.selectLevel = level;
        // With Game.test off, the time-of-day gates in the scripts stay in force.
        Game.test = false;
        Game.showAd = true;
        // Start awards medal 5 between 02:00 and 05:59 local time; the tests keep it earned.
        PlayerPrefs.SetInt("mask5", 1);
        Host.Sound();

        cav = Host.Make("cav");
        cav.AddComponent<RectTransform>().sizeDelta = new Vector2(1136, 640);
        // Buttons made by Button send their clicks to InputManager0, so Click follows the same
        // path as a tap on that button.
        Button(Host.Make(cav, "playingSet/sound"));
        Host.Make(cav, "playingSet/sound/off");
        Host.Make(cav, "title/name", typeof(Text));
        foreach (string b in new[] { "0", "1", "2" }) Host.Make(cav, "buttons/" + b);
        Button(Host.Make(cav, "tipBt"));
        Host.Make(cav, "tipBt/-1");
        Button(Host.Make(cav, "tipMan"));
        Host.Make(cav, "tipMan/Text", typeof(Text));
        // tipMan starts hidden; the tip button is expected to show it and pause the game.
        cav.transform.Find("tipMan").gameObject.SetActive(false);
        Host.Make(cav, "white", typeof(Image)).SetActive(false);
        Host.Make(cav, "maskBc/img", typeof(Image));
        Host.Make(cav, "maskBc/nob", typeof(Text));
        Button(Host.Make(cav, "maskBt"));
        Button(Host.Make(cav, "back"));

        end = Host.Make(cav, "end");
        GameObject endBc = Host.Make(end, "endBc", typeof(Image));
        // end holds endBc as child 0 and bc as child 1. The death and medal tests read them by
        // index, so this order must not change.
        Host.Make(end, "bc", typeof(Image)).SetActive(false);
        foreach (string b in new[] { "ad", "redo", "help", "share", "rate", "gameCenter", "hide" }) Button(Host.Make(endBc, b));
        Host.Make(endBc, "cat", typeof(Image));
        Host.Make(endBc, "man0");
        Host.Make(endBc, "man1/a/said", typeof(Text));
        Host.Make(endBc, "brain/b");
        Host.Make(endBc, "score", typeof(Text));
        // endBc starts hidden; after a death it is expected to appear and slide to local x 0.
        endBc.SetActive(false);

        playerBts = Host.Make(cav, "playerBts");
        // Each move button gets a Buttonlistener0 for Host.Down, Up, Enter and Exit to drive. The
        // walk tests show that 0 walks left, 1 walks right and 2 jumps.
        foreach (string b in new[] { "0", "1", "2" }) Host.Make(playerBts, b, typeof(Image), typeof(Buttonlistener0));

        // screen is the fade sprite that the pass scene raises to full alpha, and lostObj/lost is
        // the overlay shown after a death. Both start inactive.
        GameObject screen = Host.Make("screen", typeof(SpriteRenderer));
        screen.SetActive(false);
        Host.Make("lostObj/lost").SetActive(false);

        // Gui0 and InputManager0 receive here the references the scene would set in the inspector.
        Gui0 gui = Host.Make("gui", typeof(Gui0)).GetComponent<Gui0>();
        gui.endObj = end;
        InputManager0 im = Host.Make("input", typeof(InputManager0)).GetComponent<InputManager0>();
        im.cav = cav.transform;
        im.buttons = cav.transform.Find("buttons").gameObject;

        // The player and its probes: 0 and 1 at the feet (jump), 2 and 3 in front (walls).
        player = Host.Make("player", typeof(Animator), typeof(Rigidbody2D));
        Host.Make(player, "up0").transform.localPosition = new Vector3(-0.3f, -1);
        Host.Make(player, "up1").transform.localPosition = new Vector3(0.3f, -1);
        Host.Make(player, "side0").transform.localPosition = new Vector3(0.5f, 0.5f);
        Host.Make(player, "side1").transform.localPosition = new Vector3(0.5f, -0.5f);
        // Player0 is added only after its four probe children exist.
        player.AddComponent<Player0>();

        // Game0 is created last and given every object it drives. Its Start runs on the first Host
        // frame and loads the prefab level{selectLevel}_0 under a new root named "level", which is
        // what the Level helper finds.
        Game0 game = Host.Make("game", typeof(Game0)).GetComponent<Game0>();
        game.player = player.GetComponent<Player0>();
        game.cav = cav.transform;
        game.end_bc = endBc.transform;
        game.score_lab = endBc.transform.Find("score").GetComponent<Text>();
        game.maskNob = cav.transform.Find("maskBc/nob").GetComponent<Text>();
        game.screen_sp = screen;
        game.playerBts = playerBts;
    }

    // A UI button wired as the scene wires it: onClick calls InputManager0.OnButtonDown(itself).
    static void Button(GameObject go)
    {
        go.AddComponent<Image>();
        // The lambda captures go, so each button reports itself. InputManager0.instance must exist
        // when the click happens; Scene creates it before any Click.
        go.AddComponent<Button>().onClick.AddListener(() => InputManager0.instance.OnButtonDown(go));
    }
    /// <summary>
    /// Click calls onClick directly, with no raycast, so it also reaches buttons that are hidden or
    /// covered, such as the end-panel buttons before any death.
    /// </summary>
    void Click(string path) { cav.transform.Find(path).GetComponent<Button>().onClick.Invoke(); }
    GameObject Move(string name) { return playerBts.transform.Find(name).gameObject; }
    /// <summary>
    /// A redo creates a new "level" root, which is why the redo test compares roots with NotSame.
    /// </summary>
    static GameObject Level() { return GameObject.Find("level"); }

    // A level prefab "level{n}_0" with the given children.
    static GameObject LevelPrefab(int n, params string[] children)
    {
        // level{n}_0 is the name Game0 loads for chapter 0, level n; with n = 10 its "man" child
        // appears under the level root.
        GameObject go = Host.Prefab("level" + n + "_0");
        foreach (string c in children) Host.Make(go, c);
        return go;
    }

    // A dialogue "name" under parent with one line: text and bubble, as showSaid reads them.
    static void Dialogue(GameObject parent, string name, string text)
    {
        // showSaid reads a line as its text plus a bubble renderer next to it under "line".
        Host.Said(parent, name + "/line/text", text);
        Host.Make(parent, name + "/line/bubble", typeof(SpriteRenderer));
    }

    // A ground box on the "ground" layer at a world point.
    static GameObject Ground(float x, float y, float w, float h)
    {
        // The box gets both the ground tag and the ground layer that level ground has, because the
        // player's feet probes stand on these boxes and its side probes stop at them.
        GameObject g = new GameObject("ground") { tag = "ground", layer = LayerMask.NameToLayer("ground") };
        g.transform.position = new Vector3(x, y);
        g.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        return g;
    }

    // Holds "1" until the player has crossed the right screen edge and the level is left.
    void WalkOff()
    {
        // Both loops stop after 1000 frames, so a level that never unlocks or never ends fails the
        // asserts that follow instead of hanging the run. This first loop waits until the move
        // panel is visible, that is, until input is unlocked.
        for (int i = 0; i < 1000 && !playerBts.activeSelf; i++) Host.Frame();
        Host.Down(Move("1"));
        // The hold on "1" lasts until Game0.state leaves playing, which happens when the level is
        // left at the right edge.
        for (int i = 0; i < 1000 && Game0.state == Game0.States.playing; i++) Host.Frame();
        Host.Up(Move("1"));
    }

    void Die(string layer = "Default")
    {
        // The obs_ tag marks the object as deadly. The layer name also keeps its own death count:
        // Die("ding") raises the "ding" pref from 0 to 1.
        GameObject obs = new GameObject("spike") { tag = "obs_", layer = LayerMask.NameToLayer(layer) };
        // SendMessage calls Player0's collision handler at once, without physics, so death prefs
        // can be checked on the very next line.
        player.SendMessage("OnCollisionEnter2D", new Collision2D(obs));
    }

    // ---- jobs ----

    [Fact]
    public void Start_loads_the_selected_level_with_its_title_score_and_sound_setting()
    {
        Scene(10);
        LevelPrefab(10, "man");
        PlayerPrefs.SetInt("best1", 42);
        PlayerPrefs.SetInt("sound", 0);
        // One tenth of a second is enough for Start, which runs on the first frame, to read best1
        // and sound.
        Host.Run(0.1f);

        Assert.Equal("man", Level().transform.GetChild(0).name);
        // Level index 10 is shown as 11. The score text adds the best1 value, 42, followed by
        // "mm".
        Assert.Equal("11-如花", cav.transform.Find("title/name").GetComponent<Text>().text);
        Assert.Equal("第11关  脑洞:42mm", Game0.instance.score_lab.text);
        // With sound at 0, the off marker under the sound button is shown.
        Assert.True(cav.transform.Find("playingSet/sound/off").gameObject.activeSelf);
        Assert.Equal(Game0.States.playing, Game0.state);
        Assert.Equal(10, Game0.levelNo);
        Host.NoErrors();
    }

    [Fact]
    public void Held_buttons_walk_and_jump_the_player_until_a_wall_or_a_lock()
    {
        Scene(1);
        LevelPrefab(1);
        Host.Run(0.5f);
        Transform p = player.transform;
        float x0 = p.position.x;

        Host.Down(Move("1"));
        Host.Run(0.2f);
        float x1 = p.position.x;
        // The player must cover more than 0.3 units in 0.2 s. After the release, x must stay
        // exactly at x1, with no drift.
        Assert.True(x1 > x0 + 0.3f, "walked right " + x0 + " -> " + x1);
        Host.Up(Move("1"));
        Host.Run(0.2f);
        Assert.Equal(x1, p.position.x);

        // A wall just ahead stops the walk.
        Ground(x1 + 1.5f, 0, 1, 6);
        Host.Down(Move("1"));
        Host.Run(1f);
        float stop = p.position.x;
        Assert.True(stop < x1 + 1.5f - 0.5f && stop > x1, "stopped at " + stop);
        Host.Run(0.3f);
        Assert.Equal(stop, p.position.x);
        Host.Up(Move("1"));

        Host.Down(Move("0"));
        Host.Run(0.2f);
        Host.Up(Move("0"));
        Assert.True(p.position.x < stop - 0.3f);
        // Walking left flips the player, so localScale.x becomes negative.
        Assert.True(p.localScale.x < 0);

        // No jump in the air; from the ground the jump sets the upward speed and its animation.
        Host.Down(Move("2"));
        Host.Run(0.1f);
        Host.Up(Move("2"));
        // With no ground under the feet probes, the jump is refused and the velocity stays zero.
        Assert.Equal(Vector2.zero, player.GetComponent<Rigidbody2D>().velocity);
        Ground(p.position.x, p.position.y - 0.75f, 4, 0.5f); // its top just above the feet probes
        Host.Down(Move("2"));
        Host.Frame();
        Host.Up(Move("2"));
        // Holding "2" for one frame is enough: the upward speed of 8.5 and the jump animation
        // start at once.
        Assert.Equal(8.5f, player.GetComponent<Rigidbody2D>().velocity.y);
        Assert.Equal("jump", player.GetComponent<Animator>().state);
        Assert.True(Player0.instance.isJumping);

        // While the screen is locked nothing moves.
        float x2 = p.position.x;
        // The 0.5 s hold falls inside the lock, so x must not change.
        InputManager0.lockScreen(1);
        Host.Down(Move("1"));
        Host.Run(0.5f);
        Host.Up(Move("1"));
        Assert.Equal(x2, p.position.x);
        Host.NoErrors();
    }

    [Fact]
    public void Walking_off_the_right_edge_plays_the_pass_scene_and_opens_the_next_level_once()
    {
        Scene(1);
        LevelPrefab(1);
        LevelPrefab(2, "p2", "p3", "p8");
        Dialogue(Host.Prefab("pass1"), "lau0", "ok");
        // The texture for masks/mask3 lets the medal earned on this first pass be shown.
        Resources.Register("masks/mask3", new Texture2D(2, 2));
        // levelNob_0 starts at 2 and must become 3 after level 1 is passed. In the replay below it
        // starts at 5 and must stay 5.
        PlayerPrefs.SetInt("levelNob_0", 2);
        Host.Run(0.5f);
        WalkOff();
        // GameObject.Find returns only active objects, so finding "screen" shows that the pass
        // turned the fade sprite on.
        GameObject screen = GameObject.Find("screen");
        Assert.NotNull(screen);
        Host.Run(0.6f);
        // The fade sprite reaches full alpha 0.6 s into the pass scene.
        Assert.Equal(1f, screen.GetComponent<Renderer>().material.color.a);
        Assert.NotNull(GameObject.Find("pass"));
        // 15 s covers the pass dialogue and the fade back out. At the end, level 2 (the one with
        // p8) is loaded and the fade sprite is inactive again.
        Host.Run(15);

        Assert.NotNull(Level().transform.Find("p8"));
        Assert.Equal(2, Game0.levelNo);
        Assert.Equal(3, PlayerPrefs.GetInt("levelNob_0"));
        Assert.Equal(1, PlayerPrefs.GetInt("mask3"));
        Assert.False(screen.activeSelf);
        Assert.Equal(Game0.States.playing, Game0.state);
        Host.NoErrors();

        // Replaying an older level whose pass scene was seen goes straight on and opens nothing.
        Scene(1);
        LevelPrefab(1);
        LevelPrefab(2, "p2", "p3", "p8");
        PlayerPrefs.SetInt("levelNob_0", 5);
        Chapter.record("pass");
        Host.Run(0.5f);
        WalkOff();
        // Without the pass scene, 1.2 s is enough to reach level 2.
        Host.Run(1.2f);
        Assert.NotNull(Level().transform.Find("p8"));
        Assert.Equal(5, PlayerPrefs.GetInt("levelNob_0"));
        Host.NoErrors();
    }

    [Fact]
    public void Touching_an_obstacle_counts_the_death_shows_the_end_panel_and_redo_reloads_the_level()
    {
        Scene(10);
        LevelPrefab(10);
        PlayerPrefs.SetInt("best1", 3);
        Host.Run(0.5f);
        GameObject level = Level();
        // A death on the ding layer raises both the level's count, dieNo_l10, and the layer's
        // count, ding.
        Die("ding");
        Assert.Equal(1, PlayerPrefs.GetInt("dieNo_l10"));
        Assert.Equal(1, PlayerPrefs.GetInt("ding"));
        Host.Run(0.6f);
        // The loss overlay appears 0.6 s after the death. It is reached with GetChild because Find
        // would not return an inactive object.
        Assert.True(GameObject.Find("lostObj").transform.GetChild(0).gameObject.activeSelf);
        Host.Run(1.5f);
        Transform endBc = end.transform.GetChild(0);
        Assert.True(endBc.gameObject.activeSelf);
        // At 2.1 s endBc is shown at x 0. best1 has gone from 3 to 4, and the score text shows the
        // new value.
        Assert.Equal(0f, endBc.localPosition.x);
        Assert.Equal(4, PlayerPrefs.GetInt("best1"));
        Assert.Equal("第11关  脑洞:4mm", Game0.instance.score_lab.text);
        Assert.Equal(Game0.States.end, Game0.state);

        Host.Run(2);
        Click("end/endBc/redo");
        Host.Run(1.1f);
        // Redo moves bc (child 1) to x 1995, hides endBc, loads a new level root and puts the
        // player back at (-3.7, -1.9).
        Assert.Equal(1995f, end.transform.GetChild(1).localPosition.x);
        Assert.False(endBc.gameObject.activeSelf);
        Assert.NotSame(level, Level());
        Assert.Equal(Game0.States.playing, Game0.state);
        Assert.Equal(new Vector3(-3.7f, -1.9f), player.transform.position);
        Host.NoErrors();
    }

    [Fact]
    public void Tips_pause_the_game_and_a_finished_video_shows_the_hint_picture()
    {
        Scene(1);
        LevelPrefab(1);
        // The hint page prefab tips1/1_0 has a "pic" child and a Button on the page itself. Its
        // copy appears under cav as tipBc, and Click("tipBc") later invokes that Button.
        Host.Make(Host.Prefab("tips1/1_0"), "pic", typeof(Image)).transform.parent.gameObject.AddComponent<Button>();
        Chapter.record("lau1");
        Host.Run(0.5f);
        Click("tipBt");
        Assert.True(cav.transform.Find("tipMan").gameObject.activeSelf);
        Assert.Equal("有没有发觉?\n上吊后还可以..", cav.transform.Find("tipMan/Text").GetComponent<Text>().text);
        Assert.Equal(0f, Time.timeScale);
        Click("tipMan");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(cav.transform.Find("tipMan").gameObject.activeSelf);

        // A skipped video gives no hint; the button is gone until the next end panel.
        Die();
        Host.Run(4);
        // Advertisement.result sets the outcome that the next rewarded video reports.
        Advertisement.result = ShowResult.Skipped;
        Click("end/endBc/ad");
        Host.Run(2.5f);
        Assert.Null(cav.transform.Find("tipBc"));
        Assert.False(cav.transform.Find("end/endBc/ad").gameObject.activeSelf);

        Click("end/endBc/redo");
        Host.Run(1.5f);
        Die();
        Host.Run(4);
        Advertisement.result = ShowResult.Finished;
        Click("end/endBc/ad");
        // Both videos are recorded, the skipped one first, which is why the list has two entries.
        Assert.Equal(new[] { "rewardedVideo", "rewardedVideo" }, Advertisement.shows);
        Host.Run(1.1f);
        // 1.1 s after a finished video, the hint page is shown as tipBc with its pic. Clicking it
        // a second later removes it within 1.1 s.
        Assert.NotNull(cav.transform.Find("tipBc/pic"));
        Host.Run(1);
        Click("tipBc");
        Host.Run(1.1f);
        Assert.Null(cav.transform.Find("tipBc"));

        Click("end/endBc/help");
        // The help button asks for the Tips scene.
        Assert.Equal("Tips", SceneManager.requested.Last());
        Host.NoErrors();
    }

    [Fact]
    public void Every_seventh_count_shows_the_interstitial_and_medals_are_awarded_once_and_listed()
    {
        Scene(10);
        LevelPrefab(10);
        GameObject marks = Host.Prefab("marks");
        // The medal list has 30 images, all black. Opening it must turn earned medals white and
        // leave the others black.
        for (int i = 0; i < 30; i++) Host.Make(marks, "list/" + i, typeof(Image)).GetComponent<Image>().color = Color.black;
        Host.Make(marks, "back", typeof(Button));
        Resources.Register("masks/mask2", new Texture2D(2, 2));
        Resources.Register("masks/mask4", new Texture2D(2, 2));
        // With best1 at 6, the next death is the 7th count, so passNo becomes 7 and one
        // interstitial is shown. The death after that makes 8 and shows none.
        PlayerPrefs.SetInt("best1", 6);
        PlayerPrefs.SetInt("ding", 30);
        Host.Run(0.5f);

        // The 30th death on nails earns medal 2; a second medal within 10 s is refused.
        Die();
        Assert.Equal(1, PlayerPrefs.GetInt("mask2"));
        Assert.Equal(1, PlayerPrefs.GetInt("maskNo"));
        Assert.Equal("1", Game0.instance.maskNob.text);
        // showMask refuses a medal given less than 10 s after the previous one. Medal 4 is refused
        // at 0 s, granted at 10.5 s (maskNo becomes 2), then refused again because it is already
        // earned.
        Assert.False(Game0.instance.showMask(4));
        Host.Run(9.5f);
        Assert.Equal(7, Game0.instance.passNo);
        Assert.Equal(1, InterstitialAd.shows);
        Host.Run(1);
        Assert.True(Game0.instance.showMask(4));
        Assert.Equal(2, PlayerPrefs.GetInt("maskNo"));
        Assert.False(Game0.instance.showMask(4));

        // Waiting 6.1 s lets the medal display close before maskBt opens the list, which appears
        // under cav as marks(Clone).
        Host.Run(6.1f);
        Click("maskBt");
        Transform list = cav.transform.Find("marks(Clone)/list");
        Assert.Equal(Color.white, list.GetChild(2).GetComponent<Image>().color);
        Assert.Equal(Color.white, list.GetChild(4).GetComponent<Image>().color);
        Assert.Equal(Color.black, list.GetChild(3).GetComponent<Image>().color);

        // The 8th count shows none.
        Host.Run(1.1f);
        Click("end/endBc/redo");
        Host.Run(1.5f);
        Die();
        Host.Run(4);
        Assert.Equal(8, Game0.instance.passNo);
        Assert.Equal(1, InterstitialAd.shows);
        Host.NoErrors();
    }

    [Fact]
    public void Sound_share_rate_and_back_buttons_do_their_part()
    {
        Scene(1);
        LevelPrefab(1);
        Resources.Register("masks/mask11", new Texture2D(2, 2));
        // With sound at 1, the off marker starts hidden; each click on the sound button flips both
        // the marker and the pref.
        PlayerPrefs.SetInt("sound", 1); // as the boot scene leaves it
        Host.Run(0.5f);
        GameObject off = cav.transform.Find("playingSet/sound/off").gameObject;
        Assert.False(off.activeSelf);
        Click("playingSet/sound");
        Assert.True(off.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("sound"));
        Click("playingSet/sound");
        Assert.False(off.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("sound"));

        Click("end/endBc/share");
        // Share passes the game's share text as the second element of the recorded call.
        Assert.Equal(Game.getShare_text(), SharePluginiOS.shared.Single()[1]);
        // The 1.1 s wait lets the short input lock after share end before rate is clicked. Rate
        // opens a Play store address and earns medal 11.
        Host.Run(1.1f);
        Click("end/endBc/rate");
        Assert.Contains("play.google.com", Application.openedURLs.Single());
        Assert.Equal(1, PlayerPrefs.GetInt("mask11"));

        Click("back");
        // back asks for the Chapter scene, and the request is seen after one frame.
        Host.Frame();
        Assert.Equal("Chapter", SceneManager.requested.Single());
        Host.NoErrors();
    }

    [Fact]
    public void On_level_one_a_touch_reaches_the_tapped_object_once_per_touch()
    {
        Scene(1);
        // The world-space sound/off object lies under level 1's "sound" object, which sits at (2,
        // 1) and is made touchable.
        GameObject button = Host.Make(LevelPrefab(1), "sound/off");
        button.SetActive(false);
        button.transform.parent.position = new Vector3(2, 1);
        Host.Touchable(button.transform.parent.gameObject);
        Host.Run(0.5f);
        GameObject off = Level().transform.Find("sound/off").gameObject;

        // The touch at (-2, 1) misses. The one at (2, 1) shows off. The one at (2.3, 1.3) lands on
        // the same object and hides off again, so each touch toggles it once.
        Host.Touch(new Vector3(-2, 1), 2);
        Host.Frame();
        Assert.False(off.activeSelf);
        Host.Touch(new Vector3(2, 1), 3);
        Assert.True(off.activeSelf);
        Host.Frame();
        Host.Touch(new Vector3(2.3f, 1.3f));
        Assert.False(off.activeSelf);
        Host.NoErrors();
    }

    [Fact]
    public void Finishing_the_last_level_marks_the_chapter_and_returns_to_the_chapter_scene()
    {
        Scene(10);
        LevelPrefab(10);
        // Levels 11 to 13 each have one lau0 line. Level 14 has two lines plus hidden parts that
        // its ending shows, including end_pic with its own line.
        for (int n = 11; n <= 13; n++) Dialogue(LevelPrefab(n), "lau0", "hi");
        GameObject last = LevelPrefab(14, "cloud", "m1", "bc", "end_pic");
        Dialogue(last, "lau0", "a");
        Dialogue(last, "lau1", "b");
        Dialogue(last.transform.Find("end_pic").gameObject, "lau", "end");
        foreach (string c in new[] { "m1", "bc", "end_pic" }) last.transform.Find(c).gameObject.SetActive(false);
        // With the pass scene recorded as seen, each walk-off goes straight on to the next level,
        // as in the replay case above.
        PlayerPrefs.SetInt("levelNob_0", 11);
        Chapter.record("pass");
        Host.Run(0.5f);
        for (int n = 11; n <= 14; n++)
        {
            WalkOff();
            Host.Run(0.6f);
            // Each walk-off plus 0.6 s raises levelNo by one: 11, 12, 13, 14.
            Assert.Equal(n, Game0.levelNo);
        }
        // 20 s into the ending, end_pic is shown and no scene has been asked for yet. Five seconds
        // later chapter0 is set to 1 and Chapter is asked for exactly once.
        Host.Run(20);
        Assert.True(Level().transform.Find("end_pic").gameObject.activeSelf);
        Assert.Empty(SceneManager.requested);
        Host.Run(5);
        Assert.Equal(1, PlayerPrefs.GetInt("chapter0"));
        Assert.Equal("Chapter", SceneManager.requested.Single());
        Host.NoErrors();
    }

    // ---- rules the jobs rest on ----

    [Fact]
    public void Input_waits_for_the_lock_the_level_and_the_left_screen_edge()
    {
        Scene(10);
        GameObject worldOff = Host.Make(LevelPrefab(10), "sound/off");
        worldOff.SetActive(false);
        Host.Touchable(worldOff.transform.parent.gameObject);
        PlayerPrefs.SetInt("sound", 1);
        Host.Run(0.5f);
        // Level 10 polls no touches.
        Host.Touch(Vector3.zero);
        Host.Frame();
        Assert.False(Level().transform.Find("sound/off").gameObject.activeSelf);

        // While locked the sound button still answers, share does not.
        InputManager0.lockScreen(1);
        Click("playingSet/sound");
        Assert.True(cav.transform.Find("playingSet/sound/off").gameObject.activeSelf);
        Click("end/endBc/share");
        Assert.Empty(SharePluginiOS.shared);
        // The 1.1 s wait lets the lock from lockScreen(1) end before the walk.
        Host.Run(1.1f);

        // A finger sliding from "1" onto "0" turns the walk round, up to the left screen edge.
        Transform p = player.transform;
        Host.Down(Move("1"));
        Host.Run(0.1f);
        Host.Exit(Move("1"));
        Host.Enter(Move("0"));
        float x = p.position.x;
        Host.Run(0.1f);
        Assert.True(p.position.x < x);
        Host.Run(3);
        // ViewportToWorldPoint at the viewport origin gives the world x of the left screen edge.
        // After 3 s of walking left, the player must stop within 0.05 units inside it.
        float edge = Camera.main.ViewportToWorldPoint(Vector3.zero).x;
        Assert.InRange(p.position.x, edge - 0.05f, edge);
        Host.NoErrors();
    }

    [Fact]
    public void A_death_that_earns_a_medal_holds_the_end_panel_back_for_the_medal()
    {
        Scene(0);
        LevelPrefab(0, "pac");
        Chapter.record("lau0");
        Resources.Register("masks/mask0", new Texture2D(2, 2));
        // With dieNo_l0 at 14, the next death is the 15th on level 0, which earns medal 0.
        PlayerPrefs.SetInt("dieNo_l0", 14);
        Host.Run(0.5f);
        Assert.False(Level().transform.Find("pac").gameObject.activeSelf);

        Die(); // the 15th death on level 0
        Assert.Equal(1, PlayerPrefs.GetInt("mask0"));
        Host.Run(3);
        // While the medal is shown, the loss overlay and end panel stay hidden 3 s after the
        // death, although a plain death shows the panel after 2.1 s. They appear by 8 s.
        Assert.False(GameObject.Find("lostObj").transform.GetChild(0).gameObject.activeSelf);
        Assert.False(end.transform.GetChild(0).gameObject.activeSelf);
        Host.Run(5);
        Assert.True(end.transform.GetChild(0).gameObject.activeSelf);
        // best1 counts this death, going from 0 to 1.
        Assert.Equal(1, PlayerPrefs.GetInt("best1"));
        Host.NoErrors();
    }

    [Fact]
    public void A_death_at_1000_passes_earns_medal_8_after_medal_7_and_level_11_counts_it_once()
    {
        Scene(10);
        LevelPrefab(10, "man_rec", "bc", "man");
        Chapter.record("lau0");
        Chapter.record("lau3");
        Resources.Register("masks/mask8", new Texture2D(2, 2));
        // With best1 at 1000, this death makes 1001. mask7 is set beforehand because medal 8
        // follows medal 7.
        PlayerPrefs.SetInt("best1", 1000);
        PlayerPrefs.SetInt("mask7", 1);
        Host.Run(0.5f);
        Host.Down(Move("0"));                          // facing left when the level arms itself
        Host.Frame();
        Host.Up(Move("0"));
        // One second lets the level arm itself while the player faces left.
        Host.Run(1);
        Host.Down(Move("1"));                          // turning right on the low floor kills
        Host.Frame();
        Host.Up(Move("1"));
        Host.Frame();
        // Medal 8 is recorded on the frame after the turn. The death count of 1 for level 10 shows
        // it was counted once.
        Assert.Equal(1, PlayerPrefs.GetInt("mask8"));
        Host.Run(8);
        Assert.Equal(1, PlayerPrefs.GetInt("dieNo_l10"));
        Assert.Equal(1001, PlayerPrefs.GetInt("best1"));
        Assert.True(end.transform.GetChild(0).gameObject.activeSelf);
        Host.NoErrors();
    }
}
