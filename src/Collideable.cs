using UnityEngine;

/// <summary>
/// Prop the car can knock over: its Rigidbody turns into a physics body once the car hits it.
/// </summary>
public class Collideable : MonoBehaviour
{
	private bool isHit;

	public void Hit ()
	{
		if (!isHit) {
			isHit = true;
			GetComponent<Rigidbody> ().isKinematic = false;
		}
	}

	/// <summary>
	/// Same rule as KTTraffic.ToggleKinematic: a hit prop can't be made kinematic through this call.
	/// </summary>
	public void ToggleKinematic (bool val)
	{
		if ((val && !isHit) || !val) {
			GetComponent<Rigidbody> ().isKinematic = val;
		}
	}
}
