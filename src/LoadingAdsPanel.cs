/*
 * Counts down autoCloseDuration in unscaled time while enabled and shows the whole seconds left.
 * Once the time runs out, it reports a failed ad load to the gameplay controller or to the
 * bonus-round controller, depending on the active scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingAdsPanel : MonoBehaviour
{
    [SerializeField] float autoCloseDuration;
    [SerializeField] Text timeRemainText;

    float time;

    void OnEnable()
    {
        time = autoCloseDuration;
        timeRemainText.text = string.Empty + (int)autoCloseDuration;
    }
    void Update()
    {
        // Unscaled time keeps the countdown running even when Time.timeScale is zero.
        time -= Time.unscaledDeltaTime;
        if (time < 0)
        {
            // Outside the gameplay scenes, an object named "BonusRoundController" with that
            // component must exist.
            string scene = SceneManager.GetActiveScene().name;
            if (scene == "GamePlay" || scene == "Gameplay_FinalBoss")
            {
                GamePlayController.Instance.FailedLoadAds();
            }
            else
            {
                GameObject.Find("BonusRoundController").GetComponent<BonusRoundController>().FailedLoadAds();
            }
        }
        else
        {
            // Rounds up, so 2.3 seconds left shows as 3.
            timeRemainText.text = string.Empty + Mathf.CeilToInt(time);
        }

    }
}
