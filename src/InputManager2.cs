/*
 * Reads single taps, raycasts them onto objects on the "touch" layer and routes each hit, by
 * object name, to game, sound, scene and UI actions. A static countdown can lock input for a
 * while. Start records the screen size, sets one of three aspect-ratio flags and lays out the
 * canvas. Each FixedUpdate either uses up one step of the countdown or polls touches, with a T-key
 * shortcut in test mode. onClick handles the sound, back and tip buttons before it checks isLock,
 * so only the other buttons are refused while locked. m0_bt plays a scripted scene as a chain of
 * nested delayed callbacks.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;
public class InputManager2 : MonoBehaviour
{
	public static InputManager2 instance;
	/// <summary>
	/// Counted in FixedUpdate steps, not seconds; lockScreen divides seconds by 0.02, so the start
	/// value of 50 ignores input for the first 50 steps, read back as 1 second.
	/// </summary>
	static float lockScreen_time = 50;
	public static int screen_width;//屏幕宽度
	public static int screen_height;//屏幕高度
	static GameObject inPut_obj;//存储该input脚本的obj
	/// <summary>
	/// Set by lockScreen for any positive time and cleared only once the countdown has run out, so
	/// it gates the second switch in onClick for as long as the lock lasts.
	/// </summary>
	public static bool isLock = false;
	Vector2 start_pt;//按下开始时的position
	Vector2 end_pt;
	bool moved = false;
	bool dirChange;//背景方向改变
	float deltaPt_pre;
	Ray ray;
	RaycastHit hit;
	static LayerMask raycase_layer = -1;

	Transform clickObj = null;
	/// <summary>
	/// Touch count seen on the previous poll; comparing against it makes a held finger raycast only
	/// once, on the step it first lands.
	/// </summary>
	int touch_a = 0;
	[HideInInspector]public bool isIphone5 = false;
	public bool isIpad = false;
	public bool isIpod = false;
	public static float xBound = 0f;
	public static float yBound = 0f;
	public Transform cav;
	static Dictionary<string, int> mo;
	#region 初始化

	void Start ()
	{
		instance = this;
		inPut_obj = gameObject;
		screen_width = Screen.width;
		screen_height = Screen.height;
		// One world unit per 100 pixels, e.g. a 1136-pixel width gives an xBound of 11.36.
		xBound = screen_width / 100f;
		yBound = screen_height / 100f;
		print("screen_w=" + screen_width + ",screen_h=" + screen_height);
		float ratio=(float)screen_width/screen_height;
		// 1136/640 = 1.775 gives isIphone5, 1024/768 = 1.33 gives isIpad, and 960/640 = 1.5 falls
		// between the limits and gives isIpod.
		if(ratio>1.7f){
			isIphone5=true;
			print("is iphone5:");
		}else if(ratio<1.4f){
			isIpad=true;
			print("is ipad");
		}else{
			isIpod=true;
			print("is ipod");
		}
		setUi();
	}

	void setUi()
	{
		// Half the canvas height is the distance from its centre to its top edge. With a height of
		// 1136, bts goes to y = -488 (80 above the bottom) and the other three go to y = 518 (50
		// below the top).
		float height = cav.GetComponent<RectTransform>().rect.height / 2;
		GameObject bts = GameObject.Find("Canvas/playing/bts");
		Transform playingSet = cav.FindChild("playingSet");
		Transform title = cav.FindChild("title");
		Transform tipBt=cav.FindChild("tipBt");
		bts.transform.localPosition = new Vector2(0, -height + 80);
		playingSet.localPosition = new Vector3(playingSet.localPosition.x, height - 50);
		title.localPosition = new Vector3(title.localPosition.x, height - 50);
		tipBt.localPosition=new Vector3(tipBt.localPosition.x,height-50);

	}
	public static void setLayerMask(string name)
	{
	}
	#endregion

	void FixedUpdate()
	{
		// While the countdown runs, touches on the "touch" layer and the T key are not read. The UI
		// buttons call onClick themselves, so sound and back still work.
		if (lockScreen_time > 0f) {
			lockScreen_time--;
			return;
		}
		// Clearing here rather than in lockScreen means isLock stays true until the countdown
		// reaches zero or below.
		if (isLock) {
			isLock = false;
		}
		getTouch ();
		// Once the countdown is over, each level number gets its own shortcut. Level 0 turns the
		// level upside down and shows "win" only the first time, because the "ori" record stops it
		// from repeating.
		if (Game.test && Input.GetKeyDown (KeyCode.T)) {
			lockScreen (1f);
			switch (Game2.levelNo) {
			case 0:
				if (!Chapter.haveRecord ("ori")) {
					Chapter.record ("ori");
					Game2.instance.level_obj.transform.eulerAngles = new Vector3 (0f, 0f, 180);
					Game2.instance.player.getLevelObj ("win").SetActive (true);
					lockScreen (3f);
					Debug.Log ("level0 is turn over---------------" + Screen.orientation);
				}
				break;
			case 2:
				{
					Game2.instance.toUpAn_l2 ();
					break;
				}
			case 3:
				{
					Game2.instance.tapBall_l3 ();
					break;
				}
			case 4:
				{
					Game2.instance.bt_l4 ();
					break;
				}
			}
			print ("press T");
		}
	}

	#region 获得点击事件touch
	void getTouch()//在updata函数中调用
	{
		int count = Input.touchCount;
		// Only exactly one touch counts. Lifting the finger or adding a second one resets the
		// state below, so the next single touch is treated as a fresh tap.
		if (count == 1)
		{
			Touch tempTouch = Input.touches[count - 1];
			if (touch_a != count)
			{
				touch_a = count;
				start_pt = tempTouch.position;
				ray = Camera.main.ScreenPointToRay(start_pt);  
				// The mask keeps only the "touch" layer, so colliders on other layers never reach
				// onClick.
				if (Physics.Raycast(ray, out hit, float.PositiveInfinity,1<<LayerMask.NameToLayer("touch")))
				{
					clickObj = hit.transform;
					onClick(clickObj.gameObject);
				}
			}
		}
		else if (touch_a >= 1)
		{
			touch_a = 0;
			moved = false;
			deltaPt_pre = 0f;
			clickObj = null;
		}
	}

	#endregion

	//lockScreen

	public static void lockScreen(float time)
	{
		// Converts seconds into FixedUpdate steps: 10f becomes 500 steps. A time of zero or less
		// still overwrites the countdown but leaves isLock as it is.
		lockScreen_time = time / 0.02f;
		if (time > 0f) {
			isLock = true;
		}
	}

	public static float getLockTime_second()
	{
		// Inverse of lockScreen: 50 remaining steps report 1 second.
		return lockScreen_time * 0.02f;
	}

		// 点击触发事件
		public void onClick(GameObject obj)
		{
			// These cases run even when isLock is set. sound and back return at once. tipBt and
			// tipMan break, reach the lock check and then match nothing in the second switch.
			switch (obj.name) {
			case "tipBt":
				Game2.instance.showTipMan ();
				break;
			case "tipMan":
				Time.timeScale = 1f;
				obj.gameObject.SetActive (false);
				break;
			case "sound":
				GameObject line_bt = obj.transform.GetChild (0).gameObject;
				// Child 0 being active marks the muted state, so each press flips both the marker
				// and the audio.
				if (!line_bt.activeSelf) {
					line_bt.SetActive (true);
					Sound.instance.stopAllSound ();
				} else {
					line_bt.SetActive (false);
					Sound.instance.openSound ();
				}
				return;
			case "back":
				StartCoroutine(Game.LoadSceneAsync ("Chapter", 0));
				InputManager2.lockScreen (1f);
				return;
			}
			if (isLock) {
				Debug.Log ("press but locked");
				return;
			}

			print ("press UI bt=" + obj.name);
			switch (obj.name) {
			case "1":
			case "2":
			case "3":
			case "0":
				{
					// The button name is the chapter index. If getLevelNob returns 1, the game
					// scene loads directly, e.g. "2" loads "Game3"; any other result opens the
					// Chapter scene with that chapter selected.
					int chapter = int.Parse (obj.name);
					int levelNob = Chapter.getLevelNob (chapter);
					if (levelNob == 1) {
						StartCoroutine(Game.LoadSceneAsync ("Game" + (chapter + 1), 0));
					} else {
						Chapter.selectChapter = chapter;
						StartCoroutine(Game.LoadSceneAsync ("Chapter", 0));
					}
					obj.gameObject.SetActive (false);
					Sound.instance.soundAt (24, 0.5f, 0, true);
					lockScreen (10f);
				}
				break;
			case "tipBc":
				Game2.instance.showTips (obj.gameObject);
				break;
			case "bt_l3":
				{
					Game2.instance.tapBall_l3 ();
					// Renaming stops this case from matching the same object again, so the action
					// runs once per button.
					obj.name += "_";
					Debug.Log ("vb is do");
					break;
				}
			case "bt_l4":
				{
					Game2.instance.bt_l4 ();
					obj.name += "_";
					break;
				}
			case "url":
				{
					Application.OpenURL (Game2.instance.pic_url.text);
					break;
				}

			//ch0
			case "m0_bt":
				m0_bt(obj);
				break;

			//share
			case "share":
				Chapter.showShare();
				lockScreen(1f);
				break;
			case "redo":
				Gui2.instance.hideEndInfo(true);
				break;
			case "reStart":
				Chapter.clearRecord();
				Gui2.instance.hideEndInfo(true);
				break;
			//share
			case "next":
				Sound.instance.soundAt (24, 0.5f, 0, true);
				Game2.instance.win_obj.SetActive (false);
				Game2.instance.loadLevel (1);
				break;
			case "rate":
				Game.toReview();
				lockScreen(1f);
				break;
			case "gameCenter":
				GameCenter.instance.ShowLeaderboard();
				lockScreen(1f);
				break;
			case "tips":
				{
					// The ad is requested only when the image is fully opaque; the button is
					// hidden either way.
					if (obj.GetComponent<Image> ().color.a == 1f) {
						Game2.instance.showVideoAd ();
					}
					obj.gameObject.SetActive (false);
				}
				break;
			case "help":
					SceneManager.LoadSceneAsync("Tips");
					obj.gameObject.SetActive (false);
					InputManager2.lockScreen (1f);
				break;
			}
		}
		void m0_bt(GameObject obj){
			// 1000 seconds is 50000 steps, which keeps the other buttons locked for the scripted
			// scene. Turning off the collider stops the raycast from hitting m0 again.
			InputManager2.lockScreen (1000f);
			obj.GetComponent<BoxCollider> ().enabled = false;

			Player2 player = Game2.instance.player;
			Transform said4 = player.getLevelObj ("lau4").transform;
			Game2.instance.showSaid (said4,false);
			Game2.delay_do(delegate() {
				player.transform.position=new Vector2(-2f,3f);
				player.transform.localScale=new Vector2(1f,1f);
			},Game2.instance.getSaidTime(said4,1));
			float main2_time=Game2.instance.getSaidTime(said4);
			float car_time=6f;
			GameObject car=player.getLevelObj ("car");
			float t=2;

			GameObject m0=player.getLevelObj("m0_bt");

			// Starts after said4's full speaking time: m0 moves and spins -1530 degrees over t = 2
			// seconds. Each nested delay below starts counting only when its parent callback runs.
			Game2.delay_do(delegate ()
				{
					m0.transform.FindChild("blood").gameObject.SetActive(true);
					m0.transform.DOMove(new Vector3(5.8f,-2.6f,0),t);
					m0.transform.DORotate(new Vector3(0,0,-1530),t);

					GameObject p1=player.getLevelObj("p1");
					p1.SetActive(true);
					Sound.instance.soundAt(2,0.5f,0,true);
					p1.GetComponent<SpriteRenderer>().DOFade(0,10f);

					Game2.delay_do(delegate() {
						Transform said5=player.getLevelObj("lau5").transform;
						Game2.instance.showSaid(said5,false);
						Game2.delay_do(delegate (){
							car.SetActive(true);
							car.transform.DOMoveX(8.6f,2f);
							Sound.instance.soundAt(6,0.5f,0,true);
							Transform	said6=player.getLevelObj("lau6").transform;
							Game2.delay_do(delegate() {
								Game2.instance.showSaid(said6,false);
								Game2.delay_do(delegate() {
									Sound.instance.soundAt(6,0.5f,0,true);
									car.GetComponent<SpriteRenderer>().flipX = false;
									// The car drives to x = 30 (6 × 5) over 6 seconds and is then
									// deactivated.
									car.transform.DOMoveX(car_time * 5, car_time).OnComplete(delegate() {
										car.SetActive(false);
									});
									Game2.delay_do(delegate() {
										Transform	said7=player.getLevelObj("lau7").transform;
										Game2.instance.showSaid(said7,false);
										Game2.delay_do(delegate() {
											GameObject coin=player.getLevelObj("coin");
											coin.SetActive(true);
											coin.transform.DOScale(new Vector3(0.7f,0.7f,0.6f),2f).SetEase(Ease.OutElastic);
											Sound.instance.soundAt(4,0.5f,0,true);

											Game2.delay_do(delegate(){
												coin.GetComponent<Rigidbody2D>().velocity=new Vector2(1f,0);
												coin.GetComponent<Rigidbody2D>().gravityScale=1f;
												// This runs 7 seconds (3 + 2 + 2) after the exit
												// above began, which is after its 6-second tween
												// finished and hid the car. That is why the car is
												// reactivated, flipped and sent to x = -30.
												car.transform.DOKill();
												car.SetActive(true);
												car.GetComponent<SpriteRenderer>().flipX = true;
												car.transform.DOMoveX(-car_time * 5,car_time);
											},2f);
										},2f);
									},3f);
								},Game2.instance.getSaidTime(said6,-1));
							},3f);
						},Game2.instance.getSaidTime(said5,-1));
					},t);
				},main2_time);
		}
}
