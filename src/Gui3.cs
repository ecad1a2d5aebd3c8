/*
 * Drives the UI for a level-based game tied to Game3: a one-time intro that types out a message
 * and pops in a title, and an end panel that shows ad readiness and triggers Game3's ad once it
 * has slid in. The scene instance is published through a static property assigned in Start.
 * showStart and hideEndInfo both hand control back to Game3 by loading level 0, and the typing
 * coroutine keeps running while that level loads.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class Gui3 : MonoBehaviour {
	private static Gui3 own;
	/// <summary>
	/// Null until Start runs; a later Gui3 instance would overwrite it.
	/// </summary>
	static public Gui3 instance{ get { return own; } }
    void Start() {
		own = this;
	}
    public float h;
    bool shareShow = false;
    public GameObject endObj;
    public Text start_text;
	public GameObject uiCanvas;
    /// <summary>
    /// Only direct children of uiCanvas are searched; a missing name makes the .gameObject access
    /// throw.
    /// </summary>
    public GameObject getUiComponent(string name){
        return uiCanvas.transform.FindChild(name).gameObject;
    }
    private void showHelp1()
    {
        if (PlayerPrefs.GetInt("help1") == 1) { return; }

        Transform help1 = getUiComponent("help").transform.FindChild("info1");
        help1.gameObject.SetActive(true);
        help1.DOLocalMoveX(0, 2).SetEase(Ease.OutBack);
    }

    IEnumerator startStr()
    {
        string info = "“蠢蠢纸片大冒险”也没阻止你前来送死么？"
                + "\n（这句话怎么这么熟）既然你这么有信心，"
                + "\n好吧！蠢蠢决定跟你疯下去，跟你来一炮"
                + "\n不是冒险的冒险。。。";

        int strLen = info.Length;
        Debug.Log("startStr len=" + strLen);
        int len = 0;

        while (true)
        {
            // Two characters appear every 0.2 seconds with a sound; once len reaches the full
            // length the whole string is shown and the loop ends, so Substring is never asked for
            // more than the string holds.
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
                // The sibling "title" under the same parent gets an elastic Y-scale tween once
                // typing completes.
                start_text.transform.parent.FindChild("title").DOScaleY(1, 2).SetEase(Ease.OutElastic);
                Sound.instance.soundAt(31, 0.5f, 0, true);
                break;
            }
        }
    }
        public void showStart() {
        // The intro appears at most once per stored "help" flag, which is set before showing;
        // Game.test skips it.
        if (!Game.test && PlayerPrefs.GetInt("help", 0) == 0)
        {
            PlayerPrefs.SetInt("help", 1);
            GameObject help= getUiComponent("help").transform.FindChild ("info").gameObject;
            help.SetActive(true);
            StartCoroutine(startStr());
            // After 10 seconds the intro panel slides left and is destroyed, while level 0 has
            // already been requested below.
            Game3.delay_do(() =>
            {
                help.transform.DOLocalMoveX(-1200, 1).SetEase(Ease.Linear).OnComplete(() =>
                {
                    Destroy(help);
                });
            }, 10);
        }
        Game3.instance.loadLevel(0);
	}
	public void showEndInfo(){
        endObj.SetActive(true);
        GameObject ad = endObj.transform.FindChild("ad").gameObject;
        ad.SetActive(true);
        // The "ad" image is opaque when an ad is ready and set to 0.3 alpha when not.
        if (Advertisement.IsReady())
        {
            ad.GetComponent<Image>().color = Color.white;
        }
        else
        {
            ad.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.3f);
        }
        float dur = 1f;
        // Uses the default ease; Game3.showAd waits for the one-second move to finish.
        endObj.transform.DOLocalMoveX(0, dur).OnComplete(() =>
        {
            Game3.instance.showAd();
        });

        InputManager3.lockScreen(dur);

        Transform gc = endObj.transform.FindChild("gameCenter");
        Transform rate = endObj.transform.FindChild("rate");
        Transform share = endObj.transform.FindChild("share");

        // Rate is centered while game center and share stay hidden.
        rate.localPosition = new Vector2(0f, 0f);
        gc.gameObject.SetActive(false);
        share.gameObject.SetActive(false);

    }	
	public void hideEndInfo(bool isRedo=true){
        // Unlike showEndInfo, hiding here does not lock input; with isRedo false it only slides
        // the panel out.
        endObj.transform.DOLocalMoveX(1400, 1);
        if (isRedo)
        {
            Game3.instance.loadLevel(0);
        }
    }
	public void showGameCenter(){
	}
	public void hideGameCenter(){
	}

	public void buttonDown(Transform button){
		button.localScale = button.localScale * 0.8f;
	}

}
