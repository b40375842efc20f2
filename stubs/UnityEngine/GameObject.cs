// Stand-in for UnityEngine.GameObject: components, tag, layer, active state through the hierarchy,
// Find and the tag searches (active scene objects only).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new();
		internal bool activeSelfField = true, prefabRoot, permanent, dontDestroy;

		/// <summary>
		/// Unlike Unity, which throws when a tag is not defined in the project, this stub takes any
		/// string as a tag.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			var t = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
			t.gameObject = this;
			this.components.Add(t);
			Engine.objects.Add(this);
			foreach (var c in components) AddComponent(c);
		}

		public Transform transform => (Transform)components[0];
		public bool activeSelf => activeSelfField;
		public bool activeInHierarchy => ActiveChain && !prefab;
		bool ActiveChain => activeSelfField && (transform.parent == null || transform.parent.gameObject.ActiveChain);
		/// <summary>Part of a prefab template.</summary>
		internal bool prefab => transform.Root.gameObject.prefabRoot;
		internal bool persistent => transform.Root.gameObject.dontDestroy;
		internal bool IsLive => !destroyed && !dying && activeInHierarchy;

		public void SetActive(bool value)
		{
			if (activeSelfField == value) return;
			activeSelfField = value;
			Engine.Sync(this);
		}

		/// <summary>This object and its descendants, parents first.</summary>
		internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.ToArray().SelectMany(c => c.gameObject.Tree()));

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform)) return transform.ToRect();
			if (type == typeof(Transform)) return transform;
			var c = AddComponentRaw(type);
			Engine.Refresh(c);
			return c;
		}

		internal Component AddComponentRaw(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour b) Engine.behaviours.Add(b);
			if (c is Collider2D col) Engine.colliders.Add(col);
			if (c is Rigidbody2D r) Engine.bodies.Add(r);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}

		void Collect<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !ActiveChain) return;
			found.AddRange(components.OfType<T>());
			foreach (var child in transform.children) child.gameObject.Collect(found, includeInactive);
		}

		static IEnumerable<GameObject> Active => Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy);

		/// <summary>An active object by name, or by a path of names such as "Canvas/Panel".</summary>
		public static GameObject Find(string name)
		{
			var parts = name.Split('/');
			return Active.FirstOrDefault(g =>
			{
				var t = g.transform;
				for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
				{
					if (parts[i] == "" && i == 0) return t == null;
					if (t == null || t.name != parts[i]) return false;
				}
				return true;
			});
		}

		/// <summary>
		/// A tag that is not defined gives null here, or an empty array from
		/// FindGameObjectsWithTag, unlike Unity, which throws for an undefined tag.
		/// </summary>
		public static GameObject FindWithTag(string tag) => Active.FirstOrDefault(g => g.tag == tag);
		public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Active.Where(g => g.tag == tag).ToArray();
	}
}
