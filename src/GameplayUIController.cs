using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds slider references only; Start and Update do nothing.
/// </summary>
public class GameplayUIController : MonoBehaviour
{
	[SerializeField]
	protected Slider musicSlider;
	[SerializeField]
	protected Slider soundSlider;
	// Use this for initialization
	void Start ()
	{	
		
	}
	
	// Update is called once per frame
	void Update ()
	{	
	}
}
