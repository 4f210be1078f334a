/// <summary>
/// Dents the car's meshes at each contact, eases them back toward their first recorded shape, and
/// frees doors and the kapot onto hinged Rigidbodies. On each collision, OnCollisionEnter records
/// the hit mesh's rest shape once, pushes nearby vertices along the impact scaled by UsedMass, then
/// checks the five have_joint flags. Update keeps restoring every mesh in restShapes until all
/// vertices lie within bounceBackSleepCap of rest. Awake must run first to find the two door
/// transforms and arm the flags.
/// </summary>
[System.Serializable]
public class deformPirojok : UnityEngine.MonoBehaviour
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
    /// These are working values for the deform loop; each is recomputed before it is read.
    /// </summary>
    private UnityEngine.Matrix4x4 tf;

    private UnityEngine.Vector3 point;

    private UnityEngine.Vector3 vec;

    /// <summary>
    /// This is the mesh of the collider hit most recently, or of the part Update is restoring.
    /// </summary>
    private UnityEngine.Mesh mesh;
    /// <summary>
    /// Transform of the part hit last, used for its world-to-local matrix.
    /// </summary>
    private UnityEngine.Transform deformobj;
    /// <summary>
    /// These are that mesh's rest positions, read before its first dent, used as the bounce-back
    /// target and the base for maxDeform.
    /// </summary>
    private UnityEngine.Vector3[] permaVerts;
    /// <summary>
    /// Holds one rest shape per mesh instance ever hit, dented or not; Update restores all of them.
    /// </summary>
    private System.Collections.Generic.Dictionary<UnityEngine.Mesh, UnityEngine.Vector3[]> restShapes = new System.Collections.Generic.Dictionary<UnityEngine.Mesh, UnityEngine.Vector3[]>();

    /// <summary>
    /// A hit that dents clears this flag, and Update sets it once every recorded vertex is back
    /// within bounceBackSleepCap.
    /// </summary>
    private bool sleep = true;
    /// <summary>
    /// Flags by index: 0 left_door, 1 right_door, 2 kapot, 3 zad_right_door, 4 zad_left_door. A
    /// cleared flag means that part is already loose.
    /// </summary>
    private bool[] have_joint = new bool[5];

    private UnityEngine.HingeJoint hj;
    private UnityEngine.Transform door_left;
    private UnityEngine.Transform door_right;
    private UnityEngine.Transform meshCar;

    /// <summary>
    /// Filled in Awake with the colliders of this object and all of its children.
    /// </summary>
    public UnityEngine.Collider[] car_colliders;

    /// <summary>
    /// The door fields are looked up as left_door and right_door under a direct child named
    /// MeshCar.
    /// </summary>
    public virtual void Awake()
    {
        this.meshCar = this.transform.Find("MeshCar");
        this.door_left = this.meshCar.Find("left_door");
        this.door_right = this.meshCar.Find("right_door");
        for (int i = 0; i < this.have_joint.Length; ++i)
        {
            this.have_joint[i] = true;
        }
        this.car_colliders = this.transform.gameObject.GetComponentsInChildren<UnityEngine.Collider>();
    }

    /// <summary>
    /// Everything here depends on the first contact's collider carrying a MeshFilter; without one,
    /// neither the dent nor any detach happens.
    /// </summary>
    public virtual void OnCollisionEnter(UnityEngine.Collision collision)
    {
        if (collision.contacts[0].thisCollider.GetComponent<UnityEngine.MeshFilter>() != null)
        {
            // The mesh property yields this part's own instance, which then stays the key for
            // later hits.
            this.mesh = collision.contacts[0].thisCollider.GetComponent<UnityEngine.MeshFilter>().mesh;
            this.deformobj = collision.contacts[0].thisCollider.transform;
            // Each part's rest shape is taken at its first hit and kept, so maxDeform bounds the
            // whole dent and the part springs back to it whatever hits come later.
            if (!this.restShapes.TryGetValue(this.mesh, out this.permaVerts)) this.restShapes[this.mesh] = this.permaVerts = this.mesh.vertices;
            if (this.onCollision)
            {
                // Relative speed equal to minForce still dents.
                if (!(collision.relativeVelocity.magnitude < this.minForce))
                {
                    this.sleep = false;
                    UnityEngine.Vector3[] workingVerts = this.mesh.vertices;
                    this.tf = this.deformobj.worldToLocalMatrix;
                    int i = 0;
                    // Each vertex is checked against each contact in turn, so overlapping contacts
                    // add their pushes one after another.
                    while (i < workingVerts.Length)
                    {
                        int j = 0;
                        UnityEngine.ContactPoint[] contacts = collision.contacts;
                        int contactCount = contacts.Length;
                        while (j < contactCount)
                        {
                            UnityEngine.ContactPoint contact = contacts[j];
                            this.point = this.tf.MultiplyPoint(contact.point);
                            // The heavier mass times the relative velocity gives one push vector,
                            // shared by every vertex of this hit.
                            this.vec = this.tf.MultiplyVector(collision.relativeVelocity * this.UsedMass(collision));
                            if (!((this.point - workingVerts[i]).magnitude >= this.deformRadius))
                            {
                                // A vertex at the contact point gets the full vec times
                                // multiplier, and one at deformRadius gets nothing; halfway out,
                                // it gets half.
                                workingVerts[i] = workingVerts[i] + this.vec * (this.deformRadius - (this.point - workingVerts[i]).magnitude) / this.deformRadius * this.multiplier;
                                if (!(this.maxDeform <= 0))
                                {
                                    // The distance is measured from the first recorded shape, so
                                    // repeated hits cannot drive a vertex further than maxDeform
                                    // in total.
                                    if (!((workingVerts[i] - this.permaVerts[i]).magnitude <= this.maxDeform))
                                    {
                                        workingVerts[i] = this.permaVerts[i] + (workingVerts[i] - this.permaVerts[i]).normalized * this.maxDeform;
                                    }
                                }
                            }
                            j++;
                        }
                        i++;
                    }
                    this.mesh.vertices = workingVerts;
                    this.mesh.RecalculateNormals();
                    this.mesh.RecalculateBounds();
                }
            }
            // left_door and right_door also break free on any mesh hit above 40 relative speed,
            // not only on a hit to themselves.
            if ((collision.contacts[0].thisCollider.gameObject.name == "left_door" && this.have_joint[0]) || (this.have_joint[0] && !(collision.relativeVelocity.magnitude <= 40)))
            {
                this.have_joint[0] = false;
                this.door_left.transform.parent = null;
                this.door_left.gameObject.AddComponent(typeof(UnityEngine.Rigidbody));
                this.door_left.gameObject.AddComponent(typeof(UnityEngine.HingeJoint));
                this.hj = this.door_left.gameObject.GetComponent<UnityEngine.HingeJoint>();
                this.hj.connectedBody = this.GetComponent<UnityEngine.Rigidbody>();
                this.hj.anchor = new UnityEngine.Vector3(-1.72f, 6.21f, -5.1f);
                this.hj.autoConfigureConnectedAnchor = true;
                this.hj.connectedAnchor = new UnityEngine.Vector3(1.53f, 1.31f, -1.44f);
                this.hj.axis = new UnityEngine.Vector3(0f, 0f, 1f);
                this.hj.useLimits = true;
                {UnityEngine.JointLimits limits = this.hj.limits; limits.min = -90; this.hj.limits = limits;}{UnityEngine.JointLimits limits = this.hj.limits; limits.max = 0; this.hj.limits = limits;}
                this.hj.breakForce = 5000f;
                this.hj.breakTorque = 5000f;
            }
            if ((collision.contacts[0].thisCollider.gameObject.name == "right_door" && this.have_joint[1]) || (this.have_joint[1] && !(collision.relativeVelocity.magnitude <= 40)))
            {
                this.have_joint[1] = false;
                this.door_right.transform.parent = null;
                this.door_right.gameObject.AddComponent(typeof(UnityEngine.Rigidbody));
                this.door_right.gameObject.AddComponent(typeof(UnityEngine.HingeJoint));
                this.hj = this.door_right.gameObject.GetComponent<UnityEngine.HingeJoint>();
                this.hj.connectedBody = this.GetComponent<UnityEngine.Rigidbody>();
                this.hj.anchor = new UnityEngine.Vector3(-1.71f, 6.45f, -5.96f);
                this.hj.autoConfigureConnectedAnchor = true;
                this.hj.connectedAnchor = new UnityEngine.Vector3(-1.56f, 1.22f, -1.44f);
                this.hj.axis = new UnityEngine.Vector3(0f, 0f, 1f);
                this.hj.useLimits = true;
                {UnityEngine.JointLimits limits = this.hj.limits; limits.min = -90; this.hj.limits = limits;}{UnityEngine.JointLimits limits = this.hj.limits; limits.max = 0; this.hj.limits = limits;}
                this.hj.breakForce = 5000f;
                this.hj.breakTorque = 5000f;
            }
            // zad_left_door, zad_right_door and kapot detach only when their own collider is hit,
            // using that collider's transform.
            if ((collision.contacts[0].thisCollider.gameObject.name == "zad_left_door" && this.have_joint[4]))
            {
                this.have_joint[4] = false;
                ((UnityEngine.Component)collision.contacts[0].thisCollider).transform.parent = null;
                ((UnityEngine.Component)collision.contacts[0].thisCollider).gameObject.AddComponent(typeof(UnityEngine.Rigidbody));
                ((UnityEngine.Component)collision.contacts[0].thisCollider).gameObject.AddComponent(typeof(UnityEngine.HingeJoint));
                this.hj = ((UnityEngine.Component)collision.contacts[0].thisCollider).gameObject.GetComponent<UnityEngine.HingeJoint>();
                this.hj.connectedBody = this.GetComponent<UnityEngine.Rigidbody>();
                this.hj.anchor = new UnityEngine.Vector3(5.95f, 0f, -3.63f);
                this.hj.autoConfigureConnectedAnchor = true;
                this.hj.connectedAnchor = new UnityEngine.Vector3(1.1f, 2.13f, 3.69f);
                this.hj.axis = new UnityEngine.Vector3(0f, 0f, 1f);
                this.hj.useLimits = true;
                {UnityEngine.JointLimits limits = this.hj.limits; limits.min = 0; this.hj.limits = limits;}{UnityEngine.JointLimits limits = this.hj.limits; limits.max = 90; this.hj.limits = limits;}
                this.hj.breakForce = 5000f;
                this.hj.breakTorque = 5000f;
            }
            if ((collision.contacts[0].thisCollider.gameObject.name == "zad_right_door" && this.have_joint[3]))
            {
                this.have_joint[3] = false;
                ((UnityEngine.Component)collision.contacts[0].thisCollider).transform.parent = null;
                ((UnityEngine.Component)collision.contacts[0].thisCollider).gameObject.AddComponent(typeof(UnityEngine.Rigidbody));
                ((UnityEngine.Component)collision.contacts[0].thisCollider).gameObject.AddComponent(typeof(UnityEngine.HingeJoint));
                this.hj = ((UnityEngine.Component)collision.contacts[0].thisCollider).gameObject.GetComponent<UnityEngine.HingeJoint>();
                this.hj.connectedBody = this.GetComponent<UnityEngine.Rigidbody>();
                this.hj.anchor = new UnityEngine.Vector3(-5.45f, 0.66f, -1.06f);
                this.hj.autoConfigureConnectedAnchor = true;
                this.hj.connectedAnchor = new UnityEngine.Vector3(-1.1f, 2.14f, 3.65f);
                this.hj.axis = new UnityEngine.Vector3(0f, 0f, 1f);
                this.hj.useLimits = true;
                {UnityEngine.JointLimits limits = this.hj.limits; limits.min = -90; this.hj.limits = limits;}{UnityEngine.JointLimits limits = this.hj.limits; limits.max = 0; this.hj.limits = limits;}
                this.hj.breakForce = 5000f;
                this.hj.breakTorque = 5000f;
            }
            if ((collision.contacts[0].thisCollider.gameObject.name == "kapot" && this.have_joint[2]))
            {
                this.have_joint[2] = false;
                ((UnityEngine.Component)collision.contacts[0].thisCollider).transform.parent = null;
                ((UnityEngine.Component)collision.contacts[0].thisCollider).gameObject.AddComponent(typeof(UnityEngine.Rigidbody));
                ((UnityEngine.Component)collision.contacts[0].thisCollider).gameObject.AddComponent(typeof(UnityEngine.HingeJoint));
                this.hj = ((UnityEngine.Component)collision.contacts[0].thisCollider).gameObject.GetComponent<UnityEngine.HingeJoint>();
                this.hj.connectedBody = this.GetComponent<UnityEngine.Rigidbody>();
                this.hj.anchor = new UnityEngine.Vector3(0f, -12.92f, 0.91f);
                this.hj.autoConfigureConnectedAnchor = true;
                this.hj.connectedAnchor = new UnityEngine.Vector3(0f, 1.9f, -1.85f);
                // The kapot hinges about the local x axis with a 0 to 90 degree range.
                this.hj.axis = new UnityEngine.Vector3(1f, 0f, 0f);
                this.hj.useLimits = true;
                {UnityEngine.JointLimits limits = this.hj.limits; limits.min = 0; this.hj.limits = limits;}{UnityEngine.JointLimits limits = this.hj.limits; limits.max = 90; this.hj.limits = limits;}
                this.hj.breakForce = 5000f;
                this.hj.breakTorque = 5000f;
            }
        }
    }

    /// <summary>
    /// Closes a share deltaTime times bounceBackSpeed of each vertex's gap every frame; with a
    /// share of 0.01, a gap of 0.5 becomes 0.495.
    /// </summary>
    public virtual void Update()
    {
        if (!(this.sleep))
        {
            // A bounceBackSpeed of zero or less leaves every dent in place.
            if (!(this.bounceBackSpeed <= 0))
            {
                this.sleep = true;
                // Every part dented so far springs back toward its own rest shape.
                foreach (var part in this.restShapes)
                {
                    this.mesh = part.Key;
                    this.permaVerts = part.Value;
                    UnityEngine.Vector3[] verts = this.mesh.vertices;
                    int i = 0;
                    while (i < verts.Length)
                    {
                        verts[i] += (this.permaVerts[i] - verts[i]) * (UnityEngine.Time.deltaTime * this.bounceBackSpeed);
                        // Any vertex still bounceBackSleepCap or more from rest keeps the loop
                        // running next frame.
                        if (!((this.permaVerts[i] - verts[i]).magnitude < this.bounceBackSleepCap))
                        {
                            this.sleep = false;
                        }
                        i++;
                    }
                    this.mesh.vertices = verts;
                    this.mesh.RecalculateNormals();
                    this.mesh.RecalculateBounds();
                }
            }
        }
    }

    public virtual float UsedMass(UnityEngine.Collision collision)
    {
        // Returns the larger mass of the two Rigidbodies that exist, or 1 if there is neither.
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
