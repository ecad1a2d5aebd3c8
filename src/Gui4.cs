/*
 * Runs the UI for Game4: screen brightness from an Android helper, a one-time intro, a win panel
 * and an end panel, each moved with DOTween and guarded by InputManager4 screen locks. Game4
 * supplies the canvas, level numbers and delayed actions. The intro defers loading level 0 until
 * it slides away; otherwise the level loads at once. Winning stops play and clears the current
 * level, hiding the win panel loads level 1, and hiding the end panel reloads level 0 after its
 * slide-out.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class Gui4 : MonoBehaviour {
	private static Gui4 own;
    static public Gui4 instance { get { return own; } }
    bool shareShow = false;
    public GameObject endObj;
    AndroidJavaObject jo;
    /// <summary>
    /// Returns 0 in the macOS editor. Elsewhere it creates the Java helper once, caches it in jo,
    /// and scales its integer result by 1/255, so 255 gives 1.0 and 128 gives about 0.502.
    /// </summary>
    public float getBright()
    {
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            return 0;
        }
        if (jo == null)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo0 = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo = new AndroidJavaObject("com.zqz.bz4.Tool", jo0);
        }
        float b = jo.Call<int>("bright");
        b /= 255f;
        return b;
    }
    void Start () {
        own = this;
        // Hides the game center button and shifts rate up 25 units to close the gap.
        Transform gc = endObj.transform.FindChild("gc");
        gc.gameObject.SetActive(false);
        Transform rate = endObj.transform.FindChild("rate");
        rate.Translate(new Vector2 (0, 25));
	}

    IEnumerator startStr()
    {
        string info = "经历了三次大冒险，蠢蠢得出了一个结论：地球人太危险了，我不能留在这里。"
            + "我要去喵星球，去找很傻很天真的喵星狗，我要进行一次。。。";

        int strLen = info.Length;
        Debug.Log("startStr len=" + strLen);
        // The text is looked up under Game4's canvas at start/str each time the coroutine starts.
        Text start_text = Game4.instance.cav.FindChild("start/str").GetComponent<Text>();
        int len = 0;

        while (true)
        {
            // Advances two characters per 0.2 seconds; the length check sends the last step to the
            // else branch, which shows the full string.
            len += 2;
            if (len < strLen)
            {
                start_text.text = info.Substring(0, len);

                Sound.instance.soundAt(5, 0.5f, 0, true);
                yield return new WaitForSeconds(0.2f);
            }
            else
            {
                start_text.text = info;
                start_text.transform.parent.FindChild("title").DOScaleY(1, 2).SetEase(Ease.OutElastic);
                Sound.instance.soundAt(6, 0.5f, 0, true);
                break;
            }
        }
    }
    public void showStart() {
        if (!Game.test && PlayerPrefs.GetInt("help", 0) == 0)
        {
            PlayerPrefs.SetInt("help", 1);
            GameObject start = Game4.instance.cav.FindChild("start").gameObject;
            start.SetActive(true);
            StartCoroutine(startStr());
            // Here the level loads only after the 10-second delay plus the one-second slide, which
            // is why input is locked for 11 seconds.
            Game4.delay_do(() =>
            {
                start.transform.DOLocalMoveX(-1200, 1).SetEase(Ease.Linear).OnComplete(() =>
                {
                    Game4.instance.loadLevel(0);
                    Destroy(start);
                });
            }, 10, true);
            InputManager4.lockScreen(11);
        }
        else
        {
            // When the intro is skipped, level 0 loads immediately.
            Game4.instance.loadLevel(0);
        }
	}
    public void hideWin()
    {
        Transform win = Game4.instance.cav.FindChild("win");
        // The panel slides up out of view and is deactivated after 0.5 seconds, while level 1 is
        // requested at once.
        win.DOLocalMoveY(1200, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
        {
            win.gameObject.SetActive(false);
        });
        InputManager4.lockScreen(0.5f);
        Game4.instance.loadLevel(1);
    }
    public void showWin()
    {
        Game4.instance.hideTipBt(true);
        // Kills tweens on the delay object's transform before switching state to end, so tweened
        // actions started on it do not fire after the win.
        Game4.delay_obj.transform.DOKill();
        Game4.state = Game4.States.end;
        Transform win = Game4.instance.cav.FindChild("win");
        win.gameObject.SetActive(true);
        float dur = 1f;
        // The bounce-in lasts two seconds, but the level object is destroyed after one and input
        // unlocks after 1.2.
        win.DOLocalMoveY(0, dur * 2).SetEase(Ease.OutBounce);
        Game4.delay_do(() =>
        {
            Destroy(Game4.instance.level_obj);
        }, dur, true);
        InputManager4.lockScreen(dur + 0.2f);
        Sound.instance.stopSound_bc();
        Sound.instance.soundAt(18, 0.5f, 0, true);
    }
    public void showEndInfo(){
        InputManager4.lockScreen(1.6f);
        Transform clear = endObj.transform.FindChild("clear");
        // The clear marker is shown only when levelNo is 5.
        if (Game4.instance.levelNo == 5)
        {
            clear.gameObject.SetActive(true);
        }
        else
        {
            clear.gameObject.SetActive(false);
        }
        // The level object is found by name and destroyed after the 1.5-second bounce; the
        // 1.6-second lock covers it.
        endObj.transform.DOLocalMoveY(0, 1.5f).SetEase(Ease.OutBounce).OnComplete(() =>
        {
            Destroy(GameObject.Find("level"));
        });

        Transform iq = endObj.transform.FindChild("iq");
        Transform ad = endObj.transform.FindChild("ad");
        ad.gameObject.SetActive(true);
        if (Advertisement.IsReady())
        {
            ad.GetComponent<Image>().color = Color.white;
        }
        else
        {
            ad.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.3f);
        }
        // Shows Game4's passNo after an "EQ: " label.
        iq.GetComponent<Text>().text = "EQ: "+Game4.instance.passNo;
    }
	public void hideEndInfo(bool isRedo=true){
        InputManager4.lockScreen(1f);
        // The reload waits for the slide-out; a leftover "level" object is logged as an error but
        // level 0 still loads.
        endObj.transform.DOLocalMoveY(1200, 1).OnComplete(() =>
        {
            if (isRedo)
            {
                if (GameObject.Find("level") != null)
                {
                    Debug.LogError("err");
                }
                Game4.instance.loadLevel(0);
            }
        });
    }
	public void showGameCenter(){
	}
	public void hideGameCenter(){
	}
}
