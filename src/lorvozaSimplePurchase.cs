/*
 * Static simple-purchase entry points; each method throws System.Exception when called, so callers
 * must catch it or avoid calling.
 */
using UnityEngine;

public class lorvozaSimplePurchase
{
		public static bool isPurchasedSimple ()
		{
				throw new System.Exception ("Not implemented");
		}

		public static void startServiceWithDelegate ()
		{
				throw new System.Exception ("Not implemented");
		}

		public static void startSimplePurchase ()
		{
				throw new System.Exception ("Not implemented");
		}

		public static void startSimpleRestore ()
		{
				throw new System.Exception ("Not implemented");
		}
}
