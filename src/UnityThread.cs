using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs actions handed over from callbacks in the next Update, on the game loop.
/// </summary>
public class UnityThread : MonoBehaviour
{
	private static UnityThread instance;
	private static readonly List<Action> actions = new List<Action>();

	public static void initUnityThread()
	{
		if (instance != null)
			return;
		GameObject obj = new GameObject("UnityThread");
		DontDestroyOnLoad(obj);
		instance = obj.AddComponent<UnityThread>();
	}

	public static void executeInUpdate(Action action)
	{
		lock (actions)
			actions.Add(action);
	}

	private void Update()
	{
		Action[] queued;
		lock (actions) {
			queued = actions.ToArray();
			actions.Clear();
		}
		foreach (Action action in queued)
			action();
	}
}
