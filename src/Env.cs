using UnityEngine;

/// <summary>
/// Environment switch set by the scene; when on, DayNight tints the light darker.
/// </summary>
public class Env : MonoBehaviour {
	public bool on;
}
