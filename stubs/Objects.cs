// Stand-in for the engine: objects, components and the transform hierarchy. A destroyed object
// compares equal to null, as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get => objectName; set => objectName = value; }

		static bool Gone(Object o) => ReferenceEquals(o, null) || o.destroyed;

		public static bool operator ==(Object a, Object b) => Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Gone(o);
		/// <summary>
		/// Compares references only, so a destroyed object's Equals(null) is false here, while
		/// Unity's Equals treats a destroyed object as equal to null.
		/// </summary>
		public override bool Equals(object other) => ReferenceEquals(this, other);
		public override int GetHashCode() => base.GetHashCode();

		// Takes effect at the end of the frame
		public static void Destroy(Object obj) => Engine.doomed.Add(obj);

		public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).Root.keep = true;

		public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Engine.Clone(original, null, (position, rotation));
		public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, parent, null);
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		// A prefab: an asset outside every scene, whose scripts never run
		internal bool asset;
		internal bool keep;
		internal bool activeSelf = true;

		public int layer;
		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Engine.objects.Add(this);
			transform = (Transform)Attach(typeof(Transform));
			foreach (Type type in components)
				AddComponent(type);
		}

		internal GameObject Root => transform.parent == null ? this : transform.parent.gameObject.Root;
		internal bool Active => activeSelf && (transform.parent == null || transform.parent.gameObject.Active);
		internal bool Live => !destroyed && Active && !Root.asset;

		public void SetActive(bool value)
		{
			bool was = Live;
			activeSelf = value;
			if (!was && Live)
				Engine.Wake(this);
			else if (was && !Live)
				Engine.Sleep(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		internal Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!components.Any(required.type.IsInstanceOfType))
					AddComponent(required.type);
			Component component = Attach(type);
			// While a scene is being built, Awake and OnEnable wait until Load has built the whole
			// scene, unlike Unity, which runs Awake inside AddComponent.
			if (Live && Engine.building == 0)
				Engine.Wake(component);
			return component;
		}

		internal Component Attach(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			component.owner = this;
			components.Add(component);
			Engine.FillSerialized(component);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public T[] GetComponentsInChildren<T>()
			=> GetComponents<T>().Concat(transform.children.Where(c => c.gameObject.activeSelf).SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.Live && o.tag == tag).ToArray();
	}

	public class Component : Object
	{
		internal GameObject owner;
		internal bool awoken, started;

		public GameObject gameObject => owner;
		public Transform transform => owner.transform;
		public override string name { get => owner.name; set => owner.name = value; }

		public T GetComponent<T>() => owner.GetComponent<T>();
		public T[] GetComponents<T>() => owner.GetComponents<T>();

		// Reaches this object and its children, disabled behaviours too
		public void BroadcastMessage(string methodName)
		{
			foreach (Component c in owner.GetComponentsInChildren<Component>())
				Engine.Send(c, methodName);
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (awoken && owner.Live)
					Engine.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Returns nothing where Unity returns a Coroutine, and starts even on an inactive object,
		/// which Unity refuses with an error.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Routine { owner = this, body = routine });
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		internal Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent == null ? value : parent.rotation.Inverse * (value - parent.position);
		}

		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : parent.rotation.Inverse * value;
		}

		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * new Vector3(1, 0, 0);
		public Vector3 up => rotation * Vector3.up;

		// Keeps the world position and rotation
		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				parentTransform?.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
		public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
	}
}
