/*
 * Places bots around a player at the origin and runs them frame by frame, at 1/30 s each, checking
 * movement, the type taken from the name, aggression, removal, attacks, kill rewards, drops, a
 * companion and the health bar. Each test begins with Started, so the level is already playing and
 * its own bots are gone. Bots added here stand still until speedAnimal is set. Sounds and events
 * are read back from the console text captured in log, and rewards from playerInfo and the
 * player's kill counters.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class BotTests : Scene
{
	[Fact]
	public void BotRunsAndTurnsBackAtAWall()
	{
		Started();
		BotController dog = Bot("BotDogZ", 0, 18);
		dog.speedAnimal = 0.6f;
		float farthest = 0;
		// At speed 0.6 from z = 18, 90 frames (3 s) are enough to reach the turning point, which
		// the test pins between z = 22 and 23, and to head back.
		for (int i = 0; i < 90; i++)
		{
			Frames(1);
			farthest = System.Math.Max(farthest, dog.transform.position.z);
		}
		Assert.InRange(farthest, 22, 23);
		Assert.True(dog.transform.forward.z < 0);
		Assert.Contains("ReverseBot", log.ToString());
		float z = dog.transform.position.z;
		// Setting moveback should push the dog the other way, back toward larger z, within 10
		// frames.
		dog.moveback = true;
		Frames(10);
		Assert.True(dog.transform.position.z > z);
	}

	[Theory]
	[InlineData("BotDogZ", 1)]
	[InlineData("BotZ1", 2)]
	[InlineData("BotMan", 3)]
	[InlineData("BotManW", 4)]
	[InlineData("BotManWW", 5)]
	public void BotTypeComesFromItsName(string name, int type)
	{
		Started();
		BotController bot = Bot(name, 5, 5);
		Frames(1);
		// The name alone sets botType: 1 dog, 2 zombie, 3 BotMan, 4 BotManW, 5 BotManWW.
		// KillsPayByType relies on this order to index the kill counters.
		Assert.Equal(type, bot.botType);
	}

	[Theory]
	[InlineData("BotDogZ", true)]
	[InlineData("BotMan", false)]
	public void HurtBotsTurnAggressiveButPeopleDoNot(string name, bool aggressive)
	{
		Started();
		BotController bot = Bot(name, 5, 5);
		Frames(1);
		// The first frame lets the bot set itself up at full health, so the lowered health is what
		// the next frame reacts to.
		bot.healthCurrent = 90;
		Frames(1);
		Assert.Equal(aggressive, bot.agressive);
	}

	[Fact]
	public void BorderTurnsABotRoundAndCalmsIt()
	{
		Started();
		BotController dog = Bot("BotDogZ", 30, 5);
		Frames(1);
		dog.healthCurrent = 90;
		Frames(1);
		Assert.True(dog.agressive);
		// At (18, 0, 18) the dog should face straight back, with forward.z under -0.99, lose its
		// aggression and keep 90 as healthMax.
		dog.transform.position = new Vector3(18, 0, 18);
		Frames(1);
		Assert.True(dog.transform.forward.z < -0.99f);
		Assert.False(dog.agressive);
		Assert.Equal(90, dog.healthMax);
	}

	[Fact]
	public void DeadForAnimalKillsTheBotWithoutPay()
	{
		Started();
		BotController dog = Bot("BotDogZ", -18, -18);
		// 89 frames is just under 3 s. The dog must still exist then, be gone two frames later,
		// and pay no XP.
		Frames(89);
		Assert.True(dog != null);
		Frames(2);
		Assert.True(dog == null);
		Assert.Equal(0, l.gm.playerInfo.XP);
	}

	[Theory]
	[InlineData("Animal", 61, true)]
	[InlineData("Animal", 59, false)]
	[InlineData("food", 96, true)]
	[InlineData("food", 94, false)]
	public void FarAnimalsAndFoodAreRemoved(string tag, float distance, bool removed)
	{
		Started();
		BotController bot = Bot("BotDogZ", distance, 0);
		bot.gameObject.tag = tag;
		Frames(2);
		// The player stays at the origin, so the distance is the bot's x. The pairs bracket
		// removal at 60 for Animal and 95 for food.
		Assert.Equal(removed, bot == null);
	}

	[Theory]
	[InlineData("BotMan", true)]
	[InlineData("BotDogZ", false)]
	public void HeadsOfMenTurnAwayFromThePlayer(string name, bool turned)
	{
		Started();
		BotController bot = Bot(name, 0, 1.2f);
		// Rotated 180°, the bot faces the player with forward.z = -1. Only a man turns to
		// forward.z > 0 within one frame.
		bot.transform.rotation = Quaternion.Euler(0, 180, 0);
		Frames(1);
		Assert.Equal(turned, bot.transform.forward.z > 0);
	}

	[Fact]
	public void AggressiveDogChasesAndBitesThePlayer()
	{
		Started();
		BotController dog = Bot("BotDogZ", 0, 6);
		dog.speedAnimal = 0.6f;
		Frames(1);
		dog.healthCurrent = 90;
		Frames(90);
		// Starting 6 away at speed 0.6, the dog closes to between 1 and 2 within 3 s. Damage comes
		// in steps of 5, so 80 to 95 means one to four bites.
		Assert.InRange(dog.transform.position.z, 1, 2);
		Assert.InRange(pc.healthCurrent, 80, 95);
		Assert.Equal(0, pc.healthCurrent % 5);
		Assert.Contains("sound soundBotDog", log.ToString());
	}

	[Theory]
	[InlineData("BotDogZ", 8, 3)]
	[InlineData("BotManW", 7, 5)]
	[InlineData("BotManWW", 7, 3)]
	[InlineData("BotManWW", 8, 5)]
	public void BiteDamageFollowsTypeAndPerks(string name, int perk, int damage)
	{
		Started();
		if (perk >= 0)
			pc.perks[perk] = true;
		BotController bot = Bot(name, 0, 1.5f);
		Frames(1);
		bot.healthCurrent = 90;
		// Waits up to 600 frames (20 s) for the first bite. The loop stops as soon as health
		// leaves 100, so exactly one bite is measured.
		for (int i = 0; i < 600 && pc.healthCurrent == 100; i++)
			Frames(1);
		Assert.Equal(100 - damage, pc.healthCurrent);
		Assert.Equal(0.5f, pc.FadeRed.GetComponent<UnityEngine.UI.Image>().color.a, 1);
	}

	[Fact]
	public void FlamerHitsHalfTheTimeAndShowsItsFireBriefly()
	{
		Started();
		BotController bot = Bot("BotManWW", 0, 1.5f);
		Frames(1);
		bot.healthCurrent = 90;
		for (int i = 0; i < 60 && !bot.fire.activeSelf; i++)
			Frames(1);
		Assert.True(bot.fire.activeSelf);
		Frames(5);
		Assert.False(bot.fire.activeSelf);
		Frames(300);
		// Each attack logs one sound line and each hit costs 5 health. Hits within 1..attacks-1
		// therefore means at least one hit and at least one miss.
		int attacks = Regex.Matches(log.ToString(), "sound soundBotManWW").Count, hits = (100 - pc.healthCurrent) / 5;
		Assert.InRange(hits, 1, attacks - 1);
	}

	[Fact]
	public void KilledDogPaysAndLeavesACorpseForThirtySeconds()
	{
		Started();
		BotController dog = Bot("BotDogZ", 0, 1.2f);
		Frames(1);
		pc.foodCurrent = 40;
		dog.healthCurrent = 0;
		Frames(1);
		// Killing a dog next to the player pays 20 XP, counts one dog and fills food from 40 to
		// 100.
		Assert.Equal((20, 1, 100), (l.gm.playerInfo.XP, pc.counterDog, pc.foodCurrent));
		Assert.True(dog.CompareTag("food"));
		Assert.Contains("sound soundDogDie", log.ToString());
		// 30 * 30 - 1 frames is one frame short of 30 s. The corpse must last that long and be
		// gone two frames later.
		Frames(30 * 30 - 1);
		Assert.True(dog != null);
		Frames(2);
		Assert.True(dog == null);
	}

	[Theory]
	[InlineData("BotDogZ", 1, 30, "food")]
	[InlineData("BotZ1", -1, 5, "Animal")]
	[InlineData("BotZ1", 5, 10, "Animal")]
	[InlineData("BotMan", -1, 10, null)]
	[InlineData("BotManW", 1, 45, "food")]
	[InlineData("BotManWW", -1, 50, "food")]
	[InlineData("BotManWW", 5, 70, "food")]
	public void KillsPayByType(string name, int perk, int xp, string corpse)
	{
		Started();
		BotController bot = Bot(name, 0, 1.2f);
		Frames(1);
		if (perk >= 0)
			pc.perks[perk] = true;
		bot.healthCurrent = 0;
		Frames(1);
		Assert.Equal(xp, l.gm.playerInfo.XP);
		// Counters are listed in botType order, so botType - 1 picks the one this kill should
		// raise.
		int[] counters = { pc.counterDog, pc.counterZombie, pc.counterMan, pc.counterManW, pc.counterManWW };
		Assert.Equal(1, counters[bot.botType - 1]);
		Assert.Equal(corpse, bot == null ? null : bot.gameObject.tag);
		// A null corpse means the bot object itself was removed, and a partsofman clone must then
		// exist. It must not exist in any other case.
		Assert.Equal(corpse == null, GameObject.Find("partsofman(Clone)") != null);
	}

	[Fact]
	public void PeopleDyingAwayFromThePlayerPayNothing()
	{
		Started();
		BotController man = Bot("BotManW", 0, 3);
		Frames(1);
		man.healthCurrent = 0;
		Frames(1);
		// At z = 3 the dying man is too far away to count, so no XP is paid and no counter rises.
		Assert.Equal((0, 0), (l.gm.playerInfo.XP, pc.counterManW));
	}

	[Fact]
	public void PersonBittenToDeathPaysWhereverTheBiteLands()
	{
		Started();
		BotController man = Bot("BotManW", 0, 2);
		Frames(1);
		man.healthCurrent = 15;
		// Each pass moves the man 0.05 closer and waits 25 frames, one more than the 24-frame gap
		// AttackHitsTheBotInFront needs between attacks. With health at 15, the first bite that
		// lands kills.
		for (float z = 2; man.healthCurrent > 0 && z > 0; z -= 0.05f)
		{
			man.transform.position = new Vector3(0, 0, z);
			Frames(25);
			pc.PlayerAttack();
		}
		Frames(1);
		Assert.Equal(1, pc.counterManW);
	}

	[Theory]
	[InlineData(false, 24, 48)]
	[InlineData(true, 50, 82)]
	public void DeadBotsDropMedKitsMoreOftenWithPerk20(bool perk, int least, int most)
	{
		Started();
		pc.perks[20] = perk;
		// 600 dogs sit on a 30 by 20 grid, with x from -29 to 29 and z from 10 to 48 in steps of
		// 2. The bounds are 4% to 8% of 600 without perk 20, and about 8% to 14% with it.
		BotController[] dogs = Enumerable.Range(0, 600).Select(i => Bot("BotDogZ", i % 30 * 2 - 29, 10 + i / 30 * 2)).ToArray();
		Frames(1);
		foreach (BotController dog in dogs)
			dog.healthCurrent = 0;
		Frames(1);
		GameObject[] kits = GameObject.FindGameObjectsWithTag("food").Where(g => g.name == "MedKit(Clone)").ToArray();
		Assert.InRange(kits.Length, least, most);
		foreach (BotController dog in dogs)
			Object.Destroy(dog.gameObject);
		// 20 * 30 + 1 frames is just past 20 s, and by then every kit must be gone.
		Frames(20 * 30 + 1);
		Assert.All(kits, k => Assert.True(k == null));
	}

	[Fact]
	public void CompanionHuntsTheNearestPerson()
	{
		Started();
		BotController companion = Bot("Companion", 0, -10);
		companion.isCompanion = true;
		companion.gameObject.tag = "Comp";
		companion.speedAnimal = 0.6f;
		BotController dog = Bot("BotDogZ", 0, -12), near = Bot("BotMan", 0, -5), far = Bot("BotManW", 9, -10);
		// The player's animals list is refreshed after the bots are spawned, so it includes them.
		pc.animals = GameObject.FindGameObjectsWithTag("Animal");
		Frames(11);
		// After 11 frames the target is the man 5 away, not the dog 2 away and not the BotManW
		// about 9 away.
		Assert.Same(near.transform, companion.target);
		Frames(89);
		Assert.InRange(near.healthCurrent, 80, 98);
		// Damage comes in steps of 2, and the dog and the far man stay untouched.
		Assert.Equal(0, near.healthCurrent % 2);
		Assert.Equal((100, 100), (dog.healthCurrent, far.healthCurrent));
	}

	[Fact]
	public void HealthBarShowsTheBotsHealthAndFacesTheCamera()
	{
		Started();
		BotController dog = Bot("BotDogZ", 0, 5);
		Frames(1);
		HealthIndicator bar = GameObject.Find("health").GetComponent<HealthIndicator>();
		dog.healthCurrent = 25;
		GameObject.Find("Camera").transform.position = new Vector3(10, 2, 5);
		Frames(1);
		// Health 25 gives a front bar of 0.25 and a back bar of 0.75. With the camera at x = 10,
		// the bar must face +x.
		Assert.Equal((0.25f, 0.75f), (bar.ind.localScale.x, bar.indb.localScale.x));
		Assert.True(bar.transform.forward.x > 0.99f);
		// Negative health clamps the bar to empty.
		dog.healthCurrent = -10;
		Frames(1);
		Assert.Equal((0f, 1f), (bar.ind.localScale.x, bar.indb.localScale.x));
	}
}
