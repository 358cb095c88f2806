/*
 * Purchases screen that offers cash for watching a rewarded video through AdManager. Pressing the
 * button either plays the video, with RewardVideoCompleted registered as its completion handler,
 * or shows a video-unavailable popup. On completion the handler unregisters itself, adds 800 to
 * the stored money and refreshes the car-selection cash display.
 */
using UnityEngine;

public class PurchasesPanel : MonoBehaviour {
	
	public GameObject watchVideoButton;
	public Popup popup;
	public CarSelection carSelection;
	private bool isVideoShowing;

	// Use this for initialization
	void Start () {
	
	}

	void RewardVideoCompleted()
	{
		AdManager.UnRegisterRewardVideoCompletion();
		// The video button stays hidden while the popup is open and returns when the popup's
		// button calls HidePopup.
		this.watchVideoButton.gameObject.SetActive(false);
		this.popup.Show("Video", "Video Completed, You Earned $800.", "Ok", delegate() {
			this.HidePopup();
		});
		Controller.UpdateMoney(800);
		this.carSelection.UpdateCash();
	}
	
	void HidePopup()
	{
		this.watchVideoButton.gameObject.SetActive(true);
		this.popup.Hide();
	}

	public void Show()
	{
		this.gameObject.SetActive(true);
		popup.Hide();
	}

	public void Hide()
	{
		this.gameObject.SetActive(false);
		popup.Hide();
	}

	public void WatchVideoPressed()
	{
		if(isVideoShowing)
		{
			return;
		}

		if(AdManager.IsRewardedVideoAvailable())
		{
			AdManager.RegisterRewardVideoCompletion(RewardVideoCompleted);
			AdManager.ShowRewardedVideo();
		}
		else
		{
			this.watchVideoButton.gameObject.SetActive(false);
			this.popup.Show("Video", "Video Not Available, Try Again Later", "Ok", delegate() {
				this.HidePopup();
			});
		}
	}
}
