/*
 * Runs a tip interstitial for the fourth chapter in which each new touch in the lower half of the
 * screen moves a walker one step along y, turning at y = -9 and y = 2. Each arrival at the top
 * removes one random child of brain. Removing the last one lights the scene, and two seconds later
 * a tip panel chosen by Game4.getTip_index drops in. Tapping the panel or the back button fades to
 * white and loads the game scene, and lockTime counts FixedUpdate ticks during which input is
 * ignored.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Tips4 : MonoBehaviour
{
    public Transform[] tors;
    public Transform brain;
    public Transform cav;
    private float dis = 15;
    private float step_inv = 0;
    public bool test;
    /// <summary>
    /// dir starts at -1, so the first steps go downward.
    /// </summary>
    private int dir = -1;
    private int stepNo = 0;
    private float step;
    private float ang;
    private bool playing = true;
    private int pre_toucnNo = 0;
    private int h;
    private float lockTime = 0;
    // Use this for initialization
    void Start()
    {
        h = Screen.height / 2;
        // Forcing chapter 3 makes the tip path start with "tips4/" and the loaded scene "Game4",
        // whatever chapter was selected before.
        Chapter.selectChapter = 3;
        step_inv = dis / 30;
        foreach (Transform t in brain)
        {
            float r = Random.Range(0.6f, 1.5f);
            t.localScale = new Vector2(r, r);
        }
        this.setUi();
        delay_do(
         () =>
         {
             Sound.instance.sound_bc(4, false);
         }, 0.5f);
    }
    static TweenCallback storedCallback;
    private void setRain()
    {
        if (Random.Range(0, 2) != 0)
        {
            Instantiate(Resources.Load("rain"));
        }
    }
    private void setUi()
    {
        setRain();
        var cav_w = -cav.GetComponent<RectTransform>().rect.width / 2;

        var back = GameObject.Find("back");
        back.transform.localPosition = new Vector2(cav_w + 65, back.transform.localPosition.y);
        var text = cav.FindChild("Text");
        text.GetComponent<UnityEngine.UI.Graphic>().DOFade(0, 3).SetDelay(1);
    }

    public void delay_do(TweenCallback func, float de_time)
    {
        this.transform.DOMoveX(0, de_time).SetRelative().OnComplete(func);
    }

    public void showTips()
    {
        var nob = Game4.getTip_index();
        var page = "tips" + (Chapter.selectChapter + 1) + "/" + Chapter.selectLevel + "_" + nob;
        GameObject help_obj = Instantiate(Resources.Load(page)) as GameObject;
        help_obj.name = "tipBc";
        help_obj.transform.SetParent(GameObject.Find("Canvas").transform);
        help_obj.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
        {
            OnButtonDown(help_obj.transform);
        });
        float de_time = 1;
        help_obj.transform.localPosition = new Vector3(0, 1200, -1);
        help_obj.transform.localScale = new Vector3(1, 1, 1);
        help_obj.transform.DOLocalMoveY(0, de_time).SetEase(Ease.OutBack);
        this.setLockTime(de_time);
    }

    private void tor_walk()
    {
        // step is zero only before the first call; it then starts at step_inv * 2, which is 1 when
        // dis is 15.
        if (step == 0)
        {
            step = step_inv * 2;
        }
        var tor_y = tors[0].position.y;
        // At the bottom, the walker turns upward with steps of 0.25 and a 3 degree sway. The
        // 11-unit climb to y = 2 takes 44 steps, against 11 steps going down.
        if (tor_y <= -9)
        {
            tors[3].gameObject.SetActive(true);
            dir = 1;
            step = step_inv / 2;
            ang = 3;
        }
        else if (tor_y >= 2)
        {
            step = step_inv * 2;
            ang = 0;
            dir = -1;
            tors[3].gameObject.SetActive(false);
            // nob is read before Destroy, so the completion callback sees 1 when this was the last
            // brain. test forces brainOk on every removal.
            var nob = brain.childCount;
            if (nob >= 1)
            {
                var brainNo = Random.Range(0, brain.childCount);
                var hold = brain.GetChild(brainNo);
                Sound.instance.soundAt(3, 0.5f);
                hold.DOScale(Vector3.zero, 1).OnComplete(() =>
                {
                    Destroy(hold.gameObject);
                    if (nob == 1||test) { this.brainOk(); }

                });
                if (nob == 1)
                {
                    setLockTime(2);
                }

            }
        }
        tors[0].Translate(0, step * dir, 0);
        // The y scale follows dir, flipping the walker vertically for downward steps.
        tors[0].localScale = new Vector2(1, dir);
        // Steps alternate the tilt between -ang and +ang and show tors[1] or tors[2] in turn, so
        // there is no sway on the way down. Sounds 0 and 1 alternate on slot 1.
        if (stepNo % 2 == 0)
        {
            tors[0].eulerAngles = new Vector3(0, 0, -ang);
            tors[1].gameObject.SetActive(true);
            tors[2].gameObject.SetActive(false);
            Sound.instance.soundAt(0, .5f, 1);
        }
        else
        {
            tors[0].eulerAngles = new Vector3(0, 0, ang);
            tors[1].gameObject.SetActive(false);
            tors[2].gameObject.SetActive(true);
            Sound.instance.soundAt(1, .3f, 1);
        }
        stepNo++;
    }

    private void brainOk()
    {
        playing = false;
        Sound.instance.soundAt(2);
        GameObject.Find("light").GetComponent<SpriteRenderer>().enabled = true;
        brain.DOMoveX(0, 2).SetRelative().OnComplete(() =>
        {
            this.showTips();
        });
    }
    void FixedUpdate()
    {

        if (lockTime > 0)
        {
            lockTime--;
        }
        if (!playing)
        {
            return;
        }
        if (lockTime > 0)
        {
            return;
        }
        var toucnNo = Input.touchCount;
        // Only a change to one or more touches takes a step, so one tap gives one step however
        // long it is held.
        if (toucnNo != pre_toucnNo)
        {
            pre_toucnNo = toucnNo;
            if (toucnNo >= 1)
            {
                if (Input.GetTouch(0).position.y < h)
                {
                    tor_walk();
                }
            }
        }
    }

    private void showWhite(int type)
    {
        Transform flash = cav.FindChild("white");
        flash.SetSiblingIndex(10);
        flash.GetComponent<UnityEngine.UI.Graphic>().DOFade(1, 0.5f).OnComplete(() =>
        {
            // The child is picked by index: 0 for the back button and 1 for the tip panel.
            flash.GetChild(type).gameObject.SetActive(true);
            SceneManager.LoadSceneAsync("Game" + (Chapter.selectChapter + 1));
        });
    }




    public void setLockTime(float sec)
    {
        // Seconds are turned into ticks of 0.02 s each, so the one-second panel drop locks input
        // for 50 ticks.
        lockTime = sec / .02f;
    }


    public void OnButtonDown(Transform obj)
    {
        if (lockTime > 0)
        {
            return;
        }
        switch (obj.name)
        {
            case "tipBc":
                showWhite(1);
                // The "_" suffix makes later clicks fall through to default, so the scene load
                // starts only once.
                obj.name = obj.name + "_";
                break;
            case "back":

                this.showWhite(0);
                obj.name = obj.name + "_";
                break;
            default:
                break;
        }
    }
}
