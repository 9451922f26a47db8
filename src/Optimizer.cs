/*
 * Shows or hides every object carrying tag gtag by its squared distance from this object, checking
 * only a few of them each frame.
 */
using UnityEngine;

public class Optimizer : MonoBehaviour {
	public bool on;
	public float sqrDist;
	public int steps;
	public string gtag;
	private int x=0;
	private GameObject[] g;
	private Transform[] trg;
	private Vector3 vdist;
	private Transform tr;

	// Use this for initialization
	void Start () {
		tr = transform;
		g = GameObject.FindGameObjectsWithTag (gtag);
		trg = new Transform[g.Length];
		for (int i=0; i<g.Length; i++) {
			trg[i] = g[i].transform;
		}
		Debug.Log ("<color=red>LOD OBJS = " + g.Length + "</color>");
	
	}
	
	// Update is called once per frame
	void Update () {
		if (on && g.Length > 0) {
			// Checks steps objects per frame; x persists between frames, so the list is swept
			// round-robin.
			for (int i=1; i <=steps;i++) {
				x++;
				if (x>=g.Length) {
					x = 0;
				}
				// Destroyed objects compare equal to null in Unity and are skipped.
				if (g[x] != null) {
					vdist = trg[x].position-tr.position;
					if (g[x].activeSelf) {
						// At exactly sqrDist, an active object is hidden and an inactive one is
						// shown.
						if (vdist.sqrMagnitude >= sqrDist) {
							g[x].SetActive(false);
						}
					} else {
						if (vdist.sqrMagnitude <= sqrDist) {
							g[x].SetActive(true);
						}
					}
				}
			}
		}
	}
}
