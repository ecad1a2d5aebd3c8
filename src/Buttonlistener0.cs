/*
 * Turns pointer events on an on-screen button into continuous player actions. The listeners record
 * which button is active, and Update keeps calling pressDo every frame until the pointer lifts or
 * leaves. The button's GameObject name selects the action: 0 walks by -playerSca, 1 walks by
 * +playerSca and 2 calls moveUp. Some levels add exceptions, and nothing runs while
 * InputManager0.lockScreen_time is positive.
 */
using UnityEngine;

public class Buttonlistener0 : MonoBehaviour {


    /// <summary>
    /// -1 means no button is held; any other value is the action index parsed from the object's
    /// name.
    /// </summary>
    int type=-1;
    // Use this for initialization
    void Start () {


        EventTriggerListener.Get(gameObject).onDown += OnClickDown;
        EventTriggerListener.Get(gameObject).onUp += OnClickUp;
        EventTriggerListener.Get(gameObject).onEnter+=OnInto;
        EventTriggerListener.Get(gameObject).onExit += OnOut;
    }

    public void init()
    {
        type = -1;
    }

    // Update is called once per frame
    void Update () {

        if (type>-1)
        {
            pressDo();
        }
       
	}
    void OnInto(GameObject obj)
    {
        // The object name must be a plain integer such as "2", or int.Parse throws a
        // FormatException.
        type = int.Parse(gameObject.name);
        
    }
    void OnOut(GameObject obj) 
    {
        
        type = -1;
        // Leaving the button during play on level 7 also calls setObs_l7, besides stopping the
        // repeat.
        if (Game0.state==Game0.States.playing) {
            switch (Game0.levelNo)
            {
                case 7:
                    Game0.instance.player.setObs_l7();
                    break;

                default:
                    break;
            }
        }
       
    }
    void OnClickDown(GameObject go)
    {
        type = int.Parse(gameObject.name);
    }
    public void OnClickUp(GameObject go)
    {
        
        type = -1;
    }
    void pressDo() 
    {
        // pressDo runs every frame, so the action is suppressed for every frame the lock lasts.
        if (InputManager0.lockScreen_time>0)
        {
            return;
        }
        switch (type)
        {
            case 0:
                if (Game0.state!=Game0.States.playing)
                {
                    return;
                }
                switch (Game0.levelNo)
                {
                    case 1:
                        // On level 1, a player with a parent transform ignores left and right
                        // input until the up button detaches it.
                        if (Game0.instance.player.transform.parent!=null)
                        {
                            return;
                        }
                        break;

                    default:
                        break;
                }

                Game0.instance.player.walk(-Game0.playerSca);
                break;
            case 1:
                if (Game0.state != Game0.States.playing)
                {
                    return;
                }
                switch (Game0.levelNo)
                {
                    case 1:
                        if (Game0.instance.player.transform.parent != null)
                        {
                            return;
                        }
                        break;
                    case 4:
                     
                        // On level 4, isOk_l4 is called on every frame the right button is held,
                        // before the walk step.
                        Game0.instance.player.isOk_l4();
                        break;
                    default:
                        break;
                }


                Game0.instance.player.walk(Game0.playerSca);
                break;
            case 2:
                if (Game0.state != Game0.States.playing)
                {
                    return;
                }
                switch (Game0.levelNo)
                {
                    case 1:
                        // On level 1, up first frees a parented player: it unparents it, hands its
                        // Rigidbody2D back to physics and allows a jump. moveUp then runs as it
                        // does on any level.
                        if (Game0.instance.player.transform.parent != null)
                        {
                            Game0.instance.player.transform.parent = null;
                            Game0.instance.player.GetComponent<Rigidbody2D>().isKinematic = false;
                            Game0.instance.player.canJump = true;
                        }
                        break;

                    default:
                        break;
                }


                Game0.instance.player.moveUp();
                break;
            default:
                break;
        }

    }
}
