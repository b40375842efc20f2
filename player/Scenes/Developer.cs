using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>The developer screens: [SelectLevel] and [ModifyParameter].</summary>
static partial class Scenes
{
	static partial void RegisterDeveloperScreens()
	{
		Engine.RegisterScene("[SelectLevel]", SelectLevel);
		Engine.RegisterScene("[ModifyParameter]", ModifyParameterScene);
	}

	/// <summary>Tanks 1-5, each with levels 1-5 and its bonus round (level 6); the final boss (tank 4 level 7); back (tank -1).</summary>
	static void SelectLevel()
	{
		var canvas = Canvas();
		for (int tank = 1; tank <= 5; tank++)
		{
			var row = Build.UI("Tank" + tank, canvas).transform;
			for (int level = 1; level <= 6; level++)
			{
				LevelButton(level == 6 ? "Bonus" : "Level" + level, row, tank, level, level == 6 ? "Bonus " + tank : tank + "-" + level);
			}
		}
		LevelButton("FinalBoss", canvas, 4, 7, "Final boss");
		LevelButton("Back", canvas, -1, 0, "Back");
	}

	static void LevelButton(string name, Transform parent, int tank, int level, string label)
	{
		var button = Build.Button(name, parent, null, label);
		button.onClick.AddListener(button.gameObject.AddComponent<ButtonSelectLevel>().Set("tank", tank).Set("level", level)._PlayButton);
	}

	/// <summary>
	/// A button and a panel per alien and pet, panels in enum order; each panel has one row per
	/// parameter (its first child the InputField), then Save and Close. Sylvester's panel holds its
	/// three forms' panels instead of rows.
	/// </summary>
	static void ModifyParameterScene()
	{
		var canvas = Canvas();
		var screen = canvas.gameObject.AddComponent<ModifyParameter>();
		Build.Button("Alien", canvas, screen._Alien, "Aliens");
		Build.Button("Pet", canvas, screen._Pet, "Pets");
		Build.Button("MainMenu", canvas, screen._MainMenu, "Menu");
		var alienButtons = Build.UI("AlienButtons", canvas);
		var petButtons = Build.UI("PetButtons", canvas);
		var alienPanels = Build.UI("AlienPanels", canvas);
		var petPanels = Build.UI("PetPanels", canvas);
		foreach (EnemyName alien in Enum.GetValues(typeof(EnemyName)))
		{
			string name = alien.ToString();
			Build.Button(name, alienButtons.transform, () => screen._ShowAlienInfoPanel(name), name);
			var panel = Build.Panel(name, alienPanels.transform);
			if (alien == EnemyName.Sylvester)
			{
				// Child i is the form TestingData keeps as level 3 - i.
				var forms = new[] { ("Main", Prefabs.Aliens[0]), ("F1", Prefabs.SylvesterForms[0]), ("F2", Prefabs.SylvesterForms[1]) };
				foreach (var (form, prefab) in forms)
				{
					ParameterRows(Build.UI(form, panel.transform).transform, prefab.GetComponent<Enemies>());
				}
			}
			else
			{
				ParameterRows(panel.transform, Prefabs.Aliens[(int)alien].GetComponent<Enemies>());
			}
			SaveAndClose(screen, panel, alienPanels, () => screen._SaveAlienParameter(name));
		}
		foreach (PetName pet in Enum.GetValues(typeof(PetName)))
		{
			// Guppy, last, is only Presto's form and has no parameters.
			var script = Prefabs.Pets[(int)pet].GetComponent<Pet_Fish>();
			if (script.GetParameter() == null)
			{
				continue;
			}
			string name = pet.ToString();
			Build.Button(name, petButtons.transform, () => screen._ShowPetInfoPanel(name), name);
			var panel = Build.Panel(name, petPanels.transform);
			ParameterRows(panel.transform, script);
			SaveAndClose(screen, panel, petPanels, () => screen._SavePetParameter(name));
		}
		foreach (var hidden in new[] { alienButtons, petButtons, alienPanels, petPanels })
		{
			hidden.SetActive(false);
		}
		screen.Set("aliens", Prefabs.Aliens).Set("pets", Prefabs.Pets)
			.Set("sylvester_f1", Prefabs.SylvesterForms[0]).Set("sylvester_f2", Prefabs.SylvesterForms[1])
			.Set("alienPanels", alienPanels.transform).Set("petPanels", petPanels.transform)
			.Set("alienButtonsPanel", alienButtons).Set("petButtonsPanel", petButtons);
	}

	/// <summary>Row names per script, in the order its GetParameter gives the values.</summary>
	static readonly Dictionary<string, string> ParameterNames = new()
	{
		["Sylvester"] = "Speed MaxHP EatingDelay",
		["Balrog"] = "Speed MaxHP EatingDelay SpeedUpDelay SpeedUpDuration SpeedChange",
		["Gus"] = "Speed MaxHP EatingDelay FoodDamage",
		["Destructor"] = "Speed MaxHP LaunchDelay",
		["Ulysses"] = "Speed MaxHP LaunchDelay",
		["PsychoSquid"] = "Speed MaxHP EatingDelay AttackModeDuration CalmModeDuration",
		["Bilaterus"] = "Speed MaxHP EatingDelay HPLostLimit ChangeHeadTime",
		["Cyrax"] = "Speed MaxHP MiniSylvesterDelay FirstAliensDelay AliensDelay",
		["Stinky"] = "Speed SpeedUpgrade",
		["Niko"] = "PearlTime PearlTimeUpgrade",
		["Itchy"] = "Speed Damage AttackDelay SpeedUpgrade DamageUpgrade AttackDelayUpgrade",
		["Prego"] = "Speed Delay BreedTime",
		["Clyde"] = "Speed",
		["Gumbo"] = "Speed",
		["Wadsworth"] = "Speed",
		["Angie"] = "Speed",
		["Meryl"] = "Speed Delay",
		["Rhubarb"] = "Speed Delay",
		["Nimbus"] = "Speed Delay",
		["Zorf"] = "Speed Countdown CountdownUpgrade",
		["Vert"] = "Speed DropMin DropMax",
		["Rufus"] = "Speed Damage AttackDelay",
		["Seymour"] = "Speed SpeedChange",
		["Shrapnel"] = "Speed DropTime",
		["Blip"] = "Speed AutoUnlockTime",
		["Amp"] = "Speed RechargeTime",
		["Gash"] = "Speed Damage AttackDelay HungryTime",
		["Presto"] = "Speed DisableButtonTime",
	};

	static void ParameterRows(Transform panel, Component script)
	{
		foreach (var name in ParameterNames[script.GetType().Name].Split(' '))
		{
			Build.UI("Input", Build.UI(name, panel).transform).AddComponent<InputField>();
		}
	}

	/// <summary>Save, then Close, which hides the panel and its container as Save does.</summary>
	static void SaveAndClose(ModifyParameter screen, GameObject panel, GameObject panels, UnityAction save)
	{
		Build.Button("Save", panel.transform, save, "Save");
		Build.Button("Close", panel.transform, () => { screen._HidePanel(panel); screen._HidePanel(panels); }, "Close");
	}
}
