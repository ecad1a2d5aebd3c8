/*
 * Drives the chapter and level select screen and keeps level progress in PlayerPrefs. Start
 * reports the sum of best scores. If keys "chapter0" to "chapter3" all exist, it fades to the End
 * scene; otherwise it builds the UI, restoring the saved chapter page and colouring each level
 * button open or closed from its "levelNob_" count. Clicking a level sets selectLevel, swaps the
 * per-level record key through "pre_level", and fades into scene "Game" plus (chapter+1). The
 * static record helpers and passNextLevel all use the key "chapter_level" built from selectChapter
 * and selectLevel, so both must be set first. lockTime counts FixedUpdate steps that block input
 * during transitions.
 */
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.UI;

public class Chapter : MonoBehaviour
{
    /// <summary>
    /// Each channel is 220/255, the same grey as open_col.
    /// </summary>
    public static Color cam_col = new Color(0.8627451f, 0.8627451f, 0.8627451f, 1f);
    public Transform cav;

    public static int ad_inv = 7;
    public static float showWhite_time = 1f;
    public static float screen_rate;
    public Transform chapters_obj;
    private Color open_col = new Color(200.0f / 255, 200.0f / 255, 200.0f / 255, 1);
    private Color close_col = new Color(150.0f / 255, 150.0f / 255, 150.0f / 255, 1);
    /// <summary>
    /// Four chapter rows of eleven names each, so a chapter's "levels" container must not hold more
    /// than eleven buttons.
    /// </summary>
    private static string[,] levelName = { { "大嘴","恶人谷","上芳谷","弹簧君","黑粗条","台阶","粪青","勇往直前","拿命","女生澡堂","如花" },
        { "曹操","月光宝盒","姜太公","屌哥","牛人","西游篇","死蠢","大嘴" ,"大嘴","大嘴","大嘴"},
        { "基佬","赤壁","上海滩","草泥马","功夫","青山","福尔摩斯","大嘴" ,"大嘴","大嘴","大嘴"},
        {"神座","包黑子","葫芦娃","创世纪","2郎神","有钱大晒","喵星球" ,"大嘴","大嘴","大嘴","大嘴"} };
    public static int selectLevel = 0;
    public static int selectChapter = 0;
    public GameObject next_obj;
    public GameObject pre_obj;

    /// <summary>
    /// Horizontal spacing of chapter pages, so chapter n is shown with the container at x =
    /// -n*1100; chapter 2 gives -2200.
    /// </summary>
    const int move_inv = 1100;

    /// <summary>
    /// Index of the last chapter, at which FixedUpdate hides the next button.
    /// </summary>
    const int chapter_no = 3;

    private float lockTime;

    void Start()
    {
        Time.timeScale = 1;
        Game.screenDir(true);
        screen_rate = (float)Screen.width / Screen.height;
        Camera.main.backgroundColor = cam_col;
        // The flash overlay starts fully transparent and is later faded in to cover scene changes.
        cav.FindChild("flash").GetComponent<Image>().color = new Color(cam_col.r, cam_col.g, cam_col.b, 0f);
        reportScore();
        if (allPass())
        {
            //show all pass
            Transform flash = cav.FindChild("flash");
            flash.GetComponent<Image>().color = new Color(0,0,0, 0f);
            // 1000 seconds becomes 50000 steps, so input stays blocked while the End scene loads.
            setLockTime(1000f);
            flash.GetComponent<Graphic>().DOFade(1, 2).OnComplete(delegate
            {
                StartCoroutine(Game.LoadSceneAsync("End", 0));
            });
            return;
        }

        setUi();

        delay_do(delegate
        {
            Sound.instance.sound_bc(2, false);
        }, 0.3f);
    }

    private void setSound()
    {
        bool sound_status = (PlayerPrefs.GetInt("sound") == 0);
        cav.FindChild("playingSet/sound").GetChild(0).gameObject.SetActive(sound_status);
    }

    /// <summary>
    /// 是否出现雨
    /// </summary>
    private void setRain()
    {
        bool isShow = UnityEngine.Random.Range(0, 2) != 0;
        if (isShow)
        {
            Instantiate(Resources.Load("rain"));
        }
    }


    private void setUi()
    {
        setSound();
        setRain();

        Transform tr = cav.FindChild("playingSet");
        float cav_width = cav.GetComponent<RectTransform>().rect.width / 2;
        tr.localPosition = new Vector2(-cav_width, tr.localPosition.y);

        // A missing key gives 0, so the first visit opens on chapter 0.
        selectChapter = PlayerPrefs.GetInt("chapter");
        chapters_obj.localPosition = new Vector2(-selectChapter * move_inv, 0);

        for (int ch = 0; ch < 4; ch++)
        {
            setChapterItem(ch);
        }
    }

    public static bool isChina()
    {
        SystemLanguage systemLanguage = Application.systemLanguage;
        if (systemLanguage == SystemLanguage.Chinese || systemLanguage == SystemLanguage.ChineseSimplified || systemLanguage == SystemLanguage.ChineseTraditional)
        {
            return true;
        }
        return false;
    }

    public static void showShare()
    {
        string img = Application.streamingAssetsPath + "/shareImg.png";
        if (isChina())
        {
            SharePluginiOS.share(0, Game.getShare_text(), img, Game.getAppUrl_str());
        }
        else {
            SharePluginiOS.share(1, Game.getShare_text(), img, Game.getAppUrl_str());
        }
    }

    /// <summary>
    /// Only checks that each key exists; the stored values are not read.
    /// </summary>
    private bool allPass()
    {
        for (int i = 0; i < 4; i++)
        {
            if (!PlayerPrefs.HasKey("chapter" + i))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Sums keys "best1" to "best4"; a missing key adds 0.
    /// </summary>
    private void reportScore()
    {
        int sum = 0;
        for (int i = 1; i <= 4; i++)
        {
            sum = sum + PlayerPrefs.GetInt("best" + i);
        }
        GameCenter.instance.ReportScore("bzAll", sum);
        Debug.Log("report score=" + sum);
    }


    /// <summary>
    /// Buttons at index levelNob and above are renamed "-1" so buttonDown ignores them. Open
    /// buttons keep their names, which buttonDown reads as 1-based level numbers. With levelNob 3,
    /// buttons 0 to 2 are open and 3 onward are closed.
    /// </summary>
    private void setChapterItem(int chapter)
    {
        int levelNob = getLevelNob(chapter);

        Transform levles = chapters_obj.FindChild(chapter + "").FindChild("levels");
        int levles_n = levles.childCount;
        for (int i = 0; i < levles_n; i++)
        {
            Transform level_f = levles.GetChild(i);
            level_f.GetChild(1).GetChild(0).GetComponent<Text>().text = levelName[chapter, i];
            if (i < levelNob)
            {
                level_f.GetComponent<Image>().color = open_col;
            }
            else
            {
                level_f.name = "-1";
                level_f.GetComponent<Image>().color = close_col;
                level_f.GetChild(0).GetComponent<Text>().color = Color.black;
                level_f.GetChild(1).GetChild(0).GetComponent<Text>().color = Color.black;
            }
        }
    }

    public void delay_do(TweenCallback func, float de_time)
    {
        // A relative move of 0 changes nothing, so this acts only as a timer that calls func after
        // de_time seconds.
        transform.DOMoveX(0, de_time, false).SetRelative().OnComplete(func);
    }

    public static string getLevelName()
    {
        // With selectChapter 1 and selectLevel 2 this gives "3-" followed by levelName[1,2].
        return (selectLevel + 1) + "-" + levelName[selectChapter, selectLevel];
    }

    private static string getLevelKey()
    {
        // With selectChapter 1 and selectLevel 2 this gives "1_2".
        return selectChapter + "_" + selectLevel;
    }

    public static void record(string name)
    {
        /*
         *    记录小关卡数据
         */
        string key = getLevelKey();
        // Names are joined with commas, so recording "a" then "b" stores "a,b". A name the stored
        // string already contains is skipped.
        if (PlayerPrefs.HasKey(key))
        {
            string record_str = PlayerPrefs.GetString(key);
            if (record_str.Contains(name))
            {
                Debug.Log("record warn:" + name);
                return;
            }
            record_str += ",";
            record_str += name;
            PlayerPrefs.SetString(key, record_str);
        }
        else
        {
            PlayerPrefs.SetString(key, name);
        }
    }

    public static bool haveRecord(string name)
    {
        string key = getLevelKey();
        if (!PlayerPrefs.HasKey(key))
        {
            return false;
        }
        string record_str = PlayerPrefs.GetString(key);
        // Matches by substring containment within the whole comma-joined string.
        if (record_str.Contains(name))
        {
            return true;
        }
        return false;
    }

    private static void clearPreRecord()
    {
        string pre = getPreLevel();
        if (PlayerPrefs.HasKey(pre))
        {
            PlayerPrefs.DeleteKey(pre);
        }
        else
        {
            Debug.Log("clear prekey err:" + pre);
        }
    }

    public static void clearRecord()
    {
        string key = getLevelKey();
        if (PlayerPrefs.HasKey(key))
        {
            PlayerPrefs.DeleteKey(key);
        }
        else
        {
            Debug.Log("clear key err:" + key);
        }
    }

    /// <summary>
    /// Choosing a different level from the stored pre_level deletes the old level's records and
    /// makes the new key current. Reselecting the same level keeps its records.
    /// </summary>
    private void isSelectSameLevel()
    {
        string pre = getPreLevel();
        string key = getLevelKey();
        if (key.Equals(pre))
        {
            return;
        }
        clearPreRecord();
        setPreLevel();
    }

    private static string getPreLevel()
    {
        // The default of a single space never equals a real "c_l" key, so the first selection
        // always counts as a new level.
        return PlayerPrefs.GetString("pre_level", " ");
    }

    private static void setPreLevel()
    {
        PlayerPrefs.SetString("pre_level", getLevelKey());
    }

    public static int getLevelNob(int chapter)
    {
        // A missing key gives 1, so the first level of each chapter is always open.
        return PlayerPrefs.GetInt("levelNob_" + chapter, 1);
    }

    public static void passNextLevel()
    {
        // Chapter 0 has 11 levels and every other chapter has 7.
        int levelMaxNo = (selectChapter == 0) ? 11 : 7;

        int levelNob = getLevelNob(selectChapter);
        int levelIndex = levelNob - 1;
        // Only finishing the highest unlocked level opens another. Replaying an earlier one
        // opens nothing.
        if (selectLevel == levelIndex && levelNob < levelMaxNo)
        {
            levelNob = levelNob + 1;
            PlayerPrefs.SetInt("levelNob_" + selectChapter, levelNob);
            Debug.Log("pass next level:" + levelNob);
        }
        else if (selectLevel >= levelIndex)
        {
            return;
        }

        // The finished level's records are dropped and pre_level moves to the next level.
        clearPreRecord();
        selectLevel++;
        setPreLevel();
    }

    private void showWhite()
    {
        // Chapter index 3 calls Game.screenDir(false) before its scene loads.
        if (selectChapter == 3)
        {
            Game.screenDir(false);
        }

        Transform flash = cav.FindChild("flash");
        flash.GetComponent<Graphic>().DOFade(1f, 0.3f).OnComplete(delegate
        {
            flash.GetChild(0).gameObject.SetActive(true);
            StartCoroutine(Game.LoadSceneAsync("Game" + (selectChapter + 1), 0));
        });
    }

    public void buttonDown(GameObject obj)
    {
        if (lockTime > 0)
        {
            return;
        }
        // Level buttons carry their 1-based number as their name; closed ones are named "-1".
        if (obj.tag == "level")
        {
            int levelNo = int.Parse(obj.name);
            if (levelNo < 0)
            {
                return;
            }
            selectLevel = levelNo - 1;
            isSelectSameLevel();
            PlayerPrefs.SetInt("chapter", selectChapter);
            showWhite();
            // 10 seconds becomes 500 steps, which blocks repeat clicks during the fade and scene
            // load.
            setLockTime(10);
            Sound.instance.soundAt(1, 0.5f, 0);
            return;
        }

        switch (obj.name)
        {
            case "back":
                StartCoroutine(Game.LoadSceneAsync("Main", 0));
                setLockTime(10);
                break;
            case "next":
                obj.transform.DORotate(new Vector3(0, 0, 360), 0.5f, RotateMode.LocalAxisAdd);
                turnPage(1);
                break;
            case "pre":
                obj.transform.DORotate(new Vector3(0, 0, -360), 0.5f, RotateMode.LocalAxisAdd);
                turnPage(-1);
                break;
            case "sound":
                GameObject jin = obj.transform.GetChild(0).gameObject;
                // The active child marks muted, matching setSound, which shows it when the "sound"
                // pref is 0.
                if (!jin.activeSelf)
                {
                    jin.SetActive(true);
                    Sound.instance.stopAllSound();
                }
                else
                {
                    jin.SetActive(false);
                    Sound.instance.openSound();
                    Sound.instance.sound_bc(2, false);
                }
                break;
            default:
                break;
        }
    }

    private void turnPage(int type)
    {
        float re_time = 0.5f;
        selectChapter = selectChapter + type;
        // Relative move of -1100 per page, the same spacing setUi uses to place the container.
        chapters_obj.DOLocalMoveX(-move_inv * type, re_time, false).SetRelative();
        Sound.instance.soundAt(0, 0.5f);
        setLockTime(re_time);
    }

    private void setLockTime(float sec)
    {
        // Converts seconds to FixedUpdate steps at 0.02 s each, so 0.5 s becomes 25 steps.
        lockTime = sec / 0.02f;
    }

    void FixedUpdate()
    {
        pre_obj.SetActive(true);
        next_obj.SetActive(true);
        // Hiding the arrows at chapters 0 and 3 keeps turnPage within that range.
        if (selectChapter == 0)
        {
            pre_obj.SetActive(false);
        }
        if (selectChapter == chapter_no)
        {
            next_obj.SetActive(false);
        }

        if (lockTime > 0)
        {
            lockTime--;
        }
    }
}
