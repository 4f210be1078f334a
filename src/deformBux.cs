/*
 * Dents a car's part meshes on impact, eases them back over later frames, and turns four hinged
 * doors loose on a hit. Awake finds the two front doors under the "MeshCar" child and marks every
 * slot of have_joint as not yet released. OnCollisionEnter moves the hit mesh's vertices along the
 * relative velocity, scaled by UsedMass, and records the mesh's rest shape in restShapes. When a
 * door's release rule holds, it adds a Rigidbody and a HingeJoint with fixed anchors, axis and
 * limits. Update reads restShapes and the sleep flag that OnCollisionEnter clears to spring dented
 * meshes back.
 */
using UnityEngine;
using System.Collections.Generic;

 [System.Serializable]
public class deformBux : MonoBehaviour
{

    public float minForce = 1f; //Will deform if it gets pushed with harder instead.
    public float multiplier = 0.1f; //Lower it down unless your mesh will emplode.
    public float deformRadius = 1f; //Only vertices in radius get affected so you don't have to push the whole mesh inwards when you push it inwards.
    public float maxDeform; //How far a vertex can get from its original position.
    public float bounceBackSpeed; //Speed of bouncingback
    public float bounceBackSleepCap = 0.001f;

    public bool onCollision = true;
    public bool onCall = true;

    public bool updateCollider; //Not in use
    public bool updateColliderOnBounce; //Not in use

    /// <summary>
    /// Scratch state shared between calls: tf, point and vec are rebuilt per hit, and mesh and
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

    private Transform door_left;
    private Transform door_right;

    /// <summary>
    /// Slots 0, 1, 4 and 3 stand for left_door, right_door, zad_left_door and zad_right_door, and
    /// slot 2 is not read; a true entry means that door has not been released yet.
    /// </summary>
    private bool[] have_joint = new bool[5];

    public Collider[] car_colliders;


    public void Awake()
    {
        // Transform.Find returns null when no child has that name, so the car needs a MeshCar
        // child holding left_door and right_door.
        meshCar = transform.Find("MeshCar");

        door_left = meshCar.Find("left_door");
        door_right = meshCar.Find("right_door");

        for (int i = 0; i < have_joint.Length; i++)
            have_joint[i] = true;

        car_colliders = this.transform.gameObject.GetComponentsInChildren<Collider>();
    }
    



    public void OnCollisionEnter(Collision collision)
    {
        // Logs the first contact's collider on every collision, before any filtering.
        print(collision.contacts[0].thisCollider);
        // Acts only when the first contact lies on a collider whose object also has a MeshFilter;
        // on any other collider nothing more happens, not even a door release.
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
                // below.
                if (!(collision.relativeVelocity.magnitude < minForce))
                {
                    sleep = false;
                    Vector3[] vertices = mesh.vertices;
                    // Contacts and the push are in world space, so both are brought into the hit
                    // part's local space, where its vertices live.
                    tf = deformobj.worldToLocalMatrix;
                    for (int i = 0; i < vertices.Length; i++)
                    {//Whole mesh

                        foreach (ContactPoint point in collision.contacts)//Hit
                        {
                            this.point = tf.MultiplyPoint(point.point);
                            // The push is relative velocity times the larger mass and is the same
                            // for every contact; a speed of 4 with mass 3 gives length 12.
                            vec = tf.MultiplyVector(collision.relativeVelocity * UsedMass(collision));

                            if ((this.point - vertices[i]).magnitude < deformRadius)
                            {
                                // Linear falloff from full at the contact to zero at deformRadius:
                                // radius 2, a vertex 0.5 away, a push of 12 and multiplier 0.1
                                // move it 12 × 0.75 × 0.1 = 0.9.
                                vertices[i] += (vec) * (deformRadius - (this.point - vertices[i]).magnitude) / deformRadius * multiplier;
                                if (!(maxDeform <= 0))
                                    if ((vertices[i] - permaVerts[i]).magnitude > maxDeform) vertices[i] = permaVerts[i] + (vertices[i] - permaVerts[i]).normalized * maxDeform;
                            }




                        }

                    }
                    // Vertices are written back from the local array, then normals and bounds are
                    // recalculated so shading and culling follow the new shape.
                    mesh.vertices = vertices;
                    mesh.RecalculateNormals();
                    mesh.RecalculateBounds();//Recalculate bounds
                }

            }
            // The & binds tighter than ||, so the left door is released either when it is hit
            // itself or on any hit to the car with relative speed above 40. Because have_joint[0]
            // is in both halves, this happens at most once.
            if (collision.contacts[0].thisCollider.gameObject.name == "left_door" & have_joint[0]|| have_joint[0] & !(collision.relativeVelocity.magnitude <= 40))
            {
                have_joint[0] = false;

                // Unparenting frees the door from the car's transform; the HingeJoint then ties it
                // back to the car's Rigidbody with fixed anchor, axis and limits.
                door_left.parent = null;

                this.door_left.gameObject.AddComponent(typeof(Rigidbody));
                this.door_left.gameObject.AddComponent(typeof(HingeJoint));
                hj = this.door_left.gameObject.GetComponent<HingeJoint>();
                hj.connectedBody = this.GetComponent<Rigidbody>();
                hj.anchor = new Vector3(7.72f, 107.34f, -85.6f);
                hj.autoConfigureConnectedAnchor = true;
                hj.connectedAnchor = new Vector3(2.09f, 0.12f, -4.31f);
                hj.axis = new Vector3(0, 0, 1);
                hj.useLimits = true;
                // JointLimits is a struct, so each change goes onto a copy that is assigned back.
                JointLimits limits = hj.limits;
                limits.min = 0;
                hj.limits = limits;
                limits = hj.limits;
                limits.max = 90;
                hj.limits = limits;
                // Past these force and torque values the joint breaks and the door comes off
                // entirely.
                hj.breakForce = 5000f;
                hj.breakTorque = 5000f;
            }
            // Same rule as the left door, with slot 1; its limits run from -90 to 0, the negated
            // range of the left door's 0 to 90.
            if (collision.contacts[0].thisCollider.gameObject.name == "right_door" & have_joint[1]|| have_joint[1] & !(collision.relativeVelocity.magnitude <= 40))
            {
                have_joint[1] = false;

                door_right.parent = null;

                this.door_right.gameObject.AddComponent(typeof(Rigidbody));
                this.door_right.gameObject.AddComponent(typeof(HingeJoint));
                hj = this.door_right.gameObject.GetComponent<HingeJoint>();
                hj.connectedBody = this.GetComponent<Rigidbody>();
                hj.anchor = new Vector3(-4.25f, 106.95f, -90.6f);
                hj.autoConfigureConnectedAnchor = true;
                hj.connectedAnchor = new Vector3(-2.06f, 0.07f, -4.3f);
                hj.axis = new Vector3(0, 0, 1);
                hj.useLimits = true;
                JointLimits limits = hj.limits;
                limits.min = -90;
                hj.limits = limits;
                limits = hj.limits;
                limits.max = 0;
                hj.limits = limits;
                hj.breakForce = 5000f;
                hj.breakTorque = 5000f;
            }
            // zad_left_door is released only by a direct hit and is reached through the hit
            // collider's object, since Awake stores no reference to it.
            if (collision.contacts[0].thisCollider.gameObject.name == "zad_left_door" & have_joint[4])
            {
                have_joint[4] = false;

                collision.contacts[0].thisCollider.transform.parent = null;
                collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(Rigidbody));
                collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(HingeJoint));
                hj = collision.contacts[0].thisCollider.gameObject.GetComponent<HingeJoint>();
                hj.connectedBody = this.GetComponent<Rigidbody>();
                hj.anchor = new Vector3(65.76f, -6.56f, -77.1f);
                hj.autoConfigureConnectedAnchor = true;
                hj.connectedAnchor = new Vector3(1.62f, 0.27f, 4.84f);
                hj.axis = new Vector3(0, 0, 1);
                hj.useLimits = true;
                JointLimits limits = hj.limits;
                limits.min = 0;
                hj.limits = limits;
                limits = hj.limits;
                limits.max = 90;
                hj.limits = limits;
                hj.breakForce = 5000f;
                hj.breakTorque = 5000f;
            }
            // zad_right_door follows the zad_left_door rule with slot 3 and the -90 to 0 limit
            // range.
            if (collision.contacts[0].thisCollider.gameObject.name == "zad_right_door" & have_joint[3])
            {
                have_joint[3] = false;

                collision.contacts[0].thisCollider.transform.parent = null;
                collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(Rigidbody));
                collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(HingeJoint));
                hj = collision.contacts[0].thisCollider.gameObject.GetComponent<HingeJoint>();
                hj.connectedBody = this.GetComponent<Rigidbody>();
                hj.anchor = new Vector3(-78.18f, -10.3f, -34.7f);
                hj.autoConfigureConnectedAnchor = true;
                hj.connectedAnchor = new Vector3(-1.62f, 0.84f, 4.83f);
                hj.axis = new Vector3(0, 0, 1);
                hj.useLimits = true;
                JointLimits limits = hj.limits;
                limits.min = -90;
                hj.limits = limits;
                limits = hj.limits;
                limits.max = 0;
                hj.limits = limits;
                hj.breakForce = 5000f;
                hj.breakTorque = 5000f;
            }




        }
    }

    /// <summary>
    /// Runs only after a dent has cleared sleep and while bounceBackSpeed is positive; otherwise
    /// dents stay as they are.
    /// </summary>
    public void Update()
    {

        if (!sleep)
        {
            if (!(bounceBackSpeed <= 0))
            {
                // sleep is set true up front and cleared by any vertex still at least
                // bounceBackSleepCap from rest, so the pass repeats each frame until all parts
                // settle.
                sleep = true;
                // Every part dented so far springs back toward its own rest shape.
                foreach (var part in restShapes)
                {
                    mesh = part.Key;
                    permaVerts = part.Value;
                    Vector3[] vertices = mesh.vertices;
                    for (int i = 0; i < vertices.Length; i++)
                    {
                        // Each frame closes the fraction deltaTime × bounceBackSpeed of the gap:
                        // speed 5 at deltaTime 0.02 closes 10 percent, turning a gap of 0.2 into
                        // 0.18.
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
    /// body has a Rigidbody it returns that body's mass, and 1 when neither has one.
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
