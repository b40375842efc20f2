using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Extensions;
using UnityEngine;
using Firebase.Unity.Editor;

namespace Firebase.MelreNia.Database
{
	/// <summary>
	/// Keeps the database reference and sign-in state for the game; only the first instance to wake
	/// is stored in GameData.FBDatabaseCtr, later ones stay unregistered.
	/// </summary>
	public class FBDatabaseController : MonoBehaviour
	{
		private bool checkVersionAndNotification;
		private DatabaseReference mDatabaseRef;
		private DatabaseReference userDatabaseRef;
		private SignInFirebaseController signInCtr;
		private FirebaseAuth auth;
		private bool _isInitialized;
		private ArrayList leaderBoard = new ArrayList();

		public bool isInitialized
		{
			get { return _isInitialized; }
		}

		public bool isSignedIn
		{
			get { return auth != null && auth.CurrentUser != null; }
		}

		private void Awake()
		{
			if (GameData.FBDatabaseCtr == null)
			{
				GameData.FBDatabaseCtr = this;
			}
			
			// Version check and notifications run at most once per instance: GetNotifications
			// clears this flag, after which CheckVersion also returns early.
			checkVersionAndNotification = true;
			leaderBoard.Clear();
			leaderBoard.Add("Firebase Top Scores");
		}

		DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;

		public void StartInitializeFirebase()
		{
			// The continuation runs on Unity's main thread, so the GameManager callbacks below may
			// touch the scene.
			FirebaseApp.CheckAndFixDependenciesAsync().ContinueWithOnMainThread(task =>
				{
					dependencyStatus = task.Result;
					if (dependencyStatus == DependencyStatus.Available)
					{
						InitializeFirebase();
					}
					else
					{
						Debug.LogError(
							"Could not resolve all Firebase dependencies: " + dependencyStatus);
						// A dependency failure is reported as a failed player-data load so the
						// caller is not left waiting.
						GameManager.instance.LoadPlayerDataResult(false);
					}
				}
			);
		}

		protected virtual void InitializeFirebase()
		{
			var app = FirebaseApp.DefaultInstance;
			// A fixed editor URL is set first and replaced by the configured one whenever the app
			// options carry a URL.
			app.SetEditorDatabaseUrl("https://game-database.example/");
			if (app.Options.DatabaseUrl != null)
				app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);
			Debug.Log("Setting up Firebase Auth");
			signInCtr = new SignInFirebaseController();
			StartListener();
		}

		public void SignInFirebase()
		{
			// Auth is captured only here, so isSignedIn stays false and SignOutFirebase cannot run
			// until this has been called.
			signInCtr.SignInWithPlayGames();
			auth = FirebaseAuth.DefaultInstance;
		}

		public void SignOutFirebase()
		{
			auth.SignOut();
			signInCtr.SignOutWithPlayGames();
			userDatabaseRef = null;
			GameData.playerName = string.Empty;
			GameData.playerData = null;
		}

		protected void StartListener()
		{
			mDatabaseRef = FirebaseDatabase.DefaultInstance.RootReference;
			_isInitialized = true;
		}

		public void DebugLog(string s)
		{
			Debug.Log(s);
		}

		/// <summary>
		/// Keeps at most 10 entries: at 10 or more, the lowest score is dropped to make room,
		/// unless even that minimum is above the new score of 100, in which case the transaction
		/// aborts.
		/// </summary>
		private TransactionResult AddUserTransaction(MutableData mutableData)
		{
			List<object> leaders = mutableData.Value as List<object>;

			if (leaders == null)
			{
				leaders = new List<object>();
			}
			else if (mutableData.ChildrenCount >= 10)
			{
				// If the current list of scores is greater or equal to our maximum allowed number,
				// we see if the new score should be added and remove the lowest existing score.
				long minScore = long.MaxValue;
				object minVal = null;
				foreach (var child in leaders)
				{
					// Entries that are not key/value maps are skipped and never count as the
					// minimum.
					if (!(child is Dictionary<string, object>))
						continue;
					long childScore = (long) ((Dictionary<string, object>) child)["score"];
					if (childScore < minScore)
					{
						minScore = childScore;
						minVal = child;
					}
				}

				// If the new score is lower than the current minimum, we abort.
				if (minScore > 100)
				{
					return TransactionResult.Abort();
				}

				// Otherwise, we remove the current lowest to be replaced with the new score.
				leaders.Remove(minVal);
			}

			// Now we add the new score as a new entry that contains the email address and score.
			Dictionary<string, object> newScoreMap = new Dictionary<string, object>();
			newScoreMap["score"] = 100;
			newScoreMap["email"] = "test@mail.example";
			leaders.Add(newScoreMap);

			// You must set the Value to indicate data at that location has changed.
			mutableData.Value = leaders;
			return TransactionResult.Success(mutableData);
		}


		public void AddUser()
		{
			DebugLog(string.Format("Attempting to add user"));
		}

		private Task writeNewUser(User userData)
		{
			string json = JsonUtility.ToJson(userData);
			return userDatabaseRef.SetRawJsonValueAsync(json);
		}

		public void LoadFirebasePlayerData()
		{
			var fbUser = FirebaseAuth.DefaultInstance.CurrentUser;
			if (mDatabaseRef == null)
			{
				mDatabaseRef = FirebaseDatabase.DefaultInstance.RootReference;
			}

			// Assumes a signed-in user; CurrentUser is read without a null check.
			userDatabaseRef = mDatabaseRef.Child("users").Child(fbUser.UserId);
			userDatabaseRef.GetValueAsync().ContinueWithOnMainThread(task =>
			{
				if (task.IsCompleted && !task.IsFaulted && !task.IsCanceled)
				{
					var snapshot = task.Result;
					GameData.playerName = fbUser.DisplayName;
					// First sign-in: the local progress is uploaded as the new user record, and the
					// local copy is deleted once the upload has succeeded; a failed upload keeps it
					// and reports a failed load.
					if (snapshot == null || !snapshot.Exists)
					{
						writeNewUser(new User(fbUser.DisplayName, fbUser.Email, GameData.playerData)).ContinueWithOnMainThread(write =>
						{
							bool uploaded = !write.IsFaulted && !write.IsCanceled;
							if (uploaded)
								GameData.DeletePlayerData();
							GameManager.instance.LoadPlayerDataResult(uploaded);
						});
						userDatabaseRef = mDatabaseRef.Child("users").Child(fbUser.UserId);
						return;
					}
					else
					{
						// An existing record replaces local progress entirely.
						User user = JsonUtility.FromJson<User>(snapshot.GetRawJsonValue());
						GameData.playerData = user.playerData;
					}

					GameManager.instance.LoadPlayerDataResult(true);
				}
				else
				{
					Debug.Log("LoadPlayerData failed");
					GameManager.instance.LoadPlayerDataResult(false);
				}
			});
		}

		public void SaveFirebasePlayerData()
		{
			// Local data is deleted, and success reported, only once the server confirms the save.
			// A save made while the sign-in load is still running waits for that load, which
			// uploads or replaces the data.
			if (userDatabaseRef == null)
				return;
			string json = JsonUtility.ToJson(GameData.playerData);
			userDatabaseRef.Child("playerData").SetRawJsonValueAsync(json).ContinueWithOnMainThread(task =>
			{
				bool saved = !task.IsFaulted && !task.IsCanceled;
				if (saved)
					GameData.DeletePlayerData();
				GameManager.instance.SavePlayerDataResult(saved);
			});
		}

		public void CheckVersion()
		{
			if (checkVersionAndNotification == false)
			{
				return;
			}

			FirebaseDatabase.DefaultInstance
				.GetReference("CheckVersion")
				.GetValueAsync().ContinueWithOnMainThread(task =>
				{
					bool showPanel = false;
					if (task.IsCompleted && !task.IsFaulted && !task.IsCanceled)
					{
						DataSnapshot snapshot = task.Result;

						// Any version string differing from the app's, older or newer, shows the
						// update panel.
						if ((bool) snapshot.Child("isCheck").Value)
						{
							if ("" + snapshot.Child("Version").Value != Application.version)
							{
								showPanel = true;
							}
						}
					}
					else
					{
						Debug.Log("CheckVersion failed");
					}

					GameManager.instance.SetupUpdateGamePanel(showPanel);
				});
		}

		public void GetUpdateUrl()
		{
			FirebaseDatabase.DefaultInstance
				.GetReference("CheckVersion")
				.GetValueAsync().ContinueWithOnMainThread(task =>
				{
					string url = null;
					if (task.IsCompleted && !task.IsFaulted && !task.IsCanceled)
					{
						// Concatenating with "" turns a missing value into an empty string, which
						// OpenUrl ignores.
						url = "" + task.Result.Child("url").Value;
					}
					else
					{
						Debug.Log("GetUpdateUrl failed");
					}

					GameManager.instance.OpenUrl(url);
				});
		}

		public void GetNotifications()
		{
			if (checkVersionAndNotification == false)
			{
				return;
			}
			else
			{
				// Cleared before the request, so a failed fetch is not retried by this instance.
				checkVersionAndNotification = false;
			}
			
			FirebaseDatabase.DefaultInstance
				.GetReference("Notifications")
				.GetValueAsync().ContinueWithOnMainThread(task =>
				{
					List<Notification> notificationList = new List<Notification>();
					if (task.IsCompleted && !task.IsFaulted && !task.IsCanceled)
					{
						DataSnapshot snapshot = task.Result;

						foreach (DataSnapshot child in snapshot.Children)
						{
							string key = child.Key;
							// Each notification node is expected to have boolean isShow and repeat
							// and a numeric type; a missing or differently typed field throws
							// inside the continuation.
							if ((bool) child.Child("isShow").Value)
							{
								Notification notification = new Notification(key,
									int.Parse("" + child.Child("type").Value),
									(bool) child.Child("repeat").Value,
									"" + child.Child("content").Value, "" + child.Child("url").Value);
								notificationList.Add(notification);
							}
						}
					}
					else
					{
						Debug.Log("GetNotifications failed");
					}

					GameManager.instance.LoadNotifications(notificationList);
				});
		}
	}
}
