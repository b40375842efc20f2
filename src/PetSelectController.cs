/*
 * Runs the pet screen in two modes picked by the "Hatching" pref. One is a hatching panel that
 * reveals the pet earned at the current tank and level, or the final boss. The other is a pet
 * panel where the player picks up to three pets and buys upgrades with shells. Buttons are found
 * by position: PetPanel children 1, 2 and 3 hold PetName values 0-9, 10-19 and 20 onward. On the
 * hatching panel, child 0 is the name text, 1 the info text, 2 the pet animator, 3 the egg, 4 the
 * continue button, 5 the ability box and 6 the fireworks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PetSelectController : MonoBehaviour {

    /// <summary>
    /// Fixed array of maxNumber slots; only the first selectedNumber entries are in use.
    /// </summary>
    private BtnSelectPetController[] selectedPet;
    private int selectedNumber;

    /// <summary>
    /// The pet last shown by ShowPetInfo. The upgrade methods read it, and ResetPetInfo sets it to
    /// null.
    /// </summary>
    private BtnSelectPetController currentPet;

    [SerializeField] private Text txtMessage;
    [SerializeField] private Text txtPetName;
    [SerializeField] private Text txtPetInfo;
    [SerializeField] private Text txtAbilityInfo;
    [SerializeField] private Animator imgPet;
    [SerializeField] private Animator upgradePetEffect;

    [SerializeField] private Transform hatchingPanel;
    [SerializeField] private Transform PetPanel;
    [SerializeField] private Transform upgradePanel;
    [SerializeField] private Transform upgradeSuccessfulPanel;
    [SerializeField] private Transform upgradeNoticePanel;
    [SerializeField] private Transform notEnoughShellPanel;
    [SerializeField] private GameObject upgradePetInstructionPanel;

    [SerializeField] private GameObject[] buttonPanel;

    [SerializeField] private Button upgradeButton;

    [SerializeField] private AudioClip clickClip;
    [SerializeField] private AudioClip unclickableClip;
    [SerializeField] private AudioClip hatchClip;
    [SerializeField] private AudioClip eggBreakClip;
    [SerializeField] private AudioClip bossLaughClip;
    [SerializeField] private AudioClip BGMusic;
    [SerializeField] private AudioClip upgradeClip;
    [SerializeField] private AudioClip fireworksClip;

    /// <summary>
    /// This field initializer runs before Awake, which sizes selectedPet from it.
    /// </summary>
    private int maxNumber = 3;

    private void Awake() {
        selectedPet = new BtnSelectPetController[maxNumber];
        // The music is set and restarted every time here, with no check of the current clip.
        GameManager.MusicAudio.clip = BGMusic;
        GameManager.MusicAudio.Play();
        // A stored Hatching of 1 opens the reveal; any other value, including an unset 0, shows
        // the pet panel.
        if (PlayerPrefs.GetInt("Hatching") == 1) {
            SetUpHatchingPanel();
        }
        else {
            ShowPetPanel();
        }
    }

    private void SetUpHatchingPanel() {
        if (GameData.playerData.currentTank == 4 && GameData.playerData.currentLevel == 7) {
            // Setting a null clip and calling Play silences the music for the boss reveal.
            GameManager.MusicAudio.clip = null;
            GameManager.MusicAudio.Play();
            StartCoroutine(PlayHatchingEggAnimation_FinalBoss(hatchingPanel.GetChild(3).GetComponent<Animator>()));
        }
        else {
            BtnSelectPetController newPetInfo;
            // Tank 4 level 8 maps straight to PetPanel child 2, position 9, outside the formula
            // below.
            if(GameData.playerData.currentTank == 4 && GameData.playerData.currentLevel == 8) {
                newPetInfo = PetPanel.GetChild(2).GetChild(9).GetComponent<BtnSelectPetController>();
            } else {
                // The earned pet is (tank - 1) * 5 + level - 2. Tank 1 level 2 gives 0 and tank 2
                // level 3 gives 6. Tank 3 level 2 gives 10, which lands in row child 2 at position
                // 0.
                int index = (GameData.playerData.currentTank - 1) * 5 + GameData.playerData.currentLevel - 2;
                if (index < 10) {
                    newPetInfo = PetPanel.GetChild(1).GetChild(index).GetComponent<BtnSelectPetController>();
                }
                else if (index < 20) {
                    newPetInfo = PetPanel.GetChild(2).GetChild(index - 10).GetComponent<BtnSelectPetController>();
                }
                else {
                    newPetInfo = PetPanel.GetChild(3).GetChild(index - 20).GetComponent<BtnSelectPetController>();
                }
            }        
            StartCoroutine(PlayHatchingEggAnimation(hatchingPanel.GetChild(3).GetComponent<Animator>(), newPetInfo, false));
        }
    }

    /// <summary>
    /// Replays a reveal for a chosen pet. It first clears the texts, disables continue, hides the
    /// ability box and the fireworks with their children, and re-shows the egg, because a finished
    /// reveal leaves the egg hidden.
    /// </summary>
    private void SetUpHatchingPanel(PetName pet, bool isUpgradePet) {
        Animator egg = hatchingPanel.GetChild(3).GetComponent<Animator>();
        egg.SetTrigger("Reset");
        hatchingPanel.GetChild(2).GetComponent<Animator>().SetTrigger("Reset");
        hatchingPanel.GetChild(0).GetComponent<Text>().text = string.Empty;
        hatchingPanel.GetChild(1).GetComponent<Text>().text = string.Empty;
        hatchingPanel.GetChild(4).GetComponent<Button>().interactable = false;
        hatchingPanel.GetChild(5).gameObject.SetActive(false);
        hatchingPanel.GetChild(6).gameObject.SetActive(false);
        foreach (Transform child in hatchingPanel.GetChild(6)) {
            child.gameObject.SetActive(false);
        }
        egg.gameObject.SetActive(true);

        BtnSelectPetController newPetInfo;
        // The PetName value picks the row and the position, so 13 gives row child 2, position 3.
        int index = (int)pet;
        if (index < 10) {
            newPetInfo = PetPanel.GetChild(1).GetChild(index).GetComponent<BtnSelectPetController>();
        }
        else if (index < 20) {
            newPetInfo = PetPanel.GetChild(2).GetChild(index - 10).GetComponent<BtnSelectPetController>();
        }
        else {
            newPetInfo = PetPanel.GetChild(3).GetChild(index - 20).GetComponent<BtnSelectPetController>();
        }

        StartCoroutine(PlayHatchingEggAnimation(egg, newPetInfo, isUpgradePet));
    }

    /// <summary>
    /// Waits 0.1 s, fires the pet animator trigger named after the pet, and plays the hatch sounds
    /// and egg animation. After 2.05 s it fills the name and info, enables continue and hides the
    /// egg. Amp's trigger is fired only after that wait. With isUpgradePet set, the ability box and
    /// fireworks also appear.
    /// </summary>
    private IEnumerator PlayHatchingEggAnimation(Animator egg, BtnSelectPetController newPetInfo, bool isUpgradePet) {
        yield return new WaitForSeconds(0.1f);
        if(newPetInfo.petName != PetName.Amp) {
            hatchingPanel.GetChild(2).GetComponent<Animator>().SetTrigger("" + newPetInfo.petName);
        }
        GameManager.SoundAudio.PlayOneShot(hatchClip);
        GameManager.SoundAudio.PlayOneShot(eggBreakClip);
        egg.SetTrigger("Hatching");
        yield return new WaitForSeconds(2.05f);
        if (newPetInfo.petName == PetName.Amp) {
            hatchingPanel.GetChild(2).GetComponent<Animator>().SetTrigger("" + newPetInfo.petName);
        }
        hatchingPanel.GetChild(0).GetComponent<Text>().text = newPetInfo.petFullName;
        hatchingPanel.GetChild(1).GetComponent<Text>().text = newPetInfo.petInfo;
        hatchingPanel.GetChild(4).GetComponent<Button>().interactable = true;
        if (isUpgradePet) {
            hatchingPanel.GetChild(5).GetChild(0).GetComponent<Text>().text = newPetInfo.ability;
            hatchingPanel.GetChild(5).gameObject.SetActive(true);
            hatchingPanel.GetChild(6).gameObject.SetActive(true);
            GameManager.SoundAudio.PlayOneShot(fireworksClip);
        }
        egg.gameObject.SetActive(false);
    }

    /// <summary>
    /// The egg breaks, the laugh plays 1.9 s later, and the fixed boss texts and the continue
    /// button come 1.5 s after that.
    /// </summary>
    private IEnumerator PlayHatchingEggAnimation_FinalBoss(Animator egg) {
        GameManager.SoundAudio.PlayOneShot(eggBreakClip);
        egg.SetTrigger("Hatching_FinalBoss");
        yield return new WaitForSeconds(1.9f);
        GameManager.SoundAudio.PlayOneShot(bossLaughClip);
        yield return new WaitForSeconds(1.5f);
        hatchingPanel.GetChild(0).GetComponent<Text>().text = "Evil Alien Mastermind";
        hatchingPanel.GetChild(1).GetComponent<Text>().text = "Evil Alien Mastermind actually isn't very helpful at all. Unless you consider devouring the entire contents of your fishtank helpful.";
        hatchingPanel.GetChild(4).GetComponent<Button>().interactable = true; 
    }

    public void AddPet(BtnSelectPetController pet) {
        // While a slot is free the pet goes into the next one. With three already chosen it is
        // refused, and ChangeButtonStatus is called on the button instead.
        if (selectedNumber < maxNumber) {
            GameManager.SoundAudio.PlayOneShot(clickClip);
            selectedPet[selectedNumber] = pet;
            selectedNumber++;
            UpdateTxtMessage();
        }
        else {
            GameManager.SoundAudio.PlayOneShot(unclickableClip);
            pet.GetComponent<BtnSelectPetController>().ChangeButtonStatus();
        }
    }

    public void RemovePet(BtnSelectPetController pet) {
        // Only used slots are searched, so a pet that was never selected leaves the count
        // unchanged.
        for (int i = 0; i < selectedNumber; i++) {
            if (selectedPet[i] == pet) {
                GameManager.SoundAudio.PlayOneShot(clickClip);
                for (int j = i + 1; j < selectedNumber; j++) {
                    selectedPet[i] = selectedPet[j];
                }
                selectedNumber--;
                UpdateTxtMessage();
                break;
            }
        }
    }

    private void UpdateTxtMessage() {
        // Counts down to the party size: with 1 of 3 chosen the text asks for 2 more pets, with 2
        // it asks for 1, and a full party clears the text.
        if (selectedNumber == maxNumber) {
            txtMessage.text = string.Empty;
        }
        else if (selectedNumber == maxNumber - 1) {
            txtMessage.text = "Choose 1 more pet to take to the next level";
        }
        else {
            txtMessage.text = "Choose " + (maxNumber - selectedNumber) + " more pets to take to the next level";
        }
    }

    public void ShowPetInfo(BtnSelectPetController pet) {
        currentPet = pet;
        // PetName values of 5 and above show COMING SOON and no ability. An already upgraded pet
        // shows its ability with a blank, disabled button, and any other pet gets an active
        // UPGRADE button. upgradePet is indexed by the PetName value.
        if ((int)pet.petName >= 5) {
            upgradeButton.interactable = false;
            upgradeButton.transform.GetChild(0).GetComponent<Text>().text = "COMING SOON";
            txtAbilityInfo.transform.parent.gameObject.SetActive(false);
        }
        else if (GameData.playerData.upgradePet[(int)pet.petName]) {
            upgradeButton.interactable = false;
            upgradeButton.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
            txtAbilityInfo.text = pet.ability;
            txtAbilityInfo.transform.parent.gameObject.SetActive(true);
        }
        else {
            upgradeButton.interactable = true;
            upgradeButton.transform.GetChild(0).GetComponent<Text>().text = "UPGRADE";
            txtAbilityInfo.transform.parent.gameObject.SetActive(false);
        }
        txtPetName.text = "" + pet.petName;
        txtPetInfo.text = pet.petInfo;
        imgPet.SetTrigger("" + pet.petName);
    }

    private void ResetPetInfo() {
        currentPet = null;
        upgradeButton.interactable = false;
        upgradeButton.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
        txtAbilityInfo.transform.parent.gameObject.SetActive(false);
        txtPetName.text = string.Empty;
        txtPetInfo.text = string.Empty;
        imgPet.SetTrigger("Reset");
    }

    public void UpgradeButton_Click() {
        // Upgrades go in PetName order. Value 0 is always open, and any other pet needs the one
        // before it upgraded, so value 3 needs upgradePet[2].
        if((int)currentPet.petName == 0 || GameData.playerData.upgradePet[(int)currentPet.petName - 1]) {
            ShowUpgradePanel();
        }
        else {
            ShowNoticePanel();
        }
    }

    public  void StartUpgradePet() {
        // Shells are only checked here; they are deducted in UpgradePet after the effect has
        // played.
        if(GameData.playerData.shells >= currentPet.cost) {
            StartCoroutine(UpgradePet());
        } else {
            notEnoughShellPanel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the success panel with its content hidden and runs the effect. After 1 s it reveals
    /// the content, marks the pet upgraded, subtracts the cost and saves.
    /// </summary>
    private IEnumerator UpgradePet() {
        GameManager.SoundAudio.PlayOneShot(upgradeClip);
        upgradeSuccessfulPanel.GetChild(0).gameObject.SetActive(false);
        upgradeSuccessfulPanel.gameObject.SetActive(true);
        upgradePanel.gameObject.SetActive(false);
        upgradePetEffect.SetTrigger("Upgrade");
        yield return new WaitForSeconds(1f);
        upgradeSuccessfulPanel.GetChild(0).gameObject.SetActive(true);
        GameData.playerData.upgradePet[(int)currentPet.petName] = true;
        GameData.playerData.shells -= currentPet.cost;
        GameData.SavePlayerData();
    }
    private void ShowUpgradePanel() {
        upgradePanel.GetChild(0).GetChild(1).GetComponent<Text>().text = currentPet.ability;
        upgradePanel.GetChild(0).GetChild(2).GetComponent<Text>().text = "Cost: " + currentPet.cost;
        upgradePanel.gameObject.SetActive(true);
    }

    private void ShowNoticePanel() {
        // Names the pet one PetName value below the current one, whose upgrade must come first.
        upgradeNoticePanel.GetChild(0).GetChild(1).GetComponent<Text>().text = "You have to upgrade " + (PetName)((int)currentPet.petName - 1) + " first";
        upgradeNoticePanel.gameObject.SetActive(true);
    }

    public void ClosePanel(GameObject panel) {
        panel.SetActive(false);
    }

    public void btnMenu_Click() {
        GameManager.instance.LoadScene("MainMenu");
    }

    public void btnContinue_Click() {
        // Only the used slots are copied, in selection order, so fewer than three pets can be
        // taken.
        GameData.selectedPets = new List<PetName>();
        for (int i = 0; i < selectedNumber; i++) {
            GameData.selectedPets.Add(selectedPet[i].petName);
        }
        GameManager.instance.LoadScene("GamePlay");
    }

    public void btnCloseHatchingPanel_Click() {
        // Past the last slot (a tank above 5, or tank 5 beyond level 6), progress wraps to tank
        // 1-1 and the menu loads. Otherwise the final boss, the bonus round or the pet choice
        // follows, and starter pets are picked as in the menu when three or fewer are unlocked.
        if (GameData.playerData.currentTank > 5 || (GameData.playerData.currentTank == 5 && GameData.playerData.currentLevel > 6)) {
            GameData.playerData.currentLevel = 1;
            GameData.playerData.currentTank = 1;
            GameManager.instance.LoadScene("MainMenu");
        }
        else if (GameData.playerData.currentTank == 4 && GameData.playerData.currentLevel == 7) {
            GameManager.instance.LoadScene("Gameplay_FinalBoss");
        }
        else if(GameData.playerData.currentLevel == 6) {
            PlayerPrefs.SetInt("Hatching", 0);
            GameManager.instance.LoadScene("BonusRound");
        }
        else if (GameData.playerData.unlockedPets > 3) {
            ShowPetPanel();
        }
        else {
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

    public void _ShowUpgradePetHatching() {
        PetPanel.gameObject.SetActive(false);
        // Reuses the reveal with isUpgradePet set, so the new ability and the fireworks show. The
        // success panel and its content are then hidden for the next upgrade.
        SetUpHatchingPanel(currentPet.petName, true);
        hatchingPanel.gameObject.SetActive(true);
        upgradeSuccessfulPanel.gameObject.SetActive(false);
        upgradeSuccessfulPanel.GetChild(0).gameObject.SetActive(false);
    }


    private void ShowPetPanel() {
        // Cuts any reveal sound still playing before the panel opens.
        GameManager.SoundAudio.Stop();
        // unlocked_Presto decides which of the two button panels shows.
        if (GameData.playerData.unlocked_Presto) {
            buttonPanel[0].SetActive(false);
            buttonPanel[1].SetActive(true);
            if (currentPet == null) {
                upgradeButton.interactable = false;
                upgradeButton.transform.GetChild(0).GetComponent<Text>().text = "UPGRADE";
            }
        }
        else {
            buttonPanel[0].SetActive(true);
            buttonPanel[1].SetActive(false);
        }
        hatchingPanel.gameObject.SetActive(false);
        PetPanel.gameObject.SetActive(true);
        // Runs after the panel switch and clears the info area along with currentPet.
        ResetPetInfo();
        // The upgrade instruction panel is spawned while Presto is unlocked and the first pet has
        // not been upgraded yet.
        if (GameData.playerData.unlocked_Presto && !GameData.playerData.upgradePet[0]) {
            Instantiate(upgradePetInstructionPanel, PetPanel);
        }
    }
}
