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
}
