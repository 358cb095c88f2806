using UnityEngine;

/// <summary>
/// Holds a car's unlock condition and value for car selection.
/// </summary>
public class SelectCar : MonoBehaviour {

	public Controller.UnlockType unlockType;
	public int unlockValue = 0;

	// Use this for initialization
	void Start () {
	
	}
}
