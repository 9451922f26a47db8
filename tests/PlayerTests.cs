/*
 * Builds the level from saved prefs and checks the player: loading and first-run defaults, each
 * level's mission and counter, movement speeds, swimming air, flight, attacks, eating, periodic
 * stat ticks, XP levels and perks, winning, losing and buying upgrades with XP. Prefs are given as
 * key=value strings and read back with PlayerPrefs. Each frame is 1/30 s, so 30 frames are one
 * second of play. Most tests use Started so the game is already playing, while Load alone leaves
 * it at its opening state.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : Scene
{
	[Fact]
	public void StartLoadsTheSavedGame()
	{
		// Perk prefs are 1-based and the perks array is 0-based, so perk5=1 sets perks[4]. Level 3
		// is the seven-dog mission.
		Load("PHEALTH=60", "PENERGY=70", "PFOOD=80", "LevelCurrent=3", "perk1=0", "perk5=1");
		Frames(1);
		Assert.Equal((60, 70, 80, 100), (pc.barHealth.pcur, pc.barEnergy.pcur, pc.barFood.pcur, pc.barOO.pcur));
		Assert.Equal("Kill 7 dogs", pc.textMissionDetail.text);
		Assert.Equal("0/7", pc.ctext.text);
		Assert.True(pc.CDogs.activeSelf);
		Assert.False(l.tutor.activeSelf);
		Assert.True(pc.perks[4]);
		Assert.False(pc.perks[0]);
	}

	[Fact]
	public void FirstRunStartsFreshAndSeedsThePerks()
	{
		Load();
		pc.perks[3] = true;
		Frames(1);
		// With no save the player starts at 100 health and player level 1, and perk21 is written
		// as 0. A perk set before the first frame survives it.
		Assert.Equal((100, 1), (pc.barHealth.pcur, l.gm.playerInfo.PLEVEL));
		Assert.Equal(0, PlayerPrefs.GetInt("perk21", -1));
		Assert.True(pc.perks[3]);
	}

	[Theory]
	[InlineData(1, "Find and kill 3 peoples", "0/3", "CPeoples")]
	[InlineData(2, "Find and kill 5 peoples", "0/5", "CPeoples")]
	[InlineData(4, "Kill 8 soldiers", "0/8", "CSoldiers")]
	[InlineData(5, "Kill 20 peoples", "0/20", "CPeoples")]
	[InlineData(6, "Kill 30 soldiers", "0/30", "CSoldiers")]
	[InlineData(7, "Kill 100 peoples", "0/100", "CPeoples")]
	[InlineData(8, "YOU MUST SURVIVE!", "", null)]
	public void EachLevelShowsItsMissionAndCounter(int level, string mission, string count, string counter)
	{
		Load("LevelCurrent=" + level);
		Frames(1);
		Assert.Equal(mission, pc.textMissionDetail.text);
		Assert.Equal(count, pc.ctext.text);
		foreach (GameObject c in new[] { pc.CDogs, pc.CPeoples, pc.CSoldiers })
			Assert.Equal(c.name == counter, c.activeSelf);
		// Only level 1 shows the tutorial and waits paused. Every other level starts in GAME.
		Assert.Equal(level == 1, l.tutor.activeSelf);
		Assert.Equal(level == 1 ? GameManager.GameState.PAUSE : GameManager.GameState.GAME, l.gm.gameState);
	}

	[Theory]
	[InlineData(3, 2)]
	[InlineData(1, 1)]
	public void SavedDeathRevivesWith25AndALevelLess(int savedLevel, int level)
	{
		// A save with all stats at 0 restarts at 25 each and one level lower, but never below
		// level 1.
		Load("PHEALTH=0", "PENERGY=0", "PFOOD=0", "PLEVEL=" + savedLevel);
		Frames(1);
		Assert.Equal((25, 25, 25), (pc.barHealth.pcur, pc.barEnergy.pcur, pc.barFood.pcur));
		Assert.Equal(level, l.gm.playerInfo.PLEVEL);
	}

	[Fact]
	public void PauseStopsThePlayerAndTheBots()
	{
		// Load without Started keeps the level's bots and leaves the game unstarted, so neither
		// the stick nor the bot moves anything until Play.
		Load();
		BotController bot = l.bots[0];
		Vector3 b = bot.transform.position;
		Stick(0, 1);
		Frames(10);
		Assert.Equal((Vector3.zero, b), (At, bot.transform.position));
		l.gm.ChangeState("Play");
		Frames(10);
		Assert.NotEqual(Vector3.zero, At);
		Assert.NotEqual(b, bot.transform.position);
		// After Pause both positions freeze again.
		l.gm.ChangeState("Pause");
		(Vector3 p, b) = (At, bot.transform.position);
		Frames(10);
		Assert.Equal((p, b), (At, bot.transform.position));
	}

	[Fact]
	public void StickTurnsAndMovesThePlayer()
	{
		Started();
		Animation anim = l.player.GetComponent<Animation>();
		Stick(0, 1);
		Frames(30);
		// Walking for 30 frames covers about 2 units, and running for another 30 adds about 4,
		// ending near z = 6.
		Assert.Equal(2, At.z, 1);
		Assert.True(anim.IsPlaying("WALK"));
		pc.PlayerSetRun(true);
		Frames(30);
		Assert.Equal(6, At.z, 1);
		Assert.True(anim.IsPlaying("RUN"));
		Stick(1, 0);
		Frames(10);
		// Ten frames of full right stick turn the player to a yaw of about 44°.
		Assert.Equal(44, l.player.transform.rotation.eulerAngles.y, 1);
		Stick(0, 0);
		Frames(1);
		Assert.True(anim.IsPlaying("IDLE"));
		pc.PlayerAttack();
		Frames(1);
		Assert.True(anim.IsPlaying("ATTACK"));
	}

	/// <summary>
	/// Distance is z after 30 frames (1 s). Walking gives 2 and running 4. perks[3] raises walking
	/// to 3 and perks[4] raises running to 6. perks[18] adds 20% at food 80 but not at 50, and
	/// perks[19] adds 20% at food 20. Food 10 slows a walk to two thirds, 1.333, and a back stick
	/// walks at half speed to -1.
	/// </summary>
	[Theory]
	[InlineData(false, 3, 50, 1, 3)]
	[InlineData(true, -1, 50, 1, 4)]
	[InlineData(true, 4, 50, 1, 6)]
	[InlineData(true, 18, 80, 1, 4.8)]
	[InlineData(true, 18, 50, 1, 4)]
	[InlineData(false, 19, 20, 1, 2.4)]
	[InlineData(false, -1, 10, 1, 1.333)]
	[InlineData(false, -1, 50, -1, -1)]
	public void SpeedFollowsRunPerksAndHunger(bool run, int perk, int food, float stick, double distance)
	{
		Started();
		if (perk >= 0)
			pc.perks[perk] = true;
		pc.foodCurrent = food;
		pc.PlayerSetRun(run);
		Stick(0, stick);
		Frames(30);
		Assert.Equal(distance, At.z, 1);
	}

	[Fact]
	public void UnderWaterAirDrainsThenRefillsAfterSurfacing()
	{
		Started();
		pc.animalType = PlayerController.AnimalType.GROUNDWATERANIMAL;
		pc.waterHeight = 10;
		// 23 * 5 + 1 frames under water take air from 100 to 90, 2 per tick, and show the swim
		// button and the air bar.
		Frames(23 * 5 + 1);
		Assert.Equal(90, pc.barOO.pcur);
		Assert.True(pc.swimBtn.activeSelf && pc.barOO.gameObject.activeSelf);
		pc.airCurrent = 21;
		// From 21 air, 22 frames cost one tick and reach 19, where the air fade shows at half
		// alpha.
		Frames(22);
		Assert.Equal(19, pc.airCurrent);
		Assert.Equal(0.5, pc.FadeRedOO.GetComponent<Image>().color.a, 1);
		pc.waterHeight = -10;
		// Once surfaced, one 23-frame stretch refills 10 air, from 19 to 29, and hides the swim
		// button and the bar.
		Frames(23);
		Assert.Equal(29, pc.airCurrent);
		Assert.False(pc.swimBtn.activeSelf || pc.barOO.gameObject.activeSelf);
	}

	[Fact]
	public void OutOfAirCostsHealth()
	{
		Started();
		pc.animalType = PlayerController.AnimalType.FISH;
		pc.waterHeight = 10;
		pc.airCurrent = 1;
		pc.healthCurrent = 50;
		Frames(23);
		// Within 23 frames the last air runs out and health drops by 2.
		Assert.Equal((0, 48), (pc.airCurrent, pc.healthCurrent));
	}

	[Fact]
	public void BirdDriftsClimbsDivesAndRollsTheCamera()
	{
		Quiet();
		pc.animalType = PlayerController.AnimalType.BIRD;
		Frames(1);
		l.gm.ChangeState("Play");
		// Flying with no stick, the bird drifts 3 forward in a second at height 0.1. Up stick
		// climbs to 1. Down stick dives, leaving y at 0.92 and falling at 0.34 per second.
		pc.PlayerSetFly(true);
		Frames(30);
		Assert.Equal((3, 0.1), (System.Math.Round(At.z, 1), System.Math.Round(At.y, 1)));
		Stick(0, 1);
		Frames(30);
		Assert.Equal(1, At.y, 1);
		Stick(0, -1);
		Frames(30);
		Assert.Equal((0.92, -0.34), (System.Math.Round(At.y, 2), System.Math.Round(l.player.GetComponent<Rigidbody>().velocity.y, 2)));
		Transform cam = GameObject.Find("Camera").transform;
		Stick(1, 0);
		Frames(1);
		// Full right stick rolls the camera to 350°, ten degrees the other way. Once released, it
		// must come back to within 1° of level, and the Min handles the wrap at 0 and 360.
		Assert.Equal(350, cam.rotation.eulerAngles.z, 1);
		Stick(0, 0);
		Frames(60);
		Assert.True(System.Math.Min(cam.rotation.eulerAngles.z, 360 - cam.rotation.eulerAngles.z) < 1);
	}

	[Fact]
	public void AttackHitsTheBotInFront()
	{
		Quiet();
		BotController bot = Bot("BotMan", 0, 1.2f);
		Frames(1);
		l.gm.ChangeState("Play");
		Frames(1);
		pc.energyCurrent = 3;
		pc.PlayerAttack();
		// One punch from 3 energy takes the man from 100 to 85, drains energy to 0 and lunges the
		// player at 7 along z. The counter stays 0/3 because he lives.
		Assert.Equal((85, 0), (bot.healthCurrent, pc.energyCurrent));
		Assert.Contains("sound soundPlayerAttack\nsound soundPunch", log.ToString().Replace("\r", ""));
		Assert.Equal(7, l.player.GetComponent<Rigidbody>().velocity.z, 1);
		Assert.Equal("0/3", pc.ctext.text);
		pc.PlayerAttack();
		// An attack right away and one 23 frames later are both refused. At 24 frames the next one
		// lands, taking health from 85 to 70.
		Frames(23);
		pc.PlayerAttack();
		Assert.Equal(85, bot.healthCurrent);
		Frames(1);
		pc.PlayerAttack();
		Assert.Equal(70, bot.healthCurrent);
	}

	[Fact]
	public void CompanionInFrontDoesNotBlockABite()
	{
		Started();
		// The companion at (0.3, 0.8) is nearer than the man, yet the bite still lands on the man.
		BotController bot = Bot("BotMan", 0, 1.2f), companion = Bot("Companion", 0.3f, 0.8f);
		companion.isCompanion = true;
		companion.gameObject.tag = "Comp";
		Frames(1);
		pc.PlayerAttack();
		Assert.Equal(85, bot.healthCurrent);
	}

	/// <summary>
	/// perks[2] lowers a bite to 10. perks[18] raises it to 20 at food 80 and perks[19] does so at
	/// food 20, while both leave it at 15 at food 50.
	/// </summary>
	[Theory]
	[InlineData(2, 50, 10)]
	[InlineData(18, 80, 20)]
	[InlineData(18, 50, 15)]
	[InlineData(19, 20, 20)]
	[InlineData(19, 50, 15)]
	public void AttackDamageFollowsPerksAndFood(int perk, int food, int damage)
	{
		Quiet();
		BotController bot = Bot("BotMan", 0, 1.2f);
		Frames(1);
		pc.perks[perk] = true;
		pc.foodCurrent = food;
		pc.PlayerAttack();
		Assert.Equal(100 - damage, bot.healthCurrent);
	}

	[Fact]
	public void EatingFoodInFrontHealsAndFeeds()
	{
		Started();
		// This call runs before any food object exists.
		pc.PlayerFood();
		GameObject food = (GameObject)Object.Instantiate(pc.partsofman, new Vector3(0, 0, 1.5f), Quaternion.Euler(0, 0, 0));
		Frames(1);
		Assert.True(pc.eatBtn.activeSelf);
		(pc.healthCurrent, pc.energyCurrent, pc.foodCurrent) = (50, 20, 50);
		pc.PlayerFood();
		Frames(1);
		// Eating heals 8, fills energy to 100 and adds 10 food. It then removes the eaten object
		// and hides the eat button.
		Assert.Equal((58, 100, 60), (pc.healthCurrent, pc.energyCurrent, pc.foodCurrent));
		Assert.True(food == null);
		Assert.False(pc.eatBtn.activeSelf);
		Assert.Contains("sound soundEat", log.ToString());
	}

	[Fact]
	public void StatsFallOverTimeAndShowOnTheHud()
	{
		Started("XP=7");
		// Started already ran one frame before Play. Food still reads 100 at 20 frames and 99 by
		// 23.
		Frames(20);
		Assert.Equal(100, pc.barFood.pcur);
		Assert.Equal(0, GameObject.Find("SingleJoyBack").GetComponent<GUITexture>().color.a);
		Frames(3);
		Assert.Equal(99, pc.barFood.pcur);
		Assert.Equal(("7", "1"), (pc.counterXP.text, pc.counterLEVEL.text));
		pc.foodCurrent = 0;
		pc.PlayerSetRun(true);
		Stick(0, 0.05f);
		// At 0 food, running costs 1 health and 2 energy per tick. A 0.05 stick tints the joystick
		// background to 0.1 alpha.
		Frames(21);
		Assert.Equal((0, 99, 98), (pc.barFood.pcur, pc.barHealth.pcur, pc.barEnergy.pcur));
		Assert.Equal(0.1, GameObject.Find("SingleJoyBack").GetComponent<GUITexture>().color.a, 2);
	}

	[Fact]
	public void PerkZeroSlowsTheTicks()
	{
		Started();
		pc.perks[0] = true;
		// With perks[0], food still reads 100 at 25 frames and drops only by 35, later than the 23
		// frames seen without it.
		Frames(25);
		Assert.Equal(100, pc.foodCurrent);
		Frames(10);
		Assert.Equal(99, pc.foodCurrent);
	}

	[Fact]
	public void TickClampsAtHundredAndPerk11RefillsEnergy()
	{
		Started();
		pc.perks[11] = true;
		pc.PlayerSetRun(true);
		(pc.healthCurrent, pc.energyCurrent, pc.foodCurrent) = (50, 1, 150);
		Frames(21);
		// Food over 100 clamps to 100 and health falls by 1. With perks[11], running energy that
		// starts at 1 ends at 10.
		Assert.Equal((49, 10, 100), (pc.healthCurrent, pc.energyCurrent, pc.foodCurrent));
	}

	[Theory]
	[InlineData(9)]
	[InlineData(10)]
	[InlineData(12)]
	[InlineData(13)]
	public void BonusPerksSometimesGiveBack(int perk)
	{
		Started();
		pc.perks[perk] = true;
		(pc.healthCurrent, pc.energyCurrent, pc.foodCurrent) = (50, 50, perk == 12 ? 0 : 60);
		// 630 frames is 21 s. The without array holds the values expected with no perk, and stat
		// picks the one each perk should raise: energy for 12, food for 13, health for 9 and 10.
		Frames(21 * 30);
		int[] now = { pc.healthCurrent, pc.energyCurrent, pc.foodCurrent };
		int[] without = { perk == 12 ? 20 : 50, 50, 30 };
		int stat = perk == 12 ? 1 : perk == 13 ? 2 : 0;
		Assert.True(now[stat] > without[stat]);
	}

	[Fact]
	public void XpPastThresholdLevelsUpAndAPickedPerkIsOwned()
	{
		Started();
		// 30 XP passes the level 1 threshold. The level becomes 2, the perk menu opens and the
		// game pauses until a card is picked.
		l.gm.playerInfo.XP = 30;
		Frames(1);
		Assert.Equal(2, l.gm.playerInfo.PLEVEL);
		Assert.True(l.perkMenu.activeSelf);
		Assert.Equal(GameManager.GameState.PAUSE, l.gm.gameState);
		Perk card = l.cards[1];
		Assert.NotEmpty(card.txtname.text);
		card.SelectPerk();
		// perkType is 1-based, hence the - 1. The pick is saved as perkN = 1 and resumes the game.
		Assert.True(pc.perks[card.perkType - 1]);
		Assert.Equal(1, PlayerPrefs.GetInt("perk" + card.perkType));
		Assert.False(l.perkMenu.activeSelf);
		Assert.Equal(GameManager.GameState.GAME, l.gm.gameState);
	}

	[Fact]
	public void ThresholdIsReadAtTheCurrentLevel()
	{
		Started("PLEVEL=3", "XP=115");
		Frames(1);
		Assert.Equal(3, l.gm.playerInfo.PLEVEL);
		// At level 3, 115 XP is not enough and 116 levels up.
		l.gm.playerInfo.XP = 116;
		Frames(1);
		Assert.Equal(4, l.gm.playerInfo.PLEVEL);
	}

	[Fact]
	public void Perk15Gives250Xp()
	{
		Started();
		l.perkMenu.SetActive(true);
		// Picking perk 15 pays 250 XP at once.
		l.cards[0].SetPerk(15);
		l.cards[0].SelectPerk();
		Assert.Equal(250, l.gm.playerInfo.XP);
	}

	[Fact]
	public void KillTargetWinsTheLevel()
	{
		Started("XP=12");
		pc.healthCurrent = 70;
		pc.counterMan = 3;
		Frames(1);
		Assert.Equal(GameManager.GameState.WIN, l.gm.gameState);
		Assert.True(l.win.activeSelf);
		Assert.False(l.gameMenu.activeSelf);
		// Three kills meet level 1's target. The evolve bars show the current health of 70 and
		// full food, both XP labels read 12, and the next level (2) and health 70 are saved.
		Assert.Equal((70, 100), (pc.barHealthE.pcur, pc.barFoodE.pcur));
		Assert.Equal(("XP 12", "XP 12"), (pc.winXP.text, pc.evolveXP.text));
		Assert.Equal((2, 70), (PlayerPrefs.GetInt("LevelCurrent"), PlayerPrefs.GetInt("PHEALTH")));
	}

	/// <summary>
	/// People kills add men, BotManW and BotManWW, while soldier kills add only BotManW and
	/// BotManWW. Level 4, for example, needs 8 soldiers: 4 + 3 fails even with 9 men, and 4 + 4
	/// wins. Level 8 needs 1000 dogs, and a win never raises the level past 8.
	/// </summary>
	[Theory]
	[InlineData(2, 0, 4, 0, 0, false)]
	[InlineData(2, 0, 2, 2, 1, true)]
	[InlineData(3, 6, 9, 9, 9, false)]
	[InlineData(3, 7, 0, 0, 0, true)]
	[InlineData(4, 0, 9, 4, 3, false)]
	[InlineData(4, 0, 0, 4, 4, true)]
	[InlineData(5, 0, 20, 0, 0, true)]
	[InlineData(6, 0, 0, 0, 30, true)]
	[InlineData(7, 0, 99, 0, 0, false)]
	[InlineData(7, 0, 50, 50, 0, true)]
	[InlineData(8, 999, 999, 0, 0, false)]
	[InlineData(8, 1000, 0, 0, 0, true)]
	public void EachLevelHasItsKillTarget(int level, int dogs, int men, int manW, int manWW, bool wins)
	{
		Started("LevelCurrent=" + level);
		(pc.counterDog, pc.counterMan, pc.counterManW, pc.counterManWW) = (dogs, men, manW, manWW);
		Frames(1);
		Assert.Equal(wins, l.gm.gameState == GameManager.GameState.WIN);
		Assert.Equal(wins ? System.Math.Min(level + 1, 8) : level, l.gm.playerInfo.LevelCurrent);
	}

	[Fact]
	public void NoHealthLosesAndSaves25()
	{
		Started();
		pc.healthCurrent = 0;
		Frames(1);
		// At 0 health the game is lost, and 25 is saved for health, energy and food.
		Assert.Equal(GameManager.GameState.LOSE, l.gm.gameState);
		Assert.True(l.lose.activeSelf);
		Assert.Equal((25, 25, 25), (PlayerPrefs.GetInt("PHEALTH"), PlayerPrefs.GetInt("PENERGY"), PlayerPrefs.GetInt("PFOOD")));
		Assert.Contains("sound soundPlayerDamage", log.ToString());
	}

	[Fact]
	public void BoughtUpgradesAndTheNextMissionCarryToTheNextRun()
	{
		// A temporary prefs file holds the saved values across Host.Quit, and the next Started
		// reads them back.
		Host.PrefsFile = Path.GetTempFileName();
		Started("XP=25");
		pc.healthCurrent = 60;
		pc.counterMan = 3;
		Frames(1);
		pc.BuyXP("health");
		// Buying health spends 20 of the 25 XP and raises health from 60 to 65. The next run loads
		// that health along with the level 2 mission.
		Assert.Equal("XP 5", pc.evolveXP.text);
		Host.Quit();
		Started();
		Assert.Equal("Find and kill 5 peoples", pc.textMissionDetail.text);
		Assert.Equal((65, 5), (pc.barHealth.pcur, l.gm.playerInfo.XP));
		File.Delete(Host.PrefsFile);
	}

	/// <summary>
	/// Energy at 50 with 10 XP is bought for 10 and rises to 55. Food with 19 XP is refused, and a
	/// full bar at 100 is refused even with 100 XP.
	/// </summary>
	[Theory]
	[InlineData("energy", 10, 50, 0, 55)]
	[InlineData("food", 19, 50, 19, 50)]
	[InlineData("food", 100, 100, 100, 100)]
	public void BuyXpCostsAndRefusals(string stat, int xp, int bar, int xpLeft, int barAfter)
	{
		Started();
		Bar evolve = stat == "health" ? pc.barHealthE : stat == "energy" ? pc.barEnergyE : pc.barFoodE;
		evolve.SetCurrent(bar);
		l.gm.playerInfo.XP = xp;
		pc.BuyXP(stat);
		Assert.Equal((xpLeft, barAfter), (l.gm.playerInfo.XP, evolve.pcur));
	}
}
