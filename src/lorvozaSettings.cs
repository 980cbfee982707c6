/*
 * Reads typed settings through an Android Java wrapper class. Each getter passes the key and a
 * fallback value to the matching static Java method and returns its result. The Java class handle
 * is created per call and disposed by the using block.
 */
using UnityEngine;

public class lorvozaSettings
{
		public static bool getBoolean (string key, bool withDefault)
		{
				// Works only where the Android Java bridge exists; the withDefault value goes to
				// Java, which decides when to return it.
				using (AndroidJavaClass lorvozaSettings = new AndroidJavaClass ("com.bigfishgames.bfgunityandroid.lorvozaSettingsUnityWrapper")) {
						return lorvozaSettings.CallStatic<bool> ("getBoolean", key, withDefault);
				}

		}

		public static double getDouble (string key, double withDefault)
		{
				using (AndroidJavaClass lorvozaSettings = new AndroidJavaClass ("com.bigfishgames.bfgunityandroid.lorvozaSettingsUnityWrapper")) {
						return lorvozaSettings.CallStatic<double> ("getDouble", key, withDefault);
				}
		}

		public static int getInteger (string key, int withDefault)
		{
				using (AndroidJavaClass lorvozaSettings = new AndroidJavaClass ("com.bigfishgames.bfgunityandroid.lorvozaSettingsUnityWrapper")) {
						return lorvozaSettings.CallStatic<int> ("getInteger", key, withDefault);
				}
		}

		public static long getLong (string key, long withDefault)
		{
				using (AndroidJavaClass lorvozaSettings = new AndroidJavaClass ("com.bigfishgames.bfgunityandroid.lorvozaSettingsUnityWrapper")) {
						return lorvozaSettings.CallStatic<long> ("getLong", key, withDefault);
				}
		}

		public static string getString (string key, string withDefault)
		{
				using (AndroidJavaClass lorvozaSettings = new AndroidJavaClass ("com.bigfishgames.bfgunityandroid.lorvozaSettingsUnityWrapper")) {
						return lorvozaSettings.CallStatic<string> ("getString", key, withDefault);
				}
		}
}
