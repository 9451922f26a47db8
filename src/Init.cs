using UnityEngine;

/// <summary>
/// Instantiates every prefab in prefs once at start.
/// </summary>
public class Init : MonoBehaviour {
	private int t;
	// Use this for initialization
	void Start () {
		foreach (GameObject g in prefs) {
			Instantiate(g);
		}
	}
	public GameObject[] prefs;
}
