/*
 * Runs one chapter's play scene: it picks the starting level, loads level prefabs from Resources,
 * places the player and plays each level's scripted sequence of dialogue, sounds and tweens. Timed
 * steps are chained through delay_do, which parks every timer on one hidden object, so end() can
 * cancel all pending steps at once. Dialogue bubbles are recorded in Chapter, so a bubble plays
 * again only when forced, and its length decides how long InputManager3 keeps input locked. The
 * static state field gates FixedUpdate, which toggles the control buttons and the walk animation
 * and checks the level-4 win; death, win and reload all pass through state end. Best score, hint
 * points, sound and progress live in PlayerPrefs, and ads come from Google Mobile Ads
 * interstitials, a banner and Unity Ads videos.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using GoogleMobileAds.Api;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class Game3 : MonoBehaviour
{

    private string admob_uid = "YOUR_ADMOB_UID" ;

    /// <summary>
    /// Backing field for instance; it is set in Start, so instance returns null until this
    /// component has started.
    /// </summary>
    private static Game3 game = null;

    String preSetName = string.Empty;
    public static Game3 instance
    {
        get
        {
            return game;
        }
    }
    public int passNo;
    public int best;
    /// <summary>
    /// The controllable character; its position, animator and Rigidbody2D are reset in
    /// playerStartPt and read every FixedUpdate.
    /// </summary>
    public Player3 player;
    /// <summary>
    /// Parent of the on-screen control buttons; btsEnable requires every child to carry a
    /// Buttonlistener3.
    /// </summary>
    public GameObject playerBts;
    public GameObject help_obj;
    public UnityEngine.UI.Text score_lab;
    /// <summary>
    /// Seconds a bubble takes to fade in, and again to fade out. showEndPic overwrites this value
    /// and singleLetterTime with slower ones; getSaidTime and showSaid_1 read them at call time, so
    /// every timing computed afterwards uses the new values.
    /// </summary>
    float dialogShowTime = 0.6f;
    float singleLetterTime = 0.12f;//一个字的动画播放，必须小于showDialog
    int ad_a;

    public enum States
    {
        start,
        playing,
        end,
        reStart,
        said_lau
    }
    /// <summary>
    /// Static, so it is shared by every Game3 and keeps its value across scene loads. FixedUpdate,
    /// showLightning and the repeating invokes test it to decide whether play is still running.
    /// </summary>
    public static States state;
    /// <summary>
    /// Index of the current level; Start sets it from Chapter.selectLevel or, in test mode, from
    /// the level found in the scene, and loadLevel adds its offset to it.
    /// </summary>
    public static int levelNo;
    public Sprite[] face_sp;
    public GameObject face_obj;
    public GameObject screen_sp;

    public GameObject cav;

    /// <summary>
    /// Hidden object created in Start that carries every delay_do timer, so Start must run before
    /// any delay_do call.
    /// </summary>
    static GameObject delay_obj;

    bool a_l10;

    /// <summary>
    /// The tween moves delay_obj by 0 (SetRelative) over de_time seconds, so it changes nothing and
    /// serves only as a timer whose OnComplete runs func. For example, delay_do(f, 3) calls f about
    /// 3 seconds later. Because all timers sit on the same object, the DOKill in end() drops every
    /// pending callback without running it.
    /// </summary>
    public static void delay_do(TweenCallback func, float de_time)
    {
        delay_obj.transform.DOMoveX(0, de_time).SetRelative().OnComplete(func);
    }





    /// <summary>
    /// Ends the chapter: marks it done in PlayerPrefs under "chapter" plus the selected chapter,
    /// locks input for a long time, hides the title and playing UI, shows the level's end picture
    /// and forces its dialogue. A sound follows after 3 seconds, and the Chapter scene loads one
    /// second after the dialogue ends.
    /// </summary>
    public void showEndPic()
    {
        PlayerPrefs.SetInt("chapter" + Chapter.selectChapter, 1);
        InputManager3.lockScreen(1000);
        hideTitle();
        cav.transform.FindChild("playingSet").gameObject.SetActive(false);
        print("show endPic");
        GameObject pic = player.getLevelObj("end_pic");
        pic.SetActive(true);
        Transform lau_par = pic.transform.FindChild("lau");
        // The slower timings are set before showSaid, so both its input lock and the getSaidTime
        // delay below are based on them: a 10-letter line then lasts 10 × 0.3 + 2 × 1 = 5 seconds.
        dialogShowTime = 1f;
        singleLetterTime = 0.3f;
        showSaid(lau_par,true);
        delay_do(delegate ()
        {
                Sound.instance.soundAt(61, 0.5f, 0, true);
        }, 3f);
        // The delay argument is evaluated now, while lau_par still exists; showSaid_1 destroys it
        // once its text has played.
        delay_do(delegate () {
            StartCoroutine(Game.LoadSceneAsync("Chapter", 0));
        }, getSaidTime(lau_par)+1f);
    }

    static TweenCallback kl;
    /// <summary>
    /// Logs an error when b is false; it does not throw, so execution continues after a failed
    /// check.
    /// </summary>
    public static void priErr(bool b, string str)
    {
        if (!b)
        {
            Debug.LogError("err:" + str);
        }
    }

    /// <summary>
    /// Replaces the current level instance with the prefab "level{n}_3", renames the clone "level"
    /// so the next load can find and remove it, keeps it in level_obj and runs the level's setup in
    /// levelAn.
    /// </summary>
    void loadLevel_(int level)
    {
        Debug.Log("load level:" + level);

        if (GameObject.Find("level"))
        {
            // DestroyImmediate rather than Destroy: a deferred destroy would leave the old "level"
            // alive until the end of the frame beside the new one of the same name.
            DestroyImmediate(GameObject.Find("level"));
        }
        GameObject clone = Resources.Load(getLevelName(level)) as GameObject;
        if (clone == null)
        {
            print("load resources err:level" + level);
        }
        GameObject level_new = Instantiate(clone);
        level_new.name = "level";
        level_obj = level_new;
        levelAn(level_new);
    }
    /// <summary>
    /// The current level instance; most level scripts below look up their parts under it by child
    /// path.
    /// </summary>
    public GameObject level_obj;
    public Text pic_url;
    /// <summary>
    /// Cleared by showWin; nothing in this class reads it.
    /// </summary>
    public static bool target_show;
    public GameObject win_obj;


    /// <summary>
    /// index is an offset from the current level: 0 replays it and 1 advances and tells Chapter.
    /// For example, with levelNo 3, index 1 loads level 4 and index 0 reloads level 3. Both
    /// branches reset the player, load the prefab and call game_start, which sets state back to
    /// playing.
    /// </summary>
    public void loadLevel(int index)
    {
        levelNo += index;
        if (index == 1)
        {
            Chapter.passNextLevel();
        }
        // Only logs when the offset makes levelNo negative; the load still goes ahead.
        priErr(levelNo >= 0, "err");
        if (index == 0)
        {
            playerStartPt();
            loadLevel_(levelNo);
            print("redo level:" + levelNo);
            game_start();
        }
        else
        {
            state = States.end;

            //在setActice=true前，坐标归位，动作归位
            playerStartPt();
            loadLevel_(levelNo);
            game_start();
        }
    }

    /// <summary>
    /// Places the bubble type units to the side of the player and 1 unit above, so a negative type
    /// puts it on the left. showSaid then plays it only if it has not been recorded yet.
    /// </summary>
    public void playerSaid(Transform said, int type = 1)
    {
        Vector2 pt = player.transform.position;
        said.position = new Vector2(pt.x + type, pt.y + 1);
        showSaid(said);
    }

    /// <summary>
    /// Stops play, clears the hint button's stored type, shows the win panel, swaps the background
    /// music for a win sound and unlocks input at once with a lock of 0.
    /// </summary>
    public void showWin()
    {
        state = States.end;
        hideTipBt(true);
        target_show = false;
        win_obj.SetActive(true);

        playerAni("init");
        Sound.instance.stopSound_bc();
        Sound.instance.soundAt(23, 0.5f, 0, true);
        InputManager3.lockScreen(0);
    }

    /// <summary>
    /// The start x is -8.5, -9 on isIphone5 and -8 on level 2; the level check comes last, so it
    /// wins on both devices.
    /// </summary>
    public void playerStartPt()
    {
        float start_x = -8.5f;
        if (InputManager3.isIphone5)
        {
            start_x = -9;
        }
        if (levelNo == 2)
        {
            start_x = -8;
        }
        player.transform.position = new Vector3(start_x, 6, -1);
        // pre_x is synced to the new position so setPlayerAn does not read the teleport as a
        // walking step.
        pre_x = player.transform.position.x;
        playerAni("init");
        player.transform.SetParent(null);
        player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        // Restores normal gravity, since the level-4 intro sets gravityScale to 0 while the player
        // hangs in the air.
        player.GetComponent<Rigidbody2D>().gravityScale = Game.playerGravity;
        player.transform.localScale = new Vector2(1, 1);
    }



    public void game_start()
    {

        state = States.playing;
        setLevelTitle();
        hideAd();
        print("game start");
    }
    /// <summary>
    /// Shared by death and other endings: increments the pass counter, saves the best, shows the
    /// end info, cancels every pending delay_do step and locks input for 1 second. The hint button
    /// is hidden but keeps its stored type.
    /// </summary>
    public void end()
    {
        state = States.end;
        hideTipBt(false);
        setPassNo(passNo + 1);
        saveBest();
        Gui3.instance.showEndInfo();
        delay_obj.transform.DOKill();
        InputManager3.lockScreen(1);

    }

    void showHelp()
    {
    }

    public void showHelp1()
    {
    }

    /// <summary>
    /// 播放视频广告
    /// </summary>
    public void showVideoAd(int type = 0)
    {
        // type 0 shows the default placement with no result, while any other value shows the
        // rewarded placement, whose Finished result grants a hint through showTips.
        hideAd();
        if (type == 0)
        {
            Advertisement.Show();//没有回调结果
        }
        else
        {
            ShowOptions so = new ShowOptions();
            so.resultCallback = HandleShowResult;
            Advertisement.Show("rewardedVideo", so);
        }

    }

    /// <summary>
    /// Only a completed video opens a hint; a skipped or failed video just logs.
    /// </summary>
    private void HandleShowResult(ShowResult result)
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
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    /// <summary>
    /// The hint type is kept as the name of tipBt's first child, so it survives the button being
    /// hidden. showTipBt() and showTipMan parse it back, and hideTipBt(true) writes "-1" for "no
    /// hint". For example, setTipBt(1) followed by showTipBt() shows the button, while after
    /// hideTipBt(true) showTipBt() leaves it hidden.
    /// </summary>
    public void setTipBt(int type)
    {
        tipBt.GetChild(0).name = type + "";
    }

    public void showTipBt()
    {
        // The child's name must hold an integer, as written by setTipBt, showTipBt(int) or
        // hideTipBt(true), or int.Parse throws.
        int type = int.Parse(tipBt.GetChild(0).name);
        if(type >= 0)
        {
            tipBt.gameObject.SetActive(true);
        }
    }

    public void showTipBt(int type)
    {
        tipBt.gameObject.SetActive(true);
        tipBt.GetChild(0).name = type +"";
    }

    public void hideTipBt(bool clear = false)
    {
        tipBt.gameObject.SetActive(false);
        if (clear)
        {
            tipBt.GetChild(0).name = "-1";
        }
    }

    /// <summary>
    /// Found in Start as the canvas child "tipBt"; the hint methods above need Start to have run.
    /// </summary>
    Transform tipBt;

    /// <summary>
    /// Sets Time.timeScale to 0, which freezes time-scaled updates and the DOTween timers that use
    /// scaled time, then shows the hint panel with the text for the stored type. Types 0 to 7 have
    /// a text; any other value leaves the previous text in place. timeScale stays 0 after this
    /// method returns.
    /// </summary>
    public void showTipMan()
    {
        Time.timeScale = 0;
        Transform tipMan = cav.transform.FindChild("tipMan");
        Text tex = tipMan.FindChild("Text").GetComponent<Text>();
        tipMan.gameObject.SetActive(true);

        int type = int.Parse(tipBt.GetChild(0).name);
        switch (type)
        {
            case 0:
                tex.text = "Hello!有没有想过?\n天劈下来,有高佬顶着.";
                break;
            case 1:
                tex.text = "想想,如何用水来灭火.";
                break;

            case 2:
                tex.text = "有没有留意开始那段动画？\n洗澡女是用什么喷小强呢？";
                break;
            case 3:
                tex.text = "你只是想:如何斗过草泥马?\n那么一开始你就陷入坑里了.";
                break;
            case 4:
                tex.text = "跳上雷台看到那个计时没？\n如果不让它计时就好了.";
                break;

            case 5:
                tex.text = "人都出来了,\n不打他怎么对得起自己..";
                break;
            case 6:
                tex.text = "别总想着怎么对付那猪头\n猪头不是来送你过关的么?";
                break;
            case 7:
                tex.text = "帐号:两个字母(画面已显示)\n密码:吃根蕉你就知道了\n(一个字)";
                break;
            default:
                break;
        }
    }

    public static int getTip_index()
    {
        return 0;
    }

    /// <summary>
    /// Flashes a white overlay: it fades in over Chapter.showWhite_time, and at full white it
    /// either loads the level's tip (obj null) or destroys obj, then fades back out and hides
    /// itself. Input is locked only for the fade-in time t.
    /// </summary>
    public void showTips(GameObject obj=null)
    {


        Transform white = cav.transform.FindChild("white");
        white.gameObject.SetActive(true);
        // A high sibling index moves the overlay after its siblings, and later UI siblings draw on
        // top.
        white.SetSiblingIndex(20);
        float t = Chapter.showWhite_time; 
      white.GetComponent<Graphic>().DOFade(1, t)
            .OnComplete(delegate ()
            {
                white.GetComponent<Graphic>().DOFade(0, t)
               .OnComplete(delegate ()
               {
                   white.gameObject.SetActive(false);
               });
                if(obj == null)
                {
                    loadTip();
                }
                else
                {
                    Destroy(obj);
                }
            });
        InputManager3.lockScreen(t);
    }

    /// <summary>
    /// Loads the tip prefab "tips3/{levelNo}_{index}"; for example, level 2 gives "tips3/2_0". Its
    /// clicks are forwarded to InputManager3.
    /// </summary>
    void loadTip()
    {
        int tip_inx = getTip_index();//0:普通提示 1：特殊提示
        //显示说明
        GameObject help_obj = Instantiate(
                   Resources.Load("tips3/" + levelNo + "_" + tip_inx) as GameObject);
        help_obj.name = "tipBc";
        help_obj.transform.SetParent(cav.transform);
        help_obj.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            InputManager3.instance.onClick(help_obj);
        });

        // SetParent keeps the world position by default, so the local position and scale are reset
        // to centre the tip on the canvas at normal size.
        help_obj.transform.localPosition = new Vector3(0, 0, 0);
        help_obj.transform.localScale = new Vector3(1, 1, 1);
    }

    #region 广告
    void initAd()
    {
        requestInter();
    }

    /// <summary>
    /// The previous interstitial is destroyed before a new one is created and loaded; each shown
    /// interstitial is replaced by a fresh request.
    /// </summary>
    void requestInter()
    {
        string inter_id = "YOUR_INTERSTITIAL_ID_OLD";
        inter_id = "YOUR_INTERSTITIAL_ID";
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(inter_id);
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }

    /// <summary>
    /// Shows the interstitial only if it has finished loading, then asks for a new one 2 seconds
    /// later. That request rides on delay_do, so an end() within those 2 seconds drops it.
    /// </summary>
    void showInter()
    {
        if (Application.platform == RuntimePlatform.OSXEditor)
            return;
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        delay_do(delegate()
        {
            requestInter();
        },2f);
    }

    /// <summary>
    /// The banner is hidden only when one has been assigned to bannerView.
    /// </summary>
    void hideAd()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
        }
    }
    public BannerView bannerView;
    ScreenOrientation ori;
    InterstitialAd interstitial;
    /// <summary>
    /// Shows an interstitial every Chapter.ad_inv passes: with ad_inv 3, passNo 3, 6 and 9 show
    /// one, and passNo 0 also matches. ad_inv must not be 0, or the modulo throws.
    /// </summary>
    public void showAd()
    {
        if (Application.platform == RuntimePlatform.OSXEditor)
            return;
        if(!Game.showAd)
        {
            return;
        }

        if(passNo % Chapter.ad_inv == 0)
        {
            showInter();
        }
    }




    #endregion


    /// <summary>
    /// Writes to "best3" only on a new record, so best never decreases.
    /// </summary>
    public void saveBest()
    {
        if (passNo > best)
        {
            best = passNo;
            PlayerPrefs.SetInt("best3", best);
        }
    }

    /// <summary>
    /// addToMyscore(0) redraws the score label from the stored value. "come" is shown when the date
    /// has moved past the stored day, "share1" is hidden once "shared" is "1", and the hint icon's
    /// tint follows the score.
    /// </summary>
    public void setHelp()
    {
        addToMyscore(0);
        if (isOverDay())
        {
            help_obj.transform.FindChild("come").gameObject.SetActive(true);
        }
        else
        {
            help_obj.transform.FindChild("come").gameObject.SetActive(false);
        }

        if (PlayerPrefs.GetString("shared", "0") == "1")
        {
            help_obj.transform.FindChild("share1").gameObject.SetActive(false);
        }
        setHelpTip();

    }

    /// <summary>
    /// Below 100 points the hint icon is drawn at half alpha; from 100 on it is fully opaque.
    /// </summary>
    public void setHelpTip()
    {
        if (getMyscore() < 100)
        {
            help_obj.transform.FindChild("tip")
                .GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.5f);
        }
        else
        {
            help_obj.transform.FindChild("tip")
                .GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
        }
    }


    public int getMyscore()
    {
        return PlayerPrefs.GetInt("myScore", 0);
    }

    /// <summary>
    /// Updates the help panel's label and the stored "myScore" together, so the two stay in step.
    /// </summary>
    public void setMyScore(int no)
    {
        help_obj.transform.FindChild("score").
            GetComponent<TextMesh>().text = "蠢蠢积分:" + no;
             PlayerPrefs.SetInt("myScore", no);
    }


    public void addToMyscore(int no)
    {
        setMyScore(getMyscore() + no);
    }

    /// <summary>
    /// passNo is the run counter shown in score_lab; it starts from best in Start.
    /// </summary>
    public void setPassNo(int no)
    {
        passNo = no;
        score_lab.text = "脑油：" + no;
    }

    /// <summary>
    /// Polled by name (the CancelInvoke below stops it). It waits while "shared" is "0"; any other
    /// value awards 300 points once, hides the help panel and ends the polling.
    /// </summary>
    public void isShared()
    {
        if(PlayerPrefs.GetString("shared", "0")== "0")
        {
            return;
        }
        addToMyscore(300);
        help_obj.SetActive(false);
        CancelInvoke("isShared");
    }

    /// <summary>
    /// In test mode PlayerPrefs are wiped and the scene is scanned for level0_3 to level9_3; the
    /// first one found becomes levelNo and is hidden, because play uses a fresh instance. Otherwise
    /// the level chosen in Chapter is used.
    /// </summary>
    void Start()
    {
        if (Game.test)
        {
            PlayerPrefs.DeleteAll();
            for (int i = 0; i < 10; i++)
            {
                GameObject level_o = GameObject.Find(getLevelName(i));
                if (level_o != null)
                {
                    levelNo = i;
                    level_o.SetActive(false);
                    Debug.Log("into level:" + i);
                    break;
                }
            }

        }
        else
        {
            levelNo = Chapter.selectLevel;
        }

        // game is assigned only after levelNo is chosen; delay_obj is then created before anything
        // that schedules timers.
        game = this;
        Camera.main.backgroundColor = Chapter.cam_col;
       ori = Screen.orientation;
        best = PlayerPrefs.GetInt("best3", 0);
        delay_obj = new GameObject();
        delay_obj.name = "delayDo_obj";
        // The counter starts at the saved best: with best 5, the label shows 5 and the next end()
        // makes it 6, which saveBest stores.
        setPassNo(best);
        initAd();
        // Any scene object named "level" plus the number (for example "level2" for level 2) is
        // hidden here.
        GameObject destroy_obj = GameObject.Find("level" + levelNo);
        if (destroy_obj)
        {
            destroy_obj.SetActive(false);
        }
        tipBt = cav.transform.FindChild("tipBt");
        Gui3.instance.showStart();
        setSound();
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 when "sound" was never stored, so the mute sign also shows on a
    /// first run.
    /// </summary>
    void setSound()
    {
        // A stored sound value of 0 means muted; the child (the mute sign) is shown then.
        bool soundOff = PlayerPrefs.GetInt("sound") == 0;
        cav.transform.FindChild("playingSet/sound").GetChild(0).gameObject.SetActive(soundOff);
    }

    /// <summary>
    /// For example, 4 gives "level4_3", the Resources path and the scene-object name used in test
    /// mode.
    /// </summary>
    string getLevelName(int no)
    {
        return "level" + no + "_3";
    }
    void setLevelTitle()
    {
        Transform title = cav.transform.FindChild("title");
        title.gameObject.SetActive(true);
        title.GetChild(0).GetComponent<Text>().text = Chapter.getLevelName();
    }

    /// <summary>
    /// Hides the title and the hint button while keeping the hint's stored type.
    /// </summary>
    public void hideTitle()
    {
        Transform title = cav.transform.FindChild("title");
        title.gameObject.SetActive(false);
        hideTipBt();
    }

    void loadImgDataSet(string name)
    {
    }

    #region 特殊效果
    /// <summary>
    /// Works at most once per round: it returns null if play has already ended, and otherwise sets
    /// state to end so a second strike is refused. The bolt sprite fades in and out (two yoyo loops
    /// of 0.3 s), then kills the player when die is true and removes the bolt. Callers get the
    /// bolt's transform to place and rotate it, and must handle null.
    /// </summary>
    public Transform showLightning(Transform tr,bool die = true)
    {
        if (state == States.end)
        {
            return null;
        }
        state = States.end;
        InputManager3.lockScreen(2);
        GameObject light = Instantiate(Resources.Load("lightning")) as GameObject;
        Transform child = light.transform.GetChild(0);

        child.GetComponent<SpriteRenderer>().DOFade(1, 0.3f)
            .SetLoops(2, LoopType.Yoyo)
            .OnComplete(delegate ()
            {
                if (die)
                {
                    playerDie();
                }
                Destroy(light);
            });
        Sound.instance.soundAt(1, 0.5f, 0, true);

        // A timer on this object, not on delay_obj, so the kill in end() after a deadly strike
        // does not cancel the smoke.
        transform.DOMoveX(0, 1).SetRelative().OnComplete(delegate ()
        {
            // When the target is m1, the player is hidden and the level's "pic" with its "lau11"
            // dialogue is shown; after that dialogue's length both are restored and smoke appears
            // where m1 is.
            if(tr.name == "m1")
            {
                hideTipBt();
                player.gameObject.SetActive(false);
                Transform pic = level_obj.transform.FindChild("pic");
                pic.gameObject.SetActive(true);
                Transform lau = pic.FindChild("lau11");
                showSaid(lau);
                delay_do(delegate ()
                {
                    player.gameObject.SetActive(true);
                    pic.gameObject.SetActive(false);
                    showSmoke(tr.position);
                }, getSaidTime(lau));
            }
            else
            {
                showSmoke(tr.position);
            }
        });
        return light.transform;
    }

    /// <summary>
    /// The smoke object is removed after 1 second by a delay_do timer.
    /// </summary>
    public void showSmoke(Vector2 pt)
    {
        GameObject smoke = Instantiate(Resources.Load("smoke")) as GameObject;
        smoke.transform.position = pt;
        delay_do(delegate ()
        {
            Destroy(smoke);
        }, 1);
    }

    /// <summary>
    /// Compares today's yyyymmdd number with the stored "day" (0 when missing). For example, stored
    /// 20230115 and today 20230116 give true, and a missing value is always passed.
    /// </summary>
    bool isOverDay()
    {
        int lastDay = PlayerPrefs.GetInt("day",0);
        int today = int.Parse(getDate_str());
        print("time=" + today);
        if (today > lastDay)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Year, month and day are joined with month and day padded to two digits. Example: 2023-1-15
    /// gives "20230115" and 2023-11-5 gives "20231105", so a later day is always a larger number.
    /// </summary>
    public string getDate_str()
    {
        // DateTime.Now uses the device's local clock and time zone.
        DateTime d = DateTime.Now;
        string year_s = d.Year+"";
        return year_s + d.Month.ToString("00") + d.Day.ToString("00");
    }

    /// <summary>
    /// Reveals the object's sprite before the death, so it is visible when play stops.
    /// </summary>
    public void showAndDie(GameObject obj)
    {
        obj.GetComponent<SpriteRenderer>().enabled = true;
        playerDie();
    }

    /// <summary>
    /// Level-2 sequence: m0 slides to x -4 in 0.3 s. From its arrival, one timer shows its smoke
    /// after 1 s and another after 3 s slides it to x -20. The "lau2" dialogue then plays, and bugs
    /// start spawning every second once it has finished.
    /// </summary>
    public void smoke_l2()
    {
        GameObject m0 = player.getLevelObj("m0");
        m0.SetActive(true);

        m0.transform.DOMoveX(-4, 0.3f).SetEase(Ease.Linear)
            .OnComplete(delegate ()
            {
                delay_do(delegate ()
                {
                    m0.transform.FindChild("smoke").gameObject.SetActive(true);
                    Sound.instance.soundAt(11, 0.5f, 0, true);
                }, 1);
                delay_do(delegate ()
                {
                    m0.transform.DOMoveX(-20, 0.3f).SetEase(Ease.Linear)
                            .OnComplete(delegate ()
                            {
                                Transform lau = player.getLevelObj("lau2").transform;
                                showSaid(lau);
                                InvokeRepeating("showBug_l2", getSaidTime(lau), 1);
                            });
                }, 3);
            });
    }

    /// <summary>
    /// Runs once per second. It stops when the second-to-last bians child is active, unlocking
    /// input and hiding the dark backdrop. Otherwise a bug walks to x -0.6 in 2 s, turns, lights
    /// the lowest inactive bians child, and 0.5 s later walks to x 13 and is destroyed. With 8
    /// children the stop test looks at index 6; bugs already walking when it passes still arrive
    /// and can light index 7.
    /// </summary>
    void showBug_l2()
    {
        Transform bians = player.getLevelObj("Canvas/bians").transform;
        Transform bc = level_obj.transform.FindChild("Canvas/bc");
        bc.gameObject.SetActive(true);
        if (bians.GetChild(bians.childCount - 2).gameObject.activeSelf)
        {
            CancelInvoke("showBug_l2");
            Debug.Log("cancel create bug");
            InputManager3.lockScreen(0);
            Sound.instance.soundAt(5, 0.5f, 0, true);
            bc.gameObject.SetActive(false);
            return;
        }
        GameObject bug = Instantiate(Resources.Load("bug1")) as GameObject;
        bug.transform.SetParent(level_obj.transform);

        bug.transform.DOMoveX(-0.6f, 2)
                    .SetEase(Ease.Linear)
            .OnComplete(delegate ()
            {
                bug.GetComponent<SpriteRenderer>().flipX = false;
                for (int i = 0; i < bians.childCount; i++)
                {
                    GameObject bian = bians.GetChild(i).gameObject;
                    if (!bian.activeSelf)
                    {
                        bian.SetActive(true);
                        break;
                    }
                }
                delay_do(delegate ()
                {
                    bug.transform.DOMoveX(+13, 3)
                            .SetEase(Ease.Linear)
                          .OnComplete(delegate ()
                          {
                              Destroy(bug);
                          });
                }, 0.5f);
            });
    }

    /// <summary>
    /// The bug is spawned before the end test, so the call that finds state end still sends one bug
    /// before cancelling the repeats. It walks to x -6.8 in 4 s, waits 0.2 s and walks to x 13 in 4
    /// s.
    /// </summary>
    public void showBug2_l2()
    {

        GameObject bug = Instantiate(Resources.Load("bug1")) as GameObject;
        bug.transform.SetParent(level_obj.transform);

        bug.transform.DOMoveX(-6.8f, 4)
            .SetEase(Ease.Linear)
            .OnComplete(delegate ()
            {
                bug.GetComponent<SpriteRenderer>().flipX = false;
                delay_do(delegate ()
                {
                    // The bug may already be gone by then, for example if the level was replaced,
                    // so it is checked before the second tween.
                    if (bug)
                    {
                        bug.transform.DOMoveX(+13, 4)
                            .SetEase(Ease.Linear)
                          .OnComplete(delegate ()
                          {
                              Destroy(bug);
                          });
                    }
                }, 0.2f);
            });
        if (state == States.end)
        {
            CancelInvoke("showBug2_l2");
        }
    }

    /// <summary>
    /// Level-2 losing sequence: after the "lau5" line, at 4 s the backdrop darkens to 30% black and
    /// rain starts, and at 14 s the player dies. Both steps are delay_do timers, so an earlier
    /// end() cancels them.
    /// </summary>
    public void meetBug_l2()
    {
        InputManager3.lockScreen(1000);
        player.getLevelObj("g1").SetActive(false);
        player.getLevelObj("bug1").GetComponent<SpriteRenderer>().enabled = true;
        Sound.instance.soundAt(44, 0.5f, 0, true);
        showSaid(player.getLevelObj("lau5").transform);

        delay_do(delegate ()
        {
            Transform bc = level_obj.transform.FindChild("Canvas/bc");
            bc.gameObject.SetActive(true);
            bc.GetComponent<Image>().color = new Color(0, 0, 0, 0.3f);
            Sound.instance.soundAt(14, 0.5f, 0, true);
            GameObject rain = Instantiate(Resources.Load("rain")) as GameObject;
            rain.transform.SetParent(level_obj.transform);
        }, 4);
        delay_do(delegate ()
        {
            playerDie();
        }, 14);

    }

    /// <summary>
    /// The object's name is its index. Every bian above it slides down 35 units, the spacing set in
    /// levelAn, so the stack closes the gap: removing "3" moves 4 to 7 down. childCount is read
    /// before the destroy, so a count of 1 means this was the last one, which records "bianOver".
    /// </summary>
    public void removeBian(GameObject obj)
    {
        int index = int.Parse(obj.name);
        index += 1;
        Transform bians = player.getLevelObj("Canvas/bians").transform;
        // Stops at 8, so only indexes up to 7 are shifted, and it relies on children being named
        // by their index.
        for (int i = index; i < 8; i++)
        {
            Transform bian = bians.FindChild(i + "");
            if (bian)
            {
                bian.DOLocalMoveY(-35, 0.2f).SetRelative().SetEase(Ease.Linear);
            }
        }
        if (bians.childCount == 1)
        {
            Chapter.record("bianOver");
            player.getLevelObj("p0").SetActive(false);
            Debug.Log("bian eat over");
        }
        DestroyImmediate(obj);
        Sound.instance.soundAt(16, 0.5f, 0, true);
    }

    public void setRateSign(bool b = true)
    {
        Transform t1 = cav.transform.FindChild("end/rate");
        Transform t2 = cav.transform.FindChild("end/rate1");
        if (b)
        {
            t1.gameObject.SetActive(true);
            t2.gameObject.SetActive(false);
        }
        else
        {
            t1.gameObject.SetActive(false);
            t2.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Sets hint type 1 without showing it, and sweeps the fire to x -11 and back in 5-second legs
    /// for 100000 legs, so it keeps moving for the rest of the level.
    /// </summary>
    public void fire_l1()
    {
        setTipBt(1);
        GameObject fire = player.getLevelObj("fireObj");
        fire.SetActive(true);
        fire.transform.DOMoveX(-11, 5).SetEase(Ease.Linear).SetLoops(100000, LoopType.Yoyo);
        Sound.instance.soundAt(57, 0.5f, 1, true);
    }
    #endregion
    /// <summary>
    /// Called when either field finishes editing, so both are re-read each time; only when the
    /// first field holds its fixed character and the second one of two accepted characters does
    /// tex0's collider become active.
    /// </summary>
    public void doInput_l2()
    {
        string input1_str = level_obj.transform.FindChild("Canvas/Input1").GetComponent<InputField>().text;
        string input0_str = level_obj.transform.FindChild("Canvas/Input0").GetComponent<InputField>().text;
        if (input0_str == "等")
        {
            if (input1_str == "盐" || input1_str == "鹽")
            {
                player.getLevelObj("tex0").GetComponent<BoxCollider2D>().enabled = true;
            }
        }
    }


    /// <summary>
    /// Per-level setup after a load: locks input for 1 second, hides the hint button and arranges
    /// the level. Most cases check Chapter records such as "lau0" to tell a first visit from a
    /// replay and change the layout or show a hint type.
    /// </summary>
    void levelAn(GameObject level)
    {
        InputManager3.lockScreen(1);
        hideTipBt();
        switch (levelNo)
        {
            case 0:
                if (InputManager3.isIpad)
                {
                    // On iPad the player starts 1.5 units further right.
                    player.transform.Translate(new Vector2(+1.5f, 0));
                }
                if (Chapter.haveRecord("lau0"))
                {
                    showTipBt(0);
                    Sound.instance.sound_bc(0, false);

                    Transform man0_par = level_obj.transform.FindChild("p0");
                    man0_par.gameObject.SetActive(true);
                    // p0 is pinned to viewport point (0, 0), the bottom-left corner of the camera
                    // view.
                    man0_par.position = Camera.main.ViewportToWorldPoint(new Vector2(0,0));
                    Vector2 man1_pt = level.transform.FindChild("m1").position;
                    float man0_w = player.transform.position.x - InputManager3.lBound;
                    float man1_w = -InputManager3.lBound - man1_pt.x;
                    // The wait is the player's distance to the left bound plus m1's distance to
                    // the mirrored right bound. With lBound -10, player x -8.5 and m1 x 6, that is
                    // 1.5 + 4 = 5.5 seconds.
                    float time = man0_w + man1_w;
                    delay_do(delegate ()
                    {
                        // At or left of x 7 the player is struck from the right (bolt at x + 5).
                        // Further right, within 1.7 units of m1, m1 is struck instead and the
                        // scripted ending runs; past that, the player is struck from the left
                        // (bolt at x - 5).
                        if (player.transform.position.x <= 7)
                        {
                            Transform l0 = showLightning(player.transform);
                            if (l0)
                            {
                                l0.position = new Vector2(player.transform.position.x + 5, 2);
                            }
                        }
                        else
                        {
                            Vector2 player_pt = player.transform.position;
                            float pre_dis = player_pt.x - man1_pt.x;
                            if (pre_dis <= 1.7f)
                            {
                                if (state == States.playing)
                                {
                                    Transform m1 = level.transform.FindChild("m1");
                                    Transform l0 = showLightning(m1,false);
                                    // No null check is needed here: state was just seen as
                                    // playing, and showLightning returns null only after play has
                                    // ended.
                                    l0.position = new Vector2(4, 2);
                                    l0.eulerAngles = new Vector3(0, 0, 40);
                                    delay_do(delegate ()
                                    {
                                        showSaid(level.transform.FindChild("lau10"));
                                        Sound.instance.soundAt(2, 0.5f, 0, true);
                                        delay_do(delegate ()
                                        {
                                            m1.gameObject.SetActive(false);
                                            GameObject lay_obj = Instantiate(Resources.Load("bian")) as GameObject;
                                            lay_obj.transform.SetParent(level.transform);
                                            delay_do(delegate ()
                                            {
                                                Transform lau8 = level.transform.FindChild("lau8");
                                                showSaid(lau8);
                                                delay_do(delegate ()
                                                {
                                                    Transform lau9 = level.transform.FindChild("lau9");
                                                    showSaid(lau9);
                                                    delay_do(delegate ()
                                                    {
                                                        Transform gift_par = cav.transform.FindChild("playing/bt_l0");
                                                        Transform gift_bt = cav.transform.FindChild("playing/bt1_l0");
                                                        gift_par.gameObject.SetActive(true);
                                                        gift_bt.gameObject.SetActive(true);
                                                        InputManager3.lockScreen(0);
                                                        // Setting state to end makes FixedUpdate disable the
                                                        // control buttons and stop the walk animation while
                                                        // the gift buttons are up.
                                                        state = States.end;
                                                        Sound.instance.soundAt(56, 0.5f, 0, true);
                                                    }, getSaidTime(lau9) + 0.1f);
                                                }, 5);
                                            }, 4);
                                        }, 0.1f);
                                    }, time);
                                }
                            }
                            else
                            {
                                Transform l0 = showLightning(player.transform);
                                if(l0)
                                {
                                    l0.eulerAngles = new Vector3(0,0, 40);
                                    l0.position = new Vector2(player.transform.position.x - 5, 2);
                                }
                            }
                        }
                    }, time);
                }
                break;
            case 1:
                // Shows the hint button only if the stored type is 0 or more.
                showTipBt();
                Sound.instance.sound_bc(64, false);
                instance.cav.transform.FindChild("playing/bts/0").gameObject.SetActive(true);
                instance.cav.transform.FindChild("playing/bts/1").gameObject.SetActive(true);
                if (Chapter.haveRecord("lau0"))
                {
                    level.transform.FindChild("lau0").gameObject.SetActive(false);
                    level.transform.FindChild("lau4").GetComponent<BoxCollider2D>().enabled = true;
                }
                break;
            case 2:
                Transform bug1 = level.transform.FindChild("bug1");
                // bug1 is placed at the right bound, mirrored from lBound.
                bug1.position = new Vector2(-InputManager3.lBound, -5.7f);
                InputManager3.lockScreen(0);
                if (!Chapter.haveRecord("bianOver"))
                {

                    Transform bians = player.getLevelObj("Canvas/bians").transform;
                    bool showBians = Chapter.haveRecord("lau0");
                    // Each bian is stacked 35 units apart from -138: index 0 sits at -138 and
                    // index 7 at 107. They are visible only on a replay, and clicking one removes
                    // it.
                    for (int i = 0; i < bians.childCount; i++)
                    {
                        GameObject obj = bians.GetChild(i).gameObject;
                        obj.SetActive(showBians);
                        obj.transform.localPosition = new Vector2(0,i*35-138);
                        obj.GetComponent<Button>().onClick.AddListener(delegate () {
                            removeBian(obj);
                        });
                    }
                }
                else
                {
                    // After all bians are gone, the level switches to its two input fields, each
                    // checking both answers when editing ends.
                    showTipBt(2);
                    level_obj.transform.FindChild("p0").gameObject.SetActive(false);
                    Transform input0 = level_obj.transform.FindChild("Canvas/Input0");
                    Transform input = level_obj.transform.FindChild("Canvas/Input1");
                    input0.gameObject.SetActive(true);
                    input.gameObject.SetActive(true);
                    input0.GetComponent<InputField>().onEndEdit.AddListener(delegate (string str) { doInput_l2(); });
                    input.GetComponent<InputField>().onEndEdit.AddListener(delegate (string str) { doInput_l2(); });
                }
                break;
            case 3:
                if (Chapter.haveRecord("upP2"))
                {
                    showTipBt(3);
                }
                cav.transform.FindChild("end/reStart").gameObject.SetActive(false);
                GameObject bt_l3 = level_obj.transform.FindChild("bt_l3").gameObject;
                if (Chapter.haveRecord("lau0"))
                {
                    bt_l3.SetActive(true);
                }

                break;
            case 4:
                if (Chapter.haveRecord("clock"))
                {
                    showTipBt(4);
                }
                Transform man1 = level_obj.transform.FindChild("m1");
                float man_y = -0.7f;
                // First visit: the player is held in the air without gravity while m0 drops and
                // shakes the level. After 0.5 s its line plays; 4 s later m1 kicks and drops, m0
                // runs off to x -40 and "lau1" plays. Gravity returns 5 s after the kick begins.
                if (!Chapter.haveRecord("lau0"))
                {
                    InputManager3.lockScreen(1000);
                    player.transform.position = new Vector3(-5.5f, 8.5f, -1);
                    player.GetComponent<Rigidbody2D>().gravityScale = 0;
                    Transform man = level_obj.transform.FindChild("m0");
                    man.DOMoveY(man_y, 0.5f)
                        .SetEase(Ease.InSine)
                        .OnComplete(delegate ()
                        {
                            Sound.instance.soundAt(22, 0.5f, 0, true);
                            level_obj.transform.DOPunchPosition(new Vector3(0, 0.2f, 0f), 0.3f, 10);
                            delay_do(delegate ()
                            {
                                man.GetComponent<Animator>().enabled = true;
                                showSaid(level_obj.transform.FindChild("lau0"));

                                delay_do(delegate ()
                                {
                                    man1.GetComponent<Animator>().SetTrigger("kick");
                                    man1.DOMoveY(man_y, 0.5f).SetEase(Ease.Linear)
                                    .OnComplete(delegate ()
                                    {
                                        man.GetComponent<Animator>().enabled = false;
                                        Sound.instance.soundAt(19, 0.5f, 0, true);
                                        Sound.instance.soundAt(21, 0.5f, 1, true);

                                        man.DOMoveX(-40, 2)
                                        .SetEase(Ease.Linear)
                                        .OnComplete(delegate ()
                                        {
                                        });
                                        Transform lau1 = level_obj.transform.FindChild("lau1");
                                        showSaid(lau1);

                                    });
                                    delay_do(delegate ()
                                    {
                                        player.GetComponent<Rigidbody2D>().gravityScale = Game.playerGravity;
                                    }, 5);
                                }, 4);
                            }, 0.5f);

                        });
                }
                else
                {
                    InputManager3.lockScreen(1);
                    man1.position = new Vector3(man1.position.x, man_y, -0.1f);
                    // On a replay the clock state is reset: t_l4 at 0 means timeCount_l4 takes a
                    // fresh start time on its next tick.
                    t_l4 = 0;
                    time_l4 = level_obj.transform.FindChild("clock_l4").FindChild("str").GetComponent<TextMesh>();
                }
                if (Chapter.haveRecord("lau2"))
                {
                    level_obj.transform.FindChild("tex1").GetComponent<BoxCollider2D>().enabled = true;
                }
                break;
            case 5:
                // On a replay before "lau7", m0 starts shooting after 1 second; once "lau7" is
                // recorded, "lau9" is shown instead.
                if (Chapter.haveRecord("lau0")&&!Chapter.haveRecord("lau7"))
                {
                    shoot_l5(1);
                }

                if (Chapter.haveRecord("lau7"))
                {
                    level_obj.transform.FindChild("lau9").gameObject.SetActive(true);
                }
                break;
            case 6:
                if (Chapter.haveRecord("lau0"))
                {
                    level_obj.transform.FindChild("m0").gameObject.SetActive(false);
                    level_obj.transform.FindChild("banana").gameObject.SetActive(true);
                    if (Chapter.haveRecord("s0"))
                    {
                        showTipBt(7);
                        setInputTrue_l6_1(true);
                    }

                }
                else
                {
                    setRateSign(true);
                }
                // Once "lau3" has been recorded, the chapter ending plays straight away.
                if (Chapter.haveRecord("lau3"))
                {
                    showEndPic();
                }
                break;
            case 7:
                break;
        }
    }

    /// <summary>
    /// Sums the times of the first len bubbles, or all of them when len is -1. Two bubbles of 10
    /// and 5 letters at default timings give 2.4 + 1.8 = 4.2 seconds.
    /// </summary>
    public float getSaidTime(Transform lau_par,int len = -1)
    {
        float said_time_all = 0;
        if(len == -1)
        {
             len = lau_par.childCount;
        }
        for (int j = 0; j < len; j++)
        {

            Transform tr = lau_par.GetChild(j);
            float said_time = getSaidTime_single(tr);
            said_time_all += said_time;
        }

        return said_time_all;
    }

    /// <summary>
    /// The letter count times singleLetterTime, plus one fade-in and one fade-out: 10 letters at
    /// 0.12 and 0.6 give 1.2 + 1.2 = 2.4 seconds.
    /// </summary>
    float getSaidTime_single(Transform tr)
    {
        int len = tr.GetChild(0).GetComponent<TextMesh>().text.Length;
        float say_time = len * singleLetterTime;
        return say_time + dialogShowTime * 2;
    }

    public void cleanLau()
    {
        Chapter.clearRecord();
    }

    /// <summary>
    /// Unless forced, a dialogue whose name is already recorded is skipped and false is returned.
    /// The name is recorded before playback, so a second call in the same frame is refused. The
    /// input lock is only extended, never shortened: it is set to the dialogue's length when that
    /// is longer than the lock still running.
    /// </summary>
    public bool showSaid(Transform obj,bool isSaid = false)
    {
        if (!isSaid && Chapter.haveRecord(obj.name))
        {
            return false;
        }
        Chapter.record(obj.name);
        StartCoroutine(showSaid_1(obj));
        float t = getSaidTime(obj);
        if(t > InputManager3.getLockTime_second())
        {
            InputManager3.lockScreen(t);
        }
        return true;
    }

    /// <summary>
    /// Plays the bubbles one after another, waiting each one's full time before the next. The
    /// parent is destroyed at the end, unless it was already destroyed, for example by a level
    /// reload.
    /// </summary>
    IEnumerator showSaid_1(Transform lau_par)
    {
        int i = 0;
        int len = lau_par.childCount;

        while (i < len)
        {
            Transform tr = lau_par.GetChild(i);
            tr.gameObject.SetActive(true);
            float said_time = getSaidTime_single(tr);
            float keep_time = said_time - 2 * dialogShowTime;

            Transform tex_tr = tr.GetChild(0);
            // Text is pulled 0.4 toward the camera and its background 0.2, so the text draws in
            // front of its own bubble.
            tex_tr.Translate(0, 0, -0.4f);
            Transform bc = tr.GetChild(1);
            bc.Translate(0, 0, -0.2f);

            TextMesh tex = tex_tr.GetComponent<TextMesh>();
            int end_index = tex.text.Length - 1;
            int nob = tex.text.LastIndexOf(" ");
            // A trailing space triggers a laugh timed to when the typing reaches it: for "abc "
            // the space is at index 3, so the laugh comes after 0.36 s. With an empty text both
            // indexes are -1, so this branch also runs.
            if(nob == end_index)
            {
                smile(nob * singleLetterTime);
            }
            foreach (Transform tr_son in tr)
            {
                // Each child starts transparent, fades in over dialogShowTime, holds for keep_time
                // and fades out, so the bubble lasts exactly said_time.
                tr_son.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0);
                tr_son.GetComponent<Renderer>().material.DOFade(1, dialogShowTime);
                tr_son.GetComponent<Renderer>().material.DOFade(0, dialogShowTime).SetDelay(keep_time + dialogShowTime);
            }
            i++;
            yield return new WaitForSeconds(said_time);
        }
        if (lau_par)
            Destroy(lau_par.gameObject);
    }
#region 玩家动作

    /// <summary>
    /// Only positions the bubble 1 unit right and 1.5 up from the player, in front at z -1; it does
    /// not play it.
    /// </summary>
    public void saidFromPlayer(Transform said)
    {

        Vector2 pt = player.transform.position;
        said.position = new Vector3(pt.x + 1, pt.y + 1.5f,-1);
    }

    /// <summary>
    /// end() runs inside this method, so every pending delay_do step is cancelled; the laugh plays
    /// at once (delay 0) and is not affected. On level 4 the clock is stopped so it cannot kick
    /// after death.
    /// </summary>
    public void playerDie(bool smile_ = true)
    {
        state = States.end;
        playerAni("die");
        Sound.instance.soundAt(3, 0.5f, 0, true);
        end();
        InputManager3.setLayerMask("end");
        switch(levelNo)
        {
            case 2:
                break;
            case 4:
                CancelInvoke("timeCount_l4");
                break;

        }
        if (smile_)
        {
            smile(-1, 1, 0);
        }
        print("player die");

    }
    void r_init()
    {
        player.ani.SetTrigger("r_init");
    }
    /// <summary>
    /// The trigger is skipped when layer 0 is already in that state, so calling this every
    /// FixedUpdate does not queue the same trigger again and again.
    /// </summary>
    public void playerAni(string name)
    {
        if (player.ani.GetCurrentAnimatorStateInfo(0).IsName(name))
        {
            return;
        }
        player.ani.SetTrigger(name);
    }
    #endregion
    /// <summary>
    /// Called every FixedUpdate, so it returns early when nothing changes; each button's listener
    /// is reset only on a real switch.
    /// </summary>
    public void btsEnable(bool b = true)
    {
        if (playerBts.activeSelf == b)
        {
            return;
        }
        int count = playerBts.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            Transform btn = playerBts.transform.GetChild(i);
            btn.GetComponent<Buttonlistener3>().init();
        }
        playerBts.SetActive(b);
    }

    /// <summary>
    /// Pausing every DOTween tween also freezes the delay_do timers, so scripted sequences resume
    /// where they stopped when targetShow plays them again.
    /// </summary>
    public void targetHide(bool showStr = true)
    {
        level_obj.SetActive(false);
        player.gameObject.SetActive(false);
        DOTween.PauseAll();
    }

    /// <summary>
    /// The first call stores "help1" and hides the help panel's "info1".
    /// </summary>
    public void targetShow()
    {
        if(PlayerPrefs.GetInt("help1") == 0)
        {
            PlayerPrefs.SetInt("help1", 1);
            Gui3.instance.getUiComponent("help").transform.FindChild("info1").gameObject.SetActive(false);
        }
        level_obj.SetActive(true);
        player.gameObject.SetActive(true);
        DOTween.PlayAll();

    }

    public void downRed_4(float t)
    {
        GameObject p0 = player.getLevelObj("p0");
        p0.SetActive(true);
        p0.transform.GetChild(0).DOScaleY(22, t).SetEase(Ease.OutElastic);
        p0.transform.GetChild(1).DOMoveY(-1.3f, t).SetEase(Ease.OutElastic);
    }

    /// <summary>
    /// Picks one of three laugh sounds at random; a delay of 0 plays it now, and any other value
    /// goes through delay_do.
    /// </summary>
    public void smile(float de_time)
    {
        int[] smiles = new int[3] { 35, 58, 39 };
        int inx = UnityEngine.Random.Range(0, smiles.Length);
        int index = smiles[inx];

        if(de_time == 0)
        {
            Sound.instance.soundAt(index, 0.5f, 1, true);
        }
        else
        {
            delay_do(delegate ()
            {
                Sound.instance.soundAt(index, 0.5f, 1, true);
            }, de_time);
        }
    }
    /// <summary>
    /// index -1 selects sound 58, and a positive t delays it through delay_do. For example,
    /// smile(8, 0, 2) plays sound 8 two seconds later.
    /// </summary>
    public void smile(int index = -1,int sound_type = 0, float t = 0)
    {
        int inx = 0;
        if(index == -1)
        {
            inx = 58;
        }
        else
        {
            inx = index;
        }
        if (t > 0)
        {
            delay_do(delegate ()
            {
                Sound.instance.soundAt(inx, 0.5f, sound_type, true);
            }, t);
        }
        else
        {
            Sound.instance.soundAt(inx, 0.5f, sound_type, true);
        }
    }

    /// <summary>
    /// Repeated by name: the snot restarts at 10% height and springs back to full size over 2 s.
    /// The call that finds state end still plays once before cancelling.
    /// </summary>
    public void snot_l5()
    {
       Transform snot =  player.getLevelObj("pig").transform.GetChild(0);
        snot.localScale = new Vector2(1, 0.1f);
        snot.DOScaleY(1, 2).SetEase(Ease.OutElastic);
        Sound.instance.soundAt(34, 0.5f, 1, true);
        if(state == States.end)
        {
            CancelInvoke("snot_l5");
        }
    }

    public void setLauTo_player(Transform lau)
    {
        lau.position = new Vector2(player.transform.position.x + 1, player.transform.position.y + 2);
    }

    /// <summary>
    /// Shows the shooter and, after de_time seconds, fires straight away and then every 1.5 s.
    /// </summary>
    public void shoot_l5(float de_time)
    {
        player.getLevelObj("m0").SetActive(true);

        delay_do(delegate ()
        {
            InvokeRepeating("shootBian_l5", 0, 1.5f);
        }, de_time);

    }

    /// <summary>
    /// Half a second after the shoot animation starts, an object is launched from (3.5, -2.6). Its
    /// horizontal speed is twice the player's offset from x 3.5, capped at -7, so it always flies
    /// left at 14 or more: a player at -2 gives -5.5, capped to -7, so -14, and a player at -8
    /// gives -23. Vertical speed is 10.
    /// </summary>
    void shootBian_l5()
    {
        if (state == States.end)
        {
            CancelInvoke("shootBian_l5");
            return;
        }
        GameObject m0 = player.getLevelObj("m0");
        Animator an = m0.GetComponent<Animator>();
        an.enabled = true;
        an.SetTrigger("shoot");
        delay_do(delegate ()
        {
            GameObject bian_obj = Instantiate(Resources.Load("bian1")) as GameObject;
            bian_obj.name = "bian";
            bian_obj.transform.SetParent(level_obj.transform);
            float start_x = 3.5f;
            bian_obj.transform.position = new Vector2(start_x, -2.6f);
            bian_obj.transform.localScale = new Vector2(2, 2);

            float impulse = player.transform.position.x - start_x;
            if (impulse > -7f)
            {
                impulse = -7;
            }
            bian_obj.GetComponent<Rigidbody2D>().velocity = new Vector2(impulse * 2, 10);

            Sound.instance.soundAt(29, 0.5f, 0, true);
        }, 0.5f);
    }

    /// <summary>
    /// The cover's height in thousandths of full scale: 700 means a Y scale of 0.7.
    /// </summary>
    [HideInInspector]
    public int a_l5 = 700;

    /// <summary>
    /// The cover is tinted to the background colour and scales to a height of a_l5/1000 over 8 s.
    /// Then "lau4" plays, and when it ends hint type 5 appears and input unlocks. Every button
    /// under faces forwards its clicks to InputManager3.
    /// </summary>
    public void showMy()
    {
        Transform obj_par = level_obj.transform.FindChild("Canvas/faces");
        obj_par.gameObject.SetActive(true);
        Transform cover = obj_par.FindChild("cover");
        cover.GetComponent<Image>().color = Chapter.cam_col;
        cover.gameObject.SetActive(true);
        cover.DOScale(new Vector3(1, a_l5 * 0.001f, 1), 8)
           .OnComplete(delegate ()
           {
               Transform lau4 = player.getLevelObj("lau4").transform;
               showSaid(lau4);
               delay_do(delegate ()
               {
                   showTipBt(5);
                   InputManager3.lockScreen(0);
               }, getSaidTime(lau4));
               smile(8,0,2);
           });
       
        foreach (Transform tr in obj_par)
        {
            GameObject obj = tr.gameObject;
            Button btn = obj.GetComponent<Button>();
            if (btn)
            {
                btn.onClick.AddListener(delegate ()
                {
                    InputManager3.instance.onClick(obj);
                });
            }

        }
    }

    /// <summary>
    /// Each call lowers the cover by 5 thousandths. From 700, the 40th call reaches 500 ("lau5"),
    /// the 60th 400 ("lau6") and the 70th 350, which starts the losing sequence. The step 5 divides
    /// every milestone, so the equality tests are met exactly once.
    /// </summary>
    public void showMy_()
    {
        Transform obj_par = level_obj.transform.FindChild("Canvas/faces");
        Transform cover = obj_par.FindChild("cover");
        a_l5 -= 5;
        if (a_l5 <= 400)
        {
            if (a_l5 == 400)
            {
                showSaid(player.getLevelObj("lau6").transform);
            }
            if (a_l5 == 350)
            {
                level_obj.transform.FindChild("Canvas/faces/f0").gameObject.SetActive(false);
                level_obj.transform.FindChild("Canvas/faces/f1").gameObject.SetActive(false);
                Sound.instance.soundAt(2, 1f, 2, true);
                Transform paper = player.getLevelObj("paper").transform;
                paper.gameObject.SetActive(true);
                // Two seconds after the faces vanish, the paper flies to just above the player in
                // 1 s with two full turns; 3 s after it starts, "lau7" plays and the player dies
                // one second after that line ends.
                delay_do(delegate ()
                {
                    Vector3 to = new Vector3(player.transform.position.x,player.transform.position.y+1,-0.1f);
                    paper.DOMove(to, 1).SetEase(Ease.InQuad)
                         .OnComplete(delegate ()
                         {
                             obj_par.gameObject.SetActive(false);
                             Sound.instance.soundAt(22, 0.5f, 0, true);
                         });
                    paper.DORotate(new Vector3(0, 0, 360 * 2), 1, RotateMode.LocalAxisAdd);
                    delay_do(delegate ()
                    {
                        Transform lau7 = player.getLevelObj("lau7").transform;
                        showSaid(lau7);

                        Sound.instance.soundAt(52, 0.5f, 0, true);
                        smile(4, 1, 2);
                        InputManager3.lockScreen(6);
                        
                        delay_do(delegate ()
                        {
                            playerDie(true);
                        }, getSaidTime(lau7)+1);
                    }, 3);
                }, 2);
            }
        }
        else if(a_l5 == 500)
        {
            showSaid(player.getLevelObj("lau5").transform);
        }
        cover.localScale = new Vector2(1, a_l5 * 0.001f);
    }

    public void setInputTrue_l6_1(bool b)
    {
        Transform input = level_obj.transform.FindChild("Canvas/Input1");
        input.gameObject.SetActive(b);
        input.GetComponent<InputField>().onEndEdit.AddListener(delegate (string str)
    {
        input_l6_1(str);
    });
    }

    /// <summary>
    /// Only the fixed two-letter account in lower or upper case moves on, hiding this field and
    /// showing the password field; anything else plays the error sound.
    /// </summary>
    public void input_l6_1(string tex)
    {
        if (tex == "sc" || tex == "SC")
        {
            Debug.Log("input acount ok");
            setInputTrue_l6();
            setInputTrue_l6_1(false);
            Sound.instance.soundAt(53, 0.5f, 0, true);
            return;
        }
        else
        {
            Sound.instance.soundAt(42, 0.5f, 0, true);
        }
    }

    public void setInputTrue_l6(bool b =true)
    {
        Transform input = level_obj.transform.FindChild("Canvas/Input");
        input.gameObject.SetActive(b);
        input.GetComponent<InputField>().onEndEdit.AddListener(delegate (string str)
        {
            input_l6(str);
        });
    }

    /// <summary>
    /// The correct password hides the hint, stops the music, shows the end picture and its "lau3"
    /// line, and runs showEndPic one second after that line. One particular wrong entry also plays
    /// the "lau2" hint line before the error sound.
    /// </summary>
    public void input_l6(string tex)
    {
        if (tex == "囧")
        {
            hideTipBt();
            Sound.instance.stopSound_bc();
            Transform pic = player.getLevelObj("endPic").transform;
            pic.gameObject.SetActive(true);
            setInputTrue_l6(false);
            Transform lau = player.getLevelObj("lau3").transform;
            showSaid(lau);
            float inter_t = getSaidTime(lau);
            Sound.instance.soundAt(54, 1f, 0, true);

            delay_do(delegate ()
            {
                showEndPic();
            }, inter_t + 1);
            InputManager3.lockScreen(1000);
        }
        else
        {
            if(tex == "密码")
            {
                showSaid(player.getLevelObj("lau2").transform);
            }
            Sound.instance.soundAt(42, 0.5f, 0, true);
        }
    }

    /// <summary>
    /// Text of the level-4 clock; timeCount_l4 parses it back as an integer, so it must hold a
    /// whole number.
    /// </summary>
    TextMesh time_l4;
    /// <summary>
    /// Second of the day when the clock started; 0 means not started yet.
    /// </summary>
    int t_l4 = 0;
    /// <summary>
    /// m1 dashes to 0.5 units right of the player in 0.3 s. After 0.4 s the player is knocked to x
    /// -15 over 0.5 s and dies on arrival.
    /// </summary>
    public void manKick_l4()
    {
        Transform man = level_obj.transform.FindChild("m1");
        man.GetComponent<Animator>().SetTrigger("kick");
        player.getLevelObj("p1").SetActive(true);
        Vector2 player_pt = player.transform.position;
        Vector2 man_pt = man.position;

        man.DOMove(new Vector3(player_pt.x + 0.5f, man_pt.y, -0.1f), 0.3f)
            .OnComplete(delegate ()
           {
               delay_do(delegate ()
               {
                Sound.instance.soundAt(19, 0.5f, 1, true);
                   player.transform.DOMoveX(-15, 0.5f)
                           .SetEase(Ease.Linear)
                           .OnComplete(delegate ()
                           {
                               playerDie();
                           });
               }, 0.4f);
           });
    }

    /// <summary>
    /// Seconds since midnight; the value wraps back to 0 at midnight, so the callers add a day
    /// before taking the difference modulo a day.
    /// </summary>
    int getSecond()
    {
        DateTime d = DateTime.Now;
        int h = d.Hour;
        int min = d.Minute;
        int s = d.Second;
        // For example, 13:05:09 gives 46800 + 300 + 9 = 47109.
        return h * 3600 + min * 60 + s;

    }

    /// <summary>
    /// The value checked is the one shown before this tick. If the clock starts at "60", the ticks
    /// show 59, 58 and 57, and the tick that reads 57 makes m1 kick; the rest of that tick still
    /// writes 56. The count comes from wall-clock seconds, so a skipped second can skip a multiple
    /// of 3, but 0 always triggers the kick.
    /// </summary>
    public void timeCount_l4()
    {
        int this_time = int.Parse(time_l4.text);
        if(this_time != 60)
        {
           if( this_time % 3 == 0)
            {
                manKick_l4();
                CancelInvoke("timeCount_l4");
            }
        }
        if (t_l4 == 0)
        {
            t_l4 = getSecond();
        }
        // Adding a day before the modulo keeps the difference right across midnight: a start of
        // 86390 and a current time of 5 give 15 seconds.
        int count = (getSecond() - t_l4 + 86400) % 86400;
        float display_t = 60 - count;
        if (display_t < 0)
        {
            display_t = 0;
        }
        time_l4.text = display_t + "";
        Sound.instance.soundAt(26, 0.5f, 0, true);
    }

    /// <summary>
    /// Level 4 only, once the clock has started and while play runs. Leaving the app hides m1 and
    /// stops the ticks, but t_l4 keeps counting in real time. On return after more than 60 seconds
    /// the level is set to its won layout; otherwise m1 comes back and ticking resumes if it is not
    /// already running. For example, leaving at second 20 and returning 50 seconds later gives 70,
    /// which wins.
    /// </summary>
    private void OnApplicationFocus(bool focusStatus)
    {
        Debug.Log("onApplicationFocus="+focusStatus);
        if (levelNo == 4 && t_l4 != 0)
        {
            if (state != States.playing)
            {
                return;
            }
            if (focusStatus)
            {
                int count = (getSecond() - t_l4 + 86400) % 86400;
                if (count > 60)
                {
                    hideTipBt();
                    time_l4.text = "0";
                    level_obj.transform.FindChild("m1").gameObject.SetActive(false);
                    level_obj.transform.FindChild("m2").gameObject.SetActive(true);
                    level_obj.transform.FindChild("tor").gameObject.SetActive(false);
                    level_obj.transform.FindChild("win").gameObject.SetActive(true);
                    level_obj.transform.FindChild("p2").gameObject.SetActive(false);
                    CancelInvoke("timeCount_l4");
                }
                else
                {
                    level_obj.transform.FindChild("m1").gameObject.SetActive(true);
                    if (!IsInvoking("timeCount_l4"))
                    {
                        InvokeRepeating("timeCount_l4", 1, 1);
                    }
                }
            }
            else
            {
                level_obj.transform.FindChild("m1").gameObject.SetActive(false);
                CancelInvoke("timeCount_l4");
            }
        }

    }

    /// <summary>
    /// Forces the picture's "lau" dialogue even if it was recorded before.
    /// </summary>
    public void showPic(GameObject pic)
    {
        pic.SetActive(true);
        Transform lau = pic.transform.FindChild("lau");
        if (lau)
        {
            showSaid(lau, true);
        }

    }

    float pre_x;
    /// <summary>
    /// A move of 0.05 units or more since pre_x counts as walking, and pre_x is updated only then.
    /// At 0.03 units per tick, the walk and idle states therefore alternate every tick. Both states
    /// are left alone while jumping.
    /// </summary>
    void setPlayerAn()
    {
        Vector2 player_pt = player.transform.position;
        float dis_x = Mathf.Abs(player_pt.x - pre_x);
        if (dis_x >= 0.05f)
        {
            pre_x = player_pt.x;
            if (!player.isJumping)
            {
                playerAni("walk");
            }
        }
        else
        {
            if (!player.isJumping)
            {
                playerAni("init");
            }
        }
    }

    void FixedUpdate()
    {
        if (state == States.playing)
        {
            switch (levelNo)
            {
                case 4:
                    // On level 4, leaving the right edge of the camera view (viewport x of 1 or
                    // more) wins.
                    if (Camera.main.WorldToViewportPoint(player.transform.position).x >= 1)
                    {
                        showWin();
                    }
                    break;
            }
        }
        if (state != States.end)
        {
            setPlayerAn();
        }
        // The control buttons are enabled only while playing and with input unlocked; otherwise
        // they are switched off.
        if (state == States.playing && !InputManager3.isLock)
        {
            btsEnable();
        }
        else
        {
            btsEnable(false);
        }
    }
}
