// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform, with only the members the game's scripts call. Creation,
// activation, cloning and destruction go through Engine, which keeps Unity's order of messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		[NonSerialized] string objectName;
		[NonSerialized] internal bool destroyed;
		public virtual string name { get => objectName; set => objectName = value; }

		// As in Unity, a destroyed object compares equal to null.
		static bool Gone(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) => Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => ReferenceEquals(this, other);
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>
		/// Only a GameObject can be cloned here: passing a component fails the cast, whereas Unity
		/// would clone its object and return the copy's component.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object =>
			(T)(Object)Engine.Clone((GameObject)(Object)original, position, rotation, parent);
		/// <summary>
		/// Destroying a component removes its whole GameObject in this stub; Unity would remove
		/// only that component.
		/// </summary>
		public static void Destroy(Object obj) => Engine.Destroy(obj as GameObject ?? ((Component)obj).gameObject);
		public static void DontDestroyOnLoad(Object target) => (target as GameObject ?? ((Component)target).gameObject).keep = true;
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		[NonSerialized] internal bool active = true;
		[NonSerialized] internal bool keep;
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; private set; }

		/// <summary>A RectTransform among the types makes it a UI object, as in Unity.</summary>
		public GameObject(string name, params Type[] types) {
			this.name = name;
			transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			Attach(transform);
			Engine.objects.Add(this);
			foreach(Type t in types.Where(t => !typeof(Transform).IsAssignableFrom(t)))
				Engine.Added(Attach((Component)Activator.CreateInstance(t)));
		}

		internal Component Attach(Component c) {
			c.go = this;
			components.Add(c);
			return c;
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) {
			if(active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if(!was && activeInHierarchy) Engine.Activate(this);
			if(was && !activeInHierarchy) Engine.Deactivated();
		}
		public bool CompareTag(string tag) => this.tag == tag;
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T AddComponent<T>() where T : Component, new() => (T)Engine.Added(Attach(new T()));

		/// <summary>
		/// An unknown tag gives null here, whereas Unity throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) =>
			Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
	}

	public class Component : Object {
		[NonSerialized] internal GameObject go;
		[NonSerialized] internal bool awoken;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public bool CompareTag(string tag) => go.CompareTag(tag);
		public T GetComponent<T>() => go.GetComponent<T>();
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool started;
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(routine);
		public void StopAllCoroutines() => Engine.StopAllCoroutines(this);
		public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	public sealed class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame { }

	public class Transform : Component {
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 localPos;
		internal Quaternion localRot = Quaternion.identity;

		public Transform parent => parentTransform;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		/// <summary>
		/// Only direct children are matched here, by exact name; Unity's Find also follows paths
		/// split by '/'.
		/// </summary>
		public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);

		/// <summary>Host side: places this under parent, keeping its local position and rotation.</summary>
		public void SetParent(Transform p) {
			// Unity's SetParent keeps the world position by default; this one lets the world
			// position change with the new parent.
			parentTransform?.children.Remove(this);
			parentTransform = p;
			p?.children.Add(this);
		}

		public Vector3 localPosition { get => localPos; set => localPos = value; }
		public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }
		public Quaternion rotation {
			get => parent == null ? localRot : parent.rotation * localRot;
			set => localRot = (parent == null ? value : Quaternion.Inverse(parent.rotation) * value).normalized;
		}
		public Vector3 position {
			get => parent == null ? localPos : parent.position + parent.rotation * localPos;
			set {
				localPos = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
				// Placing a body by hand drops a MovePosition still waiting for the physics step.
				if(GetComponent<Rigidbody>() is Rigidbody r) r.moving = false;
			}
		}
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;
		public void LookAt(Vector3 worldPosition) {
			if((worldPosition - position).magnitude > 1e-6f)
				rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up);
		}
	}

	public class RectTransform : Transform { }
}
