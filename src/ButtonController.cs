/*
 * Plays the configured click clip once through the shared sound audio source.
 */
using UnityEngine;

public class ButtonController : MonoBehaviour {
	[SerializeField]
	private AudioClip clickClip;
	public void _Click(){
		GameManager.SoundAudio.PlayOneShot (clickClip);
	}
}
