/*
 * Drives the end-of-level screen. showEndSaid may show a speech bubble from one character.
 * showEndInfo slides a background and the result panel in and schedules an ad, and hideEndInfo
 * slides them out and can reload the level. The bubble and both slides lock input through
 * InputManager0.lockScreen for as long as they play.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class Gui0 : MonoBehaviour {
	//获得实例
	private static Gui0 own;
	public static Gui0 instance{
		get{return own;}
	}
	public float h;
	private bool shareShow;
	public GameObject endObj;
	
	//初始化
	void Start(){
		own = this;
	}
	public void showStart(){
		Game0.instance.player.transform.position  = new Vector2(-1.17f,1.9f);
		Player0.instance.ani.SetTrigger("init");
		Player0.instance.ani.speed = 1;
	}
	public bool showEndSaid(){
		Transform end = endObj.transform.GetChild(0);
		Transform man0 = end.FindChild("man0");
		Transform man1 = end.FindChild("man1");
		Transform said = man1.GetChild(0).GetChild(0);
		int n = 40;
		if (Game.test) {
			n = 4;
		}
		string str = string.Empty;
		string[] ss = new string[]{"我只道我没胸，原来你还没洞。。","Hi！有点洞了！","恭喜！脑洞初开了。。","脑洞兄！！"
			, "开了开了，400mm之外绝对能看到","你终于让我见识到”脑洞大开“不是吹出来的"
			, "这个脑洞，10米之外，可以用来百步穿杨"
			, "嗡～～～，兄弟，这是你脑洞的回音么？真是脑洞大，吹水也省劲!"
			, "兄弟之脑洞，真让我的敬佩之情,犹如滔滔江水连绵不绝"
			, "炸了炸了，要击穿你的头颅了。。"
			, "物极必反，到了这个层面，我看你已是登峰造极，变成脑残了。。"
			, "欲练神功，必先自管，为防止走火入魔，请进行脑补。。"
			, "不听zqz言，吃翔在眼前，脑殘已成形，鉴定完毕"
			, "世事难料，阴阳互转，恭喜！你脑洞已击穿底线，瞬间反转，成为万中无一的坑爹天才！"
			, "坑爹神功！舍我其谁！坑爹万岁万岁万万岁！"};
		int n0 = ss.Length;
		// Example with n = 40: pass 1 picks ss[0], and pass 120 gives 120/40 = 3 and ss[3]. Pass
		// 800 gives 20, which is clamped to the last index 14. Pass 41 leaves str empty, so
		// nothing is shown.
		int no = Game0.instance.getPassNoAbs();
		if (no==1&&!Game.test) {
			str = ss [0];
		} else if (no % n == 0) {
			int no0 = no / n;
			if (no0 >= n0) {
				no0 = n0 - 1;
			}
			str = ss [no0];
		}
		float time = 2f;
		// man1 replaces man0 for two seconds and input is locked for the same time; returning true
		// tells the caller a bubble is on screen.
		if (str != string.Empty) {
			said.GetComponent<Text> ().text = str;
			man1.gameObject.SetActive (true);
			man0.gameObject.SetActive (false);
			Game0.delay_do(()=>{
				man1.gameObject.SetActive (false);
				man0.gameObject.SetActive (true);
			},time);
			InputManager0.lockScreen(time);
			return true;
		}
		return false;
	}
	public void showEndInfo(){
		Transform end = endObj.transform.GetChild(0);
		Transform ad = end.FindChild("ad");
		Transform cat = end.FindChild("cat");
		ad.gameObject.SetActive(true);
		// InputManager0's ad case plays the video only when this image has alpha 1, so fading to
		// 0.3 leaves a tap that merely hides the button.
		if (Advertisement.IsReady("rewardedVideo")) {
			ad.GetComponent<Image> ().DOFade (1, 0.2f);
		} else {
			ad.GetComponent<Image> ().DOFade (0.3f, 0.2f);
		}
		Transform bc = endObj.transform.GetChild(1);
		bc.gameObject.SetActive (true);
		bc.GetComponent<Image> ().color = new Color (0.753f, 0.224f, 0.169f);
		float time = 1f;
		bc.DOLocalMoveX (-1650, time).SetEase (Ease.Linear);
		// The panel reaches x 0 in half the slide time, and only then is it activated and setBrain
		// called.
		end.DOLocalMoveX (0, time / 2).OnComplete (delegate {
			end.gameObject.SetActive (true);
			Game0.instance.setBrain ();
		});
		Game0.delay_do(()=>{
			Game0.instance.showAd();
			// Runs 0.2 s after the slide ends. When passNo is a multiple of Chapter.ad_inv - 1,
			// the cat blinks through six yoyo loops and a sound plays.
			if(Game0.instance.passNo %(Chapter.ad_inv-1)==0){
				cat.GetComponent<Image> ().DOFade (0.5f, 0.2f).SetLoops(6, LoopType.Yoyo);
				Sound.instance.soundAt(52,0.5f,1,true);
			}
		},time + 0.2f);
		InputManager0.lockScreen(time);
		Transform re = endObj.transform.FindChild("endBc/gameCenter");
		Transform ra = endObj.transform.FindChild("endBc/rate");
		Transform sh = endObj.transform.FindChild("endBc/share");
		re.gameObject.SetActive (false);
		sh.gameObject.SetActive (false);
	}
	public void hideEndInfo(bool isRedo = true){
		Transform end = endObj.transform.GetChild(0);
		Transform bc = endObj.transform.GetChild(1);
		float time = 1f;
		bc.GetComponent<Image> ().color = new Color (0.376f, 0.769f, 0.424f);
		bc.DOLocalMoveX (1995, time).SetEase (Ease.Linear);
		Game0.delay_do(()=>{
			end.gameObject.SetActive(false);
			if(isRedo)
				Game0.instance.loadLevel(0);
		},time / 2);
		InputManager0.lockScreen(time);
	}
	public void showGameCenter(){
	}
	public void hideGameCenter(){
	}
	
	public void buttonDown(Transform button){
		// Scales relative to the current size, so each call shrinks the button by another 20
		// percent.
		button.localScale = button.localScale * 0.8f;
	}
	
}
