/*
 * Keeps the first instance as a shared singleton. On iOS only, ShowView passes a message and this
 * object's name to an external native share function; on other platforms it does nothing.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class ShareController : MonoBehaviour {

	private static ShareController sharedInstance;
	
	[DllImport ("__Internal")]private static extern void showShareView(string gameobjectName, string message);

	// Use this for initialization
	void Awake () {
		if(sharedInstance == null)
		{
			sharedInstance = this;
		}
	}

	// Use this for initialization
	void Start () {
	
	}

	public static ShareController SharedController()
	{
		return sharedInstance;
	}

	public void ShowView(string message)
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			showShareView(this.gameObject.name, message);
		}
	}
}
