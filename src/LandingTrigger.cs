/*
 * Trigger that watches contacts near the player and routes them by tag. Ground and water contacts
 * change the player's landing count, which drives its in-air state, and water also switches the
 * wheels' water mode. Loot, rockets, helicopters and boundary colliders each get their own
 * reaction.
 */
using UnityEngine;

public class LandingTrigger : MonoBehaviour {
	
	public Player player;

	// Use this for initialization
	void Start () {
	
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.transform.CompareTag("Ground") || other.transform.CompareTag("Water"))
		{
			player.IncrementLandingCount();

			if(other.transform.CompareTag("Water"))
			{
				player.SetOnWater(true);
			}
		}
		else if(other.transform.CompareTag("Loot"))
		{
			other.transform.GetComponent<Loot>().Collect();
		}
		else if(other.transform.CompareTag("BoundaryCollider"))
		{
			this.player.SetOnBoundary(true);
		}
		else if(other.transform.CompareTag("Rocket"))
		{
			other.transform.GetComponent<Rocket>().Fly();
		}
		else if(other.transform.CompareTag("Heli"))
		{
			other.transform.GetComponent<Helicopter>().Hit();
		}
	}

	/// <summary>
	/// Exit mirrors enter only for ground, water and boundary; loot, rocket and helicopter contacts
	/// act on enter alone.
	/// </summary>
	void OnTriggerExit(Collider other)
	{
		if(other.transform.CompareTag("Ground") || other.transform.CompareTag("Water"))
		{
			player.DecrementLandingCount();
			
			if(other.transform.CompareTag("Water"))
			{
				player.SetOnWater(false);
			}
		}
		else if(other.transform.CompareTag("BoundaryCollider"))
		{
			this.player.SetOnBoundary(false);
		}
	}
}
