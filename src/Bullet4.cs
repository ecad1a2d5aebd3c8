/*
 * Handles what happens when a projectile touches something, choosing a reaction by the current
 * level number from Game4 and then by the touched object's name or tag. Solid contacts go through
 * OnCollisionEnter2D and trigger contacts through OnTriggerEnter2D; both do nothing once
 * Game4.state is end. Reactions destroy the bullet, the target or both, tween or re-enable
 * colliders, play sounds, or hand off to Game4 and InputManager4. Many targets are renamed after a
 * hit (often by appending "_") so the same name case no longer matches on later contacts.
 */
using UnityEngine;
using DG.Tweening;

public class Bullet4 : MonoBehaviour
{
	private void Start()
	{
	}

	public void desBullet_obj(GameObject obj)
	{
		// Both objects are only marked here; Unity removes them after the current frame, so the
		// caller's code after this call still runs.
		Destroy(obj);
		Destroy(gameObject);
	}

	private void OnCollisionEnter2D(Collision2D obj)
	{
		if (Game4.state == Game4.States.end)
		{
			return;
		}
		// "upB" removes the bullet on every level, but the level switch below still runs for this
		// contact because Destroy is deferred.
		switch (obj.gameObject.name)
		{
		case "upB":
			Destroy(gameObject);
			break;
		}
		switch (Game4.instance.levelNo)
		{
		case 0:
			switch (obj.gameObject.name)
			{
			case "0":
			case "p2_0":
				desBullet_obj(obj.gameObject);
				break;
			case "p1":
				Destroy(gameObject);
				break;
			case "p2_1":
			{
				// Adding a Rigidbody2D with gravityScale 3 lets this object fall under gravity
				// from now on.
				obj.gameObject.AddComponent<Rigidbody2D>().gravityScale = 3f;
				Destroy(gameObject);
				break;
			}
			}
			break;
		case 1:
			switch (obj.gameObject.name)
			{
			case "point":
			case "bian":
			case "p0":
			case "p1":
			case "p2":
			case "ding":
			case "1":
			case "2":
			case "3":
			case "4":
			case "5":
			case "6":
			case "7":
			case "8":
			case "0":
				desBullet_obj(obj.gameObject);
				break;
			case "p4":
				Destroy(gameObject);
				Sound.instance.soundAt(35, 0.5f, 0, true);
				break;
			}
			break;
		case 2:
			switch (obj.gameObject.tag)
			{
			case "obs_":
				// Only the child whose index equals 7 minus the remaining sibling count accepts
				// the bullet. With 7 children that is "p0"; after it is gone 6 remain and only
				// "p1" matches. Any other child swallows the bullet instead.
				if (obj.gameObject.name == "p" + (7 - obj.transform.parent.childCount))
				{
					Sound.instance.soundAt(6, 0.5f, 0, true);
					desBullet_obj(obj.gameObject);
				}
				else
				{
					Destroy(gameObject);
				}
				break;
			}
			switch (obj.gameObject.name)
			{
			case "g1":
				obj.gameObject.name = "g1_";
				break;
			case "p1_":
				Sound.instance.soundAt(13, 0.5f, 0, true);
				// The third BoxCollider2D in component order is switched on only after the
				// 2-second rotation back to zero finishes.
				obj.transform.DORotate(new Vector3(0f, 0f, 0f), 2f).OnComplete(delegate()
				{
					obj.gameObject.GetComponents<BoxCollider2D>()[2].enabled = true;
				});
				obj.gameObject.name = "p1_0";
				break;
			}
			break;
		case 3:
			switch (obj.gameObject.name)
			{
			case "p0_":
			case "p0":
				Destroy(gameObject);
				break;
			case "p1":
			case "m2":
				desBullet_obj(obj.gameObject);
				break;
			}
			break;
		case 4:
			switch (obj.gameObject.name)
			{
			case "p1":
			case "p2":
			case "p3":
			case "p4":
			case "p01":
			case "p02":
			case "p03":
			case "p04":
				Destroy(obj.gameObject);
				Destroy(gameObject);
				break;
			case "p5":
			{
				Game4.instance.win_l4();
				Game4.delay_do(delegate()
				{
					Destroy(gameObject);
				}, 4f, true);
				gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
				// The rename stops later contacts from matching "p5" again while the delayed
				// bullet removal is pending.
				obj.gameObject.name += "_";
				break;
			}
			}
			break;
		case 5:
			switch (obj.gameObject.name)
			{
			case "coin":
				desBullet_obj(obj.gameObject);
				Sound.instance.soundAt(7, 0.5f, 0, true);
				break;
			case "mon":
				InputManager4.lockScreen(1000f);
				desBullet_obj(obj.gameObject);
				Sound.instance.soundAt(7, 0.5f, 0, true);
				break;
			}
			break;
		case 9:
			switch (obj.gameObject.name)
			{
			case "p0":
				Destroy(gameObject);
				break;
			}
			break;
		}
	}

	private void OnTriggerEnter2D(Collider2D obj)
	{
		if (Game4.state == Game4.States.end)
		{
			return;
		}
		// Disabling the collider after showSaid keeps this BoxCollider2D from raising the trigger
		// a second time.
		if (obj.tag == "lau")
		{
			Game4.instance.showSaid(obj.transform, false);
			obj.gameObject.GetComponent<BoxCollider2D>().enabled = false;
		}
		switch (Game4.instance.levelNo)
		{
		case 0:
			switch (obj.gameObject.name)
			{
			case "m2":
				Game4.instance.playerDie(0f);
				Destroy(gameObject);
				break;
			case "00":
			{
				obj.GetComponent<Rigidbody2D>().gravityScale = 2f;
				obj.name = "obs_";
				// Each of "00" and "01" enables the first collider on the next sibling, so "00",
				// "01" and "02" can only be set falling in that order.
				obj.transform.parent.FindChild("01").GetComponents<BoxCollider2D>()[0].enabled = true;
				break;
			}
			case "01":
			{
				obj.GetComponent<Rigidbody2D>().gravityScale = 2f;
				obj.name = "obs_";
				obj.transform.parent.FindChild("02").GetComponents<BoxCollider2D>()[0].enabled = true;
				break;
			}
			case "02":
				obj.GetComponent<Rigidbody2D>().gravityScale = 1f;
				obj.name = "obs_";
				break;
			}
			break;
		case 1:
			switch (obj.gameObject.name)
			{
			case "p0":
				break;
			case "p1":
				// A relative X move of 0 leaves the position unchanged and acts as a 0.5-second
				// wait before the collider and sprite are enabled.
				obj.transform.DOMoveX(0f, 0.5f).SetRelative().OnComplete(delegate()
				{
					obj.GetComponents<BoxCollider2D>()[1].enabled = true;
					obj.GetComponent<SpriteRenderer>().enabled = true;
				});
				obj.gameObject.name = "p1_";
				break;
			case "p3":
				// After a 12-unit linear drop lasting 1.2 seconds, the collider on sibling "p4" is
				// enabled. In collision level 1, "p4" then destroys bullets and plays a sound.
				obj.transform.DOMoveY(-12f, 1.2f).SetRelative().SetEase(Ease.Linear).OnComplete(delegate()
				{
					obj.transform.parent.FindChild("p4").GetComponent<BoxCollider2D>().enabled = true;
				});
				obj.gameObject.name = "p3_";
				break;
			case "p6":
				Game4.delay_do(delegate()
				{
					Sound.instance.soundAt(2, 0.5f, 0, true);
				}, 1f, !Chapter.haveRecord("lau0"));
				break;
			}
			break;
		case 2:
			switch (obj.gameObject.name)
			{
			case "p1":
				Destroy(obj.gameObject);
				Sound.instance.soundAt(6, 0.5f, 0, true);
				break;
			case "p6":
				obj.name = "p6_";
				break;
			}
			break;
		case 3:
			switch (obj.gameObject.name)
			{
			case "p01":
			{
				InputManager4.lockScreen(10f);
				Game4.instance.CancelInvoke("shoot_l3");
				Destroy(Game4.instance.player.getLevelObj("p1_par"));
				Transform p0 = Game4.instance.player.getLevelObj("p0").transform;
				p0.DOKill();
				p0.name = "p0_";
				GetComponent<Rigidbody2D>().velocity = Vector2.zero;
				transform.position = new Vector3(0f, 0f, -1f);
				transform.GetComponent<BoxCollider2D>().enabled = false;
				// Position is set in world space before parenting, and SetParent keeps it. Because
				// the bullet becomes p0's child, destroying p0 later also destroys the bullet.
				transform.SetParent(p0);
				if (!Chapter.haveRecord("lau3"))
				{
					Game4.delay_do(delegate()
					{
						Sound.instance.stopSound_bc();
						Sound.instance.soundAt(37, 0.5f, 0, true);
						Destroy(p0.gameObject);
						Game4.instance.flash_l3(2f);
					}, 2f, true);
					Game4.delay_do(delegate()
					{
						Game4.instance.m2_l3();
					}, 5f, true);
				}
				else
				{
					Sound.instance.stopSound_bc();
					Sound.instance.soundAt(37, 0.5f, 0, true);
					Destroy(p0.gameObject);
					Game4.instance.flash_l3(2f);
					Game4.delay_do(delegate()
					{
						Game4.instance.m2_l3();
					}, 2f, true);
				}
				Destroy(obj.gameObject);
				obj.name += "_";
				break;
			}
			case "p2":
				InputManager4.lockScreen(1f);
				obj.name = "p2_";
				break;
			case "g4":
				obj.gameObject.name = "g4_";
				break;
			}
			break;
		case 5:
			switch (obj.name)
			{
			case "p1":
				Destroy(gameObject);
				break;
			case "p1_":
				break;
			case "p2":
				break;
			case "p5":
				Destroy(obj.gameObject);
				break;
			case "p6":
				obj.gameObject.name = "p6_";
				break;
			}
			break;
		case 6:
			switch (obj.name)
			{
			case "p1":
				obj.name = "p1_";
				break;
			case "p2":
				obj.name = "p2_";
				break;
			case "p4":
				obj.name = "p4_";
				break;
			case "p5":
				obj.name = "p5_";
				break;
			case "p6":
				Game4.delay_do(delegate()
				{
					// The object is hidden 0.3 seconds later, and only if play has not left the
					// playing state in the meantime.
					if (Game4.state == Game4.States.playing)
					{
						obj.gameObject.SetActive(false);
					}
				}, 0.3f, true);
				obj.name = "p6_";
				break;
			}
			break;
		case 8:
			switch (obj.name)
			{
			case "p0":
				obj.name = "p0_";
				break;
			}
			break;
		}
	}

	private int type;
}
