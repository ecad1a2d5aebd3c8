/*
 * Drives the chapter-4 scripts (Game4, Gui4, InputManager4, Player4, Bullet4) in a portrait scene,
 * and the hint scene driven by Tips4. Scene builds the canvas tree, the bounds and the bullet
 * label, puts Gui4, InputManager4 and Game4 on one manager object, and registers the "sperm"
 * bullet prefab. The Level helpers register level prefabs with the children the scripts look up.
 * Tests steer with Input.tilt, tap screen pixels, send collisions and triggers, and check state,
 * bullet counts, prefs, ads and requested scenes. xUnit creates a new instance per test and calls
 * Dispose after it, which clears the statics the scripts keep.
 */
using System;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Chapter 4 (scene "Game4", portrait, tilt and shoot) and its hint scene "Tips4".</summary>
public class Chapter4Tests : IDisposable
{
    /// <summary>
    /// These are set by each Scene call, and the helpers below read them.
    /// </summary>
    GameObject cav, end, win, player;
    Game4 game;

    // The locks and the chosen level are statics of the scripts: leave none behind for the next test.
    public void Dispose()
    {
        InputManager4.lockScreen(0);
        // Both are reset to 0 so the next test starts with no chosen chapter or level.
        Chapter.selectChapter = Chapter.selectLevel = 0;
    }

    // ---- the Game4 scene as the scripts look it up ----

    /// <summary>A UI button whose onClick the scene wires to InputManager4.buttonDown, as loadTip does.</summary>
    static GameObject Btn(GameObject parent, string path)
    {
        GameObject go = Host.Make(parent, path, typeof(Image), typeof(Button));
        // The lambda captures go, so buttonDown gets the pressed object. InputManager4.instance is
        // resolved only at click time.
        go.GetComponent<Button>().onClick.AddListener(() => InputManager4.instance.buttonDown(go));
        return go;
    }
    static void Click(GameObject go)
    {
        // A hidden button fails the test instead of firing. That is why the gc check calls
        // buttonDown directly.
        Assert.True(go.activeInHierarchy, go.name + " is hidden");
        go.GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>A dialogue group: lines with the text first and the bubble second.</summary>
    static GameObject Lau(GameObject level, string name, params string[] lines)
    {
        GameObject g = Host.Make(level, name);
        // Each line i becomes a child l{i} holding the text at said and the bubble sprite at bc.
        for (int i = 0; i < lines.Length; i++)
        {
            Host.Said(g, "l" + i + "/said", lines[i]);
            Host.Make(g, "l" + i + "/bc", typeof(SpriteRenderer));
        }
        return g;
    }

    static GameObject Level(int n) { return Host.Prefab("level" + n + "_4"); }

    /// <summary>Portrait screen; Sound, Gui4, InputManager4, Player4, Game4 in that order; "sperm" registered.</summary>
    Game4 Scene(int level, bool seenIntro = true)
    {
        // The screen is 640 × 1136 pixels. Tap positions such as (320, 200) and the white-pixel
        // test measure against it.
        Host.Fresh(640, 1136);
        InputManager4.lockScreen(0);
        Chapter.selectChapter = 3;
        Chapter.selectLevel = level;
        PlayerPrefs.SetInt("sound", 1);     // as the boot scene leaves it
        // A tilt of (0, -0.6) is neutral. The tests imply that each fixed step moves by 0.2 ×
        // (tilt − neutral): tilt x 0.5 gives 0.1 per step, and tilt y -0.35 gives 0.05.
        Input.tilt = new Vector3(0, -0.6f, 0);  // the phone held at its neutral tilt
        if (seenIntro) PlayerPrefs.SetInt("help", 1);
        Host.Sound();

        cav = Host.Make("Canvas", typeof(Canvas));
        Host.Make(cav, "start/str", typeof(Text));
        Host.Make(cav, "start/title");
        Host.Make(cav, "title/Text", typeof(Text));
        Btn(cav, "tipBt");
        Host.Make(cav, "tipBt/-1");
        Btn(cav, "tipMan");
        Host.Make(cav, "tipMan/Text", typeof(Text));
        Host.Make(cav, "white", typeof(Image));
        Btn(cav, "playingSet/sound");
        Host.Make(cav, "playingSet/sound/sign");
        Btn(cav, "playingSet/back");
        Btn(cav, "playingSet/help");
        win = Host.Make(cav, "win");
        Btn(win, "next");
        // win and end wait above the screen at y = 1200. The end panel is expected to slide to 0
        // after a death and back after redo.
        win.transform.localPosition = new Vector3(0, 1200, 0);
        end = Host.Make(cav, "end");
        foreach (string b in new[] { "gc", "rate", "share", "redo", "clear", "ad" }) Btn(end, b);
        Host.Make(end, "iq", typeof(Text));
        end.transform.localPosition = new Vector3(0, 1200, 0);
        foreach (string off in new[] { "start", "tipBt", "tipMan", "white", "win" }) cav.transform.Find(off).gameObject.SetActive(false);

        // Four box colliders are created as root objects named bound/upB, bound/down, bound/left
        // and bound/right.
        foreach (string b in new[] { "upB", "down", "left", "right" }) Host.Make("bound/" + b, typeof(BoxCollider2D));
        GameObject label = Host.Make("bulletNo", typeof(TextMesh));
        label.GetComponent<TextMesh>().text = "0";

        GameObject mgr = new GameObject("manager");
        // Gui4, InputManager4 and Game4 share the manager object. The player exists before Game4
        // is added.
        mgr.AddComponent<Gui4>().endObj = end;
        mgr.AddComponent<InputManager4>();
        player = Host.Make("player", typeof(Player4), typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(Animator));
        game = mgr.AddComponent<Game4>();
        game.cav = cav.transform;
        game.player = player.GetComponent<Player4>();
        game.bulletNo_lab = label.GetComponent<TextMesh>();

        // Each shot instantiates this prefab under the level. Sperms counts the children of
        // level_obj named "sperm".
        GameObject sperm = Host.Prefab("sperm");
        sperm.AddComponent<Bullet4>();
        sperm.AddComponent<Rigidbody2D>();
        sperm.AddComponent<BoxCollider2D>();
        return game;
    }

    GameObject LevelObj(string path) { return game.level_obj.transform.Find(path).gameObject; }
    /// <summary>
    /// Contact and Trigger send the event straight to the player. The level object's tag decides
    /// the result, and Trigger needs that object to have a Collider2D.
    /// </summary>
    void Contact(string path) { player.SendMessage("OnCollisionEnter2D", new Collision2D(LevelObj(path))); }
    void Trigger(string path) { player.SendMessage("OnTriggerEnter2D", LevelObj(path).GetComponent<Collider2D>()); }
    string Title() { return cav.transform.Find("title/Text").GetComponent<Text>().text; }
    int Sperms() { return game.level_obj.transform.Cast<Transform>().Count(t => t.name == "sperm"); }
    /// <summary>
    /// One frame follows the touch so the input is handled before the test asserts.
    /// </summary>
    static void TapScreen(float x, float y) { Host.TouchScreen(new Vector2(x, y)); Host.Frame(); }

    /// <summary>Level 9: an "obs_" rock that kills and a dialogue trigger.</summary>
    static void Level9()
    {
        GameObject l = Level(9);
        // A contact with the "obs_" rock kills the player.
        Host.Make(l, "rock", typeof(BoxCollider2D)).tag = "obs_";
        GameObject lau = Lau(l, "lau1", "abcd");
        lau.tag = "lau";
        // The "lau" tag and a trigger collider make lau1 start its dialogue on contact.
        lau.AddComponent<BoxCollider2D>().isTrigger = true;
    }

    /// <summary>Level 5: p0 carries the money (any child beyond its "bc"), p1 shoots coins.</summary>
    static GameObject Level5(bool money)
    {
        GameObject l = Level(5);
        Host.Make(l, "p0", typeof(TextMesh), typeof(MeshRenderer));
        Host.Make(l, "p0/bc", typeof(SpriteRenderer));
        // With money, p0 gets a child mon besides its bc, which the level treats as the money.
        if (money) Host.Make(l, "p0/mon", typeof(BoxCollider2D));
        Host.Make(l, "p1");
        // The coin prefab is instantiated under the level while it runs. The tip test counts these
        // "coin" children.
        Host.Prefab("prop5/coin");
        return l;
    }

    /// <summary>Level 7: the white path's turning props, the flash and the ending.</summary>
    static void Level7()
    {
        GameObject l = Level(7);
        foreach (string p in new[] { "p2", "p3", "p4", "p5", "p6" }) Host.Make(l, "prop/" + p);
        Host.Make(l, "prop1/p0");
        // p1 starts turned 90° about z, while p0 has no rotation.
        Host.Make(l, "prop1/p1").transform.eulerAngles = new Vector3(0, 0, 90);
        Host.Make(l, "bc", typeof(SpriteRenderer)).SetActive(false);
        Host.Make(l, "m0").SetActive(false);
        Lau(l, "lau0", "ab");
        Lau(l, "lau6", "ab");
        Lau(l, "end_pic/lau", "ab");
        l.transform.Find("end_pic").gameObject.SetActive(false);
        // end_pic is also registered as a prefab, besides the hidden end_pic group inside the
        // level.
        Host.Prefab("end_pic");
    }

    // ---- jobs ----

    [Fact]
    public void Start_types_the_intro_the_first_time_then_later_entries_load_the_level_at_once()
    {
        Scene(9, seenIntro: false);
        Level9();
        Host.Run(2);
        string typed = cav.transform.Find("start/str").GetComponent<Text>().text;
        Assert.StartsWith("经历了三次大冒险", typed);
        // After 2 s fewer than 40 characters are typed, no level exists yet and the screen lock is
        // set.
        Assert.True(typed.Length < 40);
        Assert.Null(GameObject.Find("level"));
        Assert.True(InputManager4.lockScreen_time > 0);
        // 11.5 s in, the level is loaded, "start" is destroyed and "help" is set to 1.
        Host.Run(9.5f);
        Assert.NotNull(GameObject.Find("level"));
        Assert.Null(cav.transform.Find("start"));
        Assert.Equal(1, PlayerPrefs.GetInt("help"));
        Host.NoErrors();

        Scene(9);
        Level9();
        // Stored before the first frame, so Game4 starts with passNo 12 and level 9's 20 bullets
        // shown.
        PlayerPrefs.SetInt("best4", 12);
        Host.Frame();
        Assert.NotNull(GameObject.Find("level"));
        Assert.Equal("10-大嘴", Title());
        Assert.Equal("20", game.bulletNo_lab.text);
        Assert.True(game.bulletNo_lab.gameObject.activeSelf);
        Assert.Equal(12, game.passNo);
        Assert.Equal(Game4.States.playing, Game4.state);
        Host.NoErrors();
    }

    [Fact]
    public void Tilt_moves_the_player_each_fixed_step_within_the_bounds_and_not_while_locked()
    {
        Scene(9);
        Level9();
        Host.Run(0.1f);
        // The player starts at (0, -5) and does not move at neutral tilt.
        Assert.Equal(new Vector2(0, -5), (Vector2)player.transform.position);
        Input.tilt = new Vector3(0.5f, -0.6f, 0);       // 0.1 to the right per step, level
        Host.Run(0.2f);
        // 0.2 s at 0.02 s per step is 10 steps of 0.1, which takes x from 0 to 1.
        Assert.Equal(1f, player.transform.position.x, 3);
        Assert.Equal(-5f, player.transform.position.y, 3);
        Input.tilt = new Vector3(0.5f, 1, 0);
        Host.Run(2);
        // At tilt (0.5, 1) for 2 s, x stops at InputManager4.xBound and y stops at 6.
        Assert.Equal(InputManager4.xBound, player.transform.position.x, 3);
        Assert.Equal(6f, player.transform.position.y, 3);

        // A dialogue trigger locks input while it is said (1.6 s).
        Trigger("lau1");
        Input.tilt = new Vector3(-0.5f, -0.6f, 0);
        Host.Run(1.4f);
        Assert.Equal(InputManager4.xBound, player.transform.position.x, 3);
        Host.Run(0.5f);
        // After 1.9 s the 1.6 s lock has passed and the player has moved left off the bound.
        Assert.True(player.transform.position.x < InputManager4.xBound - 0.5f);
        Host.NoErrors();
    }

    [Fact]
    public void A_tap_low_on_the_screen_shoots_up_and_spends_a_bullet_a_tap_on_the_touch_layer_goes_to_its_button()
    {
        // Level 4 (opening seen): input unlocks after 2 s with one bullet; "p5_l4" gives another.
        Scene(4);
        GameObject l = Level(4);
        foreach (string o in new[] { "m0", "str", "m2", "prop/p0/p01", "prop/p0/p02", "prop/p0/p03", "prop/p0/p04" }) Host.Make(l, o);
        foreach (string o in new[] { "p1", "p2", "p3", "p4" }) Host.Make(l, "prop/" + o, typeof(Rigidbody2D), typeof(BoxCollider2D));
        Host.Touchable(Host.Make(l, "p5_l4")).transform.position = new Vector3(1.5f, 3, 0);
        // The record "lau5" makes level 4 skip its opening.
        PlayerPrefs.SetString("3_4", "lau5");
        Host.Run(0.1f);
        TapScreen(320, 200);                              // still locked
        Assert.Equal(0, Sperms());
        Host.Run(2);
        // After 2.1 s input is unlocked with one bullet. Touching p5_l4 adds one bullet without
        // firing.
        Assert.Equal(1, game.getBulletNo());
        Host.Touch(new Vector3(1.5f, 3, 0));
        Assert.Equal(2, game.getBulletNo());
        Assert.Equal(0, Sperms());
        // y = 900 of 1136 is about 79% of the screen height from the bottom, which lies in the
        // band where taps do not shoot.
        TapScreen(320, 900);                              // upper 30%: no shot
        Assert.Equal(0, Sperms());

        TapScreen(320, 200);
        Assert.Equal(1, game.getBulletNo());
        GameObject bullet = LevelObj("sperm");
        Assert.Equal(new Vector2(0, 8), bullet.GetComponent<Rigidbody2D>().velocity);
        // A shot starts 0.5 above the player at (0, -4.5) and moves up at 8.
        Assert.Equal(new Vector3(0, -4.5f, 0), bullet.transform.position);
        GameObject p1 = LevelObj("prop/p1");
        bullet.SendMessage("OnCollisionEnter2D", new Collision2D(p1));
        Host.Frame();
        // A hit on prop p1 destroys both the bullet and p1 by the next frame.
        Assert.True(bullet == null && p1 == null);

        TapScreen(320, 200);
        TapScreen(320, 200);
        // The first of the two taps spends the last bullet and the second does nothing. One bullet
        // is on screen, and the label hides at 0.
        Assert.Equal(1, Sperms());
        Assert.Equal(0, game.getBulletNo());
        Assert.False(game.bulletNo_lab.gameObject.activeSelf);
        Host.NoErrors();
    }

    [Fact]
    public void Clearing_level_5_shows_the_win_and_next_skips_level_6_and_opens_level_7()
    {
        Scene(5);
        Level5(money: false);
        Level7();
        // levelNob_3 is 6 before the win. Next moves the game from 5 to 7 and raises it to 7.
        PlayerPrefs.SetInt("levelNob_3", 6);
        // With no money on p0, level 5 ends in a win by 10.5 s and its level object is gone.
        Host.Run(10.5f);
        Assert.Equal(Game4.States.end, Game4.state);
        Assert.True(win.activeSelf);
        Assert.Null(GameObject.Find("level"));
        Host.Run(0.2f);
        Click(win.transform.Find("next").gameObject);
        // After next, the panel leaves within 0.6 s and level 7 loads with its prop group.
        Host.Run(0.6f);
        Assert.False(win.activeSelf);
        Assert.Equal(7, game.levelNo);
        Assert.Equal(7, PlayerPrefs.GetInt("levelNob_3"));
        Assert.Equal("7-喵星球", Title());
        Assert.NotNull(GameObject.Find("level/prop"));
        Assert.Equal(Game4.States.playing, Game4.state);
        Host.NoErrors();
    }

    [Fact]
    public void Dying_saves_best4_and_shows_the_end_panel_redo_reloads_and_clear_drops_the_records()
    {
        // Level 5, whose end panel offers "clear" to replay its opening.
        Scene(5);
        Host.Make(Level5(money: false), "rock", typeof(BoxCollider2D)).tag = "obs_";
        PlayerPrefs.SetInt("best4", 3);
        Host.Run(0.1f);
        // 0.1 s in, the opening lau0 is already stored as a record of level 5.
        Assert.True(Chapter.haveRecord("lau0"));
        GameObject first = game.level_obj;
        Contact("rock");
        Assert.Equal(Game4.States.end, Game4.state);
        // A death adds 1 to best4, and after 1.7 s the panel is in with "EQ: 4". The old level
        // object is destroyed.
        Assert.Equal(4, PlayerPrefs.GetInt("best4"));
        Host.Run(1.7f);
        Assert.Equal(0, end.transform.localPosition.y, 3);
        Assert.Equal("EQ: 4", end.transform.Find("iq").GetComponent<Text>().text);
        Assert.True(first == null);

        Click(end.transform.Find("redo").gameObject);
        Host.Run(1.1f);
        Assert.Equal(1200, end.transform.localPosition.y, 3);
        Assert.NotNull(GameObject.Find("level"));
        Assert.Equal(Game4.States.playing, Game4.state);
        // Redo reloads level 5 with its 200 bullets and sends the panel back to 1200.
        Assert.Equal(200, game.getBulletNo());

        Contact("rock");
        Assert.Equal(5, PlayerPrefs.GetInt("best4"));
        Host.Run(1.7f);
        Click(end.transform.Find("clear").gameObject);
        // clear deletes the level's record key "3_5", then reloads the level.
        Assert.False(PlayerPrefs.HasKey("3_5"));
        Host.Run(1.1f);
        Assert.NotNull(GameObject.Find("level"));
        Assert.Equal(Game4.States.playing, Game4.state);
        Host.NoErrors();
    }

    [Fact]
    public void Level_3_moves_on_only_when_the_phone_screen_is_dimmed_under_10_percent()
    {
        Scene(3);
        GameObject l = Level(3);
        Lau(l, "lau0");
        Lau(l, "lau2", "ab");
        Lau(l, "lau4");
        foreach (string o in new[] { "man", "woman", "water", "bc1", "p0/gun" }) Host.Make(l, o, typeof(SpriteRenderer));
        Host.Make(l, "p1_par");
        Host.Make(l, "rock", typeof(BoxCollider2D)).tag = "obs_";
        Host.Make(l, "bc", typeof(SpriteRenderer)).SetActive(false);
        Host.Prefab("prop3/p1").AddComponent<Rigidbody2D>();
        PlayerPrefs.SetString("3_3", "lau0");            // the opening was seen on an earlier try
        // The brightness query answers 200, so the level does not move on. After 9 s the player's
        // sprite is hidden, there is no "light" record, and tipBt's first child has been renamed
        // "5".
        AndroidJavaObject.answers["bright"] = 200;
        Host.Run(9);
        Assert.False(player.GetComponent<SpriteRenderer>().enabled);
        Assert.False(Chapter.haveRecord("light"));
        Assert.Equal("5", cav.transform.Find("tipBt").GetChild(0).name);

        // Worked number: 20 / 255 ≈ 0.078, which is below 0.1. Within 1.1 s "light" is recorded
        // and tipBt is hidden.
        AndroidJavaObject.answers["bright"] = 20;         // 20/255 < 0.1
        Host.Run(1.1f);
        Assert.True(Chapter.haveRecord("light"));
        Assert.False(cav.transform.Find("tipBt").gameObject.activeSelf);
        Host.Run(4.1f);
        Assert.Equal(Game4.States.playing, Game4.state);
        // 4.1 s later play resumes with 40 bullets and the player visible.
        Assert.Equal(40, game.getBulletNo());
        Assert.True(player.GetComponent<SpriteRenderer>().enabled);
        Host.Run(3.1f);
        // By then p1_par holds one spawned child.
        Assert.Single(LevelObj("p1_par").transform.Cast<Transform>());
        Contact("rock");                                  // the gun stops with the player
        Host.Run(4);
        Assert.Equal(Game4.States.end, Game4.state);
        Host.NoErrors();
    }

    [Fact]
    public void Level_7_kills_the_player_on_screen_pixels_that_are_not_white_and_spares_it_on_white()
    {
        Scene(7);
        Level7();
        PlayerPrefs.SetInt("best4", 1);
        // The path is white left of x = 400 px; the player starts at 320 px.
        Texture2D.screen = (x, y) => x < 400 ? Color.white : Color.black;
        Host.Run(3);
        Assert.Equal(Game4.States.playing, Game4.state);
        Input.tilt = new Vector3(0.5f, -0.6f, 0);
        Host.Run(0.5f);
        Assert.Equal(Game4.States.end, Game4.state);
        Assert.Equal(2, PlayerPrefs.GetInt("best4"));
        // Tilting right at 0.1 per step ends the game within 0.5 s, with the player between x 0.4
        // and 0.8 once its pixel is no longer white.
        Assert.InRange(player.transform.position.x, 0.4f, 0.8f);
        Host.NoErrors();
    }

    [Fact]
    public void The_tip_button_pauses_the_game_with_its_hint_and_help_asks_for_Tips4()
    {
        Scene(5);
        Level5(money: true);
        PlayerPrefs.SetString("3_5", "lau0");
        Host.Run(1.2f);
        GameObject tipBt = cav.transform.Find("tipBt").gameObject;
        Click(tipBt);
        GameObject tipMan = cav.transform.Find("tipMan").gameObject;
        Assert.True(tipMan.activeSelf);
        // The hint pauses the game with timeScale 0. The coin count stays the same for 2 s and
        // grows again once tipMan is clicked.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("有钱就是任性!\n把钱打掉就任性不起来了.", tipMan.transform.Find("Text").GetComponent<Text>().text);
        int coins = game.level_obj.transform.Cast<Transform>().Count(t => t.name == "coin");
        Host.Run(2);
        Assert.Equal(coins, game.level_obj.transform.Cast<Transform>().Count(t => t.name == "coin"));

        Click(tipMan);
        Assert.Equal(1, Time.timeScale);
        Assert.False(tipMan.activeSelf);
        Host.Run(1);
        Assert.True(game.level_obj.transform.Cast<Transform>().Count(t => t.name == "coin") > coins);

        GameObject help = cav.transform.Find("playingSet/help").gameObject;
        Click(help);
        Assert.Equal(new[] { "Tips4" }, SceneManager.requested);
        // help requests "Tips4" and hides its own button.
        Assert.False(help.activeSelf);
        Host.NoErrors();
    }

    [Fact]
    public void Ads_only_a_ready_and_finished_video_gives_the_hint_and_the_interstitial_shows_at_the_7th_count()
    {
        Scene(9);
        Level9();
        // The hint prefab for level 9 is registered as "tips4/9_0" with the name "tip" and a
        // Button so it can be closed.
        Host.Prefab("tips4/9_0", "tip").AddComponent<Button>();
        PlayerPrefs.SetInt("best4", 5);
        Host.Run(4.5f);                                   // the interstitial is asked for after 4 s
        GameObject ad = end.transform.Find("ad").gameObject;
        // One cycle is redo, wait out the lock, die on the rock, and wait for the panel. Each
        // cycle adds 1 to best4.
        Action dieAndRedo = () => { Click(end.transform.Find("redo").gameObject); Host.Run(1.1f); Contact("rock"); Host.Run(1.7f); };

        Advertisement.ready = false;
        Contact("rock");                                  // count 6
        Host.Run(1.7f);
        // A video that is not ready dims the ad button to alpha 0.3, and a click plays nothing.
        Assert.Equal(0.3f, ad.GetComponent<Image>().color.a, 3);
        Click(ad);
        Assert.Empty(Advertisement.shows);
        Assert.Equal(0, InterstitialAd.shows);

        Advertisement.ready = true;
        Advertisement.result = ShowResult.Skipped;
        dieAndRedo();                                     // count 7
        // Count 7 shows the first interstitial because the death came after the 4 s load request.
        Assert.Equal(1, InterstitialAd.shows);
        Click(ad);
        Assert.Equal(new[] { "rewardedVideo" }, Advertisement.shows);
        Assert.False(ad.activeSelf);
        Host.Run(1.5f);
        // A skipped video hides the button but brings up no hint.
        Assert.Null(cav.transform.Find("tipBc"));

        Advertisement.result = ShowResult.Finished;
        dieAndRedo();                                     // count 8
        Assert.Equal(1, InterstitialAd.shows);
        Click(ad);
        Host.Run(1.1f);
        GameObject tip = cav.transform.Find("tipBc").gameObject;
        Click(tip);
        Host.Run(1.1f);
        // A finished video brings up tipBc, and a click removes it within 1.1 s.
        Assert.True(tip == null);

        for (int count = 9; count <= 14; count++) dieAndRedo();
        // Count 14 is the next 7th count, so a second interstitial shows.
        Assert.Equal(2, InterstitialAd.shows);            // the shown one was replaced by a loaded one
        Host.NoErrors();
    }

    [Fact]
    public void A_death_at_the_7th_count_before_the_interstitial_is_asked_for_still_ends_with_the_end_panel()
    {
        Scene(9);
        Level9();
        PlayerPrefs.SetInt("best4", 13);
        Host.Run(1.5f);
        // Count 14 comes only 1.5 s after the start, before the interstitial is requested. No
        // interstitial shows, but the end panel still slides in.
        Contact("rock");                                  // count 14, 1.5 s in: no interstitial yet
        Host.Run(1.7f);
        Assert.Equal(0, end.transform.localPosition.y, 3);
        Assert.Equal(0, InterstitialAd.shows);
        Host.NoErrors();
    }

    [Fact]
    public void Other_buttons_sound_share_rate_leaderboard_and_back()
    {
        Scene(9);
        Level9();
        Host.Run(0.1f);
        // sign is the sound button's first child. Each click flips it and the "sound" pref.
        GameObject sound = cav.transform.Find("playingSet/sound").gameObject, sign = sound.transform.GetChild(0).gameObject;
        Assert.False(sign.activeSelf);
        Click(sound);
        Assert.True(sign.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("sound"));
        Click(sound);
        Assert.False(sign.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("sound"));

        Contact("rock");
        Host.Run(1.7f);
        Click(end.transform.Find("share").gameObject);
        // share passes 0 as the first item of the share call.
        Assert.Equal(0, (int)SharePluginiOS.shared.Single()[0]);
        Host.Run(1.1f);
        Click(end.transform.Find("rate").gameObject);
        Assert.Single(Application.openedURLs);
        Host.Run(1.1f);
        // Gui4.Start hides the end panel's gc on this build, so only its dispatch is checked.
        GameObject gc = end.transform.Find("gc").gameObject;
        Assert.False(gc.activeSelf);
        InputManager4.instance.buttonDown(gc);
        Assert.Equal(1, Social.leaderboardShown);
        Host.Run(1.1f);
        Click(cav.transform.Find("playingSet/back").gameObject);
        // back requests "Chapter" within 0.1 s.
        Host.Run(0.1f);
        Assert.Equal(new[] { "Chapter" }, SceneManager.requested);
        Host.NoErrors();
    }

    [Fact]
    public void Winning_the_last_level_plays_the_ending_marks_the_chapter_done_and_returns_to_Chapter()
    {
        Scene(7);
        Level7();
        // The record "s0" skips the first stage.
        PlayerPrefs.SetString("3_7", "s0");              // the first stage was passed before
        Host.Run(1);
        // Walk up from (0, -5.5) to the centre of the cross: 0.05 per step for 2.2 s.
        Input.tilt = new Vector3(0, -0.35f, 0);
        Host.Run(2.2f);
        Input.tilt = new Vector3(0, -0.6f, 0);
        Assert.InRange(player.transform.position.y, -0.15f, 0.15f);
        Host.Run(10);                                     // the turn ends with p0 at 0 and p1 at 90
        // After the turn the player rests at y -0.25 and play continues.
        Assert.Equal(-0.25f, player.transform.position.y, 3);
        Assert.Equal(Game4.States.playing, Game4.state);
        Host.Run(45);
        // By 45 s later "chapter3" is 1 and the playing set is hidden. "Chapter" is requested 3 s
        // after that.
        Assert.Equal(1, PlayerPrefs.GetInt("chapter3"));
        Assert.False(cav.transform.Find("playingSet").gameObject.activeSelf);
        Host.Run(3);
        Assert.Equal(new[] { "Chapter" }, SceneManager.requested);
        Host.NoErrors();
    }

    // ---- Tips4 ----

    [Fact]
    public void Tips4_taps_walk_the_figure_each_return_takes_a_brain_item_then_the_hint_drops_in_and_leads_back()
    {
        Transform tor, brain;
        TipsScene(out tor, out brain);
        Action tap = () => TapScreen(320, 200);
        Action round = () =>
        {
            // Taps at y 200 step the figure down until y ≤ -9, then up until y ≥ 2. The extra tap
            // at the top removes one brain child.
            for (int i = 0; i < 20 && tor.position.y > -9; i++) tap();
            Assert.True(tor.position.y <= -9);            // down to the bottom
            for (int i = 0; i < 60 && tor.position.y < 2; i++) tap();
            tap();                                        // back at the top: one item goes
        };
        Host.Frame();
        // A tap in the upper half leaves the figure at y 0.
        TapScreen(320, 900);                              // upper half: no step
        Assert.Equal(0, tor.position.y, 3);
        round();
        Host.Run(1.1f);
        Assert.Equal(1, brain.childCount);
        Assert.Null(GameObject.Find("Canvas/tipBc"));
        round();
        Host.Run(3.2f);
        // The second round empties the brain, turns the light on and brings in tipBc, which
        // reaches y 0 within 1 s.
        Assert.Equal(0, brain.childCount);
        Assert.True(GameObject.Find("light").GetComponent<SpriteRenderer>().enabled);
        GameObject pic = GameObject.Find("Canvas/tipBc");
        Host.Run(1);
        Assert.Equal(0, pic.transform.localPosition.y, 3);
        pic.GetComponent<Button>().onClick.Invoke();
        Host.Run(0.6f);
        // Clicking the hint requests Game4 after 0.6 s. In a fresh Tips scene the back button does
        // the same.
        Assert.Equal(new[] { "Game4" }, SceneManager.requested);
        Host.NoErrors();

        TipsScene(out tor, out brain);
        Host.Run(0.1f);
        GameObject.Find("back").GetComponent<Button>().onClick.Invoke();
        Host.Run(0.6f);
        Assert.Equal(new[] { "Game4" }, SceneManager.requested);
        Host.NoErrors();
    }

    static Tips4 TipsScene(out Transform tor, out Transform brain)
    {
        Host.Fresh(640, 1136);
        // Level 3 selects the hint prefab "tips4/3_0", registered under the name "tip" with a
        // Button.
        Chapter.selectLevel = 3;
        Host.Sound();
        Host.Prefab("rain");
        Host.Prefab("tips4/3_0", "tip").AddComponent<Button>();
        GameObject canvas = Host.Make("Canvas", typeof(RectTransform), typeof(Canvas));
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(640, 1136);
        Host.Make(canvas, "Text", typeof(Text));
        Host.Make(canvas, "white", typeof(Image)).GetComponent<Image>().color = new Color(1, 1, 1, 0);
        Host.Make(canvas, "white/0").SetActive(false);
        Host.Make(canvas, "white/1").SetActive(false);
        GameObject back = Host.Make(canvas, "back", typeof(Image), typeof(Button));
        Host.Make("light", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().enabled = false;
        tor = Host.Make("tor").transform;
        // tors holds the figure, its step0 and step1 children, and the separate "up" object, in
        // that order.
        Transform[] tors = { tor, Host.Make(tor.gameObject, "step0").transform, Host.Make(tor.gameObject, "step1").transform, Host.Make("up").transform };
        brain = Host.Make("brain").transform;
        Host.Make(brain, "a");
        // Two brain children mean that two returns to the top empty the brain.
        Host.Make(brain, "b");
        Tips4 tips = Host.Make("tips", typeof(Tips4)).GetComponent<Tips4>();
        tips.tors = tors;
        tips.brain = brain;
        tips.cav = canvas.transform;
        // back is wired to Tips4.OnButtonDown with its own transform.
        back.GetComponent<Button>().onClick.AddListener(() => tips.OnButtonDown(back.transform));
        return tips;
    }
}
