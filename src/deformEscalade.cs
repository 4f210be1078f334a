/*
 * Dents a car's meshes where they are hit, eases the dents back out over time, and breaks doors
 * and panels free as hinged rigidbodies. Awake finds the part transforms under "MeshCar" and marks
 * all six parts as attached. OnCollisionEnter stores each hit mesh's rest vertices in restShapes,
 * pushes nearby vertices along the scaled impact velocity, and then releases parts. Update pulls
 * every stored mesh back toward its rest shape. The sleep flag connects the two: a deforming hit
 * clears it, and Update keeps running until every vertex is within bounceBackSleepCap of rest.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class deformEscalade : MonoBehaviour {
	/// <summary>
	/// When onCollision is set, hits with a relative speed below this leave the mesh untouched and
	/// return early.
	/// </summary>
	public float minForce = 1f;
	public float multiplier = 0.1f;
	/// <summary>
	/// Distance in the hit part's local space. Vertices farther than this from a contact do not
	/// move, and the push fades linearly to zero at this distance.
	/// </summary>
	public float deformRadius = 1f;
	/// <summary>
	/// Largest distance a vertex may move from its rest position. Zero or less removes the cap.
	/// </summary>
	public float maxDeform;
	/// <summary>
	/// Fraction of the remaining dent recovered per second. Zero or less turns spring-back off.
	/// </summary>
	public float bounceBackSpeed;
	public float bounceBackSleepCap = 0.001f;
	
	public bool onCollision = true;
	public bool onCall = true;
	
	public bool updateCollider;
	public bool updateColliderOnBounce;
	
	/// <summary>
	/// World-to-local matrix of the part being dented, so contact points can be compared with its
	/// local vertex positions.
	/// </summary>
	private Matrix4x4 tf;
	private Vector3 point;
	private Vector3 vec;
	
	private Transform meshCar = null;
	private Mesh mesh;
	private Transform deformobj;
	private Vector3[] permaVerts;
	/// <summary>
	/// Rest vertices for each dented mesh, keyed by mesh instance. Update walks every entry, so
	/// every part dented so far keeps springing back.
	/// </summary>
	private Dictionary<Mesh, Vector3[]> restShapes = new Dictionary<Mesh, Vector3[]>();
	/// <summary>
	/// True while no mesh needs to spring back. Update does nothing while this is set.
	/// </summary>
	private bool sleep = true;

	private HingeJoint hj;

	private Transform fdoor_left = null;
	private Transform fdoor_right = null;
	private Transform rdoor_left = null;
	private Transform rdoor_right = null;

	/// <summary>
	/// Index order is fdoor_right, rdoor_right, fdoor_left, rdoor_left, bogaj, kapot. A true entry
	/// means the part is still attached, and clearing it makes each release happen at most once.
	/// </summary>
	private bool[] have_joint = new bool[] {false, false, false, false, false, false};

	public Collider[] car_colliders;

	/// <summary>
	/// Requires a "MeshCar" child whose own children include the four door transforms.
	/// </summary>
	public virtual void Awake() {
		this.meshCar = this.transform.Find("MeshCar");
		this.fdoor_left = this.meshCar.Find("fdoor_left");
		this.fdoor_right = this.meshCar.Find("fdoor_right");
		this.rdoor_left = this.meshCar.Find("rdoor_left");
		this.rdoor_right = this.meshCar.Find("rdoor_right");
		for (var i = 0; i < this.have_joint.Length; i++) {
			this.have_joint[i] = true;
		}
		// Collects colliders on this object and on all of its children.
		this.car_colliders = this.transform.gameObject.GetComponentsInChildren<Collider>();
	}

	/// <summary>
	/// Only the first contact's collider picks the mesh. A hit on a collider without a MeshFilter
	/// skips both denting and part release.
	/// </summary>
	public virtual void OnCollisionEnter(Collision collision) {
		
		if (collision.contacts[0].thisCollider.GetComponent<MeshFilter>() != null) {
		
			// MeshFilter.mesh gives this renderer its own mesh instance, so dents do not spread to
			// other objects that share the asset.
			mesh = collision.contacts[0].thisCollider.GetComponent<MeshFilter>().mesh;
			deformobj = collision.contacts[0].thisCollider.transform;
			// Each part's rest shape is taken at its first hit and kept, so maxDeform bounds the
			// whole dent and the part springs back to it whatever hits come later.
			if (!restShapes.TryGetValue(mesh, out permaVerts)) restShapes[mesh] = permaVerts = mesh.vertices;
	
			if (onCollision) {
		
				// Below minForce this also skips all door and panel release.
				if (collision.relativeVelocity.magnitude < minForce) return;
	
				sleep = false;
				
				var vertices = mesh.vertices;
				tf = deformobj.worldToLocalMatrix;
 
				// Every vertex is tested against every contact, so pushes from several contacts
				// near one vertex add together.
				for (var v=0;v<vertices.Length;v++) {
		
					foreach (ContactPoint point1 in collision.contacts) {
		
						point = tf.MultiplyPoint(point1.point);
						// Relative velocity is scaled by the larger of the two masses, then turned
						// into local space. For example, speed 10 with mass 1000 gives a vector of
						// length 10000.
						vec = tf.MultiplyVector(collision.relativeVelocity * UsedMass(collision));
				
						if ((point - vertices[v]).magnitude < deformRadius) {
							// Push falls off linearly with distance. With deformRadius 1, a vertex
							// 0.25 away gets factor 0.75, so its offset is vec × 0.75 ×
							// multiplier.
							vertices[v] = vertices[v] + vec * (deformRadius-(point-vertices[v]).magnitude)/deformRadius * multiplier;
							if (maxDeform > 0) {
								if ((vertices[v]-permaVerts[v]).magnitude > maxDeform) {
									// Pulls the vertex back onto a sphere of radius maxDeform
									// around its rest position, keeping the direction it was
									// pushed.
									vertices[v] = permaVerts[v] + (vertices[v]-permaVerts[v]).normalized * maxDeform;
								}
							}
						}
					}
				}
				
				// mesh.vertices returns a copy, so the edited array must be assigned back. Normals
				// and bounds are then rebuilt for lighting and culling.
				mesh.vertices = vertices;
				mesh.RecalculateNormals();
				mesh.RecalculateBounds();
			}

			int lowerLimit;
			JointLimits limits;
			int upperLimit;
			// A door is released either when its own collider is hit or when any hit arrives
			// faster than 40. If onCollision is off, the minForce check is skipped and this runs
			// for any speed.
			if(((collision.contacts[0].thisCollider.gameObject.name == "fdoor_right") && this.have_joint[0]) || ((this.have_joint[0]) && collision.relativeVelocity.magnitude >40)) {
				this.have_joint[0] = false;
				// Unparenting lets the door move apart from the car body under its own Rigidbody.
				this.fdoor_right.parent = null;
				fdoor_right.gameObject.AddComponent(typeof(Rigidbody));
				fdoor_right.gameObject.AddComponent(typeof(HingeJoint));
				this.hj = fdoor_right.gameObject.GetComponent<HingeJoint>();
				// The hinge ties the door to this object's Rigidbody.
				this.hj.connectedBody = GetComponent<Rigidbody>() ;
				this.hj.anchor = new Vector3(0, -0.54f, -0.25f);
				this.hj.autoConfigureConnectedAnchor = true;
				this.hj.connectedAnchor = new Vector3(-1.01f, 0.18f, -1.02f);
				this.hj.axis = new Vector3(0, 0, 1);
				this.hj.useLimits = true;
				lowerLimit = -90;
				// JointLimits is a struct, so it is copied, changed, and written back for the
				// change to take effect.
				limits = this.hj.limits;
    			limits.min = lowerLimit;
    			this.hj.limits = limits;
    			upperLimit = 0;
    			limits = this.hj.limits;
    			limits.max = upperLimit;
    			this.hj.limits = limits;
				// Beyond this force or torque the joint breaks and the door falls fully loose.
				this.hj.breakForce = 5000;
				this.hj.breakTorque = 5000;
        	}
        	if(((collision.contacts[0].thisCollider.gameObject.name == "rdoor_right") && this.have_joint[1]) || ((this.have_joint[1]) && collision.relativeVelocity.magnitude >40)) {
				this.have_joint[1] = false;
				this.rdoor_right.parent = null;
				rdoor_right.gameObject.AddComponent(typeof(Rigidbody));
				rdoor_right.gameObject.AddComponent(typeof(HingeJoint));
				this.hj = rdoor_right.gameObject.GetComponent<HingeJoint>();
				this.hj.connectedBody = GetComponent<Rigidbody>() ;
				this.hj.anchor = new Vector3(0.05f, -0.43f, -0.26f);
				this.hj.autoConfigureConnectedAnchor = true;
				this.hj.connectedAnchor = new Vector3(-1.012f, -0.25f, 0.31f);
				this.hj.axis = new Vector3(0, 0, 1);
				this.hj.useLimits = true;
				lowerLimit = -90;
				limits = this.hj.limits;
    			limits.min = lowerLimit;
    			this.hj.limits = limits;
    			upperLimit = 0;
    			limits = this.hj.limits;
    			limits.max = upperLimit;
    			this.hj.limits = limits;
				this.hj.breakForce = 5000;
				this.hj.breakTorque = 5000;
        	}
        	if(((collision.contacts[0].thisCollider.gameObject.name == "fdoor_left") && this.have_joint[2]) || ((this.have_joint[2]) && collision.relativeVelocity.magnitude >40)) {
				this.have_joint[2] = false;
				this.fdoor_left.parent = null;
				fdoor_left.gameObject.AddComponent(typeof(Rigidbody));
				fdoor_left.gameObject.AddComponent(typeof(HingeJoint));
				this.hj = fdoor_left.gameObject.GetComponent<HingeJoint>();
				this.hj.connectedBody = GetComponent<Rigidbody>() ;
				this.hj.anchor = new Vector3(0,  -0.51f, -0.33f);
				this.hj.autoConfigureConnectedAnchor = true;
				this.hj.connectedAnchor = new Vector3(1.02f, -0.19f, -1.34f);
				this.hj.axis = new Vector3(0, 0, 1);
				this.hj.useLimits = true;
				// Left doors swing from 0 to 90 degrees, while the right doors above swing from
				// −90 to 0.
				lowerLimit = 0;
				limits = this.hj.limits;
    			limits.min = lowerLimit;
    			this.hj.limits = limits;
    			upperLimit = 90;
    			limits = this.hj.limits;
    			limits.max = upperLimit;
    			this.hj.limits = limits;
				this.hj.breakForce = 5000;
				this.hj.breakTorque = 5000;
        	}
        	if(((collision.contacts[0].thisCollider.gameObject.name == "rdoor_left") && this.have_joint[3]) || ((this.have_joint[3]) && collision.relativeVelocity.magnitude >40)) {
				this.have_joint[3] = false;
				this.rdoor_left.parent = null;
				rdoor_left.gameObject.AddComponent(typeof(Rigidbody));
				rdoor_left.gameObject.AddComponent(typeof(HingeJoint));
				this.hj = rdoor_left.gameObject.GetComponent<HingeJoint>();
				this.hj.connectedBody = GetComponent<Rigidbody>() ;
				this.hj.anchor = new Vector3(-0.05f, -0.46f, -0.12f);
				this.hj.autoConfigureConnectedAnchor = true;
				this.hj.connectedAnchor = new Vector3(1.01f, -0.09f, 0.32f);
				this.hj.axis = new Vector3(0, 0, 1);
				this.hj.useLimits = true;
				lowerLimit = 0;
				limits = this.hj.limits;
    			limits.min = lowerLimit;
    			this.hj.limits = limits;
    			upperLimit = 90;
    			limits = this.hj.limits;
    			limits.max = upperLimit;
    			this.hj.limits = limits;
				this.hj.breakForce = 5000;
				this.hj.breakTorque = 5000;
        	}
        	// Released only by a direct hit on the part itself, not by high speed. It is located
        	// through the contact collider, not a cached field.
        	if((collision.contacts[0].thisCollider.gameObject.name == "bogaj") && this.have_joint[4]) {
				this.have_joint[4] = false;
				collision.contacts[0].thisCollider.transform.parent = null;
				collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(Rigidbody));
				collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(HingeJoint));
				this.hj = collision.contacts[0].thisCollider.gameObject.GetComponent<HingeJoint>();
				this.hj.connectedBody = GetComponent<Rigidbody>() ;
				this.hj.anchor = new Vector3(0, -0.3f, 0.62f);
				this.hj.autoConfigureConnectedAnchor = true;
				this.hj.connectedAnchor = new Vector3(0.001f, 0.68f, 2.38f);
				// Hinges about the local X axis, unlike the doors, which use Z.
				this.hj.axis = new Vector3(1, 0, 0);
				this.hj.useLimits = true;
				lowerLimit = 0;
				limits = this.hj.limits;
    			limits.min = lowerLimit;
    			this.hj.limits = limits;
    			upperLimit = 90;
    			limits = this.hj.limits;
    			limits.max = upperLimit;
    			this.hj.limits = limits;
				this.hj.breakForce = 5000;
				this.hj.breakTorque = 5000;
        	}
        	// Same direct-hit-only rule as bogaj, but its swing range is −90 to 0.
        	if((collision.contacts[0].thisCollider.gameObject.name == "kapot") && this.have_joint[5]) {
				this.have_joint[5] = false;
				collision.contacts[0].thisCollider.transform.parent = null;
				collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(Rigidbody));
				collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(HingeJoint));
				this.hj = collision.contacts[0].thisCollider.gameObject.GetComponent<HingeJoint>();
				this.hj.connectedBody = GetComponent<Rigidbody>() ;
				this.hj.anchor = new Vector3(0, 0.711f, 0.09f);
				this.hj.autoConfigureConnectedAnchor = true;
				this.hj.connectedAnchor = new Vector3(0.001f, 0.16f, -1.28f);
				this.hj.axis = new Vector3(1, 0, 0);
				this.hj.useLimits = true;
				lowerLimit = -90;
				limits = this.hj.limits;
    			limits.min = lowerLimit;
    			this.hj.limits = limits;
    			upperLimit = 0;
    			limits = this.hj.limits;
    			limits.max = upperLimit;
    			this.hj.limits = limits;
				this.hj.breakForce = 5000;
				this.hj.breakTorque = 5000;
        	}
        	
		}
	}

	/// <summary>
	/// Each frame moves each vertex by deltaTime × bounceBackSpeed of its remaining gap. With speed
	/// 2 and a 0.02-second frame, that is 4% per frame. sleep is set first and is cleared again if
	/// any vertex is still at least bounceBackSleepCap from rest.
	/// </summary>
	public virtual void Update() {
		if (!sleep && bounceBackSpeed > 0) {
			sleep = true;
			
			// Every part dented so far springs back toward its own rest shape.
			foreach (var part in restShapes) {
				mesh = part.Key;
				permaVerts = part.Value;
				var vertices = mesh.vertices;
				for (var v = 0; v < vertices.Length; v++) {
					vertices[v] += (permaVerts[v] - vertices[v]) * (Time.deltaTime * bounceBackSpeed);
					if ((permaVerts[v] - vertices[v]).magnitude >= bounceBackSleepCap) sleep = false;
				}
				mesh.vertices = vertices;
				mesh.RecalculateNormals();
				mesh.RecalculateBounds();
			}
		}
	}

	/// <summary>
	/// With no Rigidbody on either side, returns 1. With only one Rigidbody, returns that body's
	/// mass. With both, returns the larger mass, taking this object's mass on a tie.
	/// </summary>
	public virtual float UsedMass(Collision collision) {
		if (!collision.rigidbody) {
			if (!GetComponent<Rigidbody>()) return 1;
			return GetComponent<Rigidbody>().mass;
		} else {
			if (!GetComponent<Rigidbody>()) return collision.rigidbody.mass;
			return (collision.rigidbody.mass<=GetComponent<Rigidbody>().mass)?GetComponent<Rigidbody>().mass:collision.rigidbody.mass;
		}
	}
}
