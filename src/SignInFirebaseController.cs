/*
 * Signs in through Google Play Games and then into Firebase Authentication. The constructor
 * configures and activates Play Games, so it must run before SignInWithPlayGames, whose
 * Social.localUser call then goes through Play Games. A successful sign-in yields a server auth
 * code, which is exchanged for a Firebase credential. Failures along the way are logged and
 * reported to GameManager.LoadPlayerDataResult(false).
 */
using System;
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Firebase;
using Firebase.Auth;
using Firebase.Extensions;



public class SignInFirebaseController {

    public SignInFirebaseController() {
        // Requesting a server auth code here is what lets GetServerAuthCode return one after
        // sign-in.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().RequestServerAuthCode(false).Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
        Debug.LogFormat("SignInFirebaseController: Play Games Configuration initialized");
    }

    public void SignInWithPlayGames() {
        FirebaseAuth auth = FirebaseAuth.DefaultInstance;

        Social.localUser.Authenticate((bool success) => {
            if (!success) {
                Debug.LogError("SignInFirebaseController: Failed to Sign into Play Games Services.");
                GameManager.instance.LoadPlayerDataResult(false);
                return;
            }

            string authCode = PlayGamesPlatform.Instance.GetServerAuthCode();
            // A sign-in that returns no code cannot be passed to Firebase, so it counts as a
            // failure.
            if (string.IsNullOrEmpty(authCode)) {
                Debug.LogError("SignInFirebaseController: Signed into Play Games Services but failed to get the server auth code.");
                GameManager.instance.LoadPlayerDataResult(false);
                return;
            }

            Debug.Log("SignInFirebaseController: Auth code received.");

            Credential credential = PlayGamesAuthProvider.GetCredential(authCode);
            // The continuation runs on Unity's main thread, so the GameManager calls in it may
            // touch the scene.
            auth.SignInWithCredentialAsync(credential).ContinueWithOnMainThread(task => {
                if (task.IsCanceled) {
                    Debug.LogError("SignInFirebaseController was canceled.");
                    GameManager.instance.LoadPlayerDataResult(false);
                    return;
                }
                if (task.IsFaulted) {
                    Debug.LogError("SignInFirebaseController encountered an error: " + task.Exception);
                    GameManager.instance.LoadPlayerDataResult(false);
                    return;
                }
            });
        });
    }

    public void SignOutWithPlayGames() {
        // Only Play Games is signed out here; the Firebase session is left as it is.
        PlayGamesPlatform.Instance.SignOut();
    }
}
