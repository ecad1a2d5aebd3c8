/*
 * Implements a hold-to-repeat on-screen control whose GameObject name, parsed as an integer,
 * selects the action. Press or pointer-enter stores that number, and release or pointer-exit
 * resets it to -1. While the number is 0, 1 or 2 and InputManager2 is not locked, each FixedUpdate
 * calls walk(-1), walk(1) or moveUp on Game2's player.
 */
using UnityEngine;

public class Buttonlistener2 : MonoBehaviour
{
	private void Start()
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

	private void FixedUpdate()
	{
		if (InputManager2.isLock)
		{
			return;
		}
		if (type > -1)
		{
			pressDo();
		}
	}

	private void OnClickDown(GameObject go)
	{
		// int.Parse throws if the object's name is not an integer.
		type = int.Parse(gameObject.name);
	}

	private void OnInto(GameObject obj)
	{
		type = int.Parse(gameObject.name);
	}

	private void OnOut(GameObject obj)
	{
		type = -1;
	}

	public void OnClickUp(GameObject go)
	{
		type = -1;
		if (Game2.levelNo == 1)
		{
			Game2.instance.player.dis_l1 = 0f;
		}
	}

	private void pressDo()
	{
		switch (type)
		{
		case 0:
			if (Game2.state != Game2.States.playing)
			{
				return;
			}
			if (Game2.levelNo == 1)
			{
				Game2.instance.player.dis_l1 = 0f;
			}
			Game2.instance.player.walk(-1);
			break;
		case 1:
			if (Game2.state != Game2.States.playing)
			{
				return;
			}
			if (Game2.levelNo == 1)
			{
				// dis_l1 grows by 0.08 per fixed step while moving right. For example, 25 steps
				// add 2.0. Moving left or releasing the button resets it to 0.
				Game2.instance.player.dis_l1 += 0.08f;
			}
			Game2.instance.player.walk(1);
			break;
		case 2:
			if (Game2.state != Game2.States.playing)
			{
				return;
			}
			if (Game2.levelNo == 1)
			{
				// On level 1 a jump first detaches the player from any parent and makes its body
				// non-kinematic before moveUp.
				if (Game2.instance.player.transform.parent != null)
				{
					Game2.instance.player.transform.parent = null;
					Game2.instance.player.GetComponent<Rigidbody2D>().isKinematic = false;
					Game2.instance.player.canJump = true;
				}
			}
			Game2.instance.player.moveUp();
			break;
		}
	}

	private int type = -1;
}
