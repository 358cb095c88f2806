// Stand-in for the device's local notifications: it keeps the scheduled ones in memory, each id
// with its delay in seconds. Nothing is shown.
using System.Collections.Generic;

public static class AndroidLocalNotification
{
	public static readonly Dictionary<int, long> scheduled = new Dictionary<int, long>();

	public static void SendNotification(int id, long delay, string title, string message, bool sound, bool vibrate, bool lights)
	{
		scheduled[id] = delay;
	}

	public static void CancelNotification(int id)
	{
		scheduled.Remove(id);
	}
}
