/*
 * Pins its RectTransform to the local origin on every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateOnAwake : MonoBehaviour
{
	private void Update()
	{
		base.GetComponent<RectTransform>().localPosition = new Vector3(0f, 0f, 0f);
	}
}
