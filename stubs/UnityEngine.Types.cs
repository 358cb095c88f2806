// Stand-in for the game engine (UnityEngine, UnityEngine.UI): vectors, the camera, sound, bodies,
// colliders, renderers, lights, particles and UI text, as plain data. Nothing is drawn or heard;
// bodies only move by the velocity that AddForce gives them. Written from the callers in src/.
using System;
using System.Linq;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 left => new Vector3(-1, 0, 0);

		public static float Distance(Vector3 a, Vector3 b)
		{
			Vector3 d = a - b;
			return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

		public override bool Equals(object other) => other is Vector3 v && this == v;
		public override int GetHashCode() => HashCode.Combine(x, y, z);
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static float Abs(float f)
		{
			return Math.Abs(f);
		}

		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp(t, 0, 1);
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// The enabled camera on the object tagged "MainCamera".
		/// </summary>
		public static Camera main
		{
			get
			{
				return Host.objects.Where(obj => obj.live && obj.tag == "MainCamera")
					.Select(obj => obj.GetComponent<Camera>()).FirstOrDefault(camera => camera && camera.enabled);
			}
		}
	}

	public enum AudioRolloffMode
	{
		Linear
	}

	public class AudioClip : Object
	{
		public float length;
	}

	/// <summary>
	/// Play makes isPlaying true until Stop. Nothing is heard.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public AudioRolloffMode rolloffMode;
		public float volume = 1;
		public float pitch = 1;
		public bool playOnAwake = true;
		public bool loop;
		public bool mute;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	/// <summary>
	/// No gravity: AddForce changes a non-kinematic body's velocity, and each frame moves it by that
	/// velocity.
	/// </summary>
	public class Rigidbody : Component
	{
		public bool isKinematic;
		public float mass = 1;
		internal Vector3 velocity;

		public void AddForce(Vector3 force)
		{
			if (!isKinematic)
			{
				velocity += force * (1 / mass);
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
	}

	public class WheelCollider : Collider
	{
	}

	/// <summary>
	/// A contact the host delivers with OnCollisionEnter.
	/// </summary>
	public class Collision
	{
		public Collision(Transform other)
		{
			transform = other;
		}

		public Transform transform { get; }
	}

	public class Texture : Object
	{
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class MeshRenderer : Component
	{
		public bool enabled = true;
		public Material[] materials = { new Material() };

		public Material material
		{
			get { return materials[0]; }
			set { materials[0] = value; }
		}
	}

	public enum LightRenderMode
	{
		ForcePixel
	}

	public class Light : Behaviour
	{
		public LightRenderMode renderMode;
	}

	/// <summary>
	/// Alive for its duration (set by the host) after its object was last switched on.
	/// </summary>
	public class ParticleSystem : Component
	{
		public float duration;
		internal float startTime = float.NegativeInfinity;

		public bool IsAlive(bool withChildren)
		{
			ParticleSystem[] systems = withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
			return systems.Any(system => Host.time - system.startTime < system.duration);
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = string.Empty;
	}
}
