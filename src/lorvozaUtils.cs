/*
 * Device identifier helpers: lorvozaUDID asks an Android Java wrapper for its value, while
 * lorvozaIDFV throws System.Exception.
 */
using UnityEngine;

public class lorvozaUtils
{
		public static string lorvozaUDID ()
		{
				using (AndroidJavaClass lorvozaUtils = new AndroidJavaClass ("com.bigfishgames.bfgunityandroid.lorvozaUtilsUnityWrapper")) {
						return lorvozaUtils.CallStatic<string> ("lorvozaUDID");
				}
		}

		public static string lorvozaIDFV ()
		{
				throw new System.Exception ("Not implemented");
		}
}
