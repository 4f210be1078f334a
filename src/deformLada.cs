/*
 * Dents a car's mesh parts where they are hit, lets the dents spring back over time, and on a
 * part's first hit turns the doors and the parts named kapot and bogaj into loose bodies hinged to
 * the car. OnCollisionEnter picks the mesh of the collider in the first contact and stores that
 * mesh's vertices in restShapes the first time it is seen. It then pushes nearby vertices along
 * the mass-scaled impact velocity and clears sleep. While sleep is false and bounceBackSpeed is
 * positive, Update eases every stored mesh back toward its rest shape. Awake must run before any
 * collision, because the door branches use the transforms it finds.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class deformLada : MonoBehaviour { 
public float minForce = 1f;
// a minimum force to cause deformation (as i said, so that cars can drive on each other/smal force objects)
public float multiplier = 0.1f;
// only for finetuning of the strengh of the deformation
public float deformRadius = 1f;
// how big is the area of deformation
public float maxDeform;
// how much can the surface at max deform (best to combine with bounceBack) - 0 means no max
public float bounceBackSpeed;
// the speed of bouncing back after deformation (how fast the surface travels back)
public float bounceBackSleepCap = 0.001f; // if all vertices move less than 0.001 units, the mesh is considered "resting"
 // so the script does not fiddle with the mesh, that is not deformed.
public bool onCollision = true; // if it deforms when something hits it
public bool onCall = true;
public bool updateCollider;
public bool updateColliderOnBounce;
/// <summary>
/// The matrix, point and vector are per-contact working values that are overwritten on every use.
/// </summary>
private Matrix4x4 tf;
private Vector3 point;
private Vector3 vec;
private Transform meshCar;
/// <summary>
/// Both OnCollisionEnter and Update write to mesh and permaVerts, and each reassigns them before
/// reading, so they carry no state between calls.
/// </summary>
private Mesh mesh;
private Transform deformobj;
private Vector3[] permaVerts;
/// <summary>
/// The key is the mesh instance returned by MeshFilter.mesh, so each part keeps its own rest shape.
/// </summary>
private Dictionary<Mesh, Vector3[]> restShapes = new Dictionary<Mesh, Vector3[]>();
/// <summary>
/// It starts true so Update does nothing until the first hit that is fast enough.
/// </summary>
private bool sleep = true;
private HingeJoint hj;
private Transform fdoor_left;
private Transform fdoor_right;
private Transform rdoor_left;
private Transform rdoor_right;
/// <summary>
/// Each flag is true while its part is still attached, in the order fdoor_right, rdoor_right,
/// fdoor_left, rdoor_left, kapot, bogaj.
/// </summary>
private bool[] have_joint = new bool[6];

public Collider[] car_colliders;

void Awake() {
	// The car needs a child named MeshCar; without it the door lookups below throw.
	meshCar = transform.Find("MeshCar");
    fdoor_left = meshCar.Find("fdoor_left");
    fdoor_right = meshCar.Find("fdoor_right"); 
    rdoor_left = meshCar.Find("rdoor_left");
	rdoor_right = meshCar.Find("rdoor_right");
    // Every part can be detached once; its flag is cleared on its first hit.
    for (int i=0; i < have_joint.Length; i++) have_joint[i] = true;
	
	car_colliders = this.transform.gameObject.GetComponentsInChildren<Collider>();
}
 
void OnCollisionEnter (Collision collision) {
    
	// Only the collider of the first contact decides which part is dented and detached. A collider
	// without a MeshFilter on the same transform is ignored entirely, including the door checks.
	if (collision.contacts[0].thisCollider.transform.GetComponent<MeshFilter>() != null) {
		mesh = collision.contacts[0].thisCollider.transform.GetComponent<MeshFilter>().mesh;
		deformobj = collision.contacts[0].thisCollider.transform;
		// Each part's rest shape is taken at its first hit and kept, so maxDeform bounds the
		// whole dent and the part springs back to it whatever hits come later.
		if (!restShapes.TryGetValue(mesh, out permaVerts)) restShapes[mesh] = permaVerts = mesh.vertices;
        if (onCollision) {
            // This compares the relative speed, not a force, with minForce. A hit at 0.8 with
            // minForce 1 leaves the mesh unchanged, but it can still detach a door.
            if (collision.relativeVelocity.magnitude >= minForce) {          
                sleep = false;
                Vector3[] verts = mesh.vertices;
        
                tf = deformobj.worldToLocalMatrix;
                // Vertices are the outer loop and contacts the inner one, so a vertex within
                // deformRadius of two contacts is pushed twice.
                for (int p=0; p<verts.Length; p++) {
                    
                    foreach (ContactPoint contact in collision.contacts) {
                    
                        point = tf.MultiplyPoint(contact.point);
                        // The impact is turned into the part's local space, so the part's scale
                        // changes the size of the push.
                        vec = tf.MultiplyVector(collision.relativeVelocity*UsedMass(collision));
                        
                        if ((point - verts[p]).magnitude < deformRadius) {
                            // The push falls off linearly with distance. For example, with
                            // deformRadius 1, distance 0.25, multiplier 0.1, speed 10 and UsedMass
                            // 1, the vertex moves 10 × 0.75 × 0.1 = 0.75 units along the impact
                            // direction.
                            verts[p] += vec * (deformRadius - (point-verts[p]).magnitude)/deformRadius * multiplier;
                            if (maxDeform>0) {
                                if ((verts[p] - permaVerts[p]).magnitude > maxDeform) {
                                    // Clamps the total offset from the rest shape to maxDeform
                                    // while keeping its direction.
                                    verts[p] = permaVerts[p] + (verts[p]-permaVerts[p]).normalized * maxDeform;
                                }
                            }
                        }
                    }
                }
             
                // Normals and bounds are rebuilt so that lighting and culling follow the new
                // shape.
                mesh.vertices = verts;
                mesh.RecalculateNormals();
                mesh.RecalculateBounds();
            }
        }
        JointLimits limits;
        // On the first hit the part is unparented and given its own Rigidbody and a HingeJoint to
        // the car. The part then swings about its local z axis within −90..0 degrees, until a
        // force or torque above 5000 breaks the joint.
        if (collision.contacts[0].thisCollider.gameObject.name == "fdoor_right" && have_joint[0]) {
            have_joint[0] = false;
            fdoor_right.parent = null;
            fdoor_right.gameObject.AddComponent<Rigidbody>();
            fdoor_right.gameObject.AddComponent<HingeJoint>();
            hj = fdoor_right.gameObject.GetComponent<HingeJoint>();
            hj.connectedBody = this.GetComponent<Rigidbody>();
            hj.anchor = new Vector3(-0.03f,0.18f,0);
            hj.autoConfigureConnectedAnchor = true;
            hj.connectedAnchor = new Vector3(-1.5f,0.36f,-2.89f);
            hj.axis = new Vector3(0,0,1);
            hj.useLimits = true;
		    // JointLimits is a struct, so it has to be copied, changed and assigned back for
		    // hj.limits to take the new value.
		    limits = hj.limits;
		    limits.min = -90;
		    hj.limits = limits;
		    limits = hj.limits;
		    limits.max = 0;
		    hj.limits = limits;
            hj.breakForce = 5000;
            hj.breakTorque = 5000;
            
        }
        if (collision.contacts[0].thisCollider.gameObject.name == "rdoor_right" && have_joint[1]) {
            have_joint[1] = false;
            rdoor_right.parent = null;
            rdoor_right.gameObject.AddComponent<Rigidbody>();
            rdoor_right.gameObject.AddComponent<HingeJoint>();
            hj = rdoor_right.gameObject.GetComponent<HingeJoint>();
            hj.connectedBody = this.GetComponent<Rigidbody>();
            hj.anchor = new Vector3(-0.04f,0.1f,0);
            hj.autoConfigureConnectedAnchor = true;
            hj.connectedAnchor = new Vector3(-1.53f,0.43f,-0.56f);
            hj.axis = new Vector3(0,0,1);
            hj.useLimits = true;
		    limits = hj.limits;
		    limits.min = -90;
		    hj.limits = limits;
		    limits = hj.limits;
		    limits.max = 0;
		    hj.limits = limits;
            hj.breakForce = 5000;
            hj.breakTorque = 5000;
        }
        // The left doors mirror the right ones, with limits of 0..90 degrees.
        if (collision.contacts[0].thisCollider.gameObject.name == "fdoor_left" && have_joint[2]) {
            have_joint[2] = false;
            fdoor_left.parent = null;
            fdoor_left.gameObject.AddComponent<Rigidbody>();
            fdoor_left.gameObject.AddComponent<HingeJoint>();
            hj = fdoor_left.gameObject.GetComponent<HingeJoint>();
            hj.connectedBody = this.GetComponent<Rigidbody>();
            hj.anchor = new Vector3(0.03f,0.17f,0);
            hj.autoConfigureConnectedAnchor = true;
            hj.connectedAnchor = new Vector3(2.1f,0.34f,-2.89f);
            hj.axis = new Vector3(0,0,1);
            hj.useLimits = true;
		    limits = hj.limits;
		    limits.min = 0;
		    hj.limits = limits;
		    limits = hj.limits;
		    limits.max = 90;
		    hj.limits = limits;
            hj.breakForce = 5000;
            hj.breakTorque = 5000;
        }
        if (collision.contacts[0].thisCollider.gameObject.name == "rdoor_left" && have_joint[3]) {
            have_joint[3] = false;
            if (rdoor_left.parent!=null) rdoor_left.parent = null; 
            rdoor_left.gameObject.AddComponent<Rigidbody>();
            rdoor_left.gameObject.AddComponent<HingeJoint>();
            hj = rdoor_left.gameObject.GetComponent<HingeJoint>();
            hj.connectedBody = this.GetComponent<Rigidbody>();
            hj.anchor = new Vector3(0.04f,0.11f,0);
            hj.autoConfigureConnectedAnchor = true;
            hj.connectedAnchor = new Vector3(2.16f,0.44f,-0.58f);
            hj.axis = new Vector3(0,0,1);
            hj.useLimits = true;
		    limits = hj.limits;
		    limits.min = 0;
		    hj.limits = limits;
		    limits = hj.limits;
		    limits.max = 90;
		    hj.limits = limits;
            hj.breakForce = 5000;
            hj.breakTorque = 5000;
           
        }
        // Unlike the doors, kapot and bogaj are reached through the hit collider, and they hinge
        // about their local x axis.
        if (collision.contacts[0].thisCollider.gameObject.name == "kapot" && have_joint[4]){
            have_joint[4] = false;
            (collision.contacts[0].thisCollider).transform.parent = null;
            (collision.contacts[0].thisCollider).gameObject.AddComponent<Rigidbody>();
            (collision.contacts[0].thisCollider).gameObject.AddComponent<HingeJoint>();
            hj = (collision.contacts[0].thisCollider).gameObject.GetComponent<HingeJoint>();
            hj.connectedBody = this.GetComponent<Rigidbody>();
            hj.anchor = new Vector3(0,-0.2f,0.03f);
            hj.autoConfigureConnectedAnchor = true;
            hj.connectedAnchor = new Vector3(0.29f,0.72f,-3.02f);
            hj.axis = new Vector3(1,0,0);
            hj.useLimits = true;
            limits = hj.limits;
            limits.min = 0;
            hj.limits = limits;
            limits = hj.limits;
            limits.max = 90;
            hj.limits = limits;
            hj.breakForce = 5000;
            hj.breakTorque = 5000;
        }
        // bogaj swings within −90..0 degrees, while kapot swings within 0..90.
        if (collision.contacts[0].thisCollider.gameObject.name == "bogaj" && have_joint[5]){
            have_joint[5] = false;
            (collision.contacts[0].thisCollider).transform.parent = null;
            (collision.contacts[0].thisCollider).gameObject.AddComponent<Rigidbody>();
            (collision.contacts[0].thisCollider).gameObject.AddComponent<HingeJoint>();
            hj = (collision.contacts[0].thisCollider).gameObject.GetComponent<HingeJoint>();
            hj.connectedBody = this.GetComponent<Rigidbody>();
            hj.anchor = new Vector3(0,0.1f,0.03f);
            hj.autoConfigureConnectedAnchor = true;
            hj.connectedAnchor = new Vector3(0.2f,0.81f,2.42f);
            hj.axis = new Vector3(1,0,0);
            hj.useLimits = true;
            limits = hj.limits;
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

void Update () {
    // After every part is back within bounceBackSleepCap, no mesh is touched.
    if (sleep) return;
    // With bounceBackSpeed at 0, sleep stays false after a dent, but nothing moves back.
    if (bounceBackSpeed>0) {
        // Sleep is assumed first; any vertex still at least bounceBackSleepCap from its rest
        // position clears it again.
        sleep = true;
        // Every part dented so far springs back toward its own rest shape.
        foreach (var part in restShapes) {
            mesh = part.Key;
            permaVerts = part.Value;
            Vector3[] verts = mesh.vertices;
        
            for (int p=0; p != verts.Length;p++) {
                // Each frame closes the fraction deltaTime × bounceBackSpeed of the remaining gap.
                // With speed 2 and deltaTime 0.02, a gap of 0.1 becomes 0.096, so the return slows
                // as it nears the rest shape.
                verts[p] = verts[p] + (permaVerts[p]-verts[p]) * (Time.deltaTime * bounceBackSpeed);  
                if ((permaVerts[p]-verts[p]).magnitude>=bounceBackSleepCap) sleep = false; 
            }
         
            mesh.vertices = verts;
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
        }
    }
}

/// <summary>
/// Returns the heavier of the two bodies. A missing Rigidbody on one side leaves the other's mass,
/// and when neither has one the result is 1. For example, a 1200 car hit by an 800 body gives 1200.
/// </summary>
public float UsedMass(Collision collision) {
    if (collision.rigidbody == null) {
        if (this.GetComponent<Rigidbody>() == null) return 1; else return this.GetComponent<Rigidbody>().mass;
    }
    else {
        if (this.GetComponent<Rigidbody>() ==null) return collision.rigidbody.mass;
        else {
            if (collision.rigidbody.mass <= this.GetComponent<Rigidbody>().mass) return this.GetComponent<Rigidbody>().mass;
            else return collision.rigidbody.mass;
        }
    }
}
}
