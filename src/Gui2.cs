/*
 * Runs the UI for a level-based game: a one-time intro that types out a message before play, and
 * an end panel that slides in, reflects ad readiness and hands off to Game2 for ads and reloading.
 * One scene instance is published through a static property set in Start, so callers get null
 * before Start runs. showStart and hideEndInfo both ask Game2 to load level 0, and the intro
 * coroutine runs alongside that load.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class Gui2 : MonoBehaviour {
	private static Gui2 own;
	/// <summary>
	/// Returns null until Start assigns it; a second Gui2 in the scene would replace the first.
	/// </summary>
	static public Gui2 instance{ get { return own; } }
    void Start() {
		own = this;
	}
    public float h;
    bool shareShow = false;
    public GameObject endObj;
    public Text start_text;
	public GameObject uiCanvas;
    /// <summary>
    /// Searches only direct children of uiCanvas; if no child has that name, FindChild returns null
    /// and reading .gameObject throws.
    /// </summary>
    public GameObject getUiComponent(string name){
        return uiCanvas.transform.FindChild(name).gameObject;
    }
    private void showHelp1()
    {
        // GetInt without a default returns 0 for a missing key, so the panel shows until "help1"
        // is set to 1.
        if (PlayerPrefs.GetInt("help1") == 1) { return; }

        Transform help1 = getUiComponent("help").transform.FindChild("info1");
        help1.gameObject.SetActive(true);
        help1.DOLocalMoveX(0, 2).SetEase(Ease.OutBack);
    }

    IEnumerator startStr()
    {
        string info = "“蠢蠢人生大冒险”也没阻止你前来送死么？"
                + "\n（这句话怎么这么熟）既然你这么有信心，"
                + "\n好吧！蠢蠢决定跟你疯下去，跟你来一炮"
                + "\n不是冒险的冒险。。。";

        int strLen = info.Length;
        Debug.Log("startStr len=" + strLen);
        int len = 0;

        while (true)
        {
            // Reveals two characters per 0.2-second step. The len < strLen check keeps Substring
            // in range: with length 5 it shows 2, then 4, then len 6 takes the else branch and
            // shows all of it.
            len += 2;
            if (len < strLen)
            {
                start_text.text = info.Substring(0, len);

                Sound.instance.soundAt(24, 0.5f, 0, true);
                yield return new WaitForSeconds(0.2f);
            }
            else
            {
                start_text.text = info;
                start_text.transform.parent.FindChild("title").DOScaleY(1, 2).SetEase(Ease.OutElastic);
                Sound.instance.soundAt(27, 0.5f, 0, true);
                break;
            }
        }
    }
    public void showStart() {
        // The "help" flag is written before the intro is shown, so leaving mid-intro still skips
        // it next time; Game.test bypasses it entirely.
        if (!Game.test && PlayerPrefs.GetInt("help", 0) == 0)
        {
            PlayerPrefs.SetInt("help", 1);
            GameObject help= getUiComponent("help").transform.FindChild ("info").gameObject;
            help.SetActive(true);
            StartCoroutine(startStr());
            // After 10 seconds the panel slides off to the left and is destroyed; the level load
            // below does not wait for this.
            Game2.delay_do(() =>
            {
                help.transform.DOLocalMoveX(-1200, 1).SetEase(Ease.Linear).OnComplete(() =>
                {
                    Destroy(help);
                });
            }, 10);
        }
        Game2.instance.loadLevel(0);
	}
	public void showEndInfo(){
        endObj.SetActive(true);

        Transform reStart = endObj.transform.FindChild("reStart");
        Transform tips = endObj.transform.FindChild("tips");
        tips.gameObject.SetActive(true);
        // The tips image is fully opaque when an ad is ready and drops to 0.3 alpha otherwise.
        if (Advertisement.IsReady())
        {
            tips.GetComponent<Image>().color = Color.white;
        }
        else
        {
            tips.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.3f);
        }
        float dur = 1f;
        // showAd runs only after the one-second slide-in, and input is locked for that same
        // second.
        endObj.transform.DOLocalMoveX(0, dur).SetEase(Ease.InSine).OnComplete(() =>
        {
            Game2.instance.showAd();
        });

        InputManager2.lockScreen(dur);

        Transform gc = endObj.transform.FindChild("gameCenter");
        Transform rate = endObj.transform.FindChild("rate");
        Transform share = endObj.transform.FindChild("share");

        rate.localPosition = new Vector2(0, 0);
        gc.gameObject.SetActive(false);
        share.gameObject.SetActive(false);

    }
    public void hideEndInfo(bool isRedo=true){
        float dur = 1;
        // With isRedo false the panel only slides out to x 1400 and no level is loaded.
        endObj.transform.DOLocalMoveX(1400, dur).SetEase(Ease.OutSine);
        if (isRedo)
        {
            Game2.instance.loadLevel(0);
        }
        
        InputManager2.lockScreen(dur);
    }
	public void showGameCenter(){
	}
	public void hideGameCenter(){
    }

	public void buttonDown(Transform button){
		// Each press scales by 0.8 from the current scale, so two presses leave 0.64 of the
		// original.
		button.localScale = button.localScale * 0.8f;
	}


}
