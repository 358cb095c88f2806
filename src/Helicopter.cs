/*
 * Flies a helicopter along its SWS spline with spinning propellers and sound once Fly is called.
 * ReachedDestination ends the flight quietly. Hit instead stops the path, pays 500 cash and turns
 * off kinematics so the body falls. Its first Ground contact afterwards triggers GameController's
 * explosion and, a second later, Remove, which reports to the owning HeliController and
 * deactivates the object.
 */
using UnityEngine;

public class Helicopter : MonoBehaviour
{
	public Transform topPropeller;
	public Transform sidePropeller;

	public GameObject particleEffects;

	private Rigidbody myRigidbody;
	private bool isFlying;
	private bool isHit;

	private SWS.splineMove spline;

	private HeliController parentController;

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		if (isFlying) {
			topPropeller.Rotate (Vector3.up * Time.deltaTime * 500);
			sidePropeller.Rotate (Vector3.up * Time.deltaTime * 500);
		}
	}

	void FixedUpdate ()
	{
		if (isHit) {
			// Adds a downward push every physics step while the body falls.
			myRigidbody.AddForce (Vector3.down * Time.fixedDeltaTime * 50);
		}
	}

	void OnCollisionEnter (Collision other)
	{
		// The isHit check means only the first ground contact after a hit counts; contacts before
		// a hit are ignored.
		if (other.transform.CompareTag ("Ground") && isHit) {
			isHit = false;
			GameController.SharedController ().ShowExplosion ();
			Invoke ("Remove", 1f);
		}
	}
	
	void StopFlying ()
	{
		isFlying = false;
		particleEffects.SetActive (false);
		spline.Stop ();

		GetComponent<AudioSource> ().Stop ();
	}
	
	void Remove ()
	{
		if (parentController) {
			parentController.HeliReachedDestination ();
		}
		gameObject.SetActive (false);
	}
	
	public void Fly (HeliController pController)
	{
		// Calls while already flying are ignored, and the first controller passed is kept for
		// later flights.
		if (!isFlying) {
			isHit = false;

			gameObject.SetActive (true);
			
			if (parentController == null) {
				parentController = pController;
			}

			if (myRigidbody == null) {
				myRigidbody = GetComponent<Rigidbody> ();
			}
			myRigidbody.isKinematic = true;
			
			isFlying = true;
			particleEffects.SetActive (true);
			
			// The spline is looked up only the first time; every flight starts it and the sound,
			// which StopFlying stops.
			if (spline == null) {
				spline = GetComponent<SWS.splineMove> ();
			}
			spline.StartMove ();

			GetComponent<AudioSource> ().Play ();
		}
	}
	
	public void ReachedDestination ()
	{
		if (isFlying) {
			StopFlying ();
			Remove ();
		}
	}
	
	public void Hit ()
	{
		if (!isHit && isFlying) {
			isHit = true;

			StopFlying ();
			
			myRigidbody.isKinematic = false;
			GameController.SharedController ().AddEarnedCash (500, "Wow!  You nailed it!");
			GameController.SharedController ().PlayHelicopterHitSound ();
		}
	}
}
