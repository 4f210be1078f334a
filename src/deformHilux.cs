/*
 * Dents a vehicle's meshes on impact and breaks six named parts loose as hinged bodies. Awake
 * caches the four door transforms under MeshCar and arms one detach flag per part.
 * OnCollisionEnter takes the collider of the first contact, pushes that part's vertices along the
 * mass-weighted impact velocity, and on a direct hit or a fast one unparents a part and hinges it
 * to this object's Rigidbody. Dented parts keep their rest shapes in a dictionary, which maxDeform
 * measures against and which Update walks each frame while awake to pull vertices back. A denting
 * hit clears the sleep flag, and Update sets it again once every vertex has settled.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class deformHilux : MonoBehaviour
{
    /// <summary>
    /// Lowest relative speed that dents anything; slower hits still reach the detach checks below.
    /// </summary>
    public float minForce = 1.0f;
    public float multiplier = 0.1f;
    /// <summary>
    /// Local-space reach of a contact: a vertex at the contact gets the full push, falling linearly
    /// to none at this distance.
    /// </summary>
    public float deformRadius = 1.0f;
    /// <summary>
    /// Largest distance a vertex may end from its rest position; zero or less turns the clamp off.
    /// </summary>
    public float maxDeform = 0.0f;
    /// <summary>
    /// Fraction of the gap to rest closed per second of frame time; zero turns bounce back off.
    /// </summary>
    public float bounceBackSpeed = 0.0f;
    /// <summary>
    /// Distance from rest under which a vertex counts as settled for the sleep check.
    /// </summary>
    public float bounceBackSleepCap = 0.001f;

    /// <summary>
    /// Gates denting only; parts still detach when this is false.
    /// </summary>
    public bool onCollision = true;
    public bool onCall = true;

    public bool updateCollider = false;
    public bool updateColliderOnBounce = false;

    private Matrix4x4 tf;
    private Vector3 point, vec;
    private Transform meshCar;
    /// <summary>
    /// Shared with Update, which reassigns mesh and permaVerts while walking restShapes, so
    /// OnCollisionEnter sets both again before use.
    /// </summary>
    private Mesh mesh;
    private Transform deformobj;

    private Vector3[] permaVerts;
    private Dictionary<Mesh, Vector3[]> restShapes = new Dictionary<Mesh, Vector3[]>();

    /// <summary>
    /// True while no part needs bouncing back, so Update skips all work.
    /// </summary>
    private bool sleep = true;

    private HingeJoint hj;

    private Transform fdoor_left, fdoor_right, rdoor_left, rdoor_right;

    /// <summary>
    /// Indices 0 to 3 are the right front, right rear, left front and left rear doors, 4 is bogaj
    /// and 5 is kapot; each goes false on detach, so a part is hinged at most once.
    /// </summary>
    private bool[] have_joint = new bool[6];

    public Collider[] car_colliders;

    public virtual void Awake()
    {
        // Requires a child named MeshCar; if Find returns null the next line throws.
        meshCar = transform.Find("MeshCar");
        fdoor_left = meshCar.Find("fdoor_left");
        fdoor_right = meshCar.Find("fdoor_right");
        rdoor_left = meshCar.Find("rdoor_left");
        rdoor_right = meshCar.Find("rdoor_right");

        for (int i = 0; i < have_joint.Length; i++)
            have_joint[i] = true;

        car_colliders = transform.gameObject.GetComponentsInChildren<Collider>();
    }

    public virtual void OnCollisionEnter(Collision collision)
    {
        // Both denting and every detach check below sit inside this test, so a hit on a collider
        // without a MeshFilter changes nothing.
        if (collision.contacts[0].thisCollider.GetComponent<MeshFilter>() != null)
        {
            mesh = collision.contacts[0].thisCollider.GetComponent<MeshFilter>().mesh;
            deformobj = collision.contacts[0].thisCollider.transform;
            // Each part's rest shape is taken at its first hit and kept, so maxDeform bounds the
            // whole dent and the part springs back to it whatever hits come later.
            if (!restShapes.TryGetValue(mesh, out permaVerts)) restShapes[mesh] = permaVerts = mesh.vertices;

            if (onCollision == true && collision.relativeVelocity.magnitude >= minForce)
            {
                sleep = false;
                Vector3[] verts = mesh.vertices;
                // Contact points and velocity are in world space; moving them into the hit part's
                // local space matches the vertex coordinates.
                tf = deformobj.worldToLocalMatrix;

                // Deform the mesh 
                for (int i = 0; i < verts.Length; i++)
                {
                    // Each contact adds its own push, so a hit with several contacts moves a
                    // vertex further.
                    foreach (ContactPoint contactPoint in collision.contacts)
                    {
                        point = tf.MultiplyPoint(contactPoint.point);
                        vec = tf.MultiplyVector(collision.relativeVelocity * UsedMass(collision));
                        if ((point - verts[i]).magnitude < deformRadius)
                        {
                            // With deformRadius 1 and a vertex 0.25 from the contact, the falloff
                            // is (1 - 0.25) / 1 = 0.75, so with multiplier 0.1 it moves by 0.075
                            // times vec.
                            verts[i] += vec * ((deformRadius - (point - verts[i]).magnitude) / deformRadius) * multiplier;
                            // With maxDeform 0.2, a vertex ending 0.5 from rest is pulled back
                            // along the same direction to exactly 0.2.
                            if (maxDeform > 0)
                                if ((verts[i] - permaVerts[i]).magnitude > maxDeform)
                                    verts[i] = permaVerts[i] + (verts[i] - permaVerts[i]).normalized * maxDeform;
                        }
                    }
                }

                // Update the mesh
                mesh.vertices = verts;
                // Normals and bounds follow the new vertices so lighting and culling match the
                // dent.
                mesh.RecalculateNormals();
                mesh.RecalculateBounds();
            }

        // Because && binds tighter than ||, this fires on a direct hit on the part or on any hit
        // faster than 40, so one fast hit on any mesh part can free all four doors at once.
        if ((collision.contacts[0].thisCollider.gameObject.name == "fdoor_right" && have_joint[0]) || have_joint[0] && collision.relativeVelocity.magnitude > 40) {
            have_joint[0] = false;
            fdoor_right.parent = null;
            fdoor_right.gameObject.AddComponent(typeof(Rigidbody));            
            fdoor_right.gameObject.AddComponent(typeof(HingeJoint));
            hj = fdoor_right.gameObject.GetComponent<HingeJoint>();
            hj.connectedBody = GetComponent<Rigidbody>();
            hj.anchor = new Vector3( 0.75f, 0.04f, 0);
            hj.autoConfigureConnectedAnchor = true;
            hj.connectedAnchor = new Vector3(-1.02f, 0.72f, -1.52f);
            hj.axis = new Vector3(0, 0, 1);
            hj.useLimits = true;
            // JointLimits is a struct, so each change is made on a copy and assigned back.
            JointLimits limits = hj.limits;
            limits.min = -90;
            hj.limits = limits;
            limits = hj.limits;
            limits.max = 0;
            hj.limits = limits;
            // Past this force or torque the joint breaks and the part moves freely.
            hj.breakForce = 5000;
            hj.breakTorque = 5000;
        }
        if ((collision.contacts[0].thisCollider.gameObject.name == "rdoor_right" && have_joint[1]) || have_joint[1] && collision.relativeVelocity.magnitude > 40) {
            have_joint[1] = false;            
            rdoor_right.parent = null;
            rdoor_right.gameObject.AddComponent(typeof(Rigidbody));
            rdoor_right.gameObject.AddComponent(typeof(HingeJoint));
            hj = rdoor_right.gameObject.GetComponent<HingeJoint>();
            hj.connectedBody = GetComponent<Rigidbody>();
            hj.anchor = new Vector3(0.6f, 0.09f, 0);
            hj.autoConfigureConnectedAnchor = true;
            hj.connectedAnchor = new Vector3(-1.06f, 0.79f, 0.09f);
            hj.axis = new Vector3(0, 0, 1);
            hj.useLimits = true;
            JointLimits limits = hj.limits;
            limits.min = -90;
            hj.limits = limits;
            limits = hj.limits;
            limits.max = 0;
            hj.limits = limits;
            hj.breakForce = 5000;
            hj.breakTorque = 5000;
        }
        // Left doors mirror the right ones: positions on the other side and limits of 0 to 90
        // instead of -90 to 0.
        if ((collision.contacts[0].thisCollider.gameObject.name == "fdoor_left" && have_joint[2]) || have_joint[2] && collision.relativeVelocity.magnitude > 40) {
            have_joint[2] = false;            
            fdoor_left.parent = null;
            fdoor_left.gameObject.AddComponent(typeof(Rigidbody));
            fdoor_left.gameObject.AddComponent(typeof(HingeJoint));
            hj = fdoor_left.gameObject.GetComponent<HingeJoint>();
            hj.connectedBody = GetComponent<Rigidbody>();
            hj.anchor = new Vector3(0.75f, -0.04f, 0);
            hj.autoConfigureConnectedAnchor = true;
            hj.connectedAnchor = new Vector3(1.16f, 0.73f, -1.53f);
            hj.axis = new Vector3(0, 0, 1);
            hj.useLimits = true;
            JointLimits limits = hj.limits;
            limits.min = 0;
            hj.limits = limits;
            limits = hj.limits;
            limits.max = 90;
            hj.limits = limits;
            hj.breakForce = 5000;
            hj.breakTorque = 5000;
        }
        if ((collision.contacts[0].thisCollider.gameObject.name == "rdoor_left" && have_joint[3]) || have_joint[3] && collision.relativeVelocity.magnitude > 40) {
            have_joint[3] = false;  
            rdoor_left.parent = null;
            rdoor_left.gameObject.AddComponent(typeof(Rigidbody));
            rdoor_left.gameObject.AddComponent(typeof(HingeJoint));
            hj = rdoor_left.gameObject.GetComponent<HingeJoint>();
            hj.connectedBody = GetComponent<Rigidbody>();
            hj.anchor = new Vector3(0.61f, -0.08f, 0);
            hj.autoConfigureConnectedAnchor = true;
            hj.connectedAnchor = new Vector3(1.2f, 0.8f, -0.13f);
            hj.axis = new Vector3(0, 0, 1);
            hj.useLimits = true;
            JointLimits limits = hj.limits;
            limits.min = 0;
            hj.limits = limits;
            limits = hj.limits;
            limits.max = 90;
            hj.limits = limits;
            hj.breakForce = 5000;
            hj.breakTorque = 5000;
        }
        // This part and the next detach only on a direct hit, never from speed alone, and act on
        // the contact's collider instead of a cached transform.
        if ((collision.contacts[0].thisCollider.gameObject.name == "bogaj" && have_joint[4])) {
            have_joint[4] = false;            
            collision.contacts[0].thisCollider.transform.parent = null;
            collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(Rigidbody));
            collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(HingeJoint));
            hj = collision.contacts[0].thisCollider.gameObject.GetComponent<HingeJoint>();
            hj.connectedBody = GetComponent<Rigidbody>();
            hj.anchor = new Vector3(0, 0, -0.28f);
            hj.autoConfigureConnectedAnchor = true;
            hj.connectedAnchor = new Vector3(0.06f, 0.43f, 3.15f);
            // Hinged about the vertical axis, unlike the doors' local z axis.
            hj.axis = new Vector3(0, 1, 0);
            hj.useLimits = true;
            JointLimits limits = hj.limits;
            limits.min = -90;
            hj.limits = limits;
            limits = hj.limits;
            limits.max = 0;
            hj.limits = limits;
            hj.breakForce = 5000;
            hj.breakTorque = 5000;
        }
        if ((collision.contacts[0].thisCollider.gameObject.name == "kapot" && have_joint[5])) {
            have_joint[5] = false;            
            collision.contacts[0].thisCollider.transform.parent = null;
            collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(Rigidbody));
            collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(HingeJoint));
            hj = collision.contacts[0].thisCollider.gameObject.GetComponent<HingeJoint>();
            hj.connectedBody = GetComponent<Rigidbody>();
            hj.anchor = new Vector3(-0.8f, 0, 0.1f);
            hj.autoConfigureConnectedAnchor = true;
            hj.connectedAnchor = new Vector3(0.06f, 0.97f, -1.71f);
            hj.axis = new Vector3(0, 1, 0);
            hj.useLimits = true;
            JointLimits limits = hj.limits;
            limits.min = -90;
            hj.limits = limits;
            limits = hj.limits;
            limits.max = 0;
            hj.limits = limits;
            hj.breakForce = 5000;
            hj.breakTorque = 5000;
        }
    }
    }

    /// <summary>
    /// Runs only after a denting hit and only while bounceBackSpeed is above zero; with a zero
    /// speed sleep stays false but nothing moves.
    /// </summary>
    public virtual void Update()
    {
        // Bounce the mesh back
        if (!sleep && bounceBackSpeed > 0)
        {
            // Stays asleep unless at least one vertex is still at least bounceBackSleepCap from
            // rest.
            sleep = true;
            // Every part dented so far springs back toward its own rest shape.
            foreach (var part in restShapes)
            {
                // Leaves mesh and permaVerts pointing at the last part walked.
                mesh = part.Key;
                permaVerts = part.Value;
                Vector3[] verts = mesh.vertices;
                for (int i = 0; i < verts.Length; i++)
                {
                    // With bounceBackSpeed 2 and a 0.02 second frame, each vertex closes 4% of its
                    // remaining gap, so it nears rest gradually and never jumps there.
                    verts[i] += (permaVerts[i] - verts[i]) * (Time.deltaTime * bounceBackSpeed);
                    if ((permaVerts[i] - verts[i]).magnitude >= bounceBackSleepCap)
                        sleep = false;
                }
                mesh.vertices = verts;
                mesh.RecalculateNormals();
                mesh.RecalculateBounds();
            }
        }
    }       

    /// <summary>
    /// Mass that scales the push: the larger of the two bodies' masses, whichever exists if only
    /// one does, and 1 if neither has a Rigidbody. With 1500 here and 800 on the other body it
    /// returns 1500; on a tie it returns this body's mass.
    /// </summary>
    public virtual float UsedMass(Collision collision)
    {
        if (!collision.rigidbody)
        {
            if (!GetComponent<Rigidbody>())
                return 1;
            else
                return GetComponent<Rigidbody>().mass;
        }
        else
        {
            if (!GetComponent<Rigidbody>())
                return collision.rigidbody.mass;
            else
                if (collision.rigidbody.mass <= GetComponent<Rigidbody>().mass)
                    return GetComponent<Rigidbody>().mass;
                else
                    return collision.rigidbody.mass;
        }
    }
}
