/*
 * Reacts to a prop's collisions and trigger contacts in the Game2 game, switching on Game2.levelNo
 * and the other object's name. It does nothing once Game2 is in its end state. Level objects are
 * reached through the player's getLevelObj. Handled objects are renamed afterwards, so each event
 * fires once.
 */
using UnityEngine;
using DG.Tweening;
public class Prop2 : MonoBehaviour {
    
	void Start () {
       
	}
	
    void OnCollisionEnter2D(Collision2D obj)
    {
        if (Game2.state == Game2.States.end)
        {
            return;
        }

        switch (Game2.levelNo)
        {
            case 0:
                switch (obj.gameObject.name)
                {
                    // Picking up the coin ends the prop's current tweens, faces it unflipped and
                    // sends it 10 units right over 2 seconds, after which it deactivates.
                    case "coin":
                        //困死了
                        obj.gameObject.SetActive(false);
                        transform.DOKill();

                        float t = 2;
                        gameObject.GetComponent<SpriteRenderer>().flipX = false; 
                        transform.DOMoveX(10, t).SetRelative().OnComplete(()=>
                        {
                            gameObject.SetActive(false);
                        });
                        Sound.instance.soundAt(7);

                        // Starts when the prop leaves, after the same 2 seconds.
                        Game2.delay_do(() =>
                        {
                            Player2 playerO = Game2.instance.player;
                            Transform said8 = playerO.getLevelObj("lau8").transform;
                            Game2.instance.showSaid(said8, false);

                            Sound.instance.soundAt(23);

                            GameObject m0 = playerO.getLevelObj("m0_bt");

                            // Turns m0_bt upside down, then swaps it for m1 once lau8's display
                            // time has passed.
                            m0.transform.eulerAngles = new Vector3(0, 0, -180);

                                Game2.delay_do(() =>
                                {
                                    m0.SetActive(false);
                                    GameObject m1 = playerO.getLevelObj("m1");
                                    m1.SetActive(true);
                                    InputManager2.lockScreen(Game2.instance.getSaidTime(said8));
                                    // After a 3-second delay, m1 swings 10 units back and forth
                                    // for 1000 yoyo loops.
                                    m1.transform.DOMoveX(10, 2).SetDelay(3).SetLoops(1000, LoopType.Yoyo);
                                }
                                , Game2.instance.getSaidTime(said8, 1));

                        }
                        ,t
                        );
                        break;
                }
                break;
            case 3:
                switch (obj.gameObject.name)
                {
                    case "a5":
                        break;
                }

                break;
            case 5:
                switch (obj.gameObject.name)
                {
                    case "g3":

                        // Touching g3 lowers it through the player, hides the pig sprite and p3,
                        // shows lau3 and activates lau1.
                        Player2 playerO = Game2.instance.player;
                        playerO.g3Down_l5();
                        playerO.getLevelObj("pig").GetComponent<SpriteRenderer>().enabled = false;
                        Game2.instance.showSaid(playerO.getLevelObj("lau3").transform, false);
                        playerO.getLevelObj("p3").SetActive(false);
                        playerO.getLevelObj("lau1").SetActive(true);

                        obj.gameObject.name = "g3_";
                        break;
                }
                break;
        }
    }

    void OnTriggerEnter2D(Collider2D obj)
    {
        if (Game2.state == Game2.States.end)
        {
            return;
        }

        switch (Game2.levelNo)
        {
            case 3:
                switch (obj.gameObject.name)
                {
                    case "m0":

                        GameObject m0 = Game2.instance.player.getLevelObj("m0");
                        // Left of x 6, m0 bumps up 3 units and drops back after 1 second. The tip
                        // button then becomes 5 if a tapBall record exists, otherwise 4.
                        if (Game2.instance.player.transform.position.x < 6)
                        {
                            float dis = 3,t = 0.2f;
                            
                            m0.transform.DOMoveY(dis, t).SetRelative();
                            Game2.delay_do(() =>
                            {
                                m0.transform.DOMoveY(-dis, t).SetRelative();

                                Game2.instance.showSaid(Game2.instance.player.getLevelObj("lau3").transform, true);

                                if (Chapter.haveRecord("tapBall"))
                                {
                                    Game2.instance.setTipBt(5);
                                }
                                else
                                {
                                    Game2.instance.setTipBt(4);
                                }
                                
                            }
                            ,1
                            );

                           Sound.instance.soundAt(14);
                        }
                        else
                        {
                           // At x 6 or beyond, the ball slides 10 units right over 1 second, is
                           // hidden, and the level is won.
                           Sound.instance.soundAt(15);
                            obj.transform.DOMoveX(10, 1).SetEase(Ease.Linear).SetRelative().OnComplete(() =>
                            {
                                obj.gameObject.SetActive(false);
                                Game2.instance.showWin();
                            });
                        }
                        // Renamed in both branches, so m0 triggers only once.
                        obj.gameObject.name = "m0_";
                        break;
                }
                break;
        }
    }
}
