// The start: builds one level's scene and plays the host's part. It reads the commands of the
// joystick and the buttons from standard input, steps the engine stand-in 1/30 s a frame and prints
// one status line read off the HUD after each command.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

// This is set before anything reads prefs, because PlayerPrefs reads the file only once, on first
// use, and rewrites it on every set.
Host.PrefsFile = args.Length > 0 ? args[0] : "playerprefs.txt";
Level level = Level.Build();
PlayerController pc = level.pc;
// The player's two inspector fields a scene sets: the creature and the water line.
if (args.Length > 1)
	pc.animalType = Enum.Parse<PlayerController.AnimalType>(args[1]);
if (args.Length > 2)
	pc.waterHeight = float.Parse(args[2], CultureInfo.InvariantCulture);
// The first frame runs after the overrides, so Awake and Start already see them, and its status
// line comes before any command.
Host.Frame(1 / 30f);
Console.WriteLine(Status());
string line;
while ((line = Console.ReadLine()) != null)
{
	string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
	// Blank lines and lines starting with # are skipped without printing a status line.
	if (w.Length == 0 || w[0].StartsWith("#"))
		continue;
	string arg = w.Length > 1 ? w[1] : "";
	// This is read before the command runs, so a command that hides GameMenu affects only the
	// lines after it.
	bool game = Shown(level.gameMenu);
	switch (w[0])
	{
		// This only sets the axes, which last until the next stick command; no frame runs here, so
		// the status printed next still shows the old position.
		case "stick" when w.Length > 2 && float.TryParse(w[1], CultureInfo.InvariantCulture, out float x)
			&& float.TryParse(w[2], CultureInfo.InvariantCulture, out float y):
			Host.SetAxis("Horizontal", x);
			Host.SetAxis("Vertical", y);
			break;
		// A count of 30 steps one second, while a missing or non-numeric count falls through to
		// unknown command.
		case "wait" when int.TryParse(arg, out int frames):
			for (int i = frames; i > 0; i--)
				Host.Frame(1 / 30f);
			break;
		// When a guarded command's screen is hidden, it drops through to the shared case below and
		// prints not on screen.
		case "attack" when game: pc.PlayerAttack(); break;
		case "eat" when game: pc.PlayerFood(); break;
		case "run" when game: pc.PlayerSetRun(arg == "on"); break;
		case "swim" when game: pc.PlayerSetSwim(arg == "on"); break;
		case "fly" when game: pc.PlayerSetFly(arg == "on"); break;
		case "play" when game && !Shown(level.lose):
			level.gm.ChangeState("Play");
			level.tutor.SetActive(false);
			break;
		case "pause": level.gm.ChangeState("Pause"); break;
		// Card numbers 1 to 3 pick cards[0] to cards[2]; any other number, or none, also ends at
		// not on screen.
		case "perk" when Shown(level.perkMenu) && int.TryParse(arg, out int card) && card is >= 1 and <= 3: level.cards[card - 1].SelectPerk(); break;
		case "buy" when Shown(level.win): pc.BuyXP(arg); break;
		case "look":
			// Destroyed bots compare equal to null and are skipped, and the distance is a straight
			// line, height included.
			foreach (BotController bot in level.bots.Where(b => b != null))
				Console.WriteLine($"{bot.name} {bot.gameObject.tag} {bot.healthCurrent}/{bot.healthMax} {Format(bot.transform.position)} "
					+ Math.Sqrt((bot.transform.position - level.player.transform.position).sqrMagnitude).ToString("F1", CultureInfo.InvariantCulture));
			break;
		// This returns without a status line, and Host.Quit sends OnApplicationQuit, where
		// GameManager saves; end of input below quits the same way.
		case "quit": Host.Quit(); return;
		case "attack": case "eat": case "run": case "swim": case "fly": case "perk": case "buy": case "play":
			Console.WriteLine("not on screen: " + line.Trim());
			break;
		default:
			Console.WriteLine("unknown command: " + line.Trim());
			break;
	}
	Console.WriteLine(Status());
}
Host.Quit();

// Shown when it and every parent are active.
bool Shown(GameObject g) => g.activeSelf && (g.transform.parent == null || Shown(g.transform.parent.gameObject));

string Format(Vector3 p) => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", p.x, p.y, p.z);

string Status()
{
	// Screens lists only the objects that Shown reports, while the bar values and texts print
	// whether they are shown or not.
	List<string> screens = new List<string>();
	if (Shown(level.tutor))
		screens.Add("TUTOR1");
	if (Shown(level.perkMenu))
		screens.Add("PerkMenu(" + string.Join("|", level.cards.Select(c => c.txtname.text)) + ")");
	if (Shown(level.win))
		screens.Add($"win({pc.evolveXP.text} health={pc.barHealthE.pcur} energy={pc.barEnergyE.pcur} food={pc.barFoodE.pcur})");
	if (Shown(level.lose))
		screens.Add("lose");
	if (Shown(pc.eatBtn))
		screens.Add("eat");
	if (Shown(pc.swimBtn))
		screens.Add("swim");
	return $"frame={Time.frameCount} state={level.gm.gameState} health={pc.barHealth.pcur} energy={pc.barEnergy.pcur} food={pc.barFood.pcur} "
		+ $"air={pc.barOO.pcur} xp={pc.counterXP.text} level={pc.counterLEVEL.text} mission=\"{pc.textMissionDetail.text}\" count={pc.ctext.text} "
		+ $"clock={level.clock.text} pos={Format(level.player.transform.position)} screens={string.Join(",", screens)}";
}
