using UnityEngine;

public class InGamePopup : MonoBehaviour
{
	public GameObject newItemStoreBadge;

	public ShopManager shop;
	// Use this for initialization
	void Start ()
	{
		refresh ();
	}

	void OnEnable ()
	{
		refresh ();
	}

	void refresh ()
	{	
		// Hidden first so the badge always matches the current check each time the popup is shown.
		newItemStoreBadge.SetActive (false);
		if (shop.hasNewContent ()) {
			newItemStoreBadge.SetActive (true);
		}

	}


	// Update is called once per frame
	void Update ()
	{
	
	}
}
