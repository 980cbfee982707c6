/*
 * Holds public string constants used as notification names, plus a version string; the class has
 * no state or methods, so callers post or compare these values directly.
 */
using UnityEngine;


public class lorvozaCommon
{
	public const string UNITY_WRAPPER_VERSION = "5.10.1";
	
	public const string BFGBRANDING_NOTIFICATION_COMPLETED = "BFGBRANDING_NOTIFICATION_COMPLETED";
	
	// Used for Promo Dashboard notification
    public const string BFGPROMODASHBOARD_NOTIFICATION_MAINMENU = "BFGPROMODASHBOARD_NOTIFICATION_MAINMENU";
    /// <summary>
    /// The cold-start constant's value is the CONTINUE string, not its own name, so any listener
    /// must match on this value.
    /// </summary>
    public const string BFGPROMODASHBOARD_NOTIFICATION_COLDSTART = "BFGPROMODASHBOARD_NOTIFICATION_CONTINUE";
    /// <summary>
    /// Likewise, the warm-start value is the APPLICATION_RESUMED string rather than the constant's
    /// name.
    /// </summary>
    public const string BFGPROMODASHBOARD_NOTIFICATION_WARMSTART = "BFGPROMODASHBOARD_NOTIFICATION_APPLICATION_RESUMED";
	
	// Placements notifications
	public const string LORVOZA_NOTIFICATION_PLACEMENT_CONTENT_OPENED = "LORVOZA_NOTIFICATION_PLACEMENT_CONTENT_OPENED";
	public const string LORVOZA_NOTIFICATION_PLACEMENT_CONTENT_CLOSED = "LORVOZA_NOTIFICATION_PLACEMENT_CONTENT_CLOSED";

    // IAP notifications
    public const string NOTIFICATION_POST_CURRENT_INVENTORY_SUCCEEDED = "NOTIFICATION_POST_CURRENT_INVENTORY_SUCCEEDED";
    public const string NOTIFICATION_PURCHASE_PRODUCTINFORMATION = "NOTIFICATION_PURCHASE_PRODUCTINFORMATION";
    public const string NOTIFICATION_PURCHASE_SUCCEEDED = "NOTIFICATION_PURCHASE_SUCCEEDED";
    public const string NOTIFICATION_PURCHASE_FAILED = "NOTIFICATION_PURCHASE_FAILED";
    public const string NOTIFICATION_RESTORE_SUCCEEDED = "NOTIFICATION_RESTORE_SUCCEEDED";
    public const string NOTIFICATION_RESTORE_FAILED = "NOTIFICATION_RESTORE_FAILED";
}
