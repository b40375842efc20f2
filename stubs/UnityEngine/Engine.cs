// Stand-in for the Unity engine's host side: what the player (the console host) calls to build
// scenes, feed input, run frames and hear what the game reports. Not part of Unity's own API.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Length of one frame in unscaled seconds; game time per frame is this times Time.timeScale.</summary>
		public const float FrameTime = 0.02f;

		// Settings the host sets before the first scene.
		public static string PersistentDataPath = ".";
		public static bool InternetReachable = true;
		public static string Version = "1.0";
		public static int RandomSeed = 1;

		// What the game reports to the host.
		public static event Action<string> OnLog;
		public static event Action<string> OnOpenURL;
		public static event Action OnQuit;

		/// <summary>Registers the code that builds a scene; LoadScene(name) runs it.</summary>
		public static void RegisterScene(string name, Action build) => scenes[name] = build;
		/// <summary>Makes an inactive template object (and its children) that never runs; Instantiate copies it.
		/// One made while a scene builds goes with that scene.</summary>
		public static GameObject NewPrefab(string name) => NewPrefab(name, defer == 0);
		/// <summary>Registers a prefab under a Resources path, found first by Resources.Load.</summary>
		public static void RegisterPrefab(string path, Object prefab) => prefabs[path] = prefab;
		/// <summary>Loads a scene by name at once (as SceneManager.LoadScene, then runs Awake/OnEnable).</summary>
		public static void Start(string scene)
		{
			CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			Random.InitState(RandomSeed);
			RunOnLoop(() =>
			{
				LoadSceneNow(scene);
				Settle();
			});
		}
		/// <summary>Runs one frame of FrameTime unscaled seconds.</summary>
		public static void Frame() => RunOnLoop(FrameBody);
		/// <summary>Runs frames for that many unscaled seconds.</summary>
		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Frame();
		}
		/// <summary>Queues an action to run on the loop in the next frame (or after a delay of unscaled seconds).</summary>
		public static void Post(Action action, float delay = 0f) { lock (posts) posts.Add((unscaled + delay, action)); }
		/// <summary>Runs an action now on the loop (a click from the host); its Destroy and LoadScene calls take effect when it returns.</summary>
		public static void Invoke(Action action)
		{
			if (inLoop) Safe(action);
			else RunOnLoop(() =>
			{
				Safe(action);
				Settle();
			});
		}
		// Input, as the host feeds it: the mouse in world coordinates.
		public static void MouseDown(Vector3 position) => input.Enqueue((-1, true, position));
		public static void MouseUp(Vector3 position) => input.Enqueue((-1, false, position));
		public static void KeyDown(KeyCode key) => input.Enqueue(((int)key, true, default));
		public static void KeyUp(KeyCode key) => input.Enqueue(((int)key, false, default));
		/// <summary>Root objects of the active scene, then the DontDestroyOnLoad ones, in creation order.</summary>
		public static IEnumerable<GameObject> RootObjects()
		{
			var roots = objects.Where(g => !g.destroyed && g.transform.parent == null && !g.prefab).ToList();
			return roots.Where(g => !g.persistent).Concat(roots.Where(g => g.persistent));
		}
		/// <summary>Logs an exception thrown by a script; the loop goes on.</summary>
		public static void LogException(Exception e)
		{
			var inner = e.InnerException == null ? "" : " ---> " + e.InnerException.GetType().Name + ": " + e.InnerException.Message;
			Log(e.GetType().Name + ": " + e.Message + inner);
		}

		// ---- Runtime state ----
		internal static readonly List<GameObject> objects = new();
		internal static readonly List<MonoBehaviour> behaviours = new();
		internal static readonly List<Collider2D> colliders = new();
		internal static readonly List<Rigidbody2D> bodies = new();
		internal static readonly List<Coroutine> coroutines = new();
		internal static readonly Dictionary<string, Object> prefabs = new();
		static readonly Dictionary<string, Action> scenes = new();
		static readonly List<(double due, Action action)> posts = new();
		static readonly Queue<(int key, bool down, Vector3 pos)> input = new();
		static readonly List<Object> toDestroy = new();
		static readonly List<(Object obj, double due)> timedDestroy = new();
		internal static readonly List<AsyncOperation> loads = new();
		static readonly LoopScheduler scheduler = new();
		internal static int nextId, frame, defer;
		internal static double gameTime, unscaled;
		static double fixedAcc;
		static bool inLoop, dirty, inEndOfFrame;
		internal static string activeScene = "", pendingScene;

		/// <summary>Objects made while a builder runs, or by the host between frames, wake later.</summary>
		internal static bool Deferring => defer > 0 || !inLoop;

		internal static void Log(string message) => OnLog?.Invoke(message);
		internal static void RaiseOpenURL(string url) => OnOpenURL?.Invoke(url);
		internal static void RaiseQuit() => OnQuit?.Invoke();

		internal static GameObject NewPrefab(string name, bool permanent) => new GameObject(name) { prefabRoot = true, permanent = permanent };

		internal static void Safe(Action a)
		{
			try { a(); }
			catch (Exception e) { LogException(e); }
		}

		static void RunOnLoop(Action body)
		{
			inLoop = true;
			try
			{
				var task = new Task(() => { WakePending(); body(); });
				task.Start(scheduler);
				scheduler.Drain();
				if (task.IsFaulted) LogException(task.Exception.InnerException);
			}
			finally { inLoop = false; }
		}

		static void FrameBody()
		{
			frame++;
			unscaled += FrameTime;
			float dt = FrameTime * Time.timeScale;
			gameTime += dt;
			Time.deltaTime = dt;
			Time.unscaledDeltaTime = FrameTime;
			ApplyInput();
			List<Action> due;
			lock (posts)
			{
				due = posts.Where(p => p.due <= unscaled + 1e-6).OrderBy(p => p.due).Select(p => p.action).ToList();
				posts.RemoveAll(p => p.due <= unscaled + 1e-6);
			}
			foreach (var a in due) Safe(a);
			foreach (var b in behaviours.ToArray())
				if (b.live && !b.started) { b.started = true; Call(b, Msg.Start); }
			for (fixedAcc += dt; fixedAcc >= FrameTime - 1e-7; fixedAcc -= FrameTime)
			{
				Time.deltaTime = FrameTime;
				foreach (var b in behaviours.ToArray()) if (b.live && b.started) Call(b, Msg.FixedUpdate);
				Physics2D.Simulate(FrameTime);
				Time.deltaTime = dt;
			}
			foreach (var b in behaviours.ToArray()) if (b.live && b.started) Call(b, Msg.Update);
			foreach (var c in coroutines.ToArray())
				if (!c.done && !c.endOfFrame && frame >= c.resumeFrame && gameTime >= c.resumeTime - 1e-6) Step(c);
			foreach (var b in behaviours.ToArray()) if (b.live && b.started) Call(b, Msg.LateUpdate);
			Safe(() => DG.Tweening.DOTween.ManualUpdate(dt, FrameTime));
			// End of frame.
			inEndOfFrame = true;
			foreach (var c in coroutines.ToArray()) if (!c.done && c.endOfFrame && frame >= c.resumeFrame) Step(c);
			inEndOfFrame = false;
			foreach (var t in timedDestroy.Where(t => gameTime >= t.due - 1e-6).ToList())
			{
				timedDestroy.Remove(t);
				toDestroy.Add(t.obj);
			}
			foreach (var op in loads.ToArray())
			{
				op.progress = Math.Min(0.9f, op.progress + 0.3f);
				if (!op.allowSceneActivation || op.progress < 0.9f) continue;
				loads.Remove(op);
				op.progress = 1f;
				op.isDone = true;
				pendingScene = op.scene;
			}
			Settle();
		}

		/// <summary>Carries out the pending Destroys, then a pending scene load (and the Destroys its scripts ask for).</summary>
		static void Settle()
		{
			while (true)
			{
				while (toDestroy.Count > 0)
				{
					var o = toDestroy[0];
					toDestroy.RemoveAt(0);
					DestroyNow(o);
				}
				Compact();
				if (pendingScene == null) return;
				var name = pendingScene;
				pendingScene = null;
				LoadSceneNow(name);
			}
		}

		static void ApplyInput()
		{
			Input.mouseDown = Input.mouseUp = false;
			var changed = new HashSet<int>();
			while (input.Count > 0 && changed.Add(input.Peek().key))
			{
				var (key, down, pos) = input.Dequeue();
				if (key >= 0)
				{
					if (down) Input.keys.Add((KeyCode)key);
					else Input.keys.Remove((KeyCode)key);
					continue;
				}
				Input.mousePosition = pos;
				if (down) Input.mouseDown = true;
				else Input.mouseUp = true;
			}
		}

		// ---- Scenes ----
		internal static void LoadScene(string name)
		{
			if (inLoop) pendingScene = name;
			else RunOnLoop(() =>
			{
				LoadSceneNow(name);
				Settle();
			});
		}

		static void LoadSceneNow(string name)
		{
			if (!scenes.TryGetValue(name, out var build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (var g in objects.ToArray())
				if (!g.destroyed && g.transform.parent == null && !g.persistent && !(g.prefab && g.permanent)) DestroyNow(g);
			Compact();
			activeScene = name;
			defer++;
			try { build(); }
			catch (Exception e) { LogException(e); }
			finally { defer--; }
			dirty = true;
			WakePending();
		}

		// ---- Lifecycle ----
		internal enum Msg { Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy, OnTriggerEnter2D, OnTriggerStay2D, OnCollisionEnter2D }
		static readonly Dictionary<Type, MethodInfo[]> messages = new();

		static void Call(MonoBehaviour b, Msg msg, object arg = null)
		{
			if (!messages.TryGetValue(b.GetType(), out var methods))
			{
				methods = Enum.GetNames(typeof(Msg)).Select(n => FindMessage(b.GetType(), n)).ToArray();
				messages[b.GetType()] = methods;
			}
			var m = methods[(int)msg];
			if (m == null) return;
			try
			{
				m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
			}
			catch (Exception e) { LogException(e); }
		}

		static MethodInfo FindMessage(Type type, string name)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				if (m != null) return m;
			}
			return null;
		}

		internal static void Send(Collider2D to, Msg msg, object arg)
		{
			var targets = new List<GameObject> { to.gameObject };
			var body = to.attachedRigidbody;
			if (body != null && body.gameObject != to.gameObject) targets.Add(body.gameObject);
			foreach (var g in targets)
				foreach (var c in g.components.ToArray())
					if (c is MonoBehaviour b && b.awoken && !b.destroyed) Call(b, msg, arg);
		}

		/// <summary>Brings a component's Awake/OnEnable/OnDisable state in line with its object.</summary>
		internal static void Refresh(Component c)
		{
			if (c is not MonoBehaviour b || b.destroyed) return;
			bool goLive = b.gameObject.IsLive;
			if (!goLive || b.dying) b.StopAllCoroutines();
			if (b.live && !(goLive && b.enabled && !b.dying))
			{
				b.live = false;
				Call(b, Msg.OnDisable);
				return;
			}
			if (!goLive || b.dying) return;
			if (Deferring) { dirty = true; return; }
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, Msg.Awake);
			}
			if (!b.live && b.enabled && b.gameObject.IsLive && !b.dying)
			{
				b.live = true;
				Call(b, Msg.OnEnable);
			}
		}

		internal static void Sync(GameObject root)
		{
			foreach (var g in root.Tree())
				foreach (var c in g.components.ToArray()) Refresh(c);
		}

		static void WakePending()
		{
			if (!dirty || Deferring) return;
			dirty = false;
			foreach (var g in objects.ToArray())
				if (g.IsLive)
					foreach (var c in g.components.ToArray()) Refresh(c);
		}

		// ---- Coroutines ----
		internal static void Step(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { LogException(e); more = false; }
			if (!more || c.done)
			{
				c.done = true;
				return;
			}
			var y = c.routine.Current;
			c.endOfFrame = y is WaitForEndOfFrame;
			c.resumeFrame = c.endOfFrame && !inEndOfFrame ? frame : frame + 1;
			c.resumeTime = y is WaitForSeconds w ? gameTime + w.seconds : 0;
		}

		// ---- Destroy ----
		internal static void Destroy(Object obj, float t)
		{
			if ((object)obj == null || obj.destroyed) return;
			if (t > 0) timedDestroy.Add((obj, gameTime + t));
			else if (!toDestroy.Contains(obj)) toDestroy.Add(obj);
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				var tree = g.Tree().ToList();
				foreach (var x in tree) x.dying = true;
				foreach (var x in tree) foreach (var c in x.components.ToArray()) Refresh(c);
				foreach (var x in tree)
					foreach (var c in x.components.ToArray())
						if (c is MonoBehaviour b && b.awoken) Call(b, Msg.OnDestroy);
				g.transform.Detach();
				foreach (var x in tree)
				{
					x.destroyed = true;
					foreach (var c in x.components) c.destroyed = true;
				}
			}
			else if (o is Component c && c is not Transform)
			{
				c.dying = true;
				Refresh(c);
				if (c is MonoBehaviour b && b.awoken) Call(b, Msg.OnDestroy);
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
		}

		static void Compact()
		{
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			colliders.RemoveAll(c => c.destroyed);
			bodies.RemoveAll(b => b.destroyed);
			coroutines.RemoveAll(c => c.done);
		}

		/// <summary>Runs the frame's task and every continuation it queues, on the calling thread.</summary>
		sealed class LoopScheduler : TaskScheduler
		{
			readonly Queue<Task> queue = new();
			Thread loopThread;

			protected override void QueueTask(Task task) { lock (queue) queue.Enqueue(task); }
			protected override bool TryExecuteTaskInline(Task task, bool queued) => Thread.CurrentThread == loopThread && TryExecuteTask(task);
			protected override IEnumerable<Task> GetScheduledTasks() { lock (queue) return queue.ToArray(); }
			public override int MaximumConcurrencyLevel => 1;

			public void Drain()
			{
				loopThread = Thread.CurrentThread;
				try
				{
					while (true)
					{
						Task t;
						lock (queue)
						{
							if (queue.Count == 0) return;
							t = queue.Dequeue();
						}
						TryExecuteTask(t);
					}
				}
				finally { loopThread = null; }
			}
		}
	}
}
