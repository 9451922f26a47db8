/*
 * Fades the attached white UI Image out: StartFade sets its alpha to intensity, then Update lowers
 * alpha by speed per second.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeRed : MonoBehaviour {

	public bool on;
	public float intensity;
	public float speed;
	private float t;
	private Color cimg;

	// Use this for initialization
	void Awake () {
		t = 0;
		GetComponent<Image> ().color = new Color (1f, 1f, 1f, 0);
	}

	public void StartFade() {
		GetComponent<Image> ().color = new Color (1f, 1f, 1f,intensity);
		t = intensity;
		on = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (on) {
			t-= Time.deltaTime*speed;
			GetComponent<Image> ().color = new Color (1f, 1f, 1f,t);
			// Once alpha drops below zero it is held at zero and the fade stops.
			if (t<0) {
				t=0;
				GetComponent<Image> ().color = new Color (1f, 1f, 1f,0);
				on = false;
			}
		}
	}
}
