/*
 * Trigger volume that switches physics mode for objects passing through it: an object tagged
 * Collideable becomes kinematic while inside and non-kinematic on exit, while a KTTraffic object
 * gets the opposite settings.
 */
using UnityEngine;

public class KinematicTrigger : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.transform.CompareTag("Collideable"))
		{
			other.transform.GetComponent<Collideable>().ToggleKinematic(true);
		}
		else if(other.transform.GetComponent<KTTraffic>())
		{
			other.transform.GetComponent<KTTraffic>().ToggleKinematic(false);
		}
	}

	void OnTriggerExit(Collider other)
	{
		if(other.transform.CompareTag("Collideable"))
		{
			other.transform.GetComponent<Collideable>().ToggleKinematic(false);
		}
		else if(other.transform.GetComponent<KTTraffic>())
		{
			other.transform.GetComponent<KTTraffic>().ToggleKinematic(true);
		}
	}
}
