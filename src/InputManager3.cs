/*
 * Handles touch input and button actions for a Unity scene. Each FixedUpdate counts down a screen
 * lock measured in physics steps. While it is unlocked in levels 3 and 6, a new single touch is
 * raycast against the "touch" layer, and the hit object goes to onClick, which dispatches on the
 * object's name through Game3, Gui3, Sound and Chapter. lockScreen sets the static isLock flag and
 * the countdown, and onClick and onDrag skip most actions while isLock is true. Start records the
 * screen size and aspect class, then places UI relative to the canvas width.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class InputManager3 : MonoBehaviour{
	/// <summary>
	/// Assigned in Start, so it is null until this component has started.
	/// </summary>
	public static InputManager3 instance;
	public Transform cav;
	private static LayerMask raycase_layer=-1;
	/// <summary>
	/// Counts FixedUpdate steps, not seconds; lockScreen and getLockTime_second convert at 0.02 s
	/// per step.
	/// </summary>
	private static float lockScreen_time=0;
	public static int screen_width;
	public static int screen_height;
	
	private Vector2 start_pt,end_pt;
	public static bool isLock=false;
	private bool moved = false, dirChange = false;
	private float deltaPt_pre=0;
	private Ray ray;
	private RaycastHit hit;

	private Transform clickObj=null;
	/// <summary>
	/// Touch count seen on the previous step; it makes onClick fire once per touch-down instead of
	/// on every step the finger is held.
	/// </summary>
	private int touch_a;
	
	[HideInInspector]
	public static bool isIphone5,isIpad,isIpod;
	public static float lBound,dBound;

	void Start(){
		instance = this;
		screen_width = Screen.width;
		screen_height= Screen.height;

		// World x and y of the viewport's bottom-left corner, i.e. the left and bottom edges of
		// the area the main camera shows.
		lBound=Camera.main.ViewportToWorldPoint(Vector2.zero).x;
		dBound=Camera.main.ViewportToWorldPoint(Vector2.zero).y;
		Debug.Log("xBound="+lBound);

		isIphone5 = false;
		isIpod = false;
		isIphone5 = false;

		print("screen_w="+screen_width+",screen_h="+screen_height);
		// Aspect classes by example: 1136/640 ≈ 1.78 sets isIphone5, 1024/768 ≈ 1.33 sets isIpad,
		// and 960/640 = 1.5 sets isIpod.
		float r = (float)screen_width / screen_height;//1.5
		if (r > 1.7f) {
			isIphone5 = true;
			print("is iphone5:");

		} else if (r < 1.4f) {
			isIpad = true;
			print("is ipad");
		} else {
			isIpod = true;
			print("is ipod");
		}
		setUi ();
	}

	void setUi(){
		Transform tf_win_reStart = GameObject.Find ("Canvas/end/redo").transform;
		Transform playing = GameObject.Find ("Canvas/playing/bts").transform;
		Transform set = cav.FindChild ("playingSet");
		Transform tf_title = cav.FindChild ("title");
		Transform left0 = playing.FindChild ("0");
		Transform left1 = playing.FindChild ("1");
		Transform right = playing.FindChild ("2");
		float y = -235f;
		float dx = 66f;
		// Negative half of the canvas width, the canvas's left edge in its centred local space;
		// for width 1136 this is -568, putting left0 at -502, left1 at -370 and right at 468.
		float x_bound=-cav.GetComponent<RectTransform>().rect.width/2;
		Debug.Log ("x_bound="+x_bound);
		left0.localPosition=new Vector2(x_bound+dx,y);
		left1.localPosition=new Vector2(x_bound+dx*3f,y);
		right.localPosition=new Vector2(-x_bound-100,y);
		// The restart button sits 30 units past the left edge; set keeps its y and aligns to the
		// left edge, title to the right edge.
		tf_win_reStart.localPosition = new Vector2 (x_bound - 30, -125);
		set.localPosition = new Vector2 (x_bound, set.localPosition.y);
		tf_title.localPosition = new Vector2 (-x_bound, tf_title.localPosition.y);

	}

	public static void setLayerMask(string name){

	}
	void getTouch(){
		int touchNum=Input.touchCount;
		if (touchNum == 1) {
			Touch touch0 = Input.touches [touchNum - 1];

			// touch_a is 0 after a release, so only the first step of a new touch enters here;
			// while the touch is held, touch_a stays 1.
			if (touchNum != touch_a) {
				touch_a = touchNum;
				start_pt=touch0.position;
				ray=Camera.main.ScreenPointToRay(start_pt);
				// Uses 3D Physics.Raycast, so clickable objects need 3D colliders on the layer
				// named "touch".
				if (Physics.Raycast (ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer ("touch"))) {						
					clickObj = hit.transform;
					onClick(clickObj.gameObject);
				}
			}
		}else if(touch_a>=1){
			touch_a=0;
			moved=false;
			deltaPt_pre=0;
			clickObj=null;
		}
	}

	void FixedUpdate(){
		// Decrements by one per fixed step; isLock clears only once the count reaches zero or
		// below.
		if (lockScreen_time > 0) {
			lockScreen_time--;
		} else {
			if(isLock){
				isLock=false;
			}
			if(Game3.levelNo==6 || Game3.levelNo==3){
				getTouch();
			}
			// The screenshot is named after the level number, and the 0.5 s lock (25 steps) blocks
			// further captures meanwhile.
			if(Game.test && Input.GetKeyDown(KeyCode.T)){
				lockScreen(0.5f);
				Application.CaptureScreenshot(Game3.levelNo+"_0.png");
				Debug.Log("press T");
			}
		}
	}
	public static void lockScreen(float time){
		// For example, 1 s becomes 50 steps. With a Time.fixedDeltaTime other than 0.02, the real
		// duration differs.
		lockScreen_time = time / 0.02f;
		isLock = true;
	}
	public static float getLockTime_second(){
		return lockScreen_time * 0.02f;
	}

	public void onDrag(GameObject obj){
		if(isLock){
			return;
		}
		switch(obj.name){
		case "bt_l1":{
			// Runs only after "lau4" is recorded and while exactly one touch is moving; moves
			// under 2 pixels are ignored.
			if(Chapter.haveRecord("lau4") && Input.touchCount==1){
					if (Input.GetTouch(0).phase == TouchPhase.Moved) {
						Transform g0=Game3.instance.player.getLevelObj("g0").transform;
						Transform g1=Game3.instance.player.getLevelObj("g1").transform;
						Transform wt=Game3.instance.player.getLevelObj("water").transform;
						float dx=Input.GetTouch(0).deltaPosition.x;
						if(Mathf.Abs(dx)>=2){
							// The water scales x with the gap and y inversely, so its area stays
							// fixed: a gap of 2.6 gives scale (1, about 2.58), centred between g0
							// and g1.
							float dg=g1.position.x-g0.position.x;
							float sc_x=dg/2.6f;
							float sc_y=6.7f/dg;
							wt.localScale=new Vector3(sc_x,sc_y,1);
							float w_x=(g0.position.x+g1.position.x)*0.5f;
							wt.position=new Vector2(w_x,-7.1f);
							// g0 moves dx/100 world units. A rightward move, which narrows the
							// gap, runs only while the gap exceeds 2, and a leftward move only
							// while it is under 4.1.
							if(dx>0 && dg>2f){
								g0.Translate(dx/100,0,0);
							}
							if(dx<0 && dg<4.1f){
								g0.Translate(dx/100,0,0);
							}
						}
					}
			}
			break;}
		}
	}

	public void onClick(GameObject obj){
		// This first switch runs even when locked. The sound and back cases return, while tipBt
		// and tipMan fall through to the locked check.
		switch (obj.name) {
		case "tipBt":{
			Game3.instance.showTipMan();
			break;}
		case "tipMan":{
			Time.timeScale=1;
			obj.SetActive(false);
			break;}
		case "sound":{
			GameObject sign=obj.transform.GetChild(0).gameObject;
			// An active sign child marks sound as off, so showing it stops all sound and hiding it
			// reopens sound.
			if(!sign.activeSelf){
				sign.SetActive(true);
				Sound.instance.stopAllSound();
			}else{
				sign.SetActive(false);
				Sound.instance.openSound();
			}
			return;}
		case "back":{
			StartCoroutine(Game.LoadSceneAsync("Chapter",0));
			InputManager3.lockScreen(1);
			return;}
		}
		if(isLock){
			return;
		}
		switch(obj.name){
		case "1":
		case "2":
		case "3":
		case  "0":{//select chapter
		// The name is the chapter index. If getLevelNob returns 1, "2" loads scene "Game3";
		// otherwise the choice is stored and Chapter reloads.
		int i=int.Parse(obj.name);
		int nob=Chapter.getLevelNob(i);
		if(nob==1){
				StartCoroutine(Game.LoadSceneAsync("Game"+(i+1),0));
			}else{
				Chapter.selectChapter=i;
				StartCoroutine(Game.LoadSceneAsync("Chapter",0));
			}
			obj.SetActive(false);
			Sound.instance.soundAt(60,0.5f,0,true);
			lockScreen(10f);
			break;}
		case "tipBc":{
			Game3.instance.showTips(obj);
			break;}
		case "ad":{
			// The video ad is shown only when the image is fully opaque; the button is hidden
			// either way.
			if(obj.GetComponent<Image>().color.a==1){
				Game3.instance.showVideoAd(1);
			}
			obj.SetActive(false);
			break;}
		case "bt_l0":{ //lau win
				// 1000 s is 50000 steps, which holds the lock through the 1.5 s delayed win
				// display.
				lockScreen(1000f);
				Sound.instance.soundAt(55,0.5f,0,true);
				Game3.delay_do(()=>{
					Game3.instance.showWin();
				obj.SetActive(false);
					Game3.instance.cav.transform.FindChild ("playing/bt1_l0").gameObject.SetActive (false);
				},1.5f);
			break;}
		case "bt_l3":{
			TextMesh tm=obj.transform.GetComponent<TextMesh>(); 
				// The text toggles between two strings, enabling the wood's collider on one side
				// and disabling it on the other. One second after enabling, s1 is recorded and
				// smile is called, but only the first time.
				if(tm.text=="别点我"){
					tm.text="我是一只\n好草泥马";
					Game3.instance.player.getLevelObj("wood").GetComponent<BoxCollider2D>().enabled=true;
					Game3.delay_do(()=>{
						if(!Chapter.haveRecord("s1")){
					Chapter.record("s1");
					Game3.instance.smile(58,1,0);
					}	
				},1f);
				}else{
					tm.text="别点我";
					Game3.instance.player.getLevelObj("wood").GetComponent<BoxCollider2D>().enabled=false;
				}

			break;}
		case "url":{//下载
			Application.OpenURL(Game3.instance.pic_url.text);
			break;}
		case "m0_bt":{
			// Sequence from time = lau4's said time: m0 falls at time, lau5 at time+2, the car
			// arrives at time+6, lau6 at time+12, the car leaves at t1, lau7 at t1+3, the coin at
			// t1+5, and the coin drops with the car returning at t1+9.
			lockScreen(2000);
			obj.SetActive(false);
			Player3 player=Game3.instance.player;
			Transform said4=player.getLevelObj("lau4").transform;
			Game3.instance.showSaid(said4,false);
			float time=Game3.instance.getSaidTime(said4,7);
			Game3.delay_do(()=>{
				Sound.instance.soundAt(19,0.5f,0,true);
			},3.5f);
			Game3.delay_do(()=>{
				Sound.instance.soundAt(19,0.5f,0,true);
			},11.5f);
			float t=2;
			GameObject m0 = player.getLevelObj ("m0");
			Game3.delay_do (()=>{
				m0.transform.FindChild("blood").gameObject.SetActive(true);
				m0.transform.DOMove(new Vector3(5.8f,-2.6f,0),t);
				m0.transform.DORotate(new Vector3(0,0,-1530),t);
				GameObject p1 = player.getLevelObj ("p1");
				p1.SetActive (true);
				Sound.instance.soundAt (2, 0.5f, 0, true);
				p1.GetComponent<SpriteRenderer>().DOFade(0f,10);
			},time);
			Game3.delay_do (()=>{
				Game3.instance.showSaid(player.getLevelObj("lau5").transform,false);
			},time+t);
			GameObject car = player.getLevelObj ("car");
			float car_time = 6;
			Game3.delay_do (()=>{
				car.SetActive (true);
				car.transform.DOMoveX (8.6f, 4);
				Sound.instance.soundAt (6, 0.5f, 0, true);
			},time+6);
			float t0 = time + 12f;
			Transform said6 = player.getLevelObj ("lau6").transform;
			Game3.delay_do (()=>{
				Game3.instance.showSaid (said6, false);
			}, t0);
			float t1 = t0+Game3.instance.getSaidTime (said6);
			Game3.delay_do (()=>{
				Sound.instance.soundAt (6, 0.5f, 0, true);
				car.GetComponent<SpriteRenderer>().flipX=false;
				car.transform.DOMoveX (car_time*5f, car_time).OnComplete(()=>{
					car.SetActive(false);
				});
			}, t1);
			Game3.delay_do (()=>{
				Game3.instance.showSaid(player.getLevelObj ("lau7").transform,false);
				Game3.delay_do(()=>{
					GameObject coin = player.getLevelObj ("coin");
					coin.SetActive(true);
					coin.transform.DOScale(new Vector3(0.7f,0.7f,0.6f),2).SetEase(Ease.OutElastic);
					Sound.instance.soundAt(4,0.5f,0,true);
				Game3.delay_do(()=>{
						coin.GetComponent<Rigidbody2D>().velocity=new Vector2(1,0);
						coin.GetComponent<Rigidbody2D>().gravityScale=1;
						// Kills the outgoing tween so its OnComplete cannot hide the car after it
						// is shown again.
						car.transform.DOKill();
						car.SetActive(true);
						car.GetComponent<SpriteRenderer>().flipX=true;
						car.transform.DOMoveX (-car_time*5f, car_time);
					},4);
				},2);
			}, t1+3);
			// Renaming stops this case from matching the same object again.
			obj.name="m0_";
			break;}
		case "share":{//share
			Chapter.showShare();
			lockScreen(1);
			break;}
		case "redo":{
			Gui3.instance.hideEndInfo(true);
			break;}
		case "rate1":{
			Gui3.instance.hideEndInfo(false);
			Game3.delay_do(()=>{
				obj.SetActive(false);
				Game3.instance.showWin();
			},1);
			lockScreen(1f);
			break;}
		case "reStart":{
			Sound.instance.stopSound_bc();
			Game3.instance.cleanLau();
			Gui3.instance.hideEndInfo(true);
			break;}
		case "next":{
			Sound.instance.soundAt(24,0.5f,0,true);
			// In level 4 an inactive m2 shows a message for 2 s, then restores the label and calls
			// loadLevel(0) instead of loadLevel(1).
			if(Game3.levelNo==4){
				GameObject m2 = Game3.instance.player.getLevelObj("m2");//cannot next
				if(m2.activeSelf){
					Game3.instance.win_obj.SetActive (false);
					Game3.instance.loadLevel(1);
				}else{
					lockScreen(2f);
					obj.transform.GetChild(0).GetComponent<Text>().text="你以为换个马甲就不认得你了？想得美。。";
					Game3.delay_do(()=>{
						Game3.instance.win_obj.SetActive (false);
						obj.transform.GetChild(0).GetComponent<Text>().text="下一关";
						Game3.instance.loadLevel(0);
						Sound.instance.soundAt(5,0.5f,0,true);
					},2);
				}
			}else{
				Game3.instance.win_obj.SetActive (false);
				Game3.instance.loadLevel(1);
			}
			break;}
		case "start1":{
			// Erases every PlayerPrefs key, then reloads build scene 0.
			PlayerPrefs.DeleteAll();
			SceneManager.LoadScene(0);
			lockScreen (1);
			break;}
		case "rate":{
			Game.toReview();
			lockScreen(1);
			break;}
		case "gameCenter":{
				GameCenter.instance.ShowLeaderboard();
				lockScreen(1);
			break;}
		case "f0":{
			Transform hand = obj.transform.parent.FindChild ("hand");
			// f0 acts when the hand is mirrored or hidden and sets hand and face to positive x
			// scale; f1 mirrors them back, but only from positive scale.
			if (hand.localScale.x < 0 || !hand.gameObject.activeSelf) {
					hand.gameObject.SetActive (true);
				hand.localScale = new Vector2 (0.2f, 0.3f);
				obj.transform.parent.FindChild ("face").localScale = new Vector2 (0.5f, 0.5f);
					Game3.instance.showMy_();
					Sound.instance.soundAt (30, 0.5f, 0, true);
			}
			break;}
		case "f1":{
			Transform hand = obj.transform.parent.FindChild ("hand");
			if (hand.localScale.x > 0) {
					hand.gameObject.SetActive (true);
				hand.localScale = new Vector2 (-0.2f, 0.3f);
				obj.transform.parent.FindChild ("face").localScale = new Vector2 (-0.5f, 0.5f);
					Game3.instance.showMy_();
					Sound.instance.soundAt (30, 0.5f, 1, true);
			}
			break;}
		case "help":{
			SceneManager.LoadSceneAsync("Tips");
			obj.SetActive(false);
			lockScreen(1);
			break;}
		}
	}
}
