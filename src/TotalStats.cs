/*
 * Lifetime statistics panel. Show(true) reads the totals from Controller, writes them into the
 * text fields and activates the panel, while Show(false) only hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TotalStats : MonoBehaviour {

	public Text totalDistanceText;
	public Text bestJumpText;
	public Text totalJumpText;
	public Text bestDriftText;
	public Text totalDriftText;
	public Text cashEarnedText;
	public Text cashAvailableText;

	// Use this for initialization
	void Start () {
	
	}

	public void Show(bool show)
	{
		if(show)
		{
			float totalDistance = Controller.GetTotalDistance();
			int bestJump = Controller.GetBestJump();
			float totalJump = Controller.GetTotalJump();
			int bestDrift = Controller.GetBestDrift();
			float totalDrift = Controller.GetTotalDrift();
			int totalMoney = Controller.GetTotalMoney();
			int availableMoney = Controller.GetAvailableMoney();

			string distanceUnit = "m";
			string jumpUnit = "m";
			string driftUnit = "m";

			// Totals above 1000 are shown in km with one decimal, and other totals as whole metres
			// with the fraction cut off. For example, 1534 gives 1.5 km, exactly 1000 gives 1000
			// m, and 999.9 gives 999 m.
			if(totalDistance > 1000)
			{
				distanceUnit = "km";
				totalDistance = totalDistance / 1000;
				this.totalDistanceText.text = "Distance Travelled: " + totalDistance.ToString("F1") + " " + distanceUnit;
			}
			else
			{
				this.totalDistanceText.text = "Distance Travelled: " + ((int)totalDistance) + " " + distanceUnit;
			}

			// Total jump follows the same unit rule; for example, 2500 is shown as 2.5 km.
			if(totalJump > 1000)
			{
				jumpUnit = "km";
				totalJump = totalJump / 1000;
				this.totalJumpText.text = "Total Jump: " + totalJump.ToString("F1") + " " + jumpUnit;
			}
			else
			{
				this.totalJumpText.text = "Total Jump: " + ((int)totalJump) + " " + jumpUnit;
			}

			if(totalDrift > 1000)
			{
				driftUnit = "km";
				totalDrift = totalDrift / 1000;
				this.totalDriftText.text = "Total Drift: " + totalDrift.ToString("F1") + " " + driftUnit;
			}
			else
			{
				this.totalDriftText.text = "Total Drift: " + ((int)totalDrift) + " " + driftUnit;
			}

			// Best jump and best drift are integers, always shown in metres with no km switch.
			this.bestJumpText.text = "Best Jump: " + bestJump + " m";
			this.bestDriftText.text = "Best Drift: " + bestDrift + " m";
			this.cashEarnedText.text = "Cash Earned: $" + totalMoney;
			this.cashAvailableText.text = "Cash Available: $" + availableMoney;
		}
		// Activation comes after the texts are filled; when show is false, the texts keep their
		// last values.
		this.gameObject.SetActive(show);
	}

	public bool Showing()
	{
		return this.gameObject.activeSelf;
	}
}
