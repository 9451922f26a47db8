/*
 * Declares a MonoBehaviour with one private static float set to 1.2.
 */
using UnityEngine;
using UnityEngine.UI;

public class AMenu : MonoBehaviour
{
	private static float k = 1.2f;
}
