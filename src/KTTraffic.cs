/*
 * Drives a traffic car along its SWS spline as a kinematic body with turning tires. A collision
 * with a Player-tagged object pauses the path and hands the car to physics. Once KTTrafficRenderer
 * reports it invisible, GotInvisible resumes the path, restores kinematics and straightens its
 * rotation.
 */
using UnityEngine;

public class KTTraffic : MonoBehaviour
{
	public Transform[] tires;

	private SWS.splineMove sMove;
	private Rigidbody myRigidbody;

	private bool isHit;

	// Use this for initialization
	void Start ()
	{
		sMove = GetComponent<SWS.splineMove> ();
		myRigidbody = GetComponent<Rigidbody> ();

		myRigidbody.isKinematic = true;
		myRigidbody.mass = 0.1f;

		isHit = false;

		sMove.StartMove ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!isHit) {
			for (int i = 0; i < tires.Length; i++) {
				tires [i].Rotate (Vector3.right * Time.deltaTime * 500);
			}
		}
	}

	void OnCollisionEnter (Collision other)
	{
		if (other.transform.CompareTag ("Player")) {
			Collide ();
		}
	}

	void Collide ()
	{
		if (!isHit) {
			isHit = true;
		
			sMove.Pause (0);
			myRigidbody.isKinematic = false;
		}
	}

	public void ToggleKinematic (bool val)
	{
		// Turning kinematics off is always allowed; turning it on is refused while the car is
		// knocked loose.
		if ((val && !isHit) || !val) {
			myRigidbody.isKinematic = val;
		}
	}

	public void GotInvisible()
	{
		if (isHit) {
			sMove.Resume ();
			isHit = false; 

			myRigidbody.isKinematic = true;
			transform.localEulerAngles = Vector3.zero;
		}
	}
}
