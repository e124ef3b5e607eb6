// Stand-in for the engine: cameras, input, physics, animation, audio and materials. Nothing is
// rendered or heard: an animator only holds its state, a sound only "plays" for its clip's length.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		// The camera on the object tagged "MainCamera"
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
	}

	public static class Input
	{
		// What the host holds now and held in the frame before
		internal static HashSet<string> held = new HashSet<string>(), last = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();

		public static bool GetButton(string buttonName) => held.Contains(buttonName);
		public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
		public static bool GetButtonUp(string buttonName) => up.Contains(buttonName);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key.ToString());

		internal static void NextFrame()
		{
			down = new HashSet<string>(held.Except(last));
			up = new HashSet<string>(last.Except(held));
			last = new HashSet<string>(held);
		}
	}

	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2);

		// The nearest collider on the ray, in the mask, that does not hold the ray's origin
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default;
			Vector3 d = direction.normalized;
			float nearest = maxDistance;
			foreach (Collider c in Engine.Live<Collider>())
			{
				Vector3 offset = origin - c.transform.position;
				float r = c.Radius, b = Vector3.Dot(offset, d), disc = b * b - Vector3.Dot(offset, offset) + r * r;
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || offset.magnitude <= r || disc < 0)
					continue;
				float t = -b - (float)Math.Sqrt(disc);
				if (t >= 0 && t <= nearest)
				{
					nearest = t;
					hitInfo.collider = c;
				}
			}
			return hitInfo.collider != null;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
			=> Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
	}

	// Every collider is a sphere about its object's position
	public abstract class Collider : Component
	{
		public bool isTrigger;
		internal abstract float Radius { get; }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override float Radius => radius;
	}

	public class Collision
	{
		public Collider collider;
	}

	public class Rigidbody : Component
	{
		static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);

		public Vector3 velocity, angularVelocity;
		public float mass = 1;

		// A force over one frame
		public void AddForceAtPosition(Vector3 force, Vector3 position)
		{
			velocity += force * Engine.FrameTime / mass;
			angularVelocity += Vector3.Cross(position - transform.position, force) * Engine.FrameTime / mass;
		}

		// A new body is awake; it sleeps once a physics step leaves it at rest
		bool resting;
		public bool IsSleeping() => resting;

		internal void Advance(float dt)
		{
			velocity += gravity * dt;
			transform.position += velocity * dt;
			Vector3 turn = angularVelocity * (dt * 180 / Mathf.PI);
			transform.rotation = Quaternion.Euler(turn.x, turn.y, turn.z) * transform.rotation;
			resting = velocity.magnitude < 0.005f && angularVelocity.magnitude < 0.005f;
		}
	}

	public struct AnimatorStateInfo
	{
		internal string tag;
		public float length { get; internal set; }
		public bool IsTag(string tag) => this.tag == tag;
	}

	public class Animator : Behaviour
	{
		public float speed = 1;
		internal string state = "";
		internal bool playing;
		internal readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
		// The states the host gave, shared by copies like the engine's controller asset
		[SerializeField] internal Dictionary<string, AnimatorStateInfo> states = new Dictionary<string, AnimatorStateInfo>();

		public void Play(string stateName)
		{
			state = stateName;
			playing = true;
		}

		public void CrossFade(string stateName, float transitionDuration) => Play(stateName);
		public void Stop() => playing = false;
		public void SetTrigger(string name) => parameters[name] = true;
		public void SetBool(string name, bool value) => parameters[name] = value;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => states.TryGetValue(state, out var info) ? info : default;
	}

	public class AudioClip : Object
	{
		internal float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool playOnAwake = true;
		public float volume = 1, spatialBlend, minDistance = 1, maxDistance = 500;
		public int priority = 128;
		// When the clip stops
		float end = -1;

		public bool isPlaying => clip != null && Time.time < end;

		public void Play() => PlayDelayed(0);
		public void PlayDelayed(float delay) => end = clip == null ? -1 : Time.time + delay + clip.length;
		public void Stop() => end = -1;

		void Awake()
		{
			if (playOnAwake)
				Play();
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Vector2 mainTextureOffset;

		internal Material(string name)
		{
			this.name = name;
		}

		public Material(Material source) : this(source.name)
		{
			colors = new Dictionary<string, Color>(source.colors);
			mainTextureOffset = source.mainTextureOffset;
		}

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : default;
		public void SetColor(string name, Color value) => colors[name] = value;
	}

	public class MeshRenderer : Component
	{
		[SerializeField] Material[] materials = new Material[0];
		// The copy that reading material made for this renderer
		Material own;

		public Material[] sharedMaterials { get => (Material[])materials.Clone(); set => materials = (Material[])value.Clone(); }

		public Material sharedMaterial
		{
			get => materials.FirstOrDefault();
			set => materials = new[] { value }.Concat(materials.Skip(1)).ToArray();
		}

		public Material material
		{
			get
			{
				if (sharedMaterial != own)
					sharedMaterial = own = new Material(sharedMaterial);
				return own;
			}
			set => sharedMaterial = value;
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
	}

	public class Image : Component
	{
		public Color color = Color.white;
		public Material material;
	}
}

namespace UnityEngine.Audio
{
	// Only named by two using lines of the scripts
	internal class Mixer { }
}
