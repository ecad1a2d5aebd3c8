/*
 * Reads touches, dispatches taps by GameObject name and owns a global input lock. lockScreen turns
 * seconds into a count of fixed steps that FixedUpdate decrements once per step. While the count
 * is positive, touches are not read and most cases in OnButtonDown are ignored. Start classifies
 * the screen by aspect ratio and lays out the bottom buttons against the canvas edges. getTouch
 * raycasts a new single touch against the touch layer and hands the hit object to OnButtonDown.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class InputManager0 : MonoBehaviour
{
	public static InputManager0 instance;
	
	/// <summary>
	/// Remaining lock measured in fixed steps, not seconds; see lockScreen.
	/// </summary>
	public static float lockScreen_time;
	public static int screen_width,screen_height;
	public Transform cav;
	private Vector2 start_pt,end_pt;
	private bool moved;
	private bool dirChange;
	private float deltaPt_pre;
	private Ray ray;
	private RaycastHit hit;
	private Transform clickObj;
	/// <summary>
	/// Touch count seen on the previous step, so one held finger triggers a single raycast rather
	/// than one per step.
	/// </summary>
	private int touch_a;
	public bool isIphone5;//分辨率兼容
	public bool isIpad;
	public bool isIpod;
	public static bool isLock;
	public GameObject buttons;
	public static float xBound;
	static LayerMask raycase_layer = -1;
	
	private void Start(){
		instance = this;
		screen_width = Screen.width;
		screen_height = Screen.height;
		xBound = Camera.main.ScreenToWorldPoint (new Vector2 (0, 0)).x;
		print ("screen_w=" + screen_width + ",screen_h=" + screen_height);
		
		// Example: 1136x640 gives 1.775 and sets isIphone5, 1024x768 gives 1.33 and sets isIpad,
		// and 960x640 gives 1.5 and sets isIpod. Exactly one flag is set.
		float screen_inv = (float)screen_width / screen_height;
		print ("screen inv=" + screen_inv);
		if (screen_inv > 1.7f) {
			isIphone5 = true;
			print ("fix to iphone5:");
		} else if (screen_inv < 1.4f) {
			isIpad = true;
			print ("is ipad");
		} else {
			isIpod = true;
			print ("is ipod");
		}
		setUi ();
	}
	void setUi(){
		Transform ti = cav.FindChild ("playingSet");
		Transform musicBt = cav.FindChild ("title");
		Transform bts = cav.FindChild ("buttons");
		Transform rateBt = bts.FindChild ("0");
		Transform fbBt = bts.FindChild ("1");
		Transform gcBt = bts.FindChild ("2");
		float yy = -257;
		float xx = 70;
		// Local variable shadowing the static xBound: the negated half canvas width, which is the
		// canvas left edge in local units.
		float xBound = -cav.GetComponent<RectTransform> ().rect.width / 2;
		Debug.Log ("x_bound=" + xBound);
		//底部按钮初始位置
		rateBt.localPosition = new Vector2 (xBound + xx +5, yy);
		fbBt.localPosition = new Vector2 (xBound + xx *3 , yy);
		gcBt.localPosition = new Vector2 (-xBound - 100, yy);
		
		ti.localPosition = new Vector2 (xBound, ti.localPosition.y);
		musicBt.localPosition = new Vector2 (-xBound, musicBt.localPosition.y);
	}
	
	public static void setLayerMask(string name){
	}
	private void FixedUpdate()
	{
		// Touches are read only once the count is used up, and only in levels 1 and 14.
		if (lockScreen_time > 0) {
			lockScreen_time--;
		} else {
			isLock = false;
			if (Game0.levelNo == 1||Game0.levelNo==14) {
				getTouch ();
			}
		}
		
	}
	public static float getLockTime_second(){
		// Converts steps back to seconds with the same 0.02 factor lockScreen uses.
		return lockScreen_time * 0.02f;
		
	}
	public static void lockScreen(float time){
		
		// Assumes 0.02 s per fixed step, so lockScreen(1f) gives 50 steps. The count is
		// overwritten, not extended, so a shorter lock replaces a longer one still running. A time
		// of 0 clears the count without changing isLock.
		lockScreen_time = time / 0.02f;
		if (time > 0) {
			isLock = true;
		}
	}
	void getTouch()
	{
		int touch_a0 = Input.touchCount;
		if (touch_a0 == 1)
		{
			Touch touch0=Input.touches[0];
			// Acts only on the step where the count changes to one. The hit is found with 3D
			// physics, so a tappable object needs a 3D collider on the touch layer.
			if (touch_a != touch_a0)
			{
				
				touch_a = touch_a0;
				start_pt=touch0.position;
				ray=Camera.main.ScreenPointToRay(start_pt);
				if (Physics.Raycast(ray, out hit, Mathf.Infinity,1 << LayerMask.NameToLayer("touch")))
				{
					clickObj = hit.transform;
					OnButtonDown(clickObj.gameObject);
					return ;
				}
			}
		}else
		{
			// Any other touch count, including zero or a second finger, ends the gesture and
			// resets the stored state, so the next single touch is treated as new.
			if (touch_a >= 1) {
				if (Game0.state == Game0.States.playing) {
					if (clickObj != null) {
					}
				}
				touch_a = 0;
				moved = false;
				deltaPt_pre = 0;
				clickObj = null;
			}
			
		}
		
	}
	
	public void OnButtonDown(GameObject obj)
	{
		
		// These names are handled before the lock check, so they respond even while input is
		// locked. sound and back return at once; the rest fall through to the second switch, where
		// their names match nothing.
		switch (obj.name) {
		case "tipBt":
			Game0.instance.showTipMan ();
			break;
		case "tipMan":
			Time.timeScale = 1;
			obj.SetActive (false);
			break;
		case "help":
			SceneManager.LoadSceneAsync("Tips");
			obj.SetActive (false);
			lockScreen (1f);
			break;
		case "sound":
			GameObject soundOff = obj.transform.GetChild (0).gameObject;
			if (!soundOff.activeSelf) {
				soundOff.SetActive (true);
				Sound.instance.stopAllSound();
			} else {
				soundOff.SetActive (false);
				Sound.instance.openSound();
			}
			return;
		case "back":
			StartCoroutine(Game.LoadSceneAsync("Chapter", 0));
			lockScreen (1f);
			return;
		default:
			break;
		}
		if (lockScreen_time > 0) {
			return;
		}
		Transform button = obj.transform;
		switch (button.name) {
		case "1":
		case "2":
		case "3":
		case "0":
			// The button name is the chapter index. When getLevelNob returns 1, button 2 loads
			// scene Game3 directly; otherwise the Chapter scene opens with that chapter selected.
			// The 10 s lock covers the scene load.
			int clickNo = int.Parse (obj.name);
			int nob = Chapter.getLevelNob (clickNo);
			if (nob == 1) {
				StartCoroutine (Game.LoadSceneAsync ("Game" + (clickNo + 1), 0));
			} else {
				Chapter.selectChapter = clickNo;
				StartCoroutine (Game.LoadSceneAsync ("Chapter", 0));
			}
			obj.SetActive (false);
			Sound.instance.soundAt (24, 0.5f,0);

			lockScreen (10f);
			break;
		case "start1":
			PlayerPrefs.DeleteAll ();//每次进来都清除记录
			SceneManager.LoadScene(0);
			lockScreen (1f);
			break;
		case "m1_l1":
			break;
		case "maskBt":
			GameObject input = Instantiate(Resources.Load ("marks")) as GameObject;
			GameObject back = input.transform.FindChild("back").gameObject;
			// The marks panel's back button is routed through this method, where it hits the back
			// case and loads the Chapter scene.
			back.GetComponent<Button>().onClick.AddListener(delegate{
				OnButtonDown(back);
			});
			input.transform.SetParent( Game0.instance.cav);
			input.transform.localScale = new Vector3 (1, 1, 1);
			input.transform.localPosition = new Vector2 (1183, 0);
			Transform list = input.transform.GetChild (0);
			// The list must have at least 30 children; each saved flag equal to 1 turns its entry
			// white.
			for(int i=0;i<30;i++){
				if(PlayerPrefs.GetInt("mask"+i,0)==1){
					list.GetChild (i).GetComponent<Image> ().color = Color.white;
				}
			}
			input.transform.DOLocalMoveX(0,1);
			lockScreen (1f);
			break;
		case "ad":
			// Plays only when Gui0.showEndInfo faded the button to full opacity because a video
			// was ready; the button is hidden either way.
			if (obj.GetComponent<Image> ().color.a == 1) {
				Game0.instance.showVideoAd ();
			}
			button.gameObject.SetActive (false);
			lockScreen (1f);
			break;
		case "banner":
			button.gameObject.GetComponent<Button>().enabled = false;
			// Moves the parent's second child 250 units left of where it is now.
			button.parent.GetChild(1).DOLocalMoveX(-250,0.5f).SetRelative();
			break;
		case "banner1":
			button.parent.gameObject.SetActive(false);
			Gui0.instance.hideEndInfo (false);
			setLayerMask ("playing");
			Game0.instance.playerAni ("init");
			Game0.delay_do (delegate {
				Game0.instance.player.getLevelObj("book1").GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
				Game0.instance.player.getLevelObj("book_").GetComponents<BoxCollider2D>()[1].enabled = false;
			}, 1.5f);
			Chapter.record("banner1");
			break;
		case "iap_buy":
			GameObject lau7=Game0.level_tr.FindChild("lau7").gameObject;
			lau7.SetActive(true);
			Game0.delay_do(()=>{
				lau7.SetActive(false);
			},1.5f);
			Sound.instance.soundAt(9, 0.5f,0);
			button.DORotate (new Vector3 (0, 0, 90),2f).SetEase(Ease.OutElastic).OnComplete(delegate { 
				lau7.SetActive(false);
				Game0.instance.playerDie (null);
				GameObject iap=Game0.instance.player.getLevelObj("Canvas").transform.FindChild("iap").gameObject;
				iap.SetActive(false);
				Game0.instance.player.getLevelObj("bc").SetActive(false);
			});
			break;
		case "iap_cancel":

			Transform iap=Game0.instance.player.getLevelObj("Canvas").transform.FindChild("iap");
			Game0.instance.player.getLevelObj("bc").GetComponent<Renderer>().material.DOFade(0,0.5f);
			iap.DOScale(Vector3.zero,0.5f).OnComplete(()=>{
				Game0.delay_do(()=>{
					Game0.instance.playerDie (null);
				},1f);
			});
			break;
		case "said0":
			// menu_tag is shared by all said buttons, so only the first press of any of them runs;
			// later presses only increment it.
			Game0.instance.menu_tag++;
			if (Game0.instance.menu_tag == 1) {
				Chapter.record (obj.name);
				print ("do:" + obj.name);
				Transform menu = button.parent;
				menu.DOLocalMoveY (-550, 0.5f).OnComplete (delegate {
					float time = 2f;//爆炸時間
					GameObject lau = Game0.instance.player.getLevelObj ("lau1");
					Game0.instance.showMan_l8(lau);
					Game0.delay_do (delegate {
						lau.SetActive (false);
						Game0.instance.playerDie (null);
					}, time);
				});
			}
			break;
		case "said1":
			Game0.instance.menu_tag ++;
			if (Game0.instance.menu_tag == 1) {
				Chapter.record (obj.name);
				print ("do:" + obj.name);
				Transform menu = button.parent;
				menu.DOLocalMoveY (-550, 0.5f).OnComplete (delegate {
					GameObject lau = Game0.instance.player.getLevelObj ("lau2");
					Game0.instance.showMan_l8(lau);
					Game0.delay_do (delegate {
						GameObject bc=Game0.instance.player.getLevelObj("bc");
						bc.SetActive(true);
						bc.GetComponent<Renderer>().material.color=new Color(0,0,0,0);
						bc.GetComponent<Renderer>().material.DOFade(0.5f,0.3f);
						// said1 does not end the level here: after 2 s it dims the background and
						// scales in the iap dialog, whose iap_buy and iap_cancel cases end with
						// playerDie.
						Transform iap=Game0.instance.player.getLevelObj("Canvas").transform.FindChild("iap");
						iap.DOScale(new Vector3(1,1,1),1f).SetEase(Ease.OutBack).OnComplete(()=>{
							Game0.state = Game0.States.playing;
						Game0.instance.btsShow(0, true);
							lau.SetActive (false);
						});
					}, 2f);
				});
			}
			break;
			case "said2":
		case "said3":
			Game0.instance.menu_tag ++;
			if (Game0.instance.menu_tag == 1) {
				Chapter.record (obj.name);
				print ("do:" + obj.name);
				Transform menu = button.parent;
				menu.DOLocalMoveY (-550, 0.5f).OnComplete (delegate {
						// said2 and said3 differ only in which lau object is shown before the
						// player dies 2 s later.
						string name0 = obj.name=="said2"?"lau3":"lau4";
						GameObject lau = Game0.instance.player.getLevelObj (name0);
						Game0.instance.showMan_l8(lau);
						Game0.delay_do (delegate {
							lau.SetActive (false);
							Game0.instance.playerDie (null);
						}, 2f);
				});
			}
			break;
		case "hide":
			Game0.instance.hideTipBt(false);
			Gui0.instance.hideEndInfo (false);
			setLayerMask ("playing");
			Game0.instance.playerAni ("init");
			button.gameObject.SetActive (false);
			break;
		case "man":
			break;
		case "helpBc":
			Game0.instance.help_obj.transform.DOMoveX (12, 1).SetEase (Ease.InBack);
			lockScreen (1f);
			Game0.instance.CancelInvoke ("isShared");
			break;
		case "come":
			Game0.instance.addToMyscore (100);
			Game0.instance.setHelpTip ();
			button.gameObject.SetActive(false);
			// Stores the date string as an int, so getDate_str must return only digits or
			// int.Parse throws.
			PlayerPrefs.SetInt ("day", int.Parse (Game0.instance.getDate_str ()));
			break;
		case "tipBc":
			Game0.instance.showTips (button.gameObject);
			lockScreen (1f);
			break;
		case "share1":
		case "share":
			Chapter.showShare ();
			lockScreen (1f);
			break;
		case "redo":
			// With the default isRedo of true, this reloads level 0 once the slide is halfway
			// done.
			Gui0.instance.hideEndInfo ();
			break;
		case "rate":
			Game.toReview();
			Game0.instance.showMask(11,false);
			lockScreen (1f);
			break;
		case "gameCenter":
			break;
		default:
			break;
		}
	}
	
}
