/*
 * Runs one driving session. Start spawns the chosen car under the camera rig, moves it to a stored
 * starting point, hides every other environment and starts two repeating timers: one for ad
 * countdowns and one for helicopter waves. Input comes either from on-screen buttons or from the
 * keyboard. Button presses set flags that Update ramps into the values exposed as ForwardValue,
 * BackValue and SteerValue. The public methods take jumps, drifts, speed and distance, update
 * labels, check records through Controller and pay cash through AddEarnedCash. Session totals go
 * back to Controller only when RestartGame or QuitGame leaves the scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Game controller.
/// </summary>
public class GameController : MonoBehaviour
{
	#region Delegates
	/// <summary>
	/// Parameterless signature shared by the TurnOnLights and TurnOffLights events.
	/// </summary>
	public delegate void LightsDelegate ();
	#endregion
	#region Public Fields
	/// <summary>
	/// Chooses between the button-driven input path in Update and the keyboard path; Start forces
	/// it on for Android and iOS builds.
	/// </summary>
	public bool useButtons;

	/// <summary>
	/// Parent of the spawned car, which SetupPlayer places at local offset (0, -3.5, 0).
	/// </summary>
	public Transform playerCameraCombo;
	public GameObject pausePanel;
	/// <summary>
	/// Start reparents it onto the car and raises it to local y 2, so ShowExplosion plays it on the
	/// player's car, also when a falling helicopter hits the ground.
	/// </summary>
	public GameObject explosionEffect;

	/// <summary>
	/// Indexed by Controller.GetStartingPoint(); each entry needs a StartingPoint component whose
	/// parentEnv is one of allEnvs.
	/// </summary>
	public Transform[] startingPoints;

	public Text msgLabel;
	public Text achLabel;
	public Text totalDistanceLabel;
	public Text speedLabel;
	public Text cashLabel;
	public Text bonusCashLabel;
	public Text adShowLabel;
	public Text heliLabel;

	public Transform shadows;

	/// <summary>
	/// CheckForHeliActivation reads the last character of the active environment's name as the
	/// number that picks a HeliController.
	/// </summary>
	public GameObject[] allEnvs;

	public AudioClip recordJumpClip;
	public AudioClip recordDriftClip;
	public AudioClip speedBonusClip;
	public AudioClip doubleSpeedBonusClip;
	public AudioClip bigJumpClip;
	public AudioClip helicopterHitClip;
	public AudioClip frontFlipClip;
	public AudioClip backFlipClip;
	/// <summary>
	/// Entry 0 is the initial clip; RepairCar picks one by Controller.GetRepairClipIndex() on every
	/// repair.
	/// </summary>
	public AudioClip[] repairClips;

	/// <summary>
	/// Delay before the first CheckForHeliActivation call; the next field is the repeat interval
	/// after it.
	/// </summary>
	public float firstHeliShowTimeInSeconds;
	public float otherHeliShowTimeInSeconds;

	/// <summary>
	/// Ordered by environment number: environment n uses index n - 1.
	/// </summary>
	public HeliController[] heliControllers;
	#endregion
	#region Private Fields
	/// <summary>
	/// Set by the first GameController to wake and cleared in OnDestroy, so each loaded scene
	/// registers its own.
	/// </summary>
	private static GameController sharedInstance;
	private Player player;

	/// <summary>
	/// Serves as both the delay before the first ad check and the interval between checks; Start
	/// reads it once.
	/// </summary>
	public float adShowTimeInSeconds = 165;

	/// <summary>
	/// On the button path it ranges from -1 to 1: positive is throttle, negative is brake or
	/// reverse; ForwardValue and BackValue split it.
	/// </summary>
	private float forwardValue;
	private float steerValue;
	/// <summary>
	/// Kilometres travelled this session, accumulated by UpdateDistance.
	/// </summary>
	private float distance;

	private bool isAccelerating;
	private bool isReversing;

	private bool isSteeringLeft;
	private bool isSteeringRight;
	
	/// <summary>
	/// Each record notification plays at most once until ResetJumpNotification or
	/// ResetDriftNotification clears its flag, even if the record is beaten again.
	/// </summary>
	private bool hasShownRecordJumpNotification;
	private bool hasShownRecordDriftNotification;

	private bool isPaused;

	/// <summary>
	/// A bonus is paid only while its flag is true, and paying clears the flag, so each bonus fires
	/// once per run-up; UpdateSpeed and HideMessageLabel re-arm them.
	/// </summary>
	private bool canAwardSpeedBonus;
	private bool canAwardDoubleSpeedBonus;
	private bool canAwardBigJumpBonus;
	private bool canAwardJumpBonus;

	/// <summary>
	/// Counts blink steps of the achievement label; ShowLabel stops at five.
	/// </summary>
	private int achLabelShowCount;
	
	private int earnedCash = -1;
	private int totalEarnedCash;
	private int maxSpeed;
	private int totalJumpDistance;
	private int totalDriftDistance;
	/// <summary>
	/// -1 means no pending jump or drift; HideMessageLabel pays for a pending one and sets it back
	/// to -1.
	/// </summary>
	private int lastJumpDistance;
	private int lastDriftDistance;

	public float minPlayerYPos = -37.1294f;
	public float minPlayerYPosAllowed = -40f;

	/// <summary>
	/// Seconds left in the ad countdown, and remaining flashes of the heli label.
	/// </summary>
	private int adShowCounter;
	private int heliShowCounter;

	/// <summary>
	/// Flip counts captured from the player at the last jump report; HideMessageLabel reads them
	/// again to choose the flip bonus.
	/// </summary>
	private int frontFlips;
	private int backwardFlips;

	/// <summary>
	/// GetAudioSource adds each source to the main camera in Start; repairSource and flipSource
	/// change clip before each play.
	/// </summary>
	private AudioSource recordJumpSource;
	private AudioSource recordDriftSource;
	private AudioSource repairSource;
	private AudioSource speedBonusSource;
	private AudioSource doubleSpeedBonusSource;
	private AudioSource bigJumpSource;
	private AudioSource helicopterSource;
	private AudioSource flipSource;
	#endregion
	#region Unity Methods
	void Awake ()
	{
		// Only the first instance registers; a second controller in the same scene is reachable
		// only by direct reference.
		if (sharedInstance == null) {
			sharedInstance = this;
		}
	}

	#region Use this for initialization
	void Start ()
	{	
		// Called first; SetupPlayer and SetStartingPoint then read Controller.carNumber and
		// Controller.GetStartingPoint().
		Controller.Init ();

		// SetupPlayer must come before SetStartingPoint and the explosion setup, because both use
		// the player field it assigns.
		SetupPlayer ();
		SetStartingPoint ();
		
		explosionEffect.transform.position = player.transform.position;
		explosionEffect.transform.parent = player.transform;
		// Keeps the car-relative x and z and lifts the effect to 2 units above the car.
		explosionEffect.transform.localPosition = new Vector3 (explosionEffect.transform.localPosition.x, 2, explosionEffect.transform.localPosition.z);
		
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			useButtons = true;
		}

		forwardValue = 0;
		
		msgLabel.gameObject.SetActive (false);
		achLabel.gameObject.SetActive (false);
		
		hasShownRecordJumpNotification = false;
		hasShownRecordDriftNotification = false;
		
		canAwardSpeedBonus = true;
		canAwardDoubleSpeedBonus = true;
		canAwardBigJumpBonus = true;
		canAwardJumpBonus = true;
		
		achLabelShowCount = 0;

		// All sources are created here and played later, so this must happen before any jump,
		// drift, speed or helicopter event can play one.
		recordJumpSource = GetAudioSource (recordJumpClip);
		recordDriftSource = GetAudioSource (recordDriftClip);
		repairSource = GetAudioSource (repairClips [0]);
		bigJumpSource = GetAudioSource (bigJumpClip);
		speedBonusSource = GetAudioSource (speedBonusClip);
		doubleSpeedBonusSource = GetAudioSource (doubleSpeedBonusClip);
		helicopterSource = GetAudioSource (helicopterHitClip);
		flipSource = GetAudioSource (frontFlipClip);
		
		bonusCashLabel.gameObject.SetActive (false);
		heliLabel.gameObject.SetActive (false);
		adShowLabel.gameObject.SetActive (false);
		
		totalEarnedCash = 0;
		distance = 0;
		maxSpeed = 0;
		totalJumpDistance = 0;
		totalDriftDistance = 0;
		lastJumpDistance = -1;
		lastDriftDistance = -1;
		
		isPaused = false;
		
		// Shows the starting $ 0 on the cash label.
		UpdateMoney ();
		
		// Creates the NotificationsController prefab only when no object tagged NotController
		// exists, so returning to this scene does not add a second one.
		if (!GameObject.FindGameObjectWithTag ("NotController")) {
			Instantiate (Resources.Load ("NotificationsController"));	
		}

		#region Call ad method after some time
		// Invoke timers run on scaled time, so while PauseGame holds Time.timeScale at 0 neither
		// repeating check nor the countdowns they start advance.
		InvokeRepeating ("CheckForAds", adShowTimeInSeconds, adShowTimeInSeconds);
		#endregion

		#region Call heli activation methods after some time
		InvokeRepeating ("CheckForHeliActivation", firstHeliShowTimeInSeconds, otherHeliShowTimeInSeconds);
		#endregion
	}
	#endregion

	#region Update is called once per frame
	void Update ()
	{
		// Button path: a held pedal moves forwardValue at 5 units per second, so full throttle
		// from rest takes 0.2 s.
		if (useButtons) {
			
			int accValue = 5;
			float forwardMinClamp = 0;
			float forwardMaxClamp = 0;
			
			if (isAccelerating) {
				forwardValue += Time.deltaTime * accValue;
				forwardMinClamp = 0;
				forwardMaxClamp = 1;
				
				player.CheckForForwardFlip ();
			} else if (isReversing) {
				forwardValue -= Time.deltaTime * accValue;
				forwardMinClamp = -1;
				forwardMaxClamp = 0;
				
				player.CheckForBackwardFlip ();
			}
			
			// With neither pedal held both bounds stay 0 and forwardValue snaps to 0. Holding
			// accelerate clamps it to [0, 1] and holding brake to [-1, 0]; brake counts only when
			// accelerate is not held.
			forwardValue = Mathf.Clamp (forwardValue, forwardMinClamp, forwardMaxClamp);
			
			// Left wins when both are held, and releasing both recentres steering at once. A held
			// button ramps from the current value, e.g. pressing left while right is still held
			// moves it from 1 to -1 over 0.4 s.
			if (isSteeringLeft) {
				steerValue -= Time.deltaTime * accValue;
			} else if (isSteeringRight) {
				steerValue += Time.deltaTime * accValue;
			} else {
				steerValue = 0;
			}
			steerValue = Mathf.Clamp (steerValue, -1, 1);
		} else {
			
			// Keyboard path: only boost is handled here, on the B key.
			if (Input.GetKeyDown (KeyCode.B)) {
				BoostStarted ();
			}
			
			if (Input.GetKeyUp (KeyCode.B)) {
				BoostEnded ();
			}
		}
		
		// Escape quits to car selection on both input paths, saving stats first.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			QuitGame ();
		}
	}
	#endregion

	#region OnDestroy method is called when this gameObject is destroyed 
	void OnDestroy ()
	{
		// Stops the repeating ad and heli checks and any pending label timers before the static
		// reference is cleared.
		CancelInvoke ();

		Destroy (sharedInstance);
		sharedInstance = null;
	}
	#endregion
	#endregion
	#region Private Methods
	/// <summary>
	/// The method is invoked to check ad availability after some time
	/// </summary>
	void CheckForAds ()
	{
		// Starts a five-second on-screen countdown that ShowAdLabel and DecreaseCounter drive once
		// per second until the interstitial shows; with none available this interval passes
		// without a countdown.
		if (AdManager.IsInterstitialAvailable ()) {
			adShowCounter = 5;
			ShowAdLabel ();
		}
	}

	/// <summary>
	/// The method is invoked to activate heli after some time(depend upon current environment)
	/// </summary>
	void CheckForHeliActivation ()
	{
		// Finds the first active environment; SetStartingPoint leaves only the starting point's
		// environment active.
		int envNumber = 0;
		string envName = string.Empty;
		for (int i = 0; i < allEnvs.Length; i++) {
			if (allEnvs [i].activeSelf) {
				envName = allEnvs [i].name;
				break;
			}
		}
		
		// The last character of the name is the environment number, e.g. a name ending in 2
		// selects heliControllers[1].
		int.TryParse (envName.Substring (envName.Length - 1), out envNumber);
		
		if (heliControllers.Length >= envNumber) {
			heliControllers [envNumber - 1].Activate ();
			print ("activate helis for env " + envNumber);	
			
			heliLabel.text = "Helicopters";
			heliLabel.gameObject.SetActive (true);
			// The label then blinks every 0.5 s through HideHeliLabel and ShowHeliCounter. A
			// counter of 4 makes ShowHeliCounter run five times, the last of which hides the label
			// for good; the text stays "Helicopters" throughout.
			heliShowCounter = 4;
			Invoke ("HideHeliLabel", 0.5f);
		}
	}

	/// <summary>
	/// The method hides the heli label.
	/// </summary>
	void HideHeliLabel ()
	{
		heliLabel.gameObject.SetActive (false);
		Invoke ("ShowHeliCounter", 0.5f);
	}
	
	/// <summary>
	/// The method show heli's appearance counter.
	/// </summary>
	void ShowHeliCounter ()
	{
		heliLabel.gameObject.SetActive (true);
		heliShowCounter--;
		if (heliShowCounter >= 0) {
			Invoke ("HideHeliLabel", 0.5f);
		} else {
			heliLabel.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Shows the ad label.
	/// </summary>
	void ShowAdLabel ()
	{
		// The text is rebuilt each second from adShowCounter, reading 5, 4, 3, 2, 1.
		adShowLabel.text = "Ad will be shown in\n" + adShowCounter + " seconds";
		if (!adShowLabel.gameObject.activeSelf) {
			adShowLabel.gameObject.SetActive (true);
		}
		Invoke ("DecreaseCounter", 1f);
	}
	
	/// <summary>
	/// The method decreases ad show counter
	/// </summary>
	void DecreaseCounter ()
	{
		// When the decrement reaches 0 the interstitial is requested instead of another label
		// update, so the ad follows five one-second ticks.
		adShowCounter--;
		if (adShowCounter > 0) {
			ShowAdLabel ();
		} else {
			AdManager.duringGamePlayAd = true;
			AdManager.ShowInterstial (false);
			adShowLabel.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Sets the starting point.
	/// </summary>
	void SetStartingPoint ()
	{
		int stPointIndex = Controller.GetStartingPoint ();
		
		// Only the position is set; the car keeps the rotation SetupPlayer gave it.
		player.transform.position = startingPoints [stPointIndex].position;
		
		for (int i = 0; i < allEnvs.Length; i++) {
			// Every environment other than the starting point's parentEnv is deactivated; the
			// parentEnv itself is left as it was.
			if (startingPoints [stPointIndex].GetComponent<StartingPoint> ().parentEnv != allEnvs [i]) {
				allEnvs [i].SetActive (false);
			}
		}
	}

	/// <summary>
	/// Sets up player
	/// </summary>
	void SetupPlayer ()
	{
		// The prefab path comes from Controller.carNumber, e.g. 7 loads Cars/Car_7.
		GameObject playerObj = Instantiate (Resources.Load ("Cars/Car_" + Controller.carNumber)) as GameObject;
		player = playerObj.GetComponent<Player> ();
		
		Camera.main.GetComponent<EVP.VehicleCameraController> ().target = playerObj.transform;
		// The camera controller stays disabled while the car is reparented and the camera shifted
		// 3 units back, then is re-enabled.
		Camera.main.GetComponent<EVP.VehicleCameraController> ().enabled = false;
		
		playerObj.transform.parent = playerCameraCombo;
		playerObj.transform.localPosition = new Vector3 (0, -3.5f, 0);
		playerObj.transform.localScale = Vector3.one;
		playerObj.transform.localEulerAngles = new Vector3 (0, 0, 0);
		
		Camera.main.transform.localPosition -= new Vector3 (0, 0, 3);
		
		Camera.main.GetComponent<EVP.VehicleCameraController> ().enabled = true;
		
		int dist = 6;
		int height = 2;
		
		string carName = playerObj.name;
		carName = carName.Replace ("(Clone)", string.Empty);
		
		// Takes the last two characters of the name without (Clone). Car_19 gives 19, so dist 10
		// and height 4; Car_5 gives "_5", which fails to parse and keeps the defaults 6 and 2.
		string numPart = carName.Substring (carName.Length - 2);
		
		int carNum = 0;
		int.TryParse (numPart, out carNum);
		if (carNum == 19) {
			dist = 10;
			height = 4;
		} else if (carNum == 21 || carNum == 22 || carNum == 23) {
			height = 3;
		}
		
		Camera.main.GetComponent<EVP.VehicleCameraController> ().smoothFollowSettings.distance = dist;
		Camera.main.GetComponent<EVP.VehicleCameraController> ().smoothFollowSettings.height = height;
	}

	/// <summary>
	/// Shows the record jump notification.
	/// </summary>
	void ShowRecordJumpNotification ()
	{
		ShowAchNotification ("Record Jump", recordJumpSource);
	}
	
	/// <summary>
	/// Shows the achievement label
	/// </summary>
	IEnumerator ShowLabel (bool show)
	{
		// Each step waits 0.25 s, sets the visibility and queues the opposite state.
		// ShowAchNotification starts with false, so the label goes off, on, off, on and is forced
		// off on the fifth step, about 1.25 s after it appeared.
		yield return new WaitForSeconds (0.25f);
		achLabel.gameObject.SetActive (show);
		
		achLabelShowCount++;
		if (achLabelShowCount >= 5) {
			achLabelShowCount = 0;
			achLabel.gameObject.SetActive (false);
		} else {
			CallLabelAgain (!show);
		}
	}
	
	void CallLabelAgain (bool show)
	{
		StartCoroutine (ShowLabel (show));
	}

	/// <summary>
	/// Shows the record drift notification.
	/// </summary>
	void ShowRecordDriftNotification ()
	{
		ShowAchNotification ("Record Drift", recordDriftSource);
	}

	/// <summary>
	/// Shows the ach notification.
	/// </summary>
	/// <param name="text">Text.</param>
	void ShowAchNotification (string text, AudioSource source)
	{
		achLabel.text = text;
		achLabel.gameObject.SetActive (true);
		source.Play ();
		
		StartCoroutine (ShowLabel (false));
	}

	/// <summary>
	/// Hides the bonus cash label
	/// </summary>
	void HideBonusCash ()
	{
		bonusCashLabel.gameObject.SetActive (false);
	}
	
	/// <summary>
	/// Awards the speed bonus.
	/// </summary>
	void AwardSpeedBonus ()
	{
		AddEarnedCash (100, "Speed Bonus");
		speedBonusSource.Play ();
	}
	
	/// <summary>
	/// Awards the double speed bonus.
	/// </summary>
	void AwardDoubleSpeedBonus ()
	{
		AddEarnedCash (200, "Double Speed Bonus");
		doubleSpeedBonusSource.Play ();
	}

	/// <summary>
	/// Updates overall stats.
	/// </summary>
	void UpdateStats ()
	{
		// Only a higher top speed replaces the stored record.
		int prevRecordSpeed = Controller.GetRecordSpeed ();
		if (maxSpeed > prevRecordSpeed) {
			Controller.UpdateRecordSpeed (maxSpeed);
		}

		// Converts kilometres to whole metres by truncation, e.g. 2.3456 km becomes 2345.
		int dist = (int)(distance * 1000);
		Controller.UpdateTotalDistance (dist);
		
		// The jump and drift totals include only distances already settled by HideMessageLabel.
		Controller.UpdateTotalJump (totalJumpDistance);
		Controller.UpdateTotalDrift (totalDriftDistance);

		Controller.UpdateMoney (totalEarnedCash);
	}
	
	/// <summary>
	/// Gets the audio source from audio clip
	/// </summary>
	/// <returns>AudioSource</returns>
	/// <param name="clip">AudioClip.</param>
	AudioSource GetAudioSource (AudioClip clip)
	{
		// Each call adds a new AudioSource component to the main camera object, so the eight
		// sources from Start sit on one object and can overlap.
		AudioSource source = Camera.main.gameObject.AddComponent<AudioSource> ();
		source.clip = clip;
		source.rolloffMode = AudioRolloffMode.Linear;
		source.volume = 1;
		source.playOnAwake = false;
		source.loop = false;
		
		return source;
	}
	#endregion
	#region Public Methods
	/// <summary>
	/// Gets the shared controller instance.
	/// </summary>
	/// <returns>GameController instance.</returns>
	public static GameController SharedController ()
	{
		// Returns null before the first Awake and after OnDestroy; GamePlayClickHandler and
		// Helicopter call through it.
		return sharedInstance;
	}
	
	/// <summary>
	/// Accelerators the pressed.
	/// </summary>
	public void AcceleratorPressed ()
	{
		// Starts the throttle ramp from 0, dropping any negative value left from braking.
		forwardValue = 0;
		isAccelerating = true;
		player.SetAccelerationShader ();
	}
	
	/// <summary>
	/// Accceleration released.
	/// </summary>
	public void AccleratorReleased ()
	{
		isAccelerating = false;
	}
	
	/// <summary>
	/// Brakes pressed.
	/// </summary>
	public void BrakePressed ()
	{
		// Likewise starts the brake ramp from 0.
		forwardValue = 0;
		isReversing = true;
		player.SetBrakeShader ();
	}
	
	/// <summary>
	/// Brakes released.
	/// </summary>
	public void BrakeReleased ()
	{
		isReversing = false;
		player.SetAccelerationShader ();
	}
	
	/// <summary>
	/// Lefts pressed.
	/// </summary>
	public void LeftPressed ()
	{
		isSteeringLeft = true;
	}
	
	/// <summary>
	/// Lefts released.
	/// </summary>
	public void LeftReleased ()
	{
		isSteeringLeft = false;
	}
	
	/// <summary>
	/// Rights pressed.
	/// </summary>
	public void RightPressed ()
	{
		isSteeringRight = true;
	}
	
	/// <summary>
	/// Rights released.
	/// </summary>
	public void RightReleased ()
	{
		isSteeringRight = false;
	}
	
	/// <summary>
	/// rotates the car straight when upside down
	/// </summary>
	public void ResetPressed ()
	{
		// Reset, boost, repair and camera change are all ignored while paused.
		if (isPaused) {
			return;
		}
		
		player.GetComponent<EVP.VehicleStandardInput> ().ResetVehicle ();
	}
	
	/// <summary>
	/// Jumps the distance.
	/// </summary>
	/// <param name="jumpDistance">Jump distance.</param>
	public void UpdateJumpDistance (int jumpDistance)
	{
		if (!msgLabel.gameObject.activeSelf) {
			msgLabel.gameObject.SetActive (true);
		}
		
		msgLabel.text = "Jump: " + jumpDistance + " m";
		lastJumpDistance = jumpDistance;
		
		// Forward flips take precedence, so backward flips are listed only when the forward count
		// is 0; each report replaces the label text.
		frontFlips = player.ForwardFlipCount;
		backwardFlips = player.BackwardFlipCount;
		if (frontFlips > 0) {
			string flipText = "Flips";
			if (frontFlips == 1) {
				flipText = "Flip";
			}
			msgLabel.text += " +\n" + frontFlips + " Forward " + flipText;
		} else if (backwardFlips > 0) {
			string flipText = "Flips";
			if (backwardFlips == 1) {
				flipText = "Flip";
			}
			msgLabel.text += " +\n" + backwardFlips + " Backward " + flipText;
		}
		
		int prevRecordJump = Controller.GetRecordJump ();
		
		// The record is saved at once, but the notification plays only for the first record until
		// ResetJumpNotification.
		if (jumpDistance > prevRecordJump) {
			Controller.UpdateRecordJump (jumpDistance);
			
			if (!hasShownRecordJumpNotification) {
				achLabelShowCount = 0;
				hasShownRecordJumpNotification = true;
				
				ShowRecordJumpNotification ();
			}
		}
		
		// Both tiers can pay on one jump: 160 m pays 100, then 50, and the bonus label ends on the
		// Jump Bonus entry. Both tiers play bigJumpSource.
		if (jumpDistance >= 150) {
			if (canAwardBigJumpBonus) {
				canAwardBigJumpBonus = false;

				AddEarnedCash (100, "Big Jump Bonus");			
				bigJumpSource.Play ();
			}
		} 
		
		if (jumpDistance >= 100) {
			if (canAwardJumpBonus) {
				canAwardJumpBonus = false;

				AddEarnedCash (50, "Jump Bonus");
				bigJumpSource.Play ();
			}
		}
	}
	
	/// <summary>
	/// shows drift message
	/// </summary>
	/// <param name="driftDistance">Drift distance.</param>
	public void ShowDriftMessage (int driftDistance)
	{
		if (!msgLabel.gameObject.activeSelf) {
			msgLabel.gameObject.SetActive (true);
		}
		
		// Drift text replaces whatever jump text the label held.
		msgLabel.text = "Drift " + driftDistance + " m";
		lastDriftDistance = driftDistance;
		
		int prevRecordDrift = Controller.GetRecordDrift ();
		// Must be strictly greater than the stored record; an equal distance does not count.
		if (prevRecordDrift < driftDistance) {
			Controller.UpdateRecordDrift (driftDistance);
			
			if (!hasShownRecordDriftNotification) {
				hasShownRecordDriftNotification = true;
				ShowRecordDriftNotification ();
			}
		}
	}
	
	/// <summary>
	/// Hides message label.
	/// </summary>
	public void HideMessageLabel ()
	{
		// Settling happens only while the label is visible, so repeated calls pay once.
		if (msgLabel.gameObject.activeSelf) {
			msgLabel.gameObject.SetActive (false);
			
			if (lastJumpDistance != -1) {
				totalJumpDistance += lastJumpDistance;
				
				// Integer division drops the last digit: a 137 m jump pays 13 * 4 = 52. The flip
				// tier is checked from 5 down, so 3 forward flips add 200, for 252 in total.
				int cashToBeAwarded = lastJumpDistance / 10 * 4;
				int flipBonus = 0;
				if (frontFlips >= 5 || backwardFlips >= 5) {
					flipBonus = 1000;
				} else if (frontFlips == 4 || backwardFlips == 4) {
					flipBonus = 400;
				} else if (frontFlips == 3 || backwardFlips == 3) {
					flipBonus = 200;
				} else if (frontFlips == 2 || backwardFlips == 2) {
					flipBonus = 100;
				} else if (frontFlips == 1 || backwardFlips == 1) {
					flipBonus = 50;
				}
				AddEarnedCash (cashToBeAwarded + flipBonus, string.Empty);
				
				lastJumpDistance = -1;
			}
			
			if (lastDriftDistance != -1) {
				totalDriftDistance += lastDriftDistance;
				// Drift pays whole tens, e.g. 137 m pays 130.
				AddEarnedCash (lastDriftDistance / 10 * 10, string.Empty);
				
				lastDriftDistance = -1;
			}
			
			// Re-arms the jump bonuses for the next jump.
			canAwardBigJumpBonus = true;
			canAwardJumpBonus = true;
		}
	}
	
	/// <summary>
	/// resets jump notification
	/// </summary>
	public void ResetJumpNotification ()
	{
		hasShownRecordJumpNotification = false;
	}
	
	/// <summary>
	/// Resets the drift notification.
	/// </summary>
	public void ResetDriftNotification ()
	{
		hasShownRecordDriftNotification = false;
	}
	
	/// <summary>
	/// Adds the earned cash
	/// </summary>
	/// <param name="val">Value</param>
	/// <param name="desc">Description</param>
	public void AddEarnedCash (int val, string desc = "")
	{
		// Zero or negative amounts are ignored, so a short jump with no flips, e.g. 8 m paying 0,
		// shows no bonus label.
		if (val > 0) {
			totalEarnedCash += val;

			UpdateMoney ();
			UpdateBonusCash (val, desc);
		}
	}
	
	/// <summary>
	/// Boosts button pressed.
	/// </summary>
	public void BoostStarted ()
	{
		if (isPaused) {
			return;
		}
		
		player.StartBoost ();
	}
	
	/// <summary>
	/// Boosts button released.
	/// </summary>
	public void BoostEnded ()
	{
		if (isPaused) {
			return;
		}
		
		player.EndBoost ();
	}
	
	/// <summary>
	/// The method is invoked when lights button is pressed
	/// </summary>
	public void LightsOn ()
	{
		print ("lightsOn");

		// The event is null when nothing has subscribed, hence the check; subscribers hear it
		// before the player's own lights change.
		if (TurnOnLights != null) {
			TurnOnLights ();
		}
		player.TurnOnLights ();
	}
	
	/// <summary>
	/// Lights button released.
	/// </summary>
	public void LightsOff ()
	{
		print ("lights off");
		
		if (TurnOffLights != null) {
			TurnOffLights ();
		}
		player.TurnOffLights ();
	}
	
	/// <summary>
	/// Repairs the car.
	/// </summary>
	public void RepairCar ()
	{
		if (isPaused) {
			return;
		}
		
		player.GetComponent<EVP.VehicleDamage> ().Repair ();
		
		// The clip is chosen anew on every repair, and the index from
		// Controller.GetRepairClipIndex() must stay within repairClips.
		repairSource.clip = repairClips [Controller.GetRepairClipIndex ()];
		repairSource.Play ();
	}
	
	/// <summary>
	/// Changes the camera angle.
	/// </summary>
	public void ChangeCamera ()
	{
		if (isPaused) {
			return;
		}
		
		Camera.main.gameObject.GetComponent<EVP.VehicleCameraController> ().ChangeCamera ();
	}
	
	/// <summary>
	/// Pauses the game if pause is true, else resumes it.
	/// </summary>
	/// <param name="pause">If set to <c>true</c> pause.</param>
	public void PauseGame (bool pause)
	{
		if (pause) {
			// The exact timeScale checks make repeated pause or resume presses do nothing.
			if (Time.timeScale == 1f) {
				Time.timeScale = 0f;
				isPaused = true;
				pausePanel.SetActive (true);
				
				player.MuteEngineSound (true);
			}
		} else {
			if (Time.timeScale == 0f) {
				Time.timeScale = 1f;
				isPaused = false;
				pausePanel.SetActive (false);
			
				player.MuteEngineSound (false);
			}
		}
	}
	
	/// <summary>
	/// Restarts the game.
	/// </summary>
	public void RestartGame ()
	{			
		UpdateStats ();
		
		// Time.timeScale is global and survives scene loads, so it is set back to 1 before
		// reloading in case the game was paused.
		Time.timeScale = 1f;
		Application.LoadLevel (Application.loadedLevelName);
	}
	
	/// <summary>
	/// Quits the game.
	/// </summary>
	public void QuitGame ()
	{			
		UpdateStats ();
		
		Time.timeScale = 1f;
		
		Resources.UnloadUnusedAssets ();
		Application.LoadLevel ("CarSelectionScene");
	}
	
	/// <summary>
	/// Gets the forward value.
	/// </summary>
	/// <value>The forward value.</value>
	public float ForwardValue {
		get {
			// Only the throttle half of forwardValue: -0.4 reads as 0 here.
			return Mathf.Clamp (forwardValue, 0, 1);
		}
	}
	
	/// <summary>
	/// Gets the value of reverse button i.e. brake button. 
	/// </summary>
	/// <value>The forward value.</value>
	public float BackValue {
		get {
			// Brake half mirrored to positive: forwardValue -0.4 gives 0.4, and any positive value
			// gives 0.
			float val = Mathf.Clamp (forwardValue, -1, 0);
			val *= -1;
			return val;
		}
	}
	
	/// <summary>
	/// Updates the money.
	/// </summary>
	public void UpdateMoney ()
	{
		cashLabel.text = "$ " + totalEarnedCash;
	}
	
	/// <summary>
	/// Updates the distance traveled
	/// </summary>
	/// <param name="val">Distance covered in this update</param>
	public void UpdateDistance (float val)
	{
		// val is in metres per call, so 250 adds 0.25 km, shown with one decimal.
		distance += val / 1000f;
		totalDistanceLabel.text = distance.ToString ("F1") + " km";
	}

	/// <summary>
	/// Updates the speed.
	/// </summary>
	/// <param name="val">Current speed of car</param>
	public void UpdateSpeed (int val)
	{
		speedLabel.text = val + " km/h";
		
		if (val > maxSpeed) {
			maxSpeed = val;
		}
		
		// Speed bonuses: 180 pays 100, and because of the else-if the 250 tier pays 200 only on a
		// later call after the first flag is spent, e.g. 200 then 260 pays 100 then 200. Both
		// flags re-arm only once speed drops below 150.
		if (val >= 180 && canAwardSpeedBonus) {
			canAwardSpeedBonus = false;
			AwardSpeedBonus ();
		} else if (val >= 250 && canAwardDoubleSpeedBonus) {
			canAwardDoubleSpeedBonus = false;
			AwardDoubleSpeedBonus ();
		}
		
		if (val < 150 && !canAwardSpeedBonus) {
			canAwardSpeedBonus = true;
		}
		
		if (val < 150 && !canAwardDoubleSpeedBonus) {
			canAwardDoubleSpeedBonus = true;
		}
	}
	
	/// <summary>
	/// Updates the bonus cash
	/// </summary>
	/// <param name="val">current bonus.</param>
	public void UpdateBonusCash (int val, string desc)
	{
		bonusCashLabel.text = "+$ " + val;
		if (!desc.Equals (string.Empty)) {
			bonusCashLabel.text += "\n" + desc;
		}
		bonusCashLabel.gameObject.SetActive (true);
		
		// Cancelling first restarts the one-second hide timer, so each new bonus stays up a full
		// second.
		CancelInvoke ("HideBonusCash");
		Invoke ("HideBonusCash", 1f);
	}
	
	/// <summary>
	/// The method shows the explosion.
	/// </summary>
	public void ShowExplosion ()
	{
		// Turning it off first means a repeat call while it is still showing hands an inactive
		// effect to Activate.
		if (explosionEffect.activeSelf) {
			explosionEffect.SetActive (false);
		}
		explosionEffect.GetComponent<CFX_AutoDestructShuriken> ().Activate ();
	}
	
	/// <summary>
	/// Plays the helicopter hit sound.
	/// </summary>
	public void PlayHelicopterHitSound ()
	{
		helicopterSource.Play ();
	}
	
	/// <summary>
	/// Plays the flip sound.
	/// </summary>
	/// <param name="isFront">If set to <c>true</c> is front.</param>
	public void PlayFlipSound (bool isFront)
	{
		if (isFront) {
			flipSource.clip = frontFlipClip;
		} else {
			flipSource.clip = backFlipClip;
		}
		flipSource.Play ();	
	}
	#endregion
	#region Public Properties
	/// <summary>
	/// Gets the value of steering which is used to steer the car
	/// </summary>
	/// <value>The steer value.</value>
	public float SteerValue {
		get {
			return steerValue;
		}
	}
	
	/// <summary>
	/// Gets the player
	/// </summary>
	/// <value>The player.</value>
	public Player Player {
		get {
			return player;
		}
	}
	#endregion

	/// <summary>
	/// Raised by LightsOn before the player's lights are turned on.
	/// </summary>
	public event LightsDelegate TurnOnLights;

	/// <summary>
	/// Raised by LightsOff before the player's lights are turned off.
	/// </summary>
	public event LightsDelegate TurnOffLights;
}
