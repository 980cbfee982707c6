// Stand-in for Unity's Android bridge (AndroidJavaClass) and the Java classes that the SDK wrapper
// calls through it. CallStatic reaches the class below named as the Java class's last part; an
// unknown class throws, as JNI would. lorvozaSettingsUnityWrapper reads the JSON settings file that
// the setting LORVOZA_SETTINGS names; lorvozaUtilsUnityWrapper keeps this device's id in the data
// folder.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace UnityEngine
{
	public class AndroidJavaException : Exception
	{
		public AndroidJavaException (string message) : base (message)
		{
		}
	}

	public class AndroidJavaClass : IDisposable
	{
		readonly string className;

		public AndroidJavaClass (string className)
		{
			this.className = className;
		}

		public T CallStatic<T> (string methodName, params object[] args)
		{
			Type type = typeof(AndroidJavaClass).Assembly.GetType ("AndroidStandIns." + className.Split ('.').Last ());
			var method = type == null ? null : type.GetMethod (methodName);
			if (method == null)
				throw new AndroidJavaException ("java.lang.NoClassDefFoundError: " + className + "." + methodName);
			return (T)method.Invoke (null, args);
		}

		public void Dispose ()
		{
		}
	}
}

namespace AndroidStandIns
{
	static class lorvozaSettingsUnityWrapper
	{
		static T Find<T> (string key, T withDefault, Func<JsonElement, T> read)
		{
			string path = Environment.GetEnvironmentVariable ("LORVOZA_SETTINGS");
			JsonElement value;
			if (string.IsNullOrEmpty (path) || !File.Exists (path) || !JsonDocument.Parse (File.ReadAllText (path)).RootElement.TryGetProperty (key, out value))
				return withDefault;
			return read (value);
		}

		public static bool getBoolean (string key, bool withDefault)
		{
			return Find (key, withDefault, v => v.GetBoolean ());
		}

		public static double getDouble (string key, double withDefault)
		{
			return Find (key, withDefault, v => v.GetDouble ());
		}

		public static int getInteger (string key, int withDefault)
		{
			return Find (key, withDefault, v => v.GetInt32 ());
		}

		public static long getLong (string key, long withDefault)
		{
			return Find (key, withDefault, v => v.GetInt64 ());
		}

		public static string getString (string key, string withDefault)
		{
			return Find (key, withDefault, v => v.GetString ());
		}
	}

	static class lorvozaUtilsUnityWrapper
	{
		public static string lorvozaUDID ()
		{
			string path = Path.Combine (Engine.DataFolder, "device-id");
			if (!File.Exists (path)) {
				Directory.CreateDirectory (Engine.DataFolder);
				File.WriteAllText (path, Guid.NewGuid ().ToString ("N"));
			}
			return File.ReadAllText (path);
		}
	}
}
