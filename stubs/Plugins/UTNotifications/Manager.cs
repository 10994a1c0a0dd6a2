// Stand-in for UTNotifications' Manager: the device's local notifications, on an object of its own kept across scenes.
// It keeps what is scheduled, one per id, so that it can be listed; while notifications are disabled nothing is scheduled.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UTNotifications
{
	public sealed record ScheduledNotification(int Id, DateTime Time, string Title, string Text);

	public class Manager : MonoBehaviour
	{
		static Manager instance;

		public static Manager Instance
		{
			get
			{
				if (instance == null)
				{
					GameObject host = new GameObject("UTNotificationsManager");
					DontDestroyOnLoad(host);
					instance = host.AddComponent<Manager>();
				}
				return instance;
			}
		}

		readonly List<ScheduledNotification> scheduled = new List<ScheduledNotification>();
		bool notificationsEnabled = true;

		public IReadOnlyList<ScheduledNotification> Scheduled
		{
			get { return scheduled; }
		}

		public void Initialize(bool willHandleReceivedNotifications, int startId, bool incrementalId)
		{
		}

		public void ScheduleNotification(DateTime triggerDateTime, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null)
		{
			if (!notificationsEnabled)
			{
				return;
			}
			CancelNotification(id);
			scheduled.Add(new ScheduledNotification(id, triggerDateTime, title, text));
		}

		public void CancelNotification(int id)
		{
			scheduled.RemoveAll(notification => notification.Id == id);
		}

		public void SetNotificationsEnabled(bool enabled)
		{
			notificationsEnabled = enabled;
			if (!enabled)
			{
				scheduled.Clear();
			}
		}
	}
}
