/*
 * Tutorial overlay for upgrading one pet. It fades in a dark background and a pointer beside the
 * stinky button. Each click fades the pointer out, brings in the next target (the upgrade button,
 * then the upgrade panel) and moves the pointer beside it. The last step starts the upgrade
 * through the PetSelectController on the object named "Canvas" and destroys the overlay once the
 * background fade ends.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UpgradePetInstructionPanel : MonoBehaviour {

    [SerializeField] Image panelBackground;
    [SerializeField] Image pointer;
    
    [SerializeField] GameObject stinkyButton;
    [SerializeField] GameObject upgradeButton;
    [SerializeField] GameObject upgradePanel;

    BtnSelectPetController stinkyInfo;

    Color32 panelBackgroundColor;

    // Use this for initialization
    void Start () {
        panelBackgroundColor = new Color(0, 0, 0, 0.8f);
        panelBackground.DOColor(panelBackgroundColor, 0.5f);

        // The pointer sits one unit right of and one unit below each target; every step reuses
        // this offset.
        pointer.transform.position = stinkyButton.transform.position + new Vector3(1, -1, 0);
        pointer.DOColor(Color.white, 0.5f);

        // The pet info comes from a fixed child path under the parent (child 1, then its child 0),
        // so the sibling order matters.
        stinkyInfo = transform.parent.GetChild(1).GetChild(0).GetComponent<BtnSelectPetController>();
    }

    public void _StinkyButton_Click()
    {
        StartCoroutine(StinkyButtonClickAnimation());

        stinkyInfo.ShowPetInfo();
        stinkyInfo.ChangeButtonStatus();
    }

	IEnumerator StinkyButtonClickAnimation()
    {
        pointer.DOColor(Color.clear, 0.5f);

        stinkyButton.SetActive(false);
        panelBackground.DOColor(Color.clear, 0.5f);
        // Each wait matches the 0.5-second fade, so the upgrade button appears only after the
        // background has cleared.
        yield return new WaitForSeconds(0.5f);
        upgradeButton.SetActive(true);

        panelBackground.DOColor(panelBackgroundColor, 0.5f);
        yield return new WaitForSeconds(0.5f);
        pointer.transform.position = upgradeButton.transform.position + new Vector3(1, -1, 0);
        pointer.DOColor(Color.white, 0.5f);
    }

    public void _UpgradeButton_Click()
    {
        StartCoroutine(UpgradeButtonClickAnimation());
    }

    IEnumerator UpgradeButtonClickAnimation()
    {
        pointer.DOColor(Color.clear, 0.5f);
        
        yield return new WaitForSeconds(0.5f);

        upgradeButton.SetActive(false);

        upgradePanel.transform.GetChild(1).GetComponent<Text>().text = stinkyInfo.ability;

        upgradePanel.SetActive(true);

        pointer.transform.position = upgradePanel.transform.GetChild(3).position + new Vector3(1, -1, 0);
        pointer.DOColor(Color.white, 0.5f);
    }

    public void _UpgradeStinky()
    {
        upgradePanel.SetActive(false);
        GameObject.Find("Canvas").GetComponent<PetSelectController>().StartUpgradePet();

        pointer.DOColor(Color.clear, 0.5f);
        panelBackground.DOColor(Color.clear, 0.5f).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }
}
