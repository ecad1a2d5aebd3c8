/*
 * Drives the chapter-3 scripts (Game3, Gui3, InputManager3, Player3) through whole play sessions
 * and checks their visible effects on state, PlayerPrefs, ads and requested scenes. Scene builds
 * the scene object by object, adds the components in a fixed order, and returns the registered
 * level prefab so a test can add children before the first frame. Tests then advance time with
 * Host.Frame and Host.Run and feed in input through Click, Hit, Field and touches. Because cav and
 * the Game3 and InputManager3 statics live for the whole class, a second Scene call within one
 * test rebuilds everything from Host.Fresh. Most tests wait 1.1 s after a load or a click before
 * the next action, since input stays locked that long.
 */
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Chapter 3 (scene "Game3", chapter index 2): the Game3 family as the scene joins it.</summary>
public class Chapter3Tests
{
    /// <summary>
    /// The canvas of the latest Scene call. It is static so the listeners that Button adds and the
    /// Click helper can reach it, and each Scene call replaces it.
    /// </summary>
    static GameObject cav;

    /// <summary>
    /// The Game3 scene in the scene's order (Sound, Gui3, InputManager3, Player3, Game3), with the
    /// prefab "level{n}_3" registered; fill fills the prefab before the first frame.
    /// </summary>
    static GameObject Scene(int n, string records = null, System.Action<GameObject> fill = null, bool seenHelp = true)
    {
        Host.Fresh();
        Game.test = false;
        Game.showAd = true;
        // Chapter index 2 and level n are the statics that Game3 reads when it loads "level{n}_3".
        Chapter.selectChapter = 2;
        Chapter.selectLevel = n;
        // Records go under "2_" + n as a comma-separated list. Chapter.haveRecord later checks
        // entries such as "lau1" in that list.
        if (records != null) PlayerPrefs.SetString("2_" + n, records);
        // With seenHelp false, "help" is left unset, so Start types the intro first. The first
        // test checks this and expects "help" to be 1 after one frame.
        if (seenHelp) PlayerPrefs.SetInt("help", 1);
        PlayerPrefs.SetInt("sound", 1);
        InputManager3.lockScreen(0);   // the lock is static: a fresh player starts without one
        GameObject level = Host.Prefab("level" + n + "_3");
        // fill runs on the registered prefab before any script exists, so the children it adds are
        // present in the copy Game3 loads.
        fill?.Invoke(level);

        cav = Host.Make("Canvas", typeof(RectTransform));
        ((RectTransform)cav.transform).sizeDelta = new Vector2(1136, 640);
        // Every listed button gets its onClick wired through Button. They all exist before Gui3
        // and InputManager3 are added further down.
        foreach (string b in new[] { "end/redo", "end/reStart", "end/ad", "end/gameCenter", "end/rate", "end/rate1", "end/share",
            "win/next", "tipBt", "tipMan", "playingSet/sound", "playingSet/back", "playingSet/help" })
            Button(b);
        // The end panel starts off screen at x = 1400. The obstacle test expects it to slide to 0
        // after a death and back to 1400 after redo.
        cav.transform.Find("end").localPosition = new Vector3(1400, 0, 0);
        Host.Make(cav, "win/next/Text", typeof(Text));
        Host.Make(cav, "playingSet/sound/muted");
        Host.Make(cav, "tipBt/-1");
        Host.Make(cav, "tipMan/Text", typeof(Text));
        Host.Make(cav, "title/Text", typeof(Text));
        Host.Make(cav, "white", typeof(Image));
        Host.Make(cav, "help/info/title");
        Host.Make(cav, "help/info1");
        GameObject bts = Host.Make(cav, "playing/bts");
        // The three held controls are 0 (left), 1 (right) and 2 (jump), as the walk test uses
        // them. Each carries a Buttonlistener3.
        foreach (string b in new[] { "0", "1", "2" }) Host.Make(bts, b, typeof(Image), typeof(Buttonlistener3));
        // These start hidden. Game3 and Gui3 show them themselves: help/info on a first visit, win
        // on a win contact, tipBt and tipMan for hints.
        foreach (string off in new[] { "win", "tipBt", "tipMan", "white", "help/info", "help/info1" }) cav.transform.Find(off).gameObject.SetActive(false);

        Host.Sound();
        Gui3 gui = new GameObject("Gui").AddComponent<Gui3>();
        gui.uiCanvas = cav;
        gui.endObj = cav.transform.Find("end").gameObject;
        gui.start_text = Host.Make(cav, "help/info/Text", typeof(Text)).GetComponent<Text>();
        new GameObject("InputManager").AddComponent<InputManager3>().cav = cav.transform;
        GameObject p = Host.Make("player", typeof(Rigidbody2D), typeof(Animator));
        // The player's four child points pt0 to pt3 sit at these local offsets: two at the bottom
        // corners and two on the right edge. They exist before Player3 is added.
        Vector2[] points = { new Vector2(-0.3f, -0.5f), new Vector2(0.3f, -0.5f), new Vector2(0.5f, 0.4f), new Vector2(0.5f, 0) };
        for (int i = 0; i < 4; i++) Host.Make(p, "pt" + i).transform.localPosition = points[i];
        Player3 player = p.AddComponent<Player3>();
        player.ani = p.GetComponent<Animator>();
        // Game3 is added last, and its fields are set before the first Host.Frame, which is when
        // its start logic runs.
        Game3 game = new GameObject("Game3").AddComponent<Game3>();
        game.cav = cav;
        game.player = player;
        game.playerBts = bts;
        game.win_obj = cav.transform.Find("win").gameObject;
        game.score_lab = Host.Make(cav, "score", typeof(Text)).GetComponent<Text>();
        game.pic_url = Host.Make(cav, "url", typeof(Text)).GetComponent<Text>();
        // The prefab is returned, not the live copy. Assertions about the loaded level go through
        // Live and Game3.instance.level_obj.
        return level;
    }

    // A UI button whose click the scene hands to InputManager3.onClick with the button itself.
    static GameObject Button(string path)
    {
        GameObject go = Host.Make(cav, path, typeof(Image), typeof(Button));
        // The lambda captures go, so InputManager3.onClick receives the button object itself.
        // InputManager3.instance is looked up only at click time.
        go.GetComponent<Button>().onClick.AddListener(() => InputManager3.instance.onClick(go));
        return go;
    }
    /// <summary>
    /// Invokes onClick directly with no hit test. The path is relative to cav.
    /// </summary>
    static void Click(string path) { cav.transform.Find(path).GetComponent<Button>().onClick.Invoke(); }

    // A speech group: one bubble whose text and back are faded in and out.
    static GameObject Lau(GameObject parent, string path, string text = "嗯")
    {
        // Builds path/b/t carrying the spoken text and path/b/bc as the bubble's sprite, then
        // returns the group at path.
        Host.Said(parent, path + "/b/t", text);
        Host.Make(parent, path + "/b/bc", typeof(SpriteRenderer));
        return parent.transform.Find(path).gameObject;
    }

    /// <summary>
    /// Reads from the copy Game3 loaded (level_obj), not from the prefab, so later edits by the
    /// scripts are visible.
    /// </summary>
    static GameObject Live(string path) { return Game3.instance.level_obj.transform.Find(path).gameObject; }
    static GameObject Player { get { return Game3.instance.player.gameObject; } }
    /// <summary>
    /// Delivers a collision to the player directly. The tag of go ("win" or "obs_") decides what
    /// Game3 does with it.
    /// </summary>
    static void Hit(GameObject go) { Player.SendMessage("OnCollisionEnter2D", new Collision2D(go)); }
    /// <summary>
    /// Makes a free-standing tagged collider outside the level. It is used only as the other side
    /// of a Hit.
    /// </summary>
    static GameObject Thing(string name, string tag) { GameObject go = new GameObject(name) { tag = tag }; go.AddComponent<BoxCollider2D>(); return go; }
    /// <summary>
    /// Returns the clip currently set on the given Sound audio source, such as "clip42" on source
    /// 0.
    /// </summary>
    static AudioClip Playing(int source) { return Sound.instance.auSources[source].clip; }

    [Fact]
    public void Start_types_the_intro_the_first_time_and_loads_the_selected_level_with_title_and_score()
    {
        // The player has not seen help yet, so the first frame shows help/info and starts typing
        // instead of loading the level.
        Scene(0, seenHelp: false);
        Host.Frame();
        Assert.Equal(1, PlayerPrefs.GetInt("help"));
        Assert.True(cav.transform.Find("help/info").gameObject.activeSelf);
        Host.Run(3);
        Assert.StartsWith("“蠢蠢纸片", Gui3.instance.start_text.text);
        // 12 s after the start, help/info has been destroyed and a root object named "level"
        // exists.
        Host.Run(9);
        Assert.Null(cav.transform.Find("help/info"));
        Assert.NotNull(GameObject.Find("level"));
        Host.NoErrors();

        Scene(1);
        // best3 is set after Scene but before the first frame, so Start shows 5 in the score
        // label.
        PlayerPrefs.SetInt("best3", 5);
        Host.Frame();
        Assert.Equal(1, Game3.levelNo);
        Assert.Equal("level", Game3.instance.level_obj.name);
        Assert.Equal(Game3.States.playing, Game3.state);
        Assert.True(cav.transform.Find("title").gameObject.activeSelf);
        Assert.Equal("2-赤壁", cav.transform.Find("title/Text").GetComponent<Text>().text);
        Assert.Equal("脑油：5", Game3.instance.score_lab.text);
        Assert.False(cav.transform.Find("help/info").gameObject.activeSelf);
        Host.NoErrors();
    }

    [Fact]
    public void Held_buttons_walk_and_jump_every_fixed_step_while_playing_and_unlocked()
    {
        Scene(0);
        GameObject ground = Host.Make("ground", typeof(BoxCollider2D));
        ground.layer = LayerMask.NameToLayer("ground");
        ground.GetComponent<BoxCollider2D>().size = new Vector2(40, 1);
        ground.transform.position = new Vector3(0, -0.9f, 0);
        Host.Frame();
        // The player is placed after the first frame and 0.5 above the ground's top at -0.4.
        Player.transform.position = new Vector3(-3, 0, -1);
        GameObject right = cav.transform.Find("playing/bts/1").gameObject, left = cav.transform.Find("playing/bts/0").gameObject;
        Host.Down(right);
        Host.Run(0.5f);
        Assert.Equal(-3f, Player.transform.position.x, 3);   // locked for 1 s after the load
        Host.Run(0.6f);
        // The earlier press fell inside the lock, so the test presses again once 1.1 s have
        // passed.
        Host.Down(right);
        Host.Run(0.5f);
        // Worked number: 0.5 s of holding right at 4 units/s takes x from -3 to -1.
        Assert.Equal(-1f, Player.transform.position.x, 1);   // 4 units/s
        Host.Up(right);
        Host.Down(left);
        Host.Run(0.25f);
        Host.Up(left);
        // 0.25 s of holding left at 4 units/s takes x from -1 to -2, and localScale.x becomes -1
        // to face left.
        Assert.Equal(-2f, Player.transform.position.x, 1);
        Assert.Equal(-1f, Player.transform.localScale.x);
        Host.Run(0.2f);
        // After release, x stays at -2, so a walk lasts only while a button is held.
        Assert.Equal(-2f, Player.transform.position.x, 1);
        Host.Down(cav.transform.Find("playing/bts/2").gameObject);
        Host.Frame();
        // One frame after the jump button goes down, the vertical velocity equals Game.jump_speed
        // and isJumping is set.
        Assert.Equal(Game.jump_speed, Player.GetComponent<Rigidbody2D>().velocity.y);
        Assert.True(Game3.instance.player.isJumping);
        Host.NoErrors();
    }

    [Fact]
    public void A_win_contact_shows_the_win_panel_and_next_loads_and_opens_the_next_level()
    {
        Scene(0);
        // Registers the next level with a marker child, so the test can check after next that
        // level1_3 is the level that was loaded.
        Host.Make(Host.Prefab("level1_3"), "mark1");
        Host.Run(1.1f);
        Hit(Thing("flag", "win"));
        Assert.True(Game3.instance.win_obj.activeSelf);
        Assert.Equal(Game3.States.end, Game3.state);
        Host.Frame();
        Click("win/next");
        Assert.False(Game3.instance.win_obj.activeSelf);
        Assert.Equal(1, Game3.levelNo);
        Assert.NotNull(Live("mark1"));
        // Clearing level 0 raises the open-level count levelNob_2 to 2 and moves
        // Chapter.selectLevel on to 1.
        Assert.Equal(2, PlayerPrefs.GetInt("levelNob_2"));
        Assert.Equal(1, Chapter.selectLevel);
        Assert.Equal(Game3.States.playing, Game3.state);
        Host.Frame();
        // One frame later exactly one "level" root remains, so the old level has been removed.
        Assert.Single(Engine.Roots(), g => g.name == "level");
        Host.NoErrors();
    }

    [Fact]
    public void An_obstacle_ends_the_level_saves_the_count_and_redo_or_restart_reload_it()
    {
        Scene(0, "lau1");
        PlayerPrefs.SetInt("best3", 2);
        Host.Run(1.1f);
        Hit(Thing("spike", "obs_"));
        Assert.Equal(Game3.States.end, Game3.state);
        // Each death adds 1 to best3: 2 becomes 3 here, and the label shows the new count.
        Assert.Equal(3, PlayerPrefs.GetInt("best3"));
        Assert.Equal("脑油：3", Game3.instance.score_lab.text);
        Assert.Equal("die", Game3.instance.player.ani.state);
        Transform end = cav.transform.Find("end");
        Host.Run(1.1f);
        Assert.Equal(0f, end.localPosition.x, 2);
        // Once the panel is in, the ad button is shown and share is hidden.
        Assert.True(end.Find("ad").gameObject.activeSelf);
        Assert.False(end.Find("share").gameObject.activeSelf);
        Click("end/redo");
        Assert.Equal(Game3.States.playing, Game3.state);
        // Redo keeps the level's records ("lau1" stays).
        Assert.True(Chapter.haveRecord("lau1"));
        Host.Run(1.1f);
        Assert.Equal(1400f, end.localPosition.x, 2);

        Hit(Thing("spike", "obs_"));
        Host.Run(1.1f);
        Click("end/reStart");
        Assert.Equal(Game3.States.playing, Game3.state);
        // reStart drops the records, and the second death has raised best3 to 4.
        Assert.False(Chapter.haveRecord("lau1"));
        Assert.Equal(4, PlayerPrefs.GetInt("best3"));
        Host.NoErrors();
    }

    static InputField Field(string path, string text = null)
    {
        InputField f = Live(path).GetComponent<InputField>();
        // Setting the text alone does not submit it, so onEndEdit is invoked with the same text.
        // Passing null only returns the field.
        if (text != null) { f.text = text; f.onEndEdit.Invoke(text); }
        return f;
    }

    [Fact]
    public void Level_2_takes_its_answer_and_level_6_its_login_then_the_ending_returns_to_the_chapters()
    {
        Scene(2, "lau0,bianOver", l =>
        {
            foreach (string f in new[] { "Canvas/Input0", "Canvas/Input1" }) Host.Make(l, f, typeof(InputField)).SetActive(false);
            Host.Make(l, "bug1"); Host.Make(l, "p0");
            Host.Make(l, "tex0", typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().enabled = false;
        });
        Host.Frame();
        // With records "lau0,bianOver", level 2 shows Input0 on the first frame and leaves p0
        // hidden.
        Assert.True(Live("Canvas/Input0").activeSelf);
        Assert.False(Live("p0").activeSelf);
        Field("Canvas/Input0", "等");
        Field("Canvas/Input1", "咸");
        // The first answer given to Input1 leaves tex0's collider off. Only the second answer
        // turns it on.
        Assert.False(Live("tex0").GetComponent<BoxCollider2D>().enabled);
        Field("Canvas/Input1", "鹽");
        Assert.True(Live("tex0").GetComponent<BoxCollider2D>().enabled);
        Host.NoErrors();

        Scene(6, "lau0,s0", l =>
        {
            foreach (string f in new[] { "Canvas/Input1", "Canvas/Input" }) Host.Make(l, f, typeof(InputField)).SetActive(false);
            Host.Make(l, "m0"); Host.Make(l, "banana").SetActive(false); Host.Make(l, "endPic").SetActive(false);
            Lau(l, "lau3"); Lau(l, "lau2");
            Lau(l, "end_pic/lau").transform.parent.gameObject.SetActive(false);
        });
        // Level 6 with records "lau0,s0": after 1.1 s banana is shown.
        Host.Run(1.1f);
        Assert.True(Live("banana").activeSelf);
        Field("Canvas/Input1", "ab");
        // Input1 "ab" only plays clip42 on source 0. Input stays hidden until Input1 gets "SC",
        // which hides Input1 and shows Input.
        Assert.Equal("clip42", Playing(0).name);
        Assert.False(Live("Canvas/Input").activeSelf);
        Field("Canvas/Input1", "SC");
        Assert.True(Live("Canvas/Input").activeSelf);
        Assert.False(Live("Canvas/Input1").activeSelf);
        Field("Canvas/Input", "囧");
        // The answer to Input shows endPic. After 3 s end_pic is active and "chapter2" is set to
        // 1, but no scene has been requested yet.
        Assert.True(Live("endPic").activeSelf);
        Host.Run(3);
        Assert.True(Live("end_pic").activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("chapter2"));
        Assert.Empty(SceneManager.requested);
        Host.Run(4);
        // The request for the "Chapter" scene comes only within the next 4 s.
        Assert.Equal(new[] { "Chapter" }, SceneManager.requested);
        Host.NoErrors();
    }

    // Level 4 after its first visit: the kicker m1, the clock and the lines that start it.
    static void Level4(GameObject l)
    {
        // Level 4 after its first visit: m1 shown, m2 and p1 hidden, and the clock text starting
        // at "60".
        Host.Make(l, "m1"); Host.Make(l, "m2").SetActive(false); Host.Make(l, "p1").SetActive(false);
        Host.Said(l, "clock_l4/str", "60");
        Lau(l, "lau3");
        // The hint prefab carries a Button because its instance, found later as tipBc, is clicked
        // to close it.
        Host.Prefab("tips3/4_0").AddComponent<Button>();
    }

    [Fact]
    public void Tips_pause_the_game_a_finished_rewarded_ad_shows_the_hint_and_every_7th_end_shows_the_interstitial()
    {
        Scene(4, "lau0,clock", Level4);
        // best3 is 6, so the death below makes it 7, and that count shows the interstitial.
        PlayerPrefs.SetInt("best3", 6);
        Host.Run(1.1f);
        Click("tipBt");
        // The tip pauses the game with timeScale 0, and clicking tipMan sets it back to 1 and
        // hides tipMan.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("跳上雷台看到那个计时没？\n如果不让它计时就好了.", cav.transform.Find("tipMan/Text").GetComponent<Text>().text);
        Click("tipMan");
        Assert.Equal(1, Time.timeScale);
        Assert.False(cav.transform.Find("tipMan").gameObject.activeSelf);

        Hit(Thing("spike", "obs_"));
        Host.Run(1.1f);
        Assert.Equal(1, InterstitialAd.shows);
        Click("end/ad");
        // The end panel's ad button requests the "rewardedVideo" placement and then hides itself.
        Assert.Equal(new[] { "rewardedVideo" }, Advertisement.shows);
        Assert.False(cav.transform.Find("end/ad").gameObject.activeSelf);
        Host.Run(1.1f);
        // With the default result the hint exists as tipBc after 1.1 s. Clicking it removes it
        // within another 1.1 s.
        Click("tipBc");
        Host.Run(1.1f);
        Assert.Null(cav.transform.Find("tipBc"));
        Click("playingSet/help");
        // help in the playing set requests the "Tips" scene.
        Assert.Equal(new[] { "Tips" }, SceneManager.requested);
        Host.NoErrors();
    }

    [Fact]
    public void Other_buttons_and_a_tap_on_a_touch_object_of_level_3_reach_their_actions()
    {
        Scene(3, "lau0", l =>
        {
            GameObject bt = Host.Touchable(Host.Make(l, "bt_l3", typeof(TextMesh)));
            bt.GetComponent<TextMesh>().text = "别点我";
            bt.transform.position = new Vector3(2, 1, 0);
            Host.Make(l, "wood", typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().enabled = false;
        });
        Host.Run(1.1f);
        GameObject muted = cav.transform.Find("playingSet/sound/muted").gameObject;
        Assert.False(muted.activeSelf);
        // Each sound click flips the muted marker and the "sound" pref between 0 and 1.
        Click("playingSet/sound");
        Assert.True(muted.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("sound"));
        Click("playingSet/sound");
        Assert.False(muted.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("sound"));
        Click("end/share");
        // share passes Game.getShare_text() as the second item of the share call.
        Assert.Equal(Game.getShare_text(), SharePluginiOS.shared.Single()[1]);
        // Each end button waits 1.1 s before the next one, because a click relocks input.
        Host.Run(1.1f);
        Click("end/rate");
        Assert.Contains("play.google.com", Application.openedURLs.Single());
        Host.Run(1.1f);
        Click("end/gameCenter");
        Assert.Equal(1, Social.leaderboardShown);
        Host.Run(1.1f);

        // A touch at the bt_l3 position changes its text, enables wood's collider and, after 1.1
        // s, stores the record "s1".
        Host.Touch(new Vector3(2, 1, 0));
        Assert.Equal("我是一只\n好草泥马", Live("bt_l3").GetComponent<TextMesh>().text);
        Assert.True(Live("wood").GetComponent<BoxCollider2D>().enabled);
        Host.Run(1.1f);
        Assert.True(Chapter.haveRecord("s1"));
        Click("playingSet/back");
        // back requests "Chapter" only after one more frame.
        Host.Frame();
        Assert.Equal(new[] { "Chapter" }, SceneManager.requested);
        Host.NoErrors();
    }

    [Fact]
    public void Leaving_level_4_while_its_clock_runs_hides_the_kicker_and_stops_the_ticks_until_the_app_comes_back()
    {
        Scene(4, "lau0,lau3", Level4);
        Host.Run(1.1f);
        // Entering lau3's trigger starts the repeating timeCount_l4 call on Game3.
        Player.SendMessage("OnTriggerEnter2D", Live("lau3").AddComponent<BoxCollider2D>());
        Assert.True(Game3.instance.IsInvoking("timeCount_l4"));
        Host.Run(2.1f);
        // 2.1 s into the clock, source 0 is playing clip26.
        Assert.Equal("clip26", Playing(0).name);
        // Losing focus hides m1 and cancels timeCount_l4. Regaining focus shows m1 again and
        // restarts the call.
        Engine.Focus(false);
        Assert.False(Live("m1").activeSelf);
        Assert.False(Game3.instance.IsInvoking("timeCount_l4"));
        Engine.Focus(true);
        Assert.True(Live("m1").activeSelf);
        Assert.True(Game3.instance.IsInvoking("timeCount_l4"));
        Host.NoErrors();
    }

    [Fact]
    public void Only_a_finished_ad_gives_the_hint_a_dimmed_ad_plays_nothing_and_the_interstitial_needs_the_7th_count_loaded()
    {
        Scene(0);
        // best3 goes from 7 to 8, which is not a count that shows the interstitial. The ad's
        // result is set to Skipped.
        PlayerPrefs.SetInt("best3", 7);
        Advertisement.result = ShowResult.Skipped;
        Host.Run(1.1f);
        Hit(Thing("spike", "obs_"));
        Host.Run(1.1f);
        Assert.Equal(0, InterstitialAd.shows);
        Click("end/ad");
        Host.Run(1.1f);
        Assert.Single(Advertisement.shows);
        // A skipped rewarded video shows once, but no hint follows it.
        Assert.Null(cav.transform.Find("tipBc"));
        Click("end/redo");
        Host.Run(1.1f);
        // An ad that is not ready is dimmed to alpha 0.3. Clicking it plays nothing and only hides
        // the button.
        Advertisement.ready = false;
        Hit(Thing("spike", "obs_"));
        Host.Run(1.1f);
        Assert.Equal(0.3f, cav.transform.Find("end/ad").GetComponent<Image>().color.a, 3);
        Click("end/ad");
        Assert.Single(Advertisement.shows);
        Assert.False(cav.transform.Find("end/ad").gameObject.activeSelf);

        Scene(0);
        PlayerPrefs.SetInt("best3", 13);
        // best3 becomes 14, a 7th count, but with no loaded interstitial nothing is shown even
        // after 3 s.
        InterstitialAd.loads = false;
        Host.Run(1.1f);
        Hit(Thing("spike", "obs_"));
        Host.Run(3);
        Assert.Equal(0, InterstitialAd.shows);
        Host.NoErrors();
    }

    [Fact]
    public void The_end_buttons_wait_for_the_lock_and_next_from_a_replayed_level_follows_the_new_level()
    {
        Scene(0);
        // The open count is already 3 and pre_level is "2_0", so this run replays a level below
        // the highest one open.
        PlayerPrefs.SetInt("levelNob_2", 3);
        PlayerPrefs.SetString("pre_level", "2_0");
        Host.Prefab("level1_3");
        GameObject l2 = Host.Prefab("level2_3");
        Host.Make(l2, "bug1"); Host.Make(l2, "Canvas/bians");
        Host.Make(Host.Prefab("level3_3"), "bt_l3");
        Host.Run(1.1f);
        Hit(Thing("spike", "obs_"));
        // A redo inside the 1.1 s lock after the death is ignored and the state stays end. The one
        // after the wait reloads the level.
        Click("end/redo");
        Assert.Equal(Game3.States.end, Game3.state);
        Host.Run(1.1f);
        Click("end/redo");
        Assert.Equal(Game3.States.playing, Game3.state);

        Hit(Thing("flag", "win"));
        Host.Frame();
        Click("win/next");
        Assert.Equal(1, Game3.levelNo);
        // Clearing a level below the open count leaves levelNob_2 at 3, while pre_level follows
        // the new level as "2_1".
        Assert.Equal(3, PlayerPrefs.GetInt("levelNob_2"));
        Assert.Equal("2-赤壁", cav.transform.Find("title/Text").GetComponent<Text>().text);
        Assert.Equal("2_1", PlayerPrefs.GetString("pre_level"));

        // From there, clearing the highest open level (3) opens level 4.
        foreach (int n in new[] { 2, 3 })
        {
            Hit(Thing("flag", "win"));
            Host.Frame();
            Click("win/next");
            Assert.Equal(n, Game3.levelNo);
        }
        // Clearing level 3, the highest open level, raises levelNob_2 to 4.
        Assert.Equal(4, PlayerPrefs.GetInt("levelNob_2"));
        Assert.Equal("4-草泥马", cav.transform.Find("title/Text").GetComponent<Text>().text);
        Host.NoErrors();
    }

    [Fact]
    public void Level_1_offers_the_gifts_once_the_last_line_after_the_lightning_on_the_tall_man_is_said()
    {
        Scene(0, "lau0", l =>
        {
            Host.Make(l, "p0");
            // The tall man m1 stands at x = 7, and the player is later placed at x = 8 beside him.
            Host.Make(l, "m1").transform.position = new Vector3(7, 0, 0);
            Lau(l, "lau10");
            Lau(l, "lau8", "一二三四五六七八九十");
            Lau(l, "lau9");
            Lau(l, "pic/lau11");
            // pic holds lau11 and starts hidden.
            l.transform.Find("pic").gameObject.SetActive(false);
        });
        Host.Make(Host.Prefab("lightning"), "bolt", typeof(SpriteRenderer));
        Host.Prefab("bian");
        Host.Prefab("smoke");
        // The gift button bt1_l0 starts hidden, and the test waits for it to appear.
        GameObject gift = Host.Make(cav, "playing/bt1_l0");
        Host.Make(cav, "playing/bt_l0").SetActive(false);
        gift.SetActive(false);
        Host.Frame();
        Player.transform.position = new Vector3(8, 0, -1);    // walked up beside the tall man
        // Frames are stepped (2000 at most) until the record "lau9" is stored.
        for (int i = 0; i < 2000 && !Chapter.haveRecord("lau9"); i++) Host.Frame();
        Host.Run(1);                                          // lau9's one line takes 1.32 s, then 0.1 s
        // 1 s after "lau9" is stored the gift is still hidden, and by 1.5 s it is shown.
        Assert.False(gift.activeSelf);
        Host.Run(0.5f);
        Assert.True(gift.activeSelf);
        Host.NoErrors();
    }
}
