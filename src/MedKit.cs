/*
 * Destroys its object once timer reaches zero, counting down per frame.
 */
using UnityEngine;

public class MedKit : MonoBehaviour {

	public float timer;

	void Update () {
		if (timer > 0) {
			timer -= Time.deltaTime;
		} else {
			Destroy(gameObject);
		}
	}
}
