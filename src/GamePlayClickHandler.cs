/*
 * Receives on-screen UI button events and forwards each one to the GameController returned by
 * SharedController(), looked up at the moment of the press. Pedal and steering calls only set
 * flags that GameController.Update turns into values. Pause and resume both go through PauseGame
 * with true or false, and restart or quit save stats before changing scene.
 */
using UnityEngine;

public class GamePlayClickHandler:MonoBehaviour
{
		void Start ()
		{
		}
	
		public void AcceleratorPressed ()
		{
				GameController.SharedController ().AcceleratorPressed ();
		}
	
		public void AccleratorReleased ()
		{
				GameController.SharedController ().AccleratorReleased ();
		}

		public void BrakePressed ()
		{
				GameController.SharedController ().BrakePressed ();
		}

		public void BrakeReleased ()
		{
				GameController.SharedController ().BrakeReleased ();
		}

		public void LeftPressed ()
		{
				GameController.SharedController ().LeftPressed ();
		}

		public void LeftReleased ()
		{
				GameController.SharedController ().LeftReleased ();
		}

		public void RightPressed ()
		{
				GameController.SharedController ().RightPressed ();
		}

		public void RightReleased ()
		{
				GameController.SharedController ().RightReleased ();
		}

		public void ResetPressed ()
		{
				GameController.SharedController ().ResetPressed ();
		}

		public void BoostPressed ()
		{
				GameController.SharedController ().BoostStarted ();
		}

		public void BoostReleased ()
		{
				GameController.SharedController ().BoostEnded ();
		}

		public void ChangeCameraAngle ()
		{
				GameController.SharedController ().ChangeCamera ();
		}

		public void RepairPressed ()
		{
				GameController.SharedController ().RepairCar ();
		}
		
		public void PausePressed ()
		{
				GameController.SharedController ().PauseGame (true);
		}

		public void ResumePressed ()
		{
				GameController.SharedController ().PauseGame (false);
		}

		public void RestartPressed ()
		{
				GameController.SharedController ().RestartGame ();
		}

		public void QuitPressed ()
		{
				GameController.SharedController ().QuitGame (); 
		}

		/// <summary>
		/// Calls AdManager directly with true, unlike the in-game countdown, which passes false.
		/// </summary>
		public void MoreGamesPressed ()
		{
				AdManager.ShowInterstial (true);
		}
}
