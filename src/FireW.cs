using UnityEngine;

/// <summary>
/// Turns its object off 0.15 seconds after each enable.
/// </summary>
public class FireW : MonoBehaviour {

	private float t;
	// Use this for initialization
	void OnEnable () {
		t = 0.15f;
	}
	
	// Update is called once per frame
	void Update () {
		t -= Time.deltaTime;
		if (t < 0) {
			gameObject.SetActive(false);
		}
	}
}
