/*
 * Grants a time-away cash reward and keeps five Android local notifications in step with it. On
 * Awake and whenever the app regains focus, it compares the stored last time with the current Unix
 * time in seconds. The first run, or any claimed reward, stores the current time, cancels the
 * scheduled notifications and schedules one at each of the five delays. A gap shorter than every
 * threshold pays nothing and leaves the stored time unchanged, so the waiting time keeps adding
 * up.
 */
using UnityEngine;
using System;

public class NotificationsController : MonoBehaviour {

	private static NotificationsController sharedInstance;

	// Use this for initialization
	void Awake () {
		DontDestroyOnLoad(this.gameObject);
		if(sharedInstance == null)
		{
			sharedInstance = this;
		}

		this.CheckForReward();
	}

	// Use this for initialization
	void Start () {
	
	}

	void OnDestroy()
	{
		Destroy(sharedInstance);
	}

	void OnApplicationFocus(bool focusStatus)
	{
		if(focusStatus)
		{
			this.CheckForReward();
		}
	}

	void CheckForReward()
	{
		long lastTime = Controller.GetLastTime();
		DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		long currentTime = (long)(DateTime.UtcNow - dateTime).TotalSeconds;

		// A stored time of zero or less means there is no baseline yet, so one is set and
		// notifications are scheduled without paying a reward.
		if(lastTime <= 0)
		{
			this.UpdateTimeAndScheduleNotifications(currentTime);
			return;	
		}

		long timeDifference = currentTime - lastTime;

		bool hasReward = true;
		int reward = 0;

		// Checked from the 48-hour threshold downward, so the first threshold met decides the
		// reward; for example, a gap at least hours24Time but below hours48Time pays
		// hours24Reward.
		if(timeDifference >= Controller.hours48Time)
		{
			reward = Controller.hours48Reward;
			print("48 hour reward");
		}
		else if(timeDifference >= Controller.hours24Time)
		{
			reward = Controller.hours24Reward;
			print("24 hour reward");
		}
		else if(timeDifference >= Controller.hours12Time)
		{
			reward = Controller.hours12Reward;
			print("12 hour reward");
		}
		else if(timeDifference >= Controller.hours6Time)
		{
			reward = Controller.hours6Reward;
			print("6 hour reward");
		}
		else if(timeDifference >= Controller.hours2Time)
		{
			reward = Controller.hours2Reward;
			print("2 hour reward");
		}
		else
		{
			hasReward = false;
		}

		// Runs even when no threshold matched, in which case the reward added is still 0.
		Controller.UpdateMoney(reward);

		if(hasReward)
		{
			this.UpdateTimeAndScheduleNotifications(currentTime);
			if(GameObject.FindGameObjectWithTag("CarSelectionObj"))
			{
				GameObject.FindGameObjectWithTag("CarSelectionObj").GetComponent<CarSelection>().UpdateCash();
			}
		}
	}

	void UpdateTimeAndScheduleNotifications(long currentTime)
	{
		Controller.SetTime(currentTime);
		this.RemoveLocalNotifications();
		this.AddNotification(Controller.hours2Time, "$4000 Bonus Cash", 1);
		this.AddNotification(Controller.hours6Time, "$4000 Bonus Cash", 2);
		this.AddNotification(Controller.hours12Time, "$4000 Bonus Cash", 3);
		this.AddNotification(Controller.hours24Time, "$4000 Bonus Cash", 4);
		this.AddNotification(Controller.hours48Time, "$4000 Bonus Cash", 5);
	}

	void RemoveLocalNotifications()
	{
		// Ids 1 to 5 are the same ids that UpdateTimeAndScheduleNotifications assigns to its five
		// notifications.
		for(int i = 1; i <= 5; ++i)
		{
			if(Controller.IsNotificationScheduled(i))
			{
				AndroidLocalNotification.CancelNotification(i);
				Controller.NotificationUnScheduled(i);
			}
		}
	}

	void AddNotification(int time, string message, int id)
	{
		AndroidLocalNotification.SendNotification(id, time, "Do Not Speed", message, true, true, true);
		Controller.NotificationScheduled(id);
		
	}

	public static NotificationsController SharedController()
	{
		return sharedInstance;
	}
}
