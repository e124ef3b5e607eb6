// Stand-in for the engine: the host that runs frames and calls the scripts' messages, and the few
// calls that only the host (the example and the tests) makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 60f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> doomed = new List<Object>();
		internal static int building, activeScene = -1, pendingScene = -1;
		static readonly List<Action> scenes = new List<Action>();
		static readonly List<Routine> routines = new List<Routine>();
		static HashSet<(Collider, Collider, bool)> contacts = new HashSet<(Collider, Collider, bool)>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public float until;
		}

		#region host
		// Adds a scene built in code and gives its build index
		public static int AddScene(Action build)
		{
			scenes.Add(build);
			return scenes.Count - 1;
		}

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
				Step();
		}

		public static void Hold(string buttonOrKey) => Input.held.Add(buttonOrKey);
		public static void Release(string buttonOrKey) => Input.held.Remove(buttonOrKey);

		// A prefab: an asset outside the scenes that Instantiate copies
		public static GameObject Prefab(string name, params Type[] components)
		{
			var prefab = new GameObject(name) { asset = true };
			foreach (Type type in components)
				prefab.AddComponent(type);
			return prefab;
		}

		public static void State(Animator animator, string state, float length, string tag = "")
			=> animator.states[state] = new AnimatorStateInfo { length = length, tag = tag };

		public static void NavArea(Vector3 min, Vector3 max) => NavMesh.areas.Add((min, max));
		public static void OffMeshLink(Vector3 start, Vector3 end) => NavMesh.links.Add((start, end));
		public static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };
		public static Material NewMaterial(string name) => new Material(name);

		public static void Reset()
		{
			building = 0;
			foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToList())
				DestroyNow(go);
			objects.Clear();
			doomed.Clear();
			routines.Clear();
			scenes.Clear();
			contacts.Clear();
			NavMesh.areas.Clear();
			NavMesh.links.Clear();
			Input.held.Clear();
			Input.NextFrame();
			Input.NextFrame();
			SceneManager.Clear();
			Random.source = new System.Random(0);
			Time.time = 0;
			activeScene = pendingScene = -1;
		}
		#endregion

		public static void Step()
		{
			Time.deltaTime = FrameTime;
			Time.time += FrameTime;
			Input.NextFrame();
			List<Component> live = Live<Component>();
			foreach (Component c in live)
				if (c.awoken && !c.started && Runs(c, false))
				{
					c.started = true;
					Send(c, "Start");
				}
			// Only Start and Update are sent each frame; Unity also sends LateUpdate and
			// FixedUpdate, which no script receives here.
			foreach (Component c in live)
				if (c.started && Runs(c, true))
					Send(c, "Update");
			foreach (Routine r in routines.ToList())
			{
				routines.Remove(r);
				if (r.owner.gameObject.Live && !r.owner.destroyed)
				{
					if (Time.time < r.until)
						routines.Add(r);
					else
						Resume(r);
				}
			}
			// Agents and bodies move once per frame by the same fixed step, after Update and the
			// routines, not on a separate physics step as in Unity.
			foreach (NavMeshAgent agent in Live<NavMeshAgent>())
				if (agent.enabled)
					agent.Advance(FrameTime);
			foreach (Rigidbody body in Live<Rigidbody>())
				body.Advance(FrameTime);
			Touch();
			while (doomed.Count > 0 || pendingScene >= 0)
			{
				List<Object> list = doomed.ToList();
				doomed.Clear();
				list.ForEach(DestroyNow);
				if (pendingScene >= 0)
					Load();
			}
		}

		static bool Runs(Component c, bool behaviourOnly)
			=> !c.destroyed && c.gameObject.Live && (c is Behaviour b ? b.enabled : !behaviourOnly);

		internal static List<T> Live<T>() where T : Component
			=> objects.Where(o => o.Live).SelectMany(o => o.components.OfType<T>()).Where(c => !c.destroyed).ToList();

		// Found by name at any visibility; the most derived declaration only
		internal static void Send(Component c, string message, object argument = null)
		{
			if (!messages.TryGetValue((c.GetType(), message), out MethodInfo method))
			{
				for (Type t = c.GetType(); method == null && t != null; t = t.BaseType)
					method = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				messages[(c.GetType(), message)] = method;
			}
			try
			{
				// A message the type does not declare is skipped; an exception thrown inside one
				// leaves Step and reaches the host, whereas Unity logs it and goes on with the
				// frame.
				method?.Invoke(c, method.GetParameters().Length == 0 ? null : new[] { argument });
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		internal static void Wake(Component c)
		{
			c.awoken = true;
			Send(c, "Awake");
			if (!(c is Behaviour b) || b.enabled)
				Send(c, "OnEnable");
		}

		// Runs Awake, or OnEnable, on an object that has just become active, and its children
		internal static void Wake(GameObject go)
		{
			foreach (Component c in go.components.ToList())
			{
				if (!c.awoken)
					Wake(c);
				else if (c is Behaviour b && b.enabled)
					Send(c, "OnEnable");
			}
			foreach (Transform child in go.transform.children.ToList())
				if (child.gameObject.activeSelf)
					Wake(child.gameObject);
		}

		internal static void Sleep(GameObject go)
		{
			foreach (Component c in go.components.ToList())
				if (c.awoken && c is Behaviour b && b.enabled)
					Send(c, "OnDisable");
			foreach (Transform child in go.transform.children.ToList())
				if (child.gameObject.activeSelf)
					Sleep(child.gameObject);
		}

		internal static void Resume(Routine r)
		{
			if (r.body.MoveNext())
			{
				// Only WaitForSeconds delays a routine; any other yielded value resumes it on the
				// next frame, where Unity would, for instance, wait for a nested routine or run it
				// again at WaitForEndOfFrame.
				r.until = Time.time + (r.body.Current is WaitForSeconds wait ? wait.seconds : 0);
				routines.Add(r);
			}
		}

		// Trigger and collision enter messages for colliders that begin to overlap
		static void Touch()
		{
			List<Collider> all = Live<Collider>();
			var now = new HashSet<(Collider, Collider, bool)>();
			var enters = new List<(Collider a, Collider b, bool trigger)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (a.gameObject.Root == b.gameObject.Root || Vector3.Distance(a.transform.position, b.transform.position) >= a.Radius + b.Radius)
						continue;
					var contact = (a, b, a.isTrigger || b.isTrigger);
					now.Add(contact);
					if (!contacts.Contains(contact))
						enters.Add(contact);
				}
			contacts = now;
			foreach (var (a, b, trigger) in enters)
			{
				foreach (var (self, other) in new[] { (a, b), (b, a) })
					foreach (Component c in self.gameObject.components.ToList())
						Send(c, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? other : (object)new Collision { collider = other });
			}
		}

		static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed)
				return;
			if (o is Component component)
			{
				Retire(component);
				component.owner.components.Remove(component);
				return;
			}
			var go = (GameObject)o;
			foreach (Transform child in go.transform.children.ToList())
				DestroyNow(child.gameObject);
			foreach (Component c in go.components.Where(c => !(c is Transform)).ToList())
				Retire(c);
			go.transform.parent?.children.Remove(go.transform);
			go.transform.destroyed = go.destroyed = true;
			objects.Remove(go);
		}

		static void Retire(Component c)
		{
			if (c.awoken && c.gameObject.Live && c is Behaviour b && b.enabled)
				Send(c, "OnDisable");
			if (c.awoken)
				Send(c, "OnDestroy");
			c.destroyed = true;
		}

		// Every object not kept goes, the scene is built, then sceneLoaded runs
		static void Load()
		{
			int index = pendingScene;
			pendingScene = -1;
			foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keep && !o.asset).ToList())
				DestroyNow(go);
			activeScene = index;
			building++;
			try
			{
				scenes[index]();
			}
			finally
			{
				building--;
			}
			foreach (GameObject go in objects.ToList())
				foreach (Component c in go.components.ToList())
					if (!c.awoken && go.Live)
						Wake(c);
			SceneManager.Loaded(index);
		}

		#region serializer
		// Public or [SerializeField] fields, as the engine's serializer keeps them
		static IEnumerable<FieldInfo> Serialized(Type type)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly)
						yield return f;
		}

		static bool IsSerializableClass(Type t)
			=> t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;

		// A new component's null lists, arrays, strings and serializable classes get empty ones
		internal static void FillSerialized(object target)
		{
			foreach (FieldInfo f in Serialized(target.GetType()))
			{
				Type t = f.FieldType;
				if (f.GetValue(target) != null)
					continue;
				if (t.IsArray)
					f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				else if (t == typeof(string))
					f.SetValue(target, "");
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || IsSerializableClass(t))
					f.SetValue(target, Activator.CreateInstance(t));
			}
		}

		// Copies with the children and each component's kept fields; references inside the copied
		// tree point at the copies
		internal static T Clone<T>(T original, Transform parent, (Vector3, Quaternion)? place) where T : Object
		{
			GameObject source = (original as Component)?.gameObject ?? original as GameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, map);
			copy.name = source.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component from && !(from is Transform))
					foreach (FieldInfo f in Serialized(from.GetType()))
						f.SetValue(pair.Value, CopyValue(f.GetValue(from), map));
			if (parent != null)
			{
				copy.transform.parent = parent;
				copy.transform.localPosition = source.transform.localPosition;
				copy.transform.localRotation = source.transform.localRotation;
			}
			if (place.HasValue)
				(copy.transform.position, copy.transform.rotation) = place.Value;
			if (copy.Live)
				Wake(copy);
			return (T)map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name) { layer = source.layer, tag = source.tag, activeSelf = source.activeSelf };
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components.Where(c => !(c is Transform)))
				map[c] = go.Attach(c.GetType());
			foreach (Transform child in source.transform.children)
			{
				GameObject copy = CopyTree(child.gameObject, map);
				Vector3 local = copy.transform.localPosition;
				Quaternion turn = copy.transform.localRotation;
				copy.transform.parent = go.transform;
				copy.transform.localPosition = local;
				copy.transform.localRotation = turn;
			}
			return go;
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
				return map.TryGetValue(o, out Object copy) ? copy : o;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					copy.Add(CopyValue(item, map));
				return copy;
			}
			if (value != null && IsSerializableClass(value.GetType()))
			{
				object copy = Activator.CreateInstance(value.GetType());
				foreach (FieldInfo f in Serialized(value.GetType()))
					f.SetValue(copy, CopyValue(f.GetValue(value), map));
				return copy;
			}
			return value;
		}
		#endregion
	}
}
