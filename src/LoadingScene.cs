/*
 * Loading screen that resets the time scale, switches the music only when a different clip is set,
 * and loads the scene named by the "SceneLoaded" pref (MainMenu if unset) asynchronously while a
 * slider shows progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScene : MonoBehaviour {

    [SerializeField] private AudioClip BGMusic;
    [SerializeField] private Slider slider;
    [SerializeField] private Animator animator;

    private void Start() {
        Time.timeScale = 1f;
        animator.SetTrigger("Meryl");
        if(GameManager.MusicAudio.clip == null || GameManager.MusicAudio.clip != BGMusic) {
            GameManager.MusicAudio.clip = BGMusic;
            GameManager.MusicAudio.Play();
        }
        LoadScene(PlayerPrefs.GetString("SceneLoaded", "MainMenu"));
    }

    public void LoadScene(string scene) {
        StartCoroutine(LoadAsynchronously(scene));
    }

    private IEnumerator LoadAsynchronously(string scene) {
        yield return new WaitForSeconds(0.3f);

        AsyncOperation async = SceneManager.LoadSceneAsync(scene);
        // With activation held back, Unity stops progress at 0.9 and isDone stays false until
        // activation is allowed below.
        async.allowSceneActivation = false;

        while(!async.isDone) {
            slider.value = async.progress;
            yield return null;
            if(async.progress >= 0.9f) {
                slider.value = 1f;
                // One frame is yielded so the full slider is drawn before the scene switches.
                yield return null;
                async.allowSceneActivation = true;
                break;
            }
        }
    }
}
