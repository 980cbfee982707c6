/*
 * Plays the game's sound effects and keeps one on/off setting for both music and effects, saved in
 * PlayerPrefs under "playerSoundMute" (0 on, 1 off). Every play method checks sfxMuteValue and
 * otherwise uses AudioSource.PlayClipAtPoint, which plays the clip from a temporary source at the
 * given world position.
 */
using UnityEngine;
using UnityEngine.UI;


public class SoundManager : MonoBehaviour {


		
	public AudioSource musicSource;
	public AudioClip merge;
	public AudioClip moveLeft;
	public AudioClip moveRight;
	public AudioClip moveUp;
	public AudioClip moveDown;
	public AudioClip x;
	public AudioClip successJoy;
	public AudioClip poof;
	public static SoundManager Instance;
	
	int musicMuteValue;
	int sfxMuteValue;
	
	public Toggle musicToggle;
	public GameObject soundOn;
	public GameObject soundOff;

	// Use this for initialization
	void Awake () {
		Instance = this;

		// A missing preference reads as 0, so sound starts on; the toggle is set from it, and
		// toggleSound then applies it to the music, the icons and the stored value.
		sfxMuteValue = PlayerPrefs.GetInt ("playerSoundMute", 0);
		if (sfxMuteValue == 0) {
			musicToggle.isOn = true;
		} else {
			musicToggle.isOn = false;;
		}
		toggleSound ();
		
	}
	// Use this for initialization
	void Start () {

	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void toggleSound(){
		// The toggle state decides everything: off mutes the music source, shows the off icon and
		// saves 1; on does the reverse and saves 0.
		if (!musicToggle.isOn) {
			soundOn.SetActive(false);
			soundOff.SetActive(true);
			muteMusic ();
			sfxMuteValue = 1;
		}else{
			soundOn.SetActive(true);
			soundOff.SetActive(false);
			unmuteMusic ();
			sfxMuteValue = 0;
		}
		
		PlayerPrefs.SetInt ("playerSoundMute", sfxMuteValue);

	}
	
	public void muteMusic(){
		musicMuteValue = 1;
		musicSource.mute = true;
	}
	public void unmuteMusic(){
		musicMuteValue = 0;
		musicSource.mute = false;
	}
	
	public void playMergeSound(){
		if (sfxMuteValue == 0) {	
			AudioSource.PlayClipAtPoint (merge, new Vector3 (0, 0));
		}
	}

	public void playMergeSound(Vector3 location){
		if (sfxMuteValue == 0) {				
			AudioSource.PlayClipAtPoint(merge, location);
		}
	}
	
	public void playMoveLeftSound(Vector3 location){
		if (sfxMuteValue == 0) {			
			AudioSource.PlayClipAtPoint(moveLeft, location);
		}
	}
	
	public void playMoveDownSound(Vector3 location){
		if (sfxMuteValue == 0) {		
			AudioSource.PlayClipAtPoint(moveDown, location);
		}
	}
	
	public void playMoveUpSound(Vector3 location){
		if (sfxMuteValue == 0) {		
			AudioSource.PlayClipAtPoint(moveUp, location);
		}
	}
	
	public void playMoveRightSound(Vector3 location){
		if (sfxMuteValue == 0) {		
			AudioSource.PlayClipAtPoint(moveRight, location);
		}
	}
	
	
	public void playClumpAppear(Vector3 location){
		if (sfxMuteValue == 0) {
			AudioSource.PlayClipAtPoint(x, location);
		}
	}
	
	public void playJoyMatch(Vector3 location){
		if (sfxMuteValue == 0) {
			AudioSource.PlayClipAtPoint(successJoy, location);
		}
	}
	
	public void playPoof(Vector3 location){
		if (sfxMuteValue == 0) {
			AudioSource.PlayClipAtPoint(poof, location);
		}
	}

}
