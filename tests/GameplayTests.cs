/*
 * Drives the gameplay scene that Session loads for car 11, from its first frame to the end of the
 * run. Buttons and keys set the controller's input values. Speed set directly on the vehicle feeds
 * the HUD's speed, distance and bonus labels. Leaving and re-entering the ground through the car's
 * landing trigger makes a jump. Restart and quit go through the clicks handler, and after a
 * restart Begin must run again to pick up the new car, controller and feet. Leap and Land work as
 * a pair: Leap lifts off and reads the jump length from the message, and Land brings the car down
 * so the landing pays.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Starting a run, driving, speed, distance, jumps, drifts and the run's end.
/// </summary>
public class GameplayTests : Session
{
	[Fact]
	public void StartGrantsFirstRunCashOncePlacesTheCarAndHidesTheHud()
	{
		// A fresh save starts with 20000; the check after the restart shows it is not granted a
		// second time.
		Assert.Equal(20000, Controller.GetAvailableMoney());
		Assert.Equal("Car_11(Clone)", car.name);
		// The first run uses starting point 0.
		Assert.Equal(controller.startingPoints[0].position, car.transform.position);
		Assert.Same(car.transform, game.camera.target);
		Assert.Equal((6f, 2f), (game.camera.smoothFollowSettings.distance, game.camera.smoothFollowSettings.height));
		Assert.False(controller.allEnvs[1].activeSelf || controller.allEnvs[2].activeSelf);
		Assert.False(controller.msgLabel.gameObject.activeSelf || controller.heliLabel.gameObject.activeSelf || controller.adShowLabel.gameObject.activeSelf);
		GameObject notifications = GameObject.FindGameObjectWithTag("NotController");

		// The restart reloads the scene and moves on to starting point 1, with environment 1
		// shown.
		game.clicks.RestartPressed();
		Begin();
		Assert.Equal(20000, Controller.GetAvailableMoney());
		Assert.Equal(controller.startingPoints[1].position, car.transform.position);
		Assert.True(controller.allEnvs[1].activeSelf);
		// The notification object survives the reload rather than being made again.
		Assert.Same(notifications, GameObject.FindGameObjectWithTag("NotController"));
	}

	[Fact]
	public void CameraDistanceAndHeightDependOnTheCar()
	{
		// Cars 19 and 22 each get their own follow distance and height, against 6 and 2 for car
		// 11.
		Controller.carNumber = 19;
		game.clicks.RestartPressed();
		Begin();
		Assert.Equal((10f, 4f), (game.camera.smoothFollowSettings.distance, game.camera.smoothFollowSettings.height));
		Controller.carNumber = 22;
		game.clicks.RestartPressed();
		Begin();
		Assert.Equal("Car_22(Clone)", car.name);
		Assert.Equal((6f, 3f), (game.camera.smoothFollowSettings.distance, game.camera.smoothFollowSettings.height));
	}

	[Fact]
	public void DrivingButtonsRampAtFiveASecondClampSnapBackAndSwapTheTailLights()
	{
		Assert.Same(car.normalTexture, car.tailLightsRenderer.material.mainTexture);
		game.clicks.AcceleratorPressed();
		game.clicks.LeftPressed();
		// Input ramps at 5 per second, so 0.1 s gives 0.5 forward and -0.5 steer; the next second
		// clamps them at 1 and -1.
		Scenes.Run(0.1f);
		Assert.Equal(0.5f, controller.ForwardValue, 3);
		Assert.Equal(-0.5f, controller.SteerValue, 3);
		Scenes.Run(1);
		Assert.Equal((1f, -1f), (controller.ForwardValue, controller.SteerValue));

		game.clicks.AccleratorReleased();
		game.clicks.LeftReleased();
		game.clicks.BrakePressed();
		// The tail-light texture swaps at once on the press, before any frame runs.
		Assert.Same(car.brakeTexture, car.tailLightsRenderer.material.mainTexture);
		// After 0.1 s the released axes are already at 0, while the brake axis has ramped to 0.5.
		Scenes.Run(0.1f);
		Assert.Equal((0f, 0f), (controller.ForwardValue, controller.SteerValue));
		Assert.Equal(0.5f, controller.BackValue, 3);

		game.clicks.BrakeReleased();
		Assert.Same(car.normalTexture, car.tailLightsRenderer.material.mainTexture);
		// One 0.02 s frame after release, the brake axis is back at 0 instead of ramping down.
		Scenes.Run(0.02f);
		Assert.Equal(0f, controller.BackValue);
	}

	[Fact]
	public void SpeedIsShownAndEachSpeedBonusPaysOnceUntilTheSpeedDropsUnder150()
	{
		EVP.VehicleController vehicle = car.GetComponent<EVP.VehicleController>();
		vehicle.maxSpeedForward = 100;
		vehicle.speed = 84;
		// The label shows three times the speed value, so 84 shows as 252 km/h. The first frame
		// over 150 pays the single 100 bonus, and the next frame pays the 200 double bonus.
		Scenes.Run(0.02f);
		Assert.Equal("252 km/h", controller.speedLabel.text);
		Assert.Equal("+$ 100\nSpeed Bonus", controller.bonusCashLabel.text);
		Scenes.Run(0.02f);
		Assert.Equal("+$ 200\nDouble Speed Bonus", controller.bonusCashLabel.text);
		// 55 and 84 show 165 and 252, still over 150, so nothing more pays. 49 shows 147, under
		// 150, which rearms the bonus. 60 shows 180 and pays 100 again, for 100 + 200 + 100 = 400.
		foreach (float speed in new float[] { 55, 84, 49, 60 })
		{
			vehicle.speed = speed;
			Scenes.Run(0.02f);
		}
		Assert.Equal(400, Cash());

		game.clicks.QuitPressed();
		Assert.Equal(252, Controller.GetRecordSpeed());
	}

	[Fact]
	public void DistanceIsShownInKilometresAndSavedInMetresWhenTheRunEnds()
	{
		// Speed 50 for 10 s covers about 500 m, shown as 0.5 km; the saved total is checked to
		// within a metre.
		car.GetComponent<EVP.VehicleController>().speed = 50;
		Scenes.Run(10);
		Assert.Equal("0.5 km", controller.totalDistanceLabel.text);
		// The distance is only saved when the run ends, here by restarting.
		game.clicks.RestartPressed();
		Assert.InRange(Controller.GetTotalDistance(), 499, 501);
	}

	[Fact]
	public void JumpWithAcceleratorHeldCountsFlipsPaysJumpBonusesThenTheLanding()
	{
		// Four seconds airborne with the accelerator held turn three forward flips and set a new
		// record, and 150 is already paid in the air.
		int metres = Leap(game.clicks.AcceleratorPressed, 4);
		Assert.True(metres >= 150);
		Assert.Equal("Jump: " + metres + " m +\n3 Forward Flips", controller.msgLabel.text);
		Assert.Equal(metres, Controller.GetRecordJump());
		Assert.Equal("Record Jump", controller.achLabel.text);
		Assert.Equal(150, Cash());

		// Landing pays 4 for each whole 10 m plus 200. For a 163 m jump that is 16 × 4 + 200 = 264
		// on top of the 150.
		Land(game.clicks.AccleratorReleased);
		Assert.False(controller.msgLabel.gameObject.activeSelf);
		Assert.Equal(150 + metres / 10 * 4 + 200, Cash());
	}

	[Fact]
	public void BrakeHeldInTheAirCountsABackwardFlipAndItsBonus()
	{
		int metres = Leap(game.clicks.BrakePressed, 1.4f);
		Assert.Equal("Jump: " + metres + " m +\n1 Backward Flip", controller.msgLabel.text);

		Land(game.clicks.BrakeReleased);
		// Integer division drops the remainder, so a 47 m jump pays 4 × 4 + 50 = 66.
		Assert.Equal(metres / 10 * 4 + 50, Cash());
	}

	[Fact]
	public void DriftNeedsBothFrontWheelsShowsTheRecordWithScreechAndPaysWhenTheSkidEnds()
	{
		car.GetComponent<EVP.VehicleController>().speed = 20;
		// Skids on wheels 1 and 3 start no drift; the drift begins only once wheel 2 skids as
		// well.
		car.StartSkid(1);
		car.StartSkid(3);
		Scenes.Run(0.5f);
		Assert.False(controller.msgLabel.gameObject.activeSelf);

		car.StartSkid(2);
		Scenes.Run(2);
		// Two seconds at speed 20 give a 39 m drift, which also becomes the record and starts the
		// screech.
		Assert.Equal("Drift 39 m", controller.msgLabel.text);
		Assert.Equal(39, Controller.GetRecordDrift());
		Assert.Equal("Record Drift", controller.achLabel.text);
		Assert.True(car.screechSource.isPlaying);

		// Ending the skid on wheel 1 ends the drift: the message and screech stop and 30 is paid.
		car.EndSkid(1);
		Scenes.Run(0.02f);
		Assert.False(controller.msgLabel.gameObject.activeSelf || car.screechSource.isPlaying);
		Assert.Equal(30, Cash());
	}

	[Fact]
	public void PauseStopsTimeMutesTheEngineAndIgnoresResetBoostRepairAndCamera()
	{
		car.transform.eulerAngles = new Vector3(0, 0, 90);
		car.GetComponent<EVP.VehicleDamage>().damage = 5;
		AudioSource engine = car.GetComponent<EVP.VehicleAudio>().engineAudio;
		game.clicks.PausePressed();
		Assert.True(Time.timeScale == 0 && controller.pausePanel.activeSelf && engine.mute);

		game.clicks.ResetPressed();
		game.clicks.BoostPressed();
		game.clicks.RepairPressed();
		game.clicks.ChangeCameraAngle();
		// With the time scale at 0, thirty seconds pass without effect, and the presses above were
		// ignored.
		Scenes.Run(30);
		Assert.Equal(90, car.transform.eulerAngles.z);
		Assert.False(car.boostEffects[0].activeSelf || controller.heliControllers[0].gameObject.activeSelf);
		Assert.Equal((5f, 0), (car.GetComponent<EVP.VehicleDamage>().damage, game.camera.view));

		game.clicks.ResumePressed();
		Assert.False(Time.timeScale == 0 || controller.pausePanel.activeSelf || engine.mute);
	}

	[Fact]
	public void QuitSavesTheRunAndAddsItsCashThenLoadsCarSelection()
	{
		// The loot adds 500 to the run, and one second at speed 30 gives about 30 m and a top
		// speed shown as 90.
		Scenes.Enter(feet, game.loot);
		car.GetComponent<EVP.VehicleController>().speed = 30;
		Scenes.Run(1);
		game.clicks.QuitPressed();
		Assert.Equal(Scenes.CarSelection, Application.loadedLevelName);
		Assert.False(GameController.SharedController());
		// The run's 500 is added to both the total and the available money: 20000 + 500.
		Assert.Equal((20500, 20500), (Controller.GetTotalMoney(), Controller.GetAvailableMoney()));
		Assert.Equal(90, Controller.GetRecordSpeed());
		Assert.InRange(Controller.GetTotalDistance(), 29, 31);
	}

	[Fact]
	public void WithButtonsOffTheBKeyBoostsAndEscapeQuits()
	{
		controller.useButtons = false;
		Host.Key(KeyCode.B, true);
		Scenes.Run(0.02f);
		Assert.True(car.boostEffects[0].activeSelf);
		Host.Key(KeyCode.B, false);
		Scenes.Run(0.02f);
		Assert.False(car.boostEffects[0].activeSelf);

		Host.Key(KeyCode.Escape, true);
		Scenes.Run(0.02f);
		Assert.Equal(Scenes.CarSelection, Application.loadedLevelName);
	}

	[Fact]
	public void RepairAlternatesItsClipChangeCameraStepsAndResetSetsTheCarUpright()
	{
		EVP.VehicleDamage damage = car.GetComponent<EVP.VehicleDamage>();
		// The repair source is found among the main camera's children by its first clip.
		AudioSource repair = System.Array.Find(Camera.main.GetComponentsInChildren<AudioSource>(), source => source.clip == controller.repairClips[0]);
		damage.damage = 5;
		game.clicks.RepairPressed();
		Assert.True(damage.damage == 0 && repair.isPlaying);
		game.clicks.RepairPressed();
		// The next repair switches to the other clip, so the two clips alternate.
		Assert.Same(controller.repairClips[1], repair.clip);

		game.clicks.ChangeCameraAngle();
		Assert.Equal(1, game.camera.view);

		car.transform.eulerAngles = new Vector3(30, 45, 90);
		// Reset keeps the heading of 45 and zeroes pitch and roll.
		game.clicks.ResetPressed();
		Assert.Equal(new Vector3(0, 45, 0), car.transform.eulerAngles);
	}

	[Fact]
	public void BoostButtonRaisesTopSpeedAndDriveWithEffectsWhileHeld()
	{
		EVP.VehicleController vehicle = car.GetComponent<EVP.VehicleController>();
		game.clicks.AcceleratorPressed();
		// Four seconds of holding the accelerator reach the normal top speed of 70.
		Scenes.Run(4);
		Assert.Equal(70, vehicle.speed);

		game.clicks.BoostPressed();
		Assert.All(car.boostEffects, effect => Assert.True(effect.activeSelf));
		Scenes.Run(1);
		Assert.Equal(110, vehicle.speed, 1);

		game.clicks.BoostReleased();
		// Releasing boost puts back the normal top speed, drive force and force curve.
		Assert.Equal((70f, 20f, 0.5f), (vehicle.maxSpeedForward, vehicle.maxDriveForce, vehicle.forceCurveShape));
		Assert.All(car.boostEffects, effect => Assert.False(effect.activeSelf));
	}

	/// <summary>
	/// Leaves the ground at 40 m/s with a pedal held; gives the jump the HUD shows.
	/// </summary>
	int Leap(System.Action pedal, float seconds)
	{
		// Speed 40 shows as 120, under the 150 where the speed bonus starts.
		car.GetComponent<EVP.VehicleController>().speed = 40;
		Scenes.Exit(feet, game.ground);
		pedal();
		Scenes.Run(seconds);
		// The message starts "Jump: N m", so the second word is the length.
		return int.Parse(controller.msgLabel.text.Split(' ')[1]);
	}

	/// <summary>
	/// Lets the pedal go and lands at 40 m/s, under the speed bonus.
	/// </summary>
	void Land(System.Action release)
	{
		release();
		// Speed is set again after the flight so the landing frames pay no speed bonus.
		car.GetComponent<EVP.VehicleController>().speed = 40;
		Scenes.Enter(feet, game.ground);
		Scenes.Run(0.04f);
	}
}
