/*
 * Turns pointer events on a UI element into continuous player movement. Pressing or entering the
 * element stores an action index parsed from the object's name, and each FixedUpdate repeats that
 * action until release or exit resets it to -1. Index 0 walks with -1, index 1 walks with 1, and
 * index 2 calls moveUp. In level 1, holding index 1 also builds up dis_l1, which release resets to
 * 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class Buttonlistener3 : MonoBehaviour
{
    /// <summary>
    /// -1 means no action is held, so FixedUpdate does nothing.
    /// </summary>
    private int type = -1;

    void Start ()
    {
	    EventTriggerListener.Get(gameObject).onDown += OnClickDown;
	    EventTriggerListener.Get(gameObject).onUp += OnClickUp;
        EventTriggerListener.Get(gameObject).onEnter += OnInto;
        EventTriggerListener.Get(gameObject).onExit += OnOut;
    }

    public void init()
    {
        type = -1;
    }

    void FixedUpdate() {
        if (InputManager3.isLock)
        {
            return;
        }

        if (type > -1) {
            pressDo(type);
        }
    }

    void OnClickDown(GameObject go) {
        // The object's name must be a plain integer, because int.Parse throws on anything else.
        type = int.Parse(gameObject.name);
    }

    void OnInto(GameObject obj)
    {
        type = int.Parse(gameObject.name);
    }

    void OnOut(GameObject obj)
    {
        type = -1;
    }

    public void OnClickUp(GameObject go)
    {
        type = -1;
        if (Game3.levelNo == 1)
        {
            Game3.instance.player.dis_l1 = 0;
        }
    }

    private void pressDo(int type)
    {
        // Checked again here, so a held button does nothing outside the playing state.
        if (Game3.state != Game3.States.playing || InputManager3.isLock)
        {
            return;
        }
        switch (type)
        {
            case 0:
                Game3.instance.player.walk(-1);
                break;
            case 1:
                if (Game3.levelNo == 1)
                {
                    // Adds 0.04 on every fixed step while index 1 is held, and OnClickUp clears
                    // it.
                    Game3.instance.player.dis_l1 += 0.04f;
                }
                Game3.instance.player.walk(1);
                break;
            case 2:
                Game3.instance.player.moveUp();
                break;
            default:
                break;
        }
    }
}
