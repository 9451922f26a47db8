// Stand-in for the sky-dome asset's Sky component: only the time of day that DayNight reads.
using UnityEngine;

public class Sky : MonoBehaviour
{
	public SkyCycle Cycle = new SkyCycle();
}

public class SkyCycle
{
	// Hours, 0 to 24, set by the scene.
	public float TimeOfDay;
}
