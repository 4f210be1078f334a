// Stand-in for the Unity engine's built-in components and assets (GUI, audio, rendering,
// physics types) as plain data: only the members the game's scripts call. There is no renderer,
// no sound device and no physics engine: nothing moves by itself, Physics.Raycast tests collider
// boxes, and a WheelCollider stands on flat ground.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object { }
	public class AudioClip : Object { public float length = 1; }
	public class Material : Object
	{
		public Texture mainTexture;
		/// <summary>A shader property: there is no renderer to read it.</summary>
		public void SetFloat(string property, float value) { }
	}
	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		/// <summary>A copy in and out, as in the engine.</summary>
		public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }
		public void RecalculateNormals() { }
		public void RecalculateBounds() { }
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
		/// <summary>Inside the rect at (position.x*width + inset.x, position.y*height + inset.y).</summary>
		public bool HitTest(Vector3 p)
		{
			var at = transform.position;
			return new Rect(at.x * Screen.width + pixelInset.x, at.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height).Contains(p);
		}
	}
	public class GUIText : Behaviour
	{
		public string text = "";
		public Color color = new Color(1, 1, 1, 1);
		public int fontSize;
		public Vector2 pixelOffset;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1;
		public bool isPlaying;
		/// <summary>Every clip started, in order: what a listener would have heard.</summary>
		[NonSerialized] public readonly List<AudioClip> played = new List<AudioClip>();
		public void Play() { isPlaying = true; played.Add(clip); }
		public void Stop() => isPlaying = false;
		public void PlayOneShot(AudioClip c, float volumeScale = 1) => played.Add(c);
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		public Material material { get => sharedMaterial ??= new Material { name = name }; set => sharedMaterial = value; }
	}
	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		bool own;
		/// <summary>The first read gives this filter its own copy of the shared mesh.</summary>
		public Mesh mesh
		{
			get
			{
				if (!own && sharedMesh != null) sharedMesh = new Mesh { name = sharedMesh.name + " Instance", vertices = sharedMesh.vertices };
				own = true;
				return sharedMesh;
			}
		}
	}
	public class Light : Behaviour { public float intensity = 1; }
	public class Animation : Behaviour
	{
		public bool Play() => true;
	}
	public class ParticleEmitter : Component { public bool emit; }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		/// <summary>A pinhole camera looking along its z axis.</summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var l = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse.MultiplyPoint(p);
			float f = Screen.height / 2f / (float)Math.Tan(fieldOfView * Math.PI / 360);
			return new Vector3(Screen.width / 2f + l.x / l.z * f, Screen.height / 2f + l.y / l.z * f, l.z);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1, maxAngularVelocity = 7;
		public bool isKinematic;
		public Quaternion rotation => transform.rotation;
		public void MoveRotation(Quaternion q) => transform.rotation = q;
		/// <summary>One physics step of the torque turns into spin, capped at maxAngularVelocity.</summary>
		public void AddTorque(float x, float y, float z)
		{
			angularVelocity = Vector3.ClampMagnitude(angularVelocity + new Vector3(x, y, z) * (Time.fixedDeltaTime / mass), maxAngularVelocity);
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
	}
	public class BoxCollider : Collider { }

	public struct WheelFrictionCurve
	{
		public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness;
	}
	public struct WheelHit
	{
		public float forwardSlip;
	}
	/// <summary>Stands on flat ground: always grounded, no slip, turning with its body's speed.</summary>
	public class WheelCollider : Collider
	{
		public float motorTorque, brakeTorque, radius = 0.5f;
		public WheelFrictionCurve forwardFriction;
		public float rpm => attachedRigidbody == null ? 0 : attachedRigidbody.velocity.magnitude / (2 * (float)Math.PI * radius) * 60;
		public void GetWorldPose(out Vector3 pos, out Quaternion quat) { pos = transform.position; quat = transform.rotation; }
		public bool GetGroundHit(out WheelHit hit) { hit = new WheelHit(); return true; }
	}

	public struct JointLimits { public float min, max; }
	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor, connectedAnchor, axis = new Vector3(1, 0, 0);
		public bool autoConfigureConnectedAnchor = true;
		public float breakForce = float.PositiveInfinity, breakTorque = float.PositiveInfinity;
	}
	public class HingeJoint : Joint
	{
		public bool useLimits;
		public JointLimits limits;
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Collider thisCollider;
	}
	public class Collision
	{
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts = new ContactPoint[0];
		/// <summary>The other body, or null for a static world.</summary>
		public Rigidbody rigidbody;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider;
	}

	public static class Physics
	{
		/// <summary>The nearest active collider on the ray, each one the box of its transform's
		/// position and scale; a ray that starts inside a box does not hit it.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
		{
			hit = default;
			var d = direction.normalized;
			float best = maxDistance;
			foreach (var c in Engine.objects.Where(g => !g.destroyed && !g.isPrefab && g.activeInHierarchy)
				.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !(c is WheelCollider)).ToList())
			{
				Vector3 center = c.transform.position, half = c.transform.lossyScale * 0.5f;
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				bool miss = false;
				for (int axis = 0; axis < 3 && !miss; axis++)
				{
					float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
					float v = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
					float lo = (axis == 0 ? center.x : axis == 1 ? center.y : center.z) - Math.Abs(axis == 0 ? half.x : axis == 1 ? half.y : half.z);
					float hi = lo + 2 * Math.Abs(axis == 0 ? half.x : axis == 1 ? half.y : half.z);
					if (Math.Abs(v) < 1e-9f) { miss = o < lo || o > hi; continue; }
					float t1 = (lo - o) / v, t2 = (hi - o) / v;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (miss || near > far || near <= 0 || near > best) continue;
				best = near;
				hit = new RaycastHit { point = origin + d * near, collider = c };
			}
			return hit.collider != null;
		}
	}
}
