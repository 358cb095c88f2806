// Stand-in for the lightning effects asset (DigitalRuby.ThunderAndLightning): a strike that nothing
// draws, counted.
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
	public class ThunderAndLightningScript : MonoBehaviour
	{
		public int strikes;

		public void CallIntenseLightning()
		{
			strikes++;
		}
	}
}
