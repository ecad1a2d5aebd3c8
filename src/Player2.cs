/*
 * Drives the player character in a Unity 2D level game: walking and jumping with ground-layer line
 * casts, and reacting to collisions and triggers with scripted per-level events. The two physics
 * callbacks first handle rules shared by every level (end state, ground landing, deadly tags, win,
 * "lau" speech triggers), then switch on Game2.levelNo and the touched object's name. Most events
 * chain DOTween tweens and Game2.delay_do callbacks, with timing often taken from
 * Game2.instance.getSaidTime. Level objects are looked up by name under the "level" object through
 * getLevelObj. Handled objects usually get a "_" suffix, so their name case cannot fire again.
 */
using UnityEngine;
using DG.Tweening;


public class Player2 : MonoBehaviour
{
	public bool canJump = true;
	public bool isJumping;
	public int playerDir = 1;

	/// <summary>
	/// Filled in Start from this object's children. moveUp reads points[0] and points[1] and
	/// haveSpace reads points[2] and points[3], so the player needs at least four children, and no
	/// more than four fit the array.
	/// </summary>
	private Transform[] points = new Transform[4];

    static Player2 own;
	public Animator ani;
	public bool moveUp_test = false;

	private int book_l9 ;
	/// <summary>
	/// Returns the component stored in Start, so it is null until Start has run.
	/// </summary>
	public static Player2 instance
	{
		get
		{
			return own;
		}
	}

	void Start()
	{
		own = this;
		if (!own) {
			Debug.Log("Err:own=null");	
		}
		// Child order sets which probe lands in which slot.
		for(int i = 0;i < transform.childCount; i++){
			points[i] = transform.GetChild (i);
		}
	}

	public void propRot(Transform tr,float ang,char type)
	{
	}

	/// <summary>
	/// Level 6 ending animation. Shows "lines", hides child 7, then moves children 0–8 to y=2 and
	/// all later children to y=-2 over 2 seconds, resetting their rotation. The container needs at
	/// least nine children.
	/// </summary>
	private void endAn()
	{
		float dur = 2.0f;
		Transform tr = getLevelObj("lines").transform;
		tr.gameObject.SetActive(true);
		tr.GetChild (7).gameObject.SetActive (false);
		for(int i = 0 ;i < 9 ; i ++){
			Transform tri = tr.GetChild(i);
			tri.DOMoveY (2, dur);
			tri.DORotate (new Vector3(0,0,0), dur);
		}
	
		for(int i = 9 ;i < tr.childCount ; i ++){
			Transform tri = tr.GetChild(i);
			tri.DOMoveY (-2, dur);
			tri.DORotate (new Vector3(0,0,0), dur);
		}
	}

	/// <summary>
	/// Searches for the "level" object on every call, then looks only at its direct children by
	/// exact name. A missing child is logged and gives null, so callers that dereference the result
	/// at once expect the child to exist. Renamed objects (for example "p2" → "p2_") stop being
	/// found.
	/// </summary>
	public GameObject getLevelObj(string name)
	{
		GameObject level = GameObject.Find ("level");
		Transform tr = level.transform.FindChild (name);
		if (tr) {
			return tr.gameObject;	
		} else {
			Debug.Log("getlevelObj=null:"+name);	
			return null;
		}
	}

	/// <summary>
	/// Squashes the object to Y scale 0.2 in 0.5 s, then springs it back to 1 over 2 s with an
	/// elastic ease.
	/// </summary>
	private void spring(GameObject obj)
	{
		obj.transform.DOScaleY(0.2f,0.5f).OnComplete(()=> {
			obj.transform.DOScaleY(1,2.0f).SetEase(Ease.OutElastic);
		});
	}

	/// <summary>
	/// onEndEdit listener added by the level 1 "p2" trigger. The field is hidden at once whatever
	/// the result, and both outcomes run their effects through delay_do with 0.5.
	/// </summary>
	public void InputFieldOk_l1(string text)
	{
		Debug.Log("inputFieldOk:"+text);
		GameObject field = getLevelObj("p1").transform.FindChild("Canvas").FindChild("InputField").gameObject;

		Transform  textField = field.transform.FindChild("Text");
		// A match records "s2", so a later "p2" trigger skips the input field and launches the
		// player straight away.
		if(text == "口令"){  // success
			Chapter.record("s2");
			setBackTiemStr_l1("启动成功");
			Game2.instance.setTipBt(3);
			Game2.delay_do(()=>{
				if(Game2.instance.level_obj.activeSelf){
						this.backTimeGo_l1(this.gameObject,0.5f,40);
				}
			},0.5f);
		}else{
			// A mismatch turns the text red and shows a message with die=true, so
			// setBackTiemStr_l1 calls playerDie after its default 3 seconds.
			Game2.delay_do(()=>{
				textField.GetComponent<UnityEngine.UI.Text>().color = Color.red;
				setBackTiemStr_l1("口令错误",true);
				Game2.instance.setTipBt(2);
				Sound.instance.soundAt(13);
			},0.5f);
		}
		field.SetActive(false);
	}

	/// <summary>
	/// Shared launch routine. It stretches child 2 of "p1" to Y scale 1 over 0.5 s, then springs it
	/// to 1.5 and sets man's velocity to (x, y). man must already have a Rigidbody2D by the time
	/// that callback runs.
	/// </summary>
	private void backTimeGo_l1(GameObject man,float x,float y)
	{
		Transform p2 = getLevelObj("p1").transform.GetChild(2);
		p2.DOScaleY(1,0.5f).OnComplete(()=>{
			p2.DOScaleY(1.5f,1.5f).SetEase(Ease.OutElastic);
			man.GetComponent<Rigidbody2D>().velocity = new Vector2(x,y);
			Sound.instance.soundAt(9);
		});

	}

	/// <summary>
	/// DateTime.Hour is always at least 0, so this returns true for hours 19–23 and 0–6 of local
	/// time, and false for 7–18.
	/// </summary>
	private bool isNight_l1()
	{
		int hour = System.DateTime.Now.Hour;
		if (hour >= 19 || hour >= 0 && hour <= 6) {
			Debug.Log ("now is night");	
			return true;
		} else {
			Debug.Log ("now is not night");	
			return false;
		}
	}

	/// <summary>
	/// "m3" moves to (0.5, 0) in 1 s and gets a frozen-rotation Rigidbody2D on arrival. The launch
	/// is queued for 1.5 s, so its velocity is set at about 2 s, after the body exists. The object
	/// is destroyed at 4.5 s.
	/// </summary>
	private void jumpToBackTime()
	{
		GameObject man = getLevelObj("m3");
		man.transform.DOMove(new Vector3(0.5f,0,0),1).OnComplete(()=>{
			man.AddComponent<Rigidbody2D>();
			man.GetComponent<Rigidbody2D>().freezeRotation = true;
		});
		Game2.delay_do(()=>{
			this.backTimeGo_l1(man,0,20);
		},1.5f);
		Game2.delay_do(()=>{
			Destroy(man);
		},4.5f);
	}

	/// <summary>
	/// Same approach as jumpToBackTime for "m4", with a weaker (1, 10) launch and a message without
	/// death. The object is not destroyed here.
	/// </summary>
	private void jumpToBackTime2()
	{
		GameObject man = getLevelObj("m4");
		man.transform.DOMove(new Vector3(0.5f,0,0),1).OnComplete(()=>{
			man.AddComponent<Rigidbody2D>();
			man.GetComponent<Rigidbody2D>().freezeRotation = true;
		});
		Game2.delay_do(()=>{
			this.backTimeGo_l1(man,1.0f,10);
			this.setBackTiemStr_l1("严重超载",false);
			Sound.instance.soundAt(8);
		},1.5f);
	}

	/// <summary>
	/// Fades the "str" text out in 0.3 s, swaps in str, then fades in with 5 yoyo loops of 0.3 s
	/// each. An odd loop count ends fully visible, after 1.5 s. Once time has passed, the text
	/// resets to a fixed string and the player dies if die is set. A time of 0 or less skips both.
	/// </summary>
	private void setBackTiemStr_l1(string str,bool die = false,float time = 3.0f)
	{
		Transform tr = getLevelObj("p1").transform.FindChild("str");
		tr.GetComponent<Renderer>().material.DOFade(0,0.3f).OnComplete(()=>{
			tr.GetComponent<TextMesh>().text = str;
			tr.GetComponent<Renderer>().material.DOFade(1,0.3f).SetLoops(5, LoopType.Yoyo).OnComplete(()=>{
			});
		});
		if (time > 0) {
			Game2.delay_do (() => {
				tr.GetComponent<TextMesh> ().text = "月光宝盒";
				if(die){
					Game2.instance.playerDie(0);
				}
			}, time);
		}
	}

	/// <summary>
	/// Random.Range with int arguments excludes its maximum, so x is a whole number from -10 to 9
	/// and y from -7 to 6. The flake falls to y=-7 over 4 s while fading, then destroys itself.
	/// </summary>
	private void snow_l1()
	{
		GameObject obj = Instantiate(Resources.Load("snow1")) as GameObject;
		float x = Random.Range(-10,10);
		float y = Random.Range(-7,7); 
		obj.transform.position = new Vector3(x,y,-2);
		obj.GetComponent<Renderer>().material.DOFade(0,4f);
		obj.transform.DOMove(new Vector3(x,-7,-2),4).OnComplete(()=>{
			Destroy(obj);
		});
	}

	/// <summary>
	/// Cross-fades the text: 1 s fade out, text swap, 1 s fade in, starting at de_time.
	/// </summary>
	private void showSoundWord_(GameObject obj,TextMesh tm,string str,float de_time)
	{
		Game2.delay_do(()=>{
			Material mat = obj.GetComponent<Renderer>().material;
			mat.DOFade(0,1).OnComplete(()=>{ 
				tm.text = str;
				mat.DOFade(1,1);
			});
		},de_time);
	}

	private void showSoundWord()
	{
		// The loop runs over strs, so only the first five of the twelve times are used. Each is
		// shifted 0.5 earlier, so the first string is queued at -0.5.
		string[] strs = {"有个传说关于爱情","一个凡人一个神仙","动人的故事","美丽而伤感"," "};
		float[] de_times = {0f,7f,14f,17f,22f,24f,29f,36f,44f,51f,54f,59 };
		GameObject obj = getLevelObj("soundWord");
		obj.SetActive(true);
		TextMesh tm = obj.GetComponent<TextMesh>();
		for(int i = 0; i < strs.Length; i++){
			this.showSoundWord_(obj,tm,strs[i],de_times[i]-0.5f);
		}
		Sound.instance.soundAt(1,0.5f,1);
	}

	/// <summary>
	/// Keeps exactly one of the children m0–m3 active, the one numbered type. Type 3 also turns m0
	/// back on. Does nothing if "cows" is missing, but each child m0–m3 must exist.
	/// </summary>
	public void setCowShow_l4(int type)
	{
		GameObject cow_obj = getLevelObj("cows");
		if (cow_obj == null) {
			return;	
		}
		for (int i = 0; i < 4; i++) {
			GameObject obj = cow_obj.transform.FindChild("m" + i).gameObject;
			if (i == type) {
				obj.SetActive(true);
			} else {
				obj.SetActive(false);	
			}
		}
		if(type == 3){
			cow_obj.transform.FindChild("m0").gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Arrow sequence: flip to X scale -1 (0.5 s), tilt to -40° (0.3 s), child 0 flies to the
	/// player (0.1 s) and is reparented to it at local (0,0) with scale (8,200). The separate 3 s
	/// delay that shows "lau8", shrinks the shooter and later kills the player starts after that
	/// 0.9 s chain has ended.
	/// </summary>
	private void shootMan()
	{
		GameObject man = getLevelObj("shootMan");
		man.transform.DOScale(new Vector3(-1,1,1),0.5f).OnComplete(()=>{
			man.transform.DORotate(new Vector3(0,0,-40),0.3f).OnComplete(()=>{
				Transform arrow = man.transform.GetChild(0);
				arrow.DOMove(gameObject.transform.position,0.1f).OnComplete(()=>{
					arrow.parent = this.transform;
					arrow.localPosition = new Vector2(0,0);
					arrow.localScale = new Vector2(8,200); 
					man.transform.DORotate(new Vector3(0,0,0),0.3f);
				});
			});
		});
		Game2.delay_do(()=>{
			Transform ch = getLevelObj("lau8").transform;
			Game2.instance.showSaid(ch, true);
			Game2.delay_do(()=>{
				Game2.instance.playerDie(0);	
			},Game2.instance.getSaidTime(ch));
			man.transform.DOScale(Vector3.zero,0.3f);
		},3);
	}

	public void g3Down_l5()
	{
		GameObject g3 = getLevelObj("g3");
		g3.SetActive (false);
		Sound.instance.soundAt(34);
	}

	void OnCollisionEnter2D(Collision2D obj)
	{
		// No scripted reactions once the game has ended.
		if (Game2.state == Game2.States.end) {
			return;
		}

		string tag = obj.gameObject.tag;
		// Landing on ground after a jump resets the animation. isJumping is set in moveUp.
		if(isJumping && tag == "ground")
		{  
			Game2.instance.playerAni("init");
			isJumping = false;
		}
		switch(tag) {
			// A deadly tag still falls through to the level switch. A "win" tag returns before it.
			case "obs_":
				Game2.instance.playerDie(0);
				break;
			case "win":
				Game2.instance.showWin();
				return;
		}

		switch(Game2.levelNo) {
			case 0:
				switch (obj.gameObject.name) {
					case "lau2":
					break;
				}
		
			break;

			case 1:
				switch (obj.gameObject.name) {
					case "g5":
						// Pushes g5 0.6 units only after the "lau5" record exists and dis_l1 has
						// reached 2. Resetting dis_l1 to 0 means another push needs it to build
						// back up to 2.
						if(dis_l1  >= 2 &&  Chapter.haveRecord("lau5")){
							Game2.instance.hideTipBt (false);
							obj.transform.Translate(0.6f,0,0);
							Sound.instance.soundAt(10);
							GameObject gg = getLevelObj("lau11");
							if(gg){
								Game2.instance.showSaid(gg.transform);
							}
							dis_l1 = 0;
						}
					break;
					case "lau10":
						Game2.instance.showSaid(obj.transform);
						GameObject g5 = getLevelObj("g5");
						// g5 slides 10 units right over 2 s and is then hidden. The win waits for
						// the speech time of this object.
						g5.transform.DOMoveX(10,2).SetRelative().OnComplete(()=>{g5.SetActive(false);});
						Game2.delay_do(()=>{
							Game2.instance.showWin();
						},Game2.instance.getSaidTime(obj.transform));
						obj.gameObject.name = "lau10_";
					break;
				}
				
			break;
			case 2:
				switch (obj.gameObject.name) {
					// Each touch of p1 or p2 kills the player and adds one to the stored count
					// "p1Die_l2". The count stays in PlayerPrefs and is read by the level 2 "p5"
					// trigger, which needs 5. These objects are not renamed, so every touch
					// counts.
					case "p1":  //门
					case "p2":  // 底刺
						Game2.instance.playerDie();
						obj.gameObject.GetComponent<SpriteRenderer>().enabled = true;
						int die_no = PlayerPrefs.GetInt("p1Die_l2",0);
						die_no = die_no + 1;
						PlayerPrefs.SetInt("p1Die_l2",die_no);
						break;
					case "g4":
						// Kills the running tweens on g4 and p3, stopping their motion.
						obj.transform.DOKill();
						this.getLevelObj("p3").transform.DOKill();
						obj.gameObject.name = "g4_";
					break;
				}
				break;
			case 5:
				switch (obj.gameObject.name) {
					case "g3":
						g3Down_l5();
						obj.gameObject.name = "g3_";
						break;
					case "p3":
						obj.gameObject.GetComponent<SpriteRenderer>().enabled = true;
						Game2.instance.playerDie();
						obj.gameObject.name = obj.gameObject.name + "_";
						break;
					case "man":
						Transform tr = getLevelObj("lau5").transform;
						Game2.instance.showSaid(tr, true);
						Game2.delay_do(()=>{
							obj.transform.GetComponent<SpriteRenderer>().DOFade(0,1).OnComplete(()=>{
								obj.gameObject.SetActive(false);});
						},Game2.instance.getSaidTime(tr));
						obj.gameObject.name = obj.gameObject.name + "_";
						break;
					// Kills only while an object named "p2" exists. The level 5 "p2" trigger
					// renames it to "p2_", which makes this lookup null and disarms the door.
					case "door":
						if(getLevelObj("p2")){
							Game2.instance.playerDie();
						}
						break;
					// Reached by name, not tag. The level 5 "p1" trigger renames "door" to "win"
					// for 3 seconds, so touching it in that window wins, but only while "p2" still
					// exists.
					case "win":
						if(getLevelObj ("p2")){
							Transform tr2 = getLevelObj("lau2").transform;
							Game2.instance.showSaid(tr2);
							Sound.instance.soundAt(21);
							Game2.delay_do(()=>{
								Game2.instance.showWin();},Game2.instance.getSaidTime(tr2)-0.5f);
						}
						break;
				}
				break;
			case 6:
				switch (obj.gameObject.name) {
					case "box":
						// The box grows to 2500×400 and centres on x=0 over 2 s while the player
						// is hidden. The end picture follows one second after the "lau1" speech.
						float t0 = 2.0f;
						getLevelObj("str").SetActive(false);
						Game2.instance.player.gameObject.SetActive(false);
						obj.transform.DOScaleX(2500,t0);
						obj.transform.DOMoveX(0,t0);
						obj.transform.DOScaleY(400,t0).OnComplete(()=>{
							GameObject mans = getLevelObj("mans");
							mans.SetActive(true);
							Transform tr = getLevelObj("lau1").transform;
							Game2.instance.showSaid(tr);
							Sound.instance.soundAt(39);
							Game2.delay_do(()=>{
								Game2.instance.showEndPic();
							},Game2.instance.getSaidTime(tr)+1);
						});
						InputManager2.lockScreen(1000);
						obj.gameObject.name = "box_";
						break;
				}
				break;
		}
	}

	void OnTriggerEnter2D(Collider2D obj)
	{
		if (Game2.state == Game2.States.end) {
			return;
		}
		// The "endLine" trigger kills the player before any other rule runs.
		if (obj.name == "endLine") {
			Game2.instance.playerDie ();
			return;
		}
		switch(obj.tag) {
			case "lau":
				Game2.instance.showSaid(obj.transform);
				// Disabling the BoxCollider2D makes each "lau"-tagged speech trigger fire once.
				// The level cases below may still react to the same entry.
				obj.gameObject.GetComponent<BoxCollider2D>().enabled = false;
			break;
		}
		switch(Game2.levelNo) {
			case 0:
				switch (obj.gameObject.name) {
					case "lau0":
						Sound.instance.sound_bc(49,false);
						Game2.instance.showSaid(obj.transform);
						obj.gameObject.name = obj.gameObject.name + "_";
					break;
					case "lau1":
						bool ok2 = Game2.instance.showSaid(obj.transform);
						// showSaid reports whether the speech was shown. Death waits for the
						// speech plus 0.5 s, for example 3.5 s for a 3 s line, or happens at once
						// if nothing was shown.
						float de2 = ok2? Game2.instance.getSaidTime(obj.transform)+0.5f:0;
						Game2.delay_do(()=>{
							Game2.instance.playerDie();},de2);
						InputManager2.lockScreen(1000);
						obj.gameObject.name = "lau1_";
						break;
					case "lau2":
						Sound.instance.sound_bc(48,false);
						Game2.instance.showSaid(obj.transform);
						Game2.instance.saidFromPlayer(obj.transform);
						obj.gameObject.name = obj.gameObject.name + "_";
					break;
					case "lau3":
						bool ok3 = Game2.instance.showSaid(obj.transform);
						if(ok3){
							Sound.instance.soundAt(40);
						}
						// The "m0_bt" object appears only before the "lau4" record exists.
						if(!Chapter.haveRecord("lau4")){
							getLevelObj("m0_bt").SetActive(true);
						}
						getLevelObj("p0").SetActive(true);
						obj.gameObject.name = "lau3_";
						break;
				}
			break;
			case 1:
				switch (obj.gameObject.name) {
					case "lau0":
						getLevelObj("m0").SetActive(true);
						getLevelObj("m1").SetActive(true);
						Game2.instance.showSaid(obj.transform);
						Game2.delay_do(()=>{
							this.getLevelObj("p0").SetActive(true);},
							Game2.instance.getSaidTime(obj.transform)+0.5f);
						Sound.instance.soundAt(26);
						InputManager2.lockScreen(200);
						obj.name = "lau0_";
					break;
					case "lau1":
						bool ok = Game2.instance.showSaid(obj.transform);
						// When no speech is shown, this activates "p1" and returns before the
						// rename, so the name case can run again on a later entry.
						if(!ok){
							this.getLevelObj("p1").SetActive(true);
							return;
						}else{
							this.getLevelObj("m3").SetActive(true);
							this.getLevelObj("m4").SetActive(true);
							Game2.delay_do(()=>{
								this.getLevelObj("p1").SetActive(true);
								Game2.delay_do(()=>{
									this.jumpToBackTime();
								},1);
							},Game2.instance.getSaidTime(obj.transform,4));
							Sound.instance.soundAt(25);
						}
						obj.name = "lau1_";
						break;
					case "p2": // jump time 1
					{	
						InputManager2.lockScreen(200);
						Transform field = this.getLevelObj("p1").transform.FindChild("Canvas").FindChild("InputField");
						// Game.test bypasses the night check.
						if(Game.test || isNight_l1()){
							setBackTiemStr_l1("启动成功");
							Game2.delay_do(()=>{
								if(!Chapter.haveRecord("s2")){
									field.gameObject.SetActive(true);
									// The listener is added inside the delayed callback. The "p2_"
									// rename below keeps this from running twice.
									field.GetComponent<UnityEngine.UI.InputField>().onEndEdit.AddListener(this.InputFieldOk_l1);
									Sound.instance.soundAt(12);
								 }else{
										this.backTimeGo_l1(this.gameObject,0.5f,40);
										
								 }				
							},0.5f);
							
						}else{
							// Outside night hours the message carries die=true, so the player dies
							// 3 s later.
							setBackTiemStr_l1("能源不足",true);
							Game2.instance.setTipBt(1);
							Sound.instance.soundAt(13);
						}
						obj.gameObject.name = "p2_";
					}
					break;
					case "p3":
						Transform tr = getLevelObj("lau2").transform;
						bool ok2 = Game2.instance.showSaid(tr);
						if(ok2){
							InputManager2.lockScreen(200);
							this.getLevelObj("m4").SetActive(true);
							// Timeline from the "lau2" speech end t0: the m4 launch at t0, "lau3"
							// at t0+4, then after that speech plus 1 s this trigger is destroyed
							// and m4 steps 1 unit right before "lau4". Input unlocks when "lau4"
							// ends.
							float t0 = Game2.instance.getSaidTime(tr);
							Game2.delay_do(()=>{
								this.jumpToBackTime2();
								Game2.delay_do(()=>{
									Transform tr3 = this.getLevelObj("lau3").transform;
									Game2.instance.showSaid(tr3);
									Game2.delay_do(()=>{
										Destroy(obj.gameObject);
										this.getLevelObj("m4").transform.DOMoveX(1,1).SetRelative().OnComplete(()=>{
											Transform tr4 = this.getLevelObj("lau4").transform;
											Game2.instance.showSaid(tr4);
											this.getLevelObj("m4").SetActive(false);
											Game2.delay_do(()=>{
												InputManager2.lockScreen(0);
											},Game2.instance.getSaidTime(tr4));
										});
									},Game2.instance.getSaidTime(tr3)+1);
								},4);
							},t0);
						}
						obj.gameObject.name = "p3_";
					break;
					case "p4":
						Game2.instance.showSaid(this.getLevelObj("lau5").transform);
						this.shootMan();
						obj.gameObject.name = "p4_";
					break;
				}
				break;
			case 2:
				switch(obj.gameObject.name){
				case "p5":  // isSencond success
					int die_no = PlayerPrefs.GetInt("p1Die_l2",0);
					int die = 5;
					// Needs five deaths counted by the level 2 p1/p2 collisions, or test mode. If
					// the condition fails the object is not renamed and can trigger again.
					if(die_no >= die || Game.test){
						Transform tr_pic = getLevelObj("pic").transform;
						Transform tr_yun = tr_pic.FindChild("lau5");

						bool ok = Game2.instance.showSaid(tr_yun);
						if(ok){
							tr_pic.gameObject.SetActive(true);
							Game2.delay_do(()=>{
								Game2.instance.showMoney();
								tr_pic.gameObject.SetActive(false);
							},Game2.instance.getSaidTime(tr_yun));
						}
						else{
							Game2.instance.showMoney();
						}
						obj.gameObject.name = obj.gameObject.name + "_";
					}
				break;
				case "lau1":
					// Timeline after the speech ends at t0: "lau3" at t0+0.5 while m0 flies to
					// (4,5) over 3 s; at t0+1 its "yun" child falls free under physics; at t0+3 it
					// tilts to -46°; at t0+4.5 it falls with gravity scale 2; "lau4" at t0+5.5;
					// cleanup and unlock after that speech plus 1 s.
					if(!Chapter.haveRecord("lau1")){
						InputManager2.lockScreen(1000);
						Transform tr = obj.transform;
						Game2.instance.showSaid(tr);
						float t0 = Game2.instance.getSaidTime(tr);
						Transform man = getLevelObj("m0").transform;
						man.gameObject.SetActive(true);
						Sound.instance.soundAt(31);
						Transform lau3 = getLevelObj("lau3").transform;
						float t_wait = 3f;
						Game2.delay_do(()=>{
							Game2.delay_do(()=>{Game2.instance.showSaid(lau3);},0.5f);
							man.DOMove(new Vector3(4,5,0),t_wait).SetEase(Ease.Linear).OnComplete(()=>{
							});
							Sound.instance.soundAt(30);
							Game2.delay_do(()=>{
								GameObject y = man.FindChild("yun").gameObject;
								y.AddComponent<Rigidbody2D>();
								y.transform.SetParent(Game2.instance.level_obj.transform);
								Game2.delay_do(()=>{
									man.DORotate(new Vector3(0,0,-46),0.2f);
									Game2.delay_do(()=>{
										man.gameObject.AddComponent<Rigidbody2D>();
										man.gameObject.GetComponent<Rigidbody2D>().gravityScale = 2;
										Sound.instance.soundAt(28);
										Game2.delay_do(()=>{
											Sound.instance.soundAt(51);
											Transform tr_lau4 = this.getLevelObj("lau4").transform;
											Game2.instance.showSaid(tr_lau4);
											Game2.delay_do(()=>{
												man.gameObject.SetActive(false);
												this.getLevelObj("yun").SetActive(false);
												InputManager2.lockScreen(0);
												Sound.instance.sound_bc(50,false);
												
											},Game2.instance.getSaidTime(tr_lau4)+1.0f);
										},1);
									},1.5f);
								},2);
							},1);
							
						},t0);
					}
					break;
				}
				break;

			case 3:
				switch (obj.gameObject.name) {
				case "m0_":
				case "m0":
					// Entering from above shows the object's first child and kills after 1 s with
					// a short input lock. Any other contact kills at once.
					if(this.transform.position.y > obj.transform.position.y){
						obj.transform.GetChild(0).gameObject.SetActive(true);
						Sound.instance.soundAt(24);
						Game2.delay_do(()=>{
							Game2.instance.playerDie();
						},1f);
						InputManager2.lockScreen(2);
					}else{
						Game2.instance.playerDie();
					}
					break;

				case "m1":
						obj.gameObject.GetComponent<SpriteRenderer>().enabled = true;
						Transform up = getLevelObj("lau3").transform;
						Game2.instance.playerDie();
						obj.gameObject.name = obj.gameObject.name + "_";
					break;
				case "p0":  // up
					Vector3 pos = obj.transform.position;
					// Deadly when p0 is below y=0.5 or its Rigidbody2D moves faster than 3 units
					// per second.
					if(pos.y < 0.5f || obj.gameObject.GetComponent<Rigidbody2D>().velocity.magnitude > 3){
						Game2.instance.playerDie();
					}
					break;
				case "lau1":
					GameObject man = getLevelObj("m0");
					man.SetActive(true);
					Sound.instance.soundAt(34);
					bool ok = Game2.instance.showSaid(obj.transform);
					if(ok){
						Sound.instance.soundAt(33);
						Game2.delay_do(()=>{
							
						},Game2.instance.getSaidTime(obj.transform));
					}

					obj.name = "lau1_";
					break;
				case "p1":
					getLevelObj("p0").SetActive(true);
					Game2.delay_do(()=>{
						Sound.instance.soundAt(45);
					},0.8f);
					obj.name = "p1_";
					break;
				}
				break;
			case 4:
				{
				 	switch (obj .name) {
						case "g2":
						case "g1":
							Sound.instance.soundAt(34);
							obj.gameObject.SetActive(false);
							break;
						case "lau1":
							if(Game2.instance.showSaid(obj.transform)){
								Sound.instance.soundAt(35);
							}
							obj.name = "lau1_";
							break;
						case "win":
							InputManager2.lockScreen(1000);
							Transform te = this.getLevelObj("lau6").transform;
							bool ok = Game2.instance.showSaid(te);
							if(ok){
								Game2.delay_do(()=>{Game2.instance.showWin();
								},Game2.instance.getSaidTime(te));
							}else
							{
								Game2.instance.showWin();
							}
							obj.name = "win_";
						break;
						case "p1":
							// After 1 s, unless the game has ended, the cows play in order: at t0
							// type 3 (m3 with m0), at t0+1 type 1, at t0+2 type 2 while the group
							// slides to x=-10 over 1.5 s, then type 0. t0 is the "lau2" speech
							// time, or 0 if it was not shown.
							Game2.instance.downRed_4(5);
							Game2.delay_do(()=>{
								if(Game2.state != Game2.States.end){
									Transform tr = this.getLevelObj("lau2").transform;
									bool shown = Game2.instance.showSaid(tr);

									float t0 = shown ? Game2.instance.getSaidTime(tr):0;
									Game2.delay_do(()=>{
										this.setCowShow_l4(3);
										Sound.instance.soundAt(16);
									},t0);
									Game2.delay_do(()=>{
										this.setCowShow_l4(1);
									},t0+1);

									Game2.delay_do(()=>{
										this.setCowShow_l4(2);
										this.getLevelObj("cows").transform.DOMoveX(-10,1.5f).SetEase(Ease.Linear).OnComplete(()=>{
											this.setCowShow_l4(0);
										});
									},t0+2.0f);
								}
							},1);
							obj.gameObject.name = "p1_";
						break;
					case "lau5":
							bool  ok_l5 = Game2.instance.showSaid(obj.transform);
							if(ok_l5){
								InputManager2.lockScreen(1000);
								float t0 = Game2.instance.getSaidTime(obj.transform);
								Transform tr_man = getLevelObj("man").transform;
								tr_man.GetChild(0).gameObject.SetActive(true);
								Game2.delay_do(()=>{
									GameObject house = getLevelObj("house");
									house.SetActive(true);
									house.transform.DOMoveX(-8,2).SetEase(Ease.Linear);
									Sound.instance.soundAt(18);
								},t0);
								Sound.instance.soundAt(36);
							 }
							obj.gameObject.name = obj.gameObject.name + "_";
						break;

						// t_2 is read even when the speech is not shown, but it is used only when
						// _ok is true.
						case "lau7":
							bool _ok = Game2.instance.showSaid(obj.transform);
							float t_2 = Game2.instance.getSaidTime(obj.transform);
							if(_ok){
								InputManager2.lockScreen(1000);
								Game2.delay_do(()=>{
									GameObject child = getLevelObj("child");
									child.SetActive(true);
									Transform fart = child.transform.GetChild(0);
									
									fart.DOScale(new Vector3(1,1,1),1).OnComplete(()=>{
										fart.DOMoveX(-8,2).SetEase(Ease.Linear).OnComplete(()=>{
											fart.gameObject.SetActive(false);
											child.SetActive(false);
											Sound.instance.soundAt(20,0.5f,1);
										});
									} );	
									Sound.instance.soundAt(19);
								},t_2);
							}
							obj.gameObject.name = obj.gameObject.name + "_";
						
				    	break;
				}
				
			break;
				}
			case 5:
				switch (obj.name) {
					case "pig":
						// The "lau4" speech plays only while the pig sprite is hidden. The "lau1"
						// case below shows it only between two speech-time offsets.
						if(!obj.GetComponent<SpriteRenderer>().enabled){
							GameObject lau4 = getLevelObj("lau4");
							if(lau4 != null){
								Game2.instance.showSaid(lau4.transform);
							}
						}
					break;
					case "p0":
						GameObject pig = getLevelObj("pig");
						obj.gameObject.name = obj.gameObject.name + "_";
						break;
					case "lau1":
						bool ok = Game2.instance.showSaid(obj.transform);
						if(ok){
							this.getLevelObj("monkey").SetActive(true);
							this.getLevelObj("house").SetActive(true);	
							Game2.delay_do(()=>{
								this.getLevelObj("man").SetActive(true);
								this.getLevelObj("monkey").SetActive(false);
							},Game2.instance.getSaidTime(obj.transform,17));
							Game2.delay_do(()=>{
								this.getLevelObj("pig").GetComponent<SpriteRenderer>().enabled = true;
							},Game2.instance.getSaidTime(obj.transform,13));
							Game2.delay_do(()=>{
								this.getLevelObj("pig").GetComponent<SpriteRenderer>().enabled = false;
							},Game2.instance.getSaidTime(obj.transform,15));
							Sound.instance.soundAt(37);
						}
						obj.gameObject.name = "lau1_";
						break;
					case "top":
						Sound.instance.soundAt(5,0.5f,1);
						Chapter.record("s1");
						GameObject p1 = getLevelObj("p1");
						p1.SetActive(true);
						Game2.delay_do(()=>{
							if(getLevelObj("p1")){
								getLevelObj("p1").SetActive(false);
							}
						},5,p1);
						obj.gameObject.SetActive(false);
						obj.gameObject.name = obj.gameObject.name + "_";
						break;
					case "p1": // success
					{
						GameObject door = getLevelObj("door");
						// The door is named "win" for 3 s, which opens the name-based "win"
						// collision case at level 5 during that window.
						door.name = "win";
						Game2.delay_do(()=>{
							door.name = "door";
						},3,door);
						obj.gameObject.name = "p1_";
						break;
					}
					case "p2":
						getLevelObj("house").GetComponent<SpriteRenderer>().sortingOrder = 2;
						Game2.delay_do(()=>{
							Game2.instance.playerDie();	
						},0.5f);
						obj.gameObject.name = "p2_";
						break;
				}
				break;

			case 6:
				switch(obj.gameObject.name){
					case "p2":
						obj.gameObject.GetComponent<SpriteRenderer>().enabled = true;
						Game2.instance.playerDie();
						obj.gameObject.name = obj.gameObject.name + "_";
						break;
					case "lau0":
							bool ok = Game2.instance.showSaid(obj.transform);
							if(ok){
								Sound.instance.soundAt(38);
							}
							GameObject m0 = getLevelObj("m0");
							m0.SetActive(true);
							obj.gameObject.name = "lau0_";
						break;
					case "p0":  // end 
						this.endAn();
						obj.gameObject.name = "p0_";
						break;
					case "p1":
					{
						GameObject box = getLevelObj("box");
						box.SetActive(true);
						// The box drops to y=0 over 2 s. Its collider is enabled and "str" shown
						// only on arrival, so the level 6 "box" collision cannot fire earlier.
						box.transform.DOMoveY(0,2).OnComplete(()=>{
							getLevelObj("str").SetActive(true);
								box.GetComponent<BoxCollider2D>().enabled = true;
						});
						obj.gameObject.name = "p1_";
						InputManager2.lockScreen(2);
					}
						break;
				}
				break;
		}
	}

	void toEnd()
	{
		Game2.instance.end();
	}

	/// <summary>
	/// Casts a 0.5-unit segment on the ground layer ending at each of points[2] and points[3],
	/// starting on the side opposite to sign(type). Returns false if either segment hits ground.
	/// </summary>
	private bool haveSpace(float type)
	{
		Vector2 point1 = points [2].position;
		Vector2 point2 = points [3].position;
		int t = type > 0 ? 1 : -1;
		bool hit1 =  Physics2D.Linecast(new Vector2(point1.x - 0.5f*t,point1.y),point1,1<<LayerMask.NameToLayer("ground"));
		bool hit2 =   Physics2D.Linecast(new Vector2(point2.x - 0.5f *t,point2.y),point2,1<<LayerMask.NameToLayer("ground"));

		if (hit1 || hit2) {
			return false;
		} else {
			return true;
		}
	}

	[HideInInspector]
	public float dis_l1;
	/// <summary>
	/// Moves the player horizontally by one frame's step. type is -1 or 1 for the input direction.
	/// </summary>
	public void walk(int type){

		if (type == -1) {
			// Leftward moves stop once the player's screen x is at or past the left edge.
			Vector3 pos = Camera.main.WorldToScreenPoint(this.transform.position);
			if (pos.x <= 0) {
				return;
			}
		}
		// playerDir flips the direction, and the X scale is set to ±1 to face it. The int cast
		// truncates the current scale, so non-unit scales are always rewritten.
		type = type * playerDir;
		int scale = (int)this.transform.localScale.x;
		if (scale != type) {
			this.transform.localScale = new Vector2(type,this.transform.localScale.y);	
		}
		if(!haveSpace(type)){
			return ;
		}
		// Step = walk_speed × deltaTime × type. For example, 5 × 0.02 × -1 moves 0.1 units left.
		float dir = Game.walk_speed * Time.deltaTime * type;
		transform.Translate(dir,0,0);

		// At level 6 an active "m0" moves with the player, and time_l6 is reset on each move.
		if(Game2.levelNo == 6){
			GameObject obj = getLevelObj("m0");
			if(obj.activeSelf){
				Game2.instance.time_l6 = 0;
				getLevelObj("m0").transform.Translate(dir,0,0);
			}
		}
	}

	/// <summary>
	/// Casts 0.5-unit segments down to points[0] and points[1] on the ground layer. Either hit, or
	/// canJump, allows a jump.
	/// </summary>
	public void moveUp()
	{
		Vector2 point1 = points [0].position;
		Vector2 point2 = points [1].position;
		bool ok1 =  Physics2D.Linecast(new Vector2(point1.x,point1.y+0.5f),point1,1<<LayerMask.NameToLayer("ground"));
		bool ok2 =   Physics2D.Linecast(new Vector2(point2.x,point2.y+0.5f),point2,1<<LayerMask.NameToLayer("ground"));
		if (ok1 || ok2 || canJump)
		{
			Game2.instance.playerAni("jump");
			// Horizontal velocity is zeroed. The vertical sign follows playerDir, so a flipped
			// player is launched downward.
			this.GetComponent<Rigidbody2D>().velocity = new Vector2(0,Game.jump_speed*playerDir);
			if(Game2.levelNo == 6){
				GameObject m0 = getLevelObj("m0");
				if(m0.activeSelf){
					Game2.instance.time_l6 = 0;
				}
			}
			// isJumping lets the next ground collision reset the animation. canJump is cleared
			// here, so later jumps need a ground hit.
			isJumping = true;
			canJump = false;
			Sound.instance.soundAt(44,0.5f,2);
		}	
	}
}
