/*
 * Test screen that shows and edits the tuning values of aliens and pets. Opening a panel fills its
 * input fields from values stored in TestingData, or from the prefab's GetParameter when none are
 * stored. Saving parses the fields back into a float array and stores it through TestingData. The
 * save methods read currentPanel, which is set when a panel opens, so a panel must be shown before
 * it is saved. Sylvester's panel holds three nested panels, one per form.
 */
using UnityEngine;
using UnityEngine.UI;
using Testing;

public class ModifyParameter : MonoBehaviour
{
	[SerializeField]
	private GameObject[] aliens;
	[SerializeField]
	private GameObject[] pets;
	[SerializeField]
	private GameObject sylvester_f1, sylvester_f2, gus_FinalBoss;
	[SerializeField]
	private Transform alienPanels;
	[SerializeField]
	private Transform petPanels;
	[SerializeField]
	private GameObject alienButtonsPanel;
	[SerializeField]
	private GameObject petButtonsPanel;
	/// <summary>
	/// Panel opened most recently by a show method; the save methods read their fields from it.
	/// </summary>
	private Transform currentPanel;
	private TestingData testingData;

	private void Start ()
	{
		// Loads any earlier saved test values from disk.
		testingData = new TestingData ();
	}

	public void _MainMenu ()
	{
		GameManager.instance.LoadScene ("MainMenu");
	}

	public void _Alien ()
	{
		alienButtonsPanel.SetActive (true);
		petButtonsPanel.SetActive (false);
	}

	public void _Pet ()
	{
		alienButtonsPanel.SetActive (false);
		petButtonsPanel.SetActive (true);
	}

	public void _ShowAlienInfoPanel (string alien)
	{
		alienPanels.gameObject.SetActive (true);
		// The string must name an EnemyName member. Its numeric value indexes both the panel child
		// and the aliens array, so both must follow the enum's order.
		EnemyName enemyName = (EnemyName)System.Enum.Parse (typeof(EnemyName), alien);     
		int i = (int)enemyName;
		currentPanel = alienPanels.GetChild (i);
		// For Sylvester, child 0 shows stored level-3 values or the base prefab. Children 1 and 2
		// show level-2 and level-1 values, or the sylvester_f1 and sylvester_f2 prefabs.
		switch (enemyName) {
		case EnemyName.Sylvester:
			if (testingData.GetParameter (enemyName) != null) {
				SetupPanel (currentPanel.GetChild (0), testingData.GetParameter_Sylvester (3));
				SetupPanel (currentPanel.GetChild (1), testingData.GetParameter_Sylvester (2));
				SetupPanel (currentPanel.GetChild (2), testingData.GetParameter_Sylvester (1));
			} else {
				SetupPanel (currentPanel.GetChild (0), aliens [i].GetComponent<Sylvester> ().GetParameter ());
				SetupPanel (currentPanel.GetChild (1), sylvester_f1.GetComponent<Sylvester> ().GetParameter ());
				SetupPanel (currentPanel.GetChild (2), sylvester_f2.GetComponent<Sylvester> ().GetParameter ());
			}
			currentPanel.gameObject.SetActive (true);
			break;
		default:
			if (testingData.GetParameter (enemyName) != null) {
				SetupPanel (currentPanel, testingData.GetParameter (enemyName));
			} else {
				SetupPanel (currentPanel, aliens [i].GetComponent<Enemies> ().GetParameter ());
			}
			currentPanel.gameObject.SetActive (true);
			break;
		}
	}

	public void _ShowPetInfoPanel (string pet)
	{
		petPanels.gameObject.SetActive (true);
		// The pets array and the panel children must follow PetName order, just as aliens follow
		// EnemyName.
		PetName petName = (PetName)System.Enum.Parse (typeof(PetName), pet);   
		int i = (int)petName;
		currentPanel = petPanels.GetChild (i);
		if (testingData.GetParameter (petName) != null) {
			SetupPanel (currentPanel, testingData.GetParameter (petName));
		} else {
			SetupPanel (currentPanel, pets [i].GetComponent<Pet_Fish> ().GetParameter ());
		}
		currentPanel.gameObject.SetActive (true);
	}

	private void SetupPanel (Transform panel, float[] parameter)
	{
		// Field i of the panel gets value i, so the panel needs at least as many children as there
		// are values.
		for (int i = 0, max = parameter.Length; i < max; i++) {
			panel.GetChild (i).GetChild (0).GetComponent<InputField> ().text = string.Empty + parameter [i];
		}
	}

	public void _HidePanel (GameObject panel)
	{
		panel.SetActive (false);
	}

	public void _SaveAlienParameter (string alien)
	{
		// Sylvester's panel nests one panel per form, so it is saved by its own method.
		if (alien == string.Empty + EnemyName.Sylvester) {
			SaveSylvesterParameter ();
			return;
		}
		// The last two children of the panel are skipped. Each child before them holds its
		// InputField as its first child.
		int numberOfParameter = currentPanel.childCount - 2;
		float[] newParameter = new float[numberOfParameter];
		for (int i = 0; i < numberOfParameter; i++) {
			// Negative infinity marks an empty or unparsable field, and the pets' SetParameter
			// methods leave such entries unchanged. For example, fields "2" and "abc" give [2,
			// -Infinity].
			newParameter [i] = float.NegativeInfinity;
			string s = currentPanel.GetChild (i).GetChild (0).GetComponent<InputField> ().text;
			float value;
			if (float.TryParse (s, out value))
				newParameter [i] = value;
		}
		EnemyName enemyName = (EnemyName)System.Enum.Parse (typeof(EnemyName), alien);
		testingData.SetParameter (enemyName, newParameter);
		currentPanel.gameObject.SetActive (false);
		alienPanels.gameObject.SetActive (false);
	}

	private void SaveSylvesterParameter ()
	{
		for (int i = 0; i < 3; i++) {
			// Here every child of a form panel is treated as an input row, with none skipped.
			int numberOfParameter = currentPanel.GetChild (i).childCount;
			float[] newParameter = new float[numberOfParameter];
			newParameter = new float[numberOfParameter];
			for (int j = 0; j < numberOfParameter; j++) {
				newParameter [j] = float.NegativeInfinity;
				string s = currentPanel.GetChild (i).GetChild (j).GetChild (0).GetComponent<InputField> ().text;
				float value;
				if (float.TryParse (s, out value))
					newParameter [j] = value;
			}
			// Child 0 is stored as level 3, child 1 as level 2 and child 2 as level 1, matching
			// the way the panel was filled.
			testingData.SetParameter_Sylvester (3 - i, newParameter);
		}
		currentPanel.gameObject.SetActive (false);
		alienPanels.gameObject.SetActive (false);
	}

	public void _SavePetParameter (string pet)
	{
		// Uses the same layout and parsing as the alien save.
		int numberOfParameter = currentPanel.childCount - 2;
		float[] newParameter = new float[numberOfParameter];
		for (int i = 0; i < numberOfParameter; i++) {
			newParameter [i] = float.NegativeInfinity;
			string s = currentPanel.GetChild (i).GetChild (0).GetComponent<InputField> ().text;
			float value;
			if (float.TryParse (s, out value))
				newParameter [i] = value;
		}
		PetName petName = (PetName)System.Enum.Parse (typeof(PetName), pet);
		testingData.SetParameter (petName, newParameter);
		currentPanel.gameObject.SetActive (false);
		petPanels.gameObject.SetActive (false);
	}
}
