/*
 * Keeps an on-screen 24-hour clock and the scene lighting in step with the time of day held by the
 * sky object. Start finds the sky and environment objects, reads the clock and lights the scene
 * once. Update then repeats that roughly every half second. SetColors works only from gt, the
 * minute-of-day value, and the environment's on flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class DayNight : MonoBehaviour {
	const float SPEED = 120f;
	public int min;
	public int hour;
	private float t = 0f;
	public float gt;
	private float lt;
	public Light sun;
	public Color col;
	public Text txt;
	public Text txtb;

	private float cr,cg,cb,ca;

	private Env env;
	private Sky sky;

	// Use this for initialization
	void Start () {
		env = GameObject.Find ("Env").GetComponent<Env> ();
		sky = GameObject.Find ("Sky Dome (Mobile)").GetComponent<Sky> ();
		// Minute of day with a ten-hour offset, wrapped at 1440; TimeOfDay 6.5 gives
		// (16.5*60)=990.
		gt = (int)((sky.Cycle.TimeOfDay + 10f) * 60f);
		if (gt >= 1440f) {
			gt -= 1440f;
		}
		hour = (int)(sky.Cycle.TimeOfDay);
		min = (int)((sky.Cycle.TimeOfDay - (int)sky.Cycle.TimeOfDay) * 60);
		// Pads each part to two digits, so hour 7 and minute 5 show as "07:05".
		txt.text = (hour/10).ToString()+(hour%10).ToString()+":"+(min/10).ToString()+(min%10).ToString();
		txtb.text = txt.text;
		SetColors ();
	}

	private void SetColors() {		
		// Distance from minute 720, scaled by three, so it ranges 0 to 2160; gt 990 gives 810.
		lt = Mathf.Abs (gt - 720) * 3;
		if (env.on) {
			cr = (55+lt/7)/450;
			cg = (55+lt/10)/450;
			cb = (60+lt/12)/450;
		} else {
			// With lt 810, red is (55+810/7)/256 ≈ 0.67; the checks below keep each channel within
			// 0 to 1.
			cr = (55+lt/7)/256;
			cg = (55+lt/10)/256;
			cb = (60+lt/12)/256;
		}
		if (cr>1) {
			cr = 1;
		} else if (cr < 0) {
			cr = 0;
		}
		if (cg>1) {
			cg = 1;
		} else if (cg < 0) {
			cg = 0;
		}
		if (cb>1) {
			cb = 1;
		} else if (cb < 0) {
			cb = 0;
		}
		col = new Color (cr, cg, cb);
		cr = col.r*256f;
		cg = col.g*256f;
		cb = col.b*256f;
		sun.color = col;
		// Intensity runs from 0.17 at gt 720 to 1.25 at gt 0.
		ca = 0.17f + lt/2000;
		sun.intensity = ca;
		ca = 0.23f + lt/3000;
		if (env.on) {
			ca = 0.1f + lt/4000;
		} else {
			ca = 0.2f + lt/3000;
		}
		RenderSettings.ambientLight = new Color (ca,ca,ca);
	}

	// Update is called once per frame
	void Update () {
		// At 120 units per second, the 60 threshold is crossed about every half second.
		t+=SPEED*Time.deltaTime;
		if (t > 60) {
			t=0;
			gt++;
			if (gt>=1440) {
				gt=0;
			}
			gt = (int)((sky.Cycle.TimeOfDay + 10f) * 60f);
			if (gt >= 1440f) {
				gt -= 1440f;
			}
			min++;
			if (min>=60) {
				min=0;
				hour++;
				if (hour>=24) {
					hour = 0;
				}
			}
			hour = (int)(sky.Cycle.TimeOfDay);
			min = (int)((sky.Cycle.TimeOfDay - (int)sky.Cycle.TimeOfDay) * 60);
			txt.text = (hour/10).ToString ()+(hour%10).ToString ()+":"+(min/10).ToString ()+(min%10).ToString ();
			txtb.text = txt.text;
			SetColors ();
		}
	}
}
