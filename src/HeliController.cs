/*
 * Groups one environment's helicopters: Activate enables the group and sends each non-null
 * Helicopter flying, and HeliReachedDestination counts their returns and hides the group when the
 * count matches the array length.
 */
using UnityEngine;

public class HeliController : MonoBehaviour
{
	public Helicopter[] helis;

	private int maxHeliCount = -1;
	private int reachedDestinationCount = -1;

	// Use this for initialization
	void Start ()
	{
	}
		
	public void Activate ()
	{
		gameObject.SetActive (true);

		if (maxHeliCount == -1) {
			maxHeliCount = helis.Length;
		}
		reachedDestinationCount = 0;

		for (int i = 0; i < helis.Length; i++) {
			if (helis [i]) {
				helis [i].Fly (this);
			}
		}
	}

	public void HeliReachedDestination ()
	{
		this.reachedDestinationCount++;
		if (reachedDestinationCount == maxHeliCount) {
			gameObject.SetActive(false);
		}
	}
}
