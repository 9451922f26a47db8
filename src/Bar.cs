/*
 * Shows a value as a bar by setting the indicator's x scale to current divided by maximum, clamped
 * to 0..1. SetCurrent clamps its input into 0..pmax, SetMax ignores values of zero or below, and
 * Update reapplies the ratio every third frame, so direct edits to the public fields also show.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bar : MonoBehaviour
{
	private void Awake()
	{
		this.BarIndicator.GetComponent<Image>().color = this.barColor;
	}

	public void SetCurrent(int a)
	{
		if (a < 0)
		{
			this.pcur = 0;
		}
		else if (a > this.pmax)
		{
			this.pcur = this.pmax;
		}
		else
		{
			this.pcur = a;
		}
		// For pcur 30 and pmax 120 this gives an x scale of 0.25, a quarter-width bar.
		this.dx = (float)this.pcur / this.pmax;
		if (this.dx > 1f)
		{
			this.dx = 1f;
		}
		else if (this.dx < 0f)
		{
			this.dx = 0f;
		}
		this.BarIndicator.transform.localScale = new Vector3(this.dx, 1f, 1f);
	}

	public void SetMax(int a)
	{
		if (a > 0)
		{
			this.pmax = a;
		}
	}

	private void Update()
	{
		this.dt++;
		if (this.dt > 2)
		{
			this.dt = 0;
			this.dx = (float)this.pcur / this.pmax;
			if (this.dx > 1f)
			{
				this.dx = 1f;
			}
			else if (this.dx < 0f)
			{
				this.dx = 0f;
			}
			this.BarIndicator.transform.localScale = new Vector3(this.dx, 1f, 1f);
		}
	}

	public int pcur;

	public int pmax;

	public Color barColor;

	public GameObject BarIndicator;

	public GameObject BarBack;

	private float dx;

	private Transform tr;

	private int dt;
}
