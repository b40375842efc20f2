/*
 * Drives the title screen. On start it plays background music and runs PrepareOnlineData. That
 * coroutine waits for the database controller to initialize, idles until signIn is set, signs in
 * if needed, then calls GameData.LoadPlayerData. The outcome arrives through
 * GameManager.OnLoadPlayerDataResult, subscribed only while enabled, and either loads MainMenu or
 * shows the database error panel. Button handlers toggle the panels, restart the flow, or load
 * local data after signing out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Firebase.MelreNia.Database;

public class StartScene : MonoBehaviour
{
    [SerializeField]
    private AudioClip BGMusic;
    [SerializeField]
    private GameObject internetErrorPanel, firebaseErrorPanel, loadingPanel, startButton, signInGooglePlayButton, playOfflineButton;
    private bool signIn;

    private void Start()
    {
        // Resets time scaling to normal speed on entering the scene.
        Time.timeScale = 1;
        //sau khi main play sẽ giữ và phát nhạc trong startscene luôn
        if (GameManager.MusicAudio.clip == null || GameManager.MusicAudio.clip != BGMusic)
        {
            GameManager.MusicAudio.clip = BGMusic;
            GameManager.MusicAudio.Play();
        }

        StartCoroutine(PrepareOnlineData());
    }

    public void _Start()
    {
        // The button is disabled so repeat presses do nothing until an error panel is closed.
        startButton.GetComponent<Button>().interactable = false;
        if (GameData.FBDatabaseCtr.isSignedIn)
        {
            _SignIn();
        }
        else
        {
            startButton.SetActive(false);
            signInGooglePlayButton.SetActive(true);
            playOfflineButton.SetActive(true);
        }
    }

    public void _Retry()
    {
        _ShowHideFirebaseErrorPanel(false);
        if (Application.internetReachability == NetworkReachability.NotReachable)
            _ShowHideInternetErrorPanel(true);
        else
        {
            _ShowHideInternetErrorPanel(false);
            // Stops a PrepareOnlineData still waiting for sign-in, so only one flow goes on.
            StopAllCoroutines();
            StartCoroutine(PrepareOnlineData());
        }
    }

    /// <summary>
    /// This only sets a flag that PrepareOnlineData polls each frame. If that coroutine has been
    /// stopped, the flag has no effect until it is started again.
    /// </summary>
    public void _SignIn()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            _ShowHideInternetErrorPanel(true);
        }
        else
        {
            signIn = true;
        }
    }

    public void _ShowHideInternetErrorPanel(bool showPanel)
    {
        // The start button is re-enabled only when the panel closes and the button is still shown.
        if (!showPanel && startButton.activeInHierarchy)
            startButton.GetComponent<Button>().interactable = true;

        internetErrorPanel.SetActive(showPanel);
    }

    public void _ShowHideFirebaseErrorPanel(bool showPanel)
    {
        if (!showPanel && startButton.activeInHierarchy)
            startButton.GetComponent<Button>().interactable = true;

        firebaseErrorPanel.SetActive(showPanel);
    }

    public void _PlayOffline()
    {
        // Stopping coroutines cancels a pending PrepareOnlineData so it cannot also call
        // LoadPlayerData. Signing out first makes LoadPlayerData take the local path and report
        // through GameManager.
        StopAllCoroutines();
        if (GameData.FBDatabaseCtr.isSignedIn)
        {
            GameData.FBDatabaseCtr.SignOutFirebase();
        }
        GameData.LoadPlayerData();
    }

    public void LoadPlayerDataResult(bool isSuccess)
    {
        // The loading panel is hidden on either outcome. On failure, coroutines are stopped and
        // the database error panel is shown.
        loadingPanel.SetActive(false);
        if (isSuccess)
        {
            GameManager.instance.LoadScene("MainMenu");
        }
        else
        {
            StopAllCoroutines();
            _ShowHideFirebaseErrorPanel(true);
        }
    }

    IEnumerator PrepareOnlineData()
    {
        if (!GameData.FBDatabaseCtr.isInitialized)
        {
            GameData.FBDatabaseCtr.StartInitializeFirebase();
            // Polls once per frame, with no time limit.
            while (!GameData.FBDatabaseCtr.isInitialized)
            {
                yield return null;
            }
        }
        loadingPanel.SetActive(false);
        while (!signIn)
        {
            yield return null;
        }
        // The loading panel stays up through sign-in and loading, until LoadPlayerDataResult hides
        // it.
        loadingPanel.SetActive(true);

        if (!GameData.FBDatabaseCtr.isSignedIn)
        {
            GameData.FBDatabaseCtr.SignInFirebase();
            while (!GameData.FBDatabaseCtr.isSignedIn)
            {
                yield return null;
            }
        }
        GameData.LoadPlayerData();
    }

    private void OnEnable()
    {
        // Paired with the removal in OnDisable, so the handler is not called while this scene
        // object is inactive.
        GameManager.OnLoadPlayerDataResult += LoadPlayerDataResult;
    }

    private void OnDisable()
    {
        GameManager.OnLoadPlayerDataResult -= LoadPlayerDataResult;
    }
}
