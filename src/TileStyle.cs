/*
 * Look and movability of one tile value.
 */
using UnityEngine;
using System;

[System.Serializable]
public class TileStyle {
	public int Number;
	public Color32 TileColor;
	public Color32 TextColor;
	public string nameOfEmoji;
    public float scale;
	public bool canMove;
}
