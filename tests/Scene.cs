using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds the start's level on a cleared engine and drives it as the host does. Prefs given as
// "key=value" stand for the saved game.
public abstract class Scene
{
	protected Level l;
	protected PlayerController pc;
	protected StringWriter log = new StringWriter();

	protected Scene()
	{
		Host.PrefsFile = null;
		Console.SetOut(log);
	}

	protected void Load(params string[] prefs)
	{
		Host.Clear();
		foreach (string p in prefs)
			PlayerPrefs.SetInt(p.Split('=')[0], int.Parse(p.Split('=')[1]));
		l = Level.Build();
		pc = l.pc;
	}

	// The level without its bots; tests add the ones they need.
	protected void Quiet(params string[] prefs)
	{
		Load(prefs);
		foreach (BotController bot in l.bots)
			UnityEngine.Object.Destroy(bot.gameObject);
	}

	// Quiet, loaded and playing.
	protected void Started(params string[] prefs)
	{
		Quiet(prefs);
		Frames(1);
		l.gm.ChangeState("Play");
	}

	protected void Frames(int n)
	{
		for (; n > 0; n--)
			Host.Frame(1 / 30f);
	}

	protected void Stick(float x, float y)
	{
		Host.SetAxis("Horizontal", x);
		Host.SetAxis("Vertical", y);
	}

	// A bot that stands still unless the test gives it speed.
	protected BotController Bot(string name, float x, float z)
	{
		BotController bot = l.Bot(name, x, z);
		bot.speedAnimal = 0;
		return bot;
	}

	protected Vector3 At => l.player.transform.position;
}
