/*
 * Runs a tip interstitial in which each new touch in the lower half of the screen moves a walker
 * one step along x, turning at x = 15 and x = -1. Each return to the left end shrinks and destroys
 * one random child of brain. When the last one is gone, brainOk lights the scene and, two seconds
 * later, showTips drops in a tip panel for the current chapter and level. Tapping the panel or the
 * back button fades to white and loads the chapter's game scene.
 */
using DG.Tweening;
using UnityEngine;

public class Tips : MonoBehaviour {
    public Transform[] tors;
    public Transform brain;
    public Transform cav;
    private float dis = 15;
    private float step_inv = 0;
    public bool test;
    private int dir = 1;
    private int stepNo = 0;
    private bool playing = true;
    private int pre_toucnNo = 0;
    /// <summary>
    /// The lower half of the screen is the walk zone; this is read once, in Start.
    /// </summary>
    private int h;
    /// <summary>
    /// lockTime counts FixedUpdate ticks, not seconds; setLockTime fills it, each tick subtracts
    /// one, and input is ignored while it is positive.
    /// </summary>
    private float lockTime = 0;
    // Use this for initialization
    void Start () {
        h = Screen.height / 2;
        // With dis = 15, each step moves 0.5, so one pass from -1 to 15 takes 32 steps.
        step_inv = dis / 30;
        foreach (Transform t in brain)
        {
           float r= Random.Range(0.6f, 1.5f);
            t.localScale = new Vector2(r, r);
        }
        this.setUi();
        delay_do(
         () =>
         {
             Sound.instance.sound_bc(4,false);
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
        back.transform.localPosition = new Vector2(cav_w+65, back.transform.localPosition.y);
        var text = cav.FindChild("Text");
        text.GetComponent<UnityEngine.UI.Graphic>().DOFade(0,3).SetDelay(1);
    }

    public void delay_do(TweenCallback func, float de_time)
    {
        // Tweening x by zero relative to the current position changes nothing visible and serves
        // only as a timer that calls func after de_time seconds.
        this.transform.DOMoveX(0, de_time).SetRelative().OnComplete(func);
    }

    public void showTips()
    {
        var nob = 0;
        switch (Chapter.selectChapter)
        {
            case 0:
                nob = Game0.getTip_index();
                break;
            case 1:
                nob = Game2.getTip_index();
                break;
            case 2:
                nob = Game3.getTip_index();
                break;

            default:
                break;
        }
        // Chapter 0, level 3 and tip index 2 give the resource path "tips1/3_2".
        var page = "tips" + (Chapter.selectChapter + 1) + "/" + Chapter.selectLevel + "_" + nob;
        GameObject help_obj =Instantiate(Resources.Load(page)) as GameObject;
        help_obj.name = "tipBc";
        help_obj.transform.SetParent(GameObject.Find("Canvas").transform);
        help_obj.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
        {
            OnButtonDown(help_obj.transform);
        });
        float de_time = 1;
        // The panel starts 1000 above the canvas centre and drops in with an overshoot over one
        // second, while input stays locked for the same time.
        help_obj.transform.localPosition = new Vector3(0, 1000, -1);
        var sca = Chapter.selectChapter == 1 ? 0.8f : 1;
        help_obj.transform.localScale = new Vector3(sca, sca, 1);
        help_obj.transform.DOLocalMoveY(0, de_time).SetEase(Ease.OutBack);
        this.setLockTime(de_time);
    }

    private void tor_walk()
    {

        var tor_x = tors[0].position.x;
        if (tor_x >= dis)
        {
            tors[3].gameObject.SetActive(true);
            dir = -1;
        }
        else if (tor_x <= -1)
        {
            dir = 1;
            tors[3].gameObject.SetActive(false);
            // nob is read before the Destroy, so the callback sees 1 when this was the last brain.
            // test forces brainOk on every removal.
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
                    // 2 / 0.02 gives 100 ticks of locked input while the last brain shrinks.
                    setLockTime( 2);
                }
            }
        }
        tors[0].Translate(step_inv * dir, 0, 0);
        tors[0].localScale = new Vector2(dir, 1);
        // Even steps rotate tors[1] and lift the walker 0.1, and odd steps rotate tors[2] and drop
        // it 0.1. The height bobs and the two step sounds alternate on slot 1.
        if (stepNo % 2 == 0)
        {
            tors[1].Rotate(0, 0, -90);
            tors[0].Translate(0, 0.1f, 0);
            Sound.instance.soundAt(0, .5f, 1);
        }
        else
        {
            tors[2].Rotate(0, 0, -90);
            tors[0].Translate(0, -0.1f, 0);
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
        
        if (lockTime>0)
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
        // A step fires only when the touch count changes to one or more, so holding a finger gives
        // one step and lifting it gives none.
        if (toucnNo != pre_toucnNo)
        {
            pre_toucnNo = toucnNo;
            if(toucnNo>= 1)
            {


                if (Input.GetTouch(0).position.y < h)
                {
                    tor_walk();
                }

            }
        }
    }

    private void showWhite(int type = 1) 
    {
        Transform flash = cav.FindChild("white");
        // Sibling index 10 draws the flash over canvas children with lower indices.
        flash.SetSiblingIndex(10);
        flash.GetComponent<UnityEngine.UI.Graphic>().DOFade(1, 0.5f).OnComplete(() =>
        {
            flash.FindChild(type.ToString()).gameObject.SetActive(true);
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Game"+ (Chapter.selectChapter + 1));
        });
    }




    public void setLockTime(float sec)
    {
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
                // Appending "_" means a second click no longer matches a case, so the fade and the
                // scene load start only once.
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
