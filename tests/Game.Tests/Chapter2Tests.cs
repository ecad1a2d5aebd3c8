/*
 * Builds the Game2 scene for chapter index 1 with the canvas paths, buttons and references that
 * Gui2, InputManager2, Player2 and Game2 read, then runs it through Host frames. Level adds a
 * level{n}_2 prefab with an exit, spikes and an endLine trigger. Win and death tests touch these
 * by SendMessage instead of physics, so the handlers run on the same line. Each test calls
 * Host.Fresh, then sets prefs such as help and best2 and registers prefabs before Build, because
 * the scripts read them on the first frame. Host.NoErrors ends each test.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Chapter 2: the scene "Game2" (chapter index 1), its levels level{n}_2 and its buttons.</summary>
public class Chapter2Tests
{
    // The Game2 scene as its scripts look it up: Sound, Gui2, InputManager2, Player2, Game2 in that order.
    class Scene2
    {
        public GameObject cav, bts, end, win;
        public Player2 player;
        public Game2 game;
        public InputManager2 im;
        public GameObject Ui(string path) { return cav.transform.Find(path).gameObject; }
        public GameObject Level(string path) { return game.level_obj.transform.Find(path).gameObject; }
        public Text Text(string path) { return Ui(path).GetComponent<Text>(); }
        public void Click(string path) { Ui(path).GetComponent<Button>().onClick.Invoke(); }
        public void Hold(string button) { Host.Down(bts.transform.Find(button).gameObject); }
        public void Release(string button) { Host.Up(bts.transform.Find(button).gameObject); }
        public void Contact(string path) { player.SendMessage("OnCollisionEnter2D", new Collision2D(Level(path))); }
        public void Trigger(string path) { player.SendMessage("OnTriggerEnter2D", Level(path).GetComponent<Collider2D>()); }
        public float X { get { return player.transform.position.x; } }
    }

    static Scene2 Build(int level)
    {
        // Chapter 2 is selectChapter 1, while its prefabs and tip pages carry the suffix _2 or
        // tips2.
        Chapter.selectChapter = 1;
        Chapter.selectLevel = level;
        Game.test = false;
        Game.screenDir(true);   // as Chapter asks before loading the scene
        var s = new Scene2();
        s.cav = Host.Make("Canvas", typeof(RectTransform), typeof(Canvas));
        s.cav.GetComponent<RectTransform>().sizeDelta = new Vector2(1136, 640);
        // The movement test shows that buttons 0, 1 and 2 walk left, walk right and jump.
        foreach (string b in new[] { "0", "1", "2" }) Host.Make(s.cav, "playing/bts/" + b, typeof(Image), typeof(Buttonlistener2));
        s.bts = s.Ui("playing/bts");
        Host.Make(s.cav, "title/Text", typeof(Text));
        Host.Make(s.cav, "tipBt/-1");
        Host.Make(s.cav, "tipMan/Text", typeof(Text)).transform.parent.gameObject.SetActive(false);
        Host.Make(s.cav, "help/info/Text", typeof(Text));
        Host.Make(s.cav, "help/info/title").transform.localScale = new Vector3(1, 0, 1);
        // help/info starts hidden. On the first start, with the help pref unset, it is shown and
        // the intro is typed into it.
        s.Ui("help/info").SetActive(false);
        Host.Make(s.cav, "help/info1").SetActive(false);
        Host.Make(s.cav, "level_str", typeof(Text));
        Host.Make(s.cav, "score", typeof(Text));
        Host.Make(s.cav, "white", typeof(Image)).SetActive(false);
        Host.Make(s.cav, "playingSet/sound/line");
        s.end = Host.Make(s.cav, "end");
        s.win = Host.Make(s.cav, "win");
        // Both panels start hidden: a death shows end, and a contact with the exit shows win.
        s.end.SetActive(false);
        s.win.SetActive(false);
        Host.Sound();
        Gui2 gui = Host.Make("Gui", typeof(Gui2)).GetComponent<Gui2>();
        s.im = Host.Make("InputManager", typeof(InputManager2)).GetComponent<InputManager2>();
        // Player2 gets the head and side probe children, and its Animator is handed over by hand.
        GameObject pl = Host.Make("player", typeof(Rigidbody2D), typeof(Animator), typeof(Player2));
        foreach (string p in new[] { "head0", "head1", "side0", "side1" }) Host.Make(pl, p);
        s.player = pl.GetComponent<Player2>();
        s.player.ani = pl.GetComponent<Animator>();
        s.game = Host.Make("Game", typeof(Game2)).GetComponent<Game2>();
        // These references are set after every component exists and before the first Host frame
        // runs their Start.
        gui.endObj = s.end;
        gui.uiCanvas = s.cav;
        gui.start_text = s.Text("help/info/Text");
        s.im.cav = s.cav.transform;
        s.game.player = s.player;
        s.game.playerBts = s.bts;
        s.game.score_lab = s.Text("score");
        s.game.cav = s.cav;
        s.game.win_obj = s.win;
        // The scene's buttons call InputManager2.onClick with themselves.
        foreach (string b in new[] { "tipBt", "tipMan", "playingSet/sound", "playingSet/back", "end/redo", "end/reStart", "end/tips",
            "end/help", "end/rate", "end/share", "end/gameCenter", "win/next", "win/share", "win/rate", "win/gameCenter" })
        {
            GameObject go = Host.Make(s.cav, b, typeof(Image), typeof(Button));
            // go is a new local on each pass, so each listener reports its own button.
            go.GetComponent<Button>().onClick.AddListener(() => s.im.onClick(go));
        }
        return s;
    }

    // A level prefab with its standard parts: an exit tagged "win", spikes tagged "obs_", the
    // "endLine" trigger and a marker named after the prefab.
    static GameObject Level(int n)
    {
        GameObject l = Host.Prefab("level" + n + "_2");
        Host.Make(l, "mark" + n);
        // The exit's win tag ends the level as won. The spikes' obs_ tag kills on contact. endLine
        // is a trigger that counts a death too, as the records test shows.
        Host.Make(l, "exit", typeof(BoxCollider2D)).tag = "win";
        Host.Make(l, "spikes", typeof(BoxCollider2D)).tag = "obs_";
        Host.Make(l, "endLine", typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().isTrigger = true;
        return l;
    }

    // A speech bubble: one child per line, each with its text and its background.
    static void Bubble(GameObject parent, string path, params string[] lines)
    {
        for (int i = 0; i < lines.Length; i++)
        {
            // Line i is split into i/text, which carries the words, and i/bg, its background
            // sprite.
            Host.Said(parent, path + "/" + i + "/text", lines[i]);
            Host.Make(parent, path + "/" + i + "/bg", typeof(SpriteRenderer));
        }
    }

    /// <summary>
    /// Unity's == null is also true for destroyed objects, so Active reports those as false.
    /// </summary>
    static bool Active(GameObject go) { return go != null && go.activeInHierarchy; }

    [Fact]
    public void Start_types_the_intro_the_first_time_and_later_opens_the_chosen_level_at_once()
    {
        Host.Fresh();
        // The prefab must exist before Build, because level 0 is loaded on the first frame.
        Level(0);
        Scene2 s = Build(0);
        Host.Frame();
        Assert.True(Active(s.Ui("help/info")));
        // The help pref is set to 1 on this first start, so the intro is typed only once.
        Assert.Equal(1, PlayerPrefs.GetInt("help"));
        Assert.NotNull(s.Level("mark0"));
        Assert.Equal(Game2.States.playing, Game2.state);
        Host.Run(1f);
        string typed = s.Text("help/info/Text").text;
        // After 1 s at least 10 characters have been typed.
        Assert.True(typed.Length >= 10 && typed.StartsWith("“蠢蠢人生大冒险”"), typed);
        Host.Run(8f);
        Assert.EndsWith("不是冒险的冒险。。。", s.Text("help/info/Text").text);   // typed out to its last character
        Host.Run(3f);
        Assert.Null(s.cav.transform.Find("help/info"));   // slid off and destroyed after 10 s
        Host.NoErrors();

        Host.Fresh();
        // Once the intro has been seen, Start opens the chosen level at once. Level index 2 is
        // titled as level 3, and the score shows the best2 value of 4.
        PlayerPrefs.SetInt("help", 1);
        PlayerPrefs.SetInt("best2", 4);
        Level(2);
        s = Build(2);
        Host.Frame();
        Assert.False(Active(s.Ui("help/info")));
        Assert.Equal(2, Game2.levelNo);
        Assert.NotNull(s.Level("mark2"));
        Assert.True(Active(s.Ui("title")));
        Assert.Equal("3-姜太公", s.Text("title/Text").text);
        Assert.Equal("脑洞：4", s.Text("score").text);
        Assert.Equal(Game2.States.playing, Game2.state);
        Host.NoErrors();
    }

    [Fact]
    public void Held_buttons_walk_and_jump_each_fixed_step_and_stop_on_release_or_while_locked()
    {
        Host.Fresh();
        PlayerPrefs.SetInt("help", 1);
        Level(0);
        Scene2 s = Build(0);
        Host.Frame();
        float x0 = s.X;
        s.Hold("1");                    // the level's load locks input for 1 s: buttons hidden
        Host.Run(0.5f);
        Assert.False(s.bts.activeSelf);
        Assert.Equal(x0, s.X);
        Host.Run(0.6f);                 // unlocked: the panel comes back with its holds cleared
        Assert.True(s.bts.activeSelf);
        Assert.Equal(x0, s.X);

        s.Hold("1");
        Host.Run(0.4f);                 // 20 steps of 4 units/s
        Assert.Equal(x0 + 1.6f, s.X, 3);
        s.Release("1");
        Host.Run(0.2f);
        Assert.Equal(x0 + 1.6f, s.X, 3);
        s.Hold("0");
        Host.Run(0.2f);
        // Holding 0 for 0.2 s at 4 units/s moves back 0.8 units, from x0 + 1.6 to x0 + 0.8, and
        // flips the player so localScale.x is -1.
        Assert.Equal(x0 + 0.8f, s.X, 3);
        Assert.Equal(-1, s.player.transform.localScale.x);
        // Sliding the finger off button 0 stops the walk even without an Up.
        Host.Exit(s.bts.transform.Find("0").gameObject);
        Host.Run(0.2f);
        Assert.Equal(x0 + 0.8f, s.X, 3);

        s.Hold("2");
        Host.Run(0.1f);
        // Holding button 2 sets velocity.y to Game.jump_speed, sets isJumping and plays the jump
        // animation.
        Assert.Equal(Game.jump_speed, s.player.GetComponent<Rigidbody2D>().velocity.y);
        Assert.True(s.player.isJumping);
        Assert.True(s.player.ani.GetCurrentAnimatorStateInfo(0).IsName("jump"));
        Host.NoErrors();
    }

    [Fact]
    public void A_win_contact_shows_the_win_panel_and_next_opens_and_loads_the_next_level()
    {
        Host.Fresh();
        PlayerPrefs.SetInt("help", 1);
        Level(0);
        Host.Make(Level(1), "lau0").SetActive(false);
        Scene2 s = Build(0);
        // The 1.1 s wait lets the 1 s load lock end before the contact.
        Host.Run(1.1f);
        // The exit contact sets the state to end, shows win and hides tipBt.
        s.Contact("exit");
        Assert.True(Active(s.win));
        Assert.Equal(Game2.States.end, Game2.state);
        Assert.False(Active(s.Ui("tipBt")));
        Host.Run(0.1f);
        // next raises levelNob_1 to 2, moves selectLevel to 1 and loads level 1 with its own
        // title.
        s.Click("win/next");
        Assert.False(Active(s.win));
        Assert.Equal(2, PlayerPrefs.GetInt("levelNob_1"));
        Assert.Equal(1, Chapter.selectLevel);
        Assert.NotNull(s.Level("mark1"));
        Assert.Equal("2-月光宝盒", s.Text("title/Text").text);
        Assert.Equal(Game2.States.playing, Game2.state);
        Host.Run(0.1f);
        // 0.1 s later the old level root is gone and only one "level" remains.
        Assert.Single(Engine.Roots(), g => g.name == "level");
        Host.NoErrors();
    }

    [Fact]
    public void Dying_saves_one_more_and_shows_the_end_panel_then_redo_keeps_and_reStart_clears_the_records()
    {
        Host.Fresh();
        PlayerPrefs.SetInt("help", 1);
        PlayerPrefs.SetInt("best2", 3);
        PlayerPrefs.SetString("1_0", "lau0");       // a record the level made earlier
        Level(0);
        Scene2 s = Build(0);
        Host.Run(1.1f);
        // The current level root is kept here so the check after redo can see that it was
        // destroyed.
        GameObject first = s.game.level_obj;
        s.Contact("spikes");
        s.Contact("spikes");                        // the level has ended: ignored
        Assert.Equal(Game2.States.end, Game2.state);
        // The death raises best2 from 3 to 4, shows the end panel and plays the die animation.
        Assert.Equal(4, PlayerPrefs.GetInt("best2"));
        Assert.Equal("脑洞：4", s.Text("score").text);
        Assert.True(Active(s.end));
        Assert.True(s.player.ani.GetCurrentAnimatorStateInfo(0).IsName("die"));
        Host.Run(1.1f);
        s.Click("end/redo");
        // Unity's == null is true here because redo destroyed the old level root.
        Assert.True(first == null);
        Assert.NotNull(s.Level("mark0"));
        Assert.Equal(Game2.States.playing, Game2.state);
        // Redo keeps the earlier lau0 record, while reStart below clears it.
        Assert.True(Chapter.haveRecord("lau0"));

        Host.Run(1.1f);
        // The endLine trigger counts like the spikes, taking best2 from 4 to 5.
        s.Trigger("endLine");
        Assert.Equal(5, PlayerPrefs.GetInt("best2"));
        Assert.Equal(Game2.States.end, Game2.state);
        Host.Run(1.1f);
        s.Click("end/reStart");
        Assert.Equal(Game2.States.playing, Game2.state);
        Assert.False(Chapter.haveRecord("lau0"));
        Host.Run(0.1f);
        // After reStart, only one "level" root remains.
        Assert.Single(Engine.Roots(), g => g.name == "level");
        Host.NoErrors();
    }

    [Fact]
    public void Level0_turning_the_device_records_ori_turns_the_level_over_and_shows_win()
    {
        Host.Fresh();
        PlayerPrefs.SetInt("help", 1);
        Host.Make(Level(0), "win", typeof(BoxCollider2D)).SetActive(false);
        Scene2 s = Build(0);
        Host.Run(0.5f);
        Assert.False(Active(s.Level("win")));
        Assert.True(Active(s.Ui("tipBt")));
        // The script reads the new orientation on the next frame. The level turns to 180 degrees,
        // the hidden win object is shown, the ori record is set and tipBt is hidden.
        Screen.device = ScreenOrientation.LandscapeRight;
        Host.Run(0.1f);
        Assert.True(Chapter.haveRecord("ori"));
        Assert.Equal(180f, s.game.level_obj.transform.eulerAngles.z);
        Assert.True(Active(s.Level("win")));
        Assert.False(Active(s.Ui("tipBt")));
        Host.NoErrors();
    }

    // Level 1: the password field under p1, shown by the "p2" trigger at night.
    static void PasswordLevel()
    {
        GameObject l = Level(1);
        Host.Make(l, "lau0").SetActive(false);
        Host.Make(l, "p1/Canvas/InputField", typeof(InputField)).SetActive(false);
        Host.Make(l, "p1/Canvas/InputField/Text", typeof(Text));
        // p1/str holds a TextMesh line, which the refusal check reads back.
        Host.Said(l, "p1/str", "月光宝盒");
        Host.Make(l, "p1/spring");
        Host.Make(l, "p2", typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().isTrigger = true;
    }

    static InputField EnterP2(Scene2 s)
    {
        // The time machine starts only at night (19:00 to 06:59) or in the game's test mode.
        Game.test = true;
        // finally restores Game.test even if the trigger throws, so the steps that follow keep the
        // real time gate.
        try { s.Trigger("p2"); } finally { Game.test = false; }
        // 0.6 s is enough for the password field to appear.
        Host.Run(0.6f);
        InputField field = s.Level("p1/Canvas/InputField").GetComponent<InputField>();
        Assert.True(Active(field.gameObject));
        return field;
    }

    [Fact]
    public void Level1_password_field_accepts_the_word_and_refuses_other_text()
    {
        Host.Fresh();
        PlayerPrefs.SetInt("help", 1);
        PasswordLevel();
        Scene2 s = Build(1);
        Host.Run(1.1f);
        InputField field = EnterP2(s);
        field.text = "芝麻开门";
        // onEndEdit is invoked by hand, the way a finished edit would invoke it.
        field.onEndEdit.Invoke(field.text);
        Assert.False(Active(field.gameObject));
        Host.Run(1f);
        // A wrong word turns the field text red, replaces the p1/str text, moves the tip child to
        // "2" and records nothing. Three seconds later the level ends.
        Assert.Equal(Color.red, s.Level("p1/Canvas/InputField/Text").GetComponent<Text>().color);
        Assert.Equal("口令错误", s.Level("p1/str").GetComponent<TextMesh>().text);
        Assert.Equal("2", s.Ui("tipBt").transform.GetChild(0).name);
        Assert.False(Chapter.haveRecord("s2"));
        Host.Run(3f);                                // the refusal ends the level
        Assert.Equal(Game2.States.end, Game2.state);
        Assert.True(Active(s.end));

        Host.Run(1f);
        s.Click("end/redo");
        Host.Run(1.1f);
        field = EnterP2(s);
        field.text = "口令";
        field.onEndEdit.Invoke(field.text);
        Assert.True(Chapter.haveRecord("s2"));
        // The accepted word records s2 and moves the tip child to "3". 1.2 s later the player's
        // velocity is (0.5, 40) and the level is still being played.
        Assert.Equal("3", s.Ui("tipBt").transform.GetChild(0).name);
        Host.Run(1.2f);
        Assert.Equal(new Vector2(0.5f, 40), s.player.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(Game2.States.playing, Game2.state);
        Host.NoErrors();
    }

    [Fact]
    public void Tips_pause_the_game_the_rewarded_ad_shows_the_hint_help_asks_for_Tips_and_every_7th_count_shows_the_interstitial()
    {
        Host.Fresh();
        PlayerPrefs.SetInt("help", 1);
        PlayerPrefs.SetInt("best2", 6);
        Level(0);
        // The hint page tips2/0_0 carries a Button and a page0_0 child. Its copy appears under the
        // canvas as tipBc.
        GameObject page = Host.Prefab("tips2/0_0");
        page.AddComponent<Button>();
        Host.Make(page, "page0_0");
        Scene2 s = Build(0);
        Host.Run(0.1f);
        s.Click("tipBt");
        Assert.True(Active(s.Ui("tipMan")));
        Assert.StartsWith("如此深v!", s.Text("tipMan/Text").text);
        Assert.Equal(0f, Time.timeScale);
        s.Click("tipMan");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Active(s.Ui("tipMan")));

        Host.Run(1f);
        // With best2 at 6, this contact makes the 7th count, so one interstitial is shown once the
        // end panel is up.
        s.Contact("spikes");                        // the 7th count
        Host.Run(1.1f);
        Assert.Equal(1, InterstitialAd.shows);
        // The tips button is at full alpha while an ad is ready.
        Assert.Equal(1f, s.Ui("end/tips").GetComponent<Image>().color.a);
        s.Click("end/tips");
        // Clicking tips shows one rewarded video and hides the button. The finished video brings
        // up the hint page 1.1 s later.
        Assert.Equal(new[] { "rewardedVideo" }, Advertisement.shows);
        Assert.False(Active(s.Ui("end/tips")));
        Host.Run(1.1f);
        Transform tip = s.cav.transform.Find("tipBc");
        Assert.NotNull(tip.Find("page0_0"));
        s.Click("tipBc");
        Host.Run(1.1f);
        Assert.Null(s.cav.transform.Find("tipBc"));

        s.Click("end/help");
        // The help button asks for the Tips scene.
        Assert.Equal(new[] { "Tips" }, SceneManager.requested);
        Host.NoErrors();
    }

    [Fact]
    public void Only_a_finished_ad_at_full_alpha_gives_the_hint_and_other_counts_show_no_interstitial()
    {
        Host.Fresh();
        PlayerPrefs.SetInt("help", 1);
        PlayerPrefs.SetInt("best2", 7);
        Level(0);
        Host.Prefab("tips2/0_0").AddComponent<Button>();
        Scene2 s = Build(0);
        Host.Run(1.1f);
        // With best2 at 7, this contact makes count 8, which shows no interstitial.
        s.Contact("spikes");                        // count 8
        Host.Run(1.1f);
        Assert.Equal(0, InterstitialAd.shows);
        // A skipped video is still recorded as a show, but no hint page appears.
        Advertisement.result = ShowResult.Skipped;
        s.Click("end/tips");
        Host.Run(2.1f);
        Assert.Single(Advertisement.shows);
        Assert.Null(s.cav.transform.Find("tipBc"));

        s.Click("end/redo");
        Host.Run(1.1f);
        // With no ad ready, the tips button is dimmed to alpha 0.3 and clicking it shows nothing.
        // The show count stays at one even though the result is Finished.
        Advertisement.ready = false;
        Advertisement.result = ShowResult.Finished;
        s.Contact("spikes");
        Host.Run(1.1f);
        Assert.Equal(0.3f, s.Ui("end/tips").GetComponent<Image>().color.a, 3);
        s.Click("end/tips");
        Host.Run(2.1f);
        Assert.Single(Advertisement.shows);
        Assert.Null(s.cav.transform.Find("tipBc"));
        Host.NoErrors();
    }

    [Fact]
    public void Sound_back_share_rate_and_gameCenter_buttons()
    {
        Host.Fresh();
        PlayerPrefs.SetInt("help", 1);
        PlayerPrefs.SetInt("sound", 1);
        Level(0);
        Scene2 s = Build(0);
        Host.Run(1.1f);
        GameObject line = s.Ui("playingSet/sound/line");
        // line is the sound-off marker; with sound at 1 it starts hidden, and each click flips
        // both the marker and the pref.
        Assert.False(line.activeSelf);
        s.Click("playingSet/sound");
        Assert.True(line.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("sound"));
        s.Click("playingSet/sound");
        Assert.False(line.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("sound"));

        s.Contact("exit");
        Host.Run(0.1f);
        s.Click("win/share");
        Assert.Single(SharePluginiOS.shared);
        // The share call's first element is 0 here.
        Assert.Equal(0, SharePluginiOS.shared[0][0]);
        s.Click("win/rate");                        // locked for 1 s by the share
        Assert.Empty(Application.openedURLs);
        Host.Run(1.1f);
        s.Click("win/rate");
        Assert.Single(Application.openedURLs, u => u.Contains("play.google.com"));
        Host.Run(1.1f);
        s.Click("win/gameCenter");
        // The gameCenter button opens the leaderboard once. back then asks for the Chapter scene.
        Assert.Equal(1, Social.leaderboardShown);
        s.Click("playingSet/back");
        Host.Run(0.1f);
        Assert.Equal(new[] { "Chapter" }, SceneManager.requested);
        Host.NoErrors();
    }

    [Fact]
    public void The_last_levels_ending_sets_chapter1_and_returns_to_Chapter()
    {
        Host.Fresh();
        PlayerPrefs.SetInt("help", 1);
        GameObject l = Level(6);
        // m0, box, str, mans and end_pic start hidden; the level's trigger and the ending turn
        // them on one by one.
        Host.Make(l, "m0").SetActive(false);
        Host.Make(l, "p1", typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().isTrigger = true;
        GameObject box = Host.Make(l, "box", typeof(BoxCollider2D));
        box.GetComponent<BoxCollider2D>().enabled = false;
        box.SetActive(false);
        Host.Make(l, "str").SetActive(false);
        Host.Make(l, "mans").SetActive(false);
        Bubble(l, "lau1", "哈哈");
        Bubble(l, "end_pic/lau", "完");
        l.transform.Find("end_pic").gameObject.SetActive(false);
        Scene2 s = Build(6);
        Host.Run(1.1f);
        s.Trigger("p1");
        Host.Run(2.1f);                             // the box drops and its collider turns on
        Assert.True(s.Level("box").GetComponent<BoxCollider2D>().enabled);
        // Touching the box, once its collider is on, starts the ending.
        s.Contact("box");
        Host.Run(2f + 1.44f + 1f + 0.1f);           // the box grows, the bubble is said, one more second
        Assert.Equal(1, PlayerPrefs.GetInt("chapter1"));
        Assert.True(Active(s.Level("end_pic")));
        // After the ending has run, chapter1 is set, end_pic is shown, the title and playingSet
        // are hidden, and no scene has been asked for yet.
        Assert.False(Active(s.Ui("title")));
        Assert.False(Active(s.Ui("playingSet")));
        Assert.Empty(SceneManager.requested);
        // 3.2 s later the Chapter scene is asked for exactly once.
        Host.Run(2.2f + 1f);
        Assert.Equal(new[] { "Chapter" }, SceneManager.requested);
        Host.NoErrors();
    }
}
