/*
 * Dents a vehicle's part meshes on impact, springs the dents back over time, and turns six fixed
 * parts into hinged, loose parts. Awake copies each part's HingeJoint settings into six parallel
 * arrays, then strips the joint and Rigidbody so the part moves only as a child of the body.
 * OnCollisionEnter pushes vertices near the contacts, saves each hit mesh's rest shape in
 * restShapes, and rebuilds a part's joint from the saved settings. Update walks restShapes, easing
 * meshes back while sleep is false. Array slots are 0 fdoor_right, 1 rdoor_right, 2 fdoor_left, 3
 * rdoor_left, 4 kapot, 5 bogaj.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class deformGaz : MonoBehaviour
{
	public void Awake()
	{
		// Needs a MeshCar child holding the six named parts, each with a HingeJoint;
		// Transform.Find returns null for a missing name, and the reads below then throw.
		meshCar = transform.Find("MeshCar");
		fdoor_left = meshCar.Find("fdoor_left");
		fdoor_right = meshCar.Find("fdoor_right");
		rdoor_left = meshCar.Find("rdoor_left");
		rdoor_right = meshCar.Find("rdoor_right");
		kapot = meshCar.Find("kapot");
		bogaj = meshCar.Find("bogaj");
		// True means the part is still fixed and may be freed, at most once.
		for (int i = 0; i < have_joint.Length; i++)
			have_joint[i] = true;
		// Settings are copied out before Destroy so OnCollisionEnter can rebuild the same hinge
		// later; each slot index must match the one used there.
		joint_anhors[0] = fdoor_right
			.GetComponent<HingeJoint>()
			.anchor;
		joint_con_anhors[0] = fdoor_right
			.GetComponent<HingeJoint>()
			.connectedAnchor;
		joint_axies[0] = fdoor_right
			.GetComponent<HingeJoint>()
			.axis;

		joint_lim_min[0] = fdoor_right
			.GetComponent<HingeJoint>()
			.limits.min;
			
		joint_lim_max[0] = fdoor_right
			.GetComponent<HingeJoint>()
			.limits.max;

		UnityEngine.Object.Destroy(fdoor_right.GetComponent<HingeJoint>());
		UnityEngine.Object.Destroy(fdoor_right.GetComponent<Rigidbody>());

		joint_anhors[1] = rdoor_right
			.GetComponent<HingeJoint>()
			.anchor;
			
		joint_con_anhors[1] = rdoor_right
			.GetComponent<HingeJoint>()
			.connectedAnchor;
			
		joint_axies[1] = rdoor_right
			.GetComponent<HingeJoint>()
			.axis;
		

		joint_lim_min[1] = rdoor_right
			.GetComponent<HingeJoint>()
			.limits.min;
			
		joint_lim_max[1] = rdoor_right
			.GetComponent<HingeJoint>()
			.limits.max;

		UnityEngine.Object.Destroy(rdoor_right.GetComponent<HingeJoint>());
		UnityEngine.Object.Destroy(rdoor_right.GetComponent<Rigidbody>());



		joint_anhors[2] = fdoor_left
			.GetComponent<HingeJoint>()
			.anchor;
			
		joint_con_anhors[2] = fdoor_left
			.GetComponent<HingeJoint>()
			.connectedAnchor;
			
		joint_axies[2] = fdoor_left
			.GetComponent<HingeJoint>()
			.axis;

		joint_lim_min[2] = fdoor_left
			.GetComponent<HingeJoint>()
			.limits.min;
			
		joint_lim_max[2] = fdoor_left
			.GetComponent<HingeJoint>()
			.limits.max;

		UnityEngine.Object.Destroy(fdoor_left.GetComponent<HingeJoint>());
		UnityEngine.Object.Destroy(fdoor_left.GetComponent<Rigidbody>());

		joint_anhors[3] = rdoor_left
			.GetComponent<HingeJoint>()
			.anchor;
			
		joint_con_anhors[3] = rdoor_left
			.GetComponent<HingeJoint>()
			.connectedAnchor;
			
		joint_axies[3] = rdoor_left
			.GetComponent<HingeJoint>()
			.axis;

		joint_lim_min[3] = rdoor_left
			.GetComponent<HingeJoint>()
			.limits.min;
			
		joint_lim_max[3] = rdoor_left
			.GetComponent<HingeJoint>()
			.limits.max;

		UnityEngine.Object.Destroy(rdoor_left.GetComponent<HingeJoint>());
		UnityEngine.Object.Destroy(rdoor_left.GetComponent<Rigidbody>());

		joint_anhors[4] = kapot
			.GetComponent<HingeJoint>()
			.anchor;
			
		joint_con_anhors[4] = kapot
			.GetComponent<HingeJoint>()
			.connectedAnchor;
			
		joint_axies[4] = kapot
			.GetComponent<HingeJoint>()
			.axis;

		joint_lim_min[4] = kapot
			.GetComponent<HingeJoint>()
			.limits.min;
			
		joint_lim_max[4] = kapot
			.GetComponent<HingeJoint>()
			.limits.max;

		
		
			
		UnityEngine.Object.Destroy(kapot.GetComponent<HingeJoint>());
		UnityEngine.Object.Destroy(kapot.GetComponent<Rigidbody>());


		joint_anhors[5] = bogaj
			.GetComponent<HingeJoint>()
			.anchor;
			
		joint_con_anhors[5] = bogaj
			.GetComponent<HingeJoint>()
			.connectedAnchor;
			
		joint_axies[5] = bogaj
			.GetComponent<HingeJoint>()
			.axis;

		joint_lim_min[5] = bogaj
			.GetComponent<HingeJoint>()
			.limits.min;
			
		joint_lim_max[5] = bogaj
			.GetComponent<HingeJoint>()
			.limits.max;


		UnityEngine.Object.Destroy(bogaj.GetComponent<HingeJoint>());
		UnityEngine.Object.Destroy(bogaj.GetComponent<Rigidbody>());

	
		// Collects colliders on this object and its active children as they are at wake time.
		car_colliders = transform.gameObject.GetComponentsInChildren<Collider>();


	}

	public virtual void OnCollisionEnter(Collision collision)
	{
		// Only the first contact decides which part was hit, and a collider without a MeshFilter
		// neither dents nor frees anything.
		if (collision.contacts[0].thisCollider.GetComponent<MeshFilter>() !=
			null)
		{
			// Reading MeshFilter.mesh gives this filter its own mesh instance, so dents stay on
			// this part.
			mesh = collision.contacts[0]
				.thisCollider
				.GetComponent<MeshFilter>()
				.mesh;

			deformobj = collision.contacts[0]
				.thisCollider.transform;

			// Each part's rest shape is taken at its first hit and kept, so maxDeform bounds the
			// whole dent and the part springs back to it whatever hits come later.
			if (!restShapes.TryGetValue(mesh, out permaVerts)) restShapes[mesh] = permaVerts = mesh.vertices;

			if (onCollision)
			{
				// The threshold is on relative speed, not force: with minForce 1, a hit at
				// relative speed 0.5 leaves the mesh alone.
				if (!(collision.relativeVelocity.magnitude < minForce))
				{
					// Clearing sleep hands this mesh to Update's spring-back.
					sleep = false;
					Vector3[] vertices = mesh.vertices;
					// Contacts arrive in world space; this matrix moves them into the hit part's
					// local space, where its vertices live, scale included.
					tf = deformobj.worldToLocalMatrix;
					for (int i = 0; i < vertices.Length; i++)
					{
						foreach (ContactPoint contactPoint in collision.contacts)
						{
							point = tf.MultiplyPoint(contactPoint
								.point);
							// Push vector is relative velocity times the heavier mass; with no
							// Rigidbody on either side the mass is 1, so a speed of 10 gives a
							// length of 10.
							vec = tf.MultiplyVector(
								collision.relativeVelocity *
								UsedMass(collision));
							if (!((point - vertices[i]).magnitude
								>= deformRadius))
							{
								// Linear falloff: with deformRadius 1, a vertex 0.25 from the
								// contact, vec length 10 and multiplier 0.1, it moves 10 * 0.75 *
								// 0.1 = 0.75; each contact adds its own push.
								vertices[i] = vertices[i] + vec *
									(deformRadius -
									 (point - vertices[
										i]).magnitude) /
									deformRadius * multiplier;

								// A maxDeform of zero or less disables the clamp; with 0.2, a
								// vertex 0.75 from rest is pulled back to 0.2 along the same
								// direction.
								if (!(maxDeform <= 0f))
									if (!((vertices[i] -
										   permaVerts[
											   i]).magnitude <=
										  maxDeform))
										vertices[i] =
											permaVerts[i] +
											(vertices[i] -
											 permaVerts[
												 i]).normalized *
											maxDeform;
							}
						}
					}

					// mesh.vertices hands out a copy, so the edited array must be written back;
					// normals and bounds are then refreshed for lighting and culling.
					mesh.vertices = vertices;
					mesh.RecalculateNormals();
					mesh.RecalculateBounds();
				}
			}

			// && binds tighter than ||: a direct hit frees this part, and any hit faster than 40
			// on a MeshFilter part frees every door still fixed.
			if (collision.contacts[0].thisCollider.gameObject.name ==
				"fdoor_right" && have_joint[0] ||
				have_joint[0] &&
				!(collision.relativeVelocity.magnitude <= 40f))
			{
				// Cleared first so a later hit cannot add a second Rigidbody and joint.
				have_joint[0] = false;

				// Unparenting and adding a Rigidbody let the part swing as its own body.
				fdoor_right.parent = null;
				fdoor_right.gameObject.AddComponent<Rigidbody>();
				hj = fdoor_right.gameObject
					.AddComponent<HingeJoint>();

				hj.connectedBody = 
					GetComponent<Rigidbody>();

				hj.anchor = joint_anhors[0];

				hj.autoConfigureConnectedAnchor = true;

				hj.connectedAnchor = joint_con_anhors[0];
					
				hj.axis = joint_axies[0];


				hj.useLimits = true;

				// JointLimits is a struct, so it is copied, edited and assigned back; editing
				// hj.limits in place would be lost.
				JointLimits limits = hj.limits;
				limits.min = joint_lim_min[0];
				hj.limits = limits;

				limits = hj.limits;
				limits.max = joint_lim_max[0];
				hj.limits = limits;

				// Past 5000 the joint breaks and Unity removes it, leaving the part a loose
				// rigidbody.
				hj.breakForce = 5000f;
				hj.breakTorque = 5000f;
			}

			if (collision.contacts[0].thisCollider.gameObject.name ==
				"rdoor_right" && have_joint[1] ||
				have_joint[1] &&
				!(collision.relativeVelocity.magnitude <= 40f))
			{
				have_joint[1] = false;
				rdoor_right.parent = null;
				rdoor_right.gameObject.AddComponent<Rigidbody>();
				hj = rdoor_right
					.gameObject.AddComponent<HingeJoint>();
				hj.connectedBody = 
					GetComponent<Rigidbody>();
				hj.anchor = joint_anhors[1];

				hj.autoConfigureConnectedAnchor = true;

				hj.connectedAnchor = joint_con_anhors[1];

				hj.axis = joint_axies[1];

				hj.useLimits = true;
				JointLimits limits = hj.limits;
				limits.min = joint_lim_min[1];
				hj.limits = limits;
				limits = hj.limits;
				limits.max = joint_lim_max[1];
				hj.limits = limits;
				hj.breakForce = 5000f;
				hj.breakTorque = 5000f;
			}

			if (collision.contacts[0].thisCollider.gameObject.name ==
				"fdoor_left" && have_joint[2] ||
				have_joint[2] &&
				!(collision.relativeVelocity.magnitude <= 40f))
			{
				have_joint[2] = false;
				fdoor_left.parent = null;
				fdoor_left.gameObject.AddComponent<Rigidbody>();
				hj = fdoor_left.gameObject.AddComponent<HingeJoint>();
				hj.connectedBody = GetComponent<Rigidbody>();
				hj.anchor = joint_anhors[2];
				hj.autoConfigureConnectedAnchor = true;
				hj.connectedAnchor = joint_con_anhors[2];
				hj.axis = joint_axies[2];

				hj.useLimits = true;
				JointLimits limits = hj.limits;
				limits.min = joint_lim_min[2];
				hj.limits = limits;
				limits = hj.limits;
				limits.max = joint_lim_max[2];
				hj.limits = limits;
				hj.breakForce = 5000f;
				hj.breakTorque = 5000f;
			}

			if (collision.contacts[0].thisCollider.gameObject.name ==
				"rdoor_left" && have_joint[3] ||
				have_joint[3] &&
				!(collision.relativeVelocity.magnitude <= 40f))
			{
				have_joint[3] = false;
				rdoor_left.parent = null;
				rdoor_left.gameObject.AddComponent<Rigidbody>();
				hj = rdoor_left.gameObject.AddComponent<HingeJoint>();
				hj.connectedBody = GetComponent<Rigidbody>();
				hj.anchor = joint_anhors[3];
				hj.autoConfigureConnectedAnchor = true;

				hj.connectedAnchor = joint_con_anhors[3];
				hj.axis = joint_axies[3];

				hj.useLimits = true;
				JointLimits limits = hj.limits;
				limits.min = joint_lim_min[3];
				hj.limits = limits;
				limits = hj.limits;
				limits.max = joint_lim_max[3];
				hj.limits = limits;
				hj.breakForce = 5000f;
				hj.breakTorque = 5000f;
			}

			// These two parts are freed only by a direct hit, with no speed trigger, and are
			// reached through the hit collider rather than the stored transform.
			if (collision.contacts[0].thisCollider.gameObject.name ==
				"kapot" && have_joint[4])
			{
				have_joint[4] = false;
				collision.contacts[0]
					.thisCollider.transform.parent = null;
				collision.contacts[0]
					.thisCollider.gameObject
					.AddComponent<Rigidbody>();

				// The joint is added, then fetched back with GetComponent to configure it.
				collision.contacts[0]
					.thisCollider.gameObject
					.AddComponent<HingeJoint>();

				hj = collision.contacts[0]
					.thisCollider.gameObject
					.GetComponent<HingeJoint>();

				hj.connectedBody = 
					GetComponent<Rigidbody>();
				hj.anchor = joint_anhors[4];
				hj.autoConfigureConnectedAnchor = true;

				hj.connectedAnchor = joint_con_anhors[4];
				hj.axis = joint_axies[4];

				hj.useLimits = true;
				JointLimits limits = hj.limits;
				limits.min = joint_lim_min[4];
				hj.limits = limits;
				limits = hj.limits;
				limits.max = joint_lim_max[4];
				hj.limits = limits;
				hj.breakForce = 5000f;
				hj.breakTorque = 5000f;
			}

			if (collision.contacts[0].thisCollider.gameObject.name ==
				"bogaj" && have_joint[5])
			{
				have_joint[5] = false;
				collision.contacts[0]
					.thisCollider.transform.parent = null;
				collision.contacts[0]
					.thisCollider
					.gameObject.AddComponent<Rigidbody>();

				collision.contacts[0]
					.thisCollider.gameObject .AddComponent<HingeJoint>();
					
				hj = collision.contacts[0]
					.thisCollider.gameObject
					.GetComponent<HingeJoint>();

				hj.connectedBody = 
					GetComponent<Rigidbody>();
				hj.anchor = joint_anhors[5];
				hj.autoConfigureConnectedAnchor = true;
				hj.connectedAnchor = joint_con_anhors[5];
				hj.axis = joint_axies[5];

				hj.useLimits = true;
				JointLimits limits = hj.limits;
				limits.min = joint_lim_min[5];
				hj.limits = limits;

				limits = hj.limits;
				limits.max = joint_lim_max[5];
				hj.limits = limits;

				hj.breakForce = 5000f;
				hj.breakTorque = 5000f;
			}
		}
	}

	public virtual void Update()
	{
		// With bounceBackSpeed at its default 0, dents are permanent and this block never runs.
		if (!sleep && !(bounceBackSpeed <= 0f))
		{
			// Assumes all is restored; any vertex still far from rest clears the flag again.
			sleep = true;
			// Every part dented so far springs back toward its own rest shape.
			foreach (var part in restShapes)
			{
				mesh = part.Key;
				permaVerts = part.Value;
				Vector3[] vertices = mesh.vertices;
				for (int i = 0; i < vertices.Length; i++)
				{
					// Moves a fixed share of the remaining offset each frame: speed 2 at deltaTime
					// 0.02 removes 4%, so an offset of 0.1 falls below 0.001 after about 113
					// frames; a share above 1 overshoots past rest.
					vertices[i] = vertices[i] + (permaVerts[i] -
						                                 vertices[
							                                 i]) *
						(Time.deltaTime * bounceBackSpeed);

					if (!((permaVerts[i] - vertices[i]).magnitude <
						  bounceBackSleepCap))
						sleep = false;
				}

				mesh.vertices = vertices;
				mesh.RecalculateNormals();
				mesh.RecalculateBounds();
			}
		}
	}

	/// <summary>
	/// Picks the heavier mass: the other body's if this object has no Rigidbody, this body's if the
	/// other has none, 1 if neither has one; car 1200 and other 800 gives 1200.
	/// </summary>
	public virtual float UsedMass(Collision collision)
	{
		return (collision.rigidbody
			? (!GetComponent<Rigidbody>()
				? collision.rigidbody.mass
				: ((!(collision.rigidbody.mass <=
					  GetComponent<Rigidbody>().mass)
					  ? collision.rigidbody.mass
					  : GetComponent<Rigidbody>().mass)))
			: (!GetComponent<Rigidbody>()
				? 1f
				: GetComponent<Rigidbody>().mass));
	}

	/// <summary>
	/// Minimum relative speed, not force, for a hit to dent.
	/// </summary>
	public float minForce;

	public float multiplier;

	public float deformRadius;

	/// <summary>
	/// Largest distance a vertex may move from its rest shape; zero or less means no limit.
	/// </summary>
	public float maxDeform;

	/// <summary>
	/// Share of the remaining dent restored per second of frame time.
	/// </summary>
	public float bounceBackSpeed;

	/// <summary>
	/// Distance from rest under which a vertex counts as restored.
	/// </summary>
	public float bounceBackSleepCap;

	public bool onCollision;

	public bool onCall;

	public bool updateCollider;

	public bool updateColliderOnBounce;

	private Matrix4x4 tf;

	private Vector3 point;

	private Vector3 vec;

	private Transform meshCar;

	/// <summary>
	/// Scratch field shared by OnCollisionEnter and Update; each sets it before use.
	/// </summary>
	private Mesh mesh;

	private Transform deformobj;

	/// <summary>
	/// Rest vertices of the mesh currently being worked on, taken from restShapes.
	/// </summary>
	private Vector3[] permaVerts;

	/// <summary>
	/// Rest vertices per dented mesh, taken at that mesh's first hit; Update restores every entry.
	/// </summary>
	private Dictionary<Mesh, Vector3[]> restShapes = new Dictionary<Mesh, Vector3[]>();

	/// <summary>
	/// True while no mesh needs restoring; a denting hit clears it, Update sets it once all
	/// vertices are within bounceBackSleepCap.
	/// </summary>
	private bool sleep;

	/// <summary>
	/// Joint being configured in the latest freeing block.
	/// </summary>
	private HingeJoint hj;

	private Transform fdoor_left;

	private Transform fdoor_right;

	private Transform rdoor_left;

	private Transform rdoor_right;

	private Transform kapot;

	private Transform bogaj;

	/// <summary>
	/// Six slots in the index order shared by the joint arrays below.
	/// </summary>
	private bool[] have_joint;

	private Vector3[] joint_anhors;

	private Vector3[] joint_con_anhors;

	private Vector3[] joint_axies;

	private float[] joint_lim_min;

	private float[] joint_lim_max;

	public Collider[] car_colliders;

	/// <summary>
	/// Defaults for a fresh component; values saved in the inspector replace them. maxDeform and
	/// bounceBackSpeed stay 0, so there is no clamp and no spring-back unless set.
	/// </summary>
	public deformGaz()
	{
		minForce = 1f;
		multiplier = 0.1f;
		deformRadius = 1f;
		bounceBackSleepCap = 0.001f;
		onCollision = true;
		onCall = true;
		sleep = true;
		have_joint = new bool[6];
		joint_anhors = new Vector3[6];
		joint_con_anhors = new Vector3[6];
		joint_axies = new Vector3[6];
		joint_lim_min = new float[6];
		joint_lim_max = new float[6];
	}
}
