// Stand-in for the Fabric Answers analytics library (Fabric.Answers): each event is written to the
// log, and nothing is sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Fabric.Answers
{
	public static class Answers
	{
		static string Describe (Dictionary<string, object> attributes)
		{
			return attributes == null ? string.Empty : " " + string.Join (", ", attributes.Select (a => a.Key + "=" + a.Value));
		}

		public static void LogPurchase (decimal? price, string currency, bool? success, string purchaseId, string itemType, string itemId, Dictionary<string, object> customAttributes)
		{
			Debug.Log ("Answers: purchase " + itemType + " " + itemId + Describe (customAttributes));
		}

		public static void LogCustom (string eventName, Dictionary<string, object> customAttributes)
		{
			Debug.Log ("Answers: " + eventName + Describe (customAttributes));
		}

		public static void LogLevelEnd (string levelName, double? score)
		{
			Debug.Log ("Answers: level end, score " + score);
		}
	}
}
