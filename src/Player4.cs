/*
 * Moves and jumps the player object, and turns its contacts with level objects into game events
 * for Game4. Start publishes the component through the static instance and caches two child ground
 * probes that moveUp linecasts from. OnCollisionEnter2D and OnTriggerEnter2D first handle tags
 * that apply on every level (ground, obs_, lau). They then switch on Game4.instance.levelNo and on
 * the other object's name, and reach level objects by name under the scene's "level" object
 * through getLevelObj. Many handled objects are renamed right after they fire, usually by
 * appending an underscore, so the same case cannot match them a second time.
 */
using UnityEngine;
using DG.Tweening;

public class Player4 : MonoBehaviour {
    /// <summary>
    /// Backing field for instance. It is assigned only in Start, so instance is null before any
    /// Player4 has started, and the last one to start replaces it.
    /// </summary>
    private static Player4 own;
    private float speed = 2;
    public Animator ani;
    /// <summary>
    /// Child probes used by moveUp. Both children must exist, because moveUp reads both positions
    /// without a null check.
    /// </summary>
    private Transform ground_d, ground_d1;
    public bool moveUp_test = false;
    /// <summary>
    /// Lets moveUp jump once without touching ground. It is cleared by each successful jump.
    /// </summary>
    public bool canJump = false;
    /// <summary>
    /// Set by moveUp and cleared when the player next collides with a "ground"-tagged object. That
    /// landing also resets the animation to r_init.
    /// </summary>
    public bool isJumping = false;
    public static Player4 instance {
        get {
            return own;
        }
    }
	void Start () {
        own = this;
        if (!own)
        {
            Debug.Log("Err:own=null");
        }
        ani = GetComponent<Animator>();
        ground_d = transform.FindChild("ground_d");
        ground_d1 = transform.FindChild("ground_d1");
    }

    public void propRot(Transform tr,float ang,char type)
    {
    }


    /// <summary>
    /// Counts level 9 "book" trigger hits. It returns to 0 when it reaches 2.
    /// </summary>
    private int book_l9 = 0;

    public void isOk_l4()
    {
        // Only an object still named p1_2 can start the rotation. The rename further down stops
        // this from running again mid-rotation.
        GameObject p = getLevelObj("p1_2");

        if (p != null)
        {
            //动
            p.transform.DOKill(false);
            Sound.instance.soundAt(13);

            //先关下碰撞
            getLevelObj("p2").GetComponent<BoxCollider2D>().enabled = false;
            // The p2 collider stays disabled for the whole 5-second linear rotation back to zero,
            // and is re-enabled only in OnComplete.
            float t = 5;
            p.transform.DORotate(Vector3.zero, t).SetEase(Ease.Linear).OnComplete(() =>
            {
                getLevelObj("p2").GetComponent<BoxCollider2D>().enabled = true;



                p.name = "p1_0";
                // Indices 1 and 2 require p to carry at least three BoxCollider2D components. In
                // the finished pose the second collider is switched for the third.
                p.GetComponents<BoxCollider2D>()[1].enabled = false;
                p.GetComponents<BoxCollider2D>()[2].enabled = true;

                // Example: a p1_0 x scale of 470 passes, so g1 becomes a solid collider; 480 fails
                // and g1 stays a trigger.
                if (p1LenOk_l4("p1_0"))
                {
                    getLevelObj("g1").GetComponent<BoxCollider2D>().isTrigger = false;
                }
                
            });
            // Runs right away, before the tween completes, so a repeated isOk_l4 call during the 5
            // seconds finds no p1_2 and does nothing.
            p.name = "p1_3";
        }
    }

    /// <summary>
    /// Inclusive range check on the x scale, 468 to 478. If no object has that name, go is null and
    /// reading its transform throws.
    /// </summary>
    private bool p1LenOk_l4(string name)
    {
        GameObject go = getLevelObj(name);
        float xLen = go.transform.localScale.x;
        if (xLen >= 468 && xLen <= 478)
        {
            return true;
        }
        return false;
    }

    public void setObs_l7()
    {
        // Tags p0 through p4 with "obs_", the tag both contact handlers treat as deadly. Each of
        // the five must exist under "level", or the tag assignment throws.
        for (int i = 0; i < 5; i++)
        {
            getLevelObj("p" + i).tag = "obs_";
        }
    }

    /// <summary>
    /// Looks up "level" afresh on every call. The name can be a slash-separated path such as
    /// "m0/pic". The method returns null when the child is missing.
    /// </summary>
    public GameObject getLevelObj(string name)
    {
        GameObject levelO = GameObject.Find("level");
        Transform tr = levelO.transform.FindChild(name);
        if (tr)
        {
            return tr.gameObject;
        }
        else
        {
            return null;
        }
    }

    void OnCollisionEnter2D(Collision2D obj)
    {
        // Once the game is in the end state, contacts are ignored entirely.
        if (Game4.state == Game4.States.end)
        {
            return;
        }
        string tag = obj.gameObject.tag;

        if (isJumping && tag == "ground")
        {
            Game4.instance.playerAni("r_init");
            isJumping = false;
        }



        // Obstacle contact kills the player unless a level-specific case below returns first.
        if (tag == "obs_")
        {

            switch (Game4.instance.levelNo)
            {
                case 1:
                    //通透地面
                    int childNo = transform.childCount - 1;
                    // Circles added in level 1 are named "ppp" plus the child count at creation,
                    // which becomes their own child index. The name built from childCount - 1
                    // therefore matches the newest circle. Destroy is deferred, so the next hit,
                    // one frame later, targets the circle before it.
                    Transform tr = transform.FindChild("ppp" + childNo);
                    if (tr != null)
                    {
                        Destroy(tr.gameObject);

                        // Hitting p4 while any circle is left clears circles ppp0 to ppp5 and wins
                        // the level.
                        if (obj.gameObject.name == "p4")
                        {
                            for (int i = 0; i < 6; i++)
                            {
                                Transform temp_ = transform.FindChild("ppp" + i);
                                if (temp_)
                                {
                                    Destroy(temp_.gameObject);
                                }
                            }

                            Sound.instance.soundAt(58, 0.5f, 1);
                            Gui4.instance.showWin();
                        }

                        // The obstacle is consumed, and the return skips both the death below and
                        // the level switch.
                        Destroy(obj.gameObject);
                        return;

                    }
                    // With no circle left to absorb the hit, control falls to playerDie.
                    break;
                case 8:
                    // The angle is truncated to an int. A z of 180.4 survives, while 179.9 becomes
                    // 179 and dies.
                    int z =(int)Game4.instance.player.transform.eulerAngles.z;
                    if (z == 180)
                    {
                        return;
                    }
                    break;
            }
            // After death the code does not return, so the level switch below still runs for the
            // same contact.
            Game4.instance.playerDie();
        }



        switch (Game4.instance.levelNo)
        {
            case 0:
                switch (obj.gameObject.name)
                {
                    case "temp_":
                        Game4.instance.smile();    //曝光
                        obj.gameObject.name = "p1_";
                        print("smile");
                        break;
                }
                break;
            case 1:
                switch (obj.gameObject.name)
                {
                    case "p1":
                    case "p2":
                    case "p0":
                        // Collecting p0, p1 or p2 spawns a "cir" prefab 0.3 above the player and
                        // parents it to the player.
                        GameObject go = Instantiate(Resources.Load("cir")) as GameObject;
                        go.transform.position = Game4.instance.player.transform.position;
                        go.transform.Translate(new Vector2(0, 0.3f));
                        // The name is taken before SetParent. With 3 children it becomes ppp3, and
                        // after parenting it is child index 3.
                        go.name = "ppp" + transform.childCount;
                        go.transform.SetParent(transform);

                        // Uses the count after parenting. Example: 4 children give h = 1 + 3 * 0.5
                        // = 2.5, so each new circle is larger.
                        float h = 1 + (transform.childCount - 1) * 0.5f;
                        go.transform.localScale = new Vector2(h, h);

                        Destroy(obj.gameObject);
                        Sound.instance.soundAt(22);
                        break;

                    case "point":
                        Game4.instance.addBullet();   //打开门票
                        Destroy(obj.gameObject);
                        // Destroy takes effect at the end of the frame, so this rename still
                        // reaches the object.
                        obj.gameObject.name = "point_";
                        break;
                }
                break;
            case 2:
                switch (obj.gameObject.name)
                {
                    case "b1":
                        break;
                }
                break;
            case 3:
                switch (obj.gameObject.name)
                {
                    case "p0":
                        // Reaching p0 with no bullets left plays the win sequence. With bullets
                        // left, the player dies instead.
                        if (Game4.instance.getBulletNo() == 0)
                        {
                            Sound.instance.soundAt(40);
                            Transform sai = getLevelObj("lau5").transform;
                            Game4.instance.showSaid(sai, false);
                            getLevelObj("m5").SetActive(true);
                            // GameObject.Find only returns active objects, so the player must be
                            // active here.
                            GameObject.Find("player").SetActive(false);
                            getLevelObj("p0").SetActive(false);

                            getLevelObj("p1_par").SetActive(false);

                            Game4.instance.removeBullet();
                            float t = Game4.instance.getSaidTime(sai);

                            // The win is delayed until the lau5 line has had its display time.
                            Game4.delay_do(() =>
                            {
                                Gui4.instance.showWin();
                            }, t);
                            
                        }
                        else
                        {
                            Destroy(obj.gameObject);
                            Game4.instance.playerDie();
                        }

                        // Both branches stop the repeating shoot_l3 invoke on Game4, and the
                        // rename keeps this case from matching again.
                        Game4.instance.CancelInvoke("shoot_l3");

                        obj.gameObject.name = "p0_";


                        break;
                    case "p1":
                        Destroy(obj.gameObject);
                        Game4.instance.CancelInvoke("shoot_l3");
                        Game4.instance.playerDie();
                        break;
                }
                break;
            case 4:
                switch (obj.gameObject.name)
                {
                    case "noUsed":
                        // Stops the time_l4 invoke. The object is then squashed to 0.5 by 0.7 and
                        // springs back to 0.5 height with an elastic ease.
                        Game4.instance.CancelInvoke("time_l4");
                        obj.transform.localScale = new Vector2(0.5f, 0.7f);
                        obj.transform.DOScaleY(0.5f, 1).SetEase(Ease.OutElastic);
                        Sound.instance.soundAt(47);

                        Transform banner = getLevelObj("m0/pic").transform;
                        // The banner falls to absolute y -10 over 2 seconds, and the win shows
                        // only when it lands.
                        banner.DOMoveY(-10, 2).SetEase(Ease.InSine).OnComplete(() =>
                        {
                            Gui4.instance.showWin();
                        });

                        obj.gameObject.name = obj.gameObject.name  + "_";
                        
                        break;
                }
                break;
            case 6:
                switch (obj.gameObject.name)
                {
                    case "g1":
                        // Sinks g1 by 2 units only while the player is above y -2.1. Otherwise the
                        // name is kept, so a later contact can still trigger it.
                        if (transform.position.y > -2.1f)
                        {
                            obj.transform.DOMoveY(-2, 0.2f).SetRelative().SetEase(Ease.Linear);
                            obj.gameObject.name = "g1_";
                        }
                        break;
                    case "g2":
                        // Unlike g1, g2 always sinks, by 2 units over 0.3 seconds.
                        obj.transform.DOMoveY(-2, 0.3f).SetRelative().SetEase(Ease.Linear).OnComplete(() =>
                        {
                            
                        });

                        obj.gameObject.name = "g2_";
                        break;
                    case "p1_":
                        // The death waits 4 seconds the first time, so the lau2 line can be read,
                        // and happens immediately once a record for it exists.
                        float t1 = Chapter.haveRecord("lau2") ? 0 : 4;
                        Game4.instance.showSaid(getLevelObj("lau2").transform, false);
                        Game4.instance.playerAni("die");
                        Game4.delay_do(() =>
                        {
                            Game4.instance.playerDie();
                        }, t1);
                        obj.gameObject.name = "p1_0";
                        break;
                    case "p2_":
                        float t2 = Chapter.haveRecord("lau4") ? 0 : 4;
                        Game4.instance.showSaid(getLevelObj("lau4").transform, false);
                        Game4.instance.playerAni("die");
                        Game4.delay_do(() =>
                        {
                            Game4.instance.playerDie();
                        }, t2);
                        obj.gameObject.name = "p2_0";
                        break;
                    case "p3":
                        string mapName = " ";
                        // The line shown depends on whether p4 is visible. Touching p4 makes it
                        // visible, so the outcome changes after that contact.
                        if (getLevelObj("p4").GetComponent<SpriteRenderer>().enabled)
                        {
                            mapName = "lau6";
                        }
                        else
                        {
                            mapName = "lau5";
                        }
                        // Example: with p4 visible, the key is "lau6_6". An unset key reads as 0
                        // and gives a 4-second delay.
                        float t3 = PlayerPrefs.GetInt(mapName + "_6", 0) == 0 ? 4 : 0;
                        Game4.instance.showSaid(getLevelObj(mapName).transform, false);
                        Game4.instance.playerAni("die");
                        Game4.delay_do(() =>
                        {
                            Game4.instance.playerDie();
                        }, t3);

                        obj.gameObject.name = "p3_";
                        break;
                    case "p4":
                        obj.gameObject.GetComponent<SpriteRenderer>().enabled = true;

                        GameObject ts = getLevelObj("p6");
                        if (ts)
                        {
                            // Enables only the first BoxCollider2D on p6, and only if p6 exists.
                            ts.GetComponents<BoxCollider2D>()[0].enabled = true;
                        }
                        break;
                    case "p5_":
                        //起来。瘫痪
                        GameObject tem = getLevelObj("g1_");
                        if (tem)
                        {
                            // g1_ exists only if g1 sank earlier. In that case it is lifted back
                            // by 0.5.
                            tem.transform.Translate(0, 0.5f, 0);
                        }
                        Game4.instance.playerAni("die");
                        // A 1-second delay when the player is above the object, otherwise 5
                        // seconds. Input stays locked for the same time.
                        float tt = transform.position.y > obj.transform.position.y ? 1 : 5;
                        Game4.delay_do(() =>
                        {
                            obj.gameObject.SetActive(false);
                            Game4.instance.playerDie();
                        }, tt);
                        
                        obj.gameObject.name = "p5_0";

                        InputManager4.lockScreen(tt);
                        break;
                }
                break;

        }
    }

    void OnTriggerEnter2D(Collider2D obj)
    {

        // Same end-state guard as for collisions.
        if (Game4.state == Game4.States.end)
        {
            return;
        }

        string tag = obj.tag;
        switch (tag)
        {
            case "lau":
                Game4.instance.showSaid(obj.transform,false);
                // Disabling the trigger's collider shows each "lau" line only once.
                obj.gameObject.GetComponent<BoxCollider2D>().enabled = false;
                break;
            case "obs_":
                // No return after death here either, so the level switch below still runs.
                Game4.instance.playerDie();
                break;
        }


        

        switch (Game4.instance.levelNo)
        {
            case 0:
                switch (obj.gameObject.name)
                {
                    case "p_3":
                        Gui4.instance.showWin();
                        obj.name = obj.name + "_";
                        break;
                }

                break;
            case 1:

                break;

            case 2:
                switch (obj.gameObject.name)
                {
                    case "b1":
                        Destroy(obj.gameObject);
                        Game4.instance.playerDie();

                        Game4.instance.CancelInvoke("shoot_l2");
                        break;
                }
                break;

            case 3:
                switch (obj.gameObject.name)
                {
                    case "p2":
                        // Locks input for 1 second. The rename makes this a one-time event.
                        InputManager4.lockScreen(1);
                        obj.name = "p2_";
                        break;
                    case "g4":
                        GameObject itemO = getLevelObj("g3");
                        // Input is locked for 2 seconds while the player steps 0.5 left, g3 drops
                        // 0.7 after a 1-second delay, and the win follows.
                        InputManager4.lockScreen(2);
                        transform.DOMoveX(-0.5f, 0.5f).SetRelative();

                        itemO.transform.DOMoveY(-0.7f, 1.0f).SetRelative().SetDelay(1).OnComplete(() =>
                        {
                            Gui4.instance.showWin();
                        });
                        Sound.instance.soundAt(6);
                        obj.gameObject.name = "g4_";
                        break;

                }
                break;

            case 5:
                switch (obj.name)
                {
                    case "p1":
                        // Acts only once p5 is gone. The p5 case below destroys it, so this cannot
                        // happen before the player has touched p5.
                        if (getLevelObj("p5") == null)
                        {
                            //地龙翻的扎翻是 0.5s
                            Transform gound = obj.transform.parent;

                            // Moves the parent to absolute y -2.8, not a relative offset, then
                            // removes its child p0 if present.
                            gound.DOMoveY(-2.8f, 0.5f).SetEase(Ease.Linear).SetDelay(0.3f).OnComplete(() =>
                                {
                                    Transform tr = gound.FindChild("p0");
                                    if (tr)
                                    {
                                        Destroy(tr.gameObject);
                                    }
                                }
                            );
                            obj.gameObject.name = "p1_";
                        }
                        break;
                    case "p1_":

                        // Drops the parent 2 units, but only while g0 has no child named p2.
                        if (getLevelObj("g0").transform.FindChild("p2") == null)
                        {
                            //地龙落下
                            obj.transform.parent.DOMoveY(-2f, 0.3f).SetRelative().SetEase(Ease.Linear).SetDelay(0.3f);

                            obj.gameObject.name = "p1_0";
                        }
                        

                        break;
                    case "p2":
                        // Also gated on p5 being gone. Once it fires, p6 is deactivated.
                        if (getLevelObj("p5") == null)
                        {
                            //U顶触发
                            getLevelObj("p6").SetActive(false);
                            obj.name = "p2_";
                        }
                        break;
                    case "p5":
                        Destroy(obj.gameObject);
                        break;

                    case "p6":
                        // Ends the level. The layer mask is switched to "end", the end info and
                        // death animation are shown, and input lock is not used.
                        InputManager4.setLayerMask("end");

                        Gui4.instance.showEndInfo();
                        Game4.instance.playerAni("die");
                        // A zero relative move works as a 1-second timer before hide is shown and
                        // p4 is hidden.
                        transform.DOMoveX(0, 1).SetRelative().OnComplete(()=>
                        {
                            getLevelObj("hide").SetActive(true);
                            getLevelObj("p4").SetActive(false);
                        });
                        obj.gameObject.name = "p6_";
                        break;
                }
                break;

            case 6:
                switch (obj.name)
                {
                    case "p3_l6":
                        // Wins only if the player's truncated z rotation is exactly 180.
                        int ang = (int)transform.eulerAngles.z;
                        if (ang == 180)
                        {
                            Gui4.instance.showWin();
                            obj.name = "p3_";
                        }
                        
                        break;
                }
                break;
            case 7:
                switch (obj.name)
                {
                    case "temp":
                        //上升的地.音乐
                        float delayT = Game4.instance.initPlayerPosition(0, 1);
                        Game4.delay_do(() =>
                        {
                            Game4.instance.start1_l7();
                        }, delayT);
                        obj.name = obj.name + "_";
                        break;
                }
                break;
            case 8:
                switch (obj.name)
                {
                    case "p0":
                        // Stops both repeating level 8 invokes before showing the win.
                        Game4.instance.CancelInvoke("shoot_l8");
                        Game4.instance.CancelInvoke("showSprite_l8");
                        Gui4.instance.showWin();
                        obj.name = "p0_";
                        break;
                }
                break;
            case 9:
                switch (obj.name)
                {
                    case "book":
                        // Two separate "book" hits end the level.
                        book_l9 ++;
                        if (book_l9 >= 2)
                        {
                            book_l9 = 0;
                            Game4.delay_do(() =>
                            {
                                Game4.instance.showSaid(getLevelObj("lau1").transform, false);
                            }, 1);
                            // After the second hit, the line lau1 appears after 1 second. The end
                            // sequence follows after 1 second if lau1 was heard before, otherwise
                            // after 6.
                            float t = Chapter.haveRecord("lau1") ? 1 : 6;
                            Game4.delay_do(() =>
                            {
                                Game4.instance.stopSound0_l9();
                                Gui4.instance.showEndInfo();
                                Game4.instance.playerAni("die");
                                InputManager4.setLayerMask("end");
                                // The banner appears 2 seconds after the end sequence starts.
                                Game4.delay_do(()=>{
                                    getLevelObj("banner").SetActive(true);
                                },2);
                            },t);
                        }
                        else
                        {
                            // After a first hit, the name is restored after 1 second, so the book
                            // can count again.
                            Game4.delay_do(()=>{
                                obj.name = "book";
                            }, 1);
                        }
                        // Runs in both branches. On a first hit, the delayed callback above later
                        // sets the name back to "book".
                        obj.name = "book_";
                            
                        break;
                    case "book1":
                        // Landing on book1 from below kills the player. Touching it from above
                        // only shows lau2.
                        if (obj.transform.position.y > Game4.instance.player.transform.position.y)
                        {
                            Game4.instance.playerDie();
                        }
                        else
                        {
                            Game4.instance.showSaid(getLevelObj("lau2").transform, false);
                        }
                        obj.name = "book1_";
                        break;
                    case "str":

                        Sound.instance.soundAt(23);
                        Gui4.instance.showWin();
                        obj.name = "str_";
                        break;
                }
                break;
        }

    }

    /// <summary>
    /// Hands the end of the game to Game4.end.
    /// </summary>
    void toEnd()
    {
        Game4.instance.end();
    }

    /// <summary>
    /// Expects type to be 1 or -1. It sets the facing through the x scale and the direction of the
    /// step.
    /// </summary>
    public void walk(int type)
    {
        int dir = (int)transform.localScale.x;
        if (dir != type)
        {
            transform.localScale = new Vector2(type, 1);
        }
        // Example: speed 2, a frame time of 0.02 and type -1 give a step of -0.04 along the local
        // x axis.
        transform.Translate(speed * Time.deltaTime * type, 0, 0);

        Vector2 pos = transform.position;
        // Clamps x to the range from -xBound to xBound after moving, keeping y.
        if (pos.x <= -InputManager4.xBound)
        {
            transform.position = new Vector2(-InputManager4.xBound, pos.y);
        }
        else if (pos.x >= InputManager4.xBound)
        {
            transform.position = new Vector2(InputManager4.xBound, pos.y);
        }
    }

    /// <summary>
    /// The speed parameter hides the field speed and is the upward launch velocity.
    /// </summary>
    public void moveUp(float speed = 6.5f)
    {
        Vector2 position = transform.position;
        // Each probe casts from its own x at the player's height down to the probe, against the
        // "ground" layer only. A hit from either probe allows the jump.
        bool isHit = Physics2D.Linecast(new Vector2(ground_d.position.x, position.y), ground_d.position, 1 << LayerMask.NameToLayer("ground"));
        bool isHit1 = Physics2D.Linecast(new Vector2(ground_d1.position.x, position.y), ground_d1.position, 1 << LayerMask.NameToLayer("ground"));
        
        if (isHit || isHit1 || canJump)
        {
            Game4.instance.playerAni("r_jump");
            // Setting the whole velocity also zeroes horizontal velocity at launch.
            GetComponent<Rigidbody2D>().velocity = new Vector2(0, speed);
            isJumping = true;
            canJump = false;
        }
    }
}
