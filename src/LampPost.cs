/*
 * Street lamp driven by the global lights-on and lights-off events. In Awake it loads two road
 * materials, moves its first child (the light object) under the shared shadows transform, and
 * subscribes to the GameController events. Each event swaps the mesh material and shows or hides
 * the light, but once the player has hit the post its light stays off. When the post comes into
 * view, the material is matched to the light's current active state.
 */
using UnityEngine;

public class LampPost : MonoBehaviour {

	private GameObject light;
	private Material normalMaterial;
	private Material litMaterial;
	/// <summary>
	/// Keeps RegisterLightEvent from subscribing twice, which would make each event run the
	/// handlers twice.
	/// </summary>
	private bool hasRegisteredForDelegate;
	private bool shouldTurnOnLight;
	private bool isHit;

	void Awake()
	{
		this.normalMaterial = Resources.Load("Materials/roads") as Material;
		this.litMaterial = Resources.Load("Materials/roadsK") as Material;

		if(transform.childCount > 0)
		{
			this.light = transform.GetChild(0).gameObject;
			// After re-parenting, the light is no longer a child of this post, so activating or
			// moving the post does not carry over to it.
			this.light.transform.parent = GameController.SharedController().shadows;
			this.light.SetActive(false);
		}

		this.RegisterLightEvent();

	}

	// Use this for initialization
	void Start () {
	
	}

	void OnDisable()
	{
		if(GameController.SharedController())
		{
		}
	}

	void OnCollisionEnter(Collision other)
	{
		if(other.transform.CompareTag("Player") && !this.isHit)
		{
			this.isHit = true;
			if(this.light)
			{
				this.light.SetActive(false);
			}
		}
	}

	void RegisterLightEvent()
	{
		if(!hasRegisteredForDelegate)
		{
			hasRegisteredForDelegate = true;
			GameController.SharedController().TurnOnLights += TurnOnLight;
			GameController.SharedController().TurnOffLights += TurnOffLight;
		}
	}

	void TurnOnLight()
	{
		if(this.light && !isHit)
		{
			this.light.SetActive(true);
		}
		this.GetComponent<MeshRenderer>().material = this.litMaterial;
	}

	void TurnOffLight()
	{
		if(this.light && !isHit)
		{
			this.light.SetActive(false);
		}
		this.GetComponent<MeshRenderer>().material = this.normalMaterial;
	}

	void OnBecameVisible()
	{
		if(this.light)
		{
			if(this.light.activeSelf && this.GetComponent<MeshRenderer>().material != this.litMaterial)
			{
				this.GetComponent<MeshRenderer>().material = this.litMaterial;
			}
			else if(!light.activeSelf && this.GetComponent<MeshRenderer>().material != this.normalMaterial)
			{
				this.GetComponent<MeshRenderer>().material = this.normalMaterial;
			}
		}
	}
}
