using UnityEngine;

/// <summary>
/// Marks a start position and the environment it belongs to.
/// </summary>
public class StartingPoint : MonoBehaviour {

	public GameObject parentEnv;

	// Use this for initialization
	void Start () {
	
	}
}
