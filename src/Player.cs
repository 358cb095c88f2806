/*
 * Tracks the player car's driving state each frame and reports it to the shared GameController:
 * speed, distance covered, drift distance with tyre-screech audio, and jump distance while
 * airborne. Ground contact comes from a counter that LandingTrigger raises and lowers. When the
 * counter reaches zero the car is treated as airborne, and a positive count ends the jump and
 * resets the flip state. Skid state arrives per wheel through StartSkid and EndSkid, and flips are
 * counted when the flip checks are called while airborne. It also handles boost, lights,
 * tail-light texture and engine mute.
 */
using UnityEngine;
using EVP;

public class Player : MonoBehaviour {
	
	public GameObject[] boostEffects;
	public GameObject lights;
	public MeshRenderer tailLightsRenderer;
	public Texture normalTexture;
	public Texture brakeTexture;
	public AudioSource screechSource;
	public int tailLightsRendererMatIndex;

	private Transform myTransform;
	/// <summary>
	/// Number of ground or water trigger volumes the landing trigger is currently inside; zero
	/// means the car is airborne.
	/// </summary>
	private int onGroundCount;
	private int forwardFlipCount;
	private int backwardFlipCount;
	private bool isInAir;
	private bool isWheel1Skidding;
	private bool isWheel2Skidding;
	private bool isWheel3Skidding;
	private bool isWheel4Skidding;
	private bool isAccShader;
	private float inAirTime;
	/// <summary>
	/// Rotation counted since the last recorded flip, advanced by a per-call step. Forward counts
	/// up from 0 and backward counts down from 360, and a step of -1 means it must be measured
	/// again on the next call.
	/// </summary>
	private float forwardAngle;
	private float forwardAngleDiff;
	private float backwardAngle;
	private float backwardAngleDiff;
	/// <summary>
	/// Vehicle settings saved by StartBoost and written back by EndBoost.
	/// </summary>
	private float originalMaxSpeedForward;
	private float originalForceCurveShape;
	private float originalMaxDriveForce;
	private float currentSpeed;
	private Vector3 jumpStartPos;
	/// <summary>
	/// Vector3.zero stands for no drift in progress; jumpStartPos follows the same rule for jumps.
	/// </summary>
	private Vector3 driftStartPos;
	private Vector3 myLastPos;
	private int halfFlipCount;
	private VehicleController vehicleController;

	// Use this for initialization
	void Start () {
		this.myTransform = this.transform;
		this.vehicleController = this.GetComponent<VehicleController>();

		this.ResetValues();
		this.isWheel1Skidding = false;
		this.isWheel2Skidding = false;
		this.isWheel3Skidding = false;
		this.isWheel4Skidding = false;
		this.isAccShader = false;
		this.driftStartPos = Vector3.zero;
		this.myLastPos = this.myTransform.position;

		// Every light component starts disabled and forced to per-pixel rendering, and then
		// TurnOffLights hides the whole lights object.
		Light[] lightObjs = this.lights.GetComponentsInChildren<Light>();

		for(int i = 0; i < lightObjs.Length; ++i)
		{
			lightObjs[i].enabled = false;
			lightObjs[i].renderMode = LightRenderMode.ForcePixel;
		}

		this.TurnOffLights();
		// isAccShader was just set to false, so this call applies the normal tail-light texture.
		this.SetAccelerationShader();
	}

	void Update()
	{
		bool isSkidding = this.IsSkidding();

		if(this.isInAir)
		{
			this.inAirTime += Time.deltaTime;
			// Jump distance is only measured after half a second in the air, so brief airborne
			// moments shorter than that report nothing.
			if(this.inAirTime > 0.5f)
			{
				this.CheckForJumpDistance();
			}

			// No physics speed is read while airborne; the displayed speed just climbs by 5 per
			// second from its last value.
			this.currentSpeed += (Time.deltaTime * 5);
			GameController.SharedController().UpdateSpeed(((int)this.currentSpeed));
		}
		else if(isSkidding)
		{
			// On the first skidding frame, record the drift start and reset the drift
			// notification.
			if(this.driftStartPos == Vector3.zero)
			{
				this.driftStartPos = myTransform.position;
				if(GameController.SharedController())
				{
					GameController.SharedController().ResetDriftNotification();
				}
			}

			float driftDist = Vector3.Distance(myTransform.position, this.driftStartPos);
			float driftVal = driftDist;
			// Drifts shorter than 1 unit show no message, and they stop the screech if it is
			// playing.
			if(driftDist >= 1.0f)
			{
				if(GameController.SharedController())
				{
					GameController.SharedController().ShowDriftMessage((int)driftDist);
				}

				if(!this.screechSource.isPlaying)
				{
					this.screechSource.Play();
					// The screech starts muted and fades in over the following frames through the
					// lerp below.
					this.screechSource.volume = 0;
				}
				else
				{
					// The drift value is capped at 10 before setting the lerp targets: volume
					// driftVal*6 and pitch 0.5+driftVal*0.05. For example, a 4-unit drift targets
					// 24 and 0.7, each approached at 2*deltaTime per frame.
					if(driftVal > 10.0f)
					{
						driftVal = 10.0f;
					}
					this.screechSource.volume = Mathf.Lerp(this.screechSource.volume, driftVal * 6.0f, 2.0f * Time.deltaTime);
					this.screechSource.pitch = Mathf.Lerp(this.screechSource.pitch, (0.5f + driftVal * 0.05f), 2.0f * Time.deltaTime);
				}
			}
			else if(this.screechSource.isPlaying)
			{
				this.screechSource.Stop();
				this.screechSource.volume = 0;
			}

			this.CalculateSpeed();
		}
		else
		{
			// Clearing the start point lets the next skid measure from where it begins.
			this.driftStartPos = Vector3.zero;
			if(GameController.SharedController())
			{
				GameController.SharedController().HideMessageLabel();
			}

			if(this.screechSource.isPlaying)
			{
				this.screechSource.Stop();
				this.screechSource.volume = 0;
			}

			this.CalculateSpeed();
		}

		if(GameController.SharedController())
		{
			// Distance moved since the previous frame, added to the controller's running total.
			float diff = Vector3.Distance(this.myTransform.position, this.myLastPos);
			GameController.SharedController().UpdateDistance(diff);
		}

		//check whether the player is within allowed boundary
		//if not allowed shift the player towards some Y
		if(this.myTransform.position.y < GameController.SharedController().minPlayerYPosAllowed)
		{
			this.myTransform.position = new Vector3(this.myTransform.position.x, 
			                                        GameController.SharedController().minPlayerYPos, 
			                                        this.myTransform.position.z);
		}

		// Updated last so the next frame's distance step is measured from this position.
		this.myLastPos = this.myTransform.position;
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.transform.CompareTag("EnvTrigger"))
		{
			other.transform.GetComponent<EnvTrigger>().ProcessEnv();
		}
	}

	void OnCollisionEnter(Collision other)
	{
		if(other.transform.CompareTag("Collideable"))
		{
			other.transform.GetComponent<Collideable>().Hit();
		}
	}

	void CheckWhetherOnGroundOrInAir()
	{
		// Runs on every count change. A count of zero starts the airborne phase. Any positive
		// count ends it, resets the jump and flip state, and after one second hides the jump label
		// if the car is still grounded.
		if(this.onGroundCount == 0)
		{
			this.isInAir = true;
		}
		else
		{
			GameController.SharedController().ResetJumpNotification();
			this.isInAir = false;
			this.ResetValues();
			this.Invoke("HideJumpDistance", 1.0f);
		}
	}

	void ResetValues()
	{
		// The -1 steps make the next flip check measure its step afresh.
		this.halfFlipCount = 0;
		this.inAirTime = 0;
		this.forwardAngle = 0;
		this.forwardAngleDiff = -1;
		this.backwardAngle = 360;
		this.backwardAngleDiff = -1;
		this.backwardFlipCount = 0;
		this.forwardFlipCount = 0;
		this.jumpStartPos = Vector3.zero;
	}

	void HideJumpDistance()
	{
		if(!this.isInAir)
		{
			GameController.SharedController().HideMessageLabel();
		}
	}

	void CalculateSpeed()
	{
		if(GameController.SharedController())
		{
			// Displayed speed is three times the absolute vehicle speed, so reversing also shows a
			// positive value.
			currentSpeed = Mathf.Abs(this.vehicleController.speed * 3);
			GameController.SharedController().UpdateSpeed(((int)currentSpeed));
		}
	}

	void CheckForJumpDistance()
	{
		// The first call after the half-second mark records the start point. Later calls report
		// the straight-line distance from it once it exceeds 1 unit.
		if(this.jumpStartPos == Vector3.zero)
		{
			this.jumpStartPos = this.myTransform.position;
		}
		else
		{
			float jumpDist = Vector3.Distance(this.jumpStartPos, this.myTransform.position);
			if(jumpDist > 1.0f)
			{
				GameController.SharedController().UpdateJumpDistance((int)jumpDist);
			}
		}
	}

	int GetDiff(int startingVal, int currentVal)
	{
		// Counts one-degree steps upward, wrapping at 360, from startingVal until it equals
		// currentVal; for example, 358 to 3 gives 5. currentVal must lie in 0 to 359 for the loop
		// to reach it.
		int counter = 0;
		while(startingVal != currentVal)
		{
			startingVal++;
			startingVal %= 360;
			counter++;
		}
		return counter;
	}

	bool IsSkidding()
	{
		// A drift needs wheels 1 and 2 both skidding and at least one of wheels 3 or 4.
		return this.isWheel1Skidding && this.isWheel2Skidding && (this.isWheel3Skidding || this.isWheel4Skidding);
	}

	void ShowBoostEffect(bool show)
	{
		for(int i = 0; i < this.boostEffects.Length; ++i)
		{
			this.boostEffects[i].SetActive(show);
		}
	}

	public void IncrementLandingCount()
	{
		this.onGroundCount++;
		this.CheckWhetherOnGroundOrInAir();
	}

	public void DecrementLandingCount()
	{
		this.onGroundCount--;
		this.CheckWhetherOnGroundOrInAir();
	}

	public int ForwardFlipCount
	{
		get
		{
			return this.forwardFlipCount;
		}
	}

	public int BackwardFlipCount
	{
		get
		{
			return this.backwardFlipCount;
		}
	}

	public void CheckForForwardFlip()
	{
		// Each call turns the car forward at 150 degrees per second and adds a fixed step to
		// forwardAngle. The step is the measured per-call rotation clamped to 6–8, taken on the
		// first call after a reset. A flip is counted once forwardAngle reaches 355: at step 8, 45
		// calls give 360. Each counted flip clears the backward count.
		if(this.isInAir && this.inAirTime > 0.1f)
		{
			float startingVal = this.myTransform.eulerAngles.x;
			this.myTransform.Rotate(Vector3.right * Time.deltaTime * 150);

			if(this.forwardAngleDiff == -1)
			{
				this.forwardAngleDiff = Mathf.Clamp(GetDiff((int)startingVal, (int)this.myTransform.eulerAngles.x), 6, 8);

				if(Application.platform == RuntimePlatform.Android)
				{
					this.forwardAngleDiff = Mathf.Clamp(GetDiff((int)startingVal, (int)this.myTransform.eulerAngles.x), 6, 8);
				}
			}

			this.forwardAngle += this.forwardAngleDiff;
			if(this.forwardAngle >= 355)
			{
				this.backwardFlipCount = 0;
				this.forwardFlipCount++;
				this.forwardAngleDiff = -1;
				this.forwardAngle = 0;
				GameController.SharedController().PlayFlipSound(true);
			}
		}
	}

	public void CheckForBackwardFlip()
	{
		// Mirrors the forward check. It turns the other way, counts backwardAngle down from 360,
		// records a flip at 5 or below, and clears the forward count.
		if(this.isInAir && this.inAirTime > 0.1f)
		{
			float startingVal = this.myTransform.eulerAngles.x;
			this.myTransform.Rotate(Vector3.left * Time.deltaTime * 150);
			
			if(this.backwardAngleDiff == -1)
			{
				this.backwardAngleDiff = GetDiff((int)startingVal, (int)this.myTransform.eulerAngles.x);
				// The upward wrapped difference of a backward turn is near 360, so it is
				// subtracted from 360. For example, turning from 10 to 8 gives 358, then 2, which
				// is clamped up to 6.
				this.backwardAngleDiff  = Mathf.Clamp(360 - this.backwardAngleDiff, 6, 8);
				
				if(Application.platform == RuntimePlatform.Android)
				{
					this.backwardAngleDiff = Mathf.Clamp(360 - GetDiff((int)startingVal, (int)this.myTransform.eulerAngles.x), 6, 8);
				}
			}
			
			this.backwardAngle -= this.backwardAngleDiff;
			if(this.backwardAngle <= 5)
			{
				this.forwardFlipCount = 0;
				this.backwardFlipCount++;
				this.backwardAngleDiff = -1;
				this.backwardAngle = 360;
				GameController.SharedController().PlayFlipSound(false);
			}
		}
	}

	public void StartSkid(int wheelNum)
	{
		// Wheel numbers outside 1 to 4 change nothing, here and in EndSkid.
		switch(wheelNum)
		{
		case 1:
			this.isWheel1Skidding = true;
			break;
		case 2:
			this.isWheel2Skidding = true;
			break;
		case 3:
			this.isWheel3Skidding = true;
			break;
		case 4:
			this.isWheel4Skidding = true;
			break;

		}
	}

	public void EndSkid(int wheelNum)
	{
		switch(wheelNum)
		{
		case 1:
			this.isWheel1Skidding = false;
			break;
		case 2:
			this.isWheel2Skidding = false;
			break;
		case 3:
			this.isWheel3Skidding = false;
			break;
		case 4:
			this.isWheel4Skidding = false;
			break;
			
		}
	}


	/// <summary>
	/// Sent as a message to each child wheel collider; a wheel with no SetOnWater receiver is
	/// passed over without error.
	/// </summary>
	public void SetOnWater(bool onWater)
	{
		WheelCollider[] colliders = this.GetComponentsInChildren<WheelCollider>();

		for(int i = 0; i < colliders.Length; ++i)
		{
			colliders[i].SendMessage("SetOnWater", onWater, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void SetOnBoundary(bool onBoundary)
	{
		WheelCollider[] colliders = this.GetComponentsInChildren<WheelCollider>();
		
		for(int i = 0; i < colliders.Length; ++i)
		{
			colliders[i].SendMessage("SetOnBoundary", onBoundary, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void StartBoost()
	{
		this.originalMaxSpeedForward = this.vehicleController.maxSpeedForward;
		this.originalForceCurveShape = this.vehicleController.forceCurveShape;
		this.originalMaxDriveForce = this.vehicleController.maxDriveForce;

		// Top speed and drive force are doubled while the boost is held.
		this.vehicleController.maxSpeedForward *= 2;
		this.vehicleController.maxDriveForce *= 2;
		this.ShowBoostEffect(true);
	}

	public void EndBoost()
	{
		this.vehicleController.maxSpeedForward = this.originalMaxSpeedForward;
		this.vehicleController.forceCurveShape = this.originalForceCurveShape;
		this.vehicleController.maxDriveForce = this.originalMaxDriveForce;
		this.ShowBoostEffect(false);
	}

	public void TurnOnLights()
	{
		this.lights.SetActive(true);
	}

	public void TurnOffLights()
	{
		this.lights.SetActive(false);
	}

	public void SetAccelerationShader()
	{	
		// isAccShader makes each texture swap happen only once per state change. With several
		// materials, only the one at tailLightsRendererMatIndex is changed.
		if(!this.isAccShader && this.tailLightsRenderer)
		{
			this.isAccShader = true;
			
			if(this.tailLightsRenderer.materials.Length > 1)
			{
				this.tailLightsRenderer.materials[this.tailLightsRendererMatIndex].mainTexture = this.normalTexture;
			}
			else
			{
				this.tailLightsRenderer.material.mainTexture = this.normalTexture;
			}
		}
	}

	public void SetBrakeShader()
	{
		if(this.isAccShader && this.tailLightsRenderer)
		{
			this.isAccShader = false;
			
			if(this.tailLightsRenderer.materials.Length > 1)
			{
				this.tailLightsRenderer.materials[this.tailLightsRendererMatIndex].mainTexture = this.brakeTexture;
			}
			else
			{
				this.tailLightsRenderer.material.mainTexture = this.brakeTexture;
			}
		}
	}


	public void MuteEngineSound(bool mute)
	{
		if(this.GetComponent<VehicleAudio>() && this.GetComponent<VehicleAudio>().engineAudio)
		{
			this.GetComponent<VehicleAudio>().engineAudio.mute = mute;
		}
	}
}
