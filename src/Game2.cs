/*
 * Runs one chapter of a level-based puzzle scene. Start picks the level number (from the first
 * scene object named level<n>_2 in test mode, otherwise from Chapter.selectLevel), loads the best
 * score, creates the helper object used for timed callbacks and requests an interstitial ad.
 * loadLevel swaps in the level prefab from Resources, levelAn restores that level's progress from
 * Chapter records, and game_start sets the static state to playing. FixedUpdate then checks
 * level-specific triggers, drives the player's walk and idle animation, and enables the on-screen
 * buttons only while playing with input unlocked. Dialogue bubbles, the hint button, tips and ads
 * are sequenced with DOTween delays and PlayerPrefs keys, and other scripts reach this object
 * through the static instance, state, levelNo and target_show.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class Game2 : MonoBehaviour
{
    /// <summary>
    /// Backing field for instance. It is assigned in Start, so instance is null until this
    /// component's Start has run.
    /// </summary>
    private static Game2 game = null; 
    /// <summary>
    /// Within this class only playing and end are ever assigned, and FixedUpdate's checks depend on
    /// exactly those two.
    /// </summary>
    public enum States { start, playing, end, reStart,said_lau}
    [HideInInspector]
    public int passNo;
    [HideInInspector]
    public int best;
    public Player2 player;
    public GameObject playerBts;
    [HideInInspector]
    public GameObject help_obj;
    public Text  score_lab;
    [HideInInspector]
    public bool bestUp;
    /// <summary>
    /// Shared by every script that reads Game2.state. FixedUpdate uses it to decide on level
    /// triggers, animation and button enabling.
    /// </summary>
    public static States state;
    /// <summary>
    /// Current level index. It builds the prefab name "level&lt;n&gt;_2", indexes level_str and
    /// names the tip and help resources.
    /// </summary>
    public static int levelNo;
    public GameObject screen_sp;
    public GameObject cav;
    /// <summary>
    /// Empty scene object that delay_do tweens when no target is passed. It is created in Start.
    /// </summary>
    static GameObject temp_obj;
    bool a_l10;
    [HideInInspector]
    public GameObject level_obj;
    [HideInInspector]
    public Text pic_url;
    /// <summary>
    /// Set true by testMode and false by showWin. The pixel-check coroutines look at it before
    /// sampling.
    /// </summary>
    public static bool target_show;
    public GameObject win_obj;
    /// <summary>
    /// Indexed by levelNo in showLevelName. It has seven entries, so it covers levels 0 to 6.
    /// </summary>
    private string[] level_str = new string[] { "1:我是曹操", "2:湿兄别走", "3:太公扑街","4:杀死屌哥","5:牛僧传说","6:愿作废柴","7:合家富贵" };
    public BannerView bannerView;
    InterstitialAd interstitial;
    string admob_uid = "ca-app-pub-XXXXXXXXXXXXXXXX/BANNER_ID";
    AdSize size = new AdSize(720, 70);
    Transform tipBt;
    /// <summary>
    /// Screen orientation seen at Start. Level 0 completes when the device orientation later
    /// differs from it.
    /// </summary>
    ScreenOrientation ori;
    public static Game2 instance { get { return game; } }
    /// <summary>
    /// Player x at the last step where setPlayerAn counted movement.
    /// </summary>
    float pre_x;
    /// <summary>
    /// Timer built on a zero-distance relative X tween: the target does not move, and OnComplete
    /// fires after de_time seconds. Because it is an ordinary DOTween tween, DOTween.PauseAll in
    /// targetHide also holds back pending callbacks. Without obj it needs temp_obj, which exists
    /// only after Start.
    /// </summary>
    public static void delay_do(TweenCallback func,float de_time,GameObject obj=null)
    {
        GameObject tr = obj==null? temp_obj : obj;
        tr.transform.DOMoveX(0f, de_time).SetRelative().OnComplete(func);
    }
    /// <summary>
    /// Logs an error when the condition is false and carries on. It does not throw.
    /// </summary>
    public static void priErr(bool b,string str)
    {
        if (!b)
        {
            Debug.LogError("err:"+str);
        }
    }
    void Start()
    {
        Debug.Log("game create");
        // In test mode all saved progress is wiped, and the level is taken from the first scene
        // object named level<n>_2 for n from 0 to 9. That placed copy is hidden because loadLevel
        // instantiates its own. For example, a scene containing "level3_2" starts at level 3.
        if (Game.test)
        {
            PlayerPrefs.DeleteAll();
            int a = 0;
            while (a < 10)//开始所处关卡
            {
                GameObject level = GameObject.Find("level" + a + "_2");
                if (level != null)
                {
                    levelNo = a;
                    level.SetActive(false);
                    Debug.Log("into level:" + a);
                    break;
                }
                a++;
            }
        }
        else
        {
            levelNo = Chapter.selectLevel;
        }
        // The singleton is published only after levelNo is settled, so later calls here that go
        // through instance see the right level.
        game = this;
        Camera.main.backgroundColor = Chapter.cam_col;
        ori = Screen.orientation;
        Debug.Log("ori="+ori);
        Debug.Log("lau="+ Application.systemLanguage);
        // passNo is seeded from best, so the score label continues from the saved record instead
        // of from zero.
        best = PlayerPrefs.GetInt("best2", 0);
        // Must be created before any delay_do call that has no target object.
        temp_obj = new GameObject();
        temp_obj.name = "delayDo_obj";
        setPassNo(best);
        showPlayingSet(true);
        initAd();
        // Hides a scene object named "level" plus the number (without the _2 suffix), if the scene
        // has one.
        GameObject obj = GameObject.Find("level" + levelNo);
        if (obj)
            obj.SetActive(false);
        // The first child's name of this button holds the current hint type as text. setTipBt,
        // showTipBt, hideTipBt and showTipMan all read or write it.
        tipBt = cav.transform.FindChild("tipBt");
        Gui2.instance.showStart();
        setSound();
    }
    void setSound()
    {
        // A missing "sound" key reads as 0, which shows the first child of the sound button.
        var b = PlayerPrefs.GetInt("sound") == 0;
        cav.transform.FindChild("playingSet/sound").GetChild(0).gameObject.SetActive(b);
    }
    /// <summary>
    /// Stops its own repeating invoke once a level instance exists, then sets target_show.
    /// </summary>
    void testMode()
    {
        if (level_obj != null)
        {
            CancelInvoke("testMode");
            target_show = true;
            Debug.Log("into testMode");
        }
    }
    void setLevelTitle()
    {
        Transform obj = cav.transform.FindChild("title");
        obj.gameObject.SetActive(true);
        obj.GetChild(0).GetComponent<Text>().text = Chapter.getLevelName();
    }
    void hideTitle()
    {
        Transform obj = cav.transform.FindChild("title");
        obj.gameObject.SetActive(false);
        hideTipBt(false);
    }
    /// <summary>
    /// Today's date number is compared with the stored "day" value. A missing key reads as 0, so
    /// the result is true until some other code stores a day. This method never writes the key.
    /// </summary>
    bool isOverDay()
    {
        var pre = PlayerPrefs.GetInt("day", 0);
        var time = int.Parse(getDate_str());
        print("time=" + time);
        if (time > pre)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// The date is the year followed by the month and day padded to two digits, so a later day is
    /// always a larger number. isOverDay compares it as a plain int against the stored "day".
    /// </summary>
    public string getDate_str()
    {
        DateTime dt = DateTime.Now;
        return dt.Year.ToString() + dt.Month.ToString("00") + dt.Day.ToString("00");
    }
    public void setVb_l3(bool b)
    {

    }
    /// <summary>
    /// Final layout of level 4 after the red sequence. levelAn applies it directly when the lau3
    /// record already exists.
    /// </summary>
    void afterRedOk_l4()
    {
        level_obj.transform.FindChild("cows").gameObject.SetActive(false);
        level_obj.transform.FindChild("man").gameObject.SetActive(true);
        level_obj.transform.FindChild("p1").gameObject.SetActive(false);
    }
    /// <summary>
    /// Passing false only hides the label. Passing true first writes the name for levelNo.
    /// </summary>
    public void showLevelName(bool b=true)
    {
        Transform w = cav.transform.FindChild("level_str");
        if (b)
            w.GetComponent<Text>().text = level_str[levelNo];
        w.gameObject.SetActive(b);
    }
    /// <summary>
    /// Rebuilds each level's visible progress from Chapter records every time a prefab is loaded.
    /// Input is locked for one second and the hint button is hidden, but its stored type is kept.
    /// </summary>
    void levelAn(GameObject level)//关卡动画
    {
        InputManager2.lockScreen(1f);
        hideTipBt(false);
        switch (levelNo)
        {
            case 0://关卡0
                // The "ori" record means level 0 was already solved by rotating the device, so the
                // flipped board and the win object are restored at once.
                if (Chapter.haveRecord("ori"))
                {
                    level_obj.transform.eulerAngles = new Vector3(0f, 0f, 180f);
                    player.getLevelObj("win").SetActive(true);
                    if (Chapter.haveRecord("lau4"))
                    {
                        Transform m1 = level.transform.FindChild("m1");
                        m1.gameObject.SetActive(true);
                        // Oscillates m1 10 units to the right and back every 2 seconds, for 1000
                        // yoyo loops.
                        m1.DOMoveX(10, 2).SetRelative().SetLoops(1000, LoopType.Yoyo);
                        Debug.Log("show m1");
                    }
                }
                else
                {
                    showTipBt(0);
                }
                break;
            case 1://关卡1
                if (Chapter.haveRecord("lau4"))
                {
                    instance.showTipBt();
                }
                if (!Chapter.haveRecord("lau0"))
                {
                    level.transform.FindChild("lau0").gameObject.SetActive(true);
                }
                else
                {
                    level.transform.FindChild("lau1").gameObject.SetActive(true);
                    // Once lau0 has been seen, the player's "point" child is removed.
                    Transform bc = player.transform.FindChild("point");
                    if (bc)
                        Destroy(bc.gameObject);
                }
                break;
            case 2://关卡2
                if (Chapter.haveRecord("lau1"))
                    Sound.instance.sound_bc(50); 
                break;
            case 3://关卡3
                if (Chapter.haveRecord("lau1"))
                {
                    showTipBt();
                    level_obj.transform.FindChild("p0/bt_l3").GetComponent<BoxCollider>().enabled = true;
                    Debug.Log("open vb");
                }
                break;
            case 4://关卡4
                // The records form a chain. Before lau3, the red button is offered (after lau1).
                // Once lau3 exists, the post-red layout and lau5 are shown, and each later record,
                // lau5 then lau7, reveals the next bubble.
                if (Chapter.haveRecord("lau1")&&!Chapter.haveRecord("lau3"))
                {
                    level_obj.transform.FindChild("bt_l4").gameObject.SetActive(true);
                }
                if (Chapter.haveRecord("lau3"))
                {
                    afterRedOk_l4();
                    level_obj.transform.FindChild("lau5").gameObject.SetActive(true);
                }
                if (Chapter.haveRecord("lau5"))
                {
                    level_obj.transform.FindChild("lau7").gameObject.SetActive(true);
                }
                if (Chapter.haveRecord("lau7"))
                {
                    level_obj.transform.FindChild("lau8").gameObject.SetActive(true);
                }
                break;
            case 5://关卡5
                // On iPad the pig is shifted 0.8 units right.
                if (InputManager2.instance.isIpad)
                {
                    Transform pig = level_obj.transform.FindChild("pig");
                    pig.Translate(0.8f, 0, 0);
                }
                if (Chapter.haveRecord("lau1"))
                {
                    showTipBt(6);
                    player.getLevelObj("p3").SetActive(false);
                }
                break;
            case 6://关卡6
                break;
            case 7:
                break;
        }
    }
    /// <summary>
    /// index is an offset to the current level: 0 reloads it, and 1 advances and marks the level
    /// passed through Chapter.passNextLevel. For example, with levelNo 2, loadLevel(1) loads
    /// "level3_2". For a non-zero offset the player animation is also reset to init after the load.
    /// </summary>
    public void loadLevel(int index)//关卡重新载入
    {
        levelNo += index;
        if(index==1)
            Chapter.passNextLevel();
        priErr(levelNo >= 0,"err");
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
            playerStartPt();
            loadLevel_(levelNo);
            game_start();
            playerAni("init");
        }
    }
    /// <summary>
    /// The old instance is destroyed immediately rather than at end of frame, so the new instance
    /// can take the name "level" without GameObject.Find returning the old one.
    /// </summary>
    void loadLevel_(int level)
    {
        Debug.Log("load level:"+ level);
        GameObject old_level = GameObject.Find("level");
        if (old_level!=null)
        {
            DestroyImmediate(old_level);
        }
        GameObject temp_l = Resources.Load("level"+ level + "_2") as GameObject;
        // A missing prefab is only printed. The Instantiate that follows then throws.
        if (temp_l == null)
        {
            print("load resources err:level" + level);
        }
        var level_t = Instantiate(temp_l) as GameObject;
        level_t.name = "level";
        level_obj = level_t;
        levelAn(level_t);
    }
    /// <summary>
    /// hideTipBt(true) clears the stored hint type. Input is unlocked so the win UI can be used.
    /// </summary>
    public void showWin()
    {
        state = States.end;
        hideTipBt(true);
        playerAni("init");
        target_show = false;
        win_obj.SetActive(true);
        Sound.instance.stopSound_bc();
        Sound.instance.soundAt(22, 0.5f);
        InputManager2.lockScreen(0f);
    }
    /// <summary>
    /// Start x is -8.5, or -9 on the iPhone 5 layout. Velocity is zeroed and gravity restored so a
    /// reload does not keep the previous fall.
    /// </summary>
    public void playerStartPt()
    {
        var x = -8.5f;
        if (InputManager2.instance.isIphone5)
            x = -9f;
        player.transform.position = new Vector3(x, 6, -1);
        playerAni("init");
        player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        player.GetComponent<Rigidbody2D>().gravityScale = Game.playerGravity;
    }
    /// <summary>
    /// Shows the level title and hides any banner for play.
    /// </summary>
    public void game_start()
    {
        state = States.playing;
        setLevelTitle();
        if (bannerView != null)
        {
            bannerView.Hide();
        }
        print("game start");
    }
    /// <summary>
    /// passNo is incremented before saveBest, so a death that beats the record is saved. For
    /// example, passNo 4 with best 4 becomes 5, stores 5 and sets bestUp. Input stays locked for
    /// one second while the end info appears.
    /// </summary>
    public void end()
    {
        state = States.end;
        hideTipBt();
        setPassNo(passNo + 1);
        saveBest();
        Gui2.instance.showEndInfo();
        setVb_l3(false);
        InputManager2.lockScreen(1f);
    }
    static TweenCallback kb;
    static TweenCallback kc;
    static TweenCallback kd;
    void showHelp()
    {
    }
    public void showHelp1()
    {
    }
    void initAd()
    {
        requestInter();
    }
    /// <summary>
    /// Any previous interstitial is destroyed before a new one is created, so only one is held at a
    /// time.
    /// </summary>
    void requestInter()
    {
        string iuid = "ca-app-pub-XXXXXXXXXXXXXXXX/INTERSTITIAL_ID_1";
        iuid = "ca-app-pub-XXXXXXXXXXXXXXXX/INTERSTITIAL_ID_2";
        if (interstitial!=null)
        {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(iuid);
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }
    /// <summary>
    /// Does nothing in the macOS editor. Whether or not an ad was ready, a fresh request is made 2
    /// seconds later.
    /// </summary>
    void showInter()
    {
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
            
        }
        delay_do(delegate { requestInter(); }, 2);
    }
    void hideAd()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
        }
    }
    /// <summary>
    /// Interstitials show only when passNo is a multiple of Chapter.ad_inv. For example, with
    /// ad_inv 3 they show at passNo 3, 6, 9. An ad_inv of 0 would throw DivideByZeroException.
    /// </summary>
    public void showAd()
    {
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }
        if (!Game.showAd)
        {
            return;
        }
        if (passNo% Chapter.ad_inv == 0)
        {
            showInter();
        }
    }
    /// <summary>
    /// Plays the Unity Ads "rewardedVideo" placement after hiding the banner. The outcome arrives
    /// in HandleShowResult.
    /// </summary>
    public void showVideoAd()
    {
        hideAd();
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;
        Advertisement.Show("rewardedVideo", options);
    }
    /// <summary>
    /// Only a finished video grants the reward, the tip shown through showTips. Skipped and failed
    /// results are only logged.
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
    /// Stores a hint type without changing visibility.
    /// </summary>
    public void setTipBt(int type)
    {
        tipBt.GetChild(0).name = type.ToString();
    }
    /// <summary>
    /// Shows the button only for a non-negative stored type, so "-1" from hideTipBt(true) keeps it
    /// hidden. A non-numeric child name makes int.Parse throw.
    /// </summary>
    public void showTipBt()
    {
        int type = int.Parse(tipBt.GetChild(0).name);
        if (type>=0)
        {
            tipBt.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Forces the button visible and replaces the stored type.
    /// </summary>
    public void showTipBt(int type)
    {
        tipBt.gameObject.SetActive(true);
        tipBt.GetChild(0).name = type.ToString();
        Debug.Log("show tipBt");
    }
    /// <summary>
    /// With clear true the stored type becomes "-1", which blocks the parameterless showTipBt.
    /// </summary>
    public void hideTipBt(bool clear=false)
    {
        tipBt.gameObject.SetActive(false);
        if (clear)
        {
            tipBt.GetChild(0).name = "-1";
        }
    }
    /// <summary>
    /// Freezes the game with timeScale 0, which is not restored here. The text is chosen by the
    /// stored hint type 0 to 6; any other value leaves the text unchanged.
    /// </summary>
    public void showTipMan()
    {
        Time.timeScale = 0;
        Transform tipMan = cav.transform.FindChild("tipMan");
        Text text = tipMan.FindChild("Text").GetComponent<Text>();
        tipMan.gameObject.SetActive(true);
        switch (int.Parse(tipBt.GetChild(0).name))
        {
            case 0:
                text.text = "如此深v!如何能过?\n如果不是v就好了.";
                break;
            case 1:
                text.text = "月光宝盒呢!晚上7点后才试试吧..";
                break;
            case 2:
                text.text = "哟西.\n湿妹不是告诉你输入口令么?";
                break;
            case 3:
                text.text = "向上是不行的了.\n找到xx(密道)没?";
                break;
            case 4:
                text.text = "Hello,可以点击小球喔.";
                break;
            case 5:
                text.text = "如果让屌哥来不及跳起就好了。";
                break;
            case 6:
                text.text = "你这泼猴,为师说了多少遍了,\n但凡女妖抓来,等她“啊”的一\n声,方可进入。";
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Picks the tip variant, 0 or 1, from Chapter.selectLevel and a progress record. loadTip joins
    /// it with levelNo, so level 4 with lau4 recorded loads "tips2/4_1".
    /// </summary>
    public static int getTip_index()
    {
        int index = 0;
        switch (Chapter.selectLevel)
        {
            case 0:
                if (Chapter.haveRecord("ori"))
                    index = 1;
                break;
            case 1:
                if (Chapter.haveRecord("lau5"))
                    index = 1;
                break;
            case 4:
                if (Chapter.haveRecord("lau4"))
                    index = 1;
                break;
            case 5:
                if (Chapter.haveRecord("lau3"))
                    index = 1;
                break;
            default:
                break;
        }
        return index;
    }
    /// <summary>
    /// Fades a white overlay in over Chapter.showWhite_time seconds. At full white it either loads
    /// the level tip or, if obj is given, destroys obj, and then fades back out.
    /// SetSiblingIndex(20) moves it late in the canvas order so it draws over the UI before it.
    /// Input is locked for the fade-in time.
    /// </summary>
    public void showTips(GameObject obj = null)//显示第?关提示
    {
        Transform white = cav.transform.FindChild("white");
        white.gameObject.SetActive(true);
        white.SetSiblingIndex(20);
        var t = Chapter.showWhite_time;
        white.GetComponent<Image>().DOFade(1, t).OnComplete(delegate 
        {
            white.GetComponent<Image>().DOFade(0f, t).OnComplete(delegate
            {
                white.gameObject.SetActive(false);
            });
            if (obj==null)
            {
                loadTip();
            }
            else
            {
                Destroy(obj);
            }
        });
        InputManager2.lockScreen(t);
    }
    /// <summary>
    /// Parents the tip to the canvas first, then resets local position and scale so it sits centred
    /// at unit size. Its click is forwarded to InputManager2.onClick.
    /// </summary>
    void loadTip()
    {
        var index = getTip_index();
        GameObject help_obj = Instantiate(Resources.Load("tips2/" + levelNo +"_"+ index)) as GameObject;
        help_obj.name = "tipBc";
        help_obj.transform.SetParent(cav.transform);
        help_obj.GetComponent<Button>().onClick.AddListener(delegate
        {
            InputManager2.instance.onClick(help_obj);
        });
        help_obj.transform.localPosition = new Vector3(0, 0, 0);
        help_obj.transform.localScale = new Vector3(1, 1, 1);
    }
    /// <summary>
    /// Writes only when passNo is strictly higher, so bestUp stays false on ties.
    /// </summary>
    public void saveBest()
    {
        if (passNo > best)
        {
            bestUp = true;
            best = passNo;
            PlayerPrefs.SetInt("best2", best);
            print("report score:" + passNo);
        }
    }
    /// <summary>
    /// Adding 0 refreshes the points label from storage. "come" shows while isOverDay holds, and
    /// share1 hides once "shared" is "1".
    /// </summary>
    public void setHelp()
    {
        addToMyscore(0);
        if (isOverDay())
            help_obj.transform.FindChild("come").gameObject.SetActive(true);
        else
            help_obj.transform.FindChild("come").gameObject.SetActive(false);
        if (PlayerPrefs.GetString("shared", "0") == "1")
            help_obj.transform.FindChild("share1").gameObject.SetActive(false);
        setHelpTip();
    }
    /// <summary>
    /// The tip button turns half transparent while the player has fewer than 100 points, matching
    /// the cost in showTip.
    /// </summary>
    public void setHelpTip()//设置帮助获取提示按扭
    {
        if (getMyscore() < 100)
            help_obj.transform.FindChild("tip").GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.5f);
        else
            help_obj.transform.FindChild("tip").GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1f);
    } 
    /// <summary>
    /// Costs 100 points and returns without effect below that. The help/&lt;levelNo&gt; prefab
    /// slides in from x -12 to 0 over 2 seconds with an overshoot ease.
    /// </summary>
    public void showTip()//提示!
    {
        if (getMyscore() < 100)
        {
            return;
        }
        addToMyscore(-100);
        setHelpTip();
        GameObject test = Instantiate(Resources.Load("help/" + levelNo)) as GameObject;
        test.transform.position = new Vector3(-12, 0f, -4.1f);
        Action a =()=> { };
        test.transform.DOMoveX(0f, 2).SetEase(Ease.OutBack).OnComplete(delegate { a(); });
    } 
    public int getMyscore()
    {
        return PlayerPrefs.GetInt("myScore", 0);
    }
    /// <summary>
    /// Requires help_obj to be assigned, since the label is written before the pref.
    /// </summary>
    public void setMyScore(int no)
    {
        help_obj.transform.Find("score").GetComponent<TextMesh>().text = "蠢蠢积分:" + no;
        PlayerPrefs.SetInt("myScore", no);
    }
    public void addToMyscore(int no)
    {
        setMyScore(getMyscore() + no);
    }
    /// <summary>
    /// Changes the counter and label only. Persistence happens in saveBest.
    /// </summary>
    public void setPassNo(int no)
    {
        passNo = no;
        score_lab.text = "脑洞：" + no.ToString();
    } 
    /// <summary>
    /// Polled until the "shared" pref leaves "0". It then grants 300 points once, hides the help
    /// panel and cancels its own invoke.
    /// </summary>
    public void isShared()
    {
        if (PlayerPrefs.GetString("shared", "0") == "0")
            return;
        addToMyscore(300);
        help_obj.SetActive(false);
        CancelInvoke("isShared");
    }
    /// <summary>
    /// Child i grows its Y scale to match its X scale, starting i seconds in, with a sound as it
    /// starts. Input is unlocked one second after the last starts. For example, 3 children start at
    /// 0, 1 and 2 seconds, and the unlock comes at 3.
    /// </summary>
    public void showEndGames_str()
    {
        GameObject games = player.getLevelObj("end_pic/games");
        int last = games.transform.childCount - 1;
        for (int i = 0; i <= last; i++)
        {
            Transform item = games.transform.GetChild(i);
            item.gameObject.SetActive(true);
            float scale_x = item.localScale.x;
            item.DOScaleY(scale_x, 1).SetEase(Ease.OutElastic).SetDelay(i).OnStart(delegate
            {
                Sound.instance.soundAt(24, 0.5f, 1);
            });
        }
        delay_do(delegate
        {
            InputManager2.lockScreen(0f);
            state = States.end;
        }, last + 1);
    }
    void showPlayingSet(bool b)
    {
        cav.transform.FindChild("playingSet").gameObject.SetActive(b);
    }
    /// <summary>
    /// Marks the chapter finished under "chapter&lt;selectChapter&gt;" and locks input far beyond
    /// the sequence. Slower bubble timings are set before both showSaid and getSaidTime, so the
    /// scene load lands one second after the last bubble. These timings stay changed for the rest
    /// of this object's life.
    /// </summary>
    public void showEndPic()
    {
        PlayerPrefs.SetInt("chapter" + Chapter.selectChapter, 1);
        InputManager2.lockScreen(1000f);
        hideTitle();
        cav.transform.FindChild("playingSet").gameObject.SetActive(false);
        Debug.Log("show endPic");
        GameObject obj = player.getLevelObj("end_pic");
        obj.SetActive(true);
        Transform lau_par = obj.transform.FindChild("lau");
        dialogShowTime = 1f;
        singleLetterTime = 0.2f;
        showSaid(lau_par,true);
        delay_do(delegate
        {
            StartCoroutine(Game.LoadSceneAsync("Chapter"));
        },getSaidTime(lau_par, -1)+1);
    }
    public void smile(float de_time=0)
    {
        // The integer Random.Range excludes its maximum, so the sound is 46 or 47. With a delay,
        // it plays one second earlier than de_time.
        int sound_index = UnityEngine.Random.Range(46, 48);
        if (de_time!=0)
        {
            delay_do(delegate
            {
                Sound.instance.soundAt(sound_index, 0.5f, 1);
            }, de_time - 1);
        }
        else
            Sound.instance.soundAt(sound_index, 0.5f, 1);
    }
    /// <summary>
    /// Sums the bubble durations of the first len children, or of all children when len is -1.
    /// </summary>
    public float getSaidTime(Transform lau_par, int len = -1)
    {
        float time = 0;
        if (len == -1)
            len = lau_par.childCount;
        for (int i = 0; i < len; i++)
        {
            Transform tr = lau_par.GetChild(i);
            time += getSaidTime_single(tr);
        }
        return time;
    }
    /// <summary>
    /// Letters times singleLetterTime, plus one fade-in and one fade-out. With the defaults, a
    /// 10-letter bubble lasts 10 × 0.12 + 2 × 0.6 = 2.4 seconds.
    /// </summary>
    float getSaidTime_single(Transform tr)
    {
        var len = tr.GetChild(0).GetComponent<TextMesh>().text.Length;
        float keep_time = len * singleLetterTime;
        return keep_time + dialogShowTime * 2;
    }
    /// <summary>
    /// Fade duration per bubble edge, used by both the timing calculation and the coroutine.
    /// </summary>
    float dialogShowTime = 0.6f;
    float singleLetterTime = 0.12f;
    /// <summary>
    /// Without isSaid, a bubble group plays only once per record of its name: it is recorded before
    /// playing, and later calls return false. With isSaid true it always plays. The input lock is
    /// extended to the group's duration only when that is longer than the remaining lock.
    /// </summary>
    public bool showSaid(Transform obj, bool isSaid = false)
    {
        if (!isSaid&&Chapter.haveRecord(obj.name))
        {
            return false;
        }
        if (!isSaid)
        {
            if (Chapter.haveRecord(obj.name))
                return false;
            Chapter.record(obj.name);
        }
        StartCoroutine(showSaid_1(obj));
        var time = getSaidTime(obj, -1);
        if (time > InputManager2.getLockTime_second())
            InputManager2.lockScreen(time);
        return true;
    }
    /// <summary>
    /// Plays the child bubbles one after another. Each fades in, holds for its letter time and
    /// fades out, and the next starts only after the full duration. The parent is destroyed at the
    /// end, so a group object cannot be replayed.
    /// </summary>
    IEnumerator showSaid_1(Transform lau_par)
    {
        var index = 0;
        var len = lau_par.childCount;
        while (index < len)
        {
            Transform tr = lau_par.GetChild(index);
            tr.gameObject.SetActive(true);
            var time = getSaidTime_single(tr);
            var keep_time = time - 2 * dialogShowTime;
            Vector2 bc_pt = tr.GetChild(1).localPosition;
            Transform tex_tr = tr.GetChild(0);
            // Text is moved 0.4 and its background 0.2 toward the camera, so the text draws in
            // front of the background.
            tex_tr.Translate(0, 0, -0.4f);
            tr.GetChild(1).Translate(0, 0,-0.2f);
            TextMesh tex = tex_tr.GetComponent<TextMesh>();
            var end_index=tex.text.Length - 1;
            // A text ending in a space triggers the laugh sound at that point in the text. For
            // example, a 10-character text with its space at index 9 gives smile(1.08), which
            // plays after 0.08 seconds.
            var nob = tex.text.LastIndexOf(" ");
            if (nob == end_index)
            {
                smile(nob * singleLetterTime);
            }
            foreach (Transform item in tr)
            {
                item.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0);
                item.GetComponent<Renderer>().material.DOFade(1, dialogShowTime);
                item.GetComponent<Renderer>().material.DOFade(0, dialogShowTime).SetDelay(keep_time + dialogShowTime);
            }
            index++;
            yield return new WaitForSeconds(time);
        }
        if (lau_par)
            Destroy(lau_par.gameObject);
    }
    /// <summary>
    /// Also calls end, so a death counts as a pass and can raise the best score. Input is switched
    /// to the "end" layer mask.
    /// </summary>
    public void playerDie(float de_time=0)
    {
        state = States.end;
        Sound.instance.soundAt(3,0.5f);
        playerAni("die");
        end();
        InputManager2.setLayerMask("end");
        switch (levelNo)
        {
            case 2:
                {
                    break;
                }
            case 4:
                {
                        break;
                }
            default:
                break;

        }
        smile();
        print("player die");
    }
    /// <summary>
    /// Skips the trigger when that state is already playing, so a trigger is not left queued to
    /// restart it.
    /// </summary>
    public void playerAni(string name)
    {
        if (player.ani.GetCurrentAnimatorStateInfo(0).IsName(name))
            return;
        player.ani.SetTrigger(name);
    }
    /// <summary>
    /// FixedUpdate calls this every step. The early return makes each Buttonlistener2.init run only
    /// when visibility actually changes.
    /// </summary>
    public void btsEnable(bool b=true)
    {
        if (playerBts.activeSelf == b)
            return;
        var count = playerBts.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            Transform bt = playerBts.transform.GetChild(i);
            bt.GetComponent<Buttonlistener2>().init();
        }
        playerBts.SetActive(b);
    }
    /// <summary>
    /// Pausing all tweens also suspends pending delay_do callbacks until targetShow resumes them.
    /// </summary>
    public void targetHide(bool showStr=true)
    {
        level_obj.SetActive(false);
        player.gameObject.SetActive(false);
        showLevelName(showStr);
        DOTween.PauseAll();
    }
    /// <summary>
    /// On the first show ever, the "help1" flag is stored and the help panel's info1 item is
    /// hidden.
    /// </summary>
    public void targetShow()
    {
        if (PlayerPrefs.GetInt("help1") == 0)
        {
            PlayerPrefs.SetInt("help1", 1);
            Gui2.instance.getUiComponent("help").transform.FindChild("info1").gameObject.SetActive(false);
        }
        level_obj.SetActive(true);
        player.gameObject.SetActive(true);
        showLevelName(false);
        DOTween.PlayAll();
    }
    /// <summary>
    /// The rope stretches and the red piece drops with an elastic ease over t seconds.
    /// </summary>
    public void downRed_4(float t)
    {
        Sound.instance.soundAt(7,0.5f);
        GameObject obj = player.getLevelObj("p0");
        obj.SetActive(true);
        obj.transform.FindChild("rope").DOScaleY(22, t).SetEase(Ease.OutElastic);
        obj.transform.FindChild("red").DOMoveY(-1.1f, t).SetEase(Ease.OutElastic);
    }
    /// <summary>
    /// Scripted level 4 timeline. At 0 seconds the cows take state 3 and at 2 seconds state 1. At 3
    /// seconds they take state 2, then charge to x 5.4; rope, cow and red then dip for 1 second and
    /// rise for 1 second, and lau4 appears by the player. At 8 seconds the man and lau3 appear, and
    /// once lau3 finishes, lau5 shows and input unlocks. The long lock at the start means only that
    /// last step unlocks input.
    /// </summary>
    public void redOk_l4()//bt4
    {
        InputManager2.lockScreen(1000f);
        player.getLevelObj("p1").SetActive(false);
        Debug.Log("red is ok");
        GameObject cow = player.getLevelObj("cows");
        // Clearing m2's tag makes tag-based checks stop matching it during the sequence.
        cow.transform.FindChild("m2").tag = "Untagged";
        delay_do(delegate
        {
            player.setCowShow_l4(3);
        }, 0);
        delay_do(delegate
        {
            player.setCowShow_l4(1);
        }, 2);
        delay_do(delegate
        {
            player.setCowShow_l4(2);
            cow.transform.DOMoveX(5.4f,0.3f).SetEase(Ease.Linear).OnComplete(delegate {
                GameObject obj = player.getLevelObj("p0");
                obj.SetActive(true);
                var t = 1f;//冲到肉前时间
                Transform line = obj.transform.FindChild("rope");
                Transform red = obj.transform.FindChild("red");
                line.DOScaleY(22, t).OnComplete(delegate { line.DOScaleY(10, t); });
                cow.transform.DOMoveY(-1.3f, t).OnComplete(delegate { cow.transform.DOMoveY(1f, t); });
                red.DOMoveY(-1.3f, t).OnComplete(delegate { red.DOMoveY(1f, t); player.setCowShow_l4(2); 
                    Transform lau = player.getLevelObj("lau4").transform;
                    Vector2 pt = player.transform.position;
                    lau.position = new Vector3(pt.x+1,pt.y+2,-1);
                    showSaid(lau,false);
                });
                Sound.instance.soundAt(17,0.5f);
            });
        }, 3);
        delay_do(delegate
        {
            player.getLevelObj("man").SetActive(true);
            Transform lau = player.getLevelObj("lau3").transform;
            showSaid(lau,false);
            delay_do(delegate {
                player.getLevelObj("lau5").SetActive(true); 
                InputManager2.lockScreen(0f); 
            }
            , getSaidTime(lau));
        }, 8);
        Sound.instance.soundAt(16,0.5f);
    }
    /// <summary>
    /// Ignored once the man is visible, meaning the sequence already ran. The red piece lowers over
    /// 3 seconds while redOk_l4 starts at 2 seconds.
    /// </summary>
    public void bt_l4()//红色按下
    {
        if (player.getLevelObj("man").activeSelf)
        {
            return;
        }
        downRed_4(3);//执行此进度时
        delay_do(delegate
        {
            redOk_l4();
        }, 2);
    }
    /// <summary>
    /// Launches the ball up and right, and records "tapBall" in Chapter progress.
    /// </summary>
    public void tapBall_l3()
    {
        GameObject obj = instance.player.getLevelObj("p0");
        obj.GetComponent<Rigidbody2D>().velocity = new Vector2(4, 4);
        Sound.instance.soundAt(34,0.5f);
        Chapter.record("tapBall");
    }
    /// <summary>
    /// Over 10 seconds, with a linear ease, the water scales to 620 in Y while p3 rises to y 2.7,
    /// so both move in step.
    /// </summary>
    public void toUpAn_l2()
    {
        Transform water = level_obj.transform.FindChild("g4");
        water.gameObject.SetActive(true);
        Transform p3 = level_obj.transform.FindChild("p3");
        p3.GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
        p3.GetChild(1).GetComponent<SpriteRenderer>().enabled = true;
        float t = 10;
        Ease ea = Ease.Linear;
        water.DOScaleY(620, t).SetEase(ea);
        p3.DOMoveY(2.7f, t).SetEase(ea);
        Sound.instance.soundAt(32,0.5f);
    }
    /// <summary>
    /// About once per second, reads the screen pixel under "point" after rendering, because
    /// ReadPixels needs the finished frame. A pixel counts as red when r exceeds both g and b by at
    /// least 0.32; for example, (0.9, 0.3, 0.2) gives 0.6 and 0.7. On the first red pixel it runs
    /// redOk_l4 once and ends.
    /// </summary>
    IEnumerator findRed_l4()
    {
        Debug.Log("into find Red");
        Texture2D tex = new Texture2D(1, 1, TextureFormat.RGB24, false);
        Transform point = level_obj.transform.FindChild("point");
        bool red_ok=true;
        while (true)
        {
            if(!target_show)
                yield return 20;
            Vector2 p0 = Camera.main.WorldToScreenPoint(point.position);
            yield return new WaitForEndOfFrame();
            tex.ReadPixels(new Rect(p0.x, p0.y, 1, 1), 0, 0);
            Color col = tex.GetPixel(0, 0);
            var no1 = col.r-col.g;
            var no2 = col.r - col.b;
            bool r1 = true;
            if (no1>=0.32f&& no2 >= 0.32f)
                r1 = true;
            else
                r1 = false;
            if(r1)
            { 
                red_ok = true;
            }
            else
            {
                red_ok = false;
            }
            if (red_ok)
            {
                redOk_l4();
                yield break;
            }
            yield return new WaitForSeconds(1);
        }
    }
    public void saidFromPlayer(Transform said)
    {
        Vector2 pp = player.transform.position;
        said.position = new Vector3(pp.x + 1, pp.y + 1.5f, -1);
    }
    public void showMoney()
    {
        Transform money = level_obj.transform.FindChild("money_c");
        money.gameObject.SetActive(true);
        money.DOMoveY(-3.2f, 1).OnComplete(delegate { toUpAn_l2(); });
    }
    /// <summary>
    /// Every 1.5 seconds, samples the first four children of "points" and their first children.
    /// This needs at least four children. Brightness uses the standard 0.299/0.587/0.114 luma
    /// weights.
    /// </summary>
    IEnumerator findMoney_l2()
    {
        Debug.Log("into find money");
        Texture2D tex = new Texture2D(1, 1, TextureFormat.RGB24, false);
        Transform points = level_obj.transform.FindChild("points");
        bool money_ok = true;
        while (true)
        {
            if (!target_show)
                yield return 20;
            money_ok = true;
            for (int i = 0; i <= 3; i++)
            {
                Transform child = points.GetChild(i);
                Vector2 p0 = Camera.main.WorldToScreenPoint(child.position);
                Vector2 p1 = Camera.main.WorldToScreenPoint(child.GetChild(0).position);
                yield return new WaitForEndOfFrame();
                tex.ReadPixels(new Rect(p0.x, p0.y, 1, 1), 0, 0);
                Color color0 = tex.GetPixel(0, 0);
                float gray0 = color0.r * 0.299f + color0.g * 0.587f + color0.b * 0.114f;
                tex.ReadPixels(new Rect(p1.x, p1.y, 1, 1), 0, 0);
                Color color1 = tex.GetPixel(0, 0);
                float gray1 = color1.r * 0.299f + color1.g * 0.587f + color1.b * 0.114f;
                // Every pair must differ by at least 0.12. For example, brightness 0.8 against 0.5
                // passes, while 0.5 against 0.45 fails the whole round.
                var gray_inv = Mathf.Abs(gray0 - gray1);
                if (gray_inv < 0.12f)
                {
                    money_ok = false;
                }
            }
            if (money_ok)
            {
                Transform money = level_obj.transform.FindChild("money_c");
                money.GetComponent<SpriteRenderer>().DOFade(1, 1).OnComplete(delegate { toUpAn_l2(); });
                yield break;
            }
            yield return new WaitForSeconds(1.5f);
        }
    }
    /// <summary>
    /// Distance is measured from the last counted position, so slow movement adds up. At 0.02 units
    /// per step, every third step counts as walking and the steps between fall back to init.
    /// Jumping leaves the animation alone.
    /// </summary>
    void setPlayerAn()//设置球人动画
    {
        Vector2 pt=player.transform.position;
        var diff = Mathf.Abs(pt.x - pre_x);
        if (diff >= 0.05f)
        {
            pre_x = pt.x;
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
    [HideInInspector]
    public float time_l6;
    /// <summary>
    /// Per-level triggers run only while playing. Animation runs in any state except end, and
    /// buttons follow both state and the input lock.
    /// </summary>
    void FixedUpdate()
    {
        if (state == States.playing)
        {
            switch (levelNo)
            {
                case 0:
                    // While the first reading is Unknown, the first known orientation is captured
                    // as the baseline instead of counting as a rotation.
                    if(ori==ScreenOrientation.Unknown)
                    {
                        ori = Screen.orientation;
                        Debug.Log("ori0="+ori);
                    }
                    else if (Screen.orientation!=ori)
                    {
                        // The "ori" record makes the flip happen once, and levelAn reapplies it on
                        // reload.
                        if (!Chapter.haveRecord("ori"))
                        {
                            Chapter.record("ori");
                            hideTipBt();
                            level_obj.transform.eulerAngles = new Vector3(0, 0, 180);
                            player.getLevelObj("win").SetActive(true);
                            InputManager2.lockScreen(3);
                            Debug.Log("level0 is turn over---------------"+ Screen.orientation);
                        } 
                    }
                    break;
                case 6:
                    var m0 = level_obj.transform.FindChild("m0").gameObject;
                    if (m0.activeSelf)
                    {
                        time_l6 += Time.deltaTime;
                        // After 30 seconds with m0 active, it waits until the player is above y 2.
                        // The timer is then set to -10000 so this branch does not fire again for a
                        // long time. m0 flies to the player over 2 seconds, lau2 plays, and p1
                        // appears after it, immediately if lau2 was already recorded.
                        if (time_l6>30)
                        {
                            if (player.transform.position.y>2)
                            {
                                time_l6 =-10000;
                                InputManager2.lockScreen(3);
                                m0.transform.DOMove(player.transform.position,2).SetEase(Ease.Linear).OnComplete(delegate {
                                    m0.SetActive(false);
                                    Transform lau = player.getLevelObj("lau2").transform;
                                    lau.position = player.transform.position;
                                    lau.Translate(0.5f, 1, -0.1f);
                                    var b=showSaid(lau, false);
                                    float time = b ? getSaidTime(lau) : 0;
                                    delay_do(delegate {
                                        player.getLevelObj("p1").SetActive(true);
                                    },time);

                                });
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        if (state != States.end)
        {
            setPlayerAn();
        }
        if (state == States.playing && !InputManager2.isLock)
        {
            btsEnable(true);
        }
        else
        {
            btsEnable(false);
        }
    }
}
