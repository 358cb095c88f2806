/*
 * Reusable message box with a title, a message and a single button. Show fills the texts, stores
 * the callback and activates the panel, and pressing the button runs that callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup : MonoBehaviour {

	public Text titleText;
	public Text msgText;
	public Text buttonText;

	public delegate void PopupDelegate();
	public static event PopupDelegate Button1Callback;

	// Use this for initialization
	void Start () {
	
	}

	public void Show(string title, string msg, string btnText, PopupDelegate callback)
	{
		this.titleText.text = title;
		this.msgText.text = msg;
		this.buttonText.text = btnText;
		// The event is static, so this assignment replaces the callback for every popup, not only
		// this one.
		Button1Callback = callback;

		this.gameObject.SetActive(true);
	}

	public void Hide()
	{
		this.gameObject.SetActive(false);
	}

	public void Button1Pressed()
	{
		if(Button1Callback != null)
		{
			Button1Callback();
		}
	}

	public bool IsVisible()
	{
		return this.gameObject.activeSelf;
	}
}
