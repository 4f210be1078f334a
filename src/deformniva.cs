/*
 * Dents a car body on impact and lets the dents spring back over time. OnCollisionEnter pushes
 * vertices of the hit part's mesh along the collision's relative velocity, and records that mesh's
 * rest shape in restShapes. Update then eases every recorded mesh back toward its rest shape until
 * all vertices are close enough, at which point sleep stops the work. The same handler also
 * detaches the doors and the children named "bogaj" and "kapot": each is unparented and given a
 * Rigidbody and a limited HingeJoint tied to this object's Rigidbody. Awake must run first, since
 * it finds the MeshCar child and the doors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class deformniva : MonoBehaviour
{
	/// <summary>
	/// A collision whose relative speed is below this dents nothing, but it can still detach parts.
	/// </summary>
	public float minForce = 1f;

	public float multiplier = 0.1f;

	/// <summary>
	/// Vertices this far or farther from a contact point, in the mesh's local space, are not moved.
	/// </summary>
	public float deformRadius = 1f;

	/// <summary>
	/// Zero or below leaves dents unclamped.
	/// </summary>
	public float maxDeform;

	/// <summary>
	/// Zero or below turns spring-back off.
	/// </summary>
	public float bounceBackSpeed;

	public float bounceBackSleepCap = 0.001f;

	public bool onCollision = true;

	public bool onCall = true;

	public bool updateCollider;

	public bool updateColliderOnBounce;

	private Matrix4x4 tf;

	private Vector3 point;

	private Vector3 vec;

	private Transform meshCar;

	private Mesh mesh;

	private Transform deformobj;

	/// <summary>
	/// Rest shape of the mesh currently being worked on, taken from restShapes.
	/// </summary>
	private Vector3[] permaVerts;
	private Dictionary<Mesh, Vector3[]> restShapes = new Dictionary<Mesh, Vector3[]>();

	/// <summary>
	/// A dent clears this; Update sets it again once every vertex of every recorded mesh is within
	/// bounceBackSleepCap of its rest position.
	/// </summary>
	private bool sleep = true;

	private HingeJoint hj;

	private Transform door_left;

	private Transform door_right;

	/// <summary>
	/// Index 0 is the left door, 1 the right door, 2 "kapot" and 3 "bogaj". Each is cleared when
	/// that part detaches, so a part detaches only once.
	/// </summary>
	private bool[] have_joint = new bool[4];

	public Collider[] car_colliders;

	public virtual void Awake()
	{
		// The door lookups depend on this child, so MeshCar must exist with children named
		// left_door and right_door.
		meshCar = transform.Find("MeshCar");
		door_left = meshCar.Find("left_door");
		door_right = meshCar.Find("right_door");
		for (int i = 0; i < have_joint.Length; i++)
		{
			have_joint[i] = true;
		}
		car_colliders = transform.gameObject.GetComponentsInChildren<Collider>();
	}

	public virtual void OnCollisionEnter(Collision collision)
	{
		print(collision.contacts[0].thisCollider);
		// A hit on a collider without a MeshFilter is ignored entirely, including part detaching.
		if (collision.contacts[0].thisCollider.GetComponent<MeshFilter>())
		{
			mesh = collision.contacts[0].thisCollider.GetComponent<MeshFilter>().mesh;
			deformobj = collision.contacts[0].thisCollider.transform;
			// Each part's rest shape is taken at its first hit and kept, so maxDeform bounds the
			// whole dent and the part springs back to it whatever hits come later.
			if (!restShapes.TryGetValue(mesh, out permaVerts)) restShapes[mesh] = permaVerts = mesh.vertices;
			if (onCollision)
			{
				if (!(collision.relativeVelocity.magnitude < minForce))
				{
					sleep = false;
					Vector3[] verts = mesh.vertices;
					// Contact points and the push are moved into the hit part's local space, which
					// is the space its vertices use.
					tf = deformobj.worldToLocalMatrix;
					for (int i = 0; i < verts.Length; i++)
					{
						int j = 0;
						ContactPoint[] contacts = collision.contacts;
						while (j < contacts.Length)
						{
							point = tf.MultiplyPoint(contacts[j].point);
							// The push scales with the larger mass, e.g. relative speed 10 and
							// mass 2 give a world push of length 20.
							vec = tf.MultiplyVector(collision.relativeVelocity * UsedMass(collision));
							if (!((point - verts[i]).magnitude >= deformRadius))
							{
								// The push falls off linearly with distance. With radius 1, a
								// vertex 0.25 away, a local push of length 20 and multiplier 0.1,
								// the vertex moves 20 × 0.75 / 1 × 0.1 = 1.5. Every contact within
								// range adds its own push.
								verts[i] = verts[i] + vec * (deformRadius - (point - verts[i]).magnitude) / deformRadius * multiplier;
								// For example, with maxDeform 0.5 a vertex pushed 1.5 from rest is
								// pulled back to 0.5 from rest along the same direction.
								if (!(maxDeform <= 0f) && !((verts[i] - permaVerts[i]).magnitude <= maxDeform))
								{
									verts[i] = permaVerts[i] + (verts[i] - permaVerts[i]).normalized * maxDeform;
								}
							}
							j++;
						}
					}
					// Normals and bounds are recomputed so lighting and culling match the new
					// shape.
					mesh.vertices = verts;
					mesh.RecalculateNormals();
					mesh.RecalculateBounds();
				}
			}
			// The left door detaches when its own collider is hit, or when any MeshFilter part is
			// hit at a relative speed above 40 while the door is still attached.
			if ((collision.contacts[0].thisCollider.gameObject.name == "left_door" && have_joint[0]) || (have_joint[0] && !(collision.relativeVelocity.magnitude <= 40f)))
			{
				have_joint[0] = false;
				door_left.parent = null;
				door_left.gameObject.AddComponent(typeof(Rigidbody));
				door_left.gameObject.AddComponent(typeof(HingeJoint));
				hj = door_left.gameObject.GetComponent<HingeJoint>();
				hj.connectedBody = GetComponent<Rigidbody>();
				hj.anchor = new Vector3(2.03f, -3.8f, -11.14f);
				hj.autoConfigureConnectedAnchor = true;
				hj.connectedAnchor = new Vector3(1.72f, 0.43f, -2.02f);
				hj.axis = new Vector3(0, 1, 0);
				hj.useLimits = true;
				// JointLimits is a struct, so it is read, changed and assigned back for each
				// bound.
				JointLimits limits = hj.limits;
				limits.min = 0f;
				hj.limits = limits;
				limits = hj.limits;
				limits.max = 90f;
				hj.limits = limits;
				hj.breakForce = 5000f;
				hj.breakTorque = 5000f;
			}
			if ((collision.contacts[0].thisCollider.gameObject.name == "right_door" && have_joint[1]) || (have_joint[1] && !(collision.relativeVelocity.magnitude <= 40f)))
			{
				have_joint[1] = false;
				door_right.parent = null;
				door_right.gameObject.AddComponent(typeof(Rigidbody));
				door_right.gameObject.AddComponent(typeof(HingeJoint));
				hj = door_right.gameObject.GetComponent<HingeJoint>();
				hj.connectedBody = GetComponent<Rigidbody>();
				hj.anchor = new Vector3(1.89f, -2.46f, -10.95f);
				hj.autoConfigureConnectedAnchor = true;
				hj.connectedAnchor = new Vector3(-1.7f, -0.31f, -2f);
				hj.axis = new Vector3(0, 1, 0);
				hj.useLimits = true;
				JointLimits limits = hj.limits;
				limits.min = 0f;
				hj.limits = limits;
				limits = hj.limits;
				limits.max = 90f;
				hj.limits = limits;
				hj.breakForce = 5000f;
				hj.breakTorque = 5000f;
			}
			// Unlike the doors, this part and "kapot" detach only when their own collider is hit.
			if (collision.contacts[0].thisCollider.gameObject.name == "bogaj" && have_joint[3])
			{
				have_joint[3] = false;
				collision.contacts[0].thisCollider.transform.parent = null;
				collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(Rigidbody));
				collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(HingeJoint));
				hj = collision.contacts[0].thisCollider.gameObject.GetComponent<HingeJoint>();
				hj.connectedBody = GetComponent<Rigidbody>();
				hj.anchor = new Vector3(0, 9.25f, -4.2f);
				hj.autoConfigureConnectedAnchor = true;
				hj.connectedAnchor = new Vector3(6.65f, 1.31f, 2.27f);
				hj.axis = new Vector3(1, 0, 0);
				hj.useLimits = true;
				JointLimits limits = hj.limits;
				limits.min = -90f;
				hj.limits = limits;
				limits = hj.limits;
				limits.max = 0f;
				hj.limits = limits;
				hj.breakForce = 5000f;
				hj.breakTorque = 5000f;
			}
			if (collision.contacts[0].thisCollider.gameObject.name == "kapot" && have_joint[2])
			{
				have_joint[2] = false;
				collision.contacts[0].thisCollider.transform.parent = null;
				collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(Rigidbody));
				collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(HingeJoint));
				hj = collision.contacts[0].thisCollider.gameObject.GetComponent<HingeJoint>();
				hj.connectedBody = GetComponent<Rigidbody>();
				hj.anchor = new Vector3(0, 2f, 11.21f);
				hj.autoConfigureConnectedAnchor = true;
				hj.connectedAnchor = new Vector3(-3.9f, 0.33f, -2.45f);
				hj.axis = new Vector3(1, 0, 0);
				hj.useLimits = true;
				JointLimits limits = hj.limits;
				limits.min = 0f;
				hj.limits = limits;
				limits = hj.limits;
				limits.max = 90f;
				hj.limits = limits;
				hj.breakForce = 5000f;
				hj.breakTorque = 5000f;
			}
		}
	}

	public virtual void Update()
	{
		if (sleep)
		{
			return;
		}
		if (!(bounceBackSpeed <= 0f))
		{
			// This assumes the meshes have settled; any vertex still outside the cap clears the
			// flag again.
			sleep = true;
			// Every part dented so far springs back toward its own rest shape.
			foreach (var part in restShapes)
			{
				mesh = part.Key;
				permaVerts = part.Value;
				Vector3[] verts = mesh.vertices;
				for (int i = 0; i < verts.Length; i++)
				{
					// Each frame covers a share of the remaining gap. For example, deltaTime 0.02
					// with bounceBackSpeed 5 closes 10% of it.
					verts[i] = verts[i] + (permaVerts[i] - verts[i]) * (Time.deltaTime * bounceBackSpeed);
					if (!((permaVerts[i] - verts[i]).magnitude < bounceBackSleepCap))
					{
						sleep = false;
					}
				}
				mesh.vertices = verts;
				mesh.RecalculateNormals();
				mesh.RecalculateBounds();
			}
		}
	}

	/// <summary>
	/// Uses the larger of the two masses, the only one present if one body lacks a Rigidbody, or 1
	/// if neither has one.
	/// </summary>
	public virtual float UsedMass(Collision collision)
	{
		return (!collision.rigidbody) ? ((!GetComponent<Rigidbody>()) ? 1 : GetComponent<Rigidbody>().mass) : ((!GetComponent<Rigidbody>()) ? collision.rigidbody.mass : ((!(collision.rigidbody.mass <= GetComponent<Rigidbody>().mass)) ? collision.rigidbody.mass : GetComponent<Rigidbody>().mass));
	}
}
