/*
 * Dents a car's part meshes on impact, springs them back over later frames, and detaches doors and
 * other named panels onto hinge joints. OnCollisionEnter picks the part from the first contact's
 * collider and stores its undented vertices in restShapes on the first hit. It then pushes
 * vertices near each contact along the impact velocity, scaled by UsedMass, and clears sleep.
 * Update eases every stored mesh toward its rest shape until all vertices lie within
 * bounceBackSleepCap. Both methods share the mesh and permaVerts fields, which Update overwrites
 * part by part.
 */
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class deformRam : MonoBehaviour {
	public float minForce= 1f;
	public float multiplier= 0.1f;
	public float deformRadius= 1f;
	public float maxDeform;
	public float bounceBackSpeed;
	public float bounceBackSleepCap= 0.001f;
	public bool onCollision= true;
	public bool onCall= true;
	public bool updateCollider;
	public bool updateColliderOnBounce;
	private Matrix4x4 tf;
	private Vector3 point;
	private Vector3 vec;
	private Transform meshCar;
	private Mesh mesh;
	private Transform deformobj;
	private Vector3[]  permaVerts;
	private Dictionary<Mesh, Vector3[]> restShapes = new Dictionary<Mesh, Vector3[]>();
	private bool sleep= true;
	private HingeJoint hj;
	private Transform fdoor_left;
	private Transform fdoor_right;
	private Transform rdoor_left;
	private Transform rdoor_right;
	/// <summary>
	/// One flag per detachable part, in the order fdoor_right, rdoor_right, fdoor_left, rdoor_left,
	/// bogaj, kapot; a flag is cleared when its part detaches, so each part comes off at most once.
	/// </summary>
	private bool[]  have_joint= new bool[6];
	public Collider[]  car_colliders;
	public virtual void  Awake (){
		meshCar = transform.Find("MeshCar");
		fdoor_left = meshCar.Find("fdoor_left");
		fdoor_right = meshCar.Find("fdoor_right");
		rdoor_left = meshCar.Find("rdoor_left");
		rdoor_right = meshCar.Find("rdoor_right");
		// All six parts start attached.
		for (int i = 0, count = have_joint.Length; i< count; i++)
			have_joint[i] = true;
		// GetComponentsInChildren also returns colliders on this object itself, not only on its
		// children.
		car_colliders = this.gameObject.GetComponentsInChildren<Collider>();
	}
	public virtual void  OnCollisionEnter ( Collision collision  ){
		// Only the first contact's collider chooses the part; if it has no MeshFilter, this hit
		// neither dents nor detaches anything.
		if (collision.contacts[0].thisCollider.GetComponent<MeshFilter>() != null){
			mesh = collision.contacts[0].thisCollider.GetComponent<MeshFilter>().mesh;
			deformobj = collision.contacts[0].thisCollider.transform;
			// Each part's rest shape is taken at its first hit and kept, so maxDeform bounds the
			// whole dent and the part springs back to it whatever hits come later.
			if (!restShapes.TryGetValue(mesh, out permaVerts)) restShapes[mesh] = permaVerts = mesh.vertices;
			if (onCollision)
			if (!(collision.relativeVelocity.magnitude < minForce)) {
				sleep = false;
				Vector3[]  verts = mesh.vertices;
				// Contact points and velocity come in world space; moving them into the part's
				// local space matches the vertex coordinates, and MultiplyVector drops translation
				// but keeps rotation and scale.
				tf = deformobj.worldToLocalMatrix;
				for (int i = 0, count = verts.Length; i< count; i++)
					foreach (ContactPoint p in collision.contacts)
						{
							point = tf.MultiplyPoint(p.point);
							vec = tf.MultiplyVector((collision.relativeVelocity* UsedMass(collision)));
							// Vertices at or beyond deformRadius from this contact are left alone;
							// each contact within range adds its own push.
							if (!((point - verts[i]).magnitude >= deformRadius)) {
								// The push falls off linearly: a vertex 0.25 from the contact with
								// deformRadius 1 gets 0.75 of vec, so relative speed 10, mass 1000
								// and multiplier 0.1 move it 750 local units.
								verts[i] = verts[i] + ((vec* (deformRadius - (point - verts[i]).magnitude) / deformRadius) * multiplier);
								// A maxDeform of zero or less disables the clamp; otherwise an
								// offset of 3 from rest with maxDeform 0.5 is cut to length 0.5 in
								// the same direction.
								if (!(maxDeform <= 0))
								if (!((verts[i] - permaVerts[i]).magnitude <= maxDeform))
										verts[i] = permaVerts[i] + ((verts[i] - permaVerts[i]).normalized * maxDeform);
									}
						}
				// The edited array takes effect only once assigned back, and normals and bounds
				// are rebuilt so lighting and culling follow the dent.
				mesh.vertices = verts;
				mesh.RecalculateNormals();
				mesh.RecalculateBounds();
			}
		// The door detaches when its own collider is the first contact, or, while still attached,
		// when relative speed exceeds 40 on any hit to a part with a MeshFilter.
		if ((collision.contacts[0].thisCollider.gameObject.name == "fdoor_right") && have_joint[0] || have_joint[0] && !(collision.relativeVelocity.magnitude <= 40)) {
			have_joint[0] = false;
			fdoor_right.parent = null;
			fdoor_right.gameObject.AddComponent(typeof(Rigidbody));
			fdoor_right.gameObject.AddComponent(typeof(HingeJoint));
			hj = fdoor_right.gameObject.GetComponent<HingeJoint>();
			// The hinge ties the freed door to the car's Rigidbody; breakForce and breakTorque of
			// 5000 let it tear off entirely under larger loads.
			hj.connectedBody = this.GetComponent<Rigidbody>();
			hj.anchor = new Vector3(10030f, 0, -3499f);
			hj.autoConfigureConnectedAnchor = true;
			hj.connectedAnchor = new Vector3(-1.23f, -0.11f, -2.32f);
			hj.axis = new Vector3(0, 0, 1);
			hj.useLimits = true;
			int minAngle = -90;
			// JointLimits is a struct, so limits must be copied, edited and assigned back;
			// changing hj.limits.min in place would not reach the joint.
			JointLimits  minLimits = hj.limits;
			minLimits.min = minAngle;
			hj.limits = minLimits;
			int maxAngle = 0;
			JointLimits  maxLimits = hj.limits;
			maxLimits.max = maxAngle;
			hj.limits = maxLimits;
			hj.breakForce = 5000;
			hj.breakTorque = 5000;
			}
		if ((collision.contacts[0].thisCollider.gameObject.name == "rdoor_right") && have_joint[1] || have_joint[1] && !(collision.relativeVelocity.magnitude <= 40)) {
			have_joint[1] = false;
			rdoor_right.parent = null;
			rdoor_right.gameObject.AddComponent(typeof(Rigidbody));
			rdoor_right.gameObject.AddComponent(typeof(HingeJoint));
			hj = rdoor_right.gameObject.GetComponent<HingeJoint>();
			hj.connectedBody = this.GetComponent<Rigidbody>();
			hj.anchor = new Vector3(1234f, 0, -1774.2f);
			hj.autoConfigureConnectedAnchor = true;
			hj.connectedAnchor = new Vector3(-1.24f, 0.11f, -0.85f);
			hj.axis = new Vector3(0, 0, 1);
			hj.useLimits = true;
			int minAngle = -90;
			JointLimits  minLimits = hj.limits;
			minLimits.min = minAngle;
			hj.limits = minLimits;
			int maxAngle = 0;
			JointLimits  maxLimits = hj.limits;
			maxLimits.max = maxAngle;
			hj.limits = maxLimits;
			hj.breakForce = 5000;
			hj.breakTorque = 5000;
			}
		if ((collision.contacts[0].thisCollider.gameObject.name == "fdoor_left") && have_joint[2] || have_joint[2] && !(collision.relativeVelocity.magnitude <= 40)) {
			have_joint[2] = false;
			fdoor_left.parent = null;
			fdoor_left.gameObject.AddComponent(typeof(Rigidbody));
			fdoor_left.gameObject.AddComponent(typeof(HingeJoint));
			hj = fdoor_left.gameObject.GetComponent<HingeJoint>();
			hj.connectedBody = this.GetComponent<Rigidbody>();
			hj.anchor = new Vector3(10009f, 0, -2500f);
			hj.autoConfigureConnectedAnchor = true;
			hj.connectedAnchor = new Vector3(1.02f, 0.01f, -2.31f);
			hj.axis = new Vector3(0, 0, 1);
			hj.useLimits = true;
			// Left doors swing 0 to 90 degrees about local z, mirroring the right doors' -90 to 0.
			int minAngle = 0;
			JointLimits  minLimits = hj.limits;
			minLimits.min = minAngle;
			hj.limits = minLimits;
			int maxAngle = 90;
			JointLimits  maxLimits = hj.limits;
			maxLimits.max = maxAngle;
			hj.limits = maxLimits;
			hj.breakForce = 5000;
			hj.breakTorque = 5000;
			}
		if ((collision.contacts[0].thisCollider.gameObject.name == "rdoor_left") && have_joint[3] || have_joint[3] && !(collision.relativeVelocity.magnitude <= 40)) {
			have_joint[3] = false;
			rdoor_left.parent = null;
			rdoor_left.gameObject.AddComponent(typeof(Rigidbody));
			rdoor_left.gameObject.AddComponent(typeof(HingeJoint));
			hj = rdoor_left.gameObject.GetComponent<HingeJoint>();
			hj.connectedBody = this.GetComponent<Rigidbody>();
			hj.anchor = new Vector3(-988.2f, 0, -2500f);
			hj.autoConfigureConnectedAnchor = true;
			hj.connectedAnchor = new Vector3(1.03f, 0.01f, -0.88f);
			hj.axis = new Vector3(0, 0, 1);
			hj.useLimits = true;
			int minAngle = 0;
			JointLimits  minLimits = hj.limits;
			minLimits.min = minAngle;
			hj.limits = minLimits;
			int maxAngle = 90;
			JointLimits  maxLimits = hj.limits;
			maxLimits.max = maxAngle;
			hj.limits = maxLimits;
			hj.breakForce = 5000;
			hj.breakTorque = 5000;
			}
		// bogaj and kapot detach only when hit directly, never by speed alone, hinge about local
		// y, and unparent the hit collider's own transform.
		if ((collision.contacts[0].thisCollider.gameObject.name == "bogaj") && have_joint[4]) {
			have_joint[4] = false;
			collision.contacts[0].thisCollider.transform.parent = null;
			collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(Rigidbody));
			collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(HingeJoint));
			hj = collision.contacts[0].thisCollider.gameObject.GetComponent<HingeJoint>();
			hj.connectedBody = this.GetComponent<Rigidbody>();
			hj.anchor = new Vector3(0, 0, -3700f);
			hj.autoConfigureConnectedAnchor = true;
			hj.connectedAnchor = new Vector3(-0.1f, -0.23f, -2.8f);
			hj.axis = new Vector3(0, 1, 0);
			hj.useLimits = true;
			int minAngle = -90;
			JointLimits  minLimits = hj.limits;
			minLimits.min = minAngle;
			hj.limits = minLimits;
			int maxAngle = 0;
			JointLimits  maxLimits = hj.limits;
			maxLimits.max = maxAngle;
			hj.limits = maxLimits;
			hj.breakForce = 5000;
			hj.breakTorque = 5000;
			}
		if ((collision.contacts[0].thisCollider.gameObject.name == "kapot") && have_joint[5]) {
			have_joint[5] = false;
			collision.contacts[0].thisCollider.transform.parent = null;
			collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(Rigidbody));
			collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(HingeJoint));
			hj = collision.contacts[0].thisCollider.gameObject.GetComponent<HingeJoint>();
			hj.connectedBody = this.GetComponent<Rigidbody>();
			hj.anchor = new Vector3(-4950, 0, 0);
			hj.autoConfigureConnectedAnchor = true;
			hj.connectedAnchor = new Vector3(-0.1f, 0.5f, -2.5f);
			hj.axis = new Vector3(0, 1, 0);
			hj.useLimits = true;
			int minAngle = -90;
			JointLimits  minLimits = hj.limits;
			minLimits.min = minAngle;
			hj.limits = minLimits;
			int maxAngle = 0;
			JointLimits  maxLimits = hj.limits;
			maxLimits.max = maxAngle;
			hj.limits = maxLimits;
			hj.breakForce = 5000;
			hj.breakTorque = 5000;
			}
		}
	}
	public virtual void  Update (){
		// Spring-back runs only after a dent has cleared sleep and with positive bounceBackSpeed;
		// sleep is set first and cleared again by any vertex still too far from rest.
		if (!sleep && !(bounceBackSpeed <= 0)) {
			sleep = true;
			// Every part dented so far springs back toward its own rest shape.
			foreach (var part in restShapes) {
				mesh = part.Key;
				permaVerts = part.Value;
				Vector3[]  verts = mesh.vertices;
				for (int i = 0, count = verts.Length; i< count; i++) {
					// Each frame closes deltaTime times bounceBackSpeed of the remaining gap: at
					// 0.02 and 5 that is 10 percent, so a gap of 1 drops below a cap of 0.001
					// after about 66 frames.
					verts[i] = verts[i] + ((permaVerts[i] - verts[i])* (Time.deltaTime* bounceBackSpeed));
					if (!((permaVerts[i] - verts[i]).magnitude < bounceBackSleepCap))
							sleep = false;
						}
				mesh.vertices = verts;
				mesh.RecalculateNormals();
				mesh.RecalculateBounds();
			}
		}
	}
	/// <summary>
	/// Uses the heavier of the two bodies' masses: own 1200 against other 800 gives 1200. Without
	/// another Rigidbody it takes its own mass, or 1 if it has none; without its own Rigidbody it
	/// takes the other's mass.
	/// </summary>
	public virtual float UsedMass ( Collision collision  ){
		return !collision.rigidbody ? (!this.GetComponent<Rigidbody>() ? 1 : this.GetComponent<Rigidbody>().mass) : (!this.GetComponent<Rigidbody>() ? collision.rigidbody.mass : collision.rigidbody.mass <= this.GetComponent<Rigidbody>().mass ? this.GetComponent<Rigidbody>().mass : collision.rigidbody.mass);
	}
}
