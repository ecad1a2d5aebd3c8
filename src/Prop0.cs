/*
 * Reacts to 2D collisions by level: in level 0 a hit object wakes its next sibling ("00_" to "01",
 * "01" to "02") and is destroyed; in level 6 listed pieces are frozen.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Prop0 : MonoBehaviour
{
	void Start ()
	{

	}

	void OnCollisionEnter2D (Collision2D obj)
	{
		switch (Game0.levelNo) {
		case 0:
			switch (obj.gameObject.name) {
			case "00_":
				obj.transform.parent.FindChild ("01").GetComponent<Rigidbody2D> ().bodyType = RigidbodyType2D.Dynamic;
				Destroy (obj.gameObject);
				break;
			case "01":
				obj.transform.parent.FindChild ("02").GetComponent<Rigidbody2D> ().bodyType = RigidbodyType2D.Dynamic;
				Destroy (obj.gameObject);
				break;
			}
			break;
		case 6:
			switch (obj.gameObject.name) {
			case "p0":
			case "p1_":
			case "p2_":
				obj.gameObject.GetComponent<Rigidbody2D> ().isKinematic = true;
				// Renaming to "pp" stops later collisions from matching these cases again.
				obj.gameObject.name = "pp";
				break;
			}
			break;
		}
	}
}
