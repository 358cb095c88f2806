using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Car selection screen; its cash label shows the money the player can spend.
/// </summary>
public class CarSelection : MonoBehaviour {

	public Text cashLabel;

	public void UpdateCash()
	{
		this.cashLabel.text = "$ " + Controller.GetAvailableMoney();
	}
}
