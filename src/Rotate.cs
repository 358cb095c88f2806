using UnityEngine;

/// <summary>
/// Spins the object continuously around direction at speed degrees per second.
/// </summary>
public class Rotate : MonoBehaviour {

	public float speed = 50;
	public Vector3 direction = Vector3.up;
	private Transform myTransform;

	// Use this for initialization
	void Start () {
		this.myTransform = this.transform;
	}
	
	// Update is called once per frame
	void Update () {
		this.myTransform.Rotate(this.direction * Time.deltaTime * this.speed);
	}
}
