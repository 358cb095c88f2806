// One short session of both scenes, played as a player would, with the engine's part done by the
// host: it loads the gameplay scene, drives, jumps with a flip, drifts, picks up cash, hits a
// rocket and a helicopter, uses the lights, boost, pause and repair, quits to car selection, shows
// the lifetime stats and watches a rewarded video. It prints the HUD and panel texts as they
// change, and the saved totals at the end.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Runs the session as top-level statements. Play moves the scenes forward through Scenes.Run in
// frames of at most a quarter second, and calls Show after each frame. Show prints only the labels
// whose visible text has changed, and it keeps each label's last text in this dictionary. Step
// prints a header before each action. Scenes.Register runs before the first load, and the car's
// landing trigger is put on the ground right after loading.
Dictionary<Text, string> shown = new Dictionary<Text, string>();

void Show()
{
	foreach (Text label in Scenes.Labels)
	{
		// A hidden label counts as empty text, so hiding or showing it counts as a change, and a
		// label not seen before is compared against empty.
		string text = label.gameObject.activeSelf ? label.text : string.Empty;
		if (text != (shown.TryGetValue(label, out string before) ? before : string.Empty))
		{
			// Line breaks become " / " so that each change prints on one line.
			Console.WriteLine("  " + label.name + ": " + (text == string.Empty ? "(hidden)" : text.Replace("\n", " / ")));
		}
		shown[label] = text;
	}
}

void Play(float seconds)
{
	// The 0.01 margin stops float drift from adding a near-zero frame; Play(0.5f) runs frames at
	// t=0 and t=0.25, each 0.25 s long.
	for (float t = 0; t < seconds - 0.01f; t += 0.25f)
	{
		// The last frame is cut down to the time left, so Play(1.1f) ends with a frame of about
		// 0.1 s after four full frames.
		Scenes.Run(Math.Min(0.25f, seconds - t));
		Show();
	}
}

void Step(string what)
{
	Console.WriteLine("-- " + what);
}

Scenes.Register();
Step("load the gameplay scene");
Application.LoadLevel(Scenes.Gameplay);
Play(0.5f);
GameplayScene game = Scenes.Game;
Player player = game.controller.Player;
LandingTrigger feet = Scenes.Feet();
// The car starts touching the ground, so the later Exit reads as leaving it and the next Enter as
// landing.
Scenes.Enter(feet, game.ground);

Step("hold Accelerate");
game.clicks.AcceleratorPressed();
Play(4);

Step("leave the ground with Accelerate held, then land");
Scenes.Exit(feet, game.ground);
Play(2);
Scenes.Enter(feet, game.ground);
game.clicks.AccleratorReleased();
Play(1);

Step("drift");
for (int wheel = 1; wheel <= 3; wheel++)
{
	player.StartSkid(wheel);
}
Play(1);
for (int wheel = 1; wheel <= 3; wheel++)
{
	player.EndSkid(wheel);
}
Play(1);

Step("touch the loot and the rocket");
Scenes.Enter(feet, game.loot);
Scenes.Enter(feet, game.rocket);
Play(2);

Step("the helicopters come; touch one, it crashes");
Play(9);
Scenes.Enter(feet, game.helis[0]);
Play(1);
// The touched helicopter crashes by colliding with the ground, and the explosion is checked at
// once and again two seconds later.
Scenes.Collide(game.helis[0], game.ground);
Console.WriteLine("  explosion showing: " + game.explosion.activeSelf);
Play(2);
Console.WriteLine("  explosion showing: " + game.explosion.activeSelf + ", helicopters flying: " + game.helis[0].transform.parent.gameObject.activeSelf);

Step("lights on and off");
game.controller.LightsOn();
Console.WriteLine("  car lights on: " + player.lights.activeSelf);
game.controller.LightsOff();
Console.WriteLine("  car lights on: " + player.lights.activeSelf);

Step("boost");
game.clicks.BoostPressed();
Console.WriteLine("  top speed with boost: " + player.GetComponent<EVP.VehicleController>().maxSpeedForward);
Play(1);
game.clicks.BoostReleased();
Console.WriteLine("  top speed after boost: " + player.GetComponent<EVP.VehicleController>().maxSpeedForward);

Step("pause and resume");
game.clicks.PausePressed();
Console.WriteLine("  paused: " + game.controller.pausePanel.activeSelf + ", time scale " + Time.timeScale);
Play(1);
game.clicks.ResumePressed();
Console.WriteLine("  paused: " + game.controller.pausePanel.activeSelf + ", time scale " + Time.timeScale);

Step("repair");
game.clicks.RepairPressed();

Step("quit to car selection with the Escape key");
// The key is pressed before any frames run, so the half second of Play gives the scene change time
// to happen before the level name is read.
Host.Key(KeyCode.Escape, true);
Play(0.5f);
Console.WriteLine("  scene: " + Application.loadedLevelName);

Step("lifetime stats");
// No frame runs between these panel calls, so Show is called directly after each one to print what
// it changed.
Scenes.Menu.stats.Show(true);
Show();

Step("watch a rewarded video");
Scenes.Menu.purchases.WatchVideoPressed();
Show();
Scenes.Menu.popup.Button1Pressed();
Show();

Step("saved totals");
Console.WriteLine("  total distance: " + Controller.GetTotalDistance() + " m");
Console.WriteLine("  total jump: " + Controller.GetTotalJump() + " m, best " + Controller.GetBestJump() + " m");
Console.WriteLine("  total drift: " + Controller.GetTotalDrift() + " m, best " + Controller.GetBestDrift() + " m");
Console.WriteLine("  record speed of car " + Controller.carNumber + ": " + Controller.GetRecordSpeed() + " km/h");
Console.WriteLine("  money earned: $" + Controller.GetTotalMoney() + ", available: $" + Controller.GetAvailableMoney());
Console.WriteLine("  interstitials shown: " + AdManager.interstitialsShown + ", reminders scheduled: " + AndroidLocalNotification.scheduled.Count);
