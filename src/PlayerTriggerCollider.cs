using UnityEngine;

/// <summary>
/// Sits on the trigger in front of the player and keeps the tag and object it touches, for
/// attacking ("Animal") and eating ("food").
/// </summary>
public class PlayerTriggerCollider : MonoBehaviour {

	public string coltag;
	public GameObject colobj;

	// Read every frame, so a bot that dies and is retagged "food" can be eaten in place. Only
	// what can be bitten or eaten is kept, so a wall, border or companion in front hides nothing.
	void OnTriggerStay (Collider col) {
		if (col.CompareTag ("Animal") || col.CompareTag ("food")) {
			coltag = col.gameObject.tag;
			colobj = col.gameObject;
		}
	}

	void OnTriggerExit (Collider col) {
		if (col.gameObject == colobj) {
			coltag = string.Empty;
			colobj = null;
		}
	}
}
