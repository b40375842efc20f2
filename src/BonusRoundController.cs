/*
 * Runs a timed bonus round. After an intro delay it starts the shell spawner. Clicks on colliders
 * tagged "Money" fly shells to a collector and add chained points while the timer counts down.
 * When time is up and no shells remain under the "Shells" object, EndGame adds score plus tank
 * reward to the player data, advances tank and level, and saves, while ShowResult animates the
 * tally. Every panel goes through _ShowHidePanel: showing one pauses time and play, and hiding
 * resumes only when no active object tagged "Panel" remains. A rewarded ad rolls the tank and
 * level back and reloads the bonus scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class BonusRoundController : MonoBehaviour
{
    [SerializeField]
    GameObject popupScore;
    [SerializeField]
    Slider musicSlider, soundSlider;

    /// <summary>
    /// Taken from this same GameObject in Init; its stop flag is raised once the timer reaches
    /// zero.
    /// </summary>
    ShellsSpawner shellsSpawner;

    //Game Setting
    [Space(10)]
    int score;
    [SerializeField]
    Text ScoreText, TimeRemainingText;
    [SerializeField]
    [Space(10)]
    float calculateTime, calculateSpeedTime;
    [SerializeField]
    Button continueButton;
    [SerializeField]
    Text bonusRewardResultText, tankRewardResultText, oldBalanceResultText, newBalanceResultText, bonusMessageText;
    [SerializeField]
    AudioClip BGMusic, resultPanelBGMusic, coinClip, clickClip, showResultTextClip, showResultTextCompleteClip;
    /// <summary>
    /// isPlaying gates the countdown and click handling; skipShowResult is set by a click on the
    /// result panel and is never cleared.
    /// </summary>
    bool isPlaying, skipShowResult;
    [SerializeField]
    GameObject pausePanel, warningPanel, confirmExitPanel, resultPanel, adsErrorPanel, internetErrorPanel, loadingAdsPanel, watchAdsPanel, bonusRoundStart;
    [SerializeField]
    Text watchAdsButtonText;

    [SerializeField]
    [Space(10)]
    Transform ShellsCollector;
    /// <summary>
    /// Parent of the live shells; its child count decides when the round may end.
    /// </summary>
    Transform Shells;

    /// <summary>
    /// World bounds of the tank, filled by ModifyTankSize from this RectTransform's corners.
    /// </summary>
    float tank_minX = 0f, tank_maxX = 0f, tank_minY = 0f, tank_maxY = 0f;
    float time;
    /// <summary>
    /// Counts consecutive collections of shells with the same score value; reaching maxChain pays
    /// MaxChainScore and resets it.
    /// </summary>
    int chain = 0;
    const int maxChain = 10;
    /// <summary>
    /// Score value of the last collected shell; 0 until the first collection.
    /// </summary>
    int currentShell;
    [HideInInspector]
    public bool isShowingAds;

    void Start()
    {
        // Subscribed before Init's save-related work so a save result can reach
        // SavePlayerDataResult; removed again in OnDestroy.
        GameManager.OnSavePlayerDataResult += SavePlayerDataResult;
        Init();
        SetUpMelreNiaAds();
        StartCoroutine(StartGame());
    }

    void Init()
    {
        ModifyTankSize();
        // PlayerPrefs stores the inverted volume, so a stored 0.25 gives volume 0.75 and a missing
        // key (read as 0) gives full volume.
        GameManager.MusicAudio.volume = 1 - PlayerPrefs.GetFloat("MusicVol");
        GameManager.SoundAudio.volume = 1 - PlayerPrefs.GetFloat("SoundVol");
        musicSlider.value = 1 - PlayerPrefs.GetFloat("MusicVol");
        soundSlider.value = 1 - PlayerPrefs.GetFloat("SoundVol");

        Shells = GameObject.Find("Shells").transform;
        shellsSpawner = gameObject.GetComponent<ShellsSpawner>();
        GameManager.MusicAudio.clip = BGMusic;
        GameManager.MusicAudio.Play();

        if (GameData.playerData == null)
        {
            GameData.LoadPlayerData();
        }
        // Tanks above 4 reuse earlier backgrounds: tank 3 loads "aquarium3", tank 6 loads
        // "aquarium2".
        GameObject.Find("Background").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/Background/aquarium" + (GameData.playerData.currentTank <= 4 ? GameData.playerData.currentTank : GameData.playerData.currentTank - 4));

        time = GameData.GetBonusRoundTime();
        // Called once here so the label shows the full round time before the countdown starts.
        TimeChanged();
    }

    void ModifyTankSize()
    {
        Vector3[] v = new Vector3[4];
        // Unity returns the corners as bottom-left, top-left, top-right, bottom-right, so v[0] and
        // v[3] give the x range and v[0] and v[1] the y range.
        gameObject.GetComponent<RectTransform>().GetWorldCorners(v);
        GameObject ground = GameObject.Find("Ground");
        tank_minX = v[0].x;
        tank_maxX = v[3].x;
        // The floor is raised by half the ground collider's height so it sits on top of the
        // ground.
        tank_minY = v[0].y + ground.GetComponent<BoxCollider2D>().size.y / 2;
        tank_maxY = v[1].y;
        // The ground is moved to the bottom edge of the tank at x 0.
        ground.transform.position = new Vector3(0, v[0].y, 0);
    }

    void MouseController()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mousePosition.z = 0;
            Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Casts along the camera ray through the click, filtered by GameData.layerMark, and
            // collects the hit only if its tag is "Money".
            RaycastHit2D hit = Physics2D.Raycast(r.origin, r.direction, Mathf.Infinity, GameData.layerMark);
            if (hit && hit.collider.tag == "Money")
            {
                CollectShell(hit.collider.gameObject);
            }
        }
    }

    public void CollectShell(GameObject shell)
    {
        if (shell != null)
        {
            GameManager.SoundAudio.PlayOneShot(coinClip);
            // Points are awarded only when the 0.5 second flight to the collector ends, and the
            // shell is destroyed there.
            shell.transform.DOMove(ShellsCollector.position, .5f).OnComplete(() =>
            {
                Shell _shell = shell.GetComponent<Shell>();
                // Chain example: three shells of value 5 in a row give 5, 10 and 15. The tenth
                // pays MaxChainScore and sets chain to 0, so the eleventh pays 5 again.
                if (_shell.score == currentShell)
                {
                    chain++;
                    if (chain < maxChain)
                    {
                        ScoreChanged(_shell.score * chain, false);
                    }
                    else
                    {
                        chain = 0;
                        ScoreChanged(_shell.MaxChainScore, true);
                    }
                }
                else
                {
                    // A different value restarts the chain at 1 and pays the base score.
                    chain = 1;
                    currentShell = _shell.score;
                    ScoreChanged(_shell.score, false);
                }
                Destroy(shell);
            });
        }
    }

    public void ScoreChanged(int _score, bool isMaxChain)
    {
        // The popup is parented to the collector and rises to world y 1 over one second before it
        // is destroyed.
        GameObject newPopupScore = Instantiate(popupScore, ShellsCollector.transform.position, Quaternion.identity, ShellsCollector.transform) as GameObject;
        newPopupScore.GetComponent<Text>().text = "+" + _score + (isMaxChain ? " (Max Chain)" : string.Empty);
        newPopupScore.transform.DOMoveY(1, 1).OnComplete(() =>
        {
            Destroy(newPopupScore);
        });
        score += _score;
        ScoreText.text = score + string.Empty;
    }

    public void TimeChanged()
    {
        // CeilToInt keeps 0.2 seconds showing as "01", and D2 pads single digits, e.g. 7 becomes
        // "07".
        TimeRemainingText.text = "Time Remaining: " + Mathf.CeilToInt(time).ToString("D2");
    }

    IEnumerator StartGame()
    {
        bonusRoundStart.SetActive(true);
        // WaitForSeconds uses scaled time, so a panel that sets timeScale to 0 also holds the
        // intro.
        yield return new WaitForSeconds(5);
        bonusRoundStart.transform.GetChild(1).gameObject.SetActive(false);
        bonusRoundStart.transform.GetChild(2).gameObject.SetActive(false);
        // The spawner gets the x range and the top of the tank; clicks and the countdown begin
        // only after this.
        shellsSpawner.StartGame(tank_minX, tank_maxX, tank_maxY);
        isPlaying = true;
    }

    void Update()
    {
        if (isPlaying)
        {
            time -= Time.deltaTime;
            // The timer is clamped at zero and spawning stops, but the round continues and clicks
            // still work until every child of Shells is gone.
            if (time <= 0)
            {
                time = 0;
                shellsSpawner.stop = true;
            }
            TimeChanged();
            if (time <= 0 && Shells.childCount == 0)
            {
                // EndGame clears isPlaying, so this branch stops running on later frames.
                EndGame();
            }
            else
            {
                MouseController();
            }
        }
        else
        {
            if (resultPanel.activeInHierarchy)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // Skipping is recorded here and read by both loops in ShowResult.
                    skipShowResult = true;
                }
            }
        }
    }

    public void EndGame()
    {
        isPlaying = false;
        resultPanel.SetActive(true);
        int bonusTankReward = GameData.GetBonusRoundTankReward();

        bonusMessageText.text = "Bonus finish tank " + GameData.playerData.currentTank + "\n+" + bonusTankReward + " shells";
        tankRewardResultText.transform.parent.GetComponent<Text>().text = "Bonus tank " + GameData.playerData.currentTank;
        // The old balance is read before the next line adds the rewards, so the tally starts from
        // the pre-round balance.
        StartCoroutine(ShowResult(score, bonusTankReward, GameData.playerData.shells, GameData.playerData.shells + score + bonusTankReward));
        GameData.playerData.shells += score + bonusTankReward;
        // Tank 4 at level 6 without unlocked_Presto stays in tank 4 at level 7. Any other case
        // moves to level 1 of the next tank, e.g. tank 2 becomes tank 3.
        if (GameData.playerData.currentTank == 4 && GameData.playerData.currentLevel == 6 && GameData.playerData.unlocked_Presto == false)
        {
            // Go to appear presto
            GameData.playerData.currentLevel = 7;
        }
        else
        {
            GameData.playerData.currentLevel = 1;
            GameData.playerData.currentTank++;
        }
        // unlockedTank only grows, following the highest tank reached.
        if (GameData.playerData.currentTank > GameData.playerData.unlockedTank)
        {
            GameData.playerData.unlockedTank = GameData.playerData.currentTank;
        }
        GameData.SavePlayerData();
    }

    IEnumerator ShowResult(int bonusReward, int tankReward, int oldBalance, int newBalance)
    {
        // Three phases: an intro wait, a count-down in which the rewards drain into the new
        // balance, and a final snap to exact values that enables Continue.
        GameManager.MusicAudio.clip = resultPanelBGMusic;
        GameManager.MusicAudio.Play();
        int currentBonusReward = bonusReward, currentTankReward = tankReward, currentOldBalance = oldBalance, currentNewBalance = 0;
        // Step size is ceil(value / steps); with 40 steps a reward of 95 gives 95 / 40 = 2.375,
        // rounded up to 3.
        int bonusRewardChangeValue = Mathf.CeilToInt(bonusReward / (calculateTime / calculateSpeedTime));
        int tankRewardChangeValue = Mathf.CeilToInt(tankReward / (calculateTime / calculateSpeedTime));
        int oldBalanceChangeValue = Mathf.CeilToInt(oldBalance / (calculateTime / calculateSpeedTime));
        int newBalanceChangeValue = Mathf.CeilToInt(newBalance / (calculateTime / calculateSpeedTime));

        Debug.Log(bonusRewardChangeValue + " " + tankRewardChangeValue + " " + oldBalanceChangeValue + " " + newBalanceChangeValue);

        bonusRewardResultText.text = string.Empty + currentBonusReward;
        tankRewardResultText.text = string.Empty + currentTankReward;
        oldBalanceResultText.text = string.Empty + currentOldBalance;
        newBalanceResultText.text = "0";
        float waitTime = 3.7f;
        float currentTime = 0;
        int playSoundTime = 0;
        GameObject bonusRoundResult = newBalanceResultText.transform.parent.parent.gameObject;
        bonusRoundResult.SetActive(true);
        // Runs up to 3.7 seconds and plays the clip whenever elapsed time passes the next whole
        // second, which gives four plays at most (after 0, 1, 2 and 3 seconds).
        while (!skipShowResult && currentTime < waitTime)
        {
            currentTime += Time.deltaTime;
            if (currentTime > playSoundTime)
            {
                playSoundTime++;
                GameManager.SoundAudio.PlayOneShot(showResultTextClip);
            }
            yield return null;
        }
        // Checked once, after the intro wait, to jump the result animation to its end.
        if (skipShowResult)
        {
            bonusRoundResult.GetComponent<Animator>().SetTrigger("Skip");
        }
        // Ends when the rising balance reaches newBalance; with a newBalance of 0 it never runs.
        while (!skipShowResult && currentNewBalance < newBalance)
        {
            // Text is written before each step, so the last decrement never shows; the exact final
            // values are set after the loop.
            bonusRewardResultText.text = string.Empty + currentBonusReward;
            tankRewardResultText.text = string.Empty + currentTankReward;
            oldBalanceResultText.text = string.Empty + currentOldBalance;
            newBalanceResultText.text = string.Empty + currentNewBalance;
            // Each draining counter is clamped at 0 instead of going negative.
            if (currentBonusReward > bonusRewardChangeValue)
            {
                currentBonusReward -= bonusRewardChangeValue;
            }
            else
            {
                currentBonusReward = 0;
            }
            if (currentTankReward > tankRewardChangeValue)
            {
                currentTankReward -= tankRewardChangeValue;
            }
            else
            {
                currentTankReward = 0;
            }
            if (currentOldBalance > oldBalanceChangeValue)
            {
                currentOldBalance -= oldBalanceChangeValue;
            }
            else
            {
                currentOldBalance = 0;
            }
            currentNewBalance += newBalanceChangeValue;
            yield return new WaitForSeconds(calculateSpeedTime);
        }
        bonusRewardResultText.text = "0";
        tankRewardResultText.text = "0";
        oldBalanceResultText.text = "0";
        newBalanceResultText.text = string.Empty + newBalance;
        GameManager.SoundAudio.PlayOneShot(showResultTextCompleteClip);
        // Continue becomes usable only after the tally has finished or been skipped.
        continueButton.interactable = true;
    }

    public void _ContinueButton()
    {
        Time.timeScale = 1;
        // Beyond tank 5, or tank 5 past level 6, progress returns to tank 1, level 1 and the main
        // menu.
        if (GameData.playerData.currentTank > 5 || (GameData.playerData.currentTank == 5 && GameData.playerData.currentLevel > 6))
        {
            GameData.playerData.currentLevel = 1;
            GameData.playerData.currentTank = 1;
            GameManager.instance.LoadScene("MainMenu");
        }
        else
        {
            // Tank 4 at level 7, set by EndGame, loads PetSelect with "Hatching" set to 1; every
            // other case sets it to 0.
            if (GameData.playerData.currentTank == 4 && GameData.playerData.currentLevel == 7)
            {
                PlayerPrefs.SetInt("Hatching", 1);
                GameManager.instance.LoadScene("PetSelect");
            }
            else
            {
                PlayerPrefs.SetInt("Hatching", 0);
                GameManager.instance.LoadScene("PetSelect");
            }
        }
    }

    public void _ReturnMainMenu()
    {
        Time.timeScale = 1;
        GameManager.instance.LoadScene("MainMenu");
    }

    public void _ChangedMusicVol()
    {
        GameManager.MusicAudio.volume = musicSlider.value;
        // Stored inverted, matching how Init reads it back.
        PlayerPrefs.SetFloat("MusicVol", 1 - musicSlider.value);
    }

    public void _ChangedSoundVol()
    {
        GameManager.SoundAudio.volume = soundSlider.value;
        // The click is played at the new volume as audible feedback.
        GameManager.SoundAudio.PlayOneShot(clickClip);
        PlayerPrefs.SetFloat("SoundVol", 1 - soundSlider.value);
    }

    void SavePlayerDataResult(bool isSuccess)
    {
        // The internet error panel is shown on a failed save and hidden on a successful one.
        _ShowHidePanel(internetErrorPanel, !isSuccess);
    }

    public void _InternetErrorPanel_TryagainButton()
    {
        // Saves again; the outcome returns through SavePlayerDataResult.
        GameData.SavePlayerData();
    }

    public void _InternetErrorPanel_ContinueButton()
    {
        // Treated as a success, which only hides the error panel.
        SavePlayerDataResult(true);
    }

    public void _ShowHidePanel(GameObject panel, bool showPanel)
    {
        if (showPanel)
        {
            Time.timeScale = 0;
            isPlaying = false;
            panel.SetActive(true);
        }
        else
        {
            panel.SetActive(false);
            // FindWithTag returns only active objects, so the panel just deactivated is not
            // counted, and play resumes only when it was the last one open.
            if (GameObject.FindWithTag("Panel") == null)
            {
                Time.timeScale = 1;
                isPlaying = true;
            }
        }
    }

    public void _ShowHideWatchAdsPanel(bool showPanel)
    {
        if (showPanel)
        {
            // A missing key reads as 0, which sends the player straight on through
            // _ContinueButton.
            int replay = PlayerPrefs.GetInt("BonusRoundReplayChance");
            if (replay > 0)
            {
                watchAdsButtonText.text = "Watch Ads";
                _ShowHidePanel(watchAdsPanel, true);
            }
            else
            {
                _ContinueButton();
            }
        }
        else
        {
            _ShowHidePanel(watchAdsPanel, false);
        }
    }

    public void _ShowHideWarningPanel(bool showPanel)
    {
        _ShowHidePanel(warningPanel, showPanel);
    }

    public void _ShowHidePausePanel(bool showPanel)
    {
        _ShowHidePanel(pausePanel, showPanel);
    }

    public void _ShowHideConfirmExitPanel(bool showPanel)
    {
        // While the result panel is showing, asking to exit quits at once without confirmation.
        if (showPanel && resultPanel.activeInHierarchy)
        {
            _QuitButton();
        }
        else
        {
            _ShowHidePanel(confirmExitPanel, showPanel);
        }
    }

    public void _QuitButton()
    {
        Application.Quit();
    }

    public void _ShowAds()
    {
        // Blocks a second ad request until _HideAdsErrorPanel clears the flag.
        if (isShowingAds) return;
        isShowingAds = true;
        _ShowLoadingAdsPanel();
        MelreNiaAds.Instance.ShowReward();
    }

    public void _RetryShowAds()
    {
        _HideAdsErrorPanel();
        _ShowAds();
    }

    void ShowAdsErrorPanel()
    {
        _ShowHidePanel(adsErrorPanel, true);
    }

    public void _HideAdsErrorPanel()
    {
        _ShowHidePanel(adsErrorPanel, false);
        isShowingAds = false;
    }

    void _ShowLoadingAdsPanel()
    {
        _ShowHidePanel(loadingAdsPanel, true);
    }

    public void _HideLoadingAdsPanel()
    {
        _ShowHidePanel(loadingAdsPanel, false);
    }

    /// <summary>
    /// Rolls progress back so the bonus round can be replayed: tank 4 at level 7 goes to level 6,
    /// and level 1 of tank 3 becomes level 6 of tank 2.
    /// </summary>
    void WatchedAds()
    {
        _HideLoadingAdsPanel();
        _HideAdsErrorPanel();
        if (GameData.playerData.currentTank == 4 && GameData.playerData.currentLevel == 7)
        {
            GameData.playerData.currentLevel = 6;
        }
        else
        {
            if (GameData.playerData.currentLevel == 1)
            {
                GameData.playerData.currentLevel = 6;
                GameData.playerData.currentTank--;
            }
        }
        // Panels set timeScale to 0, so it is restored before the scene reloads.
        Time.timeScale = 1;
        GameManager.instance.LoadScene("BonusRound");
    }

    public void FailedLoadAds()
    {
        _HideLoadingAdsPanel();
        ShowAdsErrorPanel();
    }

    void SetUpMelreNiaAds()
    {
        MelreNiaAds.Instance.OnAdRewardClosed += OnAdRewardClosedHandler;
        MelreNiaAds.Instance.OnAdRewardRewardedAndClose += OnAdRewardRewardedAndCloseHandler;
        MelreNiaAds.Instance.OnAdRewardTried3TimesFailedToLoad += OnAdRewardTried3TimesFailedToLoadHandler;
        MelreNiaAds.Instance.OnAdRewardFailedToLoad += OnAdRewardFailedToLoadHandler;
        MelreNiaAds.Instance.OnAdRewardLoaded += OnAdRewardLoadedHandler;
    }

    void OnAdRewardClosedHandler(object sender, EventArgs e)
    {
        Debug.Log("OnAdRewardClosedHandler");
    }

    void OnAdRewardRewardedAndCloseHandler(object sender, EventArgs e)
    {
        Debug.Log("OnAdRewardRewardedAndCloseHandler");
        // The reward path runs WatchedAds through UnityThread.executeInUpdate instead of calling
        // it inside the ad callback.
        UnityThread.executeInUpdate(WatchedAds);
    }

    void OnAdRewardTried3TimesFailedToLoadHandler(object sender, AdRewardTried3TimesFailedToLoad e)
    {
        Debug.Log("OnAdRewardTried3TimesFailedToLoadHandler");
        // Both failure events end in FailedLoadAds, which swaps the loading panel for the error
        // panel.
        UnityThread.executeInUpdate(FailedLoadAds);
    }

    void OnAdRewardFailedToLoadHandler(object sender, AdFailedToLoadEventArgs e)
    {
        Debug.Log("OnAdRewardFailedToLoadHandler");
        Debug.Log(e.Message);
        UnityThread.executeInUpdate(FailedLoadAds);
    }

    void OnAdRewardLoadedHandler(object sender, EventArgs e)
    {
        Debug.Log("OnAdRewardLoadedHandler");
    }

    /// <summary>
    /// Handlers registered on the GameManager event and the MelreNiaAds instance are removed here,
    /// so a destroyed controller is not called after the scene is unloaded.
    /// </summary>
    void OnDestroy()
    {
        GameManager.OnSavePlayerDataResult -= SavePlayerDataResult;
        MelreNiaAds.Instance.OnAdRewardClosed -= OnAdRewardClosedHandler;
        MelreNiaAds.Instance.OnAdRewardRewardedAndClose -= OnAdRewardRewardedAndCloseHandler;
        MelreNiaAds.Instance.OnAdRewardTried3TimesFailedToLoad -= OnAdRewardTried3TimesFailedToLoadHandler;
        MelreNiaAds.Instance.OnAdRewardFailedToLoad -= OnAdRewardFailedToLoadHandler;
        MelreNiaAds.Instance.OnAdRewardLoaded -= OnAdRewardLoadedHandler;
    }
}
