// Stand-in for the path-following asset (SWS): it only keeps whether the object moves on its path.
// The host calls Helicopter.ReachedDestination when a moving heli comes to its path's end.
using UnityEngine;

namespace SWS
{
	public class splineMove : MonoBehaviour
	{
		public bool moving;

		public void StartMove()
		{
			moving = true;
		}

		public void Stop()
		{
			moving = false;
		}

		/// <summary>
		/// The callers pass 0: paused until Resume.
		/// </summary>
		public void Pause(float seconds)
		{
			moving = false;
		}

		public void Resume()
		{
			moving = true;
		}
	}
}
