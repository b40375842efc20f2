/*
 * Register builds every prefab, then maps each scene name to a builder. The screen files fill in
 * the partial methods. Canvas gives each screen a 1280 by 720 root and makes a new EventSystem
 * current each time it is called. The builders wire their screens' fields through Set, which
 * throws MissingFieldException when a name matches no field in the script or its base classes.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>Registers a builder for every scene the scripts load.</summary>
static partial class Scenes
{
	public static void Register()
	{
		// Main calls this before Engine.Start, so the prefabs exist before any scene builder runs.
		Prefabs.Create();
		Engine.RegisterScene("Start", StartScene);
		Engine.RegisterScene("Loading", Loading);
		RegisterMenus();
		RegisterPetSelect();
		RegisterGamePlay();
		RegisterFinalBoss();
		RegisterBonusRound();
		RegisterDeveloperScreens();
	}

	// Each screen's file registers its scenes.
	static partial void RegisterMenus();
	static partial void RegisterPetSelect();
	static partial void RegisterGamePlay();
	static partial void RegisterFinalBoss();
	static partial void RegisterBonusRound();
	static partial void RegisterDeveloperScreens();

	/// <summary>A canvas for a screen, with the EventSystem the scripts ask for.</summary>
	public static Transform Canvas(string name = "Canvas")
	{
		// There is no parent, so each canvas is a root object that Program's Find and Show walk.
		var canvas = Build.UI(name, null, 1280, 720);
		UnityEngine.EventSystems.EventSystem.current = Build.Obj<UnityEngine.EventSystems.EventSystem>("EventSystem");
		return canvas.transform;
	}

	static void StartScene()
	{
		var manager = Build.Obj("GameManager");
		manager.AddComponent<AudioSource>();
		manager.AddComponent<AudioSource>();
		manager.AddComponent<GameManager>();
		// The Firebase controller goes on the GameManager object itself.
		manager.AddComponent<Firebase.MelreNia.Database.FBDatabaseController>();
		Build.Obj<MelreNiaAds>("MelreNiaAds");

		var canvas = Canvas();
		var screen = canvas.gameObject.AddComponent<StartScene>();
		var start = Build.Button("Start", canvas, screen._Start, "Start");
		var signIn = Build.Button("SignInGooglePlay", canvas, screen._SignIn, "Sign in with Google Play");
		var offline = Build.Button("PlayOffline", canvas, screen._PlayOffline, "Play offline");
		// Only Start shows at first. The loading panel is created active, while the two error
		// panels are hidden by Panel's default.
		signIn.gameObject.SetActive(false);
		offline.gameObject.SetActive(false);
		var loading = Build.Panel("LoadingPanel", canvas, true);
		Build.Text("Text", loading.transform, "Loading...");
		var internetError = Build.Panel("InternetErrorPanel", canvas);
		Build.Text("Text", internetError.transform, "No internet connection");
		Build.Button("Retry", internetError.transform, screen._Retry, "Retry");
		// Close hides only its own panel, passing false to the screen's show-hide method.
		Build.Button("Close", internetError.transform, () => screen._ShowHideInternetErrorPanel(false), "Close");
		var firebaseError = Build.Panel("FirebaseErrorPanel", canvas);
		Build.Text("Text", firebaseError.transform, "Could not load your progress");
		Build.Button("Retry", firebaseError.transform, screen._Retry, "Retry");
		Build.Button("Close", firebaseError.transform, () => screen._ShowHideFirebaseErrorPanel(false), "Close");
		screen.Set("BGMusic", Build.Clip("BG Start"))
			.Set("internetErrorPanel", internetError).Set("firebaseErrorPanel", firebaseError).Set("loadingPanel", loading)
			.Set("startButton", start.gameObject).Set("signInGooglePlayButton", signIn.gameObject).Set("playOfflineButton", offline.gameObject);
	}

	static void Loading()
	{
		var canvas = Canvas();
		var screen = canvas.gameObject.AddComponent<LoadingScene>();
		// The loading bar starts empty, and the animator sits on a UI object named Meryl.
		screen.Set("BGMusic", Build.Clip("BG Loading"))
			.Set("slider", Build.Slider("LoadingBar", canvas, 0))
			.Set("animator", Build.Animator(Build.UI("Meryl", canvas)));
	}
}
