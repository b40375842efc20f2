/*
 * Keeps a single GameManager alive across scene loads, sets up its music and sound volumes, and
 * routes scene changes and the Escape key. Firebase database callbacks reach the rest of the game
 * through its four relay methods, which raise the matching static events. MakeInstance must run
 * before Init, because Init uses the audio sources that MakeInstance assigns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
	public delegate void LoadPlayerDataResultHandler(bool isSuccess);

	public delegate void SavePlayerDataResultHandler(bool isSuccess);

	public delegate void SetupUpdateGamePanelHandler(bool showPanel);

	public delegate void LoadNotificationsHandler(List<Notification> notificationList);

	public static GameManager instance;
	public static AudioSource MusicAudio;
	public static AudioSource SoundAudio;

	public static event LoadPlayerDataResultHandler OnLoadPlayerDataResult;
	public static event SavePlayerDataResultHandler OnSavePlayerDataResult;
	public static event SetupUpdateGamePanelHandler OnSetupUpdateGamePanel;
	public static event LoadNotificationsHandler OnLoadNotifications;

	private void Awake()
	{
		MakeInstance();
		Init();
	}

	private void Init()
	{
		PlayerPrefs.SetString("SceneLoaded", "MainMenu");
		// Stored values are inverted: a saved MusicVol of 0.3 gives volume 0.7, and an unset key
		// reads as 0, which gives full volume.
		MusicAudio.volume = 1 - PlayerPrefs.GetFloat("MusicVol");
		SoundAudio.volume = 1 - PlayerPrefs.GetFloat("SoundVol");
	}

	private void MakeInstance()
	{
		// Only the first instance keeps its object and claims the audio sources; any later copy,
		// such as one in a reloaded scene, is destroyed.
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);

			// The object needs at least two AudioSource components: the first is used for music
			// and the second for sounds.
			var sources = GetComponents<AudioSource>();
			MusicAudio = sources[0];
			SoundAudio = sources[1];
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public void LoadScene(string scene)
	{
		// These scenes are not opened directly; the target is saved in SceneLoaded and the Loading
		// scene opens instead.
		if (scene == "GamePlay" || scene == "Gameplay_FinalBoss" || scene == "PetSelect")
		{
			PlayerPrefs.SetString("SceneLoaded", scene);
			SceneManager.LoadScene("Loading");
		}
		else if (scene == "BonusRound")
		{
			// Reloading BonusRound from inside BonusRound stores a replay chance of 0; entering it
			// from any other scene stores 1.
			if (SceneManager.GetActiveScene().name == scene)
			{
				PlayerPrefs.SetInt("BonusRoundReplayChance", 0);
			}
			else
			{
				PlayerPrefs.SetInt("BonusRoundReplayChance", 1);
			}
			PlayerPrefs.SetString("SceneLoaded", scene);
			SceneManager.LoadScene("Loading");
		}
		else
		{
			SceneManager.LoadScene(scene);
		}
	}

	private void Update()
	{
		// GetKey stays true on every frame while Escape is held, not only on the frame it is
		// pressed.
		if (Input.GetKey(KeyCode.Escape))
		{
			var currentScene = SceneManager.GetActiveScene().name;
			if (currentScene == "GamePlay" || currentScene == "Gameplay_FinalBoss")
			{
				GamePlayController.Instance._ShowHideConfirmExitPanel(true);
			}
			else if (SceneManager.GetActiveScene().name == "BonusRound")
			{
				GameObject.Find("BonusRoundController").GetComponent<BonusRoundController>()._ShowHideConfirmExitPanel(true);
			}
			else
			{
				Application.Quit();
			}
		}
	}

	/// <summary>
	/// The event is null when nothing has subscribed, so a result that arrives then is dropped.
	/// </summary>
	public void LoadPlayerDataResult(bool isSuccess)
	{
		if (OnLoadPlayerDataResult != null)
		{
			OnLoadPlayerDataResult(isSuccess);
		}
	}

	public void SavePlayerDataResult(bool isSuccess)
	{
		if (OnSavePlayerDataResult != null)
		{
			OnSavePlayerDataResult(isSuccess);
		}
	}

	public void SetupUpdateGamePanel(bool showPanel)
	{
		if (OnSetupUpdateGamePanel != null)
		{
			OnSetupUpdateGamePanel(showPanel);
		}
	}

	public void LoadNotifications(List<Notification> notificationList)
	{
		if (OnLoadNotifications != null)
		{
			OnLoadNotifications(notificationList);
		}
	}
	
	public void OpenUrl(string url)
	{
		// A failed GetUpdateUrl passes null, so no URL is opened.
		if (url != null && url != string.Empty)
		{
			Application.OpenURL(url);
		}
	}
}
