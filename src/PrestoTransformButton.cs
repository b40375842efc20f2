/*
 * Asks the Presto pet in the pet container, if there is one, to turn into the configured pet. The
 * Presto panel is hidden either way.
 */
using UnityEngine;

public class PrestoTransformButton : MonoBehaviour
{
	[SerializeField]
	private PetName petName;
	public void _TransformPet(){
		Presto presto = GamePlayController.Instance._Pets.GetComponentInChildren<Presto> ();
		if (presto != null)
			presto.TransformPet (petName);
		GamePlayController.Instance._ShowHidePrestoPanel (false);
	}
}
