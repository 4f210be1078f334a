/*
 * Dents a car's part meshes on impact, springs them back over later frames, and turns hinged parts
 * loose on a hit. Awake finds the parts under the "MeshCar" child, saves each part's HingeJoint
 * settings into parallel arrays by slot, then removes the joint and Rigidbody so the parts ride
 * with the car. OnCollisionEnter moves the hit mesh's vertices along the relative velocity, scaled
 * by UsedMass, and records that mesh's rest shape in restShapes. It also rebuilds a joint from a
 * saved slot when that part's release rule holds. Update reads restShapes and the sleep flag that
 * OnCollisionEnter clears, and eases each dented mesh back toward its rest shape.
 */
using UnityEngine;
using System.Collections.Generic;

 [System.Serializable]
public class deform2doors : MonoBehaviour
{

    public float minForce = 1f; //Will deform if it gets pushed with harder instead.
    public float multiplier = 0.1f; //Lower it down unless your mesh will emplode.
    public float deformRadius = 1f; //Only vertices in radius get affected so you don't have to push the whole mesh inwards when you push it inwards.
    /// <summary>
    /// Zero or less turns the clamp off in OnCollisionEnter.
    /// </summary>
    public float maxDeform; //How far a vertex can get from its original position.
    public float bounceBackSpeed; //Speed of bouncingback
    /// <summary>
    /// Update stops once every vertex of every recorded part is closer than this to its rest
    /// position.
    /// </summary>
    public float bounceBackSleepCap = 0.001f;

    public bool onCollision = true;
    public bool onCall = true;

    public bool updateCollider; //Not in use
    public bool updateColliderOnBounce; //Not in use

    /// <summary>
    /// Scratch state shared between calls: tf, point and vec are rebuilt for each hit, and mesh and
    /// permaVerts hold whatever OnCollisionEnter or Update set last.
    /// </summary>
    Matrix4x4 tf;
    private Vector3 point;
    private Vector3 vec;
    private Transform meshCar;
    private Mesh mesh;
    private Transform deformobj;
    private Vector3[] permaVerts;
    /// <summary>
    /// Keyed by mesh, holding the vertex positions the mesh had when first hit; Update walks it, so
    /// a part is eased back only after its first hit.
    /// </summary>
    private Dictionary<Mesh, Vector3[]> restShapes = new Dictionary<Mesh, Vector3[]>();
    /// <summary>
    /// Starts true, so Update does nothing until a hit at or above minForce dents something.
    /// </summary>
    private bool sleep = true;

    private HingeJoint hj;
    private Transform fdoor_left;
    private Transform fdoor_right;
    private Transform kapot;
    private Transform bogaj;

    /// <summary>
    /// Slots 0, 2, 4 and 5 stand for fdoor_right, fdoor_left, kapot and bogaj, and the five arrays
    /// below share these slots; a true entry means that part has not been released yet.
    /// </summary>
    private bool[] have_joint = new bool[6];
    private Vector3[] joint_anhors = new Vector3[6];
    private Vector3[] joint_con_anhors = new Vector3[6];
    private Vector3[] joint_axies = new Vector3[6];
    private float[] joint_lim_min = new float[6];
    private float[] joint_lim_max = new float[6];

    /// <summary>
    /// Filled in Awake with the colliders on this object and its children.
    /// </summary>
    public Collider[] car_colliders;
    public bool enable_parts = true;
    

    public void Awake()
    {
		// Transform.Find returns null when no child has that name, so with enable_parts set the
		// car needs a MeshCar child holding all four named parts.
		meshCar = transform.Find("MeshCar");

        if (enable_parts)
		{
        	fdoor_left = meshCar.Find("fdoor_left");
        	fdoor_right = meshCar.Find("fdoor_right");
        	kapot = meshCar.Find("kapot");
        	bogaj = meshCar.Find("bogaj");
		}

        // Slots 1 and 3 are never read here. Without enable_parts no part is found, so none is
        // marked as still to be freed.
        for (int i = 0; i < have_joint.Length; i++)
            have_joint[i] = enable_parts;
        
        // Each part must carry a HingeJoint, or GetComponent returns null and the reads throw. The
        // settings are read before Destroy so the part can later be rejoined with the same hinge;
        // without its joint and Rigidbody each part is a plain child moving with the car.
        if (enable_parts){
        joint_anhors[0] = fdoor_right.GetComponent<HingeJoint>().anchor;
        joint_con_anhors[0] = fdoor_right.GetComponent<HingeJoint>().connectedAnchor;
		joint_axies[0] = fdoor_right.GetComponent<HingeJoint>().axis;
        joint_lim_min[0] = fdoor_right.GetComponent<HingeJoint>().limits.min;
        joint_lim_max[0] = fdoor_right.GetComponent<HingeJoint>().limits.max;

        Destroy(fdoor_right.GetComponent<HingeJoint>());
        Destroy(fdoor_right.GetComponent<Rigidbody>());

        joint_anhors[2] = fdoor_left.GetComponent<HingeJoint>().anchor;
        joint_con_anhors[2] = fdoor_left.GetComponent<HingeJoint>().connectedAnchor;
		joint_axies[2] = fdoor_left.GetComponent<HingeJoint>().axis;
        joint_lim_min[2] = fdoor_left.GetComponent<HingeJoint>().limits.min;
        joint_lim_max[2] = fdoor_left.GetComponent<HingeJoint>().limits.max;

        Destroy(fdoor_left.GetComponent<HingeJoint>());
        Destroy(fdoor_left.GetComponent<Rigidbody>());

        joint_anhors[4] = kapot.GetComponent<HingeJoint>().anchor;
        joint_con_anhors[4] = kapot.GetComponent<HingeJoint>().connectedAnchor;
		joint_axies[4] = kapot.GetComponent<HingeJoint>().axis;
        joint_lim_min[4] = kapot.GetComponent<HingeJoint>().limits.min;
        joint_lim_max[4] = kapot.GetComponent<HingeJoint>().limits.max;

        Destroy(kapot.GetComponent<HingeJoint>());
        Destroy(kapot.GetComponent<Rigidbody>());

        joint_anhors[5] = bogaj.GetComponent<HingeJoint>().anchor;
        joint_con_anhors[5] = bogaj.GetComponent<HingeJoint>().connectedAnchor;
		joint_axies[5] = bogaj.GetComponent<HingeJoint>().axis;
        joint_lim_min[5] = bogaj.GetComponent<HingeJoint>().limits.min;
        joint_lim_max[5] = bogaj.GetComponent<HingeJoint>().limits.max;

        Destroy(bogaj.GetComponent<HingeJoint>());
        Destroy(bogaj.GetComponent<Rigidbody>());
        }
        
        car_colliders = this.transform.gameObject.GetComponentsInChildren<Collider>();
    }
    



    /// <summary>
    /// Acts only when the first contact lies on a collider whose object also has a MeshFilter; on
    /// any other collider nothing happens, not even a part release.
    /// </summary>
    public void OnCollisionEnter(Collision collision)
    {
        if (
            collision.contacts[0].thisCollider.GetComponent<MeshFilter>() != null)
        {
            mesh = collision.contacts[0].thisCollider.GetComponent<MeshFilter>().mesh;
            deformobj = collision.contacts[0].thisCollider.transform;
            // Each part's rest shape is taken at its first hit and kept, so maxDeform bounds the
            // whole dent and the part springs back to it whatever hits come later.
            if (!restShapes.TryGetValue(mesh, out permaVerts)) restShapes[mesh] = permaVerts = mesh.vertices;

            if (onCollision)
			{

                // A hit slower than minForce skips the dent but still reaches the release checks
                // below; with minForce 1, a relative speed of 0.8 leaves the mesh as it was.
                if (!(collision.relativeVelocity.magnitude < minForce))
                {
                    sleep = false;
                    Vector3[] vertices = mesh.vertices;
                    // Contact points and the push vector are in world space, so both are brought
                    // into the hit part's local space, where the mesh vertices live.
                    tf = deformobj.worldToLocalMatrix;
                    for (int i = 0; i < vertices.Length; i++)
                    {//Whole mesh

                        foreach (ContactPoint point in collision.contacts)//Hit
                        {
                            // The field this.point holds the local contact, apart from the loop
                            // variable of the same name.
                            this.point = tf.MultiplyPoint(point.point);
                            // The push is the same for every contact: relative velocity times the
                            // larger mass, so a speed of 5 with mass 2 gives a push of length 10
                            // before the transform.
                            vec = tf.MultiplyVector(collision.relativeVelocity * UsedMass(collision));

                            if ((this.point - vertices[i]).magnitude < deformRadius)
                            {
                                // Falloff is linear, full at the contact and zero at deformRadius:
                                // with radius 1, a vertex 0.25 away, a push of 10 and multiplier
                                // 0.1, the vertex moves 10 × 0.75 × 0.1 = 0.75. Each contact
                                // within range adds its own share.
                                vertices[i] += (vec) * (deformRadius - (this.point - vertices[i]).magnitude) / deformRadius * multiplier;
                                if (!(maxDeform <= 0))
                                    if ((vertices[i] - permaVerts[i]).magnitude > maxDeform) vertices[i] = permaVerts[i] + (vertices[i] - permaVerts[i]).normalized * maxDeform;
                            }




                        }

                    }
                    // Vertices were edited in a local array and are assigned back here; normals
                    // and bounds are then recalculated so shading and culling follow the new
                    // shape.
                    mesh.vertices = vertices;
                    mesh.RecalculateNormals();
                    mesh.RecalculateBounds();//Recalculate bounds
                }
			}
			// The & binds tighter than ||, so the right door is released either when it is the
			// part hit or on any hit to the car with relative speed above 40. Because
			// have_joint[0] is in both halves, this happens at most once.
			if (collision.contacts[0].thisCollider.gameObject.name == "fdoor_right" & have_joint[0]|| have_joint[0] & !(collision.relativeVelocity.magnitude <= 40))
			{
				have_joint[0] = false;

				// Unparenting lets the door move on its own Rigidbody instead of following the
				// car's transform; the new HingeJoint ties it back to the car's Rigidbody with the
				// anchor, axis and limits saved in Awake.
				fdoor_right.parent = null;

				this.fdoor_right.gameObject.AddComponent(typeof(Rigidbody));
				this.fdoor_right.gameObject.AddComponent(typeof(HingeJoint));
				hj = fdoor_right.gameObject.GetComponent<HingeJoint>();
                hj.connectedBody = this.GetComponent<Rigidbody>();
				hj.anchor = joint_anhors[0];
				hj.autoConfigureConnectedAnchor = true;
                hj.connectedAnchor = joint_con_anhors[0];
                hj.axis = joint_axies[0];
                hj.useLimits = true;
                // JointLimits is a struct, so each change is made on a copy and assigned back to
                // take effect.
                JointLimits limits = hj.limits;
                limits.min = joint_lim_min[0];
                hj.limits = limits;
                limits = hj.limits;
                limits.max = joint_lim_max[0];
                hj.limits = limits;
                // Past these force and torque values the joint breaks and the door comes off
                // entirely.
                hj.breakForce = 5000f;
                hj.breakTorque = 5000f;
			}
			// Same rule and rebuild as the right door, using slot 2.
			if (collision.contacts[0].thisCollider.gameObject.name == "fdoor_left" & have_joint[2]|| have_joint[2] & !(collision.relativeVelocity.magnitude <= 40))
			{
				have_joint[2] = false;

				fdoor_left.parent = null;

				this.fdoor_left.gameObject.AddComponent(typeof(Rigidbody));
				this.fdoor_left.gameObject.AddComponent(typeof(HingeJoint));
				hj = fdoor_left.gameObject.GetComponent<HingeJoint>();
                hj.connectedBody = this.GetComponent<Rigidbody>();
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
			// Unlike the doors, kapot is released only by a direct hit, and it is reached through
			// the hit collider's object instead of the stored field.
			if (collision.contacts[0].thisCollider.gameObject.name == "kapot" & have_joint[4])
			{
				have_joint[4] = false;

				collision.contacts[0].thisCollider.transform.parent = null;
				collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(Rigidbody));
				collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(HingeJoint));
				hj = collision.contacts[0].thisCollider.gameObject.GetComponent<HingeJoint>();
                hj.connectedBody = this.GetComponent<Rigidbody>();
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
			// bogaj follows the kapot rule, with slot 5.
			if (collision.contacts[0].thisCollider.gameObject.name == "bogaj" & have_joint[5])
			{
				have_joint[5] = false;

				collision.contacts[0].thisCollider.transform.parent = null;
				collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(Rigidbody));
				collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(HingeJoint));
				hj = collision.contacts[0].thisCollider.gameObject.GetComponent<HingeJoint>();
                hj.connectedBody = this.GetComponent<Rigidbody>();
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

    /// <summary>
    /// Runs only after a dent has cleared sleep and while bounceBackSpeed is positive; with a zero
    /// or negative speed, dents stay for good.
    /// </summary>
    public void Update()
    {

        if (!sleep)
        {
            if (!(bounceBackSpeed <= 0))
            {
                // sleep is set true up front and cleared by any vertex still at least
                // bounceBackSleepCap from rest, so the pass repeats each frame until all parts
                // have settled.
                sleep = true;
                // Every part dented so far springs back toward its own rest shape.
                foreach (var part in restShapes)
                {
                    mesh = part.Key;
                    permaVerts = part.Value;
                    Vector3[] vertices = mesh.vertices;
                    for (int i = 0; i < vertices.Length; i++)
                    {
                        // Each frame closes the fraction deltaTime × bounceBackSpeed of the
                        // remaining gap: speed 2 at deltaTime 0.02 closes 4 percent, so a gap of
                        // 0.1 becomes 0.096, and a factor of 1 lands on the rest shape at once.
                        vertices[i] += (permaVerts[i] - vertices[i]) * (Time.deltaTime * bounceBackSpeed);
                        if (!(((permaVerts[i] - vertices[i]).magnitude < bounceBackSleepCap) == true)) sleep = false;
                    }
                    mesh.vertices = vertices;
                    mesh.RecalculateNormals();
                    mesh.RecalculateBounds();
                }
            }
        }

    }


    /// <summary>
    /// Returns the heavier of the two bodies' masses, taking this car's on a tie. When only one
    /// body has a Rigidbody it returns that body's mass, and 1 when neither has one. A car of 1200
    /// hit by 800 gives 1200, and hit by 1500 gives 1500.
    /// </summary>
    public float UsedMass(Collision collision)
    {
        if (!collision.rigidbody)//Some objects do not have Rigidbody attached. In that case just use the rigidbody of the deform object.
        {
            if (!this.GetComponent<Rigidbody>())
            {
                return 1;
            }
            else
            {
                return this.GetComponent<Rigidbody>().mass;
            }
        }
        else
        {
            if (!this.GetComponent<Rigidbody>())
            {
                return collision.rigidbody.mass;
            }
            else
            {
                if (collision.rigidbody.mass <= this.gameObject.GetComponent<Rigidbody>().mass)
                {
                    return this.GetComponent<Rigidbody>().mass;
                }
                else
                {
                    return collision.rigidbody.mass;
                }


            }
        }

    }
}
