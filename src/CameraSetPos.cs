/*
 * Places this object 2 units above Player at startup and copies Player's rotation.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraSetPos : MonoBehaviour
{
	private void Start()
	{
		base.transform.position = GameObject.Find("Player").transform.position + new Vector3(0f, 2f, 0f);
		base.transform.rotation = GameObject.Find("Player").transform.rotation;
	}
}
