/*
 * Plays the gameplay scene and checks what the car meets in the world. Contacts are made with
 * Scenes.Enter, Exit and Collide, mostly on the car's landing trigger or body. Time moves on with
 * Scenes.Run. Effects are read back from the objects' active state, sounds, the HUD labels and the
 * saved game. WheelProbe records the water and boundary messages that reach the car's wheels.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// What the car meets in the world: pickups, rockets, helicopters, props, traffic, lamps,
/// environments, weather, water and boundaries, ads and the idle reward.
/// </summary>
public class WorldTests : Session
{
	[Fact]
	public void LootPaysItsValueOnceHidesAndStaysCollectedOnLaterLoads()
	{
		// Entering twice pays only once. The pickup then hides, plays its sound and is destroyed
		// within 0.6 s.
		Scenes.Enter(feet, game.loot);
		Scenes.Enter(feet, game.loot);
		Assert.Equal(500, Cash());
		Assert.False(game.loot.GetComponent<MeshRenderer>().enabled);
		Assert.True(game.loot.GetComponent<AudioSource>().isPlaying);
		Scenes.Run(0.6f);
		Assert.False(game.loot);

		// Three restarts cycle the starting point through 1, 2 and 0, back to the first start in
		// environment 0. There the pickup stays hidden because it is saved as collected.
		for (int load = 0; load < 3; load++)
		{
			game.clicks.RestartPressed();
			Begin();
		}
		Assert.True(controller.allEnvs[0].activeSelf);
		Assert.False(game.loot.gameObject.activeSelf);
	}

	[Fact]
	public void RocketPaysOnceLaunchesASecondLaterAndIsGoneAbove100()
	{
		Rocket rocket = game.rocket;
		// A second touch pays nothing more, and the hit is saved under the rocket's number.
		Scenes.Enter(feet, rocket);
		Scenes.Enter(feet, rocket);
		Assert.Equal(200, Cash());
		Assert.True(Controller.IsRocketHit(rocket.rocketNumber));
		// The launch comes about a second after the hit: the effect is still off at 0.9 s and on,
		// with its sound, by 1.1 s.
		Scenes.Run(0.9f);
		Assert.False(rocket.particleEffect.activeSelf);
		Scenes.Run(0.2f);
		Assert.True(rocket.particleEffect.activeSelf && rocket.GetComponent<AudioSource>().isPlaying);
		Scenes.Run(1);
		// A second after launch the rocket is above 100 and switched off.
		Assert.True(rocket.transform.position.y > 100);
		Assert.False(rocket.gameObject.activeSelf);
	}

	[Fact]
	public void HelicopterWavesFlyPayWhenHitCrashAndFlyAgain()
	{
		// The first helicopter wave is flying its path by 20.5 s, with its label shown.
		Scenes.Run(20.5f);
		HeliController group = controller.heliControllers[0];
		Helicopter heli = game.helis[0];
		Assert.True(group.gameObject.activeSelf && heli.GetComponent<SWS.splineMove>().moving);
		Assert.Equal("Helicopters", controller.heliLabel.text);

		// Touching a helicopter pays 500, plays the hit clip from the main camera's children and
		// sends it below 60 within a second.
		Scenes.Enter(feet, heli);
		Assert.Equal("+$ 500\nWow!  You nailed it!", controller.bonusCashLabel.text);
		Assert.Contains(Camera.main.GetComponentsInChildren<AudioSource>(), source => source.clip == controller.helicopterHitClip && source.isPlaying);
		Scenes.Run(1);
		Assert.True(heli.transform.position.y < 60);
		// Striking the ground shows the explosion. Two seconds later the explosion and the emptied
		// group are both off.
		Scenes.Collide(heli, game.ground);
		Assert.True(game.explosion.activeSelf);
		Scenes.Run(2);
		Assert.False(game.explosion.activeSelf || group.gameObject.activeSelf);

		// A minute later the group flies again, and it switches off once every path has ended.
		Scenes.Run(60);
		Assert.True(group.gameObject.activeSelf);
		Assert.True(heli.GetComponent<SWS.splineMove>().moving && heli.GetComponent<AudioSource>().isPlaying);
		Scenes.EndPaths();
		Assert.False(group.gameObject.activeSelf);
	}

	[Fact]
	public void AHitHeliBouncingOnTheGroundCountsOnceInItsGroup()
	{
		HeliController group = controller.heliControllers[0];
		// A second helicopter joins the group, so one helicopter remains after the hit.
		game.helis[1].transform.parent = group.transform;
		group.helis = new[] { game.helis[0], game.helis[1] };
		Scenes.Run(20.5f);
		Scenes.Enter(feet, game.helis[0]);
		Scenes.Run(1);
		// The hit helicopter strikes the ground twice but counts as one loss, so the group stays
		// up with the other still flying.
		Scenes.Collide(game.helis[0], game.ground);
		Scenes.Run(0.2f);
		Scenes.Collide(game.helis[0], game.ground);
		Scenes.Run(2);
		Assert.True(group.gameObject.activeSelf && game.helis[1].GetComponent<SWS.splineMove>().moving);
		Scenes.EndPaths();
		Assert.False(group.gameObject.activeSelf);
	}

	[Fact]
	public void PropsBecomePhysicsBodiesWhenHitAndTriggerVolumesToggleThem()
	{
		Rigidbody prop = game.prop.GetComponent<Rigidbody>();
		Rigidbody traffic = game.traffic.GetComponent<Rigidbody>();
		// Props turn kinematic on entering the trigger volume and physical on leaving it; traffic
		// does the reverse.
		Scenes.Exit(game.kinematicTrigger, game.prop);
		Scenes.Enter(game.kinematicTrigger, game.traffic);
		Assert.False(prop.isKinematic || traffic.isKinematic);
		Scenes.Enter(game.kinematicTrigger, game.prop);
		Scenes.Exit(game.kinematicTrigger, game.traffic);
		Assert.True(prop.isKinematic && traffic.isKinematic);

		// Once the car hits a prop, it stays a physics body whatever the trigger does.
		Scenes.Collide(car, game.prop);
		Assert.False(prop.isKinematic);
		Scenes.Enter(game.kinematicTrigger, game.prop);
		Assert.False(prop.isKinematic);
	}

	[Fact]
	public void TrafficStopsWhenHitAndGoesBackUprightOnItsPathOnceUnseen()
	{
		SWS.splineMove path = game.traffic.GetComponent<SWS.splineMove>();
		Rigidbody body = game.traffic.GetComponent<Rigidbody>();
		Assert.True(path.moving && body.isKinematic);
		Assert.Equal(0.1f, body.mass);

		// Being hit and leaving the trigger stop the traffic car and make it a physics body.
		Scenes.Collide(game.traffic, car);
		Scenes.Exit(game.kinematicTrigger, game.traffic);
		Assert.False(path.moving || body.isKinematic);

		game.traffic.transform.localEulerAngles = new Vector3(0, 0, 90);
		// Going out of view puts it back on its path, kinematic again, with its rotation zeroed.
		game.trafficRenderer.SendMessage("OnBecameInvisible");
		Assert.True(path.moving && body.isKinematic);
		Assert.Equal(Vector3.zero, game.traffic.transform.localEulerAngles);
	}

	[Fact]
	public void LightsSwitchTheCarAndLampsWhileAHitLampStaysDark()
	{
		GameObject lampLight = controller.shadows.GetChild(0).gameObject;
		MeshRenderer lamp = game.lamp.GetComponent<MeshRenderer>();
		// Lights on switches on the car lights and the first light under shadows and gives the
		// lamp the roadsK material. Becoming visible puts that material back if it was changed.
		controller.LightsOn();
		Assert.True(car.lights.activeSelf && lampLight.activeSelf);
		Assert.Equal("roadsK", lamp.material.name);
		lamp.material = (Material)Resources.Load("Materials/roads");
		game.lamp.SendMessage("OnBecameVisible");
		Assert.Equal("roadsK", lamp.material.name);

		// A hit lamp loses its light, and the next LightsOn leaves it dark; LightsOff still swaps
		// the material back to roads.
		Scenes.Collide(game.lamp, car);
		Assert.False(lampLight.activeSelf);
		controller.LightsOff();
		Assert.False(car.lights.activeSelf);
		Assert.Equal("roads", lamp.material.name);
		controller.LightsOn();
		Assert.False(lampLight.activeSelf);
	}

	[Fact]
	public void EnvTriggerShowsOrHidesItsEnvironmentAndTrafficOnce()
	{
		int shown = 0;
		int hidden = 0;
		game.envTrigger.EnvVisible += () => shown++;
		game.envTrigger.EnvInvisible += () => hidden++;
		// The second entry changes nothing and fires no event. With enablesEnv false the trigger
		// hides the environment instead, so each event fires once.
		Scenes.Enter(car, game.envTrigger);
		Scenes.Enter(car, game.envTrigger);
		Assert.True(controller.allEnvs[1].activeSelf && game.envTrigger.traffic.activeSelf);

		game.envTrigger.enablesEnv = false;
		Scenes.Enter(car, game.envTrigger);
		Assert.False(controller.allEnvs[1].activeSelf || game.envTrigger.traffic.activeSelf);
		Assert.Equal((1, 1), (shown, hidden));
	}

	[Fact]
	public void HeavyAndLightRainTakeTurnsWithThunderAndSnowFollowsItsOwnTimer()
	{
		EffectsHandler weather = game.effects;
		// At 181 s heavy rain has replaced light rain. 180 s later it has stopped after 35 thunder
		// strikes.
		Scenes.Run(181, 1);
		Assert.True(weather.heavyRain.activeSelf);
		Assert.False(weather.lightRain.activeSelf);
		Scenes.Run(180, 1);
		Assert.False(weather.heavyRain.activeSelf);
		Assert.Equal(35, weather.thunderAndLightening.strikes);
		// Snow has its own timer: it is on by 841 s and off 60 s later, when light rain is back.
		Scenes.Run(480, 1);
		Assert.True(weather.heavySnow.activeSelf);
		Scenes.Run(60, 1);
		Assert.False(weather.heavySnow.activeSelf);
		Assert.True(weather.lightRain.activeSelf);
	}

	[Fact]
	public void WaterCountsAsGroundAndWaterAndBoundaryAreSentToTheWheels()
	{
		// A probe on each wheel collider records the water and boundary messages.
		WheelProbe[] wheels = car.GetComponentsInChildren<WheelCollider>().Select(wheel => wheel.gameObject.AddComponent<WheelProbe>()).ToArray();
		car.GetComponent<EVP.VehicleController>().speed = 20;
		Scenes.Enter(feet, game.water);
		Scenes.Enter(feet, game.boundary);
		Assert.All(wheels, wheel => Assert.True(wheel.onWater && wheel.onBoundary));
		// On water the car still counts as grounded, so leaving the ground shows no jump.
		Scenes.Exit(feet, game.ground);
		Scenes.Run(1);
		Assert.False(controller.msgLabel.gameObject.activeSelf);

		Scenes.Exit(feet, game.water);
		Scenes.Exit(feet, game.boundary);
		Assert.All(wheels, wheel => Assert.False(wheel.onWater || wheel.onBoundary));
		Scenes.Run(1);
		// Once it is off the water too, the car is airborne and a jump message appears.
		Assert.StartsWith("Jump: ", controller.msgLabel.text);
	}

	[Fact]
	public void AdTimerCountsDownFromFiveThenShowsAnInterstitialWhenOneIsReady()
	{
		// With no ad ready, no countdown shows even as time passes.
		AdManager.adsReady = false;
		Scenes.Run(166, 0.5f);
		Assert.False(controller.adShowLabel.gameObject.activeSelf);
		AdManager.adsReady = true;
		// With ads ready, the countdown starts at 5 and drops one a second. At the end one
		// interstitial is shown and flagged as a gameplay ad.
		Scenes.Run(164.5f, 0.5f);
		Assert.Equal("Ad will be shown in\n5 seconds", controller.adShowLabel.text);
		Scenes.Run(4);
		Assert.Equal("Ad will be shown in\n1 seconds", controller.adShowLabel.text);
		Scenes.Run(1);
		Assert.False(controller.adShowLabel.gameObject.activeSelf);
		Assert.True(AdManager.duringGamePlayAd);
		Assert.Equal(1, AdManager.interstitialsShown);

		// More Games shows another interstitial at once.
		game.clicks.MoreGamesPressed();
		Assert.Equal(2, AdManager.interstitialsShown);
	}

	[Fact]
	public void IdleRewardSchedulesRemindersOnFirstRunAndPaysOnlyAfterTwoHoursAway()
	{
		// The first run schedules five reminders, at 2, 6, 12, 24 and 48 hours counted in seconds.
		Assert.Equal(new long[] { 7200, 21600, 43200, 86400, 172800 }, AndroidLocalNotification.scheduled.OrderBy(n => n.Key).Select(n => n.Value));
		game.clicks.QuitPressed();
		Begin();
		Component notifications = GameObject.FindGameObjectWithTag("NotController").transform;
		long now = Controller.GetLastTime();
		// Away 7000 s, which is under two hours (7200 s), so nothing is paid and the last time
		// keeps its set value.
		Controller.SetTime(now - 7000);
		notifications.SendMessage("OnApplicationFocus", true);
		Assert.Equal((20000, now - 7000), (Controller.GetAvailableMoney(), Controller.GetLastTime()));

		// Away seven hours pays 4000, updates the menu cash label, moves the last time to now and
		// schedules the five reminders again.
		Controller.SetTime(now - 7 * 3600);
		AndroidLocalNotification.scheduled.Clear();
		notifications.SendMessage("OnApplicationFocus", true);
		Assert.Equal(24000, Controller.GetAvailableMoney());
		Assert.Equal("$ 24000", Scenes.Menu.carSelection.cashLabel.text);
		Assert.True(Controller.GetLastTime() >= now);
		Assert.Equal(5, AndroidLocalNotification.scheduled.Count);
	}

	[Fact]
	public void RotateTurnsAtItsSpeedAboutItsDirection()
	{
		float before = game.rotate.transform.eulerAngles.y;
		Scenes.Run(1);
		// One second turns the object 50 degrees about y.
		Assert.Equal(50, game.rotate.transform.eulerAngles.y - before, 1);
	}

	/// <summary>
	/// SendMessage finds these private setters by name.
	/// </summary>
	class WheelProbe : MonoBehaviour
	{
		public bool onWater;
		public bool onBoundary;

		void SetOnWater(bool on)
		{
			onWater = on;
		}

		void SetOnBoundary(bool on)
		{
			onBoundary = on;
		}
	}
}
