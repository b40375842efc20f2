/*
 * Drives the main menu. It loads the save if needed, restores the volume sliders, shows shells and
 * adventure progress, and starts the menu music. It then waits for the Firebase controller to
 * initialize before checking the game version and hiding the loading panel. Buttons load scenes
 * chosen from currentTank and currentLevel. GameManager events, subscribed while the object is
 * enabled, either open the update panel or request notifications, and they deliver the
 * notification list that spawns popups.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour {

    [SerializeField] private GameObject optionPanel;
    [SerializeField] private GameObject updateGamePanel;
    [SerializeField] private GameObject speechBubble;
    [SerializeField] private GameObject loadingPanel;
    [SerializeField] private GameObject selectTankPanel;
    [SerializeField] private GameObject confirmSelectTankPanel;
    [SerializeField] private GameObject[] notificationPrefabs;

    [SerializeField] private Slider musicSlider;
    [SerializeField] private Slider soundSlider;
    [SerializeField] private AudioClip BGMusic;
    [SerializeField] private AudioClip clickClip;
    [SerializeField] private Text adventureProgressText;
    [SerializeField] private Text currentShell;

    /// <summary>
    /// Done in Awake so the save is in memory before Start reads GameData.playerData.
    /// </summary>
    private void Awake() {
        if (GameData.playerData == null) {
            GameData.LoadPlayerData();
        }
    }
    private void Start() {
        // Volumes are saved inverted (1 - slider), so an unset key that reads 0 gives a full
        // slider, and a slider at 0.7 is stored as 0.3.
        musicSlider.value = 1 - PlayerPrefs.GetFloat("MusicVol");
        soundSlider.value = 1 - PlayerPrefs.GetFloat("SoundVol");
        currentShell.text = "" + GameData.playerData.shells;
        // Progress outside the known range resets to tank 1-1: any tank above 5, or any level
        // above 6 except the final-boss slot. Tank 3 level 7 resets, but tank 4 level 7 is kept.
        if (GameData.playerData.currentTank > 5 || (GameData.playerData.currentLevel > 6 && (GameData.playerData.currentTank != 4 || GameData.playerData.currentLevel != 7)) ) {
            GameData.playerData.currentLevel = 1;
            GameData.playerData.currentTank = 1;
        }
        // Level 6 is labelled as a bonus tank and tank 4 level 7 as the final boss. Any other pair
        // reads "Tank t-l", for example "Tank 2-3".
        if (GameData.playerData.currentLevel == 6) {
            adventureProgressText.text = "Bonus tank " + GameData.playerData.currentTank;
        }
        else if (GameData.playerData.currentTank == 4 && GameData.playerData.currentLevel == 7) {
            adventureProgressText.text = "Final boss";
        }
        else {
            adventureProgressText.text = "Tank " + GameData.playerData.currentTank + "-" + GameData.playerData.currentLevel;
        }

        GameObject.Find("VersionText").GetComponent<Text>().text = "Version " + Application.version;
        SetupSpeechBubble();
        if (GameManager.MusicAudio.clip == null || GameManager.MusicAudio.clip != BGMusic) {
            GameManager.MusicAudio.clip = BGMusic;
            GameManager.MusicAudio.Play();
        }
        StartCoroutine(PrepareOnlineData());
    }

    private void SetupSpeechBubble() {
        if (GameData.FBDatabaseCtr.isSignedIn) {
            speechBubble.transform.GetChild(0).GetComponent<Text>().text = "Welcome back,\n" + GameData.playerName;
            speechBubble.SetActive(true);
        }
    }

    /// <summary>
    /// Polls each frame until initialization finishes. The version check runs only with a network,
    /// and the loading panel is hidden either way.
    /// </summary>
    private IEnumerator PrepareOnlineData() {
        if(!GameData.FBDatabaseCtr.isInitialized) {
            GameData.FBDatabaseCtr.StartInitializeFirebase();
            while(!GameData.FBDatabaseCtr.isInitialized) {
                yield return null;
            }
        }

        if (Application.internetReachability != NetworkReachability.NotReachable) {
            GameData.FBDatabaseCtr.CheckVersion();
        }

        loadingPanel.SetActive(false);
    }

    #region Buttons
    public void _PlayButton() {
        // A Hatching value of 0 makes the pet-select scene open its pet panel instead of the
        // hatching panel.
        PlayerPrefs.SetInt("Hatching", 0);
        if (GameData.playerData.currentLevel == 6) {
            GameManager.instance.LoadScene("BonusRound");
        }
        else if (GameData.playerData.currentTank == 4 && GameData.playerData.currentLevel == 7) {
            GameManager.instance.LoadScene("Gameplay_FinalBoss");
        }
        else if (GameData.playerData.unlockedPets > 3) {
            GameManager.instance.LoadScene("PetSelect");
        }
        else {
            // With three or fewer pets unlocked, the first pets are taken in a fixed order, so
            // unlockedPets 2 gives Stinky and Niko; more than three opens the pet-select scene
            // instead.
            GameData.selectedPets = new List<PetName>();
            if (GameData.playerData.unlockedPets > 0) {
                GameData.selectedPets.Add(PetName.Stinky);
            }
            if (GameData.playerData.unlockedPets > 1) {
                GameData.selectedPets.Add(PetName.Niko);
            }
            if (GameData.playerData.unlockedPets > 2) {
                GameData.selectedPets.Add(PetName.Itchy);
            }
            GameManager.instance.LoadScene("GamePlay");
        }        
    }

    public void _HallOfFameButton() {
        GameManager.instance.LoadScene("HallOfFame");
    }
    public void _OptionButton() {
        if (optionPanel.activeInHierarchy) {
            optionPanel.SetActive(false);
        }
        else {
            optionPanel.SetActive(true);
        }
    }
    public void _QuitButton() {
        Application.Quit();
    }

    public void _SignOutButton() {
        GameData.FBDatabaseCtr.SignOutFirebase();
        speechBubble.SetActive(false);
        // Sign-out clears the player data; the menu opens again on the local save.
        GameManager.instance.LoadScene("MainMenu");
    }
    #endregion

    #region Adjust Vol
    public void _ChangedMusicVol() {
        // The slider value goes straight to the volume, and the pref stores its inverse to match
        // Start.
        GameManager.MusicAudio.volume = musicSlider.value;
        PlayerPrefs.SetFloat("MusicVol", 1 - musicSlider.value);
    }
    public void _ChangedSoundVol() {
        GameManager.SoundAudio.volume = soundSlider.value;
        // The click plays after the volume change, so it sounds at the new level.
        GameManager.SoundAudio.PlayOneShot(clickClip);
        PlayerPrefs.SetFloat("SoundVol", 1 - soundSlider.value);
    }
    #endregion

    /// <summary>
    /// Adds shells (a negative value subtracts), saves at once and refreshes the counter.
    /// </summary>
    public void _ChangeShellsValue(int shells) {
        GameData.playerData.shells += shells;
        GameData.SavePlayerData();
        currentShell.text = "" + GameData.playerData.shells;
    }

    public void _CloseUpdateGamePanel() {
        if (Application.internetReachability != NetworkReachability.NotReachable) {
            GameData.FBDatabaseCtr.GetUpdateUrl();
        }
    }
    public void _ShowHideSelectTankPanel(bool showPanel) {
        selectTankPanel.SetActive(showPanel);
    }

    public void _ShowConfirmSelectTankPanel(int tank) {
        // The tank number is written into the ButtonSelectTank found at child 0, child 1, before
        // the panel shows.
        confirmSelectTankPanel.transform.GetChild(0).GetChild(1).GetComponent<ButtonSelectTank>().tank = tank;
        confirmSelectTankPanel.SetActive(true);
    }

    public void _HideConfirmSelectTankPanel() {
        confirmSelectTankPanel.SetActive(false);
    }

    #region Delegate
    /// <summary>
    /// Handlers are subscribed only while enabled and removed in OnDisable, so the static events do
    /// not call into a disabled or destroyed menu.
    /// </summary>
    private void OnEnable() {
        GameManager.OnSetupUpdateGamePanel += SetupUpdateGamePanel;
        GameManager.OnLoadNotifications += LoadNotifications;
    }

    private void OnDisable() {
        GameManager.OnSetupUpdateGamePanel -= SetupUpdateGamePanel;
        GameManager.OnLoadNotifications -= LoadNotifications;
    }

    /// <summary>
    /// A true flag opens the update panel; false asks the Firebase controller for notifications
    /// instead.
    /// </summary>
    private void SetupUpdateGamePanel(bool showPanel) {
        if (showPanel) {
            ShowHideUpdateGamePanel(true);
        }
        else {
            GameData.FBDatabaseCtr.GetNotifications();
        }
    }

    private void ShowHideUpdateGamePanel(bool showPanel) {
        updateGamePanel.SetActive(showPanel);
    }

    /// <summary>
    /// Walks the list from the end. Each notification without a "notification_" + id key spawns a
    /// popup from notificationPrefabs[type] next to the option panel. Non-repeating ones then set
    /// that key so they show only once, while repeating ones show on every load.
    /// </summary>
    private void LoadNotifications(List<Notification> notificationList) {
        if (notificationList == null)
            return;
        Transform parent = optionPanel.transform.parent;
        for (int i = notificationList.Count - 1; i >= 0; i--) {
            Notification notification = notificationList[i];
            if (!PlayerPrefs.HasKey("notification_" + notification.id)) {
                NotificationPanel notificationPanel = Instantiate(notificationPrefabs[notification.type], parent).GetComponent<NotificationPanel>();
                notificationPanel._Init(notification.content, notification.url);
                notificationPanel.gameObject.SetActive(true);
                if (!notification.repeat) {
                    PlayerPrefs.SetInt("notification_" + notification.id, 1);
                }
            }
        }
    }
    #endregion
}
