using UnityEngine;
using Zaldatra.Utils;

namespace Zaldatra.Utils
{
    public static class AppUtil
    {
		public static void init()
		{
			clearNotifications();
		}
		
		/// <summary>
		/// Cancels the game's scheduled notifications, each by the id kept for its key.
		/// </summary>
		public static void clearNotifications()
		{
			cancelNotification("fusion");
			cancelNotification("research");
			cancelNotification("unit_upgrade");
		}

        public static void cancelNotification(string key)
        {
            // Caution: changing this breaks cancel in previous app version's notifications
            key = "notification." + key;
            // Android ids are kept in PlayerPrefs under "notification.<key>" so a later run can
            // cancel them.
            if (PlayerPrefs.HasKey(key))
            {
                int id = PlayerPrefs.GetInt(key);
                PlayerPrefs.DeleteKey(key);
                EtceteraAndroid.cancelNotification(id);
            }
        }

        public static void scheduleNotification(string key, long triggerTime, string title, string message)
        {
			// Nothing is scheduled when notifications are off.
			if (!Managers.Player.NotifSetting) { return; }
			
            // Caution: changing this breaks cancel in previous app version's notifications
            GameNotifications.Schedule(triggerTime + DorvaDex.AbstractManagers.GameTime.seconds, key, title, message, null, null, null);

            // The Schedule call above runs even when a negative time skips the Android path.
            if (triggerTime < 0)
            {
                return;
            }
			
            // Cancels any earlier notification with this key, leaving one per key.
            cancelNotification(key);

            // Keep version of android notification to avoid breaking upon cancel
            key = "notification." + key;
            int id = EtceteraAndroid.scheduleNotification(triggerTime, message, null, null, null, "small_status", "large_status", -1);
            // Ids of 0 or less are not stored.
            if (id > 0)
            {
                PlayerPrefs.SetInt(key, id);
            }
			
            updateBadgeNumbers();
        }

        static void updateBadgeNumbers()
        {
        }
    }
}
