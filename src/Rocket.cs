/*
 * Rocket that, when touched, pays 200 cash and records itself as hit so that Start hides it
 * afterwards. One second later it turns its rigidbody non-kinematic, shows particles and plays a
 * sound. FixedUpdate then pushes it upward until it rises above a height of 100 and is
 * deactivated.
 */
using UnityEngine;

public class Rocket : MonoBehaviour {
	
	public int rocketNumber = 1;
	public GameObject particleEffect;
	private bool isFlying;
	private Rigidbody myRigidbody;
	private Transform myTransform;

	// Use this for initialization
	void Start () {
		if(Controller.IsRocketHit(this.rocketNumber))
		{
			this.gameObject.SetActive(false);
		}
	}

	void FixedUpdate()
	{
		if(this.isFlying && this.myRigidbody)
		{
			this.myRigidbody.AddForce(Vector3.up * Time.deltaTime * 1000);
			if(this.myTransform.position.y > 100)
			{
				this.gameObject.SetActive(false);
			}
		}
	}

	public void Fly()
	{
		if(!this.isFlying)
		{
			this.Invoke("ActivateRocket", 1.0f);
			this.isFlying = true;
			Controller.HitRocket(this.rocketNumber);
			GameController.SharedController().AddEarnedCash(200, string.Empty);
		}
	}

	void ActivateRocket()
	{
		// Components are looked up here on first launch; until then myRigidbody is null and
		// FixedUpdate applies no force.
		if(this.myRigidbody == null)
		{
			this.myRigidbody = this.GetComponent<Rigidbody>();
		}
		
		if(this.myTransform == null)
		{
			this.myTransform = this.GetComponent<Transform>();
		}
		
		this.myRigidbody.isKinematic = false;
		this.particleEffect.SetActive(true);
		this.GetComponent<AudioSource>().Play();
	}
}
