/*
 * Controls the player character: it moves it left and right, makes it jump, and runs scripted
 * level events when it touches named scene objects. Start publishes the component through the
 * static instance accessor and caches four child transforms. walk, haveSpace and moveUp use those
 * children as endpoints for 2D linecasts against the "ground" layer. OnCollisionEnter2D and
 * OnTriggerEnter2D first handle tags that apply to every level, then branch on Game3.levelNo and
 * the touched object's name. Each branch chains dialogue (showSaid and getSaidTime), sounds,
 * DOTween animations, deaths and wins through OnComplete callbacks and Game3.delay_do. Many
 * branches rename the touched object with a "_" suffix so the same case cannot match again, and
 * level objects are found by name under the scene's "level" object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using System;

public class Player3 : MonoBehaviour
{
    /// <summary>
    /// Start writes this component here and the instance property reads it, so instance is null
    /// until Start has run; with several Player3 objects, the last one to start wins.
    /// </summary>
    static Player3 own;
    public static Player3 instance { get { return own; } }

    public Animator ani;
    public bool moveUp_test=false;
    /// <summary>
    /// Lets moveUp jump even when neither linecast hits ground; each jump clears it.
    /// </summary>
    private bool canJump=false;
    /// <summary>
    /// Set by moveUp and cleared only by a collision with a "ground"-tagged object during the
    /// playing state, which also switches the animation back to "init".
    /// </summary>
    public bool isJumping;
    private int book_l9;
    [HideInInspector]
    public float dis_l1;
    /// <summary>
    /// Multiplies both the walk direction and the jump velocity, so a value of -1 turns a rightward
    /// walk input into a leftward walk with a left-facing scale, and makes the jump velocity
    /// negative.
    /// </summary>
    public int playerDir = 1;

    /// <summary>
    /// Filled from the children in hierarchy order: moveUp reads indices 0 and 1, and haveSpace
    /// reads 2 and 3, so the object needs at least four children in that order.
    /// </summary>
    Transform[] points = new Transform[4];
    /// <summary>
    /// Publishes this component as the shared instance, then copies child i into points[i] so the
    /// linecast endpoints follow the player as it moves.
    /// </summary>
    void Start()
    {
        own = this;
        if (!own)
        {
            Debug.Log("Err:own=null");
        }
        for (int i =0; i < transform.childCount; i++)
        {
            points[i] = transform.GetChild(i);
        }
    }

    public void propRot(Transform tr, float ang, char type)
    {
    }

    /// <summary>
    /// Activates the "lines" group and hides its child at index 7. Over 2 seconds it sends children
    /// 0–8 to world y = 2 and every later child to world y = -2, and rotates all of them back to
    /// zero. DOMoveY without SetRelative targets an absolute world y, so the starting heights don't
    /// change where they end up. The hidden child is still tweened.
    /// </summary>
    void endAn()
    {

        float dur = 2;
        Transform parent = getLevelObj("lines").transform;
        parent.gameObject.SetActive(true);
        parent.GetChild(7).gameObject.SetActive(false);
        for (int i = 0; i < 9; i++)
        {
            Transform ts = parent.GetChild(i);
            ts.DOMoveY(2, dur);
            ts.DORotate(new Vector3(0, 0, 0), dur);
        }
        for (int i = 9; i < parent.childCount; i++)
        {
            Transform ts = parent.GetChild(i);
            ts.DOMoveY(-2, dur);
            ts.DORotate(new Vector3(0, 0, 0), dur);
        }
    }

    /// <summary>
    /// Finds the scene object named "level" and returns its direct child with the given name. If
    /// the child is missing, it logs the name and returns null. Most callers use .transform or
    /// SetActive on the result straight away, so the named child must exist whenever they run.
    /// </summary>
    public GameObject getLevelObj(string name)
    {
        GameObject obj = GameObject.Find("level");
        Transform pass = obj.transform.FindChild(name);
        if (pass)
        {
            return pass.gameObject;
        }
        Debug.Log("getlevelObj=null:" + name);
        return null;
    }

    /// <summary>
    /// Squashes the object to 0.2 of its height over 0.5 s. When that finishes, it springs the
    /// height back to 1 over 2 s with an elastic overshoot.
    /// </summary>
    private void spring(GameObject obj)
    {
        obj.transform.DOScaleY(0.2f, 0.5f).OnComplete(() =>
        {
            obj.transform.DOScaleY(1, 2).SetEase(Ease.OutElastic);
        });
    }

    /// <summary>
    /// Squashes the third child of "p1" to 0.4 height over 0.5 s. At the end of the squash it
    /// springs that child to a height of 2, sets man's Rigidbody2D velocity to (x, y) and plays
    /// sound 9. With the default arguments, man is launched straight up at 20. The velocity write
    /// needs man to already have a Rigidbody2D.
    /// </summary>
    private void backTimeGo_l1(GameObject man,float x=0, float y=20)
    {
        Transform tr = getLevelObj("p1").transform.GetChild(2);
        tr.DOScaleY(0.4f, 0.5f).OnComplete(() =>
        {
            tr.DOScaleY(2, 2).SetEase(Ease.OutElastic);
            man.GetComponent<Rigidbody2D>().velocity = new Vector2(x,y);
            
            Sound.instance.soundAt(9, 0.5f, 0, true);
        });
    }

    /// <summary>
    /// Reads the local clock hour: 19 through 23 and 0 through 6 count as night, so 22 or 6 gives
    /// true, and 7 or 18 gives false. The result is logged as well as returned.
    /// </summary>
    private bool isNight_l1()
    {
        int hour = System.DateTime.Now.Hour;
        if (hour >= 19 || (hour >= 0 && hour <= 6))
        {
            Debug.Log("now is night");
            return true;
        }
        else
        {
            Debug.Log("now is not night");
            return false;
        }
    }


    /// <summary>
    /// Moves "m3" to (0.5, 0, 0) over 1 s and then gives it a Rigidbody2D that does not rotate.
    /// backTimeGo_l1 is queued at 1.5, and its 0.5 s squash puts the velocity write near 2.0, after
    /// the body has been added at 1.0. The object is destroyed at 4.5, which assumes delay_do
    /// counts the same seconds as the tweens.
    /// </summary>
    private void jumpToBackTime()
    {
        GameObject man = getLevelObj("m3");
        man.transform.DOMove(new Vector3(0.5f, 0, 0), 1).OnComplete(() =>
        {
            man.AddComponent<Rigidbody2D>();
            man.GetComponent<Rigidbody2D>().freezeRotation = true;
           
        });
        Game3.delay_do(() =>
        {
            backTimeGo_l1(man,0);

        }, 1.5f);
        Game3.delay_do(() =>
        {
            Destroy(man);
        }, 4.5f);
    }

    /// <summary>
    /// Same approach and rigidbody setup as jumpToBackTime, but "m4" is launched at (1, 10). At the
    /// same moment the caption changes and sound 8 plays. Nothing here destroys m4.
    /// </summary>
    private void jumpToBackTime2()
    {
        GameObject man = getLevelObj("m4");
        man.transform.DOMove(new Vector3(0.5f, 0, 0), 1).OnComplete(() =>
        {
            man.AddComponent<Rigidbody2D>();
            man.GetComponent<Rigidbody2D>().freezeRotation = true;
        });
        Game3.delay_do(() =>
        {
            backTimeGo_l1(man,1,10);
            setBackTiemStr_l1("严重超载");
            Sound.instance.soundAt(8, 0.5f, 0, true);
        }, 1.5f);
    }

    /// <summary>
    /// Changes the "str" caption under "p1". It fades the material out over 0.3 s, swaps the text,
    /// then fades it back in with 5 yoyo loops of 0.3 s each. An odd loop count ends the flashing
    /// at full opacity, about 1.8 s after the call.
    /// </summary>
    private void setBackTiemStr_l1(string str,bool die=false,float time=3)
    {
        Transform sf = getLevelObj("p1").transform.FindChild("str");
        sf.GetComponent<Renderer>().material.DOFade(0, 0.3f).OnComplete(() =>
        {
            sf.GetComponent<TextMesh>().text = str;
            sf.GetComponent<Renderer>().material.DOFade(1, 0.3f).SetLoops(5,LoopType.Yoyo).OnComplete(()=>{

            });
        });
        // With the default time of 3, the fixed text is restored after the flashing has ended and
        // the player dies if die was set. A time of 0 or less skips this block, so the new text
        // stays and die has no effect.
        if (time > 0)
        {
            Game3.delay_do(() =>
            {
                sf.GetComponent<TextMesh>().text = "月光宝盒";
                if (die)
                {
                    Game3.instance.playerDie();
                }
            }, time);
        }
    }

    /// <summary>
    /// Spawns a "snow1" prefab from Resources at a random point with z = -2. Over 4 s it slides to
    /// y = -7 and fades out, and it is destroyed when the move completes.
    /// </summary>
    private void snow_l1()
    {
        GameObject obj =Instantiate(Resources.Load("snow1"))as GameObject;
        // Range is called with int arguments here, so it returns an integer with an exclusive
        // maximum: x is -10 to 9 and y is -7 to 6.
        float x = UnityEngine.Random.Range(-10,10);
        float y = UnityEngine.Random.Range(-7,7);
        obj.transform.position = new Vector3(x,y,-2);
        obj.GetComponent<Renderer>().material.DOFade(0,4);
        obj.transform.DOMove(new Vector3(x,-7,-2),4).OnComplete(() =>
        {
            Destroy(obj);
        });
    }

    /// <summary>
    /// After de_time, fades the text object's material out over 1 s, sets tm's text to str, and
    /// fades it back in over 1 s. The new line therefore appears de_time + 1 s after the call.
    /// </summary>
    private void showSoundWord_(GameObject obj,TextMesh tm,string str,float de_time) 
    {
        Game3.delay_do(() =>
        {
            Material mat = obj.GetComponent<Renderer>().material;
            mat.DOFade(0, 1).OnComplete(() =>
            {
                tm.text = str;
                mat.DOFade(1, 1);
            });
        }, de_time);
    }

    /// <summary>
    /// Queues every lyric line against the timings array below and starts sound 1. All lines are
    /// scheduled at once, so they play as a timed sequence rather than one after another.
    /// </summary>
    private void showSoundWord()
    {
        string[] strs = new string[]{"有个传说关于爱情","一个凡人一个神仙","动人的故事","美丽而伤感","下雨的夜里","才能相见",
            "有种凄哀在夜空中","随着银河缓缓流动","童话的主人就要离去","明年的今天","才能团圆"," "};

        // Runs in parallel with strs, one start time per line, and both arrays must keep the same
        // length. Each line is queued 0.5 earlier than its entry; for example, the entry 7 is
        // queued at 6.5 and its text swaps in at 7.5. The final " " entry blanks the display at
        // 59.
        float[] de_times = new float[] { 0, 7, 14,17, 22,24, 29, 36,44, 51,54,59 };

        GameObject obj = getLevelObj("soundWord");
        obj.SetActive(true);
        TextMesh tm = obj.GetComponent<TextMesh>();
        for (int i = 0; i < strs.Length;i++ )
        {
            showSoundWord_(obj,tm,strs[i],de_times[i]-0.5f);
        }
        Sound.instance.soundAt(1, 0.5f, 1, true);
    }

    /// <summary>
    /// Activates only the child "m{type}" of "cows" for type 0 to 3 and deactivates the others. Any
    /// type outside 0–3 hides all four. If "cows" is absent, nothing changes.
    /// </summary>
    public void setCowShow_l4(int type)
    {
        GameObject objs = getLevelObj("cows");
        if (objs == null)
        {
            return;
        }
        
        for(int i = 0; i < 4; i++)
        {
            GameObject go = objs.transform.FindChild("m" + i).gameObject;
            if (i == type)
            {
                go.SetActive(true);
            }
            else
            {
                go.SetActive(false);
            }
        }

        // Type 3 shows m0 as well as m3, so two cows are visible in that case.
        if (type == 3)
        {
            objs.transform.FindChild("m0").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Flips the shooter to a scale of (-1, 1, 1) over 0.5 s, tilts it to -40° over 0.3 s, then
    /// fires its first child at the player's current position over 0.1 s. The three steps are
    /// chained with OnComplete, so each starts only when the previous one ends.
    /// </summary>
    private void shootMan()
    {
        GameObject man = getLevelObj("shootMan");
        man.transform.DOScale(new Vector3(-1,1,1),0.5f).OnComplete(() =>
        {
            man.transform.DORotate(new Vector3(0, 0, -40), 0.3f).OnComplete(()=>
            {
                Transform arrow = man.transform.GetChild(0);
                arrow.DOMove(transform.position,0.1f).OnComplete(()=>
                {
                    // Setting parent keeps the arrow's world pose, so localPosition and localScale
                    // are set straight afterwards to pin it to the player's origin. That scale is
                    // relative to the player's own scale.
                    arrow.parent = transform;
                    arrow.localPosition = Vector2.zero;
                    arrow.localScale = new Vector2(8, 200);
                    man.transform.DORotate(new Vector3(0,0,0),0.3f);
                });
            });
        });

        // At 3, the "lau8" dialogue is shown, the shooter shrinks to nothing, and playerDie is
        // queued after that dialogue's duration.
        Game3.delay_do(()=>
        {
            Transform tr = getLevelObj("lau8").transform;
            Game3.instance.showSaid(tr, true);

            Game3.delay_do(()=>
            { Game3.instance.playerDie(); }, Game3.instance.getSaidTime(tr));

            man.transform.DOScale(Vector3.zero,0.3f);
        },3);
    }

    /// <summary>
    /// Makes the "g3" sprite visible and moves it 100 units down from wherever it is over 5 s;
    /// SetRelative makes the target an offset. It also activates "g_bc".
    /// </summary>
    public void g3Down_l5()
    {
        GameObject g3 = getLevelObj("g3");
        g3.GetComponent<SpriteRenderer>().enabled = true;
        g3.transform.DOMoveY(-100, 5).SetRelative();
        getLevelObj("g_bc").SetActive(true);
    }

    /// <summary>
    /// Runs only while Game3.state is playing, so any branch that sets state to end silences later
    /// collisions.
    /// </summary>
    void OnCollisionEnter2D(Collision2D obj)
    {
        if (Game3.state != Game3.States.playing)
        {
            return;
        }
        string tag = obj.gameObject.tag;

        // Landing on ground ends a jump started by moveUp. Collisions with ground while not
        // jumping leave the animation alone.
        if (isJumping && tag == "ground")
        {
            Game3.instance.playerAni("init");
            isJumping = false;
        }

        // "obs_" kills the player but does not return, so the level switch below still runs for
        // the same contact. "win" returns immediately.
        switch (tag)
        {
            case "obs_":
                Game3.instance.playerDie(true);
                break;
            case "win":
                Game3.instance.showWin();
                return;
        }

        // Level-specific reactions keyed by the touched object's name. Appending "_" to the name
        // makes a case one-shot, because the new name no longer matches any label.
        switch (Game3.levelNo)
        {
            case 0:
                switch (obj.gameObject.name)
                {
                    case "g1":
                        // Setting the state to end also makes OnTriggerEnter2D return early, so no
                        // further level scripts fire during the one-step delay before death.
                        Game3.state = Game3.States.end;
                        obj.gameObject.SetActive(false);
                        Sound.instance.soundAt(24,0.5f,0, true);                      
                        InputManager3.lockScreen(1);
                        Game3.delay_do(() =>
                        {
                            Game3.instance.playerDie();
                        },1);
                        obj.gameObject.name += "_";
                        break;
                    case "lau1":
                        break;
                };     
                break;
            case 1:
                switch (obj.gameObject.name)
                {
                    // Boarding sequence. It stops fireObj's tweens, places the "lau5" speech 1.5
                    // right of and 1 above the player, and puts the "man" child 0.2 right of and
                    // 0.5 above the player. It also locks input and hides the "bt_l1" button.
                    case "fireObj":
                        Game3.instance.hideTipBt(false);
                        obj.transform.DOKill();
                        Transform lau5 = getLevelObj("lau5").transform;
                        lau5.position = new Vector2(transform.position.x + 1.5f,transform.position.y+1);
                        Transform man = obj.transform.FindChild("man");
                        man.position = new Vector2(transform.position.x + 0.2f,transform.position.y+0.5f);
                        InputManager3.lockScreen(1000);
                        Game3.instance.cav.transform.FindChild("playing/bt_l1").gameObject.SetActive(false);
                        Game3.instance.showSaid(lau5, true);
                        Game3.delay_do(() =>
                        {
                            man.gameObject.SetActive(true);
                            Sound.instance.soundAt(6,1,0,true);
                            // Making the player a child of fireObj carries it along as fireObj
                            // slides linearly to x = 15 over 7 s, and the win is shown on arrival.
                            // OnTriggerEnter2D's "water" case checks this parent.
                            transform.SetParent(obj.transform);
                            obj.transform.DOMoveX(15,7).SetEase(Ease.Linear).OnComplete(()=>
                            {
                                Game3.instance.showWin();
                            });
                        }, Game3.instance.getSaidTime(lau5));
                        obj.gameObject.name += "_";
                        break;
                };
                break;
            case 2:

                switch (obj.gameObject.name)
                {
                    // Stops the tweens of this object and of "p3", then renames it to "g4_"
                    // instead of appending "_".
                    case "temp":
                        obj.transform.DOKill();
                        getLevelObj("p3").transform.DOKill();
                        obj.gameObject.name = "g4_";
                        break;
                };
                break;
            case 3:
                switch (obj.gameObject.name)
                {
                    case "g1":
                        obj.gameObject.SetActive(false);
                        obj.gameObject.name += "_";
                        break;
                    // Records "upP2", reveals the hidden sprite and kills the player. The rename
                    // stops a second record.
                    case "p2":
                        Chapter.record("upP2");
                        obj.gameObject.GetComponent<SpriteRenderer>().enabled = true;
                        Game3.instance.playerDie();
                        obj.gameObject.name += "_";
                        break;
                    // "ma" is not renamed, so every contact with it during play kills the player.
                    case "ma":
                        Game3.instance.playerDie();
                        break;
                };
                break;
            case 5:
                switch (obj.gameObject.name)
                {
                    // Touching blocks "0" to "4" reveals their sprite, plays sound 24 and renames
                    // them. It then checks whether the first five children of "p1" all have their
                    // sprite enabled.
                    case "0":
                    case "1":
                    case "2":
                    case "3":
                    case "4":
                        obj.gameObject.GetComponent<SpriteRenderer>().enabled = true;
                        Sound.instance.soundAt(24,0.5f,0,true);
                        obj.gameObject.name += "_";

                        bool all = true;
                        GameObject p1 = getLevelObj("p1");
                        for (int i = 0; i < 5; i++)
                        {
                            if (!p1.transform.GetChild(i).GetComponent<SpriteRenderer>().enabled)
                            {
                                all = false;
                                break;
                            }
                        }
                        // The follow-up runs only on the contact that completes the set. Earlier
                        // contacts leave all as false once they find a hidden child.
                        if (all)
                        {
                            // Without a "lau7" record, the "lau3" dialogue starts 20 later: input
                            // locks, sound 51 plays, smile runs, and showMy follows after the
                            // dialogue. With the record, the pig drops in instead.
                            if (!Chapter.haveRecord("lau7"))
                            {
                                Game3.delay_do(() =>
                                {
                                    Transform lau3 = getLevelObj("lau3").transform;
                                    Game3.instance.showSaid(lau3);
                                    InputManager3.lockScreen(1000);
                                    Sound.instance.soundAt(51, 0.5f, 1, true);
                                    Game3.instance.smile(-1, 0, 3);
                                    Game3.delay_do(() =>
                                    {
                                        Game3.instance.showMy();
                                    }, Game3.instance.getSaidTime(lau3));
                                }, 20);
                            }
                            else
                            {
                                GameObject pig = getLevelObj("pig");
                                pig.SetActive(true);
                                // The pig bounces down to world y = -1.6 over 1 s. On landing, tip
                                // button 6 is shown and Game3's "snot_l5" starts repeating every 4
                                // s, immediately if showSaid returns false or after the "lau8"
                                // dialogue if it returns true.
                                pig.transform.DOMoveY(-1.6f, 1).SetEase(Ease.OutBounce).OnComplete(() =>
                                {
                                    Sound.instance.soundAt(22, 0.5f, 0, true);
                                    Transform lau8 = getLevelObj("lau8").transform;
                                    bool b8 = Game3.instance.showSaid(lau8);
                                    if (b8)
                                    {
                                        Game3.delay_do(() =>
                                        {
                                            Game3.instance.showTipBt(6);
                                            Sound.instance.soundAt(33, 0.5f, 0, true);
                                            Game3.instance.InvokeRepeating("snot_l5", 0, 4);

                                        }, Game3.instance.getSaidTime(lau8));
                                    }
                                    else
                                    {
                                        Game3.instance.showTipBt(6);
                                        Game3.instance.InvokeRepeating("snot_l5", 0, 4);
                                    }
                                });
                            }
                        }
                        break;
                    case "g3":
                        obj.gameObject.SetActive(false);
                        obj.gameObject.name += "_";

                        break;
                };
                break;
            case 6:
                switch (obj.gameObject.name)
                {
                    // Banana slip: input locks for 2, the "die" animation plays and the state
                    // switches to end so later contacts are ignored. After 1.5 the banana is
                    // hidden and the player dies.
                    case "banana":
                        InputManager3.lockScreen(2);
                        Sound.instance.soundAt(41, 0.5f, 1, true);
                        Game3.instance.playerAni("die");
                        Game3.state = Game3.States.end;
                        Game3.delay_do(() =>
                        {
                            obj.gameObject.SetActive(false);
                            Game3.instance.playerDie();
                        },1.5f);
                        // This is the same "s0" key that the level 2 "bug1" trigger checks.
                        Chapter.record("s0");
                        obj.gameObject.name += "_";
                        break;
                };
                break;
        }

    }

    /// <summary>
    /// Unlike OnCollisionEnter2D, this handler also runs in states other than playing and returns
    /// only once the state is end.
    /// </summary>
    void OnTriggerEnter2D(Collider2D obj)
    {
        if (Game3.state == Game3.States.end)
        {
            return;
        }
        // Touching "endLine" kills the player in every level, and nothing else runs for that
        // trigger.
        if (obj.name == "endLine")
        {
            Game3.instance.playerDie();
            return;
        }

        switch (obj.tag)
        {
            // A "lau" trigger shows its dialogue once; disabling its BoxCollider2D stops it firing
            // again. The level switch below still runs for it, so a named "lau" case can act on
            // the same contact.
            case "lau":
                Game3.instance.showSaid(obj.transform);
                obj.gameObject.GetComponent<BoxCollider2D>().enabled = false;
                break;
            case "obs_":
                Game3.instance.playerDie();
                break;
        }
        switch (Game3.levelNo)
        {
            case 0:
                switch (obj.gameObject.name)
                {
                    // Moves the player to the right edge of the main camera's view and keeps its
                    // height. Viewport (1, 0) maps to the bottom-right corner, and only its x is
                    // used.
                    case "p0":
                        Vector2 rig_pos = Camera.main.ViewportToWorldPoint(new Vector2(1,0));
                        transform.position = new Vector2(rig_pos.x,transform.position.y);
                        obj.gameObject.name += "_";
                         break;
                    // Scripted sequence triggered when showSaid returns true, with input locked at
                    // 1000. After at, the bird crosses to x = -13 over 6 s and "lau4" appears at
                    // the halfway point, 3 s in. Three seconds after the bird arrives "lau1"
                    // appears, "lau2" follows after lau1's duration + 4, and lightning strikes the
                    // player after lau2's duration.
                    case "lau0":
                        bool b = Game3.instance.showSaid(obj.transform);
                        if (b)
                        {
                            // The -1 argument is passed through unchanged to getSaidTime, and the
                            // result sets when the bird sequence starts.
                            float at = Game3.instance.getSaidTime(obj.transform, -1);
                            float time = 6; GameObject bird = getLevelObj("bird");

                            Game3.delay_do(() =>
                            {
                                Game3.delay_do(() =>
                                {
                                    Game3.instance.showSaid(getLevelObj("lau4").transform);
                                },time * 0.5f);

                                bird.transform.DOMoveX(-13, time).SetEase(Ease.Linear).OnComplete(() =>
                                {
                                    Sound.instance.sound_bc(0,false);
                                    Game3.delay_do(() =>
                                    {
                                        Transform lau1 = getLevelObj("lau1").transform;
                                        
                                        Game3.instance.showSaid(lau1);                                     
                                        Game3.delay_do(() =>
                                        {
                                            Transform lau2 = getLevelObj("lau2").transform;
                                            Game3.instance.showSaid(lau2);
                                            Game3.delay_do(() =>
                                            {
                                                Game3.instance.showLightning(transform, true);

                                            }, Game3.instance.getSaidTime(lau2));
                                        }, Game3.instance.getSaidTime(lau1) + 4);
                                    },3);
                                });

                            }, at);
                            InputManager3.lockScreen(1000);
                        }

                        obj.gameObject.name = "lau0_";
                        break;
                    // lau6 and lau7 work the same way: if the dialogue shows, lightning hits the
                    // player once it ends. Fixed "_"-suffixed names make both one-shot.
                    case "lau6":
                        {
                            bool b1 = Game3.instance.showSaid(obj.transform);
                            if (b1)
                            {
                                Game3.delay_do(() =>
                                {
                                    Game3.instance.showLightning(transform,true);
                                }, Game3.instance.getSaidTime(obj.transform));
                                
                            }

                            obj.gameObject.name = "lau6_";
                        }
                        break;
                    case "lau7":
                        {
                            bool b1 = Game3.instance.showSaid(obj.transform);

                            if (b1)
                            {
                                Game3.delay_do(() =>
                                {
                                    Game3.instance.showLightning(transform, true);
                                }, Game3.instance.getSaidTime(obj.transform));
                            }

                            obj.gameObject.name = "lau7_";
                        }
                        break;
                };              
                break;
            case 1:
                switch (obj.gameObject.name)
                {
                    // Reveals the hidden hazard and kills the player.
                    case "p0":
                        obj.GetComponent<SpriteRenderer>().enabled = true;
                        Game3.instance.playerDie();
                        obj.gameObject.name += "_";
                        break;
                    // Input locks and, if the dialogue shows, helper "m0" appears. When the
                    // dialogue ends, input unlocks, buttons bts/0 and bts/1 and m0 are hidden,
                    // sound 7 plays 0.5 later, and the arrow flies linearly to x = -12 over 5 s.
                    case "lau0":
                        GameObject m0 = getLevelObj("m0");
                        InputManager3.lockScreen(1000);
                        bool b = Game3.instance.showSaid(obj.transform);
                        if (b)
                        {
                            m0.SetActive(true);
                            GameObject arrow = getLevelObj("arrow");
                            if (obj.name == "lau3")
                            {
                                arrow = getLevelObj("arrow1");
                            }
                            Game3.delay_do(() =>
                            {
                                InputManager3.lockScreen(0);
                                Game3.instance.cav.transform.FindChild("playing/bts/0").gameObject.SetActive(false);
                                Game3.instance.cav.transform.FindChild("playing/bts/1").gameObject.SetActive(false);
                                m0.SetActive(false);
                                Game3.delay_do(() =>
                                {
                                    Sound.instance.soundAt(7, 0.5f, 0, true);
                                }, 0.5f);
                                arrow.transform.DOMoveX(-12, 5).SetEase(Ease.Linear).OnComplete(() =>
                                {
                                    
                                });
                            }, Game3.instance.getSaidTime(obj.transform));
                        }
                        obj.name = "lau0_";
                        break;
                    // DOKill(false) stops the arrow where it is without jumping it to its end
                    // point. The player's height picks the reply: y >= 0 gives "lau1", lower gives
                    // "lau2". If it shows, death follows after its duration.
                    case "arrow":
                        Debug.Log("shoot at arrow");
                        obj.transform.DOKill(false);
                        Transform sp = null;
                        if (transform.position.y >= 0)
                        {
                            sp = getLevelObj("lau1").transform;
                        }
                        else
                        {
                            sp = getLevelObj("lau2").transform;
                        }

                        bool b1 = Game3.instance.showSaid(sp); 
                        if(b1)
                        {
                            Game3.delay_do(() =>
                            {
                                Game3.instance.playerDie();
                            }, Game3.instance.getSaidTime(sp));
                            // The hit sound is timed 1.5 before getSaidTime(sp, 2). For example, a
                            // result of 4 puts the sound at 2.5.
                            Game3.delay_do(() =>
                            {
                                Sound.instance.soundAt(4,0.5f,1,true);
                            }, Game3.instance.getSaidTime(sp,2)-1.5f);
                        }
                        obj.name = "arrow_";
                        break;
                    case "arrow1":
                        obj.transform.DOKill(false);
                        Transform sp1 = null;
                        // The cutoff here is y = -0.8, and at or below it gives "lau7", otherwise
                        // "lau6". Otherwise it mirrors the "arrow" case.
                        if (transform.position.y <= -0.8f)
                        {
                            sp1 = getLevelObj("lau7").transform;
                        }
                        else
                        {
                            sp1 = getLevelObj("lau6").transform;
                        }

                        bool b2 = Game3.instance.showSaid(sp1);
                        if (b2)
                        {
                            Game3.delay_do(() =>
                            {
                                Game3.instance.playerDie();
                            }, Game3.instance.getSaidTime(sp1));
                            Game3.delay_do(() =>
                            {
                                Sound.instance.soundAt(4, 0.5f, 1, true);
                            }, Game3.instance.getSaidTime(sp1, 2) - 1.5f);
                        }
                        obj.name += "_";
                        break;
                    // Starts the fire with fire_l1: right away if the dialogue does not show,
                    // otherwise after the dialogue, which also unlocks input. Helper m0 is shown
                    // for 2 while the dialogue runs.
                    case "lau4":
                        {
                            bool b3 = Game3.instance.showSaid(obj.transform);

                            GameObject fireObj = getLevelObj("fireObj");
                            GameObject m0_ =getLevelObj("m0");
                            if (b3)
                            {
                                m0_.SetActive(true);

                                Game3.delay_do(() =>
                                {
                                    m0_.SetActive(false);
                                },2);

                                Game3.delay_do(() =>
                                {
                                    InputManager3.lockScreen(0);
                                    Game3.instance.fire_l1();
                                }, Game3.instance.getSaidTime(obj.transform)); 
                            }
                            else
                            {
                                Game3.instance.fire_l1();
                            }
                            // The "bt_l1" button shown here is hidden again by the "fireObj"
                            // collision.
                            Game3.instance.cav.transform.FindChild("playing/bt_l1").gameObject.SetActive(true);
                            obj.name = "lau4_";
                            break;
                        }

                    // Touching the moving fireObj as a trigger, rather than colliding with it,
                    // stops its tween and kills the player.
                    case "fireObj":
                        obj.transform.DOKill(false);
                        Game3.instance.playerDie();
                        obj.name += "_";
                        break;
                    case "fire":
                        Game3.instance.playerDie();
                        obj.name += "_";
                        break;
                    case "water":
                        // The player has a parent only after riding fireObj, so the splash sound
                        // plays only for an unmounted entry. The collider is disabled either way,
                        // which makes the case one-shot without a rename.
                        if (transform.parent == null)
                        {
                            Sound.instance.soundAt(13,0.5f,1,true);
                        }
                        obj.GetComponent<BoxCollider2D>().enabled = false;
                        break;
                    };
                break;
            case 2:
                switch (obj.gameObject.name)
                {
                    // showAndDie gets the trap object, and the rename stops a second call.
                    case "p3":
                         Game3.instance.showAndDie(obj.gameObject);
                        obj.name += "_";
                        break;
                    // If the dialogue shows, the "end/reStart" button appears, input locks and
                    // sound 10 plays. Four later "lau1" appears, and smoke_l2 runs one after that
                    // dialogue ends.
                    case "lau0":
                        bool b = Game3.instance.showSaid(obj.transform);
                        if (b)
                        {
                            Game3.instance.cav.transform.FindChild("end/reStart").gameObject.SetActive(true);
                            InputManager3.lockScreen(1000);
                            Sound.instance.soundAt(10, 0.5f, 1, true);
                            Game3.delay_do(() =>
                            {
                                Transform lau1 = getLevelObj("lau1").transform;
                                Game3.instance.showSaid(lau1);
                                Game3.delay_do(() =>
                                {
                                    Game3.instance.smoke_l2();
                                }, Game3.instance.getSaidTime(lau1) + 1);
                            }, 4);
                        }
                        // Runs whether or not the dialogue showed: "g1" stops being kinematic, so
                        // gravity and collisions start moving it.
                        getLevelObj("g1").GetComponent<Rigidbody2D>().isKinematic = false;
                        if (Chapter.haveRecord("lau4"))
                        {
                            Sound.instance.sound_bc(65,false);
                        }
                        obj.name += "_";
                        break;
                    // The vertical speed on entry chooses the outcome. For example, a speed of -6
                    // (magnitude under 8.5) shows "p1", and -10 hides p1 and plays the splash
                    // sound.
                    case "water":
                        float speed = transform.GetComponent<Rigidbody2D>().velocity.y;
                        GameObject p1 =getLevelObj("p1");
                        if (Mathf.Abs(speed) < 8.5f)
                        {
                            p1.SetActive(true);
                        }
                        else
                        {
                            p1.SetActive(false);
                            Sound.instance.soundAt(13,0.5f,1,true);
                        }
                        obj.name += "_";
                        break;
                    // The first time, it records "s0" and calls meetBug_l2; once the record
                    // exists, it kills the player. The name is not changed, so every entry is
                    // checked again.
                    case "bug1":
                        if (Chapter.haveRecord("s0"))
                        {
                             Game3.instance.playerDie(true);
                        }
                        else
                        {
                            Chapter.record("s0");
                            Game3.instance.meetBug_l2();
                        }
                        break;
                    // Starts Game3's repeating "showBug2_l2" every 0.7 s, after a 0.1 s first
                    // delay. If the "lau4" dialogue shows, this starts when it ends, together with
                    // background sound 65.
                    case "p2":
                        {
                            Transform lau4 = getLevelObj("lau4").transform;
                            bool b1 = Game3.instance.showSaid(lau4);
                            if(b1)
                            {
                                Sound.instance.sound_bc(65,false);
                                Game3.delay_do(() =>
                                {
                                    Game3.instance.InvokeRepeating("showBug2_l2",0.1f,0.7f);
                                }, Game3.instance.getSaidTime(lau4));
                            }
                            else
                            {
                                Game3.instance.InvokeRepeating("showBug2_l2", 0.1f, 0.7f);
                            }
                            obj.name += "_";
                        }
                        break;
                };
                break;
            case 3:
                switch (obj.gameObject.name)
                {
                    case "lau0":
                        bool b = Game3.instance.showSaid(obj.transform);
                        GameObject ma = getLevelObj("ma");
                        // tm is the delay before "ma" starts moving: getSaidTime(obj, 3) when the
                        // dialogue shows, otherwise 0. It also shifts the 50 + tm timer below.
                        float tm = 0;
                        if (b)
                        {       
                            tm = Game3.instance.getSaidTime(obj.transform, 3);
                            Game3.delay_do(() => {
                                Game3.instance.level_obj.transform.FindChild("bt_l3").gameObject.SetActive(true);
                                ma.SetActive(true);
                                // ma walks linearly to x = -5.5 over 5 s with background sound 17,
                                // and the "bt_l3" button under level_obj appears in the dialogue
                                // case.
                                ma.transform.DOMoveX(-5.5f, 5).SetEase(Ease.Linear);
                                Sound.instance.sound_bc(17, false);

                            }, tm);
                            Game3.instance.smile(58, 1, Game3.instance.getSaidTime(obj.transform,3) - 1f);
                            
                            Game3.instance.smile(58, 1, Game3.instance.getSaidTime(obj.transform) - 1f);
                           
                        }
                        else
                        {
                            ma.SetActive(true);   
                            ma.transform.DOMoveX(-5.5f, 5).SetEase(Ease.Linear);
                            Sound.instance.sound_bc(17, false);
                        }
                        // At 50 + tm, ma's movement, animator and background sound stop and sound
                        // 49 plays. Its first child flashes: DOFade to 1 with 2 yoyo loops goes up
                        // and back to its starting alpha.
                        Game3.delay_do(()=>
                        {                           
                            ma.transform.DOKill();
                            ma.GetComponent<Animator>().enabled = false;
                            Sound.instance.stopSound_bc();
                            Sound.instance.soundAt(49,1,1,true);

                            ma.transform.GetChild(0).GetComponent<SpriteRenderer>().DOFade(1,0.3f).SetLoops(2,LoopType.Yoyo).OnComplete(()=>
                            {
                                // Falls toward the way ma faces: a negative x scale gives -90°,
                                // otherwise 90°.
                                float dir = (ma.transform.localScale.x<0)?-90:90;
                                ma.transform.DORotate(new Vector3(0,0,dir),0.2f).OnComplete(()=>
                                {
                                    Sound.instance.soundAt(18,0.5f,0,true);
                                });
                                Game3.delay_do(()=>
                                { 
                                    Sound.instance.soundAt(31,0.7f,0,true);

                                },1);
                                   // Three after the fall, the "pic" scene opens with its "lau"
                                   // dialogue and input locked. The house rocks 20° and back three
                                   // times (6 yoyo loops) 4 before the dialogue ends, and the
                                   // picture closes with a win when it does.
                                   Game3.delay_do(()=>
                                   { 
                                       GameObject pic = getLevelObj("pic");                               
                                       pic.SetActive(true);
                                       Transform tr = pic.transform.FindChild("lau");
                                       Game3.instance.showSaid(tr,true);
                                       InputManager3.lockScreen(1000);

                                       Sound.instance.soundAt(62, 0.5f, 0, true);
                                       Game3.instance.hideTitle();

                                       Game3.instance.smile(58, 1, Game3.instance.getSaidTime(tr) - 3f);

                                       Game3.delay_do(()=>
                                       { 
                                           pic.transform.FindChild("house").DORotate(new Vector3(0,0,-20),0.3f).SetRelative().SetLoops(6,LoopType.Yoyo);
                                       },Game3.instance.getSaidTime(tr)-4);
                                       Game3.delay_do(()=>
                                       { 
                                           pic.SetActive(false);
                                           Game3.instance.showWin();
                                       },Game3.instance.getSaidTime(tr));

                                   },3f);
                            });
                        }, 50 + tm);
                        obj.gameObject.name += "_";
                        break;
                };
                break;
            case 4:
                switch (obj.gameObject.name)
                {
                    // If the dialogue shows, sound 67 plays and manKick_l4 runs 0.5 before the
                    // dialogue ends. Otherwise "p1" appears, Game3's "timeCount_l4" ticks every 1
                    // s after a 1 s delay, and "clock" is recorded.
                    case "lau3":
                        Transform tr2 = getLevelObj("lau3").transform;
                        Transform man1 = getLevelObj("m1").transform;
                        bool b2 = Game3.instance.showSaid(tr2);
                        if (b2)
                        {
                            Sound.instance.soundAt(67,0.5f,2,true);
                            Game3.delay_do(()=>{
                                Game3.instance.manKick_l4();
                            },Game3.instance.getSaidTime(tr2)-0.5f);

                        }
                        else
                        {
                            getLevelObj("p1").SetActive(true);
                            Game3.instance.InvokeRepeating("timeCount_l4", 1, 1);
                            Chapter.record("clock");
                        }
                        obj.gameObject.name += "_";
                        break;
                    case "lau4":
                        Game3.instance.showSaid(obj.transform);
                        Sound.instance.sound_bc(66, false);
                        obj.gameObject.name += "_";
                        break;
                    case "p2":
                        obj.GetComponent<SpriteRenderer>().enabled = true;
                        Game3.instance.playerDie();
                        obj.gameObject.name += "_";
                        break;
                    // While the player moves vertically faster than 0.2, each entry switches the
                    // text between its two glyphs and plays sound 24. The case is never renamed,
                    // so repeated passes keep toggling, and the "tor" case below reads the result.
                    case "tex1":
                        if (Mathf.Abs(GetComponent<Rigidbody2D>().velocity.y) > 0.2f)
                        {
                            TextMesh tsm = obj.GetComponent<TextMesh>();
                            if(tsm.text=="八")
                            {
                                tsm.text = "者";
                            }
                            else
                            {
                                tsm.text = "八";
                            }
                            Sound.instance.soundAt(24,0.5f,0,true);
                        }
                        break;
                    // If "lau2" shows, input locks, the hazard appears with sound 20 and death
                    // follows after the dialogue. Otherwise the result depends on tex1's current
                    // glyph: the one tested here reveals the hazard and kills the player 0.5
                    // later, and any other leaves the player alive.
                    case "tor":
                        Transform lau2 = getLevelObj("lau2").transform;
                        bool b4 = Game3.instance.showSaid(lau2);
                        if (b4)
                        {
                            InputManager3.lockScreen(1000);
                            obj.GetComponent<SpriteRenderer>().enabled = true;
                            Sound.instance.soundAt(20,0.5f,0,true);
                            Game3.delay_do(() =>
                            {
                                Game3.instance.playerDie(false);
                            }, Game3.instance.getSaidTime(lau2));
                        }
                        else
                        {
                            if (getLevelObj("tex1").GetComponent<TextMesh>().text == "八")
                            {
                                obj.GetComponent<SpriteRenderer>().enabled = true;
                                Game3.delay_do(() =>
                                {
                                    Game3.instance.playerDie(true);
                                    
                                }, 0.5f);
                                InputManager3.lockScreen(1);
                            }
                        }
                        obj.gameObject.name += "_";
                        break;
                    // The ending: input locks, tip buttons hide and the picture is shown with
                    // sound 59. Sound 46 plays at 4, and the win comes 5 after that, 9 in total.
                    case "win":
                        {
                            InputManager3.lockScreen(1000);
                            Game3.instance.hideTipBt(false);
                            Sound.instance.soundAt(59, 0.5f, 0, true);
                            GameObject pic = getLevelObj("pic");

                            Game3.instance.showPic(pic);
                            Game3.delay_do(()=>{
                                Sound.instance.soundAt(46,0.5f,0,true);
                            Game3.delay_do(()=>{
                                 Game3.instance.showWin();
                            },5);

                            },4);

                            obj.gameObject.name += "_";
                        }
                        break;
                };
                break;
            case 5:
               
                switch (obj.name)
                {
                    case "lau9":
                        {
                           Game3.instance.showSaid(obj.transform);
                            
                           obj.gameObject.name += "_";
                        }
                        break;
                    // Background sound 70 starts. If "lau0" shows, input locks and shoot_l5(0)
                    // fires when it ends.
                    case "lau0":
                        Sound.instance.sound_bc(70,false);
                        Transform lau0 = getLevelObj("lau0").transform;
                        bool b5 = Game3.instance.showSaid(lau0);
                        if (b5)
                        {
                            InputManager3.lockScreen(1000);
                            float dur = Game3.instance.getSaidTime(lau0);
                            Game3.delay_do(() =>
                            {
                                Game3.instance.shoot_l5(0);
                            }, dur);
                            Game3.delay_do(() =>
                            {
                            }, Game3.instance.getSaidTime(lau0, 3) + 0.5f);
                        }
                        obj.gameObject.name += "_";
                        break;
                    // "p1" appears, Game3's "shootBian_l5" repeat is cancelled and m0's animator
                    // stops. Without a "lau1" record, a car drives in and the sequence plays; with
                    // the record, m0 is simply hidden.
                    case "p0":
                        
                        getLevelObj("p1").SetActive(true);
                        Game3.instance.CancelInvoke("shootBian_l5");
                        getLevelObj("m0").GetComponent<Animator>().enabled = false;
                        if (!Chapter.haveRecord("lau1"))
                        {
                            InputManager3.lockScreen(1000);
                            GameObject car = getLevelObj("car");
                            car.SetActive(true);
                            Sound.instance.soundAt(28,0.5f,0,true);
                            // The car reaches x = 8 in 3 s, then "lau1" shows. After that dialogue
                            // the car eases to x = 6, m0 disappears, and after 1 the car turns
                            // around and leaves for x = 15. The player line and smile follow, and
                            // input unlocks 4 later.
                            car.transform.DOMoveX(8,3).OnComplete(()=>{

                                Transform lau1 = getLevelObj("lau1").transform;
                                Game3.instance.showSaid(lau1);
                                Game3.delay_do(()=>{
                                    car.transform.DOMoveX(6,1).OnComplete(()=>{
                                        getLevelObj("m0").SetActive(false);
                                        
                                    Game3.delay_do(()=>{
                                        // A negative x scale mirrors the car sprite before it
                                        // drives back the other way.
                                        car.transform.localScale = new Vector2(-1,1);
                                        Sound.instance.soundAt(28,0.5f,0,true);
                                        car.transform.DOMoveX(15,3).SetEase(Ease.Linear).OnComplete(()=>{ 
                                            Game3.instance.playerSaid(getLevelObj("lau2").transform);
                                            Game3.delay_do(()=>{
                                                    Game3.instance.smile();
                                                    InputManager3.lockScreen(0);
                                            },4);
                                                                       
                                             });                                       
                                          
                                    },1);                             
                                    
                                    });                              
                                },Game3.instance.getSaidTime(lau1));  
                            });
                        }
                        else
                        {
                            getLevelObj("m0").SetActive(false);                         
                        }
                        obj.gameObject.name += "_";
                        break;
                    // The player always dies with true. If the "lau10" dialogue shows, it is
                    // attached to the player and death waits for it to end. setRateSign(false)
                    // runs in both cases.
                    case "snot":
                        {
                            Transform lau10 = getLevelObj("lau10").transform;
                            bool b6 = Game3.instance.showSaid(lau10);
                            if (b6)
                            {
                                Game3.instance.setLauTo_player(lau10);
                                Game3.delay_do(() =>
                                {
                                    Game3.instance.playerDie(true);
                                }, Game3.instance.getSaidTime(lau10));
                            }
                            else
                            {
                                Game3.instance.playerDie(true);
                            }
                            Game3.instance.setRateSign(false);
                            obj.gameObject.name += "_";
                        }
                        break;
                };
                break;
            case 6:
                switch (obj.gameObject.name)
                {
                    // Reveals the hidden hazard and kills the player.
                    case "p1":
                        obj.GetComponent<SpriteRenderer>().enabled = true;
                        Game3.instance.playerDie();
                        obj.gameObject.name += "_";
                        break;
                    // Background sound 69 starts. If the dialogue shows, m0 fades out over 1 s,
                    // ending one before getSaidTime(obj, 6). When the dialogue ends, the picture
                    // opens with its own dialogue, and after that the picture closes and "banana"
                    // is activated for the level 6 collision case.
                    case "lau0":
                        Sound.instance.sound_bc(69,false);
                        bool b = Game3.instance.showSaid(obj.transform);
                        if (b)
                        {
                            Game3.delay_do(()=>{
                                getLevelObj("m0").GetComponent<SpriteRenderer>().DOFade(0,1);
                            }, Game3.instance.getSaidTime(obj.transform, 6)-1);
                            
                            Game3.delay_do(()=>{
                                   GameObject pic = getLevelObj("pic");

                                   Transform lau = pic.transform.FindChild("lau");
                                   pic.SetActive(true);
                                   Game3.instance.showSaid(lau, true);

                                   Game3.delay_do(() =>
                                   {
                                       pic.SetActive(false);
                                       getLevelObj("banana").SetActive(true);
                                   }, Game3.instance.getSaidTime(lau));
                               }, Game3.instance.getSaidTime(obj.transform) );
                        }
                        obj.name = "lau0_";
                        break;
                };
                break;
        }
    }

    /// <summary>
    /// Forwards to Game3.instance.end().
    /// </summary>
    private void toEnd()
    {
        Game3.instance.end();
    }

    /// <summary>
    /// Reports false when ground blocks the side the player faces. For each of points[2] and
    /// points[3] it casts a half-unit segment that ends at the point and starts 0.5 back along the
    /// facing direction, masked to the "ground" layer.
    /// </summary>
    bool haveSpace(float type)
    {
        Vector2 point = points[2].position;
        Vector2 point_ = points[3].position;
       
        int dir =type>0?1:-1;
        // For example, with type > 0 and points[2] at (3, 1), the segment runs from (2.5, 1) to
        // (3, 1). A negative type starts it at (3.5, 1).
        bool b1 = Physics2D.Linecast(new Vector2(point.x - 0.5f*dir, point.y),point, 1 << LayerMask.NameToLayer("ground"));
        bool b2 = Physics2D.Linecast(new Vector2(point_.x - 0.5f * dir, point_.y), point_, 1 << LayerMask.NameToLayer("ground"));
        if (b1 || b2)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Moves the player one frame's step left (-1) or right (1). It sets the facing scale first, so
    /// the player turns even when blocked.
    /// </summary>
    public void walk( int type)
    {
        // The left bound check uses the raw input before playerDir is applied, so only a left
        // press is stopped at InputManager3.lBound.
        if (type == -1)
        {
            if (transform.position.x <= InputManager3.lBound)
            {
                return;
            }
        }

        // After this, type is the actual direction: with playerDir = -1, a right press (1) becomes
        // -1.
        type *=playerDir;

        // The scale x is truncated to an int before comparing, and a new facing replaces x with ±1
        // while keeping the current y scale.
        if ((int)transform.localScale.x != type)
        {
            transform.localScale = new Vector2(type,transform.localScale.y);
        }

        if (!haveSpace(type))
        {
            return;
        }
        // The step is Game.walk_speed × deltaTime × type along the player's own x axis. This keeps
        // the distance per second the same at any frame rate.
        transform.Translate(Game.walk_speed * Time.deltaTime * type, 0,0);
    }

    /// <summary>
    /// Starts a jump when ground overlaps the half-unit segment above points[0] or points[1], or
    /// when canJump is set. A successful jump sets the animation, velocity, flags and sound
    /// together.
    /// </summary>
    public void moveUp()
    {
        Vector2 point = points[0].position;
        Vector2 point_ = points[1].position;
        bool b1 = Physics2D.Linecast(new Vector2(point.x, point.y + 0.5f), point, 1 << LayerMask.NameToLayer("ground"));
        bool b2 = Physics2D.Linecast(new Vector2(point_.x, point_.y + 0.5f), point_, 1 << LayerMask.NameToLayer("ground"));
        if (b1 || b2||canJump)
        {
            Game3.instance.playerAni("jump");
            // Horizontal velocity is set to zero, and playerDir sets the sign of the vertical
            // launch.
            GetComponent<Rigidbody2D>().velocity = new Vector2(0, Game.jump_speed*playerDir);
            isJumping = true;
            canJump = false;
            Sound.instance.soundAt(50,0.5f,2,true);
        }
    }
}
