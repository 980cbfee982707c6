using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One cell of the board. Number 0 is empty; a positive number shows its emoji from the active
/// pack; a negative one is a blocker, showing how many moves it stays.
/// </summary>
public class Tile : MonoBehaviour
{
	public Text TileText;
	public Image TileImage;
	public Animator TileAnimator;
	public Color32 EmptyColor = new Color32 (205, 193, 180, 255);
	public bool mergedThisTurn;

	private int number;
	private TileStyle style;

	public int Number {
		get {
			return number;
		}
	}

	public TileStyle Style {
		get {
			return style;
		}
	}

	public void SetStyle (int value, TileStyle tileStyle)
	{
		number = value;
		style = tileStyle;
		ApplyStyle ();
	}

	public void ApplyStyle ()
	{
		if (style == null) {
			TileText.text = string.Empty;
			TileImage.sprite = null;
			TileImage.color = EmptyColor;
			transform.localScale = Vector3.one;
			return;
		}
		TileText.text = Mathf.Abs (number).ToString ();
		TileText.color = style.TextColor;
		TileImage.color = style.TileColor;
		TileImage.sprite = Resources.Load<Sprite> (Inventory.Instance.GetActiveEmoji () + "/" + style.nameOfEmoji);
		transform.localScale = new Vector3 (style.scale, style.scale, 1f);
	}

	public void PlayAwakeAnimation ()
	{
		TileAnimator.Play ("TileAwake");
	}

	public void PlayBlockerAnimation ()
	{
		TileAnimator.Play ("BlockerAppear");
	}
}
