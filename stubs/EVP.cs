// Stand-in for the vehicle physics asset (EVP): the fields and calls the car scripts use. The
// host sets speed and moves the car, as the vehicle physics would; nothing here simulates.
using UnityEngine;

namespace EVP
{
	/// <summary>
	/// Fields the host sets; Player's boost saves and restores the last three.
	/// </summary>
	public class VehicleController : MonoBehaviour
	{
		public float speed;
		public float maxSpeedForward;
		public float maxDriveForce;
		public float forceCurveShape;
	}

	public class VehicleAudio : MonoBehaviour
	{
		public AudioSource engineAudio;
	}

	public class VehicleCameraController : MonoBehaviour
	{
		public Transform target;
		public SmoothFollowSettings smoothFollowSettings = new SmoothFollowSettings();
		public int view;

		/// <summary>
		/// Steps to the next view.
		/// </summary>
		public void ChangeCamera()
		{
			view++;
		}
	}

	public class SmoothFollowSettings
	{
		public float distance;
		public float height;
	}

	public class VehicleStandardInput : MonoBehaviour
	{
		/// <summary>
		/// Sets the car upright, keeping its heading.
		/// </summary>
		public void ResetVehicle()
		{
			transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
		}
	}

	public class VehicleDamage : MonoBehaviour
	{
		public float damage;

		public void Repair()
		{
			damage = 0;
		}
	}
}
