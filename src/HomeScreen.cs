using UnityEngine;

public class HomeScreen : MonoBehaviour
{
	public GameManager gm;

	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Unity reports the Android back button as Escape, so back exits from the home screen.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			gm.exitApplication ();
		}
	}
}
