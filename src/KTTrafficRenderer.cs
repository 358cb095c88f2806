/*
 * Passes this renderer's became-invisible callback to its KTTraffic.
 */
using UnityEngine;

public class KTTrafficRenderer : MonoBehaviour
{
	public KTTraffic parent;

	#region Renderer Callbacks
	public void OnBecameInvisible ()
	{
		if (parent) {
			parent.GotInvisible ();
		}
	}
	#endregion
}
