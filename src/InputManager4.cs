/*
 * Each physics tick, a new single touch is cast as a ray against the "touch" layer and the hit
 * object is dispatched by name to game, GUI, sound and scene actions; a touch that hits nothing
 * and lands below 70% of the screen height fires a shot instead. A shared static countdown,
 * lockScreen_time, stops touch reading while it is positive, and lockScreen turns seconds into
 * ticks at 0.02 s each. Start records the screen size, sets one device flag from the aspect ratio,
 * then takes xBound and yBound from the camera's top-right corner.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InputManager4 : MonoBehaviour
{

    public static InputManager4 instance;

    /// <summary>
    /// Counted in FixedUpdate ticks, not seconds; it drops by one per tick while positive.
    /// </summary>
    public static float lockScreen_time;

    public static int screen_width;
    public static int screen_height;
    Vector2 start_pt, end_pt;
    bool moved;
    bool dirChange;
    float deltaPt_pre;
    Ray ray;
    RaycastHit hit;
    Transform clickObj;
    /// <summary>
    /// Touch count from the last handled tick, so a held finger acts only once: it becomes 1 on
    /// first contact and returns to 0 once there is no longer exactly one touch.
    /// </summary>
    int touch_a;

    public static bool isIphone5, isIpod, isIpad;
    public static float xBound, yBound;
    Vector2 movePt;

    void Start()
    {
        instance = this;

        screen_width = Screen.width;
        screen_height = Screen.height;
        // Provisional only, since setUi overwrites xBound at the end of Start.
        xBound = screen_width / 200f;

        print("screen_w=" + screen_width + ",screen_h=" + screen_height);

        // Height over width, e.g. 640x1136 gives 1.775 (isIphone5), 768x1024 gives 1.333 (isIpad),
        // and 640x960 gives exactly 1.5, which is not below 1.5 and so sets isIpod, as does any
        // landscape ratio of 1.0 or less.
        var inv = (float)screen_height / screen_width;
        print("screen inv=" + inv);
        if (inv > 1.7f)
        {  //iphone5
            isIphone5 = true;
            print("fix to iphone5:");

        }
        else
        {
            if (inv < 1.5f && inv > 1.0f)
            {  //ipad
                isIpad = true;

            }
            else
            {
                isIpod = true;
            }
        }

        setUi();
    }


    void setUi()
    {
        // The viewport point (1,1) is the top-right corner, and a Vector2 argument passes z as 0,
        // so the bounds are the world x and y there.
        var br = Camera.main.ViewportToWorldPoint(new Vector2(1, 1));

        xBound = br.x;
        yBound = br.y;


    }

    public static void setLayerMask(string name)
    {
    }

    public static float getLockTime_second()
    {

        // Turns ticks back into seconds, e.g. 50 remaining ticks gives 1 second.
        return lockScreen_time * 0.02f;
    }
    void FixedUpdate()
    {

        // While locked, getTouch does not run at all, so touch_a and the tap state stay as they
        // were until the count reaches zero.
        if (lockScreen_time > 0)
        {
            lockScreen_time--;
        }
        else
        {
            getTouch();
        }

        if (Input.GetKeyDown(KeyCode.T))
        {
            Debug.Log("press T");
            Application.CaptureScreenshot(Game4.instance.levelNo + "_0.png");
        }
    }

    public static void lockScreen(float time = 0)
    {
        // For example, lockScreen(1) stores 50 ticks, and calling it with no argument clears the
        // lock.
        lockScreen_time = time / 0.02f;
    }

    private void getMoved()
    {

        int conNum = Input.touchCount;

        if (conNum == 1)
        {  //single touch
            Touch touch = Input.touches[conNum - 1];

            if (touch.phase == TouchPhase.Moved)
            {
            }


        }

    }

    private void getTouch()
    {

        int conNum = Input.touchCount;

        if (conNum == 1)
        {  //single touch
            Touch touch = Input.touches[conNum - 1];

            // conNum is always 1 here, so this is true only on the tick when a single touch first
            // appears.
            if (conNum != touch_a)
            {
                touch_a = conNum;

                start_pt = touch.position;
                ray = Camera.main.ScreenPointToRay(start_pt);
                if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("touch")))
                {

                    clickObj = hit.transform;

                    buttonDown(clickObj.gameObject);


                }else{
									// Screen y starts at the bottom, so a miss in the top 30% of
									// the screen does nothing.
									if(touch.position.y<screen_height*0.7f)
								Game4.instance.shoot();
								}


            }
        }
        else if (touch_a >= 1)
        {
            // event touch-end
            touch_a = 0;
            // Reached when there are zero or several touches after a tap, so the next single touch
            // counts as a new press.
            moved = false;
            deltaPt_pre = 0;
            clickObj = null;
        }

    }

    public void buttonDown(GameObject obj)
    {
        // These cases run even while the screen is locked; "sound" and "back" return, while
        // "tipBt" and "tipMan" break and fall through to the lock check and the second switch,
        // which has no case for them.
        switch (obj.name)
        {
            case "tipBt"://show help info
                Game4.instance.showTipMan();
                break;
            case "tipMan":
                Time.timeScale = 1;
                obj.SetActive(false);
                break;
            case "sound":

                // The first child is the mute sign: showing it stops all sound, and hiding it
                // turns sound back on.
                var sign = obj.transform.GetChild(0).gameObject;
                if (!sign.activeSelf)
                {
                    sign.SetActive(true);
                    Sound.instance.stopAllSound();
                }
                else
                {
                    sign.SetActive(false);
                    Sound.instance.openSound();
                }

                return;
            case "back":
                StartCoroutine(Game.LoadSceneAsync ("Chapter", 0));
                lockScreen(1);
                return;
        }

        if (lockScreen_time>0)
            return;

        // The cases match the tapped object's own name.
        Transform tr = obj.transform;

        switch (tr.name)
        {

            case "1":
            case "2":
            case "3":
            case "0":
                // The names "0" to "3" are chapter pages; when getLevelNob returns 1 the game
                // scene loads directly, e.g. "2" loads Game3, and otherwise the page is stored in
                // selectChapter and the Chapter scene opens.
                int page=int.Parse(obj.name);
                int openNo=Chapter.getLevelNob(page);
                if(openNo==1){//jump to scene
                 StartCoroutine(Game.LoadSceneAsync ("Game" + (page+1), 0));
                }else{//go chapter ,focus on new level
                    Chapter.selectChapter=page;
                      StartCoroutine(Game.LoadSceneAsync ("Chapter", 0));
                }

                obj.SetActive(false);
                Sound.instance.soundAt(5, 0.5f);
                // 10 seconds gives 500 ticks of lock.
                lockScreen(10);
                break;
            case "tipBc":
                Game4.instance.showTips(obj);
                break;
            case "start1":
                // Clears all saved PlayerPrefs, then reloads build scene 0.
                PlayerPrefs.DeleteAll();
                SceneManager.LoadScene(0);
                lockScreen(1f);

                break;
            case "ad":
                // Acts only when the image alpha is exactly 1.
                if (tr.GetComponent<Image>().color.a == 1f)
                {
                    Game4.instance.showVideoAd(1);
                        tr.gameObject.SetActive(false);
                }

                break;
            case "next":
                Sound.instance.soundAt(5, 0.5f);
                Gui4.instance.hideWin();
                break;
            case "clear":
                Game4.instance.cleanLau();
                Gui4.instance.hideEndInfo(true);
                break;


            case "m2":
                Game4.instance.hideTipBt(false);
                Sound.instance.soundAt(5, 0.5f);
                Destroy(GameObject.Find("player/m2"));
								var plane_bullet= GameObject.Find("plane_bullet");
                if (plane_bullet != null)
                {
                    plane_bullet.SetActive(false);
                }
                Chapter.record("tapPig");

                Game4.instance.start_l0();
                break;
            case "shoot":
                Game4.instance.shoot();
                break;
            case "p2_l6":
                float oldA = Game4.instance.player.transform.eulerAngles.z;
                // Flips between 0 and 180; any angle other than exactly 0 becomes 0.
                float newA = oldA == 0 ? 180: 0;
                       Game4.instance.player.transform.eulerAngles = new Vector3(0, 0, newA);
                print("set angle:" + newA);
                break;

            case "p5_l4":
                Game4.instance.addBullet(1);
                break;
            case "man0":
                    // This button acts only on level 8.
                    if (Game4.instance.levelNo==8)
                    {
                            Game4.instance.hideMan_l8();
                    }

                break;
            case "hide":
                Gui4.instance.hideEndInfo(false);
                setLayerMask("playing");
                // The renamed object matches no case, so later taps on it do nothing.
                tr.name="hide_";
                break;
            case "share":
                Chapter.showShare();
                lockScreen(1f);
                break;
            case "redo":
                Gui4.instance.hideEndInfo(true);
                break;
            case "redo1":
                Gui4.instance.hideEndInfo(true);
                // toEnd_l9 runs 1.1 seconds after the end info is hidden.
                Game4.delay_do(() =>
                 {
                     Game4.instance.toEnd_l9();
                 }, 1.1f);
                break;
            case "rate":
                Game.toReview();
                lockScreen(1f);
                break;
            case "gc":
                GameCenter.instance.ShowLeaderboard();
                lockScreen(1f);
                break;
                case "sound_sign":
                Game4.instance.setSoundSign();
                lockScreen(1f);
                break;
                case "help":
                    SceneManager.LoadSceneAsync("Tips4");
                    obj.SetActive(false);
                    lockScreen(1f);
                    break;

        }



    }





}
