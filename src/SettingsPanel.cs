/*
 * Swaps the settings panel in for whichever panel was open and restores that panel on back.
 * onSettingsGearClicked stores the open panel in lastUsedPanel, hides it and every object tagged
 * "Panel", then shows settings. backButton, also reached through Escape, reactivates lastUsedPanel
 * and hides settings. Each frame the panel mirrors the Facebook login state and refreshes the coin
 * count from Inventory.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Facebook.Unity;

public class SettingsPanel : MonoBehaviour {

    
    public GameObject settingsPanel;
    public GameObject mainPanel;
    public GameObject shopPanel;
    public GameObject gameOverPanel;
    public GameObject lastUsedPanel;
    public GameObject MainPanelExtended;
    public Text coinDisplay;

    public GameObject FBButton;
    public GameObject playerID;

    void Awake() {

        coinDisplay.text = Inventory.Instance.Coins.ToString("N0");
        if(FacebookManager.Instance.isLoggedIn){
            FBButton.SetActive(false);
            playerID.SetActive(true);
            playerID.GetComponent<Text>().text = FacebookManager.Instance.FBUserID;
        } else {
            playerID.SetActive(false);
            FBButton.SetActive(true);
        }

    }

	// Update is called once per frame
	void Update () {

        // Escape on any frame runs the same path as the on-screen back button.
        if(Input.GetKeyDown(KeyCode.Escape)) {
            backButton();
        }

        // Re-checked every frame, so a login completed while the panel is open swaps the button
        // for the user id label.
        if(FacebookManager.Instance.isLoggedIn){

            FBButton.SetActive(false);
            playerID.SetActive(true);
            playerID.GetComponent<Text>().text = "player id : " + FacebookManager.Instance.FBUserID;
        } else {
            playerID.SetActive(false);
            FBButton.SetActive(true);
        }
        coinDisplay.text = Inventory.Instance.Coins.ToString("N0");
    }


    public void onSettingsGearClicked() {

        if(mainPanel.activeInHierarchy) {
            lastUsedPanel = mainPanel;
        } else if (gameOverPanel.activeInHierarchy) {
            lastUsedPanel = gameOverPanel;
        } else if (settingsPanel.activeInHierarchy) {
            // Settings is already open: returns before lastUsedPanel is overwritten, so back still
            // leads to the earlier panel.
            return;
        } else {
            if (mainPanel.activeInHierarchy)
            {
                lastUsedPanel = mainPanel;
            } else if (MainPanelExtended.activeInHierarchy) {
                lastUsedPanel = MainPanelExtended;
            }
            else {
                // With none of the other panels active, the shop is taken as the panel to restore.
                lastUsedPanel = shopPanel;
            }
        }
        SoundManager.Instance.playMergeSound();

        lastUsedPanel.SetActive(false);
        // Hides every "Panel"-tagged object, not only lastUsedPanel, so only settings stays
        // visible.
        GameObject[] panels = GameObject.FindGameObjectsWithTag("Panel");
        foreach(GameObject panel in panels) {
            panel.SetActive(false);
        }
        settingsPanel.SetActive(true);
    }

    public void backButton() {
        SoundManager.Instance.playMergeSound();

        lastUsedPanel.SetActive(true);
        settingsPanel.SetActive(false);
    }

    


}
