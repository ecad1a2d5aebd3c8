/*
 * Handles a prop's physics contacts in the third game, choosing the behaviour by Game3.levelNo and
 * ignoring contacts once Game3.state is end. On level 2, a collision with a spawned bug fades the
 * bug away and, when no screen lock is running, starts a timed win sequence. On level 1, touching
 * water shrinks and destroys the prop. On level 3, markers p0 and p1 make the prop turn and cross
 * the scene; each marker is disabled by renaming until the other one is reached.
 */
using DG.Tweening;
using UnityEngine;

public class Prop3 : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}


    private void OnCollisionEnter2D(Collision2D obj)
    {
        if (Game3.state == Game3.States.end)
        {
            return;
        }
        switch (Game3.levelNo)
        {
            case 2:
                switch (obj.gameObject.name)
                {
                    // Instantiated copies carry Unity's "(Clone)" suffix, so this matches only
                    // clones of the bug1 prefab.
                    case "bug1(Clone)":
                        // Only a hit after the lock has run out starts the sequence.
                        // lockScreen(1000) right after it keeps later bug hits from starting a
                        // second one.
                        if (InputManager3.getLockTime_second() <= .0f)
                        {
                            InputManager3.lockScreen(1000);
                            Game3.instance.hideTipBt(false);
                            var bc = Game3.instance.level_obj.transform.FindChild("Canvas/bc");
                            bc.gameObject.SetActive(true);
                            bc.GetComponent<UnityEngine.UI.Image>().color = new Color(0, 0, 0, .3f);
                            Sound.instance.soundAt(46, .8f, 0, true);
                            var picBc = Game3.instance.level_obj.transform.FindChild("pic").gameObject;
                            picBc.SetActive(true);
                            Game3.instance.showSaid(picBc.transform.FindChild("lau6"), false);
                            // Nested delays of 5, then 9, then 3 put the win 17 units after the
                            // hit. First the picture hides and sound 15 starts, then showBug2_l2
                            // invocations are cancelled, then the overlay hides and showWin is
                            // called.
                            Game3.delay_do(() =>
                            {
                                picBc.SetActive(false);
                                Sound.instance.stopSound_bc();
                                Sound.instance.soundAt(15, .8f, 0, true);
                                Game3.delay_do(() =>
                                {
                                    Game3.instance.CancelInvoke("showBug2_l2");
                                    Game3.delay_do(() =>
                                    {
                                        bc.gameObject.SetActive(false);
                                        Game3.instance.showWin();
                                    }, 3);
                                }, 9);
                            }, 5);
                            Debug.Log("win");
                        }
                        // Every bug hit is removed the same way, whether or not the lock is
                        // running. Its tweens are killed, it floats 4 up while fading over 2, and
                        // its collider is turned off so it cannot hit again.
                        obj.transform.DOKill();
                        obj.gameObject.GetComponent<SpriteRenderer>().DOFade(0, 2);
                        obj.transform.DOMoveY(4, 2).SetRelative();
                        obj.gameObject.GetComponent<BoxCollider2D>().enabled = false;
                        Sound.instance.soundAt(45, .1f, 1);

                        break;
                    default:
                        break;
                }
                break;

            default:
                break;
        }
    }
    private void OnTriggerEnter2D(Collider2D obj)
    {
        if (Game3.state == Game3.States.end)
        {
            return;
        }
        switch (Game3.levelNo)
        {
            case 1:
                switch (obj.name)
                {
                    case "water":

                        transform.DOScale(Vector3.zero, 1).OnComplete(() =>
            {
                Destroy(gameObject);
            });

                        Sound.instance.soundAt(9, 0.5f);
                        // Turning the collider off at once stops further triggers during the
                        // one-second shrink before Destroy.
                        GetComponent<BoxCollider2D>().enabled = false;
                        break;
                    default:
                        break;
                }
                break;
            case 3:
                switch (obj.name)
                {
                    case "p1":
                        // A zero z rotation is required, so a tilted prop passes the markers
                        // without turning.
                        if (transform.eulerAngles.z == 0)
                        {
                            var scay = transform.localScale.y;
                            // A positive x scale sets the facing for the linear move to x = -5.5
                            // over 5 seconds. DOKill first cancels any move still running.
                            transform.localScale = new Vector2(scay, scay);
                            transform.DOKill();
                           transform.DOMoveX(-5.5f, 5).SetEase(Ease.Linear);
                            // Renaming p1 to p1_ stops it from matching again, and p0_ is renamed
                            // back to p0 so the opposite marker becomes active. The p0 case
                            // mirrors this with a flipped scale and a target of x = 8.5.
                            obj.name="p1_";
                            var pla_obj = Game3.instance.player.getLevelObj("p0_");
                            if (pla_obj)
                            {
                                pla_obj.name="p0";
                            }
                        }
                        break;
                    case "p0":
                        if (transform.eulerAngles.z == 0)
                        {
                            var scay = transform.localScale.y;
                            transform.localScale = new Vector2(-scay, scay);
                            transform.DOKill();
                             transform.DOMoveX(8.5f, 5).SetEase(Ease.Linear);
                            obj.name="p0_";
                            var pla_obj = Game3.instance.player.getLevelObj("p1_");
                            if (pla_obj)
                            {
                                pla_obj.name="p1";
                            }
                        }
                        break;
                    default:
                        break;
                }

                break;
            default:
                break;
        }




    }





}
