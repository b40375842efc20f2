/*
 * Button for one pet on the pet select screen. When enabled, it uses the saved unlock progress to
 * decide whether the pet can be picked. A button that can be picked switches between selected and
 * normal sprites and adds or removes itself in the PetSelectController found on the Canvas, which
 * also shows the pet's info.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BtnSelectPetController : MonoBehaviour
{ 
	public PetName petName;
	public string petFullName;
	public string petInfo;
	[SerializeField]
	private Sprite imgSelected;
	[SerializeField]
	private Sprite imgNormal;
	private Image buttonImg;
	public string ability;
	public int cost;
	private PetSelectController petSelectController;

	private bool isSelected = false;

	private void OnEnable ()
	{
		int unlockedPet = GameData.playerData.unlockedPets;
		// With fewer than 4 pets unlocked, setup is skipped and buttonImg and petSelectController
		// stay unset, so ShowPetInfo does nothing.
		if (unlockedPet < 4) {
			return;			
		}
		// A pet is locked when its one-based index (enum value plus one) is under 20 but above the
		// unlocked count, when it is Presto without the Presto unlock, or when the index is over
		// 20. For example, with unlockedPets 5, enum value 5 (index 6) is locked. A locked button
		// loses all its children.
		if (((((int)petName + 1 < 20 && ((int)petName + 1 > unlockedPet)) || (petName == PetName.Presto && !GameData.playerData.unlocked_Presto)) || (((int)petName + 1) > 20))) {
			GetComponent<Button> ().interactable = false;
			for (int i = transform.childCount - 1; i >= 0; i--) {
				Destroy (gameObject.transform.GetChild (i).gameObject);
			}
		} else {
			GetComponent<Button> ().interactable = true;
			buttonImg = GetComponent<Image> ();
			// The animator trigger is the pet's enum name turned into a string.
			transform.GetChild (0).GetComponent<Animator> ().SetTrigger (petName + "");
			petSelectController = GameObject.Find ("Canvas").GetComponent<PetSelectController> ();
		}
	}

	public void ChangeButtonStatus ()
	{
		isSelected = !isSelected;
		if (isSelected) {
			buttonImg.sprite = imgSelected;
			petSelectController.AddPet (this);
		} else {
			buttonImg.sprite = imgNormal;
			petSelectController.RemovePet (this);
		}
		// unselect all Button
		EventSystem.current.SetSelectedGameObject (null);
	}

	public void ShowPetInfo ()
	{
		if (petSelectController != null)
			petSelectController.ShowPetInfo (this);
	}
}
