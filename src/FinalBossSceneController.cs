/*
 * Plays the scripted ending after the final boss. It sends the pet fishes away through portals,
 * walks the enemy cyrax to the tank center, and runs a dialogue in which presto punches cyrax out
 * of the tank. It then reveals meryl and loads the PetSelect scene. StartEndScene prepares shared
 * state and starts the EndScene coroutine, which drives the whole sequence with waits and DOTween
 * tweens. Dialogue progress lives in currentLineIndex: ShowText types a line, DialogPanelClick and
 * AutoRead advance it, and EndScene polls it to decide when to start the next line or resume its
 * scripted actions.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FinalBossSceneController : MonoBehaviour {

	[SerializeField] Animator dialogPanelAni;
	[SerializeField] Text dialogText;
	[SerializeField] Text nameText;
	/// <summary>
	/// Local x of dialogText captured at start; ShowText shifts the text 25 units left of it when
	/// the speaker name has three or fewer characters.
	/// </summary>
	float dialogTextPosX;
	[SerializeField] GameObject nextLinePointer;

	Transform cyrax;
	[SerializeField] Transform meryl;
	[SerializeField] Transform presto;

	[SerializeField] GameObject Portal;
	[SerializeField] GameObject firework;
	[SerializeField] GameObject punchEffect;

	[SerializeField] AudioClip portalInClip;
	[SerializeField] AudioClip portalOutClip;
	[SerializeField] AudioClip merylAppearClip;
	[SerializeField] AudioClip punchClip;
	[SerializeField] AudioClip laughClip;

	[SerializeField] float showTextSpeed;
	/// <summary>
	/// Column 0 holds the speaker name and column 1 the line text, with rows indexed by
	/// currentLineIndex, so EndScene needs at least 16 rows.
	/// </summary>
	string[,] dialogLines;

	/// <summary>
	/// Set by a click while a line is still typing, so ShowText stops adding characters and shows
	/// the whole line; AllowReadNext clears it.
	/// </summary>
	bool skipText;
	/// <summary>
	/// Stays -1 until the first dialogue step, and while it is -1 CyraxDestroyEffect passes true to
	/// AddSmoke.
	/// </summary>
	int currentLineIndex;
	/// <summary>
	/// Gates DialogPanelClick so each click causes at most one action until ShowText or
	/// AllowReadNext enables clicks again.
	/// </summary>
	bool isClickable;
	bool showSmokeEffect;

	/// <summary>
	/// Must run before EndScene: it shows the dialog panel's parent, takes the first child of
	/// _Enemies as cyrax, removes its FishBound, loads the dialogue and resets the line index to
	/// -1.
	/// </summary>
	public void StartEndScene() {
		dialogPanelAni.transform.parent.gameObject.SetActive(true);
		cyrax = GamePlayController.Instance._Enemies.GetChild(0);
		Destroy(cyrax.GetComponent<FishBound>());
		dialogLines = GameData.GetFinalBossDialogLines();
		dialogTextPosX = dialogText.transform.localPosition.x;
		currentLineIndex = -1;

		StartCoroutine(EndScene());
	}

	IEnumerator EndScene() {
		showSmokeEffect = true;
		StartCoroutine(CyraxDestroyEffect());
		yield return new WaitForSeconds(3);

		currentLineIndex = 0;
		float waitTime = 2f;
		List<GameObject> effect = new List<GameObject>();
		int index = 0;
		GameManager.SoundAudio.PlayOneShot(portalInClip);
		//消失
		foreach (Transform pet in GamePlayController.Instance._Fishes) {
			pet.GetComponent<SpriteRenderer>().sortingLayerName = "Pet";
			effect.Add(Instantiate(Portal, pet.position, Quaternion.identity));
			effect[index].transform.localScale /= 1.5f;
			effect[index].GetComponent<Animator>().enabled = true;
			pet.GetComponent<SpriteRenderer>().DOColor(Color.clear, 1);
			pet.DOScale(Vector2.zero, 1).OnComplete(() => {
				Destroy(pet.gameObject);
			});
			index++;
		}

		yield return new WaitForSeconds(waitTime);
		foreach (GameObject obj in effect)
			Destroy(obj);
		effect.Clear();

		//所有東西消失
		//向中間走
		Vector3 centerPos = new Vector3((GamePlayController.Instance.tank_maxX + GamePlayController.Instance.tank_minX) / 2,
										(GamePlayController.Instance.tank_maxY + GamePlayController.Instance.tank_minY) / 2);
		// Uses the distance as the duration, so cyrax moves one unit per second; for example, 3
		// units takes 3 seconds, and the coroutine resumes 0.5 seconds before arrival.
		waitTime = Vector2.Distance(cyrax.position, centerPos);
		Animator ani = cyrax.gameObject.GetComponent<Animator>();
		// Flips cyrax and plays Rotate when the sign of its x scale doesn't match the side the
		// center is on.
		if ((cyrax.position.x > centerPos.x && cyrax.localScale.x < 0) ||
			(cyrax.position.x < centerPos.x && cyrax.localScale.x > 0)) {
			cyrax.localScale = new Vector3(-cyrax.localScale.x, cyrax.localScale.y, 1);
			ani.SetTrigger("Rotate");
		}

		cyrax.DOMove(centerPos, waitTime);
		yield return new WaitForSeconds(waitTime > 0.5f ? waitTime - 0.5f : 0);

		showSmokeEffect = false;
		if (cyrax.localScale.x < 0) {
			cyrax.localScale = new Vector3(-cyrax.localScale.x, cyrax.localScale.y, 1);
			ani.SetTrigger("Rotate");
		}

		//講話，準備傳送
		nameText.text = dialogText.text = string.Empty;
		dialogPanelAni.SetBool("IsActive", true);
		yield return new WaitForSeconds(0.5f);

		index = -1;
		while (currentLineIndex < 7) {
			if (index < currentLineIndex) {
				index = currentLineIndex;
				StartCoroutine(ShowText());
			}
			yield return null;
		}
		GameManager.SoundAudio.PlayOneShot(laughClip);

		currentLineIndex = 6;
		yield return new WaitForSeconds(6);

		AllowReadNext();
		while (currentLineIndex < 7) {
			yield return null;
		}
		isClickable = false;

		//傳送菌出現
		presto.position = new Vector3(GamePlayController.Instance.tank_minX + 0.5f, centerPos.y, 0);
		ani = presto.GetChild(0).gameObject.GetComponent<Animator>();

		GameManager.SoundAudio.PlayOneShot(portalInClip);
		effect.Add(Instantiate(Portal, presto.position, Quaternion.identity));
		effect[0].transform.localScale /= 1.5f;
		effect[0].GetComponent<Animator>().enabled = true;

		Vector3 originalScale = presto.localScale;
		presto.localScale = Vector3.zero;
		presto.GetChild(0).GetComponent<SpriteRenderer>().color = Color.clear;
		presto.gameObject.SetActive(true);
		presto.GetChild(0).GetComponent<SpriteRenderer>().DOColor(Color.white, 0.7f);
		presto.DOScale(originalScale, 0.7f);

		yield return new WaitForSeconds(0.2f);
		presto.DOMoveX(presto.position.x + 0.7f, 0.5f);

		currentLineIndex = 7;
		StartCoroutine(ShowText());
		yield return new WaitForSeconds(1);

		Destroy(effect[0]);
		effect.Clear();
		//把cyrax拉到中間
		presto.DOMoveX((presto.position.x + centerPos.x - 2) / 2, 2).SetEase(Ease.Linear);
		yield return new WaitForSeconds(1.6f);
		ani.SetTrigger("Transform");

		//講話 
		yield return new WaitForSeconds(0.2f);
		currentLineIndex = 8;
		StartCoroutine(ShowText());

		presto.GetChild(2).gameObject.SetActive(true);
		yield return new WaitForSeconds(1.7f);
		ani = presto.GetChild(2).gameObject.GetComponent<Animator>();
		presto.DOMoveX(centerPos.x - 2, 1.2f).SetEase(Ease.Linear);
		yield return new WaitForSeconds(1.7f);
		ani.SetTrigger("Punch");
		yield return new WaitForSeconds(0.5f);

		//下一幕
		GameManager.SoundAudio.PlayOneShot(punchClip);
		effect.Add(Instantiate(punchEffect, new Vector3(centerPos.x - 0.2f, centerPos.y), Quaternion.identity));
		cyrax.DORotate(new Vector3(0, 0, -90), 2);
		cyrax.DOMove(new Vector3(GamePlayController.Instance.tank_maxX + 3, GamePlayController.Instance.tank_maxY, 0), 2).
			  OnComplete(() => {
				  Destroy(cyrax.gameObject);
			  });

		currentLineIndex = index = 9;
		StartCoroutine(ShowText());
		yield return new WaitForSeconds(0.4f);
		Destroy(effect[0]);
		effect.Clear();
		yield return new WaitForSeconds(2.5f);
		currentLineIndex = 10;
		while (currentLineIndex < 12) {
			if (index < currentLineIndex) {
				index = currentLineIndex;
				StartCoroutine(ShowText());
			}
			yield return null;
		}

		currentLineIndex = 11;
		yield return new WaitForSeconds(2);

		AllowReadNext();
		while (currentLineIndex < 12) {
			yield return null;
		}
		isClickable = false;

		ani = presto.GetChild(0).gameObject.GetComponent<Animator>();
		ani.SetTrigger("UndoTransform");
		yield return new WaitForSeconds(0.7f);
		presto.GetChild(2).gameObject.SetActive(false);
		yield return new WaitForSeconds(0.3f);
		presto.DOMoveX(presto.position.x + 3, 2);
		yield return new WaitForSeconds(1.8f);

		GameManager.SoundAudio.PlayOneShot(portalInClip);
		effect.Add(Instantiate(Portal, presto.position, Quaternion.identity));
		effect[0].transform.localScale /= 1.5f;
		effect[0].GetComponent<Animator>().enabled = true;
		presto.GetChild(0).GetComponent<SpriteRenderer>().DOColor(Color.clear, 1);
		presto.DOScale(Vector2.zero, 1).OnComplete(() => {
			Destroy(presto.gameObject);
		});

		yield return new WaitForSeconds(2);
		Destroy(effect[0]);

		//傳送完畢 skull出現
		meryl.position = centerPos;
		meryl.GetComponent<SpriteRenderer>().DOColor(Color.white, 2);
		GameManager.SoundAudio.PlayOneShot(merylAppearClip);
		// Spawns three fireworks 0.3 seconds apart, each within 1.5 units of the center, scaled by
		// 0.5 to 1.5, tinted to a random light color and destroyed after the tint.
		for (int i = 0; i < 3; i++) {
			GameObject newFirework = Instantiate(firework, centerPos + new Vector3(Random.Range(-1.5f, 1.5f), Random.Range(-1.5f, 1.5f)), Quaternion.identity);
			newFirework.transform.localScale *= Random.Range(0.5f, 1.5f);
			newFirework.GetComponent<SpriteRenderer>().DOColor(new Color(Random.Range(0.5f, 1f), Random.Range(0.5f, 1f), Random.Range(0.5f, 1f)), 0.6f).
				OnComplete(() => {
					Destroy(newFirework);
				});
			yield return new WaitForSeconds(0.3f);
		}
		meryl.gameObject.SetActive(true);

		yield return new WaitForSeconds(2);
		currentLineIndex = 12;
		while (currentLineIndex < 16) {
			if (index < currentLineIndex) {
				index = currentLineIndex;
				StartCoroutine(ShowText());
			}
			yield return null;
		}

		//回主頁
		yield return new WaitForSeconds(0.5f);
		PlayerPrefs.SetInt("Hatching", 1);
		GameManager.instance.LoadScene("PetSelect");
	}

	/// <summary>
	/// If the next-line pointer is shown the line is finished and the click advances it; otherwise
	/// the click only skips the typing. Clicks are disabled either way until reenabled.
	/// </summary>
	public void DialogPanelClick() {
		if (!isClickable)
			return;
		isClickable = false;
		if (nextLinePointer.activeInHierarchy) {
			nextLinePointer.SetActive(false);
			currentLineIndex++;
		} else
			skipText = true;
	}

	IEnumerator ShowText() {
		isClickable = true;
		dialogText.text = string.Empty;
		if (dialogLines[currentLineIndex, 0].Length > 3)
			dialogText.transform.localPosition = new Vector3(dialogTextPosX, dialogText.transform.localPosition.y);
		else
			dialogText.transform.localPosition = new Vector3(dialogTextPosX - 25, dialogText.transform.localPosition.y);
		nameText.text = dialogLines[currentLineIndex, 0] + ": ";

		// Adds one character every showTextSpeed seconds; skipText ends the loop early and the
		// full text is written just after.
		for (int i = 0; i < dialogLines[currentLineIndex, 1].Length && !skipText; i++) {
			yield return new WaitForSeconds(showTextSpeed);
			dialogText.text += dialogLines[currentLineIndex, 1][i];
		}
		dialogText.text = dialogLines[currentLineIndex, 1];
		if ((6 <= currentLineIndex && currentLineIndex <= 9) || (currentLineIndex == 11)) {
			isClickable = false;
			currentLineIndex++;
		} else
			AllowReadNext();
	}

	/// <summary>
	/// Starts a 3-second auto read for the current line, shows the pointer and clears skipText.
	/// </summary>
	void AllowReadNext() {
		StartCoroutine(AutoRead(currentLineIndex));
		nextLinePointer.SetActive(true);
		if (skipText)
			skipText = false;
		isClickable = true;
	}

	/// <summary>
	/// Acts as a click only if the line is still the same after 3 seconds, so a line that was
	/// already advanced is not skipped twice.
	/// </summary>
	IEnumerator AutoRead(int lineIndex) {
		yield return new WaitForSeconds(3);
		if (currentLineIndex == lineIndex)
			DialogPanelClick();
	}

	/// <summary>
	/// Adds smoke within one unit of cyrax every half second until EndScene clears showSmokeEffect.
	/// </summary>
	IEnumerator CyraxDestroyEffect() {
		while (showSmokeEffect) {
			GamePlayController.Instance.AddSmoke(cyrax.position + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f)), currentLineIndex == -1);
			yield return new WaitForSeconds(0.5f);
		}
	}
}
