/// <summary>
/// Dents the car's meshes where they are struck, lets them spring back over time, and tears named
/// parts loose onto hinges. OnCollisionEnter takes the mesh of the hit collider and records its
/// rest shape in restShapes on the first hit. It then pushes vertices near each contact along the
/// impact and may detach doors and other parts. While sleep is false, Update walks restShapes each
/// frame and eases every recorded mesh back toward its rest shape. UsedMass scales the push by the
/// heavier body's mass, and Awake must run first because it finds the door transforms and arms the
/// have_joint flags that the detach steps read and clear.
/// </summary>
[System.Serializable]
public class deformNitro : UnityEngine.MonoBehaviour
{
    // The minimum force required to damage some vertices in a contact.
    // Add a bit to compensate for "bouncy" meshes.
    public float minForce = 1F;

    // This is the multiplier for vertice damage. Force of 1 will move the vertice .1 away from the contact.
    public float multiplier = .1F;

    // The deform radius multiplier.
    public float deformRadius = 1;

    // How far the deform can go from the collider's heart.  Better for scraping constantly against walls!
    public float maxDeform;

    // Speed at which the vertices will return to normal.
    // Be safe and not extreme when editing with this! (.1 or so is a healthy upper limit)
    public float bounceBackSpeed;

    // In-case there is floating point rounding glitches, set this to change where the vertices will "cap off" sleeping when it is repairing itself.
    public float bounceBackSleepCap = 1e-3F;

    // Will deform on collisions if true.
    public bool onCollision = true;

    public bool onCall = true;

    public bool updateCollider;

    public bool updateColliderOnBounce;

    /// <summary>
    /// These are scratch values for the deform loop: tf maps world space into the hit part's local
    /// space, and point and vec are each contact's position and push in that space, rewritten
    /// before every use.
    /// </summary>
    private UnityEngine.Matrix4x4 tf;

    private UnityEngine.Vector3 point;

    private UnityEngine.Vector3 vec;

    /// <summary>
    /// This is the mesh of the collider hit most recently, or of the part Update is restoring.
    /// </summary>
    private UnityEngine.Mesh mesh;
    /// <summary>
    /// This is the transform of the collider hit most recently; its worldToLocalMatrix becomes tf,
    /// so contact points line up with the mesh's local vertices.
    /// </summary>
    private UnityEngine.Transform deformobj;
    /// <summary>
    /// These are that mesh's rest positions, read before its first dent. Bounce-back moves toward
    /// them, and maxDeform measures from them.
    /// </summary>
    private UnityEngine.Vector3[] permaVerts;
    /// <summary>
    /// This holds the rest shape of every mesh hit so far, keyed by mesh instance. A part is
    /// recorded even when the hit is too weak to dent it, and Update walks every entry.
    /// </summary>
    private System.Collections.Generic.Dictionary<UnityEngine.Mesh, UnityEngine.Vector3[]> restShapes = new System.Collections.Generic.Dictionary<UnityEngine.Mesh, UnityEngine.Vector3[]>();

    /// <summary>
    /// This is true while nothing needs restoring. A dent clears it, and Update sets it again only
    /// after a frame in which every vertex of every recorded mesh ends within bounceBackSleepCap of
    /// rest.
    /// </summary>
    private bool sleep = true;
    /// <summary>
    /// There is one flag per detachable part, indexed 0 fdoor_right, 1 rdoor_right, 2 fdoor_left, 3
    /// rdoor_left, 4 bogaj, 5 kapot. Awake sets them true, and each is cleared when its part is
    /// torn loose, so no part is given a second Rigidbody or joint.
    /// </summary>
    private bool[] have_joint = new bool[6];

    /// <summary>
    /// This is the joint being configured; it is reassigned for each part detached, so only the
    /// last one stays referenced here.
    /// </summary>
    private UnityEngine.HingeJoint hj;
    private UnityEngine.Transform fdoor_left;
    private UnityEngine.Transform fdoor_right;
    private UnityEngine.Transform rdoor_left;
    private UnityEngine.Transform rdoor_right;
    private UnityEngine.Transform meshCar;
    /// <summary>
    /// Every collider on the car and on its children, gathered once in Awake.
    /// </summary>
    public UnityEngine.Collider[] car_colliders;

    /// <summary>
    /// The car needs a direct child named MeshCar, because all four door lookups are made on it by
    /// name.
    /// </summary>
    public virtual void Awake()
    {
        this.meshCar = this.transform.Find("MeshCar");
        this.fdoor_left = this.meshCar.Find("fdoor_left");
        this.fdoor_right = this.meshCar.Find("fdoor_right");
        this.rdoor_left = this.meshCar.Find("rdoor_left");
        this.rdoor_right = this.meshCar.Find("rdoor_right");
        for (int i = 0; i < this.have_joint.Length; ++i)
        {
            this.have_joint[i] = true;
        }
        this.car_colliders = this.transform.gameObject.GetComponentsInChildren<UnityEngine.Collider>();
    }

    /// <summary>
    /// This runs for each new collision with the car. Only the first contact's collider decides
    /// which mesh is dented and which named part may detach, and nothing at all happens when that
    /// collider has no MeshFilter.
    /// </summary>
    public virtual void OnCollisionEnter(UnityEngine.Collision collision)
    {
        if (collision.contacts[0].thisCollider.GetComponent<UnityEngine.MeshFilter>() != null)
        {
            // MeshFilter.mesh gives this part its own mesh instance, so later hits return the same
            // key for restShapes and the edits do not reach the shared asset.
            this.mesh = collision.contacts[0].thisCollider.GetComponent<UnityEngine.MeshFilter>().mesh;
            this.deformobj = collision.contacts[0].thisCollider.transform;
            // Each part's rest shape is taken at its first hit and kept, so maxDeform bounds the
            // whole dent and the part springs back to it whatever hits come later.
            if (!this.restShapes.TryGetValue(this.mesh, out this.permaVerts)) this.restShapes[this.mesh] = this.permaVerts = this.mesh.vertices;
            if (this.onCollision)
            {
                // The threshold compares relative speed, not force: with minForce 1, a hit at 1.0
                // dents and one at 0.99 does not.
                if (!(collision.relativeVelocity.magnitude < this.minForce))
                {
                    this.sleep = false;
                    // Mesh.vertices returns a copy, so the edits build up in this array and reach
                    // the mesh only when it is assigned back after the loops.
                    UnityEngine.Vector3[] workingVerts = this.mesh.vertices;
                    this.tf = this.deformobj.worldToLocalMatrix;
                    int i = 0;
                    // Every vertex is tested against every contact, so a vertex near several
                    // contacts is pushed once per contact, each time measured from where the
                    // previous push left it.
                    while (i < workingVerts.Length)
                    {
                        int j = 0;
                        UnityEngine.ContactPoint[] contacts = collision.contacts;
                        int contactCount = contacts.Length;
                        while (j < contactCount)
                        {
                            UnityEngine.ContactPoint contact = contacts[j];
                            this.point = this.tf.MultiplyPoint(contact.point);
                            // The push is the relative velocity times the mass from UsedMass,
                            // turned into local space; it has the same value for every vertex and
                            // contact of this hit.
                            this.vec = this.tf.MultiplyVector(collision.relativeVelocity * this.UsedMass(collision));
                            // Only vertices strictly inside deformRadius of the contact move.
                            if (!((this.point - workingVerts[i]).magnitude >= this.deformRadius))
                            {
                                // The falloff is linear. With deformRadius 1, a vertex 0.25 from
                                // the contact, relative speed 10, mass 2 and multiplier 0.1, the
                                // vertex moves 10*2*0.75*0.1 = 1.5 units along the impact
                                // direction.
                                workingVerts[i] = workingVerts[i] + this.vec * (this.deformRadius - (this.point - workingVerts[i]).magnitude) / this.deformRadius * this.multiplier;
                                // A maxDeform of zero or less turns the clamp off.
                                if (!(this.maxDeform <= 0))
                                {
                                    if (!((workingVerts[i] - this.permaVerts[i]).magnitude <= this.maxDeform))
                                    {
                                        // Past the limit, the vertex is pulled back onto a sphere
                                        // of radius maxDeform around its rest position and keeps
                                        // its direction: a vertex 1.5 away with maxDeform 0.5 ends
                                        // up 0.5 away.
                                        workingVerts[i] = this.permaVerts[i] + (workingVerts[i] - this.permaVerts[i]).normalized * this.maxDeform;
                                    }
                                }
                            }
                            j++;
                        }
                        i++;
                    }
                    this.mesh.vertices = workingVerts;
                    // Normals and bounds are rebuilt so that lighting and culling follow the new
                    // shape.
                    this.mesh.RecalculateNormals();
                    this.mesh.RecalculateBounds();
                }
            }
            // A door comes loose when its own collider is hit, or when any hit on a mesh part has
            // a relative speed above 40. One hard crash can therefore free all four doors at once,
            // and the flag keeps each door from being detached twice.
            if ((collision.contacts[0].thisCollider.gameObject.name == "fdoor_right" && this.have_joint[0]) || (this.have_joint[0] && !(collision.relativeVelocity.magnitude <= 40)))
            {
                this.have_joint[0] = false;
                // Unparenting lets the new Rigidbody move the door on its own rather than along
                // with the car.
                this.fdoor_right.transform.parent = null;
                this.fdoor_right.gameObject.AddComponent(typeof(UnityEngine.Rigidbody));
                this.fdoor_right.gameObject.AddComponent(typeof(UnityEngine.HingeJoint));
                this.hj = this.fdoor_right.gameObject.GetComponent<UnityEngine.HingeJoint>();
                // The hinge ties the door to the car's own Rigidbody, and the anchor is given in
                // the door's local space.
                this.hj.connectedBody = this.GetComponent<UnityEngine.Rigidbody>();
                this.hj.anchor = new UnityEngine.Vector3(-0.09f, -1.19f, -0.51f);
                this.hj.autoConfigureConnectedAnchor = true;
                this.hj.connectedAnchor = new UnityEngine.Vector3(-1.57f, -0.1f, 1.95f);
                this.hj.axis = new UnityEngine.Vector3(0f, 0f, 1f);
                this.hj.useLimits = true;
                {UnityEngine.JointLimits limits = this.hj.limits; limits.min = 0; this.hj.limits = limits;}{UnityEngine.JointLimits limits = this.hj.limits; limits.max = 90; this.hj.limits = limits;}
                // Beyond 5000 of force or torque the hinge breaks and the door falls free.
                this.hj.breakForce = 5000f;
                this.hj.breakTorque = 5000f;
            }
            if ((collision.contacts[0].thisCollider.gameObject.name == "rdoor_right" && this.have_joint[1]) || (this.have_joint[1] && !(collision.relativeVelocity.magnitude <= 40)))
            {
                this.have_joint[1] = false;
                this.rdoor_right.transform.parent = null;
                this.rdoor_right.gameObject.AddComponent(typeof(UnityEngine.Rigidbody));
                this.rdoor_right.gameObject.AddComponent(typeof(UnityEngine.HingeJoint));
                this.hj = this.rdoor_right.gameObject.GetComponent<UnityEngine.HingeJoint>();
                this.hj.connectedBody = this.GetComponent<UnityEngine.Rigidbody>();
                this.hj.anchor = new UnityEngine.Vector3(-0.16f, -1.45f, -0.98f);
                this.hj.autoConfigureConnectedAnchor = true;
                this.hj.connectedAnchor = new UnityEngine.Vector3(-1.57f, 0.03f, -0.14f);
                this.hj.axis = new UnityEngine.Vector3(0f, 0f, 1f);
                this.hj.useLimits = true;
                {UnityEngine.JointLimits limits = this.hj.limits; limits.min = 0; this.hj.limits = limits;}{UnityEngine.JointLimits limits = this.hj.limits; limits.max = 90; this.hj.limits = limits;}
                this.hj.breakForce = 5000f;
                this.hj.breakTorque = 5000f;
            }
            if ((collision.contacts[0].thisCollider.gameObject.name == "fdoor_left" && this.have_joint[2]) || (this.have_joint[2] && !(collision.relativeVelocity.magnitude <= 40)))
            {
                this.have_joint[2] = false;
                this.fdoor_left.transform.parent = null;
                this.fdoor_left.gameObject.AddComponent(typeof(UnityEngine.Rigidbody));
                this.fdoor_left.gameObject.AddComponent(typeof(UnityEngine.HingeJoint));
                this.hj = this.fdoor_left.gameObject.GetComponent<UnityEngine.HingeJoint>();
                this.hj.connectedBody = this.GetComponent<UnityEngine.Rigidbody>();
                this.hj.anchor = new UnityEngine.Vector3(0.11f, -1.17f, -0.42f);
                this.hj.autoConfigureConnectedAnchor = true;
                this.hj.connectedAnchor = new UnityEngine.Vector3(1.47f, 0f, 1.93f);
                this.hj.axis = new UnityEngine.Vector3(0f, 0f, 1f);
                // The left doors use the same hinge axis as the right ones, but with limits of -90
                // to 0, so they open the other way.
                this.hj.useLimits = true;
                {UnityEngine.JointLimits limits = this.hj.limits; limits.min = -90; this.hj.limits = limits;}{UnityEngine.JointLimits limits = this.hj.limits; limits.max = 0; this.hj.limits = limits;}
                this.hj.breakForce = 5000f;
                this.hj.breakTorque = 5000f;
            }
            if ((collision.contacts[0].thisCollider.gameObject.name == "rdoor_left" && this.have_joint[3]) || (this.have_joint[3] && !(collision.relativeVelocity.magnitude <= 40)))
            {
                this.have_joint[3] = false;
                this.rdoor_left.transform.parent = null;
                this.rdoor_left.gameObject.AddComponent(typeof(UnityEngine.Rigidbody));
                this.rdoor_left.gameObject.AddComponent(typeof(UnityEngine.HingeJoint));
                this.hj = this.rdoor_left.gameObject.GetComponent<UnityEngine.HingeJoint>();
                this.hj.connectedBody = this.GetComponent<UnityEngine.Rigidbody>();
                this.hj.anchor = new UnityEngine.Vector3(0.15f, -1.44f, -0.88f);
                this.hj.autoConfigureConnectedAnchor = true;
                this.hj.connectedAnchor = new UnityEngine.Vector3(1.44f, 0.13f, -0.16f);
                this.hj.axis = new UnityEngine.Vector3(0f, 0f, 1f);
                this.hj.useLimits = true;
                {UnityEngine.JointLimits limits = this.hj.limits; limits.min = -90; this.hj.limits = limits;}{UnityEngine.JointLimits limits = this.hj.limits; limits.max = 0; this.hj.limits = limits;}
                this.hj.breakForce = 5000f;
                this.hj.breakTorque = 5000f;
            }
            // bogaj and kapot come off only when their own collider is hit, with no speed trigger,
            // and they act on the hit collider's transform rather than on a field found in Awake.
            if ((collision.contacts[0].thisCollider.gameObject.name == "bogaj" && this.have_joint[4]))
            {
                this.have_joint[4] = false;
                ((UnityEngine.Component)collision.contacts[0].thisCollider).transform.parent = null;
                ((UnityEngine.Component)collision.contacts[0].thisCollider).gameObject.AddComponent(typeof(UnityEngine.Rigidbody));
                ((UnityEngine.Component)collision.contacts[0].thisCollider).gameObject.AddComponent(typeof(UnityEngine.HingeJoint));
                this.hj = ((UnityEngine.Component)collision.contacts[0].thisCollider).gameObject.GetComponent<UnityEngine.HingeJoint>();
                this.hj.connectedBody = this.GetComponent<UnityEngine.Rigidbody>();
                this.hj.anchor = new UnityEngine.Vector3(-0.09f, -0.24f, 0.7f);
                this.hj.autoConfigureConnectedAnchor = true;
                this.hj.connectedAnchor = new UnityEngine.Vector3(-0.15f, 1.59f, -3.36f);
                // This hinge turns about the local x axis, where the door hinges use z.
                this.hj.axis = new UnityEngine.Vector3(1f, 0f, 0f);
                this.hj.useLimits = true;
                {UnityEngine.JointLimits limits = this.hj.limits; limits.min = 0; this.hj.limits = limits;}{UnityEngine.JointLimits limits = this.hj.limits; limits.max = 90; this.hj.limits = limits;}
                this.hj.breakForce = 5000f;
                this.hj.breakTorque = 5000f;
            }
            if ((collision.contacts[0].thisCollider.gameObject.name == "kapot" && this.have_joint[5]))
            {
                this.have_joint[5] = false;
                ((UnityEngine.Component)collision.contacts[0].thisCollider).transform.parent = null;
                ((UnityEngine.Component)collision.contacts[0].thisCollider).gameObject.AddComponent(typeof(UnityEngine.Rigidbody));
                ((UnityEngine.Component)collision.contacts[0].thisCollider).gameObject.AddComponent(typeof(UnityEngine.HingeJoint));
                this.hj = ((UnityEngine.Component)collision.contacts[0].thisCollider).gameObject.GetComponent<UnityEngine.HingeJoint>();
                this.hj.connectedBody = this.GetComponent<UnityEngine.Rigidbody>();
                this.hj.anchor = new UnityEngine.Vector3(0f, 1.11f, 0.12f);
                this.hj.autoConfigureConnectedAnchor = true;
                this.hj.connectedAnchor = new UnityEngine.Vector3(-0.05f, 0.76f, 1.95f);
                this.hj.axis = new UnityEngine.Vector3(1f, 0f, 0f);
                this.hj.useLimits = true;
                {UnityEngine.JointLimits limits = this.hj.limits; limits.min = -90; this.hj.limits = limits;}{UnityEngine.JointLimits limits = this.hj.limits; limits.max = 0; this.hj.limits = limits;}
                this.hj.breakForce = 5000f;
                this.hj.breakTorque = 5000f;
            }
        }
    }

    /// <summary>
    /// Each frame, every vertex is moved a fraction deltaTime times bounceBackSpeed of its
    /// remaining gap. With deltaTime 0.02 and speed 0.1, a gap of 1 shrinks to 0.998, so the return
    /// slows as it nears rest.
    /// </summary>
    public virtual void Update()
    {
        if (!(this.sleep))
        {
            // With bounceBackSpeed zero or less, dents stay put and sleep remains false.
            if (!(this.bounceBackSpeed <= 0))
            {
                // The meshes are taken to be at rest until some vertex is found still at least
                // bounceBackSleepCap away from its rest position.
                this.sleep = true;
                // Every part dented so far springs back toward its own rest shape.
                foreach (var part in this.restShapes)
                {
                    // mesh and permaVerts are repointed at each part in turn, so after the loop
                    // they hold the last entry, not the part hit last.
                    this.mesh = part.Key;
                    this.permaVerts = part.Value;
                    UnityEngine.Vector3[] verts = this.mesh.vertices;
                    int i = 0;
                    while (i < verts.Length)
                    {
                        verts[i] += (this.permaVerts[i] - verts[i]) * (UnityEngine.Time.deltaTime * this.bounceBackSpeed);
                        if (!((this.permaVerts[i] - verts[i]).magnitude < this.bounceBackSleepCap))
                        {
                            this.sleep = false;
                        }
                        i++;
                    }
                    // Every recorded mesh is written back and rebuilt each frame while awake,
                    // including one that has already settled.
                    this.mesh.vertices = verts;
                    this.mesh.RecalculateNormals();
                    this.mesh.RecalculateBounds();
                }
            }
        }
    }

    /// <summary>
    /// Chooses the mass for the push. When both bodies have a Rigidbody it takes the heavier mass,
    /// when only one does it takes that one's mass, and when neither does it returns 1; a 1500 body
    /// striking a 1200 car gives 1500.
    /// </summary>
    public virtual float UsedMass(UnityEngine.Collision collision)
    {
        // A UnityEngine.Object tests false when it is null or destroyed.
        if (!collision.rigidbody)
        {
            if (!this.GetComponent<UnityEngine.Rigidbody>())
            {
                return 1;
            }
            else
            {
                return this.GetComponent<UnityEngine.Rigidbody>().mass;
            }
        }
        else
        {
            if (!this.GetComponent<UnityEngine.Rigidbody>())
            {
                return collision.rigidbody.mass;
            }
            else
            {
                if (collision.rigidbody.mass > this.GetComponent<UnityEngine.Rigidbody>().mass)
                {
                    return collision.rigidbody.mass;
                }
                else
                {
                    return this.GetComponent<UnityEngine.Rigidbody>().mass;
                }
            }
        }
    }
}
