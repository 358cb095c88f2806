using UnityEngine;
using Xunit;

public class GameplayTests : Session
{
	[Fact]
	public void StartGrantsFirstRunCashOncePlacesTheCarAndHidesTheHud()
	{
		Assert.Equal(20000, Controller.GetAvailableMoney());
		Assert.Equal("Car_11(Clone)", car.name);
		Assert.Equal(controller.startingPoints[0].position, car.transform.position);
		Assert.Same(car.transform, game.camera.target);
		Assert.Equal(6, game.camera.smoothFollowSettings.distance);
		Assert.Equal(2, game.camera.smoothFollowSettings.height);
		Assert.False(controller.allEnvs[1].activeSelf || controller.allEnvs[2].activeSelf);
		Assert.False(controller.msgLabel.gameObject.activeSelf || controller.heliLabel.gameObject.activeSelf || controller.adShowLabel.gameObject.activeSelf);

		game.clicks.RestartPressed();
		Begin();
		Assert.Equal(20000, Controller.GetAvailableMoney());
		Assert.Equal(controller.startingPoints[1].position, car.transform.position);
		Assert.True(controller.allEnvs[1].activeSelf);
	}

	[Fact]
	public void BoostButtonRaisesTopSpeedAndDriveWithEffectsWhileHeld()
	{
		EVP.VehicleController vehicle = car.GetComponent<EVP.VehicleController>();
		game.clicks.AcceleratorPressed();
		Scenes.Run(4);
		Assert.Equal(70, vehicle.speed);

		game.clicks.BoostPressed();
		Assert.All(car.boostEffects, effect => Assert.True(effect.activeSelf));
		Scenes.Run(1);
		Assert.Equal(110, vehicle.speed, 1);

		game.clicks.BoostReleased();
		Assert.Equal((70f, 20f, 0.5f), (vehicle.maxSpeedForward, vehicle.maxDriveForce, vehicle.forceCurveShape));
		Assert.All(car.boostEffects, effect => Assert.False(effect.activeSelf));
	}

	[Fact]
	public void JumpWithAcceleratorHeldCountsFlipsPaysJumpBonusesThenTheLanding()
	{
		EVP.VehicleController vehicle = car.GetComponent<EVP.VehicleController>();
		vehicle.speed = 40;
		Scenes.Exit(feet, game.ground);
		game.clicks.AcceleratorPressed();
		Scenes.Run(4);
		string[] jump = controller.msgLabel.text.Split(' ');
		int metres = int.Parse(jump[1]);
		Assert.True(metres >= 150);
		Assert.Equal("Jump: " + metres + " m +\n3 Forward Flips", controller.msgLabel.text);
		Assert.Equal(metres, Controller.GetRecordJump());
		Assert.Equal("Record Jump", controller.achLabel.text);
		Assert.Equal(150, Cash());

		game.clicks.AccleratorReleased();
		vehicle.speed = 40;
		Scenes.Enter(feet, game.ground);
		Scenes.Run(0.04f);
		Assert.False(controller.msgLabel.gameObject.activeSelf);
		Assert.Equal(150 + metres / 10 * 4 + 200, Cash());
	}

	[Fact]
	public void HelicopterWavesFlyPayWhenHitCrashAndFlyAgain()
	{
		Scenes.Run(20.5f);
		HeliController group = controller.heliControllers[0];
		Helicopter heli = game.helis[0];
		Assert.True(group.gameObject.activeSelf && heli.GetComponent<SWS.splineMove>().moving);
		Assert.Equal("Helicopters", controller.heliLabel.text);

		Scenes.Enter(feet, heli);
		Assert.Equal("+$ 500\nWow!  You nailed it!", controller.bonusCashLabel.text);
		Assert.Contains(Camera.main.GetComponentsInChildren<AudioSource>(), source => source.clip == controller.helicopterHitClip && source.isPlaying);
		Scenes.Run(1);
		Assert.True(heli.transform.position.y < 60);
		Scenes.Collide(heli, game.ground);
		Assert.True(game.explosion.activeSelf);
		Scenes.Run(2);
		Assert.False(game.explosion.activeSelf || group.gameObject.activeSelf);

		Scenes.Run(60);
		Assert.True(group.gameObject.activeSelf);
		Assert.True(heli.GetComponent<SWS.splineMove>().moving && heli.GetComponent<AudioSource>().isPlaying);
		Scenes.EndPaths();
		Assert.False(group.gameObject.activeSelf);
	}

	int Cash()
	{
		return int.Parse(controller.cashLabel.text.Substring(2));
	}
}
