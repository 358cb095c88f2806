using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a fresh install of the game would: a new process's state, nothing saved,
/// then a scene loaded by the engine (the gameplay scene with the car standing on the ground).
/// </summary>
public abstract class Session
{
	protected GameplayScene game;
	protected GameController controller;
	protected Player car;
	protected LandingTrigger feet;

	protected Session(string scene = Scenes.Gameplay)
	{
		Object.Destroy(GameObject.FindGameObjectWithTag("NotController"));
		PlayerPrefs.DeleteAll();
		Time.timeScale = 1;
		typeof(Controller).GetField("isInitialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Controller.carNumber = 11;
		AdManager.adsReady = true;
		AdManager.interstitialsShown = 0;
		AndroidLocalNotification.scheduled.Clear();
		Scenes.Register();
		Load(scene);
	}

	protected void Load(string scene)
	{
		Application.LoadLevel(scene);
		Begin();
	}

	/// <summary>
	/// The first frame of a scene just loaded; in the gameplay scene the car then stands on the
	/// ground.
	/// </summary>
	protected void Begin()
	{
		Scenes.Run(0.02f);
		if (Application.loadedLevelName == Scenes.Gameplay)
		{
			game = Scenes.Game;
			controller = game.controller;
			car = controller.Player;
			feet = Scenes.Feet();
			Scenes.Enter(feet, game.ground);
		}
	}

	/// <summary>
	/// The run's cash as the HUD shows it.
	/// </summary>
	protected int Cash()
	{
		return int.Parse(controller.cashLabel.text.Substring(2));
	}
}
