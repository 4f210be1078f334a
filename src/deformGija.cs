/*
 * Dents a car's meshes where collisions hit them, eases the dents back over time, and detaches six
 * named parts onto hinge joints. OnCollisionEnter takes the first contact's collider and, on that
 * part's first hit, stores its vertices in restShapes. On a fast enough hit it pushes nearby
 * vertices along the mass-scaled relative velocity and clears sleep. Update then moves every
 * recorded mesh back toward its rest shape each frame until all vertices lie within
 * bounceBackSleepCap. Awake must run first, because it caches the door transforms and sets the six
 * have_joint flags that let each detachment happen once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class deformGija : MonoBehaviour
{
    /// <summary>
    /// These are the inspector defaults. sleep starts true so Update does nothing before the first
    /// hit, and have_joint stays all false until Awake sets it.
    /// </summary>
    public deformGija()
    {
        this.minForce = 1f;
        this.multiplier = 0.1f;
        this.deformRadius = 1f;
        this.bounceBackSleepCap = 0.001f;
        this.onCollision = true;
        this.onCall = true;
        this.sleep = true;
        this.have_joint = new bool[6];
    }

    public virtual void Main()
    {
    }

    public virtual void Awake()
    {
        // Transform.Find with a plain name searches direct children only, so MeshCar must sit
        // directly under this object and the four doors directly under MeshCar.
        this.meshCar = base.transform.Find("MeshCar");
        this.fdoor_left = this.meshCar.Find("fdoor_left");
        this.fdoor_right = this.meshCar.Find("fdoor_right");
        this.rdoor_left = this.meshCar.Find("rdoor_left");
        this.rdoor_right = this.meshCar.Find("rdoor_right");
        for (int i = 0; i < have_joint.Length; i++)
        {
            have_joint[i] = true;
        }
        // Every enabled Collider on this object and its children, gathered once here.
        this.car_colliders = this.transform.gameObject.GetComponentsInChildren<Collider>();
    }

    public virtual void OnCollisionEnter(Collision collision)
    {
        // Only the first contact decides which part is dented and which part may detach. A hit on
        // a collider without a MeshFilter dents nothing and detaches nothing.
        if (collision.contacts[0].thisCollider.GetComponent<MeshFilter>() != null)
        {
            this.mesh = collision.contacts[0].thisCollider.GetComponent<MeshFilter>().mesh;
            this.deformobj = collision.contacts[0].thisCollider.transform;
            // Each part's rest shape is taken at its first hit and kept, so maxDeform bounds the
            // whole dent and the part springs back to it whatever hits come later.
            if (!this.restShapes.TryGetValue(this.mesh, out this.permaVerts)) this.restShapes[this.mesh] = this.permaVerts = this.mesh.vertices;
            // minForce is compared against relative speed. With the default of 1, a hit at
            // relative speed 0.8 leaves the mesh alone.
            if (this.onCollision && collision.relativeVelocity.magnitude >= this.minForce)
            {
                this.sleep = false;
                Vector3[] vertices = this.mesh.vertices;
                // Contacts and the push are moved into the part's local space so they can be
                // compared directly with its vertices. deformRadius and maxDeform are therefore in
                // mesh units and scale with the part.
                this.tf = this.deformobj.worldToLocalMatrix;

                for (int i = 0; i < vertices.Length; i++)
                {
                    ContactPoint[] contacts = collision.contacts;
                    for (int j = 0; j < contacts.Length; j++)
                    {
                        this.point = this.tf.MultiplyPoint(contacts[j].point);
                        // A vertex within reach of several contacts is pushed once for each of
                        // them.
                        this.vec = this.tf.MultiplyVector(collision.relativeVelocity * this.UsedMass(collision));
                        if (Vector3.Distance(this.point, vertices[i]) < this.deformRadius)
                        {
                            // The push falls off linearly. With deformRadius 1 and multiplier 0.1,
                            // a vertex 0.5 away moves by vec * 0.5 / 1 * 0.1 = 0.05 * vec, a
                            // vertex at the contact moves by 0.1 * vec, and a vertex 1 away does
                            // not move.
                            vertices[i] += this.vec * (this.deformRadius - Vector3.Distance(this.point, vertices[i])) / this.deformRadius * this.multiplier;
                            if (this.maxDeform > 0 && Vector3.Distance(vertices[i], this.permaVerts[i]) > this.maxDeform)
                            {
                                // Pulls the vertex back onto a sphere of radius maxDeform around
                                // its rest position, keeping the direction of the dent.
                                vertices[i] = this.permaVerts[i] + (vertices[i] - this.permaVerts[i]).normalized * this.maxDeform;
                            }
                        }
                    }
                }
                // The edited copy must be assigned back before the mesh changes. Normals and
                // bounds are then rebuilt so lighting and culling match the new shape.
                this.mesh.vertices = vertices;
                this.mesh.RecalculateNormals();
                this.mesh.RecalculateBounds();
            }
            // && binds tighter than ||. fdoor_right detaches either when it is the hit part or on
            // any hit faster than 40 wherever it lands, and clearing have_joint[0] makes this
            // happen once. The next three blocks repeat this for rdoor_right (flag 1), fdoor_left
            // (2) and rdoor_left (3).
            if (collision.contacts[0].thisCollider.gameObject.name == "fdoor_right" && this.have_joint[0] || this.have_joint[0] && collision.relativeVelocity.magnitude > 40)
            {
                this.have_joint[0] = false;
                // Unparenting lets the new Rigidbody move the door on its own. The hinge then ties
                // it back to the car's Rigidbody.
                this.fdoor_right.parent = null;
                this.fdoor_right.gameObject.AddComponent(typeof(Rigidbody));
                this.fdoor_right.gameObject.AddComponent(typeof(HingeJoint));
                this.hj = this.fdoor_right.gameObject.GetComponent<HingeJoint>();
                this.hj.connectedBody = base.GetComponent<Rigidbody>();
                this.hj.anchor = new Vector3(168.7f, 1330.9f, -353.5f);
                this.hj.autoConfigureConnectedAnchor = true;
                this.hj.connectedAnchor = new Vector3(1.77f, 0.15f, -1.99f);
                this.hj.axis = new Vector3(0f, 0f, 1f);
                this.hj.useLimits = true;
                // JointLimits is a struct, so each change is made on a copy that is then written
                // back. Setting a field on hj.limits directly would not compile.
                JointLimits limits = this.hj.limits;
                limits.min = 0f;
                this.hj.limits = limits;
                limits = this.hj.limits;
                // fdoor_right and rdoor_right swing from 0 to 90 degrees about local Z. The
                // fdoor_left and rdoor_left blocks use -90 to 0, the mirrored direction.
                limits.max = 90f;
                this.hj.limits = limits;
                // When a force or torque beyond 5000 acts on the hinge, the physics engine breaks
                // it, and the door is left loose with its own Rigidbody.
                this.hj.breakForce = 5000f;
                this.hj.breakTorque = 5000f;
            }
            if (collision.contacts[0].thisCollider.gameObject.name == "rdoor_right" && this.have_joint[1] || this.have_joint[1] && collision.relativeVelocity.magnitude > 40)
            {
                this.have_joint[1] = false;
                this.rdoor_right.parent = null;
                this.rdoor_right.gameObject.AddComponent(typeof(Rigidbody));
                this.rdoor_right.gameObject.AddComponent(typeof(HingeJoint));
                this.hj = this.rdoor_right.gameObject.GetComponent<HingeJoint>();
                this.hj.connectedBody = base.GetComponent<Rigidbody>();
                this.hj.anchor = new Vector3(224f, 1097.8f, 481.19f);
                this.hj.autoConfigureConnectedAnchor = true;
                this.hj.connectedAnchor = new Vector3(1.83f, 0.07f, 0.1f);
                this.hj.axis = new Vector3(0f, 0f, 1f);
                this.hj.useLimits = true;
                JointLimits limits = this.hj.limits;
                limits.min = 0f;
                this.hj.limits = limits;
                limits = this.hj.limits;
                limits.max = 90f;
                this.hj.limits = limits;
                this.hj.breakForce = 5000f;
                this.hj.breakTorque = 5000f;
            }
            if (collision.contacts[0].thisCollider.gameObject.name == "fdoor_left" && this.have_joint[2] || this.have_joint[2] && collision.relativeVelocity.magnitude > 40)
            {
                this.have_joint[2] = false;
                this.fdoor_left.parent = null;
                this.fdoor_left.gameObject.AddComponent(typeof(Rigidbody));
                this.fdoor_left.gameObject.AddComponent(typeof(HingeJoint));
                this.hj = this.fdoor_left.gameObject.GetComponent<HingeJoint>();
                this.hj.connectedBody = base.GetComponent<Rigidbody>();
                this.hj.anchor = new Vector3(-241.7f, 1239.35f, 0f);
                this.hj.autoConfigureConnectedAnchor = true;
                this.hj.connectedAnchor = new Vector3(-1.85f, 0.46f, -1.98f);
                this.hj.axis = new Vector3(0f, 0f, 1f);
                this.hj.useLimits = true;
                JointLimits limits = this.hj.limits;
                limits.min = -90f;
                this.hj.limits = limits;
                limits = this.hj.limits;
                limits.max = 0f;
                this.hj.limits = limits;
                this.hj.breakForce = 5000f;
                this.hj.breakTorque = 5000f;
            }
            if (collision.contacts[0].thisCollider.gameObject.name == "rdoor_left" && this.have_joint[3] || this.have_joint[3] && collision.relativeVelocity.magnitude > 40)
            {
                this.have_joint[3] = false;
                this.rdoor_left.parent = null;
                this.rdoor_left.gameObject.AddComponent(typeof(Rigidbody));
                this.rdoor_left.gameObject.AddComponent(typeof(HingeJoint));
                this.hj = this.rdoor_left.gameObject.GetComponent<HingeJoint>();
                this.hj.connectedBody = base.GetComponent<Rigidbody>();
                this.hj.anchor = new Vector3(-192.18f, 1070.6f, -398f);
                this.hj.autoConfigureConnectedAnchor = true;
                this.hj.connectedAnchor = new Vector3(-1.82f, 0.17f, 0.13f);
                this.hj.axis = new Vector3(0f, 0f, 1f);
                this.hj.useLimits = true;
                JointLimits limits = this.hj.limits;
                limits.min = -90f;
                this.hj.limits = limits;
                limits = this.hj.limits;
                limits.max = 0f;
                this.hj.limits = limits;
                this.hj.breakForce = 5000f;
                this.hj.breakTorque = 5000f;
            }
            // kapot and bogaj detach only when they are the hit collider, with no speed trigger.
            // They use the hit collider's own transform and hinge about local X.
            if (collision.contacts[0].thisCollider.gameObject.name == "kapot" && this.have_joint[4])
            {
                this.have_joint[4] = false;
                collision.contacts[0].thisCollider.transform.parent = null;
                collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(Rigidbody));
                collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(HingeJoint));
                this.hj = collision.contacts[0].thisCollider.gameObject.GetComponent<HingeJoint>();
                this.hj.connectedBody = base.GetComponent<Rigidbody>();
                this.hj.anchor = new Vector3(0f, -1086f, 103.75f);
                this.hj.autoConfigureConnectedAnchor = true;
                this.hj.connectedAnchor = new Vector3(2.79f, 0.89f, -2.34f);
                this.hj.axis = new Vector3(1f, 0f, 0f);
                this.hj.useLimits = true;
                JointLimits limits = this.hj.limits;
                limits.min = 0f;
                this.hj.limits = limits;
                limits = this.hj.limits;
                limits.max = 90f;
                this.hj.limits = limits;
                this.hj.breakForce = 5000f;
                this.hj.breakTorque = 5000f;
            }
            if (collision.contacts[0].thisCollider.gameObject.name == "bogaj" && this.have_joint[5])
            {
                this.have_joint[5] = false;
                collision.contacts[0].thisCollider.transform.parent = null;
                collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(Rigidbody));
                collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(HingeJoint));
                this.hj = collision.contacts[0].thisCollider.gameObject.GetComponent<HingeJoint>();
                this.hj.connectedBody = base.GetComponent<Rigidbody>();
                this.hj.anchor = new Vector3(0f, 851.2f, 0f);
                this.hj.autoConfigureConnectedAnchor = true;
                this.hj.connectedAnchor = new Vector3(-0.02f, 0.84f, 2.91f);
                this.hj.axis = new Vector3(1f, 0f, 0f);
                this.hj.useLimits = true;
                JointLimits limits = this.hj.limits;
                // bogaj's limits run from -90 to 0, the reverse of kapot's.
                limits.min = -90f;
                this.hj.limits = limits;
                limits = this.hj.limits;
                limits.max = 0f;
                this.hj.limits = limits;
                this.hj.breakForce = 5000f;
                this.hj.breakTorque = 5000f;
            }
        }
    }

    public virtual void Update()
    {
        // This runs only after a hit clears sleep. A bounceBackSpeed of 0 turns spring-back off.
        if (!this.sleep && this.bounceBackSpeed > 0)
        {
            // Assume everything has settled. Any vertex still at least bounceBackSleepCap from
            // rest clears sleep again, so the next frame continues.
            this.sleep = true;
            // Every part dented so far springs back toward its own rest shape.
            foreach (var part in this.restShapes)
            {
                // mesh and permaVerts are scratch fields reused here. OnCollisionEnter sets them
                // again at its start, so the values left here do not carry into the next hit.
                this.mesh = part.Key;
                this.permaVerts = part.Value;
                Vector3[] vertices = this.mesh.vertices;
                for (int i = 0; i < vertices.Length; i++)
                {
                    // Each frame closes the fraction deltaTime * bounceBackSpeed of the gap. With
                    // speed 2 at 0.02 s per frame, a 1-unit dent shrinks to 0.96, then 0.9216,
                    // decaying geometrically.
                    vertices[i] += (this.permaVerts[i] - vertices[i]) * (Time.deltaTime * this.bounceBackSpeed);
                    if (Vector3.Distance(this.permaVerts[i], vertices[i]) >= this.bounceBackSleepCap)
                    {
                        this.sleep = false;
                    }
                }
                this.mesh.vertices = vertices;
                this.mesh.RecalculateNormals();
                this.mesh.RecalculateBounds();
            }
        }
    }

    /// <summary>
    /// Returns the larger mass when both bodies have a Rigidbody, the one mass that exists when
    /// only one does, and 1 when neither does. For example, a car of 1200 hit by a body of 800
    /// gives 1200, so a light object still dents the car by the car's mass.
    /// </summary>
    public virtual float UsedMass(Collision collision)
    {
        float result;
        if (collision.rigidbody)
        {
            if (base.GetComponent<Rigidbody>())
            {
                if (collision.rigidbody.mass <= base.GetComponent<Rigidbody>().mass)
                {
                    result = base.GetComponent<Rigidbody>().mass;
                }
                else
                {
                    result = collision.rigidbody.mass;
                }
            }
            else
            {
                result = collision.rigidbody.mass;
            }
        }
        else if (base.GetComponent<Rigidbody>())
        {
            result = base.GetComponent<Rigidbody>().mass;
        }
        else
        {
            result = 1f;
        }
        return result;
    }

    public float minForce;

    public float multiplier;

    public float deformRadius;

    /// <summary>
    /// Limits how far a vertex may move from its rest position; a value of 0 or less means no
    /// limit.
    /// </summary>
    public float maxDeform;

    public float bounceBackSpeed;

    /// <summary>
    /// A vertex closer than this to its rest position counts as settled when Update decides whether
    /// to sleep.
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

    private Mesh mesh;

    private Transform deformobj;

    /// <summary>
    /// Rest vertices of the part currently being dented or relaxed, taken from restShapes.
    /// </summary>
    private Vector3[] permaVerts;

    /// <summary>
    /// Rest vertex arrays keyed by each mesh that has been hit. Entries are never removed, so
    /// Update relaxes every part hit so far.
    /// </summary>
    private Dictionary<Mesh, Vector3[]> restShapes = new Dictionary<Mesh, Vector3[]>();

    /// <summary>
    /// True while no mesh needs relaxing. A qualifying hit sets it false, and Update sets it true
    /// once all vertices settle.
    /// </summary>
    private bool sleep;

    private HingeJoint hj;

    private Transform fdoor_left;

    private Transform fdoor_right;

    private Transform rdoor_left;

    private Transform rdoor_right;

    /// <summary>
    /// One flag per detachable part, true while the part is still attached: 0 fdoor_right, 1
    /// rdoor_right, 2 fdoor_left, 3 rdoor_left, 4 kapot, 5 bogaj.
    /// </summary>
    private bool[] have_joint;

    public Collider[] car_colliders;
}
