// Stands in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objName = "";
		public virtual string name { get { return objName; } set { objName = value; } }
		static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);
		public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && destroyed);
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name + " (" + GetType().FullName + ")";
		internal Object ShallowCopy() => (Object)MemberwiseClone();

		public static void Destroy(Object obj) => Host.Destroy(obj, 0);
		public static void Destroy(Object obj, float t) => Host.Destroy(obj, t);
		public static void DestroyImmediate(Object obj) => Host.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object target) => Host.KeepOnLoad(target);
		public static Object Instantiate(Object original) => Host.Clone(original, null, false, null, null);
		public static Object Instantiate(Object original, Transform parent) => Host.Clone(original, parent, false, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Host.Clone(original, null, true, position, rotation);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Host.Clone(original, parent, true, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object[] FindObjectsOfType(Type type) =>
			Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => type == typeof(GameObject) ? new Object[] { g } : g.comps.Where(type.IsInstanceOfType).ToArray()).ToArray();
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
	}

	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal bool asset, active = true;
		internal string scene;
		/// <summary>
		/// Any string can be assigned as a tag in this stub, while Unity throws when the tag is not
		/// defined in the project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is stored as the layer here, while Unity accepts only layers 0 to 31 and logs an
		/// error for others.
		/// </summary>
		public int layer { get; set; }
		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			comps.Add(new Transform { go = this });
			Host.Register(this);
		}
		public GameObject(string name, params Type[] components) : this(name) { foreach (var t in components) AddComponent(t); }
		public Transform transform => (Transform)comps[0];
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent_ == null || transform.parent_.go.activeInHierarchy);
		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy; active = value;
			if (was != activeInHierarchy) Host.Refresh(this);
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) => Host.AddComponent(this, type);
		public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(string type) => comps.FirstOrDefault(c => c.GetType().Name == type || c.GetType().FullName == type);
		public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
		internal IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (var c in transform.children.ToArray()) foreach (var g in c.go.Tree(includeInactive)) yield return g;
		}
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => Tree(includeInactive).SelectMany(g => g.comps.OfType<T>()).ToArray();
		public T GetComponentInParent<T>()
		{
			// The walk here goes up to the root whatever the objects' active state, while Unity's
			// GetComponentInParent without includeInactive skips inactive GameObjects.
			for (Transform t = transform; t != null; t = t.parent_) { var c = t.go.comps.OfType<T>().FirstOrDefault(); if (c != null) return c; }
			return default(T);
		}
		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => Host.Send(new[] { this }, methodName, value, options);
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] p = name.TrimStart('/').Split(new[] { '/' }, 2);
				var root = Host.objects.FirstOrDefault(g => g.transform.parent_ == null && g.name == p[0] && g.active);
				var t = root == null ? null : p.Length > 1 ? root.transform.Find(p[1]) : root.transform;
				return t != null && t.go.activeInHierarchy ? t.go : null;
			}
			return Host.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		/// <summary>
		/// An undefined tag gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Host.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started, enabledCalled;
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public void SendMessage(string methodName) => go.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
		public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
	}

	public class Behaviour : Component
	{
		internal bool enabled_ = true;
		public bool enabled
		{
			get { return enabled_; }
			set { if (enabled_ == value) return; enabled_ = value; if (go != null && go.activeInHierarchy) Host.Refresh(this); }
		}
		public bool isActiveAndEnabled => enabled_ && go != null && go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
		public void StopCoroutine(IEnumerator routine) => Host.StopCoroutines(c => c.owner == this && c.root == routine);
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopAllCoroutines() => Host.StopCoroutines(c => c.owner == this);
		public void Invoke(string methodName, float time) => Host.AddInvoke(this, methodName, time, -1);
	}
}
