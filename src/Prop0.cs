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
			// Each hit frees the named next sibling, which must exist under the same parent, and
			// removes the piece that was hit.
			switch (obj.gameObject.name) {
			case "00_":
				Transform t0 = obj.transform.parent.FindChild ("01");
				Rigidbody2D g1 = t0.GetComponent<Rigidbody2D> ();
				g1.bodyType = RigidbodyType2D.Dynamic;
				Destroy (obj.gameObject);
				break;
			case "01":
				Transform t1 = obj.transform.parent.FindChild ("02");
				Rigidbody2D g2 = t1.GetComponent<Rigidbody2D> ();
				g2.bodyType = RigidbodyType2D.Dynamic;
				Destroy (obj.gameObject);
				break;
			}
			break;
		case 6:
			switch (obj.gameObject.name) {
			case "p0":
			case "p1_":
			case "p2_":
				var r0 = obj.gameObject.GetComponent<Rigidbody2D> ();
				r0.isKinematic = true;
				// Renamed so later hits no longer match these cases.
				obj.gameObject.name = "pp";
				break;
			}
			break;
		}
	}
}
