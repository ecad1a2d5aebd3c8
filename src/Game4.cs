/*
 * Runs one chapter of a level-based touch-and-tilt game. Start picks the level and creates the
 * shared delay_obj, then shows the start screen. loadLevel resets the player, instantiates the
 * level prefab from Resources, and hands it to levelAn, which branches on levelNo into scripted
 * sequences. Those sequences are chains of delay_do callbacks, DOTween tweens, coroutines and
 * InvokeRepeating timers that show dialogue through showSaid, spawn props and bullets, and lock
 * input through InputManager4. Shared state is the static state and delay_obj, level_obj, the
 * bullet count kept as the text of bulletNo_lab, and the tip index kept as the name of tipBt's
 * first child. playerDie sets state to end, kills every pending delay_do at once and cancels the
 * level's repeating timers, and many callbacks check for end themselves.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;

/// <summary>
/// Other scripts reach the scene's single copy through the static instance and share the static
/// state and delay_obj fields, so the scene needs exactly one Game4 for those to stay consistent.
/// </summary>
public class Game4 : MonoBehaviour
{
    /// <summary>
    /// Returns the instance stored by Start, so it is null for any caller that runs before this
    /// object's Start.
    /// </summary>
    public static Game4 instance
    {
        get { return game; }
    }

    /// <summary>
    /// Backing field for instance; it is assigned in Start only after the test-mode level lookup
    /// has finished.
    /// </summary>
    private static Game4 game = null;

    /// <summary>
    /// Phase values for the static state; playing enables movement and shooting, end makes tweens
    /// and coroutines stop themselves, and wait_l3 uses said_lau while its dialogue waits for the
    /// brightness check.
    /// </summary>
    public enum States
    {
        start,
        playing,
        end,
        reStart,
        said_lau,
    }

    public float gravity;
    public float walk_speed;
    /// <summary>
    /// Count of ended rounds: Start reads it from PlayerPrefs "best4", end increments it and saves
    /// it back, and showAd uses it modulo Chapter.ad_inv to space out interstitials.
    /// </summary>
    public int passNo;
    public Player4 player;
    public GameObject level_obj;
    /// <summary>
    /// The bullet count lives only in this label's text; getBulletNo parses it back, so anything
    /// that writes the text must write an integer.
    /// </summary>
    public TextMesh bulletNo_lab;
    private int ad_a;
    private BannerView bannerView;

    /// <summary>
    /// Static so other classes can read the phase; game_start sets playing, end and playerDie set
    /// end, and wait_l3 sets said_lau.
    /// </summary>
    public static States state;
    /// <summary>
    /// Current level index; loadLevel adds to it, and levelAn, playerDie, moveGravite and
    /// FixedUpdate all branch on it.
    /// </summary>
    public int levelNo;
    public GameObject face_obj;
    public TextMesh endStr_lab;

    /// <summary>
    /// Empty object whose X tweens act as timers for delay_do; playerDie kills all tweens on its
    /// transform, which cancels every pending delayed callback in one step.
    /// </summary>
    public static GameObject delay_obj;
    private bool a_l10;
    public Transform cav;
    /// <summary>
    /// Created once on the first requestInter and reused for later loads.
    /// </summary>
    InterstitialAd interstitial;
    /// <summary>
    /// Tip button under the canvas, found in Start; its first child's name carries the current tip
    /// index as text, with "-1" meaning no tip.
    /// </summary>
    Transform tipBt;

    /// <summary>
    /// Fade-in and fade-out time per dialogue line; getSaidTime_single adds it twice, and
    /// showEndPic raises it to 1 together with singleLetterTime to 0.3.
    /// </summary>
    float dialogShowTime = 0.6f;
    float singleLetterTime = 0.1f;

    /// <summary>
    /// Schedules func by tweening delay_obj's X to 0 over de_time and running func on completion;
    /// the X never changes, so the tween is only a timer, and many such timers run side by side on
    /// the same transform.
    /// </summary>
    public static void delay_do(TweenCallback func, float de_time, bool isDo = true)
    {
        if (!isDo)
        {
            return;
        }
        // Because the timer is a tween, it follows Time.timeScale and dies with
        // delay_obj.transform.DOKill in playerDie.
        delay_obj.transform.DOMoveX(0, de_time).OnComplete(func);
    }

    /// <summary>
    /// Only logs "err:" plus the message when the condition is false; execution carries on either
    /// way.
    /// </summary>
    public static void priErr(bool b, string str)
    {
        if (!b)
        {
            Debug.LogError("err:" + str);
        }
    }

    public void showEnd(int type)
    {
    }

    /// <summary>
    /// Restores the player's animator to normal playback speed.
    /// </summary>
    void initData()
    {
        Player4.instance.ani.speed = 1;
    }

    /// <summary>
    /// Loads the prefab named by getLevelName, so level 3 loads "level3_4", instantiates it and
    /// stores it in level_obj, which the level scripts search by child name.
    /// </summary>
    void loadLevel_(int level)
    {
        GameObject level_fab = Resources.Load(getLevelName(level)) as GameObject;
        if (level_fab == null)
        {
            print("load resources err");
        }
        GameObject level_temp = Instantiate(level_fab);
        level_obj = level_temp;
        // The name "level" is what shoot_l2 looks up with GameObject.Find.
        level_temp.name = "level";
        // The level sits at z 0.1, behind the player, which playerStartPt places at z -1.
        level_temp.transform.position = new Vector3(0, 0, 0.1f);
        // levelAn runs right away, before loadLevel's game_start, so each level's opening script
        // starts in the same frame the prefab appears.
        levelAn(level_temp);
    }


    public void setTestStr(string str)
    {
        var tr = cav.FindChild("testStr");
        tr.gameObject.SetActive(true);
        tr.GetComponent<Text>().text = str;
    }

    public void delectLevel()
    {
        Destroy(level_obj);
    }

    /// <summary>
    /// index is added to levelNo, so 1 advances to the next level and 0 reloads the current one;
    /// only 1 calls Chapter.passNextLevel.
    /// </summary>
    public void loadLevel(int index)
    {
        levelNo += index;
        // Level 6 is stepped over on this path: advancing from 5 gives 6, which is replaced by 7.
        if (levelNo == 6)
        {
            levelNo = 7;
        }
        if (index == 1)
        {
            Chapter.passNextLevel();
            Debug.Log("next level");
        }
        else
        {
            print("redo level:" + levelNo);
        }
        priErr(levelNo >= 0, "err");
        // The player is reset before the level is built, because some level scripts attach objects
        // to the player or read its position during levelAn.
        playerStartPt();

        loadLevel_(levelNo);  //加载地图


        // game_start runs only after levelAn has returned, so any state set synchronously inside
        // levelAn is replaced by playing here.
        game_start(); //开始
        playerAni("r_init");
    }

    /// <summary>
    /// Puts the player at (0,-5,-1) with zero gravity, which undoes the gravityScale of 3 set by
    /// playerDie.
    /// </summary>
    public void playerStartPt()
    {
        player.transform.position = new Vector3(-0, -5, -1);     //player 初始位置
        player.GetComponent<Rigidbody2D>().gravityScale = 0;
        // Outside level 0, every child from index 12 up is removed, keeping the first 12; level 0
        // keeps extras such as the pig that addPig_l0 attaches.
        if (levelNo != 0)
        {
            int play_childNo = player.transform.childCount;
            if (play_childNo > 12)
            {
                // Walking from the last index down keeps the remaining indices valid, and
                // DestroyImmediate changes childCount at once, so 15 children lose 14, 13 and 12
                // in this loop.
                for (int i = play_childNo - 1; i >= 12; i--)
                {
                    DestroyImmediate(player.transform.GetChild(i).gameObject);
                }
            }
        }

        print("init pt");  //设置player初始位置和状态
    }


    /// <summary>
    /// Starts play: clears a_l10, sets state to playing, shows the level title, switches the input
    /// layer mask to "playing" and hides any banner.
    /// </summary>
    public void game_start()
    {
        a_l10 = false;
        state = States.playing;
        playerAni("init");
        setLevelTitle();


        // The mask name is how InputManager4 tells play input from end-screen input; playerDie
        // switches it to "end".
        InputManager4.setLayerMask("playing");
        if (bannerView != null)
        {
            bannerView.Hide();
        }
        print("game start");
    }

    /// <summary>
    /// Ends a round: sets state to end, counts and saves the pass, shows the end screen, may show
    /// an ad, plays a laugh sound and hides the tip button without clearing its index.
    /// </summary>
    public void end()
    {
        state = States.end;
        // playerDie also calls end, so deaths add to passNo and to the ad count as well.
        passNo++;
        saveBest();

        Gui4.instance.showEndInfo();
        showAd();
        smile();
        hideTipBt();
    }

    void showHelp()
    {
    }

    public void showHelp1()
    {

    }

    /// <summary>
    /// t defaults to 2 seconds after an interstitial is shown; Start waits 4 seconds before the
    /// first request.
    /// </summary>
    void requestinster_de(float t = 2)
    {
        // An Invoke, not a delay_do, so playerDie's kill of the delay tweens does not cancel it.
        Invoke("requestInter", t);
    }

    /// <summary>
    /// Creates the interstitial on first use and loads a new ad request on every call, since a
    /// shown interstitial must be loaded again before it can be shown.
    /// </summary>
    void requestInter()
    {
        string t = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";   //上线ID
        // This assignment replaces the previous one, so the second ad unit ID is the one passed to
        // InterstitialAd.
        t = "ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY";   //上线ID

        if (interstitial == null)
        {
            interstitial = new InterstitialAd(t);
        }
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }

    /// <summary>
    /// Shows the interstitial only when one has finished loading and then schedules a reload; if
    /// none is ready it falls back to showBanner.
    /// </summary>
    void showInter()
    {
        if (interstitial != null && interstitial.IsLoaded())
        {
            interstitial.Show();
            requestinster_de();
        }
        else
        {
            showBanner();
        }
    }

    public void showBanner()
    {
    }

    /// <summary>
    /// 根据次数播放广告
    /// </summary>
    void showAd()
    {
        // Skipped when running in the macOS editor and when Game.showAd is off.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }
        if (!Game.showAd)
        {
            return;
        }
        // end increments passNo before this check, so with ad_inv 3 the interstitial is tried on
        // passes 3, 6, 9 and so on.
        if (passNo % Chapter.ad_inv == 0)
        {
            showInter();
        }
    }

    /// <summary>
    /// 隐藏广告banner
    /// </summary>
    public void hideAd()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
        }
    }

    /// <summary>
    /// Hides the banner first; type 0 shows the default Unity Ads placement with no result
    /// handling, and any other type shows "rewardedVideo" and reports to HandleShowResult.
    /// </summary>
    public void showVideoAd(int type = 0)
    {
        hideAd();
        if (type == 0)
        {
            Advertisement.Show();
        }
        else
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult; //显示广告结果回调函数
            Advertisement.Show("rewardedVideo", options);//2D ads
        }
    }
    /// <summary>
    /// Only a fully watched rewarded video grants the reward, which is showTips with no object, so
    /// the level's tip prefab gets loaded; skipped and failed views give nothing.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                showTips();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                break;
        }
    }

    /// <summary>
    /// Shows the button again only when a tip index is stored, so after hideTipBt(true) has written
    /// "-1" it stays hidden; int.Parse throws if the name is not an integer.
    /// </summary>
    public void showTipBt()
    {
        int no = int.Parse(tipBt.GetChild(0).name);
        if (no >= 0)
        {
            tipBt.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Shows the button and stores type as the tip index that showTipMan reads back later.
    /// </summary>
    public void showTipBt(int type = 0)
    {
        tipBt.gameObject.SetActive(true);
        tipBt.GetChild(0).name = type.ToString();
    }
    /// <summary>
    /// Hiding keeps the stored index unless clear is true, so a later parameterless showTipBt can
    /// bring back the same tip.
    /// </summary>
    public void hideTipBt(bool clear = false)
    {
        tipBt.gameObject.SetActive(false);
        if (clear)
        {
            tipBt.GetChild(0).name = "-1";
        }
    }


    /// <summary>
    /// Opens the tip panel with the text chosen by the stored tip index.
    /// </summary>
    public void showTipMan()
    {
        // Setting timeScale to 0 halts scaled-time tweens, delay_do timers, Invoke timers and
        // WaitForSeconds until it is raised again.
        Time.timeScale = 0;
        var man = cav.FindChild("tipMan");
        var str = man.FindChild("Text").GetComponent<Text>();
        man.gameObject.SetActive(true);
        // Indices 0 to 9 each set a text; any other index leaves the panel's previous text in
        // place.
        switch (int.Parse(tipBt.GetChild(0).name))
        {
            case 0:
                str.text = "Hello!点那二货";
                break;
            case 1:
                str.text = "3线:试试别从空白处过.\n4线:注意右下方显示有子弹.";
                break;
            case 2:
                str.text = "子弹要躲开？小怪不能碰？\n这是你认为的吧？";
                break;
            case 3:
                str.text = "没注意到保护圈遇啥灭啥吗？";
                break;
            case 4:
                str.text = "Hi,注意到它们有不同颜色没？\n会不会是有顺序呢？";
                break;
            case 5:
                str.text = "干那事,光天白日的不好吧？";
                break;
            case 6:
                str.text = "既然孙子多得打不完,\n当初何必要造人？";
                break;
            case 7:
                str.text = "不是说攻破2郎的南天门吗？\n一个子弹就够了.";
                break;
            case 8:
                str.text = "有钱就是任性!\n把钱打掉就任性不起来了.";
                break;
            case 9:
                str.text = "正交时停留片刻那会儿\n有没有想到十字架？";
                break;
        }
    }

    /// <summary>
    /// Picks the variant of the current level's tip: level 2 uses variant 1 once the "lau5" record
    /// exists, level 4 uses 1 when PlayerPrefs "text_l4" is 1, and all other cases use 0.
    /// </summary>
    public static int getTip_index()
    {
        int tip_index = 0;
        switch (Chapter.selectLevel)
        {
            case 2:
                if (Chapter.haveRecord("lau5"))
                {
                    tip_index = 1;
                }
                break;
            case 4:
                if (PlayerPrefs.GetInt("text_l4", 0) == 1)
                {
                    tip_index = 1;
                }
                break;
        }
        return tip_index;
    }

    /// <summary>
    /// Flashes a white canvas overlay and, at its brightest moment, either loads the tip prefab
    /// when obj is null or destroys obj, so the swap happens under full cover.
    /// </summary>
    public void showTips(GameObject obj = null)
    {
        var white = cav.FindChild("white");
        white.gameObject.SetActive(true);
        // Sibling index 10 draws the overlay above earlier canvas siblings.
        white.SetSiblingIndex(10);
        float t = Chapter.showWhite_time;
        // Each fade lasts Chapter.showWhite_time, so the whole flash takes twice that and the swap
        // happens halfway through.
        white.GetComponent<Image>().DOFade(1, t).OnComplete(() =>
        {
            white.GetComponent<Image>().DOFade(0, t).OnComplete(() =>
            {
                white.gameObject.SetActive(false);
            });
            // With obj null this is the reward path from HandleShowResult, so the tip appears.
            if (obj == null)
            {
                loadTip();
            }
            else
            {
                Destroy(obj);
            }
        });
        // Input is locked for one fade length, which covers the fade-in up to the swap.
        InputManager4.lockScreen(t);
    }

    /// <summary>
    /// Builds the tip path from the level and getTip_index, so level 2 with the "lau5" record loads
    /// "tips4/2_1", and routes the tip's click back to InputManager4.buttonDown with the tip
    /// object.
    /// </summary>
    void loadTip()
    {
        int tip_index = getTip_index();
        GameObject tip_fab = Resources.Load("tips4/" + levelNo + "_" + tip_index) as GameObject;
        var help_obj = Instantiate(tip_fab);
        help_obj.name = "tipBc";
        // SetParent keeps world position by default, so the local position and scale are reset
        // after it to centre the tip at unit size.
        help_obj.transform.SetParent(cav);
        help_obj.GetComponent<Button>().onClick.AddListener(() =>
        {
            InputManager4.instance.buttonDown(help_obj);
        });
        help_obj.transform.localPosition = new Vector3(0, 0, 0);
        help_obj.transform.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// Plays one of two laugh sounds at random; the int Random.Range excludes its upper bound, so
    /// the index is 0 or 1.
    /// </summary>
    public void smile(float de_time = 0)
    {
        int[] arr = new int[] { 
            0,
            64,
        };
        // A non-zero de_time delays the sound through delay_do, so playerDie's kill of the delay
        // tweens can cancel it, while the immediate branch cannot be cancelled.
        int rand = Random.Range(0,arr.Length);
        int id = arr[rand];
        if (de_time == 0)
        {
            Sound.instance.soundAt(id, 0.5f, 1);
        }
        else
        {
            delay_do(() =>
            {
                Sound.instance.soundAt(id, 0.5f, 1);
            }, de_time);
        }
    }

    /// <summary>
    /// The sound index is 43 plus t, so t picks one of consecutive bird sounds.
    /// </summary>
    public void birdCall(int t = 0)
    {
        Sound.instance.soundAt(43 + t, 0.5f, 1);
    }

    /// <summary>
    /// Spawns a "drop" prefab at pt: type 0 falls and is destroyed, any other type stretches and
    /// settles in place and is then only deactivated.
    /// </summary>
    public void drop(Vector2 pt, float sca = 1, bool isSound = true,int type = 0)
    {
        GameObject drop_fab = Resources.Load("drop") as GameObject;
        var m_obj = Instantiate(drop_fab);
        var drop = m_obj.transform;
        drop.position = pt;
        if (type == 0)
        {
            drop.localScale = new Vector2(sca, sca);
            // Falls 14 units below its start over 1 second, speeding up, then destroys itself.
            drop.DOMoveY(-14, 1).SetRelative().SetEase(Ease.InSine).OnComplete(() =>
            {
                Destroy(drop.gameObject);
            });
        }
        else
        {
            // The stretch lasts sca - 0.5 seconds, so sca 1 stretches to 1.5 over 0.5 s, while
            // level 2's call with sca 0.5 jumps straight to 1.0 in zero time before the elastic
            // settle.
            drop.DOScaleY(sca + 0.5f, sca - 0.5f);
            drop.DOScaleY(1, 2).SetDelay(0.5f).SetEase(Ease.OutElastic).OnComplete(() =>
            {
                drop.gameObject.SetActive(false);
            });
        }
        if (isSound)
        {
            Sound.instance.soundAt(5, 0.5f);
        }
    }

    /// <summary>
    /// Writes passNo under the same key Start reads it from, so the count carries across sessions.
    /// </summary>
    public void saveBest()
    {
        PlayerPrefs.SetInt("best4", passNo);
    }

    //扣子弹
    public void addBullet(int no = 1)
    {
        // A negative no removes bullets; setBulletNo clamps at zero, so 0 + (-1) stays 0.
        setBulletNo(getBulletNo() + no);
    }

    /// <summary>
    /// Clamps negatives to zero, writes the count as text and hides the label at zero; a hidden
    /// label still holds "0" for getBulletNo.
    /// </summary>
    public void setBulletNo(int no)
    {
        if (no < 0)
        {
            no = 0;
        }
        bulletNo_lab.text = no.ToString();
        if (no == 0)
        {
            bulletNo_lab.gameObject.SetActive(false);
        }
        else
        {
            bulletNo_lab.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Reads the count back from the label, so it works only while the text is the integer
    /// setBulletNo wrote.
    /// </summary>
    public int getBulletNo()
    {
        return int.Parse(bulletNo_lab.text);
    }

    public void setSoundSign()
    {
    }

    void showSoundSign()
    {
    }

    bool isShared()
    {
        return true;
    }

    /// <summary>
    /// Test mode wipes all PlayerPrefs and takes the first level object named "level{i}_4", for i
    /// from 0 to 9, found active in the scene, hiding it; otherwise the level comes from
    /// Chapter.selectLevel.
    /// </summary>
    void Start()
    {
        if (Game.test)
        {
            PlayerPrefs.DeleteAll();
            // GameObject.Find only returns active objects, so an inactive test level in the scene
            // is not picked.
            for (int i = 0; i < 10; i++)
            {
                var level = GameObject.Find(getLevelName(i));
                if (level != null)
                {
                    levelNo = i;
                    level.SetActive(false);
                    Debug.Log("into level:" + i);
                    break;
                }
            }
        }
        else
        {
            levelNo = Chapter.selectLevel;
        }

        // From here on, instance returns this object.
        game = this;
        Camera.main.backgroundColor = Chapter.cam_col;
        // Reads back the pass count saved by saveBest, or 0 on first run.
        passNo = PlayerPrefs.GetInt("best4", 0);
        // delay_obj must exist before anything calls delay_do.
        delay_obj = new GameObject();
        delay_obj.name = "delay_obj";
        // tipBt must be found here because showTipBt, hideTipBt and showTipMan all use it without
        // a null check.
        tipBt = cav.FindChild("tipBt");
        Gui4.instance.showStart();
        // Requested through Invoke, so the first ad load happens 4 seconds after start and
        // survives playerDie's tween kill.
        requestinster_de(4);

        setSound();

    }

    /// <summary>
    /// Turns on the sound button's first child when PlayerPrefs "sound" is 0, which is also the
    /// default when the key is missing.
    /// </summary>
    void setSound()
    {
        bool b = PlayerPrefs.GetInt("sound") == 0;
        cav.FindChild("playingSet/sound").GetChild(0).gameObject.SetActive(b);
    }

    /// <summary>
    /// Builds names such as "level3_4" for level 3, used both for the Resources prefab and for the
    /// test-mode scene lookup.
    /// </summary>
    string getLevelName(int no)
    {
        return "level" + no + "_4";
    }

    /// <summary>
    /// Shows the title bar with the name from Chapter.getLevelName.
    /// </summary>
    void setLevelTitle()
    {
        var title = cav.FindChild("title");
        title.gameObject.SetActive(true);
        title.GetChild(0).GetComponent<Text>().text = Chapter.getLevelName();
    }

    /// <summary>
    /// Hides the title and the tip button together.
    /// </summary>
    public void hideTitle()
    {
        var title = cav.FindChild("title");
        title.gameObject.SetActive(false);
        hideTipBt();
    }

    /// <summary>
    /// Shows each child of tr: alpha is set to 0 at once, faded to 1 over 1 second, then faded back
    /// to 0 after saidKeep_time.
    /// </summary>
    void showSaid_(Transform tr, float saidKeep_time)
    {
        foreach (Transform lau in tr)
        {
            lau.gameObject.SetActive(true);
            // A zero-length fade applies alpha 0 immediately, so the fade-in always starts from
            // transparent.
            lau.GetComponent<Renderer>().material.DOFade(0, 0).SetEase(Ease.Linear);
            lau.GetComponent<Renderer>().material.DOFade(1, 1);
            lau.GetComponent<Renderer>().material.DOFade(0, 1).SetDelay(saidKeep_time).OnComplete(() =>
            {
            });
        }

    }

    /// <summary>
    /// Played every 0.8 seconds by toEnd_l9_ until its text animation ends.
    /// </summary>
    void sound_l7()
    {
        Sound.instance.soundAt(20, 0.5f);
    }

    //抖动
    public void camShake()
    {
        // Shakes the camera for 0.2 s with strength 0.5, vibrato 10 and randomness 90, snapping
        // positions to whole units.
        Camera.main.DOShakePosition(0.2f, 0.5f, 10, 90, true);
    }


    /// <summary>
    /// Spawns ten background points with random alpha; they fall forever by restarting their drop
    /// from the spawn point.
    /// </summary>
    void moveBcPoint()
    {
        for (int i = 0; i < 10; i++)
        {
            // The int overloads exclude the upper bound, so x is an integer from -4 to 3 and y
            // from 5 to 9.
            int x = Random.Range(-4, 4);
            int y = Random.Range(5, 10);
            GameObject point_fab = Resources.Load("point") as GameObject;
            point_fab.GetComponent<Renderer>().material.color = new Color(0, 0, 0, Random.Range(0, 1.0f));
            GameObject point = GameObject.Instantiate(point_fab, new Vector3(x, y, -1), Quaternion.Euler(0, 0, 0));
            // Each loop drops 20 units relative to the start in 5 seconds, and the default restart
            // loop sends the point back to its spawn height.
            point.transform.DOMoveY(-20, 5).SetRelative().SetEase(Ease.Linear).SetLoops(10000000);
        }
    }

    /// <summary>
    /// Shows or hides the player's "pig" child.
    /// </summary>
    void playerTail(bool b = true)
    {
        var pig = player.transform.FindChild("pig");
        pig.gameObject.SetActive(b);
    }

    /// <summary>
    /// Kills the trail's running tweens before hiding it, so no tween keeps moving the hidden
    /// object.
    /// </summary>
    void hideTail()
    {
        var tail = player.transform.FindChild("track");
        tail.DOKill();
        tail.gameObject.SetActive(false);
    }


    /// <summary>
    /// Starts level 0's obstacle run with one bullet and tip 1, building n + 1 = 4 objects above
    /// the screen that scroll down together.
    /// </summary>
    void prop_l0()
    {
        showTipBt(1);
        Sound.instance.soundAt(11, 0.5f);
        setBulletNo(1);
        var level = level_obj;
        int n = 3;    //一条线上数量
        float inv = 4f;      //地图间隔高度
        int moveHight = 10;    //移动前高度
        // With n 3, inv 4 and moveHight 10: i 0 and 1 place p0 at y 10 and 14 at random x, i 2
        // places p1 at (0, 18), and i 3 places p2 at (0, 25).
        for (int i = 0; i <= n; i++)
        {
            GameObject obj = null;
            if (i == n)
            {
                obj = Instantiate(Resources.Load("prop0/p2")) as GameObject;
                obj.transform.position = new Vector2(0, 3 + moveHight + i * inv);
            }
            else if (i == n - 1)
            {
                obj = Instantiate(Resources.Load("prop0/p1")) as GameObject;
                obj.transform.position = new Vector2(0, moveHight + i * inv);
            }
            else
            {
                obj = Instantiate(Resources.Load("prop0/p0")) as GameObject;
                // The casts make this the int overload of Random.Range, so x is a whole number
                // from -xBound up to xBound - 1.
                float x = Random.Range(-(int)InputManager4.xBound, (int)InputManager4.xBound);
                obj.transform.position = new Vector2(x, moveHight + i * inv);
            }
            obj.name = "p_" + i;
            obj.transform.parent = level.transform;
            // Everything falls 60 units over 30 seconds, 2 units per second; once state becomes
            // end the tween kills itself, leaving the object frozen, and only a completed fall
            // destroys it.
            obj.transform.DOMoveY(-60, 30).SetRelative().SetEase(Ease.Linear).OnUpdate(() =>
                {
                    if (state == States.end)
                    {
                        obj.transform.DOKill();
                    }
                }).OnComplete(() =>
            {
                Destroy(obj);
            });
        }
    }
    /*level2 代码开始 */
    IEnumerator touchMoved_l2()
    {
        // Level 2's pump game: a single finger dragging alternately past the left and right sides
        // adds a bullet and grows the pipe each time, and at 50 bullets the cutscene leading to
        // start_l2 plays.
        var screen = level_obj.transform.FindChild("screen");
        var screen_render = screen.GetComponent<SpriteRenderer>();
        screen.gameObject.SetActive(true);
        screen_render.DOFade(0.3f, 0.3f);
        // left and right each allow one count on their side and re-arm the other side, so only
        // alternating swipes count; both start true, so the first swipe on either side counts.
        bool left = true;
        bool right = true;
        var pipe = level_obj.transform.FindChild("pipe");
        pipe.gameObject.SetActive(true);
        pipe.DOScaleY(1, 2).SetEase(Ease.OutElastic);
        Sound.instance.soundAt(30, 0.5f, 1);
        delay_do(() =>
        {
            Sound.instance.soundAt(59, 0.5f, 1);
        }, 2);
        float sca = 1;
        float inSize = 0.3f;
        float sca_inv = 0.1f;
        while (true)
        {
            // With exactly one touch, touchNo - 1 is index 0.
            int touchNo = Input.touchCount;
            if (touchNo == 1)
            {
                Touch touch = Input.touches[touchNo - 1]; //多点触控和单点触控
                if (touch.phase == TouchPhase.Moved)
                {
                    Vector2 pt = Camera.main.ScreenToWorldPoint(touch.position);
                    // Touches are compared in world units, so the dead band is 0.3 units either
                    // side of x = 0.
                    if (pt.x <= -inSize)
                    {
                        if (left)
                        {
                            left = false;
                            right = true;
                            addBullet(1);
                            sca += (sca_inv);
                            pipe.localScale = new Vector2(sca, sca);
                            Sound.instance.soundAt(19, 0.5f);
                        }
                    }
                    else if (pt.x >= inSize)
                    {
                        if (right)
                        {
                            right = false;
                            left = true;
                            addBullet(1);
                            sca += (sca_inv);
                            // The negative X mirrors the pipe toward the right side while keeping
                            // its size.
                            pipe.localScale = new Vector2(-sca, sca);
                            Sound.instance.soundAt(19, 0.5f);
                        } 
                    }
                }
            }
            // Checked on every pass, even without touches; starting from the 0 bullets set in
            // levelAn, it takes 50 alternations, leaving the pipe at scale 1 + 50 × 0.1 = 6.
            if (getBulletNo() >= 50)
            {
                Sound.instance.soundAt(32, 0.5f, 1);
                // Widens the pipe, lifts it away, and then runs the lau4 dialogue, the m9 and lau5
                // scene and start_l2, each step timed from the previous dialogue's getSaidTime.
                pipe.DOScaleX(8, 2).SetEase(Ease.OutElastic).OnComplete(() =>
                {
                    Sound.instance.soundAt(14, 0.5f);
                    pipe.DOMoveY(10, 1).OnComplete(() =>
                    {
                        Sound.instance.soundAt(33,0.5f, 1);
                        screen.gameObject.SetActive(false);
                        pipe.gameObject.SetActive(false);
                        var said = level_obj.transform.FindChild("lau4");
                        showSaid(said,false);
                        delay_do(() =>
                        {
                            player.transform.position = new Vector2(0, -5);
                            var man0 = level_obj.transform.FindChild("m4");
                            man0.gameObject.SetActive(false);
                            Transform recs = level_obj.transform.FindChild("recs");
                            recs.gameObject.SetActive(true);
                            Sound.instance.soundAt(31, 0.5f);
                            delay_do(() =>
                            {
                                var man1 = level_obj.transform.FindChild("m9");
                                man1.gameObject.SetActive(true);
                                var said1 = level_obj.transform.FindChild("lau5");
                                showSaid(said1,false);
                                float said_time = getSaidTime(said1);
                                delay_do(() =>
                                {
                                    man1.gameObject.SetActive(false);
                                    start_l2();
                                    InputManager4.lockScreen();
                                }, said_time);
                            }, 1);
                        },getSaidTime(said));
                    });
                });
                yield break;
            }

            // The poll runs every 0.02 seconds until the yield break above ends the coroutine.
            yield return new WaitForSeconds(0.02f);
        }
    }

    /// <summary>
    /// Index of the box that fires next; shoot_l2 moves it backwards and wraps it into range.
    /// </summary>
    int shootNo_l2;

    /// <summary>
    /// Sets up level 2's shooting phase: tip 4, a background loop, 50 bullets, seven boxes
    /// scattered at random, and shoot_l2 firing every 4 seconds after a 1-second wait.
    /// </summary>
    void start_l2()
    {
        showTipBt(4);
        Sound.instance.sound_bc(68,false);
        setBulletNo(50);
        Transform recs = level_obj.transform.FindChild("recs");
        recs.gameObject.SetActive(true);
        recs.localScale = new Vector2(1, 1);

        for (int i = 0; i < 7; i++)
        {
            // GetChild fails for missing indices, so this relies on recs having at least seven
            // children.
            Transform rec = recs.GetChild(i);
            rec.position = new Vector2(Random.Range(-InputManager4.xBound, InputManager4.xBound), Random.Range(0, 4.8f));

        }
        // Started by name, so shoot_l2 can stop itself with CancelInvoke once all boxes are gone,
        // and playerDie cancels it in level 2.
        InvokeRepeating("shoot_l2", 1, 4);
    }

    /// <summary>
    /// Level 1 opening: three shooters start 6 seconds apart, and nine tortoises are built under
    /// p3.
    /// </summary>
    void start1_l1()
    {
        var level = level_obj;
        var p0 = level.transform.FindChild("p0");
        var p1 = level.transform.FindChild("p1");
        var p2 = level.transform.FindChild("p2");
        // p0 moves to x 0 and later exits to x 5, p1 moves to x 0 and exits to x -5, and p2 rises
        // from y 1 to y 6, starting at 0, 6 and 12 seconds.
        delay_do(() =>
        {
            p0Move_l1(p0, new Vector3(0, p0.position.y), new Vector3(5, p0.position.y));
        }, 0);
        delay_do(() =>
        {
            p0Move_l1(p1, new Vector3(0, p1.position.y), new Vector3(-5, p1.position.y));
        }, 6);
        delay_do(() =>
        {
            p0Move_l1(p2, new Vector3(+p2.position.x, 1), new Vector3(p2.position.x, 6));
        }, 12);

        Transform p3 = level.transform.FindChild("p3");
        // Tortoises are named "0" to "8" so start2_l1 can look each one up, and spaced 1.1 apart
        // from x -3.6 to 5.2 before p3 moves the group to (1, 8).
        for (int i = 0; i < 9; i++)
        {
            GameObject o = Instantiate(Resources.Load("prop1/tortoise")) as GameObject;
            o.transform.position = new Vector2(-3.6f + (i * 1.1f), 0);
            o.name = i.ToString();
            o.transform.parent = p3;            //创建9个小怪
        }
        // The children keep their offsets, so moving p3 carries the whole row.
        p3.transform.position = new Vector2(1, 8);
    }

    /// <summary>
    /// Level 1's volley phase: p3 sways and bobs, six volleys drop projectiles from every surviving
    /// tortoise, and p3 then falls away.
    /// </summary>
    void start2_l1()
    {
        var level = level_obj;
        var p3 = level.transform.FindChild("p3");

        float time_inv = 1.5f;
        delay_do(() =>
        {
            if (state == States.playing)
            {
                // The sway runs only if still playing after 1.5 s: four 1-second yoyo legs to x
                // -1.5, and ten 0.4-second bobs one unit down.
                p3.DOMoveX(-1.5f, 1).SetLoops(4, LoopType.Yoyo);
                p3.DOMoveY(-1f, 0.4f).SetRelative().SetLoops(10, LoopType.Yoyo);
            }
        }, time_inv);


        // Volleys fire at 1.5 + 0.7i seconds, that is 1.5, 2.2, 2.9, 3.6, 4.3 and 5.0.
        for (int i = 0; i < 6; i++)
        {
            delay_do(() =>
            {
                Sound.instance.soundAt(7, 0.5f);
                for (int a = 0; a < 9; a++)
                {
                    var prop = p3.FindChild(a.ToString());
                    if (prop == null)
                    {
                        continue;
                    }
                    // Each volley detaches the tortoise's current first child, so later volleys
                    // use the next child; missing tortoises are skipped by the null check above.
                    Transform bian = prop.GetChild(0);
                    bian.SetParent(level_obj.transform);
                    bian.gameObject.SetActive(true);
                    bian.DOMoveY(-12, 4).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        Destroy(bian.gameObject);
                    }).OnUpdate(() =>
                    {
                        if (state == States.end)
                        {
                            bian.DOKill();
                        }
                    });
                }
            }, time_inv + (0.7f) * i);
        }

        // At 8.5 seconds p3 sinks 10 units with a back-ease and is destroyed.
        delay_do(() =>
        {
            p3.DOMoveY(-10, 1).SetEase(Ease.InBack).SetRelative().OnComplete(() =>
            {
                Destroy(p3.gameObject);
            });
        }, (time_inv + 7));
    }

    /// <summary>
    /// Level 1's last phase: tip 3 and a long input lock, the lau1 banner slides in with its text
    /// popping open, then p4 rises and the nail loop p4_l1 starts.
    /// </summary>
    void start3_l1()
    {
        showTipBt(3);
        initPlayerPosition(1000);
        var lau1 = level_obj.transform.Find("lau1");
        lau1.gameObject.SetActive(true);
        var str1 = lau1.GetChild(0).GetChild(0);
        // X scale 0 hides the text until the elastic scale to 0.14 opens it.
        str1.localScale = new Vector2(0, 0.14f);
        str1.GetComponent<TextMesh>().text = "钉子户伺候";
        lau1.DOMoveX(0.3f, 1).OnComplete(() =>
        {
            str1.DOScaleX(0.14f, 1).SetEase(Ease.OutElastic).OnComplete(() =>
            {
                smile();
            });
            Sound.instance.soundAt(55, 0.5f);
        });
        delay_do(() =>
        {
            lau1.DOMoveX(-7, 1);
        }, 3);
        float st_time = 3;
        var level = level_obj;
        var p4 = level.transform.FindChild("p4");
        delay_do(() =>
        {
            // Input unlocks only when p4 reaches the top bound, 4 seconds into this phase.
            p4.DOMoveY(InputManager4.yBound, 1).OnComplete(() =>
            {
                InputManager4.lockScreen();
            });
            Sound.instance.soundAt(25, 0.5f);
        }, st_time);
        delay_do(() =>
        {
            p4_l1();
        }, st_time);
    }

    /// <summary>
    /// Level 1 main script: shooters and tortoises start at once, and after 19 seconds the player
    /// is reset and either the first-time cutscene or the short version leads into start2_l1 and
    /// start3_l1.
    /// </summary>
    void start_l1()
    {
        // More than one player child only logs an error; the script keeps going.
        if (player.transform.childCount > 1)
        {
            Debug.LogError("err");

        }
        showTipBt(2);
        var level = level_obj;
        start1_l1();

        var p3 = level.transform.FindChild("p3");

        // The whole branch waits 19 seconds, which covers the three shooters started 0, 6 and 12
        // seconds in.
        delay_do(() =>
        {
            var said = level_obj.transform.FindChild("lau2");
            bool saidShow = showSaid(said);

            // Locks input for 1001 seconds and returns the 0.5-second cover time that the next
            // delay waits for, so the branch resumes once the player has been moved.
            float pt_y = initPlayerPosition(1000);
            float p3_h = 5;


            // saidShow is true only on the first time lau2 is shown; later runs take the shorter
            // else branch.
            delay_do(() =>
            {
                hideTipBt();
                if (saidShow)
                {
                    var man = level_obj.transform.FindChild("m5");
                    man.gameObject.SetActive(true);
                    Sound.instance.soundAt(56, 1);
                    // Half a second before the dialogue ends.
                    delay_do(() =>
                    {
                        Sound.instance.soundAt(27, 0.5f);
                    }, getSaidTime(said) - 0.5f);
                    delay_do(() =>
                    {
                        man.DOMoveX(-7.5f, 1);
                        var lau1 = level_obj.transform.FindChild("lau1");
                        lau1.gameObject.SetActive(true);
                        lau1.DOMoveX(0.33f, 1).SetDelay(1).OnComplete(() =>
                        {
                            var str1 = lau1.FindChild("lau_0/said");
                            str1.DOScaleX(0.14f, 1).SetEase(Ease.OutElastic).OnComplete(() =>
                            {
                                smile();
                            });
                            Sound.instance.soundAt(55, 0.5f);
                        });
                        delay_do(() =>
                        {
                            InputManager4.lockScreen();
                            lau1.DOMoveX(-7.5f, 1);
                            Sound.instance.soundAt(53, 0.5f);
                            p3.DOMoveY(p3_h, 1).SetEase(Ease.OutBack).SetDelay(1);
                            delay_do(() =>
                            {
                                var lau3 = level_obj.transform.FindChild("lau3");
                                lau3.gameObject.SetActive(true);
                                lau3.DOMoveX(InputManager4.xBound, 1);
                                delay_do(() =>
                                {
                                    Sound.instance.soundAt(28, 0.5f, 1); 
                                },1);
                                delay_do(() =>
                                {
                                    lau3.gameObject.SetActive(false);
                                }, 1.5f);
                                start2_l1();
                                delay_do(() =>
                                {
                                    start3_l1();
                                }, 10);
                            }, 3);
                        }, 4);

                    }, getSaidTime(said));
                }
                else
                {
                    // Repeat path: p3 drops in and unlocks input, start2_l1 follows 2 seconds
                    // later and start3_l1 after 11.
                    delay_do(() =>
                    {
                        p3.DOMoveY(p3_h, 1).SetEase(Ease.OutBack).OnComplete(() =>
                        {
                            InputManager4.lockScreen();
                        });
                        delay_do(() =>
                        {
                            start2_l1();
                        }, 2);
                        delay_do(() =>
                        {
                            start3_l1();//提示
                        }, 11);
                    }, 0);
                }
            }, pt_y);
        }, 19);
    }

    /// <summary>
    /// Start point used by the cover-and-reset helpers, slightly lower than playerStartPt's.
    /// </summary>
    void setInitPt()
    {
        player.transform.position = new Vector2(0, -5.5f);
    }

    /// <summary>
    /// Hides a player reset behind the level's "bc" cover: it fades in for 0.5 s and out for 0.5 s,
    /// and the player is moved at the midpoint.
    /// </summary>
    public float initPlayerPosition(int lock_time = 0, int color_type = 0)
    {
        var level = level_obj;
        var show = level.transform.FindChild("bc");
        show.gameObject.SetActive(true);
        float time = 0.5f;
        // color_type 0 gives a black cover and 1 a white one; alpha starts at 0.
        show.GetComponent<SpriteRenderer>().color = new Color(color_type, color_type, color_type, 0);
        show.GetComponent<SpriteRenderer>().DOFade(1, time).SetLoops(2, LoopType.Yoyo);

        // The player moves at 0.5 s, when the cover is fully opaque.
        delay_do(() =>
        {
            setInitPt();
        }, time);
        // The lock is 1 second, or lock_time + 1 when lock_time is positive, so 1000 gives 1001
        // seconds.
        InputManager4.lockScreen(time * 2);
        if (lock_time > 0)
        {
            InputManager4.lockScreen(lock_time + time * 2);
        }
        // Callers use the returned 0.5 as a delay so their next step starts after the player has
        // moved.
        return time;
    }

    /// <summary>
    /// One shooter: it moves to pt0 over 3 seconds, fires at the player at 4 seconds, and from 5
    /// seconds moves to pt1 over 3 seconds and is destroyed.
    /// </summary>
    void p0Move_l1(Transform p0, Vector3 pt0, Vector3 pt1)
    {
        float time = 3; //移动时间
        float stop_time = time + 1;    //开枪时间
        float del_time = stop_time + 1;

        p0.DOMove(pt0, time);
        // The fire uses the player's position at 4 seconds, not at the time of the call.
        delay_do(() =>
        {
            // Unity's null check skips the shot if p0 has already been destroyed.
            if (p0)
            {
                p0.tag = "Untagged";
                shoot_sp(p0.GetChild(0), player.transform.position, 2, 0);  //开枪
                Sound.instance.soundAt(21, 0.5f);
            }
        }, stop_time);

        // The delayed exit tween is queued now but starts at 5 seconds, after the shot.
        p0.DOMove(pt1, time).SetDelay(del_time).OnComplete(() =>
       {
           Destroy(p0.gameObject); //移开摧毁
       });
    }

    /// <summary>
    /// Level 1's nail loop: p4 pulses, p5 is refilled to 30 nails scattered across the top band and
    /// falls for 4 seconds, and its completion calls this method again until state is end.
    /// </summary>
    void p4_l1()
    {
        if (state == States.end)
        {
            return;
        }
        var level = level_obj;
        var obj = level.transform.FindChild("p4");
        obj.DOScaleY(6, 1);
        delay_do(() =>
        {
            obj.DOScaleY(5, 2).SetEase(Ease.OutElastic);
            Sound.instance.soundAt(24, 0.5f);
            var p5 = level.transform.FindChild("p5");
            var p5_prop = p5.GetChild(0).gameObject;
            p5.gameObject.SetActive(true);
            p5.position = new Vector2(0, 4.8f);
            // Nails lost since the previous cycle are replaced by clones of the first child, so
            // with 12 left, 18 are created.
            int length = 30;
            int l_inv = length - p5.childCount;
            Debug.Log("create ding=" + l_inv);
            for (int i = 0; i < l_inv; i++)
            {
                GameObject prop = Instantiate(p5_prop);
                prop.name = "ding";
                prop.transform.SetParent(p5);
            }
            // Each cycle re-scatters all 30 nails to random x within the bounds and y from 0 to
            // 4.8, while p5 sits at y 4.8 before its fall.
            for (int i = 0; i < length; i++)
            {
                Transform tr = p5.GetChild(i);
                float x = Random.Range(-InputManager4.xBound, InputManager4.xBound);
                float y = Random.Range(0, 4.8f);
                tr.position = new Vector2(x,y);
            }
            // p5 falls to y -10 over 4 seconds; the next call puts it back at 4.8.
            p5.DOMoveY(-10, 4).SetEase(Ease.Linear).OnComplete(() =>
            {
                p4_l1();
            });
        }, 1);
    }

    /// <summary>
    /// Fires from the level 2 boxes every 4 seconds, cycling backwards through them; with no boxes
    /// left it stops itself and shows the win screen.
    /// </summary>
    void shoot_l2()
    {
        // Looks the level up by the name loadLevel_ gave it.
        GameObject level = GameObject.Find("level");
        Transform recs = level.transform.FindChild("recs");
        int no_max = recs.childCount;  //recs盒子的数量
        int no_min = 0;
        // Zero boxes means the player has cleared them all.
        if (no_max == 0)
        {
            CancelInvoke("shoot_l2");
            print("stop shoot");
            Gui4.instance.showWin();
            return;
        }
        // Stepping down from index 0 wraps to the last box, so seven boxes fire in the order 6, 5,
        // 4 and so on.
        shootNo_l2--;
        if (shootNo_l2 < no_min)
        {
            shootNo_l2 = no_max - 1;
        }
        if (shootNo_l2 >= no_max )
        {
            shootNo_l2 = 0;
        }
        Transform rec = recs.GetChild(shootNo_l2);

        Color rec_col = rec.GetComponent<SpriteRenderer>().color;
        GameObject bullet_fab = Resources.Load("bullet1") as GameObject;

        GameObject bullet = Instantiate(bullet_fab);


        bullet.name = "b1";
        // The bullet takes the firing box's colour at full alpha.
        bullet.GetComponent<SpriteRenderer>().color = new Color(rec_col.r, rec_col.g, rec_col.b, 1);
        bullet.transform.position = rec.position;

        // Aimed at the player's current position and covers its 15-unit path in 3 seconds.
        shoot_sp(bullet.transform, player.transform.position, 3, 0);
    }

    /// <summary>
    /// Sets a Rigidbody2D velocity of the given speed along the angle, so 90 degrees gives (0,
    /// speed) and 0 gives (speed, 0).
    /// </summary>
    void move_ang(GameObject obj, float speed, float ang)
    {
        // Degrees are converted to radians.
        float ang_cos = Mathf.Cos(ang * Mathf.Deg2Rad);
        float ang_sin = Mathf.Sin(ang * Mathf.Deg2Rad);
        obj.GetComponent<Rigidbody2D>().velocity = new Vector2(speed * ang_cos, speed * ang_sin);
    }

    /// <summary>
    /// Fades the level's "bc" to black and back, t seconds each way.
    /// </summary>
    public void flash_l3(float t)
    {
        var bc = level_obj.transform.FindChild("bc");
        bc.gameObject.SetActive(true);
        bc.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
        bc.GetComponent<SpriteRenderer>().DOFade(1.0f, t).SetLoops(2, LoopType.Yoyo);
    }

    /// <summary>
    /// Removes up to ten player bullets named "sperm" from the level per call.
    /// </summary>
    public void removeBullet()
    {
        Transform level = level_obj.transform;
        for (int i = 0; i < 10; i++)
        {
            Transform sperm = level.FindChild("sperm");
            if (sperm != null)
            {
                // Destroy waits until the end of the frame, so the object is renamed first to stop
                // the next FindChild finding it again.
                sperm.name += "_";
                Destroy(sperm.gameObject);
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Fires level 3's p1 projectile from the first child of the rotating p0, along p0's current Z
    /// angle at speed 5, into p1_par.
    /// </summary>
    void shoot_l3()
    {
        Transform prop = level_obj.transform.FindChild("p0");
        Transform p0 = prop.GetChild(0);

        // The angle is read when the shot fires, so shots fan out as p0 turns.
        Vector3 ang = prop.eulerAngles;
        float speed = 5;
        GameObject p1 = Instantiate(Resources.Load("prop3/p1")) as GameObject;
        p1.name = "p1";
        p1.transform.position = p0.position;
        p1.transform.parent = level_obj.transform.FindChild("p1_par");
        move_ang(p1, speed, ang.z);
    }

    /// <summary>
    /// Counts the level's "time" text down by one per call and plays a laugh when it reaches -1.
    /// </summary>
    void time_l4()
    {
        var text = level_obj.transform.FindChild("time").GetComponent<TextMesh>();
        int time = int.Parse(text.text) - 1;
        text.text = time.ToString();
        if (time == -1)
        {

            smile();
        }
    }

    /// <summary>
    /// Level 5: p1 drops into view; if p0 is down to one child, the closing scene plays and leads
    /// to the win screen, otherwise p1 sweeps sideways dropping coins every half second.
    /// </summary>
    void shoot_l5()
    {
        Transform p1 = level_obj.transform.FindChild("p1");

        p1.DOMoveY(4.5f,1).SetEase(Ease.OutBack).OnComplete(() =>
        {
             Transform p0 = level_obj.transform.FindChild("p0");
             Transform bc = p0.FindChild("bc");
             // The closing branch stops the background loop, enlarges bc, fades in p0's text,
             // laughs at 4 seconds and shows the win screen at 5.
             if (p0.childCount == 1)
             {
                 Sound.instance.stopSound_bc();
                 bc.localScale = new Vector2(11, 35);
                 p0.gameObject.SetActive(true);

                 p0.GetComponent<TextMesh>().text = "没钱搞个毛啊!\n~~贱~~人~~\n你告诉我怎么搞?\n你说啊~~~\n你说啊~~~";
                 p0.GetComponent<Renderer>().material.DOFade(1, 1);
                 delay_do(() =>
                 {
                     smile();
                 }, 1 * 4);

                 delay_do(() =>
                 {
                     Gui4.instance.showWin();
                 }, 1 * 5);
             }
             else
             {
                 // The sweep is a 2-second linear yoyo to x 4.5, and playerDie kills it and
                 // cancels the coin spawner.
                 showTipBt(8);Sound.instance.sound_bc(61, false);
                 p1.DOMoveX(4.5f, 2).SetEase(Ease.Linear).SetLoops(100000, LoopType.Yoyo);
                 InvokeRepeating("shoot_l5_", 0.5f, 0.5f);
             }
         });

    }

    /// <summary>
    /// Spawns a "coin" at p1's current position under the level, so the coin trail follows the
    /// sweep.
    /// </summary>
    void shoot_l5_()
    {
        var p1 = level_obj.transform.FindChild("p1");
        GameObject prop = Instantiate(Resources.Load("prop5/coin")) as GameObject;
        prop.transform.position = p1.position;
        prop.name = "coin";
        prop.transform.parent = level_obj.transform;
    }

    /// <summary>
    /// Level 7 hazard check: every 0.1 seconds it samples the rendered screen under four corners of
    /// the player's box and kills the player if any sample is dark.
    /// </summary>
    IEnumerator inWhite_l7()
    {
        Debug.Log("into find white");
        Texture2D t = new Texture2D(1, 1, TextureFormat.RGB24, false);
        float w1 = 0.284f;
        while (true)
        {

            Vector2 p0_pt = player.transform.position;
            // The box runs 0.284 either side of the player, 0.6 above and 0.13 below, so a player
            // at (0, 0) has corners at (-0.284, 0.6) and (0.284, -0.13).
            Vector2 lu = new Vector2(p0_pt.x - w1, p0_pt.y + 0.6f);
            Vector2 rd = new Vector2(p0_pt.x + w1, p0_pt.y - 0.13f);
            Vector2 ru = new Vector2(p0_pt.x + w1, p0_pt.y + 0.6f);
            Vector2 ld = new Vector2(p0_pt.x - w1, p0_pt.y - 0.13f);
            Vector2 p0 = Camera.main.WorldToScreenPoint(lu);
            Vector2 p1 = Camera.main.WorldToScreenPoint(rd);
            Vector2 p2 = Camera.main.WorldToScreenPoint(ld);
            Vector2 p3 = Camera.main.WorldToScreenPoint(ru);
            Vector2[] pts = new Vector2[] { p0, p1, p2, p3 };

            // ReadPixels needs the frame to be fully drawn, so sampling waits for the end of the
            // frame; the corners were taken from the position before the wait.
            yield return new WaitForEndOfFrame();

            for (int i = 0; i < pts.Length; i++)
            {
                // Copies one screen pixel into the 1x1 texture; GetPixel then reads it without
                // Apply.
                t.ReadPixels(new Rect(pts[i].x, pts[i].y, 1, 1), 0, 0);
                if (t.GetPixel(0, 0).r < 0.4f)
                {
                    playerDie();
                    yield break;
                }
            }

            // After a clean sample, win_l7 checks the win pose; when it starts the win sequence
            // the coroutine ends.
            if (win_l7())
            {
                yield break;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Strict test against a box given by its upper-left and lower-right corners; points on an edge
    /// count as outside.
    /// </summary>
    bool inRec(Vector2 lu_pt, Vector2 rd_pt, Vector2 pt)
    {
        if (pt.x < rd_pt.x && pt.x > lu_pt.x && pt.y < lu_pt.y && pt.y > rd_pt.y)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 判断是否在范围内
    /// </summary>
    /// <param name="p0"></param>
    /// <returns></returns>
    bool isInRec(Transform p0)
    {
        // While parented, zeroing p0's rotation carries the player along, which puts the player's
        // position into p0's unrotated frame for the box test.
        player.transform.parent = p0; //player移动到地图中
        float z = p0.eulerAngles.z;
        // The original angle is saved in z and restored below, turning the player back with it
        // before it is unparented.
        p0.eulerAngles = new Vector3(0, 0, 0);
        Vector2 p1 = player.transform.position;
        Vector2 p0_pt = p0.position;
        float w = 4.8f;
        float h = 0.64f;
        Vector2 lu_pt = new Vector2(p0_pt.x - w, p0_pt.y + h);
        Vector2 rd_pt = new Vector2(p0_pt.x + w, p0_pt.y - h);
        bool b = false;
        if (inRec(lu_pt, rd_pt, p1))
        {
            b = true;
        }

        // Restoring the rotation before unparenting returns the player to its world position.
        p0.eulerAngles = new Vector3(0, 0, z);
        player.transform.parent = null;
        return b;
    }

    /// <summary>
    /// Level 7 slideshow: pictures are laid out 10 units apart, and every 5 seconds the strip
    /// slides one slot left, plays that picture's dialogue and cross-fades it to its second image;
    /// after the last one the end picture rises and showEndPic runs.
    /// </summary>
    IEnumerator showPic_l7()
    {
        int no = 0;
        GameObject pic = GameObject.Instantiate(Resources.Load("pics")) as GameObject;
        pic.transform.SetParent(level_obj.transform);
        int length = pic.transform.childCount;
        int inv = 10;
        for (int i = 0; i < length; i++)
        {
            Transform tr = pic.transform.GetChild(i);
            // Child i sits at x = 10(i + 1), so with three pictures they start at 10, 20 and 30
            // and each slide brings the next to x 0.
            tr.position = new Vector2(inv * (i + 1), -1);
            tr.localScale = new Vector2(1.5f, 1.5f);
        }
        bool b = true;
        while (b)
        {
            if (no < length)
            {
                // The slide takes 1 second and the swap comes 2 seconds later, so no is
                // incremented about 3 seconds into each 5-second wait and the next pass sees the
                // new index.
                pic.transform.DOMoveX(-inv, 1).SetRelative().SetEase(Ease.Linear).OnComplete(() =>
                {
                    Sound.instance.soundAt(51, 0.5f);
                    showSaid(level_obj.transform.FindChild("lau" + (no + 1)));
                    delay_do(() =>
                    {
                        float t = 1;
                        Transform picTr = pic.transform.GetChild(no).GetChild(0);
                        picTr.GetComponent<SpriteRenderer>().DOFade(0, t);
                        Transform noPicTr = pic.transform.GetChild(no).GetChild(1);
                        noPicTr.gameObject.SetActive(true);
                        noPicTr.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                        noPicTr.GetComponent<SpriteRenderer>().DOFade(1, t);
                        Sound.instance.soundAt(52, 0.5f);
                        // no is shared by the loop and all callbacks, so the increment here
                        // selects the next picture and dialogue.
                        no++;
                        if (no == length)
                        {
                            delay_do(() =>
                            {
                                var man = level_obj.transform.FindChild("m0");
                                man.gameObject.SetActive(false);
                                pic.transform.DOMoveX(-10, 1).SetRelative();
                                var lau1 = level_obj.transform.FindChild("lau6");
                                showSaid(lau1);
                                delay_do(() =>
                                {

                                    Sound.instance.soundAt(72, 0.5f, 1);
                                    GameObject end_pic = Instantiate(Resources.Load("end_pic")) as GameObject;
                                    end_pic.transform.DOMoveY(94, 31).SetEase(Ease.Linear).OnComplete(() =>
                                    {
                                        showEndPic();
                                    });
                                }, getSaidTime(lau1));
                            }, 2.5f);
                            // Clearing b ends the loop at its next check, after the current
                            // 5-second wait.
                            b = false;
                        }
                    }, 2);
                });
            }
            // Slides are at least 5 seconds apart whatever the dialogue length.
            yield return new WaitForSeconds(5);
        }
    }


    /// <summary>
    /// Level 7 first stage: after 0.5 s the hazard check and rotating props start and prop scrolls
    /// from y 25.5 to -10 over 30 seconds; surviving to the end records "s0" and moves on to
    /// start1_l7.
    /// </summary>
    void start0_l7()
    {
        Transform prop = level_obj.transform.FindChild("prop");
        prop.gameObject.SetActive(true);
        float time = 0.5f;
        delay_do(() =>
        {
            // Started by name so StopCoroutine with the same name can stop it.
            StartCoroutine("inWhite_l7");
            prop.position = new Vector3(0, 25.5f, 0.1f);
            prop.DOMoveY(-10, 30).SetEase(Ease.Linear).OnComplete(() =>
            {
                // The Unity null check skips the reset if prop was destroyed during the scroll.
                if(prop){
                float init_time = instance.initPlayerPosition(0, 1);
                delay_do(() =>
                {
                    // Both coroutines stop while the white cover hides the reset, and "s0" is
                    // recorded only if the player is still playing.
                    StopCoroutine("an0_l7");
                    StopCoroutine("inWhite_l7");
                    if(state == States.playing){
                        Chapter.record("s0");
                        prop.gameObject.SetActive(false);
                        start1_l7();
                    }
                }, init_time);
                }
            });
            StartCoroutine("an0_l7");
        }, time);

        InputManager4.lockScreen(time);
    }

    /// <summary>
    /// Level 7 second stage: the player is reset, prop1 is shown, and after 1 second tip 9, the
    /// hazard check and the prop1 rotation start.
    /// </summary>
    public void start1_l7()
    {
        setInitPt();
        Transform prop = level_obj.transform.FindChild("prop1");
        prop.gameObject.SetActive(true);
        float time = 1f;
        delay_do(() =>
        {
            showTipBt(9);
            StartCoroutine("inWhite_l7");
            StartCoroutine("an1_l7");
        }, time);

        InputManager4.lockScreen(time);

    }

    /// <summary>
    /// Turns p0 a full turn forward and p1 a full turn back over 10 seconds, then pauses 2 seconds,
    /// until state is end.
    /// </summary>
    IEnumerator an1_l7()
    {
        float time = 10;
        Transform prop_0 = level_obj.transform.FindChild("prop1/p0");
        Transform prop_1 = level_obj.transform.FindChild("prop1/p1");
        while (true)
        {
            if (state == States.end)
            {
                yield break;
            }
            prop_0.DORotate(new Vector3(0, 0, 360), time, RotateMode.LocalAxisAdd).SetRelative().SetEase(Ease.Linear);
            prop_1.DORotate(new Vector3(0, 0, -360), time, RotateMode.LocalAxisAdd).SetRelative().SetEase(Ease.Linear);
            // A full relative turn ends at the starting angle, so during each 2-second pause both
            // props rest at their initial angles.
            yield return new WaitForSeconds(time + 2);
        }
    }

    /// <summary>
    /// Stage-one animation: four props turn a full circle every 10 seconds and p5 scales to 1 and
    /// back within each cycle, until state is end.
    /// </summary>
    IEnumerator an0_l7()
    {
        float time = 10;
        Transform prop_0 = level_obj.transform.FindChild("prop/p2");
        Transform prop_1 = level_obj.transform.FindChild("prop/p3");
        Transform prop_2 = level_obj.transform.FindChild("prop/p4");
        Transform big_png = level_obj.transform.FindChild("prop/p5");
        Transform prop_3 = level_obj.transform.FindChild("prop/p6");
        while (true)
        {
            if (state == States.end)
            {
                yield break;
            }
            prop_0.DORotate(new Vector3(0, 0, 360), time, RotateMode.LocalAxisAdd).SetRelative().SetEase(Ease.Linear);
            prop_1.DORotate(new Vector3(0, 0, -360), time, RotateMode.LocalAxisAdd).SetRelative().SetEase(Ease.Linear);
            prop_2.DORotate(new Vector3(0, 0, -360), time, RotateMode.LocalAxisAdd).SetRelative().SetEase(Ease.Linear);
            // Two yoyo loops of 5 seconds fill the 10-second cycle.
            big_png.DOScale(new Vector3(1, 1, 1), time * 0.5f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear);
            prop_3.DORotate(new Vector3(0, 0, -360), time, RotateMode.LocalAxisAdd).SetRelative().SetEase(Ease.Linear);

            yield return new WaitForSeconds(time);
        }
    }

    /// <summary>
    /// Win check for level 7's second stage: needs the "s0" record, p0 at angle 0, p1 at 90, and
    /// the player within 0.2 of the origin on both axes.
    /// </summary>
    bool win_l7()
    {
        // "s0" is recorded only by surviving start0_l7.
        if(!Chapter.haveRecord("s0")){
            return false;
        }
        Transform p0 = level_obj.transform.FindChild("prop1/p0");
        Transform p1 = level_obj.transform.FindChild("prop1/p1");

        Vector2 p0_pt = player.transform.position;
        // eulerAngles run from 0 to 360 and the cast truncates, so 0 matches angles from 0 up to 1
        // and 90 matches 90 up to 91.
        if ((int)p0.eulerAngles.z == 0)
        {
            if ((int)p1.eulerAngles.z == 90)
            {
                // On a win the player snaps to (0, -0.25, -1) and pops in scale, the checks stop,
                // and after 9 seconds a white reset hides the props, then the m0 and lau0 scene
                // and lau6 lead to the rising end picture and showEndPic.
                if (Mathf.Abs(p0_pt.x) < 0.2f && Mathf.Abs(p0_pt.y) < 0.2f)
                {
                    hideTipBt();
                    player.transform.position = new Vector3(0, -0.25f, -1);
                    player.transform.DOScale(new Vector3(1.2f, 1.2f, 1), 1).SetEase(Ease.OutElastic);
                    Sound.instance.soundAt(49, 0.5f);
                    Sound.instance.soundAt(48, 1, 1);
                    StopCoroutine("inWhite_l7");
                    StopCoroutine("an1_l7");
                    delay_do(() =>
                    {
                        float init_time = initPlayerPosition(10000, 1);
                        Sound.instance.soundAt(50, 0.5f);
                        delay_do(()=>{
                        level_obj.transform.FindChild("prop1").gameObject.SetActive(false);
                        player.gameObject.SetActive(false);},init_time);
                        delay_do(() =>
                        {
                            var man = level_obj.transform.FindChild("m0");
                            man.gameObject.SetActive(true);
                            var lau1 = level_obj.transform.FindChild("lau0");
                            showSaid(lau1);
                            delay_do(() =>
                            {
                                man.gameObject.SetActive(false);
                                var lau6 = level_obj.transform.FindChild("lau6");
                                showSaid(lau6);
                                delay_do(() =>
                                {
                                    Sound.instance.soundAt(72, 0.5f, 1);
                                    GameObject end_pic = Instantiate(Resources.Load("end_pic")) as GameObject;
                                    end_pic.transform.DOMoveY(94, 31).SetEase(Ease.Linear).OnComplete(() =>
                                    {
                                        showEndPic();
                                    });
                                }, getSaidTime(lau6));
                            }, getSaidTime(lau1));
                        }, init_time * 2);

                    }, 9);
                    // The lock is longer than the whole sequence, so the player cannot act during
                    // it.
                    InputManager4.lockScreen(10000);
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 古斯塔夫
    /// </summary>
    public void hideMan_l8()
    {
        // Flips the player between 0 and 180 degrees; turning upside down stops level 8's
        // shooting, and turning upright restarts it at once and every 4 seconds.
        float a = player.transform.eulerAngles.z == 0 ? 180 : 0;
        if (a == 180)
        {
            CancelInvoke("shoot_l8");
        }
        else
        {
            // moveGravite reverses tilt in level 8 while the angle is 180.
            InvokeRepeating("shoot_l8", 0, 4);
        }
        player.transform.eulerAngles = new Vector3(0, 0, a);
        // The lau1 dialogue plays only on the first flip.
        if(!Chapter.haveRecord("lau1")){
            instance.showSaid(level_obj.transform.FindChild("lau1"));
        }
    }

    /// <summary>
    /// Drops a fresh "chun" from y 6 down 13 units over 13 seconds and then destroys it; level 8
    /// calls it every 4 seconds.
    /// </summary>
    void showSprite_l8()
    {
        GameObject chun = Instantiate(Resources.Load("prop8/chun")) as GameObject;
        chun.name = "chun";
        chun.transform.parent = level_obj.transform;
        chun.transform.position = new Vector2(0, 6);
        chun.transform.DOMoveY(-13, 13).SetEase(Ease.Linear).SetRelative().OnComplete(() =>
        {
            Destroy(chun);
        });
    }

    /// <summary>
    /// Level 9 ending: locks input for 100000 seconds, hides p0, plays lau0 and runs toEnd_l9_
    /// after 28 seconds.
    /// </summary>
    public void toEnd_l9()
    {
        InputManager4.lockScreen(100000);
        level_obj.transform.FindChild("p0").gameObject.SetActive(false);
        showSaid(level_obj.transform.FindChild("lau0"));
        delay_do(() =>
            {
                toEnd_l9_();
            }, 28);
    }
    /// <summary>
    /// Closing scene: the cloud moves to y 0 and scales to 1 over 4 seconds, lau01 plays at 4, and
    /// at 10 the bc panel appears with its text bobbing until the final dialogue.
    /// </summary>
    public void toEnd_l9_()
    {
        GameObject level = level_obj;
        level.transform.FindChild("cloud").DOMoveY(0, 4).SetEase(Ease.Linear);
        level.transform.FindChild("cloud").DOScale(new Vector3(1, 1, 1), 4).SetEase(Ease.Linear);
        delay_do(() =>
        {
            showSaid(level.transform.FindChild("lau01"));
        }, 4);

        delay_do(() =>
        {
            var bc = level.transform.FindChild("bc");
            bc.gameObject.SetActive(true);
            // Fourteen 0.4-second yoyo legs last 5.6 seconds, after which the repeating sound
            // stops and the panel turns black for lau1.
            bc.FindChild("text").DOMoveY(3, 0.4f).SetRelative().SetEase(Ease.Linear).SetLoops(14, LoopType.Yoyo).OnComplete(() =>
            {
                CancelInvoke("sound_l7");
                bc.FindChild("end_man").gameObject.SetActive(false);
                bc.FindChild("text").gameObject.SetActive(false);
                bc.FindChild("bc").GetComponent<SpriteRenderer>().color = Color.black;

                showSaid(level.transform.FindChild("lau1"));
            });
        }, 10);
        // Starts at 10 seconds together with the panel, every 0.8 seconds.
        InvokeRepeating("sound_l7", 10, 0.8f);

        delay_do(() =>
        {
            // At 32 seconds every PlayerPrefs key is deleted, including the saved pass count,
            // sound setting and chapter flags.
            PlayerPrefs.DeleteAll();
        }, 32);
    }


    /// <summary>
    /// Collects the direct children of par whose name matches exactly, in child order; the capacity
    /// of 5 only presizes the list.
    /// </summary>
    ArrayList getChilds(Transform par,string name)
    {
        ArrayList ch = new ArrayList(5);
        int len = par.childCount;
        for (int i = 0; i < len; i++)
        {
            Transform tr = par.GetChild(i);
            if (tr.name == name)
            {
                ch.Add(tr);
            }
        }
        return ch;
    }

    /// <summary>
    /// Every child of every "chun" in the level fires one bullet3 after a random delay of 0, 1 or 2
    /// seconds, since the int Random.Range excludes 3.
    /// </summary>
    void shoot_l8()
    {
        ArrayList lau_arr = getChilds( level_obj.transform,"chun" );
        foreach (Transform lau in lau_arr)
        {
            foreach (Transform tra in lau)
            {
                // tr1 gives each closure its own captured transform.
                Transform tr1 = tra;
                // The int result is stored as a float, so delays are whole seconds.
                float time_l = Random.Range(0, 3);
                delay_do(() =>
                {
                    GameObject bullet = Instantiate(Resources.Load("bullet3")) as GameObject;
                    bullet.transform.parent = level_obj.transform;
                    bullet.transform.position = tr1.position;

                    shoot_sp(bullet.transform, player.transform.position, 4, 0);
                }, time_l);
            }
        }
    }

    /// <summary>
    /// Turns the four screen walls on or off and places the top, left and right walls half a unit
    /// outside the play bounds; the bottom wall keeps its position.
    /// </summary>
    void setBound(bool up = true, bool down = true, bool left = true, bool right = true)
    {
        var bound = GameObject.Find("bound");
        var upB = bound.transform.FindChild("upB");
        var down_b = bound.transform.FindChild("down");
        var left_b = bound.transform.FindChild("left");
        var right_b = bound.transform.FindChild("right");
        upB.gameObject.SetActive(up);
        down_b.gameObject.SetActive(down);
        left_b.gameObject.SetActive(left);
        right_b.gameObject.SetActive(right);
        float bound_w = 0.5f;
        // With an xBound of 4, the left wall sits at x -4.5 and the right at 4.5.
        upB.position = new Vector2(0, InputManager4.yBound + bound_w);
        left_b.position = new Vector2(-InputManager4.xBound - bound_w, 0);
        right_b.position = new Vector2(InputManager4.xBound + bound_w, 0);
    }

    /// <summary>
    /// Level 0 pig scene: a 1-second cover swaps the characters and lets the pig fall for 8
    /// seconds; lau4 plays at 4 seconds, a laugh at 16, a drop at 19 and startFly_l0 at 21.
    /// </summary>
    void pigDown_l0()
    {
        float lock_time = 1;
        level_obj.transform.FindChild("bc").GetComponent<SpriteRenderer>().DOFade(1, lock_time).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
        {
        });
        float dri_time = 8;
        delay_do(() =>
        {
            level_obj.transform.FindChild("m1").gameObject.SetActive(false);
            level_obj.transform.FindChild("m0").gameObject.SetActive(true);
            var pig = level_obj.transform.FindChild("pig");
            pig.gameObject.SetActive(true);
            pig.DOMoveY(-2.5f, dri_time).SetEase(Ease.Linear).OnComplete(() =>
                {
                    showSaid(level_obj.transform.FindChild("lau5"));
                });
        }, lock_time);
        delay_do(() =>
        {
            showSaid(level_obj.transform.FindChild("lau4"));
        }, dri_time - 4);
        delay_do(() =>
        {
            smile();
        }, dri_time + 8);
        delay_do(() =>
        {
            drop_l0();
        }, dri_time + 11);
        delay_do(() =>
        {
            startFly_l0();
        }, dri_time + 13);

    }

    /// <summary>
    /// Level 0 flight: the pig is attached to the player under a half-second cover, clouds start
    /// when the cover has faded out, and the plane arrives after 16 seconds.
    /// </summary>
    void startFly_l0()
    {
        InputManager4.lockScreen(1000);
        addPig_l0();
        float lock_time = 0.5f;

        // The completion fires after the full fade in and out, 1 second, so the earth drops and
        // the clouds start once the view is clear.
        level_obj.transform.FindChild("bc").GetComponent<SpriteRenderer>().DOFade(1, lock_time).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
        {
            var earth = level_obj.transform.FindChild("earth");
            earth.DOMoveY(-5, 3).SetRelative();
            playerTail(true);
            InvokeRepeating("cloud_l0", 0, 2);
            Sound.instance.stopSound_bc();
            Sound.instance.soundAt(11, 0.5f);
        });

        // Swapped at 0.5 s, while the cover is fully opaque.
        delay_do(() =>
        {
            level_obj.transform.FindChild("m0").gameObject.SetActive(false);
            level_obj.transform.FindChild("pig").gameObject.SetActive(false);
            player.transform.FindChild("m2").gameObject.SetActive(true);
        }, lock_time);
        delay_do(() =>
        {
            plane_l0();
        }, 16);

    }

    /// <summary>
    /// Spawns a cloud at a random integer x from -6 to 5 and y from 10 to 14 with scale 0.5 to 1,
    /// moves it to y -10 over 10 seconds, then destroys it.
    /// </summary>
    void cloud_l0()
    {
        int no = Random.Range(0, 2);   
        // The random pick is overwritten, so the prefab loaded is "cloud0".
        no = 0;
        GameObject cloud_fab = Resources.Load("cloud" + no) as GameObject;
        GameObject cloud = GameObject.Instantiate(cloud_fab);
        int cloud_x = Random.Range(-6, 6);
        int cloud_y = Random.Range(10, 15);
        float cloud_sca = Random.Range(0.5f, 1f);
        cloud.transform.position = new Vector3(cloud_x, cloud_y, 0.1f);    //细节
        cloud.transform.localScale = new Vector2(cloud_sca, cloud_sca);
        cloud.transform.DOMoveY(-10, 10).SetEase(Ease.Linear).OnComplete(() =>
        {
            Destroy(cloud);
        });

    }
    /// <summary>
    /// 飞机
    /// </summary>
    void plane_l0()
    {
        // Stops the clouds and slides the plane to x 2, then starts shoot_l0 every 3 seconds.
        CancelInvoke("cloud_l0");
        Sound.instance.soundAt(13, 1);
        var plane = level_obj.transform.FindChild("plane");
        plane.gameObject.SetActive(true);
        plane.DOMoveX(2, 2).OnComplete(() =>
        {
            var lau1 = level_obj.transform.FindChild("lau6");
            bool saidShow = showSaid(lau1);
            // On the first showing of lau6, firing starts 1 second after the dialogue; on later
            // runs it starts 2 seconds after the plane arrives.
            if (saidShow)
            {
                delay_do(() =>
                {
                    InvokeRepeating("shoot_l0", 0, 3);
                }, getSaidTime(lau1) + 1);
            }
            else
            {
                InvokeRepeating("shoot_l0", 2, 3);
            }
        });
    }

    /// <summary>
    /// Fires from the plane at the player while the pig is on the player; GameObject.Find skips
    /// inactive objects, so a pig hidden by cleanLau stops the firing.
    /// </summary>
    void shoot_l0()
    {
        // The path lookup assumes a root object named "player".
        if (GameObject.Find("player/m2") != null)
        {
            var plane = level_obj.transform.FindChild("plane");
            GameObject bullet = Instantiate(Resources.Load("bullet")) as GameObject;
            bullet.transform.parent = level_obj.transform;
            bullet.transform.position = plane.position;
            bullet.name = "plane_bullet";
            shoot_sp(bullet.transform, player.transform.position, 2, 0);
            Sound.instance.soundAt(14, 0.5f, 1);
        }
        else
        {
        }
    }

    /// <summary>
    /// Shows lau7, then after it the plane leaves over 3 seconds, input is unlocked and prop_l0
    /// starts.
    /// </summary>
    public void start_l0()
    {
        Transform lau = player.getLevelObj("lau7").transform;
        instance.showSaid(lau);
        delay_do(() =>
        {
            var plane = level_obj.transform.FindChild("plane");
            Sound.instance.soundAt(13, 0.5f);
            plane.DOMoveX(-10, 3).OnComplete(() =>
            {
                InputManager4.lockScreen();
                prop_l0();
            });

        }, getSaidTime(lau));
    }


    /// <summary>
    /// Starts each level's script: only the top and bottom walls are on and the tip is hidden, then
    /// the switch runs the first-time cutscene or the short start for the level.
    /// </summary>
    void levelAn(GameObject level)
    {
        // Levels 3, 5 and 9 turn on other walls in their own cases.
        setBound(true, true, false, false);
        hideTipBt();
        switch (levelNo)
        {
            // Level 0: the first time lau0 plays, the crowd slides past and the sequence runs on
            // to pigDown_l0; on later runs either the pig-and-plane start or prop_l0.
            case 0:
                var said0 = level_obj.transform.FindChild("lau0");
                bool show = showSaid(said0);
                // showSaid returns true only on a dialogue's first showing, so show selects the
                // first-time branch.
                if (show)
                {
                    InputManager4.lockScreen(1000);
                   
                    Sound.instance.sound_bc(67,false);
                    level_obj.transform.FindChild("m0").gameObject.SetActive(true);
                    playerTail(false);
                    GameObject mans = GameObject.Instantiate(Resources.Load("mans")) as GameObject;
                    mans.transform.SetParent(level_obj.transform);
                    int length = mans.transform.childCount - 0;
                    float len = 0;
                    int inv = 10;
                    // Men are spaced 10 units apart along the row.
                    for (int i = 0; i < length; i++)
                    {
                        Transform tr_man = mans.transform.GetChild(i);
                        tr_man.Translate(inv * i, 0, 0);
                    }
                    // Man i slides in at 2i plus the dialogue time; with three men and a 6-second
                    // dialogue the slides start at 6, 8 and 10 seconds and len ends at 10.
                    for (int i = 0; i < length; i++)
                    {
                        len = i * 2 + getSaidTime(said0);
                        mans.transform.DOMoveX(-inv, 1).SetRelative().SetEase(Ease.Linear).SetDelay(len);
                        Transform man = mans.transform.GetChild(i);
                        man.DOScale(new Vector3(1, 1, 1), 1).SetDelay(len + 1).SetEase(Ease.OutElastic).OnStart(() =>
                        {
                            Sound.instance.soundAt(7, 0.5f);
                        });
                    }
                    // With that example the next step starts at 10.5 seconds, half a second after
                    // the last slide starts.
                    float time = len + 0.5f;
                    delay_do(() =>
                    {
                        Sound.instance.soundAt(9, 0.5f, 1);
                        delay_do(() =>
                        {
                            drop_l0();
                            delay_do(() =>
                            {
                                var said1 = level_obj.transform.FindChild("lau1");
                                showSaid(said1);
                                float said_t = getSaidTime(said1);
                                delay_do(() =>
                                {
                                    drop_l0();
                                },said_t);
                                delay_do(() =>
                                {
                                    level_obj.transform.FindChild("m1").gameObject.SetActive(true);
                                    level_obj.transform.FindChild("m0").gameObject.SetActive(false);
                                    mans.SetActive(false);
                                    showSaid(level_obj.transform.FindChild("lau2"));
                                }, said_t + 2);
                                delay_do(() =>
                                {
                                    var said2 = level_obj.transform.FindChild("lau3");
                                    showSaid(said2);
                                    delay_do(() =>
                                    {
                                        pigDown_l0();
                                    }, getSaidTime(said2));
                                }, said_t + 7);
                            }, 2.5f);
                        }, 2);
                    }, time);

                }
                else
                {
                    // The "tapPig" record decides whether the pig-and-plane opening is still
                    // needed or prop_l0 starts at once.
                    level_obj.transform.FindChild("earth").gameObject.SetActive(false);
                    if (!Chapter.haveRecord("tapPig"))
                    {
                        addPig_l0();
                        showTipBt(0);
                        plane_l0();
                    }
                    else
                    {
                        prop_l0();
                    }
                }
                break;
            // Level 1: on first play prop0 descends for 10 seconds, then lau0, the ber pulse and
            // the man's exit lead into start_l1; afterwards start_l1 runs directly.
            case 1:
            Sound.instance.sound_bc(65,false);
                setBulletNo(0);
                // The "lau0" record is written by the showSaid inside this branch, so the long
                // opening plays once.
                if (!Chapter.haveRecord("lau0"))
                {
                    var prop0 = level_obj.transform.FindChild("prop0");
                    float time = 10;
                    prop0.DOMoveY(-5, time).SetEase(Ease.Linear);
                    delay_do(() =>
                    {
                        Sound.instance.soundAt(7, 0.5f);
                        showSaid(level.transform.Find("lau0"));
                        delay_do(() =>
                        {
                            var ber = level_obj.transform.FindChild("ber");
                            ber.DOScale(new Vector3(1, 1, 1), 0.5f).SetLoops(2, LoopType.Yoyo);
                            Sound.instance.soundAt(20, 0.5f);
                            delay_do(() =>
                            {
                                Transform man = prop0.FindChild("man");
                                // The man is moved to the level so he rises on his own while prop0
                                // sinks.
                                man.SetParent(level.transform);
                                prop0.DOMoveY(-16, 8).SetEase(Ease.Linear);
                                Sound.instance.soundAt(26, 0.5f);
                                man.DOMoveY(10, 1).OnComplete(() =>
                                {
                                    if (state == States.playing)
                                    {
                                        delay_do(() =>
                                        {
                                            prop0.gameObject.SetActive(false);
                                            start_l1();
                                        }, initPlayerPosition());
                                    }
                                });
                            }, 2);
                        }, 3);
                    }, time);
                }
                else
                {
                    start_l1();
                }
                break;
            // Level 2: the first showing of lau0 plays a chain of character scenes ending in the
            // touchMoved_l2 pump game; on later runs start_l2 begins at once.
            case 2:
            Sound.instance.soundAt(69, 1);
                var m0 = level.transform.FindChild("m0");
                var m1 = level.transform.FindChild("m1");
                var m3 = level.transform.FindChild("m3");
                var lau0 = level.transform.Find("lau0");
                bool lau0_show = showSaid(lau0);
                if (lau0_show)
                {	
                    InputManager4.lockScreen(1000);
                    setBulletNo(0);
                    m0.gameObject.SetActive(true);
                    float lau_time = getSaidTime(lau0);
                    // The drop comes 2.5 seconds before lau0 ends.
                    delay_do(() =>
                    {
                        drop_l2();
                    }, lau_time - 2.5f);
                    delay_do(() =>
                    {
                        m0.DOMoveX(8, 1);
                        m1.DOMoveX(-2, 1).OnComplete(() =>
                        {
                            var lau1 = level.transform.FindChild("lau1");
                            showSaid(lau1);
                            Sound.instance.soundAt(42,0.5f);
                            delay_do(() =>
                            {
                                m1.DOMoveX(-8, 1);
                                m3.gameObject.SetActive(true);
                                m3.DOMoveX(0, 1).OnComplete(() =>
                                {
                                    var lau2 = level.transform.FindChild("lau2");
                                    showSaid(lau2);
                                    delay_do(() =>
                                    {
                                        m3.DOMoveX(-8.5f, 0.5f);
                                        var m4 = level.transform.FindChild("m4");
                                        m4.gameObject.SetActive(true);
                                        m4.DOMoveX(0,2).SetDelay(0.5f).SetEase(Ease.OutElastic);
                                        Sound.instance.soundAt(29,0.5f);
                                        delay_do(()=>{
                                        drop(new Vector2(0.3f,-5.8f),0.5f,false,1);
                                        },3);
                                        delay_do(()=>{
                                        Sound.instance.soundAt(34,0.5f);
                                        delay_do(() =>
                                        {
                                            var lau3 = level.transform.FindChild("lau3");
                                            showSaid(lau3);
                                            delay_do(() =>
                                            {
                                                StartCoroutine(touchMoved_l2());
                                            }, getSaidTime(lau3));
                                        }, 2);},8);
                                    }, getSaidTime(lau2));
                                });
                            }, getSaidTime(lau1));
                        });
                    }, lau_time);
                }
                else
                {
                    start_l2();
                }
                break;
            // Level 3: all walls on. First time hides the player behind bc and water for the lau0
            // dialogue before start_l3; after the "light" record start1_l3 runs directly,
            // otherwise wait_l3.
            case 3:
                setBulletNo(0);
                setBound(true, true, true, true);
                var lau0_l3 = level_obj.transform.FindChild("lau0");
                bool lau0_show_l3 = showSaid(lau0_l3);
                if (lau0_show_l3)
                {
                    InputManager4.lockScreen(1000);
                    Sound.instance.sound_bc(63,false);
                    showPlayer(false);
                    level_obj.transform.FindChild("bc").gameObject.SetActive(true);
                    level_obj.transform.FindChild("water").gameObject.SetActive(true);
                    // bc hides after the first two lines, as getSaidTime with len 2 counts only
                    // those.
                    delay_do(() =>
                    {
                        level_obj.transform.FindChild("bc").gameObject.SetActive(false);
                    }, getSaidTime(lau0_l3, 2));
                   delay_do(() =>
                   {
                       start_l3();
                   }, getSaidTime(lau0_l3));
                }
                else if (Chapter.haveRecord("light"))
                {
                    start1_l3();
                }
            	else{
                    wait_l3();
                }
                break;
            case 4:
            // Dividing by 255 turns the byte values into Unity's 0 to 1 range, giving about (0.63,
            // 0.26, 0.2, 1).
            Camera.main.backgroundColor = new Color(161,66,51,255)/255;
                InputManager4.lockScreen(1000);
                setBulletNo(0);
            player.gameObject.SetActive(true);
                // "lau5" is recorded only when this long cutscene finishes, so until then every
                // load replays it; afterwards start_l4 runs directly.
                if (!Chapter.haveRecord("lau5"))
                {
                    Sound.instance.sound_bc(71,false);
                    var lau0_l4 = level_obj.transform.FindChild("lau0");
                    showSaid(lau0_l4);
                    var m0_l4 = level_obj.transform.FindChild("m0");
                    float said_time = getSaidTime(lau0_l4);
                    delay_do(() =>
                    {
                        float t = 1;
                        m0_l4.DOMoveY(5.5f, t).SetEase(Ease.OutBounce);
                        delay_do(() =>
                        {
                            Sound.instance.soundAt(21, 0.5f);
                        }, t / 2);
                    }, getSaidTime(lau0_l4,3));
                    delay_do(() =>
                    {
                        var m1_l4 = level_obj.transform.FindChild("m1");
                        m1_l4.DOMoveX(0, 1).SetEase(Ease.OutElastic);
                        Sound.instance.soundAt(41, 0.5f);
                    }, said_time);
                    delay_do(() =>
                    {
                        m0An_l4(level_obj.transform.FindChild("lau1"));
                        delay_do(() =>
                        {
                            var m2 = level_obj.transform.FindChild("m2");
                            level_obj.transform.FindChild("m1").gameObject.SetActive(false);
                            m2.DOMoveX(0, 1).SetEase(Ease.OutElastic).OnComplete(() =>
                            {
                                var lau2 = level_obj.transform.FindChild("lau2");
                                showSaid(lau2);
                                delay_do(() =>
                                {
                                    m0An_l4();
                                }, getSaidTime(lau2, 1));
                                delay_do(() =>
                                {
                                    m0An_l4();
                                }, getSaidTime(lau2, 3));
                                delay_do(() =>
                                {
                                    delay_do(() =>
                                    {
                                        var lau3 = level_obj.transform.FindChild("lau3");
                                        showSaid(lau3);
                                        delay_do(() =>
                                        {
                                            Sound.instance.soundAt(1, 0.5f);
                                        }, 4);
                                        delay_do(() =>
                                        {
                                            drop_l4();
                                        }, 6);
                                        delay_do(()=>{
                                            var lau4 = level_obj.transform.FindChild("lau4");
                                            showSaid(lau4);
                                            delay_do(() =>
                                            {
                                                playMt1_l4();
                                                delay_do(() =>
                                                {
                                                    m0An_l4();
                                                    Sound.instance.soundAt(45,0.5f,1);
                                                    delay_do(()=>{
                                                    var vidio1 = level_obj.transform.FindChild("vidio1");
                                                    vidio1.DOMoveY(-10,0.3f).OnComplete(()=>{
                                                    vidio1.gameObject.SetActive(false);
                                                    });},0.3f);
                                                    delay_do(() =>
                                                    {
                                                        var lau5 = level_obj.transform.FindChild("lau5");
                                                        showSaid(lau5);
                                                        float time = getSaidTime(lau5);
                                                        delay_do(() =>
                                                        {
                                                            start_l4();
                                                            Chapter.record("lau5");
                                                        }, time);
                                                    }, 2);
                                                }, 3);
                                            }, getSaidTime(lau4));
                                        },10);
                                    }, 1);
                                }, getSaidTime(lau2));
                            });
                        }, 4);
                    }, said_time + 2);
                }
                else
                {
                    start_l4();
                }
                break;
            // Level 5: all walls and 200 bullets; the first time p0 drops in and fades before
            // shoot_l5, later loads call shoot_l5 directly.
            case 5:
                Camera.main.backgroundColor = Chapter.cam_col;
                setBound(true, true, true, true);
                setBulletNo(200);
                // The record is written by hand here, because this branch shows no dialogue
                // through showSaid.
                if (!Chapter.haveRecord("lau0"))
                {
                    Chapter.record("lau0");
                    var p0 = level.transform.FindChild("p0");
                    p0.DOMoveY(0, 1).OnComplete(() =>
                    {
                        // Both completions stop if the player has died meanwhile, so shoot_l5 does
                        // not start after death.
                        if (state == States.end)
                        {
                            return;
                        }
                        if (p0.childCount > 0)
                        {
                            p0.GetChild(0).GetComponent<Renderer>().material.DOFade(0, 2);
                        }
                        p0.GetComponent<Renderer>().material.DOFade(0, 2).OnComplete(() =>
                        {
                            if (state == States.end)
                            {
                                return;
                            }
                            p0.gameObject.SetActive(false);
                            shoot_l5();
                        });

                    });
                }
                else
                {
                    shoot_l5();
                }

                break;
            // Level 6: p2_l6 is moved onto the player and parented to it so it follows the player;
            // playerDie destroys it.
            case 6:
                setBulletNo(0);
                player.transform.eulerAngles = Vector3.zero;
                Transform l6_par = level.transform.FindChild("p2_l6");
                // The position is copied before parenting, so p2_l6 ends up centred on the player.
                l6_par.position = player.transform.position;
                l6_par.parent = player.transform;
                break;
            // Level 7: once "lau7" is recorded the player is hidden and the end picture shows at
            // once; otherwise the stage is chosen by the "s0" record.
            case 7:
                setBulletNo(0);
                if (Chapter.haveRecord("lau7"))
                {
                    GameObject.Find("player").SetActive(false);
                    showEndPic();
                }
                else
                {
                Sound.instance.soundAt(62,0.5f);
                    player.transform.eulerAngles = Vector3.zero;
                    Camera.main.backgroundColor = Color.black;
                    Transform prop = level_obj.transform.FindChild("prop");
                    if (!Chapter.haveRecord("s0"))
                    {
                        start0_l7();
                    }
                    else
                    {
                        start1_l7();
                    }
                }
                break;
            case 8:
                Camera.main.backgroundColor = Color.white;
                bool showGus = Chapter.haveRecord("lau0");
                // Input is locked 3 seconds if lau0 has been seen, otherwise 10 to cover the
                // dialogue; the chun's exit, the sprite spawner and the shooting all start when
                // that lock ends.
                float time_l = showGus ? 3 : 10;
                InputManager4.lockScreen(time_l);
                Transform tr = level.transform.FindChild("chun");
                tr.DOMoveY(2, 2).SetEase(Ease.OutBounce).OnComplete(() =>
                {
                    showSaid(level.transform.FindChild("lau0"));
                });
                delay_do(() =>
                {
                    tr.DOMoveY(-13, 13).SetEase(Ease.Linear).SetRelative().OnComplete(() =>
                    {
                        Destroy(tr.gameObject);
                    });
                }, time_l);



                InvokeRepeating("showSprite_l8", time_l, 4);
                // Shooting starts only if the player is upright; hideMan_l8 switches it with the
                // player's orientation.
                if ((int)player.transform.eulerAngles.z == 0)
                {

                    InvokeRepeating("shoot_l8", time_l, 4);
                }
                break;
            // Level 9: no top wall and 20 bullets.
            case 9:
                player.transform.eulerAngles = Vector3.zero;
                setBound(false, true, true, true);
                setBulletNo(20);
                break;


        }

    }

    /// <summary>
    /// Toggles only the SpriteRenderer; the player object stays active.
    /// </summary>
    public void showPlayer(bool b)
    {
        player.GetComponent<SpriteRenderer>().enabled = b;
    }

    /// <summary>
    /// Makes m0 hop to y 3 in 0.3 seconds and bounce back to y 5.5 over 1 second, with a sound
    /// halfway down, and shows lau one second after the call when given.
    /// </summary>
    void m0An_l4(Transform lau = null)
    {
        var m0 = level_obj.transform.FindChild("m0");
        m0.DOMoveY(3, 0.3f).OnComplete(() =>
        {
            float t = 1;
            m0.DOMoveY(5.5f, t).SetEase(Ease.OutBounce);
            delay_do(() =>
            {
                Sound.instance.soundAt(21, 0.5f);
            }, t / 2);
        });
        if (lau != null)
        {
            delay_do(() =>
            {
                showSaid(lau);
            }, 1);
        }


    }

    /// <summary>
    /// Pops in the end menu's items one per second with a sound each, and after len seconds unlocks
    /// input and sets state to end.
    /// </summary>
    public void showEndGames_str()
    {
        InputManager4.lockScreen(1000);
        GameObject end_games = player.getLevelObj("end_menu/games");
        int len = end_games.transform.childCount;
        for (int i = 0; i < len; i++)
        {
            Transform str = end_games.transform.GetChild(i);
            str.gameObject.SetActive(true);
            float sca = str.localScale.x;
            // Item i starts at i seconds, so four items pop at 0, 1, 2 and 3.
            str.DOScaleY(sca, 1).SetDelay(i).SetEase(Ease.OutElastic).OnStart(() =>
            {
                Sound.instance.soundAt(5, 0.5f);
            });
            // Scheduled once per item, all at len seconds, so the unlock and state change repeat
            // len times at the same moment.
            delay_do(() =>
            {
                InputManager4.lockScreen();
                state = States.end;
            }, len);
        }
    }

    /// <summary>
    /// Marks the chapter finished in PlayerPrefs, hides the play UI, plays the end picture's
    /// dialogue and loads the "Chapter" scene one second after it ends.
    /// </summary>
    public void showEndPic()
    {
        PlayerPrefs.SetInt("chapter" + Chapter.selectChapter, 1);
        hideTitle();
        cav.FindChild("playingSet").gameObject.SetActive(false);
        Debug.Log("show endPic");
        var endPic = player.getLevelObj("end_pic");
        endPic.SetActive(true);
        var lau = endPic.transform.FindChild("lau");
        // Slower timing for the closing text: a 10-letter line lasts 10 × 0.3 + 2 × 1 = 5 seconds
        // instead of 2.2; the values stay changed on this object.
        dialogShowTime = 1;
        singleLetterTime = 0.3f;
        // isSaid true replays the dialogue even if it was recorded before.
        showSaid(lau, true);
        delay_do(() =>
        {
            // Game.LoadSceneAsync runs as a coroutine on this object.
            StartCoroutine(Game.LoadSceneAsync("Chapter", 0));
        }, getSaidTime(lau) + 1);

    }

    /// <summary>
    /// Shows the "vidio" object and scales it up to 8 × 5.71 over 1 second.
    /// </summary>
    void playerMt_l4()
    {
        Transform vidio = level_obj.transform.FindChild("vidio");
        vidio.DOScale(new Vector3(8, 5.71f, 1), 1);
        vidio.gameObject.SetActive(true);

    }

    /// <summary>
    /// Shows "vidio1", scales it to 2.6 over 0.3 seconds and plays its sound.
    /// </summary>
    void playMt1_l4()
    {
        Transform vidio = level_obj.transform.FindChild("vidio1");
        vidio.DOScale(new Vector3(2.6f, 2.6f, 1), 0.3f);
        vidio.gameObject.SetActive(true);
        Sound.instance.soundAt(46,0.5f);
    }

    /// <summary>
    /// Level 4 win: lau6 plays, then the man's picture falls, p5_ squashes with an elastic ease,
    /// and the man drops out before the win screen.
    /// </summary>
    public void win_l4()
    {
        InputManager4.lockScreen(100);
        var lau6 = level_obj.transform.FindChild("lau6");
        showSaid(lau6);
        var man = level_obj.transform.FindChild("m0");
        level_obj.transform.FindChild("prop").gameObject.SetActive(false);
        delay_do(() =>
        {
            var picTr = man.FindChild("pic");
            picTr.DOMoveY(-10, 2).SetEase(Ease.InSine);
            delay_do(() =>
            {
                Transform p5 = man.FindChild("p5_");
                p5.localScale = new Vector2(0.5f, 0.8f);
                p5.DOScaleY(0.5f, 2).SetEase(Ease.OutElastic);
                Sound.instance.soundAt(47,0.5f);
            }, 1);
            delay_do(() =>
            {
                Sound.instance.soundAt(45,0.5f);
                man.DOMoveY(-10, 1).SetEase(Ease.InSine).OnComplete(() =>
                {
                    Gui4.instance.showWin();
                });
            }, 3);
        }, getSaidTime(lau6));

    }

    /// <summary>
    /// Two drops, the second 2 seconds after the first, at fixed points.
    /// </summary>
    void drop_l4()
    {
        drop(new Vector2(0.56f, 6.57f));
        delay_do(() =>
        {
            drop(new Vector2(0.15f, 0.92f));
        }, 2);
    }


    /// <summary>
    /// Level 4 play: four parts of p0 slide outward over 2 seconds while p0 starts a long rotating
    /// yoyo, then input unlocks, one bullet is given and p1 to p4 are launched.
    /// </summary>
    void start_l4()
    {

        showTipBt(7);
        setBulletNo(0);

        Transform man = level_obj.transform.FindChild("m0");
        man.position = new Vector2(0, 5.3f);

        Transform str = level_obj.transform.FindChild("str");
        str.gameObject.SetActive(false);

        Transform man1 = level_obj.transform.FindChild("m2");
        man1.gameObject.SetActive(false);

        Transform prop = level_obj.transform.FindChild("prop");
        prop.gameObject.SetActive(true);

        Transform p0 = prop.FindChild("p0");

        float time = 2;
        float length = 3.3f;
        Ease e = Ease.Linear;
        // These are absolute moves, so the parts end 3.3 units from the origin on each axis
        // whatever their start.
        p0.FindChild("p01").DOMoveY(-length, time).SetEase(e);
        p0.FindChild("p02").DOMoveY(length, time).SetEase(e);
        p0.FindChild("p03").DOMoveX(-length, time).SetEase(e);
        p0.FindChild("p04").DOMoveX(length, time).SetEase(e);

        // The rotation waits 2 seconds for the slide, then swings a full turn over 10 seconds and
        // back.
        p0.DORotate(new Vector3(0, 0, 360), 10, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(10000, LoopType.Yoyo).SetDelay(time);
        float speed = 2f;
        delay_do(() =>
        {
            InputManager4.lockScreen();
            setBulletNo(1);
            // Each component is random from 0 to 2, so every launched part starts moving right and
            // up or stays still on that axis.
            for (int i = 1; i < 5; i++)
            {
                Transform tr = prop.FindChild("p" + i);
                tr.GetComponent<Rigidbody2D>().velocity = new Vector2(Random.Range(0, speed), Random.Range(0, speed));
            }
        }, time);
        Sound.instance.sound_bc(54,true);
    }

    /// <summary>
    /// Level 3 waiting scene: the player is hidden, man and woman are posed, lau2 is replayed, and
    /// after it the brightness check runs every second from 5 seconds.
    /// </summary>
    void wait_l3()
    {
        // said_lau keeps FixedUpdate from moving or sounding the player while this scene waits.
        state = States.said_lau;
        showPlayer(false);

        Transform man = level_obj.transform.FindChild("man");
        man.gameObject.SetActive(true);
        man.eulerAngles = new Vector3(0, 0, 90);

        Transform woman = level_obj.transform.FindChild("woman");
        woman.gameObject.SetActive(true);
        woman.position = new Vector2(0, 0);


        var lau_0 = level_obj.transform.FindChild("lau2");
        // isSaid true replays this dialogue on every visit.
        showSaid(lau_0, true);
        delay_do(() =>
        {
            showTipBt(5);
            int time = 5;
            // bright_l3 cancels itself once the brightness threshold is met.
            InvokeRepeating("bright_l3", time, 1);

        }, getSaidTime(lau_0));
    }

    /// <summary>
    /// Level 3 first-time cutscene: three hands act at 1, 3 and 5 seconds with captions, then lau1
    /// plays with drops, and the sequence ends in wait_l3.
    /// </summary>
    void start_l3()
    {
        GameObject level = level_obj;
        Transform rec = level.transform.FindChild("rec");
        TextMesh str = level.transform.FindChild("str").GetComponent<TextMesh>();
        Transform man = level.transform.FindChild("man");
        rec.DOMoveX(0, 1).SetEase(Ease.OutBack);
        delay_do(() =>
        {

            Transform hand = level.transform.FindChild("hand");
            hand.gameObject.SetActive(true);
            hand.DOMoveX(-8, 2);
            delay_do(() =>
            {
                str.gameObject.SetActive(true);
                str.text = "我擦";
                Sound.instance.soundAt(57, 0.5f);
            }, 0.5f);
            delay_do(() =>
            {
                rec.gameObject.SetActive(false);
                man.gameObject.SetActive(true);
            }, 1);
        }, 1);

        // The second hand bobs up 4 units and back while the man turns 90 degrees.
        delay_do(() =>
        {

            Transform hand = level.transform.FindChild("hand1");
            hand.gameObject.SetActive(true);
            hand.DOMoveY(4, 1).SetLoops(2, LoopType.Yoyo);
            delay_do(() =>
            {
                man.DORotate(new Vector3(0, 0, 90), 1);
                str.text = "卧槽";
                Sound.instance.soundAt(57, 0.5f);
            }, 0.5f);
        }, 3);

        // The third hand brings in the woman; the captions run on, then lau1 and its drops lead to
        // m6 and wait_l3.
        delay_do(() =>
        {

            Transform hand = level.transform.FindChild("hand2");
            hand.gameObject.SetActive(true);
            hand.DOMoveX(-8, 2);
            delay_do(() =>
            {
                Transform woman = level.transform.FindChild("woman");
                woman.gameObject.SetActive(true);
                woman.DOMoveY(0, 1);
                woman.GetComponent<SpriteRenderer>().DOFade(1, 1);
                str.text = "我切";
                Sound.instance.soundAt(57, 0.5f);
                delay_do(() =>
                {
                    str.text = "事就这样成了";
                    Sound.instance.soundAt(60, 0.5f);
                }, 2);
                delay_do(() =>
                {
                    str.gameObject.SetActive(false);
                    delay_do(() =>
                    {
                        Transform lau = level_obj.transform.FindChild("lau1");
                        showSaid(lau);
                        float time = getSaidTime(lau);
                        // The drops land at the end of lau1's second and fourth lines.
                        delay_do(() =>
                        {
                            drop_l3(new Vector2(0.38f,3.5f));
                        }, getSaidTime(lau,2));
                        delay_do(() =>
                        {
                            drop_l3(new Vector2(0.164f, -0.1f));
                        }, getSaidTime(lau,4));
                        delay_do(() =>
                        {
							Sound.instance.soundAt(39,1);
                        }, time - 1.5f);
                        delay_do(() =>
                        {
							Sound.instance.soundAt(31,1);
							level_obj.transform.FindChild("m6").gameObject.SetActive(true);
							smile();
							delay_do(()=>{
							level_obj.transform.FindChild("m6").gameObject.SetActive(false);
							drop_l3(new Vector2(0.2f,-5.5f));},2);
							delay_do(()=>{
								wait_l3();
							},6);
                        }, time);
                    }, 0.5f);
                }, 4);
            }, 0.5f);
        }, 5);
    }

    /// <summary>
    /// 移除子弹
    /// </summary>
    public void m2_l3()
    {
        // Clears the player's bullets, fades bc1 and shrinks p0 over 1 second, then starts the
        // falling m2 spawner every 0.2 seconds, after a 4-second wait if lau3 shows for the first
        // time.
        removeBullet();
        float time = 1;
        level_obj.transform.FindChild("bc1").GetComponent<SpriteRenderer>().DOFade(0, time);
        level_obj.transform.FindChild("p0").DOScale(Vector3.zero, time);
        delay_do(() =>
        {

            // The first-time branch waits for lau3; both branches then do the same setup.
            bool show = showSaid(level_obj.transform.FindChild("lau3"));
            if (show)
            {
                delay_do(() =>
                {
                    Sound.instance.sound_bc(15);
                    InputManager4.lockScreen();
                    showTipBt(6);
                    InvokeRepeating("m2_l3_", 0, 0.2f);
                }, 4);
            }
            else
            {
                Sound.instance.sound_bc(15);
                InputManager4.lockScreen();
                showTipBt(6);
                InvokeRepeating("m2_l3_", 0, 0.2f);
            }
        }, time);
    }

    /// <summary>
    /// Spawns one falling m2; once state is end it cancels its own repeat instead.
    /// </summary>
    void m2_l3_()
    {
        if (state == States.end)
        {
            CancelInvoke("m2_l3_");
            return;
        }
        GameObject m2_fab = Resources.Load("prop3/m2") as GameObject;
        GameObject m2 = Instantiate(m2_fab);
        m2.name = "m2";
        float x = Random.Range(-InputManager4.xBound, InputManager4.xBound);
        // The int overload gives whole-number heights from 10 to 19.
        float y = Random.Range(10, 20);
        m2.transform.position = new Vector2(x, y);
        m2.transform.SetParent(level_obj.transform);
        // Falls to y -15 over 10 seconds and is destroyed on arrival only while state is playing.
        m2.transform.DOMoveY(-15, 10).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (state == States.playing)
            {
                Destroy(m2);
            }
        });
    }

    /// <summary>
    /// Polls Gui4's brightness value; below 0.1 it stops polling, records "light", fades the screen
    /// to black, plays a sound and then fades back into start1_l3.
    /// </summary>
    void bright_l3()
    {
        float t = Gui4.instance.getBright();
        if (t < 0.1f)
        {
            hideTipBt();
            CancelInvoke("bright_l3");
            // Recording "light" makes later level 3 loads skip straight to start1_l3.
            Chapter.record("light");
            var bc = level_obj.transform.FindChild("bc");
            bc.gameObject.SetActive(true);
            bc.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
            bc.GetComponent<SpriteRenderer>().DOFade(1, 1);
            delay_do(() =>
            {
                Sound.instance.soundAt(36, 0.5f);
                delay_do(() =>
                {
                    bc.GetComponent<SpriteRenderer>().DOFade(0, 1).OnComplete(() =>
                    {
                        bc.gameObject.SetActive(false);
                    });
                    start1_l3();
                }, 1);
            }, 3);
        }
    }

    /// <summary>
    /// Level 3 play: sets playing, shows the player with 40 bullets, swaps the scene for bc1 and
    /// p0, and starts p0's rotation and shoot_l3, after lau4 on its first showing.
    /// </summary>
    void start1_l3()
    {
        state = States.playing;
        showPlayer(true);
        hideTipBt();
        setBulletNo(40);
        InputManager4.lockScreen();
        GameObject level = level_obj;
        level_obj.transform.FindChild("water").gameObject.SetActive(false);
        level_obj.transform.FindChild("man").gameObject.SetActive(false);
        level_obj.transform.FindChild("woman").gameObject.SetActive(false);
        level_obj.transform.FindChild("bc1").gameObject.SetActive(true);
        showPlayer(true);
        Transform p0 = level.transform.FindChild("p0");
        p0.gameObject.SetActive(true);
        var lau = player.getLevelObj("lau4").transform;
        var said = showSaid(lau);
        if (said)
        {
            delay_do(() =>
            {
                Sound.instance.sound_bc(70, true);
                // One full turn every 2.1 seconds, restarting, while shoot_l3 fires every 3
                // seconds from 3 seconds on.
                p0.DORotate(new Vector3(0, 0, 360), 2.1f, RotateMode.LocalAxisAdd).SetLoops(100000, LoopType.Restart).SetEase(Ease.Linear);
                InvokeRepeating("shoot_l3", 3, 3);
            }, getSaidTime(lau));
        }
        else
        {
            Sound.instance.sound_bc(70);
            p0.DORotate(new Vector3(0, 0, 360), 2.1f, RotateMode.LocalAxisAdd).SetLoops(100000, LoopType.Restart).SetEase(Ease.Linear);
            InvokeRepeating("shoot_l3", 3, 3);
        }
    }

    /// <summary>
    /// Reuses the level's single "drop" object: it moves to pt, stretches to 1.2 in 0.5 seconds,
    /// springs back to 1 and hides.
    /// </summary>
    void drop_l3(Vector2 pt)
    {
        Transform drop = level_obj.transform.FindChild("drop");
        drop.gameObject.SetActive(true);
        drop.position =pt;
        drop.DOScaleY(1.2f, 0.5f);
        drop.DOScaleY(1, 2).SetDelay(0.5f).SetEase(Ease.OutElastic).OnComplete(() =>
        {
            drop.gameObject.SetActive(false);
        });
        Sound.instance.soundAt(5, 0.5f);
    }

    /// <summary>
    /// Same effect as drop_l3 at a fixed point with a 1.5 stretch.
    /// </summary>
    void drop_l2()
    {
        Transform drop = level_obj.transform.FindChild("drop");
        drop.gameObject.SetActive(true);
        drop.position = new Vector2(0.85f, 2.04f);
        drop.DOScaleY(1.5f, 0.5f);
        drop.DOScaleY(1, 2).SetDelay(0.5f).SetEase(Ease.OutElastic).OnComplete(() =>
        {
            drop.gameObject.SetActive(false);
        });
        Sound.instance.soundAt(5, 0.5f);
    }

    /// <summary>
    /// 添加小猪在人身上
    /// </summary>
    void addPig_l0()
    {
        // Returns early when the pig is already attached, so repeated calls never stack pigs.
        var pig = player.transform.FindChild("m2");
        if(pig != null){
            return;
        }
        GameObject pig_fab = Resources.Load("m2") as GameObject;
        GameObject pig_obj = Instantiate(pig_fab);
        pig_obj.transform.SetParent(player.transform);
        pig_obj.transform.localPosition = new Vector2(0, 1);
        pig_obj.name = "m2";
    }

    /// <summary>
    /// Drops the level's "drop" from (-2, 1.5) to y -7 in 1 second with an accelerating ease and
    /// hides it.
    /// </summary>
    void drop_l0()
    {
        Transform drop = level_obj.transform.FindChild("drop");
        drop.gameObject.SetActive(true);
        drop.position = new Vector2(-2, 1.5f);
        drop.DOMoveY(-7, 1).SetEase(Ease.InCubic).OnComplete(() =>
        {
            drop.gameObject.SetActive(false);
        });
        Sound.instance.soundAt(5, 0.5f);
    }

    void sound0_l9()
    {
        Sound.instance.soundAt(22, 0.5f);
    }

    /// <summary>
    /// Cancels the repeating sound0_l9 invoke.
    /// </summary>
    public void stopSound0_l9()
    {
        CancelInvoke("sound0_l9");
    }

    /// <summary>
    /// 获取对话显示时间
    /// </summary>
    /// <returns>The said time.</returns>
    /// <param name="lau_par">Lau_par.</param>
    public float getSaidTime(Transform lau_par,int len = -1)
    {
        // Sums the per-line durations of the first len lines of a dialogue, or all of them by
        // default; with the default timing, lines of 5 and 8 letters give 1.7 + 2.0 = 3.7 seconds.
        float time = 0;
        if(len == -1){
            len = lau_par.childCount;
        }
        // A len below the child count gives the time up to the end of that line, which callers use
        // to time effects inside a dialogue.
        for (int i = 0; i < len; i++)   //len -1没说完被打断
        {
            Transform tr = lau_par.GetChild(i);
            time += getSaidTime_single(tr);
        }
        return time;
    }

    /// <summary>
    /// Letters times singleLetterTime plus a fade in and a fade out: 10 letters give 10 × 0.1 + 2 ×
    /// 0.6 = 2.2 seconds.
    /// </summary>
    float getSaidTime_single(Transform tr)
    {
        int len = tr.GetChild(0).GetComponent<TextMesh>().text.Length;
        return (len * singleLetterTime) + dialogShowTime * 2;
    }

    /// <summary>
    /// Clears every Chapter record so dialogues play again; in level 0 it also hides the pig, which
    /// stops shoot_l0, and empties the bullets.
    /// </summary>
    public void cleanLau()
    {
        Chapter.clearRecord();
        if (levelNo == 0)
        {
            Transform pig = player.transform.FindChild("m2");
            if (pig != null)
            {
                pig.gameObject.SetActive(false);
            }
            setBulletNo(0);
        }
    }

    /// <summary>
    /// 只有说到了才会返回true
    /// </summary>
    public bool showSaid(Transform obj,bool isSaid = false)
    {
        // Already-recorded dialogues are skipped and return false unless isSaid forces a replay;
        // records are keyed only by the object's name.
        if(!isSaid && Chapter.haveRecord (obj.name)){
            return false;
        }
        // Recorded before playback starts, so the dialogue counts as seen even if the player dies
        // during it.
        Chapter.record (obj.name);
        StartCoroutine (showSaid_1(obj));
        float time = getSaidTime(obj);
        // The lock is only extended: a 3.7-second dialogue during a 1000-second lock leaves the
        // lock as it is.
        if(time > InputManager4.getLockTime_second()){
            InputManager4.lockScreen(time);
        }
        return true;
    }


    /// <summary>
    /// Plays a dialogue's lines one after another and destroys the dialogue object when done,
    /// unless it is already gone.
    /// </summary>
    IEnumerator showSaid_1(Transform lau_par)
    {
        int index = 0;
        int len = lau_par.childCount;
        while (index < len)
        {
            Transform tr = lau_par.GetChild(index);
            tr.gameObject.SetActive(true);
            float said_time = getSaidTime_single(tr);
            // keep_time is the letter time alone, so a 10-letter line fades in for 0.6 s, holds
            // 1.0 s and fades out for 0.6 s.
            float keep_time = said_time -2 * dialogShowTime;
            Vector2 bc_pt = tr.GetChild(1).localPosition;
            Transform tex_tr = tr.GetChild(0);
            // Moves the text 0.4 and its background 0.2 toward the camera along their own z axis,
            // keeping the text in front.
            tex_tr.Translate(0, 0, -0.4f);
            tex_tr.localScale = new Vector2(0.14f, 0.14f);
            tr.GetChild(1).Translate(0, 0, -0.2f);
            TextMesh tex = tex_tr.GetComponent<TextMesh>();
            int end_index = tex.text.Length - 1; //最后一个字
            // A line ending in a space triggers a laugh timed to that space, so "abc " laughs
            // after 0.3 seconds; empty text also matches, since both values are -1.
            int nob = tex.text.LastIndexOf(" ");
			if (nob == end_index)
			{
				smile(nob * singleLetterTime);
			}
            // Every renderer in the line, text and background, fades together.
            foreach (Transform child in tr)
            {
                child.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0);
                child.GetComponent<Renderer>().material.DOFade(1, dialogShowTime);	//对话显示时间//与gui的in_out对应
                child.GetComponent<Renderer>().material.DOFade(0, dialogShowTime).SetDelay(keep_time + dialogShowTime);
            }
            index++;
            // The next line starts only after this line's full duration, so lines never overlap.
            yield return new WaitForSeconds(said_time);
        }

        // The Unity null check skips the Destroy if the level and this dialogue were already
        // destroyed.
        if (lau_par)
        {
            Destroy(lau_par.gameObject);
        }
    }

    /// <summary>
    /// Kills the player: plays a sound, lets the player fall with gravity, shakes the camera, runs
    /// end, switches input to "end", cancels all delay_do timers and stops the current level's
    /// repeating effects.
    /// </summary>
    public void playerDie(float de_time = 0)
    {
        Sound.instance.soundAt(4,0.5f);
        // Gravity scale 3 makes the player drop; playerStartPt sets it back to 0.
        player.GetComponent<Rigidbody2D>().gravityScale = 3;
        camShake();
        print("player die");

        state = States.end;
        playerAni("die");
        end();
        InputManager4.setLayerMask("end");

        // Drops every pending delay_do callback from every running sequence at once; Invoke timers
        // and coroutines are not affected, so levels cancel theirs below.
        delay_obj.transform.DOKill();

        // Only the timers and tweens named for each level are stopped here; level 6 also destroys
        // the object it attached to the player.
        switch (levelNo)
        {
            case 0:
                CancelInvoke("shoot_l0");
                break;
            case 2:
                CancelInvoke("shoot_l2");
                Debug.Log("cancel shoot_l2");
                break;
            case 3:
                CancelInvoke("shoot_l3");
                break;
            case 4:
                level_obj.transform.FindChild("p0").DOKill();

                Sound.instance.stopSound_bc();
                break;
            case 5:
                CancelInvoke("shoot_l5_");
                
                level_obj.transform.FindChild("p1").DOKill();
                Sound.instance.stopSound_bc();
                break;
            case 6:
                Destroy(player.transform.FindChild("p2_l6").gameObject);
                break;
            case 8:
                CancelInvoke("shoot_l8");
                CancelInvoke("showSprite_l8");
                break;
        }
    }

    /// <summary>
    /// Fires the player's "r_init" animator trigger.
    /// </summary>
    void r_init()
    {
        player.ani.SetTrigger("r_init");
    }

    /// <summary>
    /// Fires a player bullet straight up while playing and bullets remain.
    /// </summary>
    public void shoot()
    {
        if (state == States.playing)
        {
            // One bullet is spent before spawning, so the label drops to 0 and hides on the last
            // shot.
            if (getBulletNo() > 0)
            {
                addBullet(-1);
                Vector2 pt_1 = player.transform.position; //发射点位置

                string sperm_png = "sperm";
                GameObject bullet_fab = Resources.Load(sperm_png) as GameObject;
                GameObject obj = Instantiate(bullet_fab);         //子弹
                obj.name = "sperm";
                obj.transform.position = new Vector2(pt_1.x, pt_1.y + 0.5f);

                //子弹发射速度
                obj.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 8);
                // Parenting to the level lets removeBullet find the bullet and lets the level's
                // destruction take it along.
                obj.transform.parent = level_obj.transform;
                return;
            }
        }
    }

    /// <summary>
    /// Returns the point len units from start_pt toward end_pt: from (0, 0) toward (3, 4) with len
    /// 15, c is 5, cos 0.6 and sin 0.8, giving (9, 12).
    /// </summary>
    Vector3 getPoint(Vector2 start_pt, Vector2 end_pt, float len)
    {
        float a = end_pt.x - start_pt.x;
        float b = end_pt.y - start_pt.y;
        float c = Mathf.Sqrt(a * a + b * b);   //开根
        // Identical points would divide by zero; with c set to 1, a and b are both 0, so the start
        // point itself is returned.
        if (c == 0)
        {
            c = 1;
        }
        float sin = b / c;
        float cos = a / c;
        float x = start_pt.x + len * cos;
        float y = start_pt.y + len * sin;
        return new Vector3(x, y);
    }

    /// <param name="bullet">Bullet.</param>
    /// <param name="pt">Point to ,vector3,need addHP.</param>
    /// <param name="time">Time.</param>
    /// <param name="de_time">De time.缩小子弹</param>
    public void shoot_sp(Transform bullet, Vector3 pt, float time = 2, float de_time = 0)
    {
        // The target only sets the direction; the bullet flies a fixed 15 units past its start,
        // beyond the target.
        Vector3 pt_1 = getPoint(bullet.position, pt, 15);
        // Speed is 15 / time, so time 2 gives 7.5 units per second; de_time delays the start, and
        // the bullet is destroyed at the end unless it is already gone.
        bullet.DOMove(pt_1, time).SetEase(Ease.Linear).SetDelay(de_time).OnComplete(() =>
        {
            if (bullet != null)
            {
                Destroy(bullet.gameObject);
            }
        });
    }

    public void playerAni(string name)
    {
    }

    //重力移动
    void moveGravite(GameObject obj, float v)
    {
        // Tilt control: device acceleration scaled by v becomes a per-step move, clamped to the
        // play area.
        float x = Input.acceleration.x * v;
        // The 0.6 offset makes an acceleration y of -0.6 neutral: with v 0.2 and acceleration
        // (0.5, -0.6), the step is (0.1, 0).
        float y = (Input.acceleration.y + 0.6f) * v;
        // Level 6 reverses both axes.
        if (levelNo == 6)
        {
            x = -x;
            y = -y;
        }
        // Level 8 reverses both axes only while the player is flipped to 180 degrees.
        if (levelNo == 8)
        {
            if ((int)player.transform.eulerAngles.z == 180)
            {

                x = -x;
                y = -y;
            }
        }
        // Translate works in the object's own space.
        obj.transform.Translate(x, y, 0);   //重力遥杆移动

        Vector2 obj_pt = obj.transform.position;
        float x_w = InputManager4.xBound;
        float y_w = 6;
        // x is held within the InputManager4 bound and y within ±6.
        obj_pt.x = Mathf.Clamp(obj_pt.x, -x_w, x_w);
        obj_pt.y = Mathf.Clamp(obj_pt.y, -y_w, y_w);
        obj.transform.position = obj_pt;
    }

    /// <summary>
    /// Counts physics steps for the periodic sound; with Unity's default 0.02-second step, 20 steps
    /// are 0.4 seconds.
    /// </summary>
    int time_a;
    /// <summary>
    /// Moves things by tilt on every physics step while playing.
    /// </summary>
    void FixedUpdate()
    {
        // While input is locked nothing moves and the periodic sound pauses.
        if(InputManager4.lockScreen_time > 0){
            return;
        }
        if (state == States.playing)
        {
            time_a++;
            // Every 20th playing step plays the quiet looping sound.
            if (time_a >= 20)
            {
                time_a = 0;
                Sound.instance.soundAt(16, 0.2f, 2);
            }
            moveGravite(player.gameObject, 0.2f);	//重力移动
            switch (levelNo)
            {
                // In level 2 every box also drifts with the tilt, at 0.12 against the player's
                // 0.2.
                case 2:
                    var recs = level_obj.transform.FindChild("recs");
                    foreach (Transform rec in recs)
                    {
                        moveGravite(rec.gameObject, 0.12f);
                    }
                    break;
            }
        }
        else
        {
        }
    }
}
