/*
 * Static push-notification entry points; each method throws System.Exception when called.
 */
using UnityEngine;

public class lorvozaPushNotificationManager
{
		public static void registerForPushNotifications ()
		{
				throw new System.Exception ("Not implemented");
		}

		public static void setIconBadgeNumber (int badgeNumber)
		{
				throw new System.Exception ("Not implemented");
		}
}
