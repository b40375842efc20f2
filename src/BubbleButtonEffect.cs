/*
 * Uses DOTween to pop the object in from zero scale when enabled, then loops a squash towards a
 * 1.1 by 0.9 scale. Disabling resets it to zero and kills its tweens, and ClickEffect pauses the
 * loop and shrinks it away.
 */
using UnityEngine;
using DG.Tweening;

public class BubbleButtonEffect : MonoBehaviour
{
	private void Awake ()
	{
		gameObject.transform.localScale = Vector3.zero;
	}

	private void OnEnable ()
	{
		gameObject.transform.DOScale (new Vector3 (1, 1, 1), 0.35f).OnComplete (() => {
			gameObject.transform.DOScale (new Vector3 (1.1f, 0.9f, 1), 1.5f).SetLoops (-1, LoopType.Yoyo);
		});
	}

	private void OnDisable ()
	{
		gameObject.transform.localScale = Vector3.zero;
		gameObject.transform.DOKill ();
	}

	public void ClickEffect ()
	{
		gameObject.transform.DOPause ();
		gameObject.transform.DOScale (new Vector3 (0, 0, 0), 0.35f);
	}
}
