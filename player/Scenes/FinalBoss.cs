/*
 * Builds the final boss scene by reusing the shared gameplay build and adding the ending's pieces:
 * a hidden full-screen dialog, hidden Meryl and Presto objects, Firework and Punch prefabs, and a
 * FinalBossSceneController that receives them all by field name.
 */
using UnityEngine;

/// <summary>
/// Gameplay_FinalBoss: the GamePlay scene with FinalBossSceneController and what its ending shows:
/// the dialog panel (tap DialogPanel to go on), Presto, Meryl, portals, fireworks and the punch.
/// </summary>
static partial class Scenes
{
	static partial void RegisterFinalBoss()
	{
		Engine.RegisterScene("Gameplay_FinalBoss", FinalBoss);
	}

	static void FinalBoss()
	{
		var controller = GamePlayScene();
		// The ending controller goes on the same object as GamePlayController, which is the object
		// GamePlayScene returns.
		var ending = controller.AddComponent<FinalBossSceneController>();

		// controller.transform.parent is the canvas, so the 1280 by 720 dialog covers the whole
		// UI.
		var dialog = Build.UI("Dialog", controller.transform.parent, 1280, 720);
		dialog.SetActive(false);
		var panel = Build.UI("DialogPanel", dialog.transform, 900, 160, 0, -260);
		panel.AddComponent<UnityEngine.UI.Image>();
		panel.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(ending.DialogPanelClick);
		var pointer = Build.UI("NextLine", panel.transform, 20, 20, 420, -60);
		pointer.SetActive(false);

		var meryl = Build.Obj<SpriteRenderer>("Meryl");
		// Meryl starts both fully transparent and inactive.
		meryl.color = Color.clear;
		meryl.gameObject.SetActive(false);
		var presto = Build.Obj("Presto");
		Build.Animator(Build.Obj<SpriteRenderer>("Presto", presto.transform).gameObject);
		Build.Obj("Glow", presto.transform);
		var big = Build.Obj<SpriteRenderer>("Big Presto", presto.transform).gameObject;
		Build.Animator(big);
		big.SetActive(false);
		presto.SetActive(false);

		var firework = Engine.NewPrefab("Firework");
		firework.AddComponent<SpriteRenderer>();
		var punch = Engine.NewPrefab("Punch");
		punch.AddComponent<SpriteRenderer>();

		ending.Set("dialogPanelAni", Build.Animator(panel))
			.Set("nameText", Build.Text("Name", panel.transform)).Set("dialogText", Build.Text("Line", panel.transform))
			.Set("nextLinePointer", pointer).Set("meryl", meryl.transform).Set("presto", presto.transform)
			.Set("Portal", Prefabs.Portal).Set("firework", firework).Set("punchEffect", punch)
			.Set("portalInClip", Build.Clip("Portal in")).Set("portalOutClip", Build.Clip("Portal out"))
			.Set("merylAppearClip", Build.Clip("Meryl appears")).Set("punchClip", Build.Clip("Punch"))
			.Set("laughClip", Build.Clip("Cyrax laughs")).Set("showTextSpeed", 0.02f);
	}
}
