/*
 * Holds two string constants naming gating notifications, one to continue play and one to return
 * to the main menu.
 */
using UnityEngine;



public class lorvozaGatingManager
{
	public const string NOTIFICATION_CONTINUE_GAME_PLAY = "NOTIFICATION_CONTINUE_GAME_PLAY";
	public const string NOTIFICATION_SEND_USER_TO_MAIN_MENU = "NOTIFICATION_SEND_USER_TO_MAIN_MENU";
}
