/*
 * Checks the level's shared pieces on their own: HUD bars, the clock, daylight, the red fade,
 * turning far walls off, the initial camera and UI placement, and the program entry point run
 * against a prefs file with commands on standard input. Most tests use Quiet, so no bots and no
 * Play are involved.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SceneTests : Scene
{
	[Fact]
	public void HudBarShowsTheSavedHealth()
	{
		Load("PHEALTH=40");
		Frames(1);
		// A saved health of 40 out of 100 scales the indicator to 0.4. Setting pcur directly is
		// redrawn within 3 frames.
		Assert.Equal(0.4f, pc.barHealth.BarIndicator.transform.localScale.x, 3);
		pc.barHealth.pcur = 30;
		Frames(3);
		Assert.Equal(0.3f, pc.barHealth.BarIndicator.transform.localScale.x, 3);
	}

	[Theory]
	[InlineData(80, 50, 1)]
	[InlineData(-5, 0, 0)]
	public void BarClampsAndIgnoresAnEmptyMax(int current, int shown, float scale)
	{
		Quiet();
		Bar bar = pc.barFood;
		// SetMax(0) is ignored, so the max stays 50: 80 clamps to 50 and a full bar, and -5 clamps
		// to 0.
		bar.SetMax(50);
		bar.SetMax(0);
		bar.SetCurrent(current);
		Assert.Equal(shown, bar.pcur);
		Assert.Equal(scale, bar.BarIndicator.transform.localScale.x);
	}

	[Fact]
	public void ClockFollowsTheSkyEveryHalfSecond()
	{
		Quiet();
		Frames(1);
		Assert.Equal("08:30", l.clock.text);
		l.sky.Cycle.TimeOfDay = 21.75f;
		// The clock refreshes every 15 frames, half a second. After 14 frames it still shows
		// 08:30, and on the 15th it shows 21:45 for 21.75 h.
		Frames(14);
		Assert.Equal("08:30", l.clock.text);
		Frames(1);
		Assert.Equal("21:45", l.clock.text);
	}

	[Theory]
	[InlineData(false, 0.868, 0.59)]
	[InlineData(true, 0.494, 0.3925)]
	public void DaylightFollowsTheTimeAndEnv(bool envOn, double red, double ambient)
	{
		Quiet();
		l.env.on = envOn;
		Frames(1);
		Light sun = GameObject.Find("Sun").GetComponent<Light>();
		Assert.Equal((red, 0.755), (System.Math.Round(sun.color.r, 3), System.Math.Round(sun.intensity, 3)));
		Assert.Equal(ambient, RenderSettings.ambientLight.g, 3);
	}

	[Fact]
	public void FadeJumpsToIntensityAndFallsToZero()
	{
		Quiet();
		Frames(1);
		Image image = pc.FadeRed.GetComponent<Image>();
		pc.FadeRed.GetComponent<FadeRed>().StartFade();
		Assert.Equal(0.5f, image.color.a);
		Frames(6);
		Assert.Equal(0.3f, image.color.a, 3);
		Frames(10);
		Assert.Equal(0, image.color.a);
		// Alpha starts at 0.5 and loses 0.2 in 6 frames, one per second. By 16 frames it is
		// clamped at 0 and the fade has turned itself off.
		Assert.False(pc.FadeRed.GetComponent<FadeRed>().on);
	}

	[Fact]
	public void FarWallsTurnOffAndBackOnAFewAFrame()
	{
		Quiet();
		Frames(1);
		GameObject[] walls = GameObject.FindGameObjectsWithTag("wall");
		l.player.transform.position = new Vector3(0, 0, 100);
		Frames(1);
		// At z = 100, two walls turn off in the first frame and the rest by the second. Back at
		// the origin, all are on again after two frames.
		Assert.Equal(2, System.Array.FindAll(walls, w => !w.activeSelf).Length);
		Frames(1);
		Assert.All(walls, w => Assert.False(w.activeSelf));
		l.player.transform.position = Vector3.zero;
		Frames(2);
		Assert.All(walls, w => Assert.True(w.activeSelf));
	}

	[Fact]
	public void InitCameraAndPinnedUiSetThemselvesUp()
	{
		Quiet();
		l.player.transform.position = new Vector3(3, 0, 4);
		GameObject joy = GameObject.Find("SingleJoyBack");
		joy.transform.localPosition = new Vector3(5, 5, 0);
		Frames(1);
		Assert.NotNull(GameObject.Find("Rocks(Clone)"));
		Assert.Equal(new Vector3(3, 2, 4), GameObject.Find("Camera").transform.position);
		Assert.Equal(Vector3.zero, joy.transform.localPosition);
	}

	[Fact]
	public void StartSkipsBadCommandsAndKeepsALostGameOver()
	{
		string prefs = Path.GetTempFileName();
		File.WriteAllLines(prefs, new[] { "LevelCurrent=2", "PHEALTH=1", "PFOOD=0", "XP=30" });
		Host.Clear();
		Console.SetIn(new StringReader("perk 4\nperk 1\nwait\nstick 1\nwait 30\nplay\nwait 30\n"));
		// Runs the program's entry point on the prefs file, reading commands from standard input.
		// The last output line must report LOSE.
		typeof(Level).Assembly.EntryPoint.Invoke(null, new object[] { new[] { prefs } });
		File.Delete(prefs);
		string[] lines = log.ToString().Replace("\r", "").Split('\n', StringSplitOptions.RemoveEmptyEntries);
		Assert.Contains("unknown command: wait", lines);
		Assert.Contains("unknown command: stick 1", lines);
		Assert.Contains("not on screen: play", lines);
		Assert.Contains("state=LOSE", lines[^1]);
	}
}
