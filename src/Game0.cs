/*
 * Runs a level-based play session in Unity. It loads a level prefab from Resources by level number
 * and chapter, places the player, and moves to the next or previous level behind a fade of
 * screen_sp, with one-time pass cutscenes and badge ("mask") awards. Timing rests on delay_do,
 * which hangs a DOTween callback on one shared hidden GameObject, so scripted scenes are chains of
 * delayed callbacks whose lengths getSaidTime derives from dialogue text length. Progress, badges,
 * death counts, score and dates live in PlayerPrefs, while the static state field gates
 * FixedUpdate's edge checks, player animation and button enabling. Start must run first, because
 * it sets the singleton, creates the delay object and finds the tip button before calling
 * loadLevel(0).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;

public class Game0 : MonoBehaviour
{
    /// <summary>
    /// Game phase shared by FixedUpdate and many tween callbacks: playing enables the screen-edge
    /// and level 10 checks and the control buttons, end stops player animation updates and the
    /// looping level tweens that poll it, and other is set while the level 8 menu is open.
    /// </summary>
    public enum States
    {
        start, playing, end, reStart, other
    }
    /// <summary>
    /// Static, so it outlives a scene load; Start does not reset it, game_start sets playing, and
    /// loadLevel, end, showLost and playerDie set end.
    /// </summary>
    public static States state = States.playing;
    public float gravity;
    /// <summary>
    /// Absolute scale of the player; toDir and level 10 flip the sign of the x scale to turn the
    /// player, so a positive x scale means facing right in the checks below.
    /// </summary>
    public static float playerSca = 0.6f;

    /// <summary>
    /// Set in Start; any use of instance before Start runs returns null.
    /// </summary>
    private static Game0 game;
    public static Game0 instance
    {
        get { return game; }
    }
    /// <summary>
    /// Score counter loaded from "best1" in Start and raised by one in end and over_l9; setBrain
    /// grows every 20 passes and showAd shows an interstitial every Chapter.ad_inv passes.
    /// </summary>
    public int passNo;
    public Player0 player;
    public GameObject help_obj;
    public Text score_lab;
    public Transform end_bc;
    int ad_a = 0;
    /// <summary>
    /// Index of the level being played, used to build resource names and to pick cases in levelAn,
    /// passAn and FixedUpdate; intoNextLevel moves it by plus or minus one.
    /// </summary>
    public static int levelNo;
    public Transform cav;
    public Sprite[] face_sp;
    public GameObject face_obj;
    public GameObject screen_sp;
    /// <summary>
    /// Host object for every delay_do tween; created in Start, so no delay_do call can come before
    /// Start.
    /// </summary>
    static GameObject delay_obj;
    /// <summary>
    /// Cooldown gate for showMask: cleared when a badge is shown and set again 10 s later, so two
    /// badges never overlap.
    /// </summary>
    bool canShow = true;
    /// <summary>
    /// Level 10 flag: levelAn sets it once the facing test has passed, game_start clears it, and
    /// FixedUpdate only runs the level 10 death check while it is true.
    /// </summary>
    bool a_l10 = false;

    public GameObject playerBts;//玩家操作按钮
    public static Transform level_tr;
    public BannerView bannerView;
    private InterstitialAd interstitial;
    /// <summary>
    /// Found under cav in Start; the name of its first child holds the tip type as integer text,
    /// with "-1" meaning there is no tip.
    /// </summary>
    Transform tipBt;//提示按钮
    public Text maskNob;//勋章数量
    public int menu_tag;//记录玩家点击游戏菜单的标记
    public Font said_font;//中文文字使用的字体
    #region 碰撞问题
    /// <summary>
    /// Timer built on DOTween: the hidden delay object is tweened to x 0, where it already sits,
    /// over de_time seconds, so nothing moves and func runs on completion. Each call makes its own
    /// tween, so overlapping delays all fire, and isDo false makes the call do nothing.
    /// </summary>
    public static void delay_do(TweenCallback func, float de_time, bool isDo = true)
    {
        if (!isDo)
        {
            return;
        }
        delay_obj.transform.DOMoveX(0, de_time).OnComplete(func);
    }
    /// <summary>
    /// Only logs when the condition is false; execution goes on either way.
    /// </summary>
    public static void priErr(bool b,string str)
    {
        if (!b)
        {
            Debug.LogError("err:" + str);
        }
    }

    /// <summary>
    /// type 1 faces right and -1 mirrors the player, e.g. -1 gives an x scale of -0.6 and a y scale
    /// of 0.6.
    /// </summary>
    void toDir(int type)
    {
        player.transform.localScale = new Vector2(type * playerSca, playerSca);
    }
    /// <summary>
    /// Fade-in and fade-out time of each dialogue line and the time per character; showEndPic
    /// raises them to 1 and 0.3 for the ending, and nothing in this class sets them back.
    /// </summary>
    float dialogShowTime = 0.6f;
    float singleLetterTime = 0.1f;

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so sound 27 or 28 is picked after
    /// sound 26.
    /// </summary>
    public void overSound()
    {
        Sound.instance.soundAt(26, 0.5f);
        int sound_index = Random.Range(0, 2);
        Sound.instance.soundAt(27 + sound_index, 0.5f, 1);
    }
    #endregion

    #region 开始

    private void initData()
    {
        Player0.instance.ani.speed = 1;
    }
    /// <summary>
    /// Detaches the player from its parent before the level is destroyed, so the player isn't
    /// removed with the level's children, then restores physics and jumping.
    /// </summary>
    public void reSetPlayer()
    {
        player.transform.SetParent(null);
        player.GetComponent<Rigidbody2D>().isKinematic = false;
        player.canJump = true;
    }


    //加载关卡(关注加载种类)
    void loadLevel_(int level)
    {
        // Finds the previous level instance by the fixed name "level" that loadLevel_ gives every
        // instance.
        GameObject level_bc = GameObject.Find("level");
        if (level_bc != null)
        {
            //清空关卡元素
            if (levelNo == 1 && player.transform.parent != null)
            {
                //分离角色
                reSetPlayer();
            }
            // DestroyImmediate, not Destroy, so the old "level" object is gone before the new
            // instance takes the same name; with the deferred Destroy, a GameObject.Find("level")
            // in the same frame could still return the old one.
            GameObject.DestroyImmediate(level_bc);
        }
        // The prefab name joins level and chapter, e.g. level 3 in chapter 0 loads "level3_0".
        GameObject level_par = Resources.Load("level" + level + "_" + Chapter.selectChapter) as GameObject;
        if (level_par == null)
        {
            print("load resources err");
        }
        GameObject level_obj = Instantiate(level_par);
        level_obj.name = "level";
        // Kept static so levelAn and other code can reach the current level's root after loading.
        level_tr = level_obj.transform;
        // Runs the level-specific setup on the new instance, which needs level_tr already set.
        levelAn(level_obj);
    }

    /// <summary>
    /// type 0 rebuilds the current level at once, as Start does. Any other type locks input for 1
    /// s, fades screen_sp from transparent to opaque in 0.5 s and then hands type to passAn, where
    /// -1 returns to the previous level and any other value goes forward.
    /// </summary>
    public void loadLevel(int type)
    {
        Game0.priErr(levelNo >= 0, "err");
        if (type == 0)
        {
            playerStartPt();
            loadLevel_(levelNo);
            print("redo level:" + levelNo);
            game_start();
            return;
        }
        // Setting end at once stops FixedUpdate, which calls loadLevel(1) every physics step while
        // the player is past the right edge, from starting the transition again.
        state = States.end;
        hideTipBt(true);

        screen_sp.SetActive(true);
        float an_time = 1;
        screen_sp.GetComponent<Renderer>().material.color= new Color(1,1,1, 0);
        screen_sp.GetComponent<Renderer>().material.DOFade(1, an_time / 2).OnComplete(()=> {
            passAn(type);
        });
        InputManager0.lockScreen(an_time);
        playerAni("init");
        // Levels 11 and 12 keep their background sound running through the transition; every other
        // level stops it.
        if (levelNo == 11 || levelNo == 12)
        {
        }
        else
        {
            Sound.instance.stopSound_bc();
        }
    }

    /// <summary>
    /// 开始下一关
    /// </summary>
    void intoNextLevel(int type)
    {
        // Removes the cutscene object that passAn named "pass", if one is left over.
        GameObject pass = GameObject.Find("pass");//改变关卡显示
        if (pass)
        {
            Destroy(pass);
        }
        // type is added as a step, so 1 goes forward and -1 goes back a level.
        levelNo += type;
        if (type == 1)
        {
            // Only a forward step records progress through Chapter.
            Chapter.passNextLevel();//通关下一关，并保存纪录
        }
        playerStartPt();
        loadLevel_(levelNo);
        game_start();
        Debug.Log("into next level:"+ levelNo);
        // The new level is already built behind the opaque overlay, which now fades out in 0.5 s
        // and is deactivated once transparent.
        screen_sp.GetComponent<Renderer>().material.DOFade(0, 0.5f).OnComplete(() => {
            screen_sp.SetActive(false);
        });
    }

    //通关动画
    void passAn(int type)
    {
        // A cutscene plays only when moving forward below level 11 and Chapter has no "pass"
        // record; otherwise the next level loads at once. The record is written before the
        // cutscene, so a level's cutscene is seen once.
        Transform pass_tr;
        // Read before anything else so the tutorial choice at the end uses the death count from
        // before this cutscene.
        int die_no = getLevelDieNo();//获得关卡地图死亡次数
        //每一关处理，type=通关动作后下场景动作标记（-1：失败，1：回收，0或空：成功）
        if (type == -1)
        {
            intoNextLevel(-1);
            return;
        }
        else if (levelNo >= 11 || Chapter.haveRecord("pass"))
        {
            intoNextLevel(1);
            return;
        }
        
        //记录通关
        hideTitle();
        Chapter.record("pass");

        //生成通关场景
        GameObject pass_obj = Instantiate(Resources.Load("pass" + levelNo)) as GameObject;
        pass_obj.name = "pass";
        pass_tr = pass_obj.transform;
        float de_time = 0;
        // Default input lock for the cutscene; several cases replace it with their own length.
        InputManager0.lockScreen(15);
        // True while the case's badge is not yet earned; cases without a badge leave it true.
        bool maskLeft = true;
        // Each case slides pass_tr or a child in with DOMoveX, plays the lau0 dialogue, waits its
        // getSaidTime, slides out and may award a badge; de_time is how long to wait before the
        // next level.
        switch (levelNo)
        {
            case 0://刷牙
                maskLeft = haveMash(1);
                Transform man_p0 = pass_tr.FindChild("man");
                Transform bian = man_p0.FindChild("bian");
                man_p0.DOMoveX(-0.35f, 1).SetEase(Ease.OutBack).OnComplete(() =>
                {//人物出场
                    Transform lau = pass_tr.FindChild("lau0");
                    // The suffix changes the name that showSaid records through Chapter.record, so
                    // this cutscene line is stored as "lau0_p" and not as "lau0", which levelAn
                    // checks with haveRecord.
                    lau.name += "_p";
                    showSaid(lau, true);
                    delay_do(() =>
                    {
                        //人物翻牙齿
                        bian.DOLocalMoveY(-0.29f, 0.3f).OnComplete(() =>
                        {
                            bian.DOScaleY(1, 1).SetEase(Ease.OutElastic);
                            Sound.instance.soundAt(36);
                        });
                    }, getSaidTime(lau));

                    delay_do(() =>
                    {
                        //人物退出
                        man_p0.DOMoveX(9, 1).SetEase(Ease.InBack).OnComplete(() =>
                        {
                            man_p0.gameObject.SetActive(false);
                            showMask(1);
                        });
                    }, getSaidTime(lau) + 2);
                });
                de_time = 15;
                // The lock runs 1 s past the 15 s cutscene so input stays blocked until the next
                // level starts.
                InputManager0.lockScreen(de_time + 1);
                break;
            case 1://陷阱
                pass_tr.DOMoveX(0, 1).SetEase(Ease.OutBack).OnComplete(()=> {
                    //人物出场
                    Transform lau = pass_tr.FindChild("lau0");
                    lau.name += "_p"; 
                    showSaid(lau, true);
                    delay_do(()=> {
                        pass_tr.DOMoveX(9.5f, 1). SetEase(Ease.InBack);
                    }
                    , getSaidTime(lau));
                });de_time = 8; break;
            case 2://起跳
                maskLeft = haveMash(11);
                pass_tr.DOMoveX(1.2f, 1).SetEase(Ease.OutBack).OnComplete(() =>
                {
                    Transform lau = pass_tr.FindChild("lau0");
                    lau.name += "_p";
                    showSaid(lau, true);
                    delay_do(() =>
                    {
                        pass_tr.DOMoveX(11, 1).SetEase(Ease.InBack).OnComplete(() =>
                        {
                            showMask(11);
                        });
                    }, getSaidTime(lau));
                }); de_time = 12; break;
            case 3://飞机
                maskLeft = haveMash(10);
                InputManager0.lockScreen(1000);
                Transform m0_2 = pass_tr.FindChild("m0");
                pass_tr.DOMoveX(4, 1).SetEase(Ease.Linear).OnComplete(() =>
                {
                    Transform lau = pass_tr.FindChild("lau0");
                    lau.name += "p";
                    showSaid(lau, true);
                    m0_2.gameObject.SetActive(true);
                    delay_do(() =>
                    {
                        pass_tr.DOMoveX(15, 1).SetEase(Ease.Linear).OnComplete(() =>
                        {
                            showMask(10);
                        });
                    }, getSaidTime(lau));
                });
                de_time = 17; break;
            case 4://墙
                maskLeft = haveMash(22);
                pass_tr.DOMoveX(0, 1).SetEase(Ease.OutBack).OnComplete(()=> {
                    {
                        //人物出场
                        Transform lau = pass_tr.FindChild("lau0");
                        lau.name += "p";
                        showSaid(lau, true);
                        delay_do(()=> {
                            pass_tr.DOMoveX(11, 1).SetEase(Ease.InBack).OnComplete(() =>
                            {
                                showMask(22);
                            });
                        }, getSaidTime(lau));
                    }
                });
                de_time = 15; break;
            case 5://老板电泳
                Transform m0_3 = pass_tr.FindChild("m0");
                m0_3.gameObject.SetActive(true);
                Transform lou0_0 = pass_tr.FindChild("lau0");
                lou0_0.name += "p";
                pass_tr.DOMoveX(0, 1).SetEase(Ease.OutBack).OnComplete(() =>
                {
                    {
                        //人物出场
                        showSaid(lou0_0, true);
                        delay_do(() =>
                        {
                            m0_3.GetComponent<SpriteRenderer>().DOFade(0, 1);
                        }, getSaidTime(lou0_0));
                    }
                });
                // This case has no badge, so its length comes from the dialogue: all lines of lau0
                // plus 2 s.
                de_time = getSaidTime(lou0_0, -1)+2; break;
            case 6://气球
                maskLeft = haveMash(24);
                pass_tr.DOMoveX(1, 1).SetEase(Ease.OutBack).OnComplete(() =>
                {
                    {
                        //人物出场
                        Transform lau = pass_tr.FindChild("lau0");
                        lau.name += "p";
                        Transform man1_0 = pass_tr.FindChild("man1");
                        showSaid(lau, true);
                        delay_do(() =>
                        {
                            man1_0.DOMoveX(-3.2f, 0.5f).SetEase(Ease.Linear);
                        }, getSaidTime(lau, 2));
                        delay_do(() =>
                        {
                            pass_tr.DOMoveX(11, 1).SetEase(Ease.InBack).OnComplete(() =>
                            {
                                Transform lau11 = pass_tr.FindChild("lau1");
                                lau11.name += "p";
                                Sound.instance.soundAt(39);
                                showSaid(lau11, true);
                                // The badge follows the first line of the second dialogue, lau1.
                                delay_do(() => { showMask(24); }, getSaidTime(lau11, 1));
                            });
                        }, getSaidTime(lau) + 1);
                    }
                });
                de_time = 26; break;
            case 7://电池
                Transform man_p7 = pass_tr.FindChild("man");
                Transform man1_7 = man_p7.FindChild("man1");
                Sound.instance.soundAt(9);

                man_p7.DOScaleY(1.5f, 2).SetEase(Ease.OutElastic).OnComplete(() =>
                {//人物出场
                    Transform lau = pass_tr.FindChild("lau0"); lau.name += "p";
                    showSaid(lau, true);
                    delay_do(() =>
                    {//向上的人物补漆
                        man1_7.GetComponent<SpriteRenderer>().DOFade(0.3f, 2);
                    }, getSaidTime(lau, 1));
                    delay_do(() =>
                    {//出图
                        pass_tr.DOMoveX(10, 1).SetEase(Ease.InBack);
                    }, getSaidTime(lau));
                });

                de_time = 14; break;
            case 8://内购
                // Shrinks the level's in-game purchase panel to zero scale so it doesn't show over
                // the cutscene.
                Transform iap = player.getLevelObj("Canvas").transform.FindChild("iap");
                iap.DOScale(Vector3.zero, 0.3f);
                Transform man_p8 = pass_tr.FindChild("man");
                Transform man1_8 = man_p8.FindChild("man1");

                pass_tr.DOMoveX(0, 1).SetEase(Ease.OutBack).OnComplete(() =>
                {//人物出场
                    Transform lau = pass_tr.FindChild("lau0"); lau.name += "p";
                    showSaid(lau, true);
                    delay_do(() =>
                    {
                        // Two yoyo loops grow man1 to scale 1 and bring it back.
                        man1_8.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo);
                        Sound.instance.soundAt(25, 1, 0);
                    }, getSaidTime(lau));
                    delay_do(() =>
                    {//出图
                        pass_tr.DOMoveX(10, 1).SetEase(Ease.Linear);
                    }, getSaidTime(lau) + 1);
                });

                de_time = 8; break;
            case 9://电脑
                maskLeft = haveMash(27);
                // The slide-out delay here starts with the cutscene and not when the slide-in
                // ends, so it counts from the start of the 1 s slide-in.
                Transform lau0_9 = pass_tr.FindChild("lau0"); lau0_9.name += "p";

                pass_tr.DOMoveX(0, 1).SetEase(Ease.OutBack).OnComplete(() =>
                {//人物出场

                    showSaid(lau0_9, true);

                });

                delay_do(() =>
                {
                    pass_tr.DOMoveX(10, 1).SetEase(Ease.InBack).OnComplete(() =>
                    {
                        showMask(27);
                        // The second dialogue appears 6 s after the slide-out, once the badge
                        // panel has had time to leave.
                        delay_do(() =>
                        {
                            Transform lau1_9 = pass_tr.FindChild("lau1"); lau1_9.name += "p";
                            showSaid(lau1_9, true);
                        }, 6f);
                    });
                }, getSaidTime(lau0_9, -1));
                de_time = 20; break;
            case 10://小偷
                pass_tr.DOMoveX(0, 1).SetEase(Ease.OutBack).OnComplete(() =>
                {//人物出场
                    Transform lau = pass_tr.FindChild("lau0"); lau.name += "p";
                    showSaid(lau, true);
                    delay_do(() =>
                    {
                        pass_tr.DOMoveX(10, 1).SetEase(Ease.InBack);
                    }, getSaidTime(lau));
                });
                de_time = 11; break;
        }
        // showMask returns at once for an earned badge, so its 4 s panel stay is dropped from the
        // wait; e.g. on level 2 with badge 11 already earned, 12 s becomes 8 s.
        if (!maskLeft)
        {
            de_time -= 4;
        }
        // The death count was read when passAn started; the closure uses that value when the delay
        // fires.
        delay_do(() =>
        {//下一关
            // When a tutorial badge is shown with nextLevel true, showMask itself calls
            // intoNextLevel after its panel leaves, so haveM stops this callback from advancing a
            // second time.
            bool haveM = false;
            if (die_no > 10)//死亡次数多时屏蔽教程
            {
            }
            else if (die_no == 0)
            {//第0关独有的一个第一次死亡教程
                // Passing with no recorded deaths awards badge 3.
                haveM = showMask(3, true);
            }
            else if (levelNo != 0 && PlayerPrefs.GetInt("mask9", 0) == 0)
            {//第0-9关的视屏开箱教程
                // On any level other than 0, badge 9 is offered until it is earned; if showMask
                // refuses it because of the cooldown, the level still advances below.
                haveM = showMask(9, true);
            }
            if (!haveM)
            {
                intoNextLevel(1);
            }
        }, de_time);
    }
    /// <summary>
    /// Count written by dieNoRecord; 0 when this level has no deaths.
    /// </summary>
    int getLevelDieNo()
    {
        return PlayerPrefs.GetInt("dieNo_l" + levelNo);
    }

    /// <summary>
    /// Level 2 starts the player higher than the others. pre_x is reset to the new x so setPlayerAn
    /// doesn't read the jump to the start point as walking, and speeds, gravity and velocity are
    /// reset in case the last level changed them.
    /// </summary>
    public void playerStartPt()
    {
        switch (levelNo)
        {
            case 2:
                player.transform.position = new Vector2(-3.7f, 3f);
                break;
            default:
                player.transform.position = new Vector2(-3.7f, -1.9f);
                break;
        }
        pre_x = player.transform.position.x;
        playerAni("init");
        toDir(1);
        player.walk_speed = 3.5f;
        player.moveUpspeed = 8.5f;
        player.GetComponent<Rigidbody2D>().gravityScale = 1.5f;
        player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }

    /// <summary>
    /// Clears the level 10 flag, enters playing and shows the level name; from level 11 on the
    /// title is hidden again right after.
    /// </summary>
    public void game_start()
    {
        a_l10 = false;
        state = States.playing;
        setLevelTitle();
        if (levelNo >= 11) hideTitle();//11关后隐藏名称
        InputManager0.setLayerMask("playing");
        hideAd();
        print("game start");
    }

    //脑子变大
    public void setBrain()
    {
        // Applies the stored brain scale to the first child of "brain". On every 20th pass, passNo
        // 0 included, the scale grows by 0.1 while it is at most 1, e.g. 0.95 becomes 1.05 and
        // then grows no more; a stored 0 shows the child at scale 0 until the first growth.
        Transform na = end_bc.FindChild("brain").GetChild(0);
        float nad = PlayerPrefs.GetFloat("brain", 0);
        na.localScale = new Vector2(nad, nad);
        if (passNo % 20 == 0)
        {
            Debug.Log("set brain=" + nad);
            if (nad <= 1)
            {
                nad += 0.1f;
                na.DOScale(new Vector3(nad, nad, nad), 1).SetEase(Ease.OutBounce);
                PlayerPrefs.SetFloat("brain", nad);
                Sound.instance.soundAt(12);
            }
        }
    }



    #endregion

    #region 结束

    /// <summary>
    /// Hides the tip button but keeps its type so it can be shown again, counts the pass, stores
    /// passNo and locks input for 2 s while the end info appears.
    /// </summary>
    public void end()
    {
        state = States.end;
        hideTipBt(false);
        setPassNo(passNo + 1);
        InputManager0.lockScreen(2);

        saveBest();
        Gui0.instance.showEndInfo();
    }

    #endregion

    #region 帮助和分享

    void showHelp()
    {
    }
    public void showHelp1()
    {
    }
    #endregion

    #region 广告

    void initAd()
    {
        requestInter();
    }

    private void requestInter()
    {
        string adUnitId = "ca-app-pub-0000000000000000/0000000000";//去掉广告
        adUnitId = "ca-app-pub-0000000000000000/1111111111";//加上广告
        // Any earlier interstitial is destroyed before a new one replaces it, so only one is held.
        if (interstitial != null)
        {
            interstitial.Destroy();
        }

        // Initialize an InterstitialAd.
        this.interstitial = new InterstitialAd(adUnitId);

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the interstitial with the request.
        this.interstitial.LoadAd(request);
    }

    /// <summary>
    /// Nothing happens in the macOS editor or when no ad has loaded; after a shown ad, a new one is
    /// requested 5 s later.
    /// </summary>
    void showInter()
    {
        if (Application.platform == RuntimePlatform.OSXEditor)
            return;

        if (this.interstitial.IsLoaded())
        {
            this.interstitial.Show();
            delay_do(() =>
            {
                requestInter();
            }, 5);
        }
    }

    /// <summary>
    /// Shows an interstitial on each passNo that is a multiple of Chapter.ad_inv, e.g. with 3 on
    /// passes 0, 3, 6 and so on, and never when Game.showAd is false.
    /// </summary>
    public void showAd()
    {
        if (!Game.showAd)
        {
            return;
        }

        if (passNo % Chapter.ad_inv == 0)
        {

            showInter();
        }
    }

    /// <summary>
    /// Hides the banner only when one exists.
    /// </summary>
    void hideAd()
    {
        if (instance.bannerView != null)
            instance.bannerView.Hide();
    }

    #endregion

    #region 其它功能
    /// <summary>
    /// Writes the current passNo, whether higher or lower than before; Start reads it back as the
    /// starting count.
    /// </summary>
    public void saveBest()
    {
        PlayerPrefs.SetInt("best1", passNo);
    }

    /// <summary>
    /// addToMyscore(0) only refreshes the score label. "come" shows when today's date number is
    /// above the stored "day", and "share1" is hidden once "shared" is "1".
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
    /// The "tip" item is half transparent while the score is under 100.
    /// </summary>
    public void setHelpTip()
    {
        if (getMyscore() < 100)
        {
            help_obj.transform.FindChild("tip").GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.5f);
        }
        else
        {
            help_obj.transform.FindChild("tip").GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
        }
    }
    #endregion

    #region tip&mask
    /// <summary>
    /// Shows the "rewardedVideo" placement with Unity Ads and passes its outcome to
    /// HandleShowResult.
    /// </summary>
    public void showVideoAd()
    {
        hideAd();
        ShowOptions show_option = new ShowOptions();
        show_option.resultCallback = HandleShowResult;
        Advertisement.Show("rewardedVideo", show_option);
    }
    /// <summary>
    /// Only a finished video gives the reward: showTips with no object, which loads the level tip.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                Game0.instance.showTips();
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
    /// 设置提示按钮的功能
    /// </summary>
    /// <param name="type">提示按钮的名字赋值</param>
    public void setTipBt(int type)
    {
        // Stored as text in the child's name; showTipBt and showTipMan read it back with
        // int.Parse, so it must stay an integer string.
        tipBt.GetChild(0).name = type + "";
    }
    /// <summary>
    /// 显示提示按钮
    /// </summary>
    public void showTipBt()
    {
        // The "-1" left by hideTipBt(true) keeps the button hidden here.
        int tagg = int.Parse(tipBt.GetChild(0).name);
        if (tagg >= 0) tipBt.gameObject.SetActive(true);
    }
    /// <summary>
    /// 显示提示按钮，再设置按钮功能
    /// </summary>
    /// <param name="type">提示对应类别编号</param>
    public void showTipBt(int type)
    {
        // Shows the button even for a negative type, in which case the stored type is left
        // unchanged.
        tipBt.gameObject.SetActive(true);
        if (type >= 0)
        {
            tipBt.GetChild(0).name = type + "";
            print("show tipBt");
        }
    }
    /// <summary>
    /// 隐藏提示按钮，并重设提示类别
    /// </summary>
    /// <param name="clear">按钮不参与提示</param>
    public void hideTipBt(bool clear = false)
    {
        // With clear false the type is kept, so showTipBt() can show the button again later.
        tipBt.gameObject.SetActive(false);
        if (clear) tipBt.GetChild(0).name = "-1";
    }
    /// <summary>
    /// 提示人物，点击提示按钮后出图
    /// </summary>
    public void showTipMan()
    {
        // Time.timeScale 0 pauses physics and scaled time, so delay_do timers, which run on
        // DOTween's default scaled update, pause as well; nothing in this class sets it back.
        // Types 0 to 7 pick the hint text, and any other value leaves the text as it was.
        int type = int.Parse(tipBt.GetChild(0).name);
        Time.timeScale = 0;
        Transform _man = cav.FindChild("tipMan");
        Text manSaid = _man.FindChild("Text").GetComponent<Text>();
        _man.gameObject.SetActive(true);
        switch (type)
        {
            case 0:
                manSaid.text = "有没有发觉?\n上吊后还可以..";
                break;
            case 1:
                manSaid.text = "有没有留意?\n左边的墙钉为何不铺满呢?";
                break;
            case 2:
                manSaid.text = "弹簧,不一定是用来弹的喔.\n右下方弹簧的竖线就是提示.";
                break;
            case 3:
                manSaid.text = "长度合适了,但有花拦着.\n如果不用经过花就好了.";
                break;
            case 4:
                manSaid.text = "跳到最高处会落下死掉.\n不过,你没留意没有死亡音效吗?";
                break;
            case 5:
                manSaid.text = "当出现内购界面,\n你注意力都放在按钮上吧..";
                break;
            case 6:
                manSaid.text = "书到用时方恨少.\n去买书啊,亲.";
                break;
            case 7:
                manSaid.text = "前面是障碍乎?\n你认为它是,它就是.";
                break;
        }
    }
    /// <summary>
    /// Picks tip variant 1 on level 4 after "p3" or on level 6 after "p5", else 0; it reads
    /// Chapter.selectLevel, not levelNo.
    /// </summary>
    public static int getTip_index()
    {
        int re = 0;
        switch (Chapter.selectLevel)
        {
            case 4: if (Chapter.haveRecord("p3")) re = 1; break;
            case 6: if (Chapter.haveRecord("p5")) re = 1; break;
        }
        return re;
    }
    /// <summary>
    /// 显示关卡提示，在黑后显示
    /// </summary>
    /// <param name="obj">关联显示的物体</param>
    public void showTips(GameObject obj = null)
    {
        // Puts the white overlay at sibling index 20 so it draws over lower-index siblings. At
        // full white it loads the tip, or destroys obj when one is given, then fades back out and
        // hides itself; input is locked for the fade-in time.
        Transform white = cav.FindChild("white");
        white.gameObject.SetActive(true);
        white.SetSiblingIndex(20);
        float tTime = Chapter.showWhite_time;
        white.GetComponent<Graphic>().DOFade(1, tTime).OnComplete(() =>
        {
            white.GetComponent<Graphic>().DOFade(0, tTime).OnComplete(() =>
            {
                white.gameObject.SetActive(false);
            });
            if (obj == null)
            {
                loadTip();
            }
            else
            {
                Destroy(obj);
            }
        });
        InputManager0.lockScreen(tTime);
    }
    void loadTip()
    {
        int type = getTip_index();
        // Loads "tips1/<level>_<variant>", e.g. level 4 with variant 1 loads "tips1/4_1". The
        // local help_obj hides the field of the same name inside this method.
        GameObject help_obj = Instantiate(Resources.Load("tips1/" + levelNo + "_" + type)) as GameObject;
        help_obj.name = "tipBc";
        help_obj.transform.SetParent(cav);
        // A click on the tip is passed to InputManager0 with the tip object, named "tipBc".
        help_obj.GetComponent<Button>().onClick.AddListener(delegate() { InputManager0.instance.OnButtonDown(help_obj); });
        help_obj.transform.localPosition = new Vector3(0, 0, 0);
        help_obj.transform.localScale = new Vector3(1, 1, 1);
    }
    /// <summary>
    /// True when badge type is not yet earned, i.e. its "mask" key is not 1.
    /// </summary>
    private bool haveMash(int type)
    {
        string tag = "mask" + type;
        if (PlayerPrefs.GetInt(tag, 0) == 1)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Returns false during the 10 s cooldown or for an earned badge; otherwise it shows the badge
    /// and returns true. The panel slides in, stays 4 s and slides out, then advances the level
    /// when nextLevel is true; the badge counter grows, input is locked for 6 s and a laugh plays
    /// after 2 s.
    /// </summary>
    public bool showMask(int type, bool nextLevel = false)
    {
        if (!canShow)
        {
            return false;
        }

        string tag = "mask" + type;
        if (PlayerPrefs.GetInt(tag, 0) == 1)
        {//是否打开过此徽章
            return false;
        }
        canShow = false;
        // Marked as earned before the animation, so a second call for the same badge returns false
        // at once.
        PlayerPrefs.SetInt(tag, 1);
        delay_do(() => { canShow = true; }, 10);
        Transform maskBc = instance.cav.FindChild("maskBc");
        Image jh_img = maskBc.FindChild("img").GetComponent<Image>();
        // The badge image is loaded from "masks/mask<type>" and wrapped in a sprite centred on its
        // pivot.
        Texture2D jh_tex = Instantiate(Resources.Load("masks/" + tag)) as Texture2D;
        Sprite mSp = Sprite.Create(jh_tex, new Rect(0, 0, jh_tex.width, jh_tex.height), new Vector2(0.5f, 0.5f));
        jh_img.sprite = mSp;
        float de_time = 4f;
        // Local y 3 brings the panel into view and 550 sends it back up.
        maskBc.DOLocalMoveY(3, 1).SetEase(Ease.OutBack);
        delay_do(() =>
        {
            maskBc.DOLocalMoveY(550, 1).SetEase(Ease.InBack).OnComplete(() =>
            {
                if (nextLevel)
                {
                    intoNextLevel(1);
                }
            });
        }, de_time);
        int jh_no = PlayerPrefs.GetInt("maskNo", 0) + 1;
        maskNob.text = jh_no.ToString();
        PlayerPrefs.SetInt("maskNo", jh_no);
        InputManager0.lockScreen(de_time + 2);
        Sound.instance.soundAt(37);
        delay_do(() =>
        {
            smile();
        }, 2);
        return true;
    }

    public void deSound()
    {
        Sound.instance.soundAt(13);
    }

    /// <summary>
    /// 游戏积分
    /// </summary>
    /// <returns></returns>
    public int getMyscore()
    {
        return PlayerPrefs.GetInt("myScore", 0);
    }
    /// <summary>
    /// Updates the score text on the help object and stores the value.
    /// </summary>
    public void setMyScore(int no)
    {
        help_obj.transform.FindChild("score").GetComponent<TextMesh>().text = "蠢蠢积分:" + no;
        PlayerPrefs.SetInt("myScore", no);
    }
    public void addToMyscore(int no)
    {
        setMyScore(getMyscore() + no);
    }

    public void setPassNo(int no)
    {
        passNo = no;
        // The level is shown counting from 1, e.g. levelNo 0 and no 5 read "第1关  脑洞:5mm".
        score_lab.text = "第" + (levelNo + 1) + "关  脑洞:" + no +"mm";
    }

    /// <summary>
    /// Does nothing until "shared" becomes non-"0"; then it adds 300 points, closes help and
    /// cancels any scheduled Invoke of itself, so the reward is given once by that schedule.
    /// </summary>
    public void isShared()
    {
        if (PlayerPrefs.GetString("shared", "0") == "0")
        {
            return;
        }
        addToMyscore(300);
        help_obj.SetActive(false);
        CancelInvoke("isShared");
    }


    #endregion

    #region  基准函数
    //每次进来从数据库里读最近一次关卡进入
    //游戏开始的函数
    void Start()
    {
        // Test mode wipes all PlayerPrefs and starts on the first scene object named level0_0 to
        // level14_0 that exists, hiding it; otherwise the level chosen in Chapter is used.
        if (Game.test)
        {//测试模式
            PlayerPrefs.DeleteAll();
            for (int i = 0; i < 15; i++)
            {
                GameObject test_l = GameObject.Find("level" + i + "_0");
                if (test_l != null)
                {
                    levelNo = i;
                    test_l.SetActive(false);
                    Debug.Log("into level:" + i);
                    break;
                }
            }
        }
        else
        {//正式

            levelNo = Chapter.selectLevel;
        }
        Camera.main.backgroundColor = Chapter.cam_col;
        // The singleton and the delay object must exist before loadLevel(0), because game_start
        // calls hideAd through instance and levelAn calls delay_do.
        game = this;
        passNo = PlayerPrefs.GetInt("best1", 0);
        delay_obj = new GameObject();
        delay_obj.name = "delayDo_obj";
        setPassNo(passNo);
        initAd();

        GameObject pre_level = GameObject.Find("level" + levelNo);
        if (pre_level)
        {//屏蔽编辑器上的关卡
            pre_level.SetActive(false);
        }
        // Must be found before loadLevel(0), since levelAn may call showTipBt.
        tipBt = cav.FindChild("tipBt");
        loadLevel(0);

        //读取时间，有需要时获取死亡积分
        int hour = System.DateTime.Now.Hour;
        // From 02:00 through 05:59 local time, badge 5 is offered.
        if (hour >= 2 && hour <= 5)
        {
            showMask(5);
        }

        // Stores the day of the month of the first launch once; day values start at 1, so it is
        // never rewritten.
        if (PlayerPrefs.GetInt("p_day", 0) == 0)
        {
            PlayerPrefs.SetInt("p_day", System.DateTime.Now.Day);
        }
        end_bc.GetComponent<Image>().color = Chapter.cam_col;
        setSound();
    }

    /// <summary>
    /// 设置按键功能显示
    /// </summary>
    void setSound()
    {
        // The first child of playingSet/sound is shown when "sound" is 0.
        cav.FindChild("playingSet/sound").GetChild(0).gameObject.SetActive(PlayerPrefs.GetInt("sound") == 0);
    }
    /// <summary>
    /// 设置章节名称
    /// </summary>
    void setLevelTitle()
    {
        Transform title_tr = cav.FindChild("title");
        title_tr.gameObject.SetActive(true);
        title_tr.GetChild(0).GetComponent<Text>().text = Chapter.getLevelName();
    }
    /// <summary>
    /// Also hides the tip button, keeping its type.
    /// </summary>
    void hideTitle()
    {
        Transform title_tr = cav.FindChild("title");
        title_tr.gameObject.SetActive(false);
        hideTipBt(false);
    }
    /// <summary>
    /// 获取游戏天数
    /// </summary>
    /// <returns></returns>
    int getPlayDay()
    {
        // Works on days of the month only, wrapping as if every month had 31 days, e.g. first day
        // 28 and today 3 give 31 - 28 + 3 = 6. Results range from 0 to 30.
        int day = System.DateTime.Now.Day;//当前日期
        int p_day = PlayerPrefs.GetInt("p_day");
        if (day >= p_day)
        {
            return day - p_day;
        }
        else
        {
            return 31 - p_day + day;
        }
    }
    /// <summary>
    /// 每天固定打开界面后获取积分
    /// </summary>
    /// <returns></returns>
    bool isOverDay()
    {
        // With month and day zero-padded, a later calendar day always gives a larger number, so
        // greater than means a new day since "day" was stored.
        int oldTime = PlayerPrefs.GetInt("day", 0);//过去的日期
        int curTime = int.Parse(getDate_str());//当前日期

        print("time=" + curTime);
        if (curTime > oldTime)
        {
            return true;
        }
        return false;
    }
    public string getDate_str()
    {
        System.DateTime date_time = System.DateTime.Now;
        // Year, month and day are joined with month and day padded to two digits, and the result is
        // parsed as an int for comparison against the stored "day" value.
        string time_str = date_time.Year + "";
        time_str += date_time.Month.ToString("00");
        time_str += date_time.Day.ToString("00");
        return time_str;
    }
    #endregion


    /// <summary>
    /// While playing, reaching the right edge of the view (viewport x of 1 or more) ends the level,
    /// except on level 7, which wraps the player to the left and records "p13", and level 3, which
    /// ignores it. On level 10 with the flag set, standing below y -1.52 and facing toward x -0.41
    /// kills the player. Animation and buttons update every step.
    /// </summary>
    private void FixedUpdate()
    {
        if (state == States.playing)
        {
            Vector2 v = player.transform.position;
            Vector2 v2 = Camera.main.WorldToViewportPoint(v);

            if (v2.x >= 1)
            {
                switch (levelNo)
                {
                    case 7://主角位置恢复
                        // Viewport (0, 0) is the bottom-left corner in world space; the player is
                        // placed 2 units further left at the same height.
                        Vector2 v1 = Camera.main.ViewportToWorldPoint(new Vector2(0, 0));

                        player.transform.position = new Vector2(v1.x - 2, v.y);
                        player.getLevelObj("p11").SetActive(true);
                        Chapter.record("p13");
                        print("player change position");
                        break;
                    case 3:
                        break;
                    default:
                        loadLevel(1); break;
                }
            }
            if (levelNo == 10)
            {
                Vector2 v3 = player.transform.position;
                if (a_l10 && v3.y < -1.52f)
                {
                    float pla_sca = player.transform.localScale.x;
                    if (v3.x < -0.41f && pla_sca > 0)
                    {
                        playerDie();
                    }
                    else
                    if (v3.x > -0.41f && pla_sca < 0)
                    {
                        playerDie();
                    }
                }
            }

        }
        // Skipped at end so the death animation is not replaced by walk or idle.
        if (state != States.end) setPlayerAn();
        // Buttons work only while playing and no input lock is active.
        if (state == States.playing && !InputManager0.isLock)
            btsEnable();
        else
            btsEnable(false);

    }
    #region 游戏动作
    /// <summary>
    /// 死亡处理
    /// </summary>
    /// <param name="obj">致死物体，用于死亡分类</param>
    void dieNoRecord(GameObject obj)
    {//关卡死亡统计和致死物种类统计
        // Adds one to this level's death count, then to a counter named after the killer's layer,
        // unless there is no killer or it is on the Default layer.
        string tag = "dieNo_l" + levelNo;
        int die_no = PlayerPrefs.GetInt(tag, 0) + 1;
        PlayerPrefs.SetInt(tag, die_no);
        if (obj && obj.layer != LayerMask.NameToLayer("Default"))
        {
            string layer = LayerMask.LayerToName(obj.layer);
            int die_no_1 = PlayerPrefs.GetInt(layer, 0) + 1;
            PlayerPrefs.SetInt(layer, die_no_1);
        }
    }
    void toEnd()
    {
        state = States.end;
        playerAni("die");
        end();
        InputManager0.setLayerMask("end");
    }

    /// <summary>
    /// The state becomes end at once. The "lost" object appears beside the player at 0.5 s, the end
    /// screen opens at 1.5 s and the object hides again at 2.5 s.
    /// </summary>
    void showLost()
    {
        Vector2 v4 = player.transform.position;
        GameObject lost_obj = GameObject.Find("lostObj");
        lost_obj.transform.position = new Vector2(v4.x + 1, v4.y + 0.5f);
        GameObject lost = lost_obj.transform.GetChild(0).gameObject;
        delay_do(() =>
        {
            lost.SetActive(true);
        }, 0.5f);
        delay_do(() =>
        {
            toEnd();
        }, 1.5f);
        delay_do(() =>
        {
            lost.SetActive(false);
        }, 2.5f);
        state = States.end;
        overSound();
    }
    /// <summary>
    /// 最基本的死亡动作
    /// </summary>
    public void playerDie(GameObject obj = null)
    {
        // The death is counted before isHaveMask runs, so badges based on death counts see this
        // death.
        dieNoRecord(obj);
        // When a badge is awarded, the end screen waits 7 s so the badge animation can finish
        // first. Otherwise the short "lost" sequence plays. Either way the state is end at once.
        if (isHaveMask(0))
        {
            state = States.end;
            delay_do(() =>
            {
                overSound();
                toEnd();
            }, 7);
        }
        else
        {
            showLost();
        }

    }
    void r_init()
    {
        player.ani.SetTrigger("r_init");
    }

    /// <summary>
    /// 修改角色动作
    /// </summary>
    /// <param name="name">动作边的名字</param>
    public void playerAni(string name)
    {
        // Only layer 0 is checked; if the animator is already in that state, no trigger is set, so
        // the animation doesn't restart every FixedUpdate.
        if (player.ani.GetCurrentAnimatorStateInfo(0).IsName(name))
        {//当前动作和需要动作一致时不切换，不重新开始动作
            return;
        }
        player.ani.SetTrigger(name);
    }
    /// <summary>
    /// 设置按钮的透明度和是否可用
    /// </summary>
    /// <param name="show">按钮透明度</param>
    /// <param name="enable">按钮可用行</param>
    public void btsShow(float show, bool enable)
    {
        // A zero-length DOFade sets the alpha at once; each button's completion calls btsEnable,
        // which only acts on the first call because of its early return.
        foreach (Transform bt in playerBts.transform)
        {
            bt.GetComponent<Image>().DOFade(show, 0).OnComplete(() =>
            {
                btsEnable(enable);
            });
        }
    }


    public void btsEnable(bool b = true)
    {
        // Returns early when the panel is already in the requested state, so the call from every
        // FixedUpdate only resets the Buttonlistener0 of each button when the state switches.
        if (playerBts.activeSelf == b) return;
        for (int i = 0, n = playerBts.transform.childCount; i < n; i++)
        {
            Transform tt = playerBts.transform.GetChild(i);
            tt.GetComponent<Buttonlistener0>().init();
        }
        playerBts.SetActive(b);
    }

    float pre_x = 0;//记录上次位置
    private void setPlayerAn()
    {//设置玩家动作动作
        Vector2 player_pt = player.transform.position;
        // pre_x only moves once the player has gone 0.05 units, so slow motion adds up, e.g. 0.02
        // per step turns to walk on the third step; jumping keeps the jump animation.
        float div = Mathf.Abs(player_pt.x - pre_x);
        if (div >= 0.05f)
        {//人物x坐标方向大于一定量行走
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
    #endregion

    #region 种类物体(找到物体后)==关卡碰撞判定
    private BoxCollider2D player_hand;//手
    #region 01-03



    /// <summary>
    /// Sets up the new level by number; each level first locks input for 0.3 s, and some extend
    /// that.
    /// </summary>
    private void levelAn(GameObject level)
    {
        Transform tr;

        InputManager0.lockScreen(0.3f);
        switch (levelNo)
        {
            case 0:
                Transform pac_man = level.transform.FindChild("pac");
                // Level 0's intro plays until "lau0" is recorded. The player starts at y 9, and
                // the timings come from lau0's line lengths, so lau0 needs at least six lines.
                // After the first line pac turns, after six it turns back and moves 4 units right,
                // and after all of them m3 blinks.
                if (Chapter.haveRecord("lau0"))
                {
                    pac_man.gameObject.SetActive(false);
                    Sound.instance.sound_bc(47, false);
                    break;
                }
                InputManager0.lockScreen(1000);
                player.transform.position = new Vector2(-3.7f, 9);
                Transform ss = level_tr.FindChild("lau0");
                delay_do(() => { pac_man.DOScaleX(-1, 0.0f); }, getSaidTime(ss, 1));
                delay_do(() =>
                {
                    //吃我
                    pac_man.DOScaleX(1, 0).OnComplete(() =>
                    {
                        pac_man.DOMoveX(4, 1).SetEase(Ease.Linear).SetRelative();
                    });
                }, getSaidTime(ss, 6));
                //吃我图张口闭口
                delay_do(() =>
                {
                    Sound.instance.soundAt(46, 0.5f, 1);
                    Transform _m1 = level.transform.FindChild("m3");
                    _m1.GetComponent<SpriteRenderer>().DOFade(0.5f, 0.3f).SetLoops(6, LoopType.Yoyo);
                    // lockScreen(0) comes 3 s after the blink starts, following the 1000 s lock
                    // set above, and the level's background sound begins with it.
                    delay_do(() =>
                    {
                        InputManager0.lockScreen(0);
                        Sound.instance.sound_bc(47, false);
                    }, 3);
                }, getSaidTime(ss, -1));

                delay_do(() => { Sound.instance.soundAt(0, 0.5f); }, 1);
                break;
            case 1:
                if (Chapter.haveRecord("lau1"))
                {//显示提示
                    showTipBt(0);
                }

                if (Chapter.haveRecord("lau5"))
                {
                    level.transform.FindChild("p1").GetComponent<SpriteRenderer>().enabled = true;
                }
                break;
            case 2:
                //msg判断
                if (Chapter.haveRecord("bian1") && !Chapter.haveRecord("tog5"))
                {
                    showTipBt(1);
                }
                Sound.instance.sound_bc(53, false);
                //原地打转边
                Transform p8_2 = level.transform.FindChild("p8");
                float tt = 1.3f;
                // p8 starts at the left bound given by InputManager0.xBound.
                p8_2.position = new Vector2(-InputManager0.xBound, 2.52f);
                //start move
                Transform p2_1 = level.transform.FindChild("p2");
                Transform p3_1 = level.transform.FindChild("p3");
                // On a first visit the platforms wait 6 s, later only 0.5 s, plus a random 0.5 to
                // 1 s each, so they fall out of step.
                float de_time = !Chapter.haveRecord("lau0")?6:0.5f;
                // 10000 yoyo loops keep the platforms moving for the whole level; OnUpdate kills
                // each tween once the state is end.
                p2_1.DOMoveX(3.4f, tt).SetLoops(10000, LoopType.Yoyo).SetEase(Ease.Linear).
                    SetDelay(de_time+Random.Range(0.5f, 1f)).OnUpdate(()=> {
                        if (state == States.end) p2_1.DOKill();
                    });
                p3_1.DOMoveX(-1, tt).SetLoops(10000, LoopType.Yoyo).SetEase(Ease.Linear).
                    SetDelay(de_time + Random.Range(0.5f, 1f)).OnUpdate(() => {
                        if (state == States.end) p3_1.DOKill();
                    });
                break;
            case 3:
                if (Chapter.haveRecord("top3"))                
                {
                    showTipBt(2);
                }
                Transform level_p0 = level.transform.FindChild("p0");
                Transform level_p1 = level.transform.FindChild("p1");
                Transform level_g = level.transform.FindChild("g1");
                float speed1 = 1;
                // SetRelative makes each target an offset from the start, so p0 swings 1 unit, p1
                // 3 and g1 2.
                level_p0.DOMoveX(1, speed1 * 0.6f).SetRelative().SetLoops(10000, LoopType.Yoyo).SetDelay(Random.Range(0,1f)).SetEase(Ease.Linear);
                level_p1.DOMoveX(3, speed1 * 1).SetRelative().SetLoops(10000, LoopType.Yoyo).SetDelay(Random.Range(0, 1f)).SetEase(Ease.Linear);
                level_g.DOMoveX(2, speed1).SetRelative().SetLoops(10000, LoopType.Yoyo).SetDelay(Random.Range(0, 1f)).SetEase(Ease.Linear);
                Sound.instance.sound_bc(62, false);
                break;
            case 4:
                if (Chapter.haveRecord("lenght")&&!Chapter.haveRecord("g1ok"))
                {
                    showTipBt(3);
                }
                Transform level_p4 = level.transform.FindChild("p1");
                Transform level_g1 = level.transform.FindChild("g1");
                // DOScaleX sets an absolute scale of 530 and back, endlessly.
                level_p4.DOScaleX(530, 1).SetLoops(10000, LoopType.Yoyo);
                Sound.instance.sound_bc(63, false);
                break;
            case 5:
                if (Chapter.haveRecord("p6Die"))
                {
                    showTipBt(4);
                }
                // Level 5 hides the "hide" item of the end screen.
                Transform pass_p = Gui0.instance.endObj.transform.FindChild("endBc").FindChild("hide");
                pass_p.gameObject.SetActive(false);
                Transform p4_0 = level.transform.FindChild("p4");
                p4_0.position = new Vector2(-InputManager0.xBound, 2.4f);
                for (int i = 1; i < 4; i++)
                {
                    // Moves the p0 of g1, g2 and g3 by 1.2 units and back, each with its own
                    // random start.
                    Transform g_i = level.transform.FindChild("g" + i).FindChild("p0");
                    g_i.DOMoveX(1.2f, 0.9f).SetRelative().SetLoops(10000, LoopType.Yoyo).SetDelay(Random.Range(0f, 1f)).SetEase(Ease.Linear);
                }
                Sound.instance.sound_bc(14, false);
                break;
            case 6:
                // The spike drops after 10 s on a first visit and after 1.2 s once "lau0" is
                // recorded.
                float bian_time = 10;
                if (Chapter.haveRecord("lau0"))
                {//双重保险
                    bian_time = 1.2f;
                }
                delay_do(() => { downBian_l6(level.transform.FindChild("p0")); }, bian_time);
                Sound.instance.sound_bc(55, false);
                break;
            case 7:
                if (Chapter.haveRecord("g1Down"))                
                {
                    showTipBt(7);
                }
                #region 短剑动作
                tr = level.transform.FindChild("bars");
                for (int i = 0; i < tr.childCount; i++)
                {
                    float de_lenn = Random.Range(0.4f, 0.8f);
                    de_lenn = 1;
                    float delay = Random.Range(0f, 2f);
                    delay = i;
                    Transform bar = tr.GetChild(i);
                    float bar_we = 0.8f;
                    // Bars sit 0.8 apart and each scales to 64 in x over 1 s and back, starting i
                    // seconds late, e.g. bar 2 sits at x 1.6 and starts at 2 s.
                    bar.localPosition = new Vector2(i * bar_we, 0);
                    bar.DOScaleX(80 * bar_we, de_lenn).SetLoops(10000, LoopType.Yoyo).SetDelay(delay).OnUpdate(() =>
                    {
                        if (state == States.end)//终结动画
                        {

                            bar.DOKill();
                        }
                    });
                }
                #endregion
                Sound.instance.sound_bc(56, false);
                break;
            case 8://内购
                if (Chapter.haveRecord("said0") && Chapter.haveRecord("said1") && Chapter.haveRecord("said2") && Chapter.haveRecord("said3"))                
                {
                    showTipBt(5);
                }
                Sound.instance.sound_bc(57, false);
                InputManager0.lockScreen(2);
                // Once "lau0" is recorded, the menu opens 1 s after the level starts.
                if (Chapter.haveRecord("lau0"))
                {
                    delay_do(() =>
                    {
                        showMenu_l8();
                    }, 1);
                }
                Transform iap = level.transform.FindChild("Canvas").FindChild("iap");
                foreach (Transform child in iap)
                {
                    GameObject child_obj = child.gameObject;
                    // child_obj is a per-item local so each listener passes its own button to
                    // InputManager0.
                    child.GetComponent<Button>().onClick.AddListener(delegate () { InputManager0.instance.OnButtonDown(child_obj); });
                }
                break;
            case 9:
                if (Chapter.haveRecord("banner1"))
                {
                    // After "banner1", book1 falls under physics and the second BoxCollider2D of
                    // book is turned off.
                    instance.player.getLevelObj("book1").GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;//掉落物体
                    instance.player.getLevelObj("book").GetComponents<BoxCollider2D>()[1].enabled = false;//左边的框不需要了
                }else if (Chapter.haveRecord("buybook"))
                {
                    showTipBt( 6);//提示书店之类
                }
                btsShow(1, false);
                // Plays sound0_l9 from 1 s and every 2 s after that; the method cancels itself
                // once the state is end.
                InvokeRepeating("sound0_l9", 1, 2);
                Transform bannerCav = level.transform.FindChild("bannerCav");
                foreach (Transform child in bannerCav)
                {
                    GameObject child_obj = child.gameObject;
                    child.GetComponent<Button>().onClick.AddListener(delegate () { InputManager0.instance.OnButtonDown(child_obj); });
                }
                Sound.instance.sound_bc(58, false);
                break;
            case 10:
                if (Chapter.haveRecord("lau0"))
                {
                    level.transform.FindChild("man_rec").gameObject.SetActive(false);
                    level.transform.FindChild("bc").gameObject.SetActive(false);
                    level.transform.FindChild("man").gameObject.SetActive(true);
                    // One second in, facing right kills the player. Before "lau3" is recorded,
                    // lau3 is played, the player is then turned right and dies 0.5 s after the
                    // dialogue; after it is recorded, the level 10 check in FixedUpdate is armed.
                    delay_do(() =>
                    {
                        if (player.transform.localScale.x > 0)
                        {
                            playerDie();
                        }
                        else if (!Chapter.haveRecord("lau3"))
                        {
                            InputManager0.lockScreen(1000);
                            Transform lau3 = level.transform.FindChild("lau3");
                            lau3.name += "p";
                            showSaid(lau3);
                            delay_do(() =>
                            {
                                player.transform.localScale = new Vector2(playerSca, playerSca);
                            }, getSaidTime(lau3));
                            delay_do(() => { playerDie(); }, getSaidTime(lau3) + 0.5f);
                        }
                        else
                        {
                            a_l10 = true;
                            Sound.instance.sound_bc(60, false);
                        }
                    }, 1);
                }
                break;
            case 11:
                if (levelNo == 11) Sound.instance.sound_bc(59, false);
                showSaid(level.transform.FindChild("lau0"),true);
                break;
            case 12:
            case 13:
                showSaid(level.transform.FindChild("lau0"), true);//显示后接一片说明
                break;
            case 14:
                // Ending timeline: the cloud drifts for 20 s, lau0 starts at 4 s, m1 then shows
                // for 3 s, then bc and lau1 appear, and 8 s after lau1's sound showEndPic runs.
                InputManager0.lockScreen(1000);
                level.transform.FindChild("cloud").DOMoveX(-20, 20).SetEase(Ease.Linear);
                Sound.instance.soundAt(44);
                delay_do(() => {
                    Transform lau0_14 = level.transform.FindChild("lau0");
                    showSaid(lau0_14, true);//显示后接一片说明
                    delay_do(()=> {
                        GameObject m1 = player.getLevelObj("m1");
                        m1.SetActive(true);
                        Sound.instance.soundAt(45);
                        delay_do(() =>
                        {
                            level.transform.FindChild("bc").gameObject.SetActive(true);
                            m1.SetActive(false);
                            Transform lau1_14 = level.transform.FindChild("lau1");
                            showSaid(lau1_14, true);
                            delay_do(() =>
                            {
                                Sound.instance.soundAt(18);
                                delay_do(() => { instance.showEndPic(); }, 8);
                            }, getSaidTime(lau1_14));
                        }, 3);
                    }, getSaidTime(lau0_14));
                }, 4);
                break;
        }
    }
    #endregion
    #region 49行 - 进入大厅菜单动画
    /// <summary>
    /// state other stops the edge checks and turns off the control buttons. Listeners are added to
    /// each menu button, p1 drops to local y 0 over 2 s with a bounce, and input is locked for
    /// those 2 s and released again when the drop ends.
    /// </summary>
    public void showMenu_l8()
    {
        menu_tag = 0;
        state = States.other;
        btsEnable(false);
        Debug.Log("show Menul8");
        Transform p1 = player.getLevelObj("Canvas").transform.FindChild("p1");
        #region 绑定点击事件
        foreach (Transform child in p1)
        {
            GameObject child_obj = child.gameObject;
            child.GetComponent<Button>().onClick.AddListener(delegate () { InputManager0.instance.OnButtonDown(child_obj); });
        }
    #endregion
    float speed = 2;
        p1.DOLocalMoveY(-0, speed).SetEase(Ease.OutBounce).OnComplete(() =>
        {
            InputManager0.lockScreen(0);
        });
        delay_do(() => { Sound.instance.soundAt(21, 0.5f); }, 0.5f);
        InputManager0.lockScreen(speed);
    }
    #endregion
    #region 53行 - 横板游戏自转处理
    void sound_l7()
    {
        Sound.instance.soundAt(20, 0.5f);
    }
    #endregion
    #region 55行 - 气球剑
    /// <summary>
    /// Lowers tr to y -0.76 over t seconds; 1 s later, if the player is within 0.5 units of it in
    /// x, it drops further to -1.7 in 0.2 s.
    /// </summary>
    public void downBian_l6(Transform tr, float t = 0.3f)
    {
        tr.DOMoveY(-0.76f, t).SetEase(Ease.Linear).OnComplete(() =>
        {
        });
        Game0.delay_do(() =>
        {//表面无效果隐藏一边
            float di_x = Mathf.Abs(player.transform.position.x - tr.position.x);
            if (di_x < 0.5f) tr.DOMoveY(-1.7f, 0.2f);
        }, 1);
    }
    #endregion
    #region 56行 - 彩色剑
    public void showMan_l8(GameObject lau)
    {
        lau.SetActive(true);
        Sound.instance.soundAt(39, 0.5f);
    }
    #endregion
    #region 57行 - 乒乓球盒墙

    /// <summary>
    ///  获得显示台词的时间
    /// </summary>
    /// <param name="lau_par">对象父对象</param>
    /// <param name="len">对象个数长度，-1：计算父对象长度</param>
    /// <returns></returns>
    public float getSaidTime(Transform lau_par, int len = -1)
    {
        // Adds up the times of the first len lines, or all lines for -1; e.g. lines of 10, 20 and
        // 5 characters at default timing give 2.2 + 3.2 + 1.7 = 7.1 s.
        float said_time = 0;
        if (len == -1) len = lau_par.childCount;
        for (int i = 0; i < len; i++)
        {
            Transform tr = lau_par.GetChild(i);
            said_time += getSaidTime_single(tr);
        }
        return said_time;
    }
    /// <summary>
    /// 获得说话时间,说话总时间=隐藏时间*2+字母显示时间
    /// </summary>
    /// <param name="tr"> 说话父物体</param>
    /// <returns></returns>
    float getSaidTime_single(Transform tr)
    {
        // Reads the TextMesh of the line's first child, so a line of 10 characters takes 10 * 0.1
        // + 0.6 * 2 = 2.2 s by default.
        int dl = tr.GetChild(0).GetComponent<TextMesh>().text.Length;
        float said_time = dl * singleLetterTime;
        return said_time + dialogShowTime * 2;
    }
    /// <summary>
    /// 播放笑声
    /// </summary>
    /// <param name="de_time">延迟时间</param>
    public void smile(float de_time = 0)
    {
        // A delay of 0 laughs at once; otherwise the laugh is scheduled with delay_do.
        int sound_index = Random.Range(0, 2);
        if (de_time != 0)
        {
            delay_do(() =>
            {
                Sound.instance.soundAt(27 + sound_index, 0.5f, 1);
            }, de_time);
        }
        else
        {
            Sound.instance.soundAt(27 + sound_index, 0.5f, 1);
        }
    }

    /// <summary>
    /// 结局游戏列表逐个出现
    /// </summary>
    public void showEndGames_str()
    {
        // Shows the children of end_pic/games one per second, each growing in y to its x scale
        // with a sound; last + 1 seconds in, input is released and the state becomes end.
        GameObject games = player.getLevelObj("end_pic/games");
        for (int last = games.transform.childCount - 1, i = 0; i <= last; i++)
        {
            Transform game_tr = games.transform.GetChild(i);
            game_tr.gameObject.SetActive(true);
            float sca_x = game_tr.localScale.x;
            game_tr.DOScaleY(sca_x, 1).SetEase(Ease.OutElastic).SetDelay(i).OnStart(() =>
            {
                Sound.instance.soundAt(38, 0.5f, 1);
            });
            delay_do(() =>
            {
                InputManager0.lockScreen(0);
                state = States.end;
            }, last + 1);
        }
    }

    /// <summary>
    /// 显示章节结局图，台词结束后返回章节界面
    /// </summary>
    public void showEndPic()
    {
        // Marks the chapter as complete and slows the dialogue timing, then loads the "Chapter"
        // scene 2 s after the ending dialogue.
        PlayerPrefs.SetInt("chapter" + Chapter.selectChapter, 1);
        Debug.Log("show endPic");
        GameObject end_pic = player.getLevelObj("end_pic");
        end_pic.SetActive(true);
        Transform lau = end_pic.transform.FindChild("lau");
        dialogShowTime = 1;
        singleLetterTime = 0.3f;
        showSaid(lau, true);
        delay_do(() =>
        {
            StartCoroutine(Game.LoadSceneAsync("Chapter", 0));
        }, getSaidTime(lau) + 2);
    }

    /// <summary>
    /// Level 9's own ending: adds a pass, counts a death with no killer (level count only), shows
    /// the end info and the death animation, and shows bannerCav 1 s later; the state is not
    /// changed here.
    /// </summary>
    public void over_l9()
    {
        passNo++;
        dieNoRecord(null);
        Gui0.instance.showEndInfo();
        playerAni("die");
        InputManager0.setLayerMask("end");
        delay_do(() =>
        {
            player.getLevelObj("bannerCav").SetActive(true);
        }, 1);
    }

    /// <summary>
    /// Repeats while InvokeRepeating runs it, sounding only while playing and cancelling itself at
    /// end.
    /// </summary>
    void sound0_l9()
    {
        if (state == States.playing) Sound.instance.soundAt(22, 0.5f);
        if (state == States.end) CancelInvoke("sound0_l9");
    }
    #endregion
   #region 58行 - 厨等操作里程和线程

    public void man_l10()
    {
        // Earlier tweens on the figure are killed first, so the new elastic loop does not fight
        // them.
        Transform li_0 = player.getLevelObj("man").transform.GetChild(0);
        li_0.DOKill();
        li_0.DOScaleY(1, 2).SetEase(Ease.OutElastic).SetLoops(1000, LoopType.Restart);
    }
    #endregion
    #endregion
    #region 工具函数

    /// <summary>
    /// 设置物体显示
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="de_time">延迟时间</param>
    public void activeObj(GameObject obj, float de_time)
    {
        // A delay of 0 activates the object at once.
        if (de_time != 0)
        {
            delay_do(delegate () { obj.SetActive(true); }, de_time);
        }
        else
        {
            obj.SetActive(true);
        }
    }
    /// <summary>
    /// 显示台词
    /// </summary>
    /// <param name="obj">台词父物体</param>
    /// <param name="isSaid">已显示过也再次显示</param>
    /// <returns></returns>
    public bool showSaid(Transform obj, bool isSaid = false)
    {
        // Without isSaid, a line already recorded under its name is skipped and false is returned.
        // Input is locked for the dialogue only when it lasts longer than the lock already
        // running.
        if (!isSaid && Chapter.haveRecord(obj.name)) return false;
        Chapter.record(obj.name);
        //按时间出图
        StartCoroutine(showSaid_1(obj));
        float delay = getSaidTime(obj);
        if (delay > InputManager0.getLockTime_second())
        {
            InputManager0.lockScreen(delay);
        }
        return true;
    }

    /// <summary>
    /// Shows each child line in turn: fade in over dialogShowTime, hold for characters times
    /// singleLetterTime, fade out, then wait the full line time before the next. The parent is
    /// destroyed after the last line.
    /// </summary>
    IEnumerator showSaid_1(Transform lau_par)
    {
        int index = 0; int len = lau_par.childCount;//子物体个数
        while (index < len)
        {//遍历每个说话
            Transform tr = lau_par.GetChild(index);
            tr.gameObject.SetActive(true);//显示每句台词
            float said_time = getSaidTime_single(tr);//获得说话总时间
            float keep_time = said_time - 2 * dialogShowTime; // 台词保持时间
            Vector2 bc_pt = tr.GetChild(1).localPosition;
            Transform tex_tr = tr.GetChild(0);
            //提升前层级
            tex_tr.Translate(0, 0, -0.4f);
            tex_tr.localScale = new Vector2(0.12f, 0.12f);
            tr.GetChild(1).Translate(0, 0, -0.2f);
            TextMesh tex = tex_tr.GetComponent<TextMesh>();
            int end_index = tex.text.Length - 1;
            int nob = tex.text.LastIndexOf(" ");
            // When a line ends in a space, a laugh is timed for when the reveal reaches it, e.g.
            // "abc " gives 3 * 0.1 = 0.3 s.
            if (nob == end_index)
            {
                smile(nob * singleLetterTime);
            }
            foreach (Transform obj in tr)
            {
                obj.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0);
                obj.GetComponent<Renderer>().material.DOFade(1, dialogShowTime);
                // The fade-out starts after the fade-in and the hold, so it ends exactly at the
                // line's total time.
                obj.GetComponent<Renderer>().material.DOFade(0, dialogShowTime).SetDelay(keep_time + dialogShowTime);
            }
            index++;
            yield return new WaitForSeconds(said_time);
        }
        // Unity's null check skips the destroy if the parent was already destroyed, e.g. with its
        // level.
        if (lau_par) Destroy(lau_par.gameObject);//y移除该类实例

    }

    public int getPassNoAbs()
    {
        return Mathf.Abs(passNo);
    }

    /// <summary>
    /// Badges are checked in order, and the first match not yet earned is the only one awarded on
    /// this death; an earned badge is skipped so the later ones can still be reached.
    /// </summary>
    private bool isHaveMask(int type = 0)
    {
        switch (type)
        {
            case 0:
                // Only badges not yet earned are tested, so with all earned the call returns false
                // and showLost runs.
                if (haveMash(2) && PlayerPrefs.GetInt("ding") >= 30) return showMask(2);
                if (haveMash(4) && PlayerPrefs.GetInt("xian") >= 20) return showMask(4);
                if (haveMash(6) && getLevelDieNo() >= 50) return showMask(6);
                if (haveMash(7) && getPassNoAbs() >= 500) return showMask(7);
                if (haveMash(8) && getPassNoAbs() >= 1000) return showMask(8);
                if (haveMash(12) && PlayerPrefs.GetInt("bian") >= 50) return showMask(12);
                if (haveMash(17) && PlayerPrefs.GetInt("wang") >= 100) return showMask(17);
                // Time.time counts seconds since the app started, so this needs one hour in the
                // current session.
                if (haveMash(18) && Time.time >= 3600) return showMask(18);
                if (haveMash(19) && getPlayDay() >= 10) return showMask(19);
                if (haveMash(20) && getPlayDay() >= 30) return showMask(20);
                switch (levelNo)
                {
                    case 0:
                        // Exactly 15 deaths on level 0, counting the one just recorded.
                        if (PlayerPrefs.GetInt("dieNo_l0")==15) return showMask(0);break;
                }
                break;
            case 1:
                break;
        }

        return false;
    }
    #endregion
}
