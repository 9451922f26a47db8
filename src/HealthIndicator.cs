using UnityEngine;

/// <summary>
/// Scales two bars to the bot's remaining health fraction and turns to face the object named
/// Camera.
/// </summary>
public class HealthIndicator : MonoBehaviour {
  private GameObject p;
	public BotController botc;
	public Transform ind,indb;
	public float proc;
	// Use this for initialization
	void Awake () {
    p = GameObject.Find("Camera");
	}
	
	// Update is called once per frame
	void Update () {
		// Health below zero is clamped to an empty bar; healthMax of zero is not guarded.
		proc = (float)botc.healthCurrent/botc.healthMax;
		if (proc<0) {
			proc = 0;
		}
    ind.localScale = new Vector3(proc,1,1);
    indb.localScale = new Vector3(1-proc,1,1);
    transform.LookAt(p.transform.position);
	}
}
