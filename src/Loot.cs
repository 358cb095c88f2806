/*
 * Cash pickup that hides itself at start if it was already collected. On first touch it credits
 * its value once, plays its sound and is destroyed when the clip ends.
 */
using UnityEngine;

public class Loot : MonoBehaviour {

	public int lootId = 1;
	public int lootVal = 500;
	private bool isCollected;

	// Use this for initialization
	void Start () {
		if(Controller.IsLootCollected(this.lootId, this.lootVal))
		{
			this.gameObject.SetActive(false);
		}
	}
	
	public void Collect () {
		if(!this.isCollected)
		{
			this.isCollected = true;
			// Collider and renderer are switched off at once so the pickup cannot be touched or
			// seen again while its sound plays out.
			this.GetComponent<BoxCollider>().enabled = false;
			this.GetComponent<MeshRenderer>().enabled = false;
			this.GetComponent<AudioSource>().Play();
			
			if(GameController.SharedController())
			{
				GameController.SharedController().AddEarnedCash(this.lootVal, string.Empty);
			}
			Controller.CollectLoot(this.lootId, this.lootVal);
			
			Destroy(this.gameObject, this.GetComponent<AudioSource>().clip.length);
		}
	}
}
