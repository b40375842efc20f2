/*
 * Draws a smoothed frame time and FPS readout with IMGUI, one line lower when a gameplay
 * controller exists.
 */
using UnityEngine;

public class TestingController : MonoBehaviour
{
	private float deltaTime = 0.0f;
	private int w = Screen.width;
	private int h = 18;
	GUIStyle style = new GUIStyle ();

	void Awake ()
	{
		style = new GUIStyle ();       
		style.alignment = TextAnchor.UpperLeft;
		style.fontSize = h;
		style.normal.textColor = new Color (1.0f, 1.0f, 0.5f, 1.0f);

		style.fontStyle = FontStyle.Bold;
	}

	void Start ()
	{
		w = Screen.width;
		// Font height is 4% of screen height; for example, 1080 gives 43.
		h = Screen.height * 2 / 50;
		style.fontSize = h;
	}

	void Update ()
	{
		// Moving average: each frame moves deltaTime 10% of the way towards the latest unscaled
		// frame time. For example, a 0.02 average and a 0.03 frame give 0.021.
		deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
	}

	void OnGUI ()
	{
		Rect rect = new Rect (10, 80, w, h);

		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		string text = string.Format ("{0:0.0} ms ({1:0.} fps)", msec, fps);
		if (GamePlayController.Instance != null)
			rect = new Rect (10, 85 + h, w, h);
		GUI.Label (rect, text, style);
	}
}
