/*
 * Turns the linked bot around by 180 degrees when this trigger touches a wall, or, when isMan is
 * set, also the player. The turn happens only while t is zero, and the first contact sets t to 1.
 */
using UnityEngine;

public class BotHeadTrigger : MonoBehaviour
{
	private void Awake()
	{
		this.inWall = false;
	}

	private void Update()
	{
	}

	private void ReverseBot()
	{
		if (this.t == 0f)
		{
			UnityEngine.Debug.Log("ReverseBot");
			this.bot.transform.Rotate(0f, 180f, 0f);
		}
	}

	private void OnTriggerEnter(Collider col)
	{
		if (this.isMan)
		{
			if (col.CompareTag("Player"))
			{
				this.inWall = true;
				this.ReverseBot();
				this.t = 1f;
			}
			else if (col.CompareTag("wall"))
			{
				this.inWall = true;
				this.ReverseBot();
				this.t = 1f;
			}
		}
		else if (col.CompareTag("wall"))
		{
			this.inWall = true;
			this.ReverseBot();
			this.t = 1f;
		}
	}

	/// <summary>
	/// Leaving the player does not clear inWall; only leaving a wall does.
	/// </summary>
	private void OnTriggerExit(Collider col)
	{
		if (col.CompareTag("wall"))
		{
			this.inWall = false;
		}
	}

	public GameObject bot;

	public bool inWall;

	public bool isMan;

	public float t;
}
