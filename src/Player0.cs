/*
 * Drives the player character and scripts most level events from its contacts. walk and moveUp
 * move and jump the body, checking for ground with short line casts from its child probe points.
 * OnCollisionEnter2D and OnTriggerEnter2D act only while Game0.state is playing, then branch first
 * on Game0.levelNo and then on the other object's name. Most cases rename the object they handle,
 * often by adding "_", so a later contact matches a different case or none. Several renames are
 * later matched by name in another case or method. getLevelObj is the shared lookup for scene
 * objects under the object named "level".
 */
using UnityEngine;
using DG.Tweening;

public class Player0 : MonoBehaviour {
    /// <summary>
    /// Backing field for instance; it is assigned in Start, so instance returns null until Start
    /// has run.
    /// </summary>
    static Player0 own;
    /// <summary>
    /// Filled in Start from the first children in hierarchy order: moveUp probes with indexes 0 and
    /// 1, and haveSpace probes with indexes 2 and 3.
    /// </summary>
    Transform[] points = new Transform[4];
    public Animator ani;//player ani
    public bool moveUp_test;
    [HideInInspector]
    public float walk_speed;
    [HideInInspector]
    public float moveUpspeed;

    /// <summary>
    /// Lets moveUp jump once even when neither ground probe hits; moveUp clears it after each jump.
    /// </summary>
    public bool canJump;
    /// <summary>
    /// Set by moveUp and cleared on the next collision with an object tagged "ground", which also
    /// resets the animation to "init".
    /// </summary>
    public bool isJumping;
    /// <summary>
    /// Counter for the level 9 "book" trigger, which increments it and resets it to zero.
    /// </summary>
    int book_l9;
	public static Player0 instance
    {
        get { return own; }
    }
    /// <summary>
    /// Registers this component as the shared instance, caches the Animator and records the probe
    /// transforms before any movement call uses them.
    /// </summary>
    void Start() {
		own = this;
		if (!own) { Debug.Log("Err:own=null"); }
        ani = GetComponent<Animator>();
        for (int a = 0; a < this.transform.childCount; a++)
        {
            points[a] = this.transform.GetChild(a);
        }
	}
	//function-------------
    public void propRot(Transform tr,float ang,char type)
    {
    }
    /// <summary>
    /// Acts only while a level child named "p1_2" exists; the level 4 trigger case "p3" gives it
    /// that name. Renaming it "p1_3" right after the tween starts means later calls find nothing,
    /// so the speed is halved only once. After the 8 s rotation back to zero, a length within range
    /// makes g1's collider solid and hides p1. Otherwise input is locked for 2 s and p1 bounces
    /// back to -90 degrees.
    /// </summary>
    public void isOk_l4()
    {
        GameObject p1 = getLevelObj("p1_2");
        if (p1 != null)
        {
            p1.transform.DOKill();
            Sound.instance.soundAt(13,0.5f);
            walk_speed *= 0.5f;
            float t = 8f;
            p1.transform.DORotate(Vector3.zero, t).SetEase(Ease.Linear).OnComplete(()=> {
                if ( p1LenOk_l4())
                {
                    getLevelObj("g1").GetComponent<BoxCollider2D>().isTrigger=false;
                    p1.SetActive(false);
                }else
                {
                    InputManager0.lockScreen(2);
                    p1.transform.DORotate(new Vector3(0, 0, -90), 2f).SetEase(Ease.OutBounce);
                } });
            p1.name = "p1_3";
        }
    }
    /// <summary>
    /// Accepts the x scale of the object tagged "p1_l4" when it lies in 460..500 inclusive, so 480
    /// passes and 459.9 fails. isOk_l4 and two level 4 cases use it to decide the outcome after a
    /// rotation.
    /// </summary>
    bool p1LenOk_l4()
    {
        GameObject obj = GameObject.FindWithTag("p1_l4");
        float sca = obj.transform.localScale.x;
        if (sca >= 460 && sca <= 500)
        {
            Debug.Log("lenOk------");
            return true;
        }
        return false;
    }
    /// <summary>
    /// Does its work only when p10 exists and is still inactive, so after p10 is activated further
    /// calls return at once.
    /// </summary>
    public void setObs_l7()
    {
        GameObject p10 = getLevelObj("p10");
        if (p10 == null) { return; }
        if (!p10.activeSelf)
        {
            // Viewport (0,0) maps to the world position of the camera's lower-left corner. A
            // player more than 0.3 units left of that edge reloads the level through loadLevel(1)
            // instead of arming the bars.
            Vector2 boot= Camera.main.ViewportToWorldPoint(Vector2.zero);
            float bx = boot.x-0.3f;
            if (this.transform.position.x < bx)
            {
                Game0.instance.loadLevel(1);
                return;
            }
            GameObject barsObj = getLevelObj("bars");
            Transform parTr = barsObj.transform;
            for( int a=0;a< parTr.childCount; a++)
            {
                // Every child of "bars" takes the "obs_" tag, which makes OnCollisionEnter2D kill
                // the player on contact with it.
                parTr.GetChild(a).tag = "obs_";
            }
            p10.SetActive(true);
            getLevelObj("p11").SetActive(false);
            Debug.Log("level 7 set obs_ true");
        }
    }
    /// <summary>
    /// Looks the name up below the object called "level" and returns null when nothing matches. The
    /// name may be a path such as "p0/p5". A scene object named "level" is assumed to exist,
    /// because its transform is used without a check.
    /// </summary>
    public GameObject getLevelObj(string name)
    {
        GameObject level = GameObject.Find("level");
        Transform fin = level.transform.FindChild(name);
        if (fin){return fin.gameObject; }
        return null;
    }
 	//fuction------
    void OnCollisionEnter2D(Collision2D obj)
    {
        // Ignores contacts unless the game is in the playing state, so a case that sets the state
        // to end also blocks other collision events.
        if (Game0.state != Game0.States.playing) { return; }
        // Captured so delayed lambdas still refer to the collided object after this handler has
        // returned.
        GameObject cObj = obj.gameObject;
		string collTag= obj.gameObject.tag;
        if (isJumping && collTag== "ground")
        {
            Game0.instance.playerAni("init");
            isJumping = false;
        }
		// A deadly contact does not return early; the per-level name switch below still runs for
		// the same object.
		if(collTag=="obs_")
        {
            Game0.instance.playerDie(obj.gameObject);
        } 
		// Each inner switch matches the object's current name, so renaming inside a case decides
		// what a repeated contact does.
		switch(Game0.levelNo)
		{
		case 1:
            switch (obj.gameObject.name)
            {
                case "g1":
                case "g4":
                    Sound.instance.soundAt(31,0.5f);
                    // Both names sink 10 units relative over 1 s after a 0.2 s delay, and both are
                    // renamed "g1_" so they fire only once.
                    obj.gameObject.transform.DOMoveY(-10, 1).SetDelay(0.2f).SetEase(Ease.Linear).SetRelative().OnComplete(()=> {});
                    obj.gameObject.name = "g1_";
                    break;
                case "p1":
                    obj.gameObject.GetComponent<SpriteRenderer>().enabled = true;
                    Transform said=obj.transform.GetChild(0);
                    // When the speech is shown, death waits for its duration; otherwise the player
                    // dies at once.
                    bool isSaid = showSaid(said);
                    if (isSaid)
                    {
                        Game0.delay_do(() => { Game0.instance.playerDie(null); }, Game0.instance.getSaidTime(said,-1), true);
                    }else
                    {
                        Game0.instance.playerDie(null); 
                    }
                    obj.gameObject.name = "p1_";
                    break;
                case "p3_":
                    // Setting the state to end blocks the handlers until the elastic tween
                    // finishes and restores playing.
                    Game0.state = Game0.States.end;
                    Game0.instance.playerAni("init");
                    GameObject scrollObj = getLevelObj("p0/p5");
                    scrollObj.SetActive(false); 
                    obj.transform.GetComponents<BoxCollider2D>()[0].enabled = false;
                    // The player is frozen as a static body and parented to the platform at its
                    // first child's position, so the platform carries the player.
                    GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
                    transform.position = obj.transform.GetChild(0).position; 
                    transform.SetParent(obj.transform);
                    Sound.instance.soundAt(31,0.5f);
                    obj.transform.DOKill();
                    float downT=0.5f;
                    // The second move waits downT seconds, so the platform first rises to y 4.5 in
                    // 0.5 s and then settles to 3.2 by 1.5 s.
                    obj.transform.DOMoveY(4.5f, downT).OnComplete(()=>{} );
                    // The parent check runs about 1 s after the settle, at roughly 2.5 s. That is
                    // before the 5 s release below, so the player dies and the tip is shown while
                    // still parented.
                    obj.transform.DOMoveY(3.2f, 1).SetDelay(downT).SetEase(Ease.OutElastic).OnComplete(()=>{ Game0.state=Game0.States.playing; Game0.delay_do(() => { if (Game0.instance.player.transform.parent != null) { Game0.instance.playerDie(cObj); Game0.instance.setTipBt(0); } }, 1f,true);} );
                    // After 5 s the player is unparented and made dynamic again.
                    Game0.delay_do(() => { transform.parent = null;GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic; }, 5f,true);
                    obj.gameObject.name = "p3__";
                    break;
				case "p4":
                    Sound.instance.soundAt(31,0.5f);
                    obj.transform.GetComponent<SpriteRenderer>().enabled = true;
				   // Fades the renderer's material to half alpha over 0.5 s.
				   obj.transform.GetComponent<Renderer>().material.DOFade(0.5f, 0.5f).OnComplete(()=>{ } );
				    obj.gameObject.name = "p4_";
				    break;
				   case "p5":
				    obj.transform.GetComponent<SpriteRenderer>().enabled = true;
					break;
			}
			break;
		case 2:
            switch (obj.gameObject.name)
            {
                case "p2":
                case "p3":
                    obj.transform.DOKill();
                    // Stops the object's tweens and appends "_", so later contacts no longer match
                    // these names.
                    obj.gameObject.name += "_";
                    break;
                case "g5":
                    // Swings to -90 degrees in 0.2 s, then bounces back to 0 over 2 s after a 0.2
                    // s pause.
                    obj.transform.DORotate(new Vector3(0, 0, -90), 0.2f).SetEase(Ease.Linear).OnComplete(()=>{
                        obj.transform.DORotate(new Vector3(0, 0, 0),2).SetEase(Ease.OutBounce).SetDelay(0.2f);
                    } );
                    Sound.instance.soundAt(7,0.5f);
                    Chapter.record("tog5");
                    Debug.Log("recore g5");
                    obj.gameObject.name = "g5_";
                    break;
                case "p5":
                case "p4":
                    obj.transform.GetComponent<SpriteRenderer>().enabled = true;
                    break;
                case "p8":
                    obj.gameObject.GetComponent<SpriteRenderer>().enabled = true;
                    Game0.instance.playerDie(null);
                    Chapter.record("bian1");
                    obj.gameObject.name += "_";
                    break;
                // "p6_" is the name the level 2 trigger case "p6" gives its patrolling object.
                // Touching it kills the player and stops the patrol, and the rename to "p6_0"
                // keeps the case from repeating.
                case "p6_":
                    if(Game0.state== Game0.States.playing) {
                        Game0.instance.playerDie(cObj);
                    }
                    obj.transform.DOKill();
                    obj.gameObject.name = "p6_0";
                    break;
            }
			break;
		case 4:
			switch(obj.gameObject.name)
            {
                    case "p5":
                        Game0.instance.playerDie(null);
                        obj.gameObject.GetComponent<SpriteRenderer>().enabled = true;
                        obj.gameObject.name += "_";
                        break;
				// Shows the lau0 speech and activates m0 for the speech's duration; when that time
				// is up a sound plays and m0 is hidden. g1 moves 5 units right over 5 s, starting
				// 1 s after the speech ends.
				case "g1":
                         Transform lauTr = getLevelObj("lau0").transform;
                         Game0.instance.showSaid(lauTr, true);
                         float delayTime=saidTime(lauTr); 
					     GameObject m0 = getLevelObj("m0");
					     m0.SetActive(true);
					     obj.gameObject.transform.DOMoveX(5, 5).SetDelay(delayTime+1).SetEase(Ease.Linear).SetRelative();
					     Game0.delay_do(()=>{ Sound.instance.soundAt(11, 0.5f); m0.SetActive(false);},delayTime,true);
                         Sound.instance.soundAt(12,0.5f);
                         Chapter.record("g1ok");
					    obj.gameObject.name = "g1_";
				    break;
				// "p1_" is set by the level 4 trigger case "p4". Input stays locked for the same 2
				// s the rotation takes. If the length check passes afterwards, p6 is hidden and p2
				// is shown.
				case "p1_":
                    float hdTime=2f;
                    InputManager0.lockScreen(hdTime);
                                Sound.instance.soundAt(13,0.5f);
					obj.gameObject.transform.DORotate(Vector3.zero, hdTime).OnComplete(()=>{  
                        if (p1LenOk_l4())
                    {
                        this.getLevelObj("p6").SetActive(false);
                        this.getLevelObj("p2").SetActive(true);
                    }
					} );
					// The level 4 trigger case "p2" looks for this name.
					obj.gameObject.name = "p1_0";
					break;
			}
			break;
		case 6:
			switch(obj.gameObject.name)
            {
                    case "g1":
                        // Sinks the platform only when the player touches it from above y -2.1.
                        if (transform.position.y > -2.1f)
                        {
                            obj.transform.DOMoveY(-2.5f,0.2f).SetEase(Ease.Linear).SetRelative();
                            obj.gameObject.name = "g1_";
                            Game0.instance.deSound();
                        }
                        break;
                    case "g2":
                        // Hidden 0.5 s after the contact.
                        Game0.delay_do(()=> { obj.gameObject.SetActive(false); Game0.instance.deSound(); }, 0.5f, true);
                        obj.gameObject.name = "g2_";
                        break;
                    // "p1_" comes from the level 6 trigger case "p1". With speech, the die
                    // animation and sound start at once and death comes 2 s before the speech
                    // ends; a 5 s speech kills at 3 s.
                    case "p1_":
                        Transform lau =getLevelObj("lau2").transform;
                        bool tof= Game0.instance.showSaid(lau, false);
                        if (tof)
                        {
                            Game0.instance.playerAni("die");
                            Sound.instance.soundAt(39,0.5f);
                            Game0.delay_do(() => { Game0.instance.playerDie(cObj); }, saidTime(lau) - 2f, true);
                        }
                        else
                        {
                            Game0.instance.playerDie(cObj); 
                        }
                        obj.gameObject.name = "p1_0";
                        break;
                    case "p2_":
                        Transform lau2= getLevelObj("lau4").transform;
                        bool isTof= Game0.instance.showSaid(lau2, false);
                        if (isTof)
                        {
                            Game0.instance.playerAni("die");
                            Sound.instance.soundAt(39,0.5f);
                            Game0.delay_do(() => { Game0.instance.playerDie(cObj); }, saidTime(lau2) - 2f, true);
                        }else
                        {
                            Game0.instance.playerDie(cObj);
                        }
                        obj.gameObject.name = "p2_0";
                        break;
				case "p3":
					 string lauName=" ";
                     // Picks lau6 when p4's sprite has been revealed by the level 6 collision case
                     // "p4", otherwise lau5. Death is timed 1 s before that speech ends.
                     if (getLevelObj("p4").GetComponent<SpriteRenderer>().enabled) { lauName = "lau6"; } else { lauName = "lau5"; };
				     Transform lau3=getLevelObj(lauName).transform;
					    bool t= Game0.instance.showSaid(lau3, false);
					    Game0.instance.playerAni("die");
					    if(t)
					    {
						   Game0.delay_do(() => { Game0.instance.playerDie(cObj); }, saidTime(lau3) - 1f, true);
					    }else
					    {
						    Game0.instance.playerDie(cObj); 
					    }
					    obj.gameObject.name = "p3_";
				    break;
				  case "p4":
                    obj.gameObject.GetComponent<SpriteRenderer>().enabled = true;
                    //not level all have p12,but level6 have;
                    GameObject p12 = getLevelObj("p12");
                    if (p12) { p12.SetActive(true); }
				    break;
				  case "p5_":
					 // Squashes to y scale 1.8 in 0.5 s, then springs to 1.3 over 2 s.
					 obj.transform.DOScaleY(1.8f,0.5f).OnComplete(()=>{ obj.transform.DOScaleY(1.3f,2).SetEase(Ease.OutElastic); } );
                     Sound.instance.soundAt(40,0.5f);
					 obj.gameObject.name = "p5_0";
					break;
				  case "p8":
					 // The height check runs 0.3 s after contact and uses the player's position at
					 // that moment; the platform then drops to y -2.1.
					 Game0.delay_do(() => { if (transform.position.y >= 1.4f) { obj.transform.DOMoveY(-2.1f, 0.5f).SetEase(Ease.InSine); Game0.instance.deSound(); Game0.instance.smile(0); } }, 0.3f,true);
					 obj.gameObject.name += "_";
					 break;
			}
			break;
        case 9:
            switch (obj.gameObject.name)
            {
                case "book1":
                     // A book above the player kills it. Otherwise the lau2 speech is shown and
                     // the book's layer changes to 9 after 1 s.
                     if (obj.transform.position.y > transform.position.y)
                    {
                        Game0.instance.playerDie(cObj);
                    }
                    else
                    {
                        Transform lau22 =getLevelObj("lau2").transform;
                        Game0.instance.showSaid(lau22,false);
                        Game0.delay_do(() => { obj.gameObject.layer = 9; }, 1f, true);
                    }
                    obj.gameObject.name = "book1_";
                    break;
                case "p1":
                    obj.gameObject.GetComponent<SpriteRenderer>().enabled = true;
                    Game0.instance.playerDie(null);
                    obj.gameObject.name += "_";
                    break;
            }
			break;
		}
	}
    /// <summary>
    /// Passes the index through unchanged; -1 is the default every call here uses unless it gives
    /// one.
    /// </summary>
    float saidTime(Transform said,int index=-1)
    {
        return Game0.instance.getSaidTime(said, index);
    }
    /// <summary>
    /// Shows the speech with false as the second argument and returns Game0's result, which callers
    /// use to choose between a delayed and an immediate action.
    /// </summary>
    bool showSaid(Transform tr)
    {
        return  Game0.instance.showSaid(tr, false);
    }
    //coll-----------------
    void OnTriggerEnter2D(Collider2D obj)
    {
        // Same playing-state gate as the collision handler.
        if (Game0.state != Game0.States.playing) { return; }
        GameObject otherObj = obj.gameObject;
        // Any trigger tagged "lau" shows its speech and disables its BoxCollider2D, so it fires
        // only once. The named cases below still run afterwards for the same object.
        if (obj.tag == "lau") {
			Game0.instance.showSaid (obj.transform, false);
			obj.gameObject.GetComponent<BoxCollider2D> ().enabled = false;
		}
		switch(Game0.levelNo)
		{
		case 0:
            switch (obj.gameObject.name)
            {
                case "00":
                    // Lets the object fall by switching it to a dynamic body.
                    obj.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
                    obj.name += "_";
                    break;
                case "lau0":
                        Game0.instance.showSaid(obj.transform,false);
                        obj.name = obj.name + "_";
                    break;
            }
			break;
		case 1:
            switch (obj.gameObject.name)
            {
                case "p8":
                    obj.GetComponent<SpriteRenderer>().enabled = true;
                    Game0.instance.playerDie(null);
                    obj.name += "_";
                    break;
                case "lau2":
                    GameObject jjb=getLevelObj("p0");
                    Transform jjbTr=jjb.transform;
					    // "p3__" is the name the level 1 collision case "p3_" leaves on the
					    // platform. p0 then moves 8 units right over 5 s after a 1 s delay, and
					    // that start waits for the speech if one was shown.
					    Transform tuoLuoTransform = Game0.level_tr.FindChild("p3__");
					    tuoLuoTransform.gameObject.SetActive(false);
                        bool isSaidLau2 =showSaid(obj.transform);
					    if(isSaidLau2)
					    {
						    Game0.delay_do(() => { jjbTr.DOMoveX(8, 5).SetDelay(1f).SetEase(Ease.Linear).SetRelative(); }, saidTime(obj.transform), true);
					    }else
					    {
						    jjbTr.DOMoveX(8, 5).SetDelay(1f).SetEase(Ease.Linear).SetRelative(); 
					    }
					   if (getLevelObj("p7")) {
						    getLevelObj("p7").SetActive (false);
					    }
                    obj.name += "_";
                    break;
                case "lau1":
                    showSaid(obj.transform);
                    GameObject jjpTr=getLevelObj("p2");
                    jjpTr.transform.DORotate(new Vector3(0, 0, 0), 0.3f).SetEase(Ease.Linear).SetDelay(0.3f);
                    obj.name += "_";
                    break;
                case "lau0":
					    bool iSaid2=showSaid(obj.transform);
					    if(iSaid2)
					    {
						    // Locks input for 12.5 s. After the speech, bc fades in to half alpha
						    // and m0 moves to x -10 over 7 s. Once m0 arrives, lau3 is shown, bc
						    // fades out and background sound 49 starts. Without speech only the
						    // background sound starts.
						    InputManager0.lockScreen(12.5f);
						     Game0.delay_do(() => { 
							     GameObject bc=getLevelObj("bc"); 
							     bc.SetActive(true); 
							    bc.GetComponent<SpriteRenderer>().DOFade(0.5f,0.5f);
							    Sound.instance.soundAt(30,0.5f);
							    Game0.level_tr.FindChild("m0").DOMoveX(-10, 7).OnComplete(()=> { Transform lau3=Game0.level_tr.FindChild("lau3"); showSaid(lau3);bc.GetComponent<SpriteRenderer>().DOFade(0f,0.5f);
                                Sound.instance.sound_bc(49,false);} );
						    }, saidTime(obj.transform), true);
					    }else
					    {
                            Sound.instance.sound_bc(49,false);
                        }
					    obj.name = obj.name + "_";
				    break;
				case "p0":
				    break;
				case "p3":
                    Sound.instance.soundAt(3,0.5f);
					// Drops 12 units in 0.9 s; the sibling p4's collider is enabled at 1.2 s,
					// after the drop has finished.
					obj.transform.DOMoveY(-12, 0.9f).SetEase(Ease.Linear).SetRelative();
					Game0.delay_do(() => {obj.transform.parent.FindChild("p4").GetComponent<BoxCollider2D>().enabled=true;}, 1.2f,true);
					    obj.gameObject.name = "p3_";
				    break;
				case "p6":
				    // The third argument comes from the record check instead of the constant true
				    // the other calls pass.
				    Game0.delay_do(() => { Sound.instance.soundAt(2,0.5f); }, 1,!Chapter.haveRecord("lau0"));
					break;
			}
			break;
		case 2:
            switch (obj.gameObject.name)
            {
                case "p1":
                    Destroy(obj.gameObject);
                    Sound.instance.soundAt(6,0.5f);
                    GameObject aObj = getLevelObj("m0");
                    aObj.SetActive(true);
                    // Random.Range with int bounds excludes the upper bound, so ra is 0 or 1,
                    // which gives about an even chance of flipping m0.
                    int ra = Random.Range(0, 2);
                    bool tof = ra != 0;
                    SpriteRenderer ss = aObj.GetComponent<SpriteRenderer>();
                    ss.flipX = tof;
                    if (ss.color.a == 0) {
                        // Runs only when m0 is fully transparent. Two yoyo loops fade it to 0.1
                        // and back once.
                        ss.DOFade(0.1f, 0.5f).SetLoops(2, LoopType.Yoyo);
                    }
                    break;

                case "p6":
                    GameObject p7=getLevelObj("p7");
                    p7.SetActive(false);
                    // Patrols 16 units left and back, with a loop count high enough to act as
                    // endless. The update callback kills the tween once the state becomes end. The
                    // rename to "p6_" is what the level 2 collision case matches.
                    obj.transform.DOMoveX(-16, 2).SetRelative().SetLoops(100000, LoopType.Yoyo).OnUpdate(()=> { if (Game0.state == Game0.States.end){ obj.transform.DOKill();} });
                    obj.name = "p6_";
                    break;
            }
			break;
		case 3:
            switch (obj.gameObject.name)
            {
                case "p0":
                case "p1":
                    // Adds one to the "wang" count in PlayerPrefs on every bounce.
                    int wang = PlayerPrefs.GetInt("wang", 0);
                    PlayerPrefs.SetInt("wang", wang + 1);
                    obj.transform.DOScaleY(0.3f, 0.2f).OnComplete(() => {
                        obj.transform.DOScaleY(1f, 2).SetEase(Ease.OutElastic);
                        float len = 12f;
                        // Converts degrees to radians (pi/180), taking the pad's facing as its z
                        // angle plus 90. At z 0 this gives 90 degrees, so the velocity is (0, 12);
                        // at z -45 it gives about (8.49, 8.49).
                        float ang = 0.01745328f * (obj.transform.eulerAngles.z + 90);
                        float xx = Mathf.Cos(ang) * len;
                        float yy = Mathf.Sin(ang) * len;
                        GetComponent<Rigidbody2D>().velocity = new Vector2(xx, yy);
                        // Restoring "p0" after the launch re-arms the pad, while the "p0_" name
                        // set below blocks retriggers during the squash.
                        obj.gameObject.name = "p0";
                    });
                    obj.gameObject.name = "p0_";
                    Sound.instance.soundAt(9,0.5f);
                    break;
                case "p2":
                    InputManager0.lockScreen(1);
                    obj.name = "p2_";
                    break;
                case "p3":
                    Chapter.record("top3");
                    Game0.instance.playerDie(otherObj);
                    obj.gameObject.GetComponent<SpriteRenderer>().enabled = true;
                    getLevelObj("g1").transform.DOKill();
                    obj.name = "p3_";
                    break;
                case "g4":
                    GameObject g3=getLevelObj("g3");
                    // Locks input, shifts the player 0.5 units left and lowers g3 by 0.7 after 1
                    // s, then reloads through loadLevel(1).
                    InputManager0.lockScreen(1000);
                    transform.DOMoveX(-0.5f, 0.5f).SetRelative();
                    g3.transform.DOMoveY(-0.7f, 1).SetRelative().SetDelay(1).OnComplete(()=> { Game0.instance.loadLevel(1); });
                    Sound.instance.soundAt(6,0.5f);
                    obj.gameObject.name = "g4_";
                    break;
            }
			break;
		case 4:
			switch(obj.gameObject.name)
			{
				case "p4":
					// Takes the first existing of p1, p2 and p3, stops its tweens and renames it
					// "p1_". The level 4 collision case "p1_" matches that name.
					GameObject pObj=getLevelObj("p1");
				    if (pObj == null)
				    {
					    pObj=getLevelObj("p2");
				    }
					    if (pObj == null)
					    {
						    pObj = getLevelObj("p3");
					    }
					    pObj.transform.DOKill();
					    pObj.name = "p1_";
					     Sound.instance.soundAt(38,0.5f); 
					obj.name += "_";
					break;
				case "p6":
				#region
					// Locks input for the same 2 s that the p1_l4 object takes to swing to -90
					// degrees.
					InputManager0.lockScreen(2.0f);
                    GameObject p1 = GameObject.FindWithTag("p1_l4");
                    p1.transform.DORotate(new Vector3(0, 0, -90), 2).SetEase(Ease.OutBounce);
					obj.name += "_";
					#endregion
					break;
				case "p2":
					// "p1_0" is the name the level 4 collision case "p1_" gives the rotated
					// object. The player dies only if its z angle is exactly 0 and the length
					// check passes.
					GameObject p10=getLevelObj("p1_0");
					    if (p10 != null)
					    {
						    float now = p10.transform.eulerAngles.z;
						    if (now == 0 && p1LenOk_l4())
						    {
							    obj.gameObject.GetComponent<SpriteRenderer>().enabled = true;
							    Game0.instance.playerDie(otherObj);
							    Chapter.record("lenght");
						    }
					    }
				    break;
				case "p3":
                        #region
                        // Renames p1 to "p1_2", which isOk_l4 requires, swaps p5 in for p4 and p6,
                        // and disables this trigger so it fires once.
                        GameObject pnotouch = getLevelObj("p1");
					    pnotouch.name = "p1_2";
					    GameObject p5 = getLevelObj("p5");
					    p5.SetActive(true);
					    GameObject p4 = getLevelObj("p4");
					    p4.SetActive(false);
					    GameObject p6 = getLevelObj("p6");
					    p6.SetActive(false);
					    obj.GetComponent<BoxCollider2D>().enabled = false;
					    Chapter.record("p3");
					    #endregion
				    break;
			}
			break;
		case 5:
			switch(obj.name)
			{
				case "p1":
				    // Acts only after p5 is gone, which the "p5" case below causes. The parent
				    // then moves to world y -2.8, after which its p0 child is destroyed.
				    if(getLevelObj("p5")==null)
				    {
					    Transform gound = obj.transform.parent;
					    gound.DOMoveY(-2.8f, 0.5f).SetDelay(0.3f).SetEase(Ease.Linear).OnComplete(()=> { Transform para=gound.FindChild("p0"); if (para) { Destroy(para.gameObject); } });
					    obj.gameObject.name = "p1_";
				    }
				    break;
				case "p1_":
				    // Hides the parent when g0 no longer has a child named p2.
				    if(getLevelObj("g0").transform.FindChild("p2")==null)
				    {
					    obj.transform.parent.gameObject.SetActive(false);
				    }
				    break;
				case "p2":
				    if(getLevelObj("p5")==null)
				    {
					    GameObject p6End = getLevelObj("p6");
					    if (p6End) { p6End.SetActive(false); }
					obj.name = "p2_";
				    }
				    break;
                case "p5":
                    // Destroy takes effect at the end of the frame, so from then on
                    // getLevelObj("p5") returns null. The loop hides the p0 child of g1, g2 and
                    // g3.
                    Destroy(obj.gameObject);
                    for (int a = 1; a <= 3; a++)
                    {
                        getLevelObj("g" + a).transform.FindChild("p0").gameObject.SetActive(false);
                    }
         
                    break;
                case "p6":
                    Chapter.record("p6Die");
                    // Switches the input layer mask to "end" and shows the end info. After 0.5 s
                    // the end screen's "hide" child is shown and p4 is hidden.
                    InputManager0.setLayerMask("end");
                    Gui0.instance.showEndInfo();
                    Game0.instance.playerAni("die");
                    Game0.delay_do(() =>
                    {
                        Transform hideBc = Gui0.instance.endObj.transform.FindChild("endBc").FindChild("hide");
                        hideBc.gameObject.SetActive(true);
                        getLevelObj("p4").SetActive(false);
                    },0.5f,true);
                    obj.gameObject.name = "p6_";
                    break;
            }
			break;
		case 6:
			switch(obj.name)
			{
				// With speech, input is locked for 10 s and downBian_l6 runs with 0.3 once the
				// speech ends. Without speech it runs at once, with 0.2 when the player is above y
				// -1.7 and 0.3 otherwise.
				case "p1":
					Transform lau=this.getLevelObj ("lau1").transform;
					bool tof= Game0.instance.showSaid (lau,false);
					if (tof) {
						InputManager0.lockScreen (10);
						Game0.delay_do (() => {      
							Game0.instance.downBian_l6 (obj.transform,0.3f);
						}, saidTime (lau), true);
					} else { 
						if (this.transform.position.y > -1.7f) {
							Game0.instance.downBian_l6 (obj.transform,0.2f);
						} else {
							Game0.instance.downBian_l6 (obj.transform,0.3f);
						}
					}
					obj.name = "p1_";
					break;
				// Same flow as "p1" above, but with the lau3 speech.
				case "p2":
					Transform lauTran = getLevelObj ("lau3").transform;
					bool tofs = Game0.instance.showSaid (lauTran,false);
					if (tofs) {
						InputManager0.lockScreen (10);
						Game0.delay_do (() => {
							                    Game0.instance.downBian_l6 (obj.transform,0.3f);
						}, saidTime (lauTran), true);
					} else {
						if (this.transform.position.y > -1.7f) {
							Game0.instance.downBian_l6 (obj.transform,0.2f);
						} else {
							Game0.instance.downBian_l6 (obj.transform,0.3f);
						}
					}
					obj.name = "p2_";
					break;
				case "p11":
					GameObject tq = getLevelObj ("p4");
					// Slides p4 1.5 units right in 0.2 s, then hides p3.
					tq.transform.DOMoveX (1.5f, 0.2f).SetEase (Ease.Linear).SetRelative ().OnComplete (()=>{ getLevelObj("p3").SetActive(false);} );
					obj.name = "p11_";
					break;
				case "p5":
					Chapter.record("p5");
					// Drops to world y -2.15 in 0.8 s, then plays a sound and shakes the camera
					// for 1 s with strength 0.5, vibrato 10 and randomness 90. If play is still
					// going 1 s later, smile runs.
					obj.transform.DOMoveY (-2.15f, 0.8f).SetEase (Ease.InSine).OnComplete(()=>{Sound.instance.soundAt(39,0.5f); Camera.main.DOShakePosition(1f,0.5f,10,90,true);Game0.delay_do(()=>{if(Game0.state== Game0.States.playing){  Game0.instance.smile(0); } },1f,true ); } );
					GameObject g1=getLevelObj ("g1");
					if (g1) {
						// Renaming g1 keeps the level 6 collision case "g1" from matching
						// afterwards.
						g1.name = "g1_";
					}
					obj.name = "p5_";
					break;
				case"p12":
					GameObject p6=this.getLevelObj("p6");
					// p6 is looked up now and hidden 0.5 s later, but only if the game is still in
					// the playing state then.
					Game0.delay_do (() => {
					    if (Game0.state == Game0.States.playing) { p6.SetActive(false); }
					}, 0.5f,true);
					obj.name = "p12_";
					break;
			}
			break;
		case 7:
                #region
			switch(obj.name)
			{
				case "p10":
                    Chapter.record("g1Down");
					getLevelObj("g1").SetActive(false);
                    Game0.instance.deSound();
					obj.name = "p10_";
					break;
				case "p11":
					obj.gameObject.SetActive(false);
					Game0.instance.smile(0);
					break;
			}
                #endregion
			break;
		case 8:
			switch(obj.name)
			{
				case "lau0":
					// With speech, input is locked and the lau6 figure appears after the speech; 2
					// s later it is hidden and the menu opens. This case appends "-" instead of
					// "_".
					Transform lau=getLevelObj("lau0").transform;
					bool tof=showSaid(lau);
					if(tof)
					{
                            InputManager0.lockScreen(1000);
                            Game0.delay_do(()=>{
						    GameObject lau6=getLevelObj("lau6");
						    Game0.instance.showMan_l8(lau6);
						    Game0.delay_do(()=>{ lau6.SetActive(false);Game0.instance.showMenu_l8(); },2f,true);
						},saidTime(lau),true);
					}
					obj.name += "-";
					break;
			}
			break;
		case 9:
			switch(obj.name)
			{
				case "book":
                        InputManager0.lockScreen(1000);
                        book_l9++;
						if(book_l9>=1)
						{
							book_l9 = 0;
							// After 1 s the lau1 speech is tried. If it is shown, the buy is
							// recorded and the first child of lau3 appears after the speech for 2
							// s; 1 s after it hides, lau3 is hidden, smile runs and the level
							// ends. Otherwise the level ends at once.
							Game0.delay_do (() => {
								Transform lau=getLevelObj("lau1").transform;
								bool tof=Game0.instance.showSaid(lau,false);
								if(tof)
								{
                                Chapter.record("buybook");
                                    InputManager0.lockScreen(1000);
									Game0.delay_do(()=>{
									Transform lau3=this.getLevelObj("lau3").transform;
									lau3.GetChild(0).gameObject.SetActive(true);
									Game0.delay_do(()=>{lau3.GetChild(0).gameObject.SetActive(false);
											Game0.delay_do(()=>{ this.getLevelObj("lau3").SetActive(false);Game0.instance.smile(0);Game0.instance.over_l9();}
									,1f,true);},2f,true);},saidTime(lau),true);
								}else
								{
									Game0.instance.over_l9();
								}
							},1,true);
						}else
						{
							Game0.delay_do(() => {
													obj.name = "book";},1,true);
						}
					obj.name = "book_";
					break;
                case "str":
                    Sound.instance.soundAt(23,0.5f,1);
                    // Plays sound 23 and reloads through loadLevel(1).
                    Game0.instance.loadLevel(1);
                    obj.name = "str_";
                    break;
            }
			break;
		case 10:
			switch (obj.name)
			{
				case "lau0":
					// Input stays locked through a chained timeline. After the lau0 speech, a
					// sound plays, then 20 s later the lau1 speech. When lau1 ends, bc is hidden,
					// and 2 s later the lau2 speech starts. After lau2, man_rec widens to x scale
					// 170 over 5 s. Then bc and lau4 show for 2 s, man_l10 runs, and 4 s later
					// lau5 is shown with death at its end. Without speech only man_l10 runs.
					Transform lau=this.getLevelObj("lau0").transform;
					bool tof=showSaid(lau);
					if(tof)
					{
						InputManager0.lockScreen(1000);
						Game0.delay_do(()=>{
							Sound.instance.soundAt(24,1);
							Game0.delay_do(()=>{
								Transform lau1=getLevelObj("lau1").transform;
								Game0.instance.showSaid(lau1,false);
								Game0.delay_do(()=>{
                                    Sound.instance.soundAt(48,0.5f);
                                    GameObject bcTr=getLevelObj("bc");
									bcTr.SetActive(false);
									Game0.delay_do(()=>{
										Transform lau2=getLevelObj("lau2").transform;
										Game0.instance.showSaid(lau2,false);
										Sound.instance.soundAt(61,0.5f,1);
										Game0.delay_do(()=>{
											Transform man_rec=getLevelObj("man_rec").transform;
											man_rec.DOScaleX(170,5f).OnComplete(()=>{
												bcTr.SetActive(true);
												Game0.delay_do(()=>{
													getLevelObj("lau4").SetActive(true);
                                                    Sound.instance.soundAt(43,0.5f);
                                                    Game0.delay_do(()=>{
														getLevelObj("lau4").SetActive(false);
														bcTr.SetActive(false);
														man_rec.gameObject.SetActive(false);
                                                        Sound.instance.soundAt(42,0.5f);
                                                        Game0.instance.man_l10();
														Game0.delay_do(()=>{
															Transform lau5=getLevelObj("lau5").transform;
															showSaid(lau5);
															Game0.delay_do(()=>{Game0.instance.playerDie(null);},saidTime(lau5),true);
														},4,true);
													},2,true);
												},0.3f,true);
											});
										},saidTime(lau2,-1),true);
										Game0.delay_do(()=>{
											// Runs alongside that chain, 1 s after the time
											// saidTime returns for index 1. Six yoyo loops fade m4
											// to 0.3 and back three times.
											getLevelObj("m4").GetComponent<SpriteRenderer>().DOFade(0.3f,0.5f).SetLoops(6,LoopType.Yoyo);
										},saidTime(lau2,1)+1,true);
									},2,true);
								},saidTime(lau1),true);
							},20,true);
						},saidTime(lau),true);
					}else
					{
						Game0.instance.man_l10();
					}
					obj.name += "_";
					break;
			}
			break;
		}
    }
    /// <summary>
    /// Forwards to Game0.instance.end.
    /// </summary>
    void toEnd()
    {
        Game0.instance.end(); 
    }
    /// <summary>
    /// Casts a 0.5-unit segment on the "ground" layer ending at each side probe and starting on the
    /// side opposite the sign of type. It returns true only when neither probe hits. For type 1 and
    /// a probe at (2, 0), the segment runs from (1.5, 0) to (2, 0).
    /// </summary>
    bool haveSpace(float type)
    {
        Vector2 pyT = points[2].position;
        Vector2 pyF = points[3].position;
        int ty = type > 0 ? 1 : -1;
        bool ysT = Physics2D.Linecast(new Vector2(pyT.x - 0.5f * ty, pyT.y), pyT, 1 << LayerMask.NameToLayer("ground"));
        bool ysF = Physics2D.Linecast(new Vector2(pyF.x - 0.5f * ty, pyF.y), pyF, 1 << LayerMask.NameToLayer("ground"));
        if (ysT || ysF)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// type is used both as the direction sign and as the new x scale, so it selects the facing as
    /// well as the movement.
    /// </summary>
    public void walk(float type)
    {
        // Moving in the -playerSca direction stops once the player is at or past viewport x 0.
        if (type == -Game0.playerSca)
        {
            float sX = Camera.main.WorldToViewportPoint(transform.position).x;
            if (sX <= 0)
            {
                return;
            }
        }
        // The x scale truncated to int is compared with type, and the scale is rewritten only when
        // the facing changes.
        int now = (int)transform.localScale.x;
        if (now != type)
        {
            transform.localScale = new Vector2(type, Game0.playerSca);
        }
        if (!haveSpace(type))
        {
            return;
        }
        // With walk_speed 3, a 0.02 s frame and type -1, the step is -0.06 units. Translate in
        // self space ignores scale, so the direction comes from the sign of type.
        float delt = walk_speed* Time.deltaTime * type;
        transform.Translate(delt,0,0);
    }
	/// <summary>
	/// Jumps when either upper probe finds ground within 0.5 units above it, or when canJump is
	/// set. The new velocity drops any horizontal speed, and isJumping lets the next ground
	/// collision reset the animation.
	/// </summary>
	public void moveUp(){
		Vector2 upT = points [0].position;
		Vector2 upF = points [1].position;
		bool upyT= Physics2D.Linecast(new Vector2(upT.x,upT.y+0.5f),upT,1<<LayerMask.NameToLayer("ground"));
		bool upyF= Physics2D.Linecast(new Vector2(upF.x,upF.y+0.5f),upF,1<<LayerMask.NameToLayer("ground"));
		if (upyT || upyF || canJump) {
            Game0.instance.playerAni("jump");
			GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, moveUpspeed);
			isJumping = true;
			canJump = false;
            Sound.instance.soundAt(29, 0.5f, 2);
        }
    }
}
