// Stand-in for the Unity engine's object model, not the engine: Object, GameObject, Component, Transform,
// Behaviour and MonoBehaviour, with the lifecycle that the game's scripts rely on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = !a, bn = !b;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object x ? this == x : o == null && !this;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name;

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj, float t = 0) { if (obj) Engine.pendingDestroy.Add(obj); }
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
		/// <summary>
		/// Does nothing here, whereas Unity keeps the object alive across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj) { }

		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent);

		public static Object FindObjectOfType(Type type) => Engine.LiveComponents().FirstOrDefault(type.IsInstanceOfType);
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true, activeInHierarchyValue, isPrefabAsset;
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			// Every object gets a RectTransform here, where Unity gives a plain Transform.
			var t = new RectTransform();
			t.gameObject = this;
			components.Add(t);
			Engine.objects.Add(this);
			activeInHierarchyValue = !Engine.loading;
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => activeSelfValue;
		public bool activeInHierarchy => activeInHierarchyValue;
		public bool CompareTag(string t) => tag == t;

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			activeSelfValue = value;
			Engine.RefreshActive(this);
		}

		/// <summary>
		/// RequireComponent is not honoured here, whereas Unity also adds the required component.
		/// </summary>
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchyValue && c is Behaviour b) Engine.Wake(b);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
		public Component GetComponent(Type t) => components.FirstOrDefault(c => !c.destroyed && t.IsInstanceOfType(c));
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
		/// <summary>
		/// Inactive children are searched too, unlike Unity, which skips inactive objects by
		/// default.
		/// </summary>
		public T GetComponentInChildren<T>() => transform.Walk().Select(t => t.gameObject.GetComponent<T>()).FirstOrDefault(c => c != null);
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}

		/// <summary>
		/// Only the whole name matches here, whereas Unity also takes a path with slashes.
		/// </summary>
		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g && g.activeInHierarchyValue && g.name == name);
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get => go; internal set => go = value; }
		public Transform transform => go.transform;
		public string tag { get => go.tag; set => go.tag = value; }
		public new string name { get => go.name; set => go.name = value; }
		public bool CompareTag(string t) => go.tag == t;
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type t) => go.GetComponent(t);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;
		internal bool awoken, started;
		public bool enabled
		{
			get => enabledValue;
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				if (!go.activeInHierarchyValue || !awoken) return;
				Engine.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled => enabledValue && go && go.activeInHierarchyValue;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		/// <summary>Only coroutines started by name stop by name; this stand-in starts none by name.</summary>
		public void StopCoroutine(string methodName) { }
		public void StopCoroutine(Coroutine routine) => Engine.coroutines.Remove(routine);
		public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Time.time + time });
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => parentValue; set => SetParent(value, true); }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
		internal IEnumerable<Transform> Walk() => new[] { this }.Concat(children.ToList().SelectMany(c => c.Walk()));

		public Quaternion rotation
		{
			get => parentValue ? parentValue.rotation * localRotation : localRotation;
			set => localRotation = parentValue ? new Quaternion(N.Quaternion.Inverse(parentValue.rotation.q) * value.q) : value;
		}
		public Vector3 lossyScale => parentValue ? new Vector3(parentValue.lossyScale.N * localScale.N) : localScale;
		public Vector3 position
		{
			get => parentValue ? parentValue.position + parentValue.rotation * new Vector3(parentValue.lossyScale.N * localPosition.N) : localPosition;
			set => localPosition = parentValue ? new Vector3(N.Vector3.Transform((value - parentValue.position).N, N.Quaternion.Inverse(parentValue.rotation.q)) / parentValue.lossyScale.N) : value;
		}
		/// <summary>Setting it turns the object so that its x axis points along the value.</summary>
		public Vector3 right
		{
			get => rotation * Vector3.right;
			set
			{
				N.Vector3 to = N.Vector3.Normalize(value.N), from = N.Vector3.UnitX;
				N.Vector3 axis = N.Vector3.Cross(from, to);
				float dot = N.Vector3.Dot(from, to);
				rotation = new Quaternion(axis.Length() < 1e-6f
					? (dot > 0 ? N.Quaternion.Identity : N.Quaternion.CreateFromAxisAngle(N.Vector3.UnitZ, (float)Math.PI))
					: N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis), (float)Math.Acos(Math.Clamp(dot, -1, 1))));
			}
		}

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.Euler(eulers);
			else rotation = Quaternion.Euler(eulers) * rotation;
		}
		public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
			position += relativeTo == Space.World ? translation : rotation * translation;

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			parentValue?.children.Remove(this);
			parentValue = p;
			p?.children.Add(this);
			if (worldPositionStays) { position = pos; rotation = rot; localScale = p ? new Vector3(scale.N / p.lossyScale.N) : scale; }
			Engine.RefreshActive(go);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition, sizeDelta;
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f);
	}


	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class PropertyAttribute : Attribute { }
	public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
	public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
	public class TextAreaAttribute : PropertyAttribute { }
	public class DelayedAttribute : PropertyAttribute { }
	public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
}
