// Stand-in for UnityEngine.Object: destroyed objects equal null, Destroy at the end of the frame,
// Instantiate as a deep copy of a hierarchy, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal readonly int id = ++Engine.nextId;
		internal bool destroyed, dying;
		string _name = "";

		public string name
		{
			get => this is Component c ? c.gameObject.name : _name;
			set
			{
				if (this is Component c) c.gameObject.name = value;
				else _name = value;
			}
		}

		static bool Alive(Object o) => (object)o != null && !o.destroyed;
		public static implicit operator bool(Object o) => Alive(o);
		public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => base.Equals(o);
		public override int GetHashCode() => base.GetHashCode();

		public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			// Unity warns and does nothing when the target is not a root object. This stub marks
			// the hierarchy's root instead, so the whole tree the target belongs to is kept.
			if (go != null) go.transform.Root.gameObject.dontDestroy = true;
		}

		public static T Instantiate<T>(T original) where T : Object => Clone(original, null, null, default);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, null, default);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, null, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => Clone(original, parent, position, rotation);

		static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion rotation) where T : Object
		{
			var source = original as GameObject ?? (original as Component)?.gameObject;
			if (!Alive(source)) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component from, Component to)>();
			GameObject copy;
			Engine.defer++;
			try
			{
				copy = CopyTree(source, parent, map, pairs);
				copy.name = source.name + "(Clone)";
				foreach (var (from, to) in pairs)
					foreach (var f in Fields(from.GetType())) f.SetValue(to, Remap(f.GetValue(from), map));
				if (position.HasValue)
				{
					copy.transform.position = position.Value;
					copy.transform.rotation = rotation;
				}
				else if (parent == null)
				{
					copy.transform.position = source.transform.position;
				}
			}
			finally { Engine.defer--; }
			Engine.Sync(copy);
			return (T)map[original];
		}

		static GameObject CopyTree(GameObject s, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			var g = s.transform is RectTransform ? new GameObject(s.name, typeof(RectTransform)) : new GameObject(s.name);
			g.tag = s.tag;
			g.layer = s.layer;
			g.activeSelfField = s.activeSelf;
			map[s] = g;
			map[s.transform] = g.transform;
			g.transform.CopyLocal(s.transform);
			pairs.Add((s.transform, g.transform));
			g.transform.Attach(parent);
			foreach (var c in s.components.Skip(1))
			{
				var n = g.AddComponentRaw(c.GetType());
				map[c] = n;
				pairs.Add((c, n));
			}
			foreach (var child in s.transform.children) CopyTree(child.gameObject, g.transform, map, pairs);
			return g;
		}

		static readonly Dictionary<Type, FieldInfo[]> fields = new();

		/// <summary>Instance fields of the type and its bases, down to the engine's own classes.</summary>
		static FieldInfo[] Fields(Type type)
		{
			if (fields.TryGetValue(type, out var list)) return list;
			var result = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
				&& t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
				result.AddRange(t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic));
			return fields[type] = result.ToArray();
		}

		/// <summary>A field's value for the copy: references into the copied hierarchy point at the copies;
		/// arrays, lists and serializable objects are copied.</summary>
		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
			if (v == null || v is string || v.GetType().IsValueType || v is MemberInfo) return v;
			if (map.TryGetValue(v, out var done)) return done;
			var type = v.GetType();
			if (v is Delegate d)
			{
				Delegate result = null;
				foreach (var x in d.GetInvocationList())
					result = Delegate.Combine(result, x.Target is Object t && map.TryGetValue(t, out var nt)
						? Delegate.CreateDelegate(x.GetType(), nt, x.Method) : x);
				return result;
			}
			if (v is Array a)
			{
				var n = (Array)a.Clone();
				map[v] = n;
				if (a.Rank == 1 && !type.GetElementType().IsValueType)
					for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
				return n;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(type);
				map[v] = n;
				foreach (var x in (IList)v) n.Add(Remap(x, map));
				return n;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(Object).Assembly)
			{
				var n = RuntimeHelpers.GetUninitializedObject(type);
				map[v] = n;
				foreach (var f in Fields(type)) f.SetValue(n, Remap(f.GetValue(v), map));
				return n;
			}
			return v;
		}
	}
}
