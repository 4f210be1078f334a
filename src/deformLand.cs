/*
 * Dents a car's body meshes where collisions land, and detaches hinged panels on impact.
 * OnCollisionEnter takes the mesh of the collider that was struck and stores its rest vertices on
 * the first hit. It pushes vertices near each contact along an impact vector scaled by the heavier
 * body's mass. It then unparents struck panels and hangs each on a breakable HingeJoint to the
 * car's Rigidbody. Update eases every stored mesh back toward its rest shape, and the shared sleep
 * flag lets a dent wake Update and lets Update put itself back to sleep.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class deformLand : MonoBehaviour {

	/// <summary>
	/// Hits with a relative speed below this leave the mesh unchanged; the panel release blocks
	/// further down don't check it.
	/// </summary>
	public float minForce = 1f;
	public float multiplier = 0.1f;
	/// <summary>
	/// Distance in the struck part's local units within which vertices move; the push falls
	/// linearly to zero at this distance.
	/// </summary>
	public float deformRadius = 1f;
	public float maxDeform = 0;
	/// <summary>
	/// Fraction of the remaining gap closed per second in Update; zero or less disables bounce-back
	/// and leaves dents in place.
	/// </summary>
	public float bounceBackSpeed = 0;
	/// <summary>
	/// Distance from rest under which a vertex counts as settled; once every vertex of every stored
	/// part is under it, Update goes idle.
	/// </summary>
	public float bounceBackSleepCap = 0.001f;
	public bool onCollision = true;
	public bool onCall = true;
	public bool updateCollider = false;
	public bool updateColliderOnBounce = false;
	
	private Matrix4x4 tf;
	private Vector3 point;
	private Vector3 vec;
	private Transform meshCar;
	private Mesh mesh;
	private Transform deformobj;
	private Vector3[] permaVerts;
	/// <summary>
	/// Rest vertices per struck mesh, keyed by the Mesh instance; this is also the set of meshes
	/// Update restores.
	/// </summary>
	private Dictionary<Mesh, Vector3[]> restShapes = new Dictionary<Mesh, Vector3[]>();
	private bool sleep = true;
	
	private HingeJoint hj;
	private Transform fdoor_left, fdoor_right, rdoor_left, rdoor_right;
	/// <summary>
	/// One flag per detachable panel, cleared on release so each is set up once: 0 fdoor_right, 1
	/// rdoor_right, 2 fdoor_left, 3 rdoor_left, 4 bogaj, 5 kapot.
	/// </summary>
	private bool[] have_joint = new bool[6];

	/// <summary>
	/// Needs a child named MeshCar, or the Find calls on it throw; a missing door child stays null
	/// until its release block uses it.
	/// </summary>
	public virtual void  Awake (){
		
		meshCar = transform.Find("MeshCar");

		fdoor_left = meshCar.Find("fdoor_left");
		fdoor_right = meshCar.Find("fdoor_right");
		rdoor_left = meshCar.Find("rdoor_left");
		rdoor_right = meshCar.Find("rdoor_right");
		
		for(int i=0; i<have_joint.Length; i++) have_joint[i]=true;
		car_colliders = gameObject.GetComponentsInChildren<Collider>();
			
	}
	
	public Collider[] car_colliders;
	
	/// <summary>
	/// Only the first contact's collider decides which part is dented and which panel is released.
	/// </summary>
	public virtual void  OnCollisionEnter ( Collision  collision  ){
		if (collision.contacts[0].thisCollider.GetComponent<MeshFilter>() != null){
			
			
			mesh = collision.contacts[0].thisCollider.GetComponent<MeshFilter>().mesh;
			deformobj = collision.contacts[0].thisCollider.transform;
			// Each part's rest shape is taken at its first hit and kept, so maxDeform bounds the
			// whole dent and the part springs back to it whatever hits come later.
			if (!restShapes.TryGetValue(mesh, out permaVerts)) restShapes[mesh] = permaVerts = mesh.vertices;
		
			// The rest shape is recorded before this check, so parts hit gently or with
			// onCollision off are still tracked for bounce-back.
			if(onCollision)
			if (collision.relativeVelocity.magnitude >= minForce){
				sleep = false;
				
				var verts = mesh.vertices;
			
				// Contact points and relative velocity are in world space; this matrix moves them
				// into the part's local space, where mesh vertices live.
				tf = deformobj.worldToLocalMatrix;
				
				for(int i=0;i<verts.Length;i++){
					foreach(var contact in collision.contacts){
						point = tf.MultiplyPoint(contact.point);
						// The impact vector is relative velocity times the mass from UsedMass, in
						// local axes; several contacts within range add their pushes together.
						vec = tf.MultiplyVector(collision.relativeVelocity*UsedMass(collision));
						if ((point-verts[i]).magnitude < deformRadius){
							// Linear falloff: with deformRadius 1 and multiplier 0.1, a vertex
							// 0.25 from the contact moves 0.75 × 0.1 of vec, so speed 10 and mass
							// 1000 give 750 units before the maxDeform cap.
							verts[i] += (vec*(deformRadius-(point-verts[i]).magnitude)/deformRadius)*multiplier;
							// A maxDeform of 0 disables the cap. Otherwise each vertex is pulled
							// back onto a sphere of radius maxDeform around its rest position.
							if (maxDeform > 0)
							if ((verts[i]-permaVerts[i]).magnitude > maxDeform )
							verts[i] = permaVerts[i]+((verts[i]-permaVerts[i]).normalized*maxDeform);
						}
					}
				}
				
				// Written back once after all vertices and contacts; normals and bounds are then
				// refreshed so lighting and culling follow the new shape.
				mesh.vertices = verts;
				mesh.RecalculateNormals();
				mesh.RecalculateBounds();					
			}
			
			
			//Käyttö doori
			if(collision.contacts[0].thisCollider.gameObject.name=="fdoor_right" &&
			   have_joint[0]|| have_joint[0] && collision.relativeVelocity.magnitude > 40){
				// This block runs when this door is hit, or on any hit faster than 40 while the
				// door is still attached, since && binds tighter than ||; clearing the flag first
				// keeps it to one run.
				have_joint[0]=false;
				// Unparenting lets the door's new Rigidbody move on its own, and the hinge ties it
				// back to the car's Rigidbody.
				fdoor_right.parent = null;
				fdoor_right.gameObject.AddComponent(typeof(Rigidbody));
				fdoor_right.gameObject.AddComponent(typeof(HingeJoint));
				hj = fdoor_right.gameObject.GetComponent<HingeJoint>();
				hj.connectedBody = GetComponent<Rigidbody>();
				hj.anchor = new Vector3(0.12f,-0.7f,0);
				hj.autoConfigureConnectedAnchor = true;
				hj.connectedAnchor = new Vector3(-1.66f, 0.57f, 0.44f);
				hj.axis = new Vector3 (0,0,1);
				hj.useLimits = true;
				
				// JointLimits is a struct, so each change is made on a copy and then assigned back
				// to hj.limits.
				var limits = hj.limits;
				limits.min = -90;
				hj.limits = limits;
				
				limits = hj.limits;
				limits.max = 0;
				hj.limits = limits;
				
				// Past these values Unity breaks the joint, and the door comes loose from the car.
				hj.breakForce=5000;
				hj.breakTorque=5000;
			}
			
			//Taka käyttö
			if(collision.contacts[0].thisCollider.gameObject.name=="rdoor_right" && 
			   have_joint[1]|| have_joint[1] && collision.relativeVelocity.magnitude > 40){
				have_joint[1]=false;
				rdoor_right.parent = null;
				rdoor_right.gameObject.AddComponent(typeof(Rigidbody));
				rdoor_right.gameObject.AddComponent(typeof(HingeJoint));
				hj = rdoor_right.gameObject.GetComponent<HingeJoint>();
				hj.connectedBody = GetComponent<Rigidbody>();
				hj.anchor = new Vector3(0.05f,-0.78f,0);
				hj.autoConfigureConnectedAnchor = true;
				hj.connectedAnchor = new Vector3(-1.6f, 0.63f, -1.65f);
				hj.axis = new Vector3 (0,0,1);
				hj.useLimits = true;
				
				var limits = hj.limits;
				limits.min = -90;
				hj.limits = limits;
				
				limits = hj.limits;
				limits.max = 0;
				hj.limits = limits;
				
				hj.breakForce=5000;
				hj.breakTorque=5000;
			}
			
			//Etu vasen käyttö
			if(collision.contacts[0].thisCollider.gameObject.name=="fdoor_left" &&
			   have_joint[2]|| have_joint[2] && collision.relativeVelocity.magnitude > 40){
				// Left doors swing from 0 to 90 degrees and right doors from -90 to 0, all about
				// the z axis.
				have_joint[2]=false;
				fdoor_left.parent = null;
				fdoor_left.gameObject.AddComponent(typeof(Rigidbody));
				fdoor_left.gameObject.AddComponent(typeof(HingeJoint));
				hj = fdoor_left.gameObject.GetComponent<HingeJoint>();
				hj.connectedBody = GetComponent<Rigidbody>();
				hj.anchor = new Vector3(-0.06f,-0.76f,0);
				hj.autoConfigureConnectedAnchor = true;
				hj.connectedAnchor = new Vector3(1.62f, 0.62f, -1.62f);
				hj.axis = new Vector3 (0,0,1);
				hj.useLimits = true;
				
				var limits = hj.limits;
				limits.min = 0;
				hj.limits = limits;
				
				limits = hj.limits;
				limits.max = 90;
				hj.limits = limits;
				
				hj.breakForce=5000;
				hj.breakTorque=5000;
			}
			
			//Taka vasen käyttö
			if(collision.contacts[0].thisCollider.gameObject.name=="rdoor_left" &&
			   have_joint[3]|| have_joint[3] && collision.relativeVelocity.magnitude > 40){
				have_joint[3]=false;
				rdoor_left.parent = null;
				rdoor_left.gameObject.AddComponent(typeof(Rigidbody));
				rdoor_left.gameObject.AddComponent(typeof(HingeJoint));
				hj = rdoor_left.gameObject.GetComponent<HingeJoint>();
				hj.connectedBody = GetComponent<Rigidbody>();
				hj.anchor = new Vector3(-0.09f,-0.65f,0);
				hj.autoConfigureConnectedAnchor = true;
				hj.connectedAnchor = new Vector3(1.61f, 0.56f, 0.51f);
				hj.axis = new Vector3 (0,0,1);
				hj.useLimits = true;
				
				var limits = hj.limits;
				limits.min = 0;
				hj.limits = limits;
				
				limits = hj.limits;
				limits.max = 90;
				hj.limits = limits;
				
				hj.breakForce=5000;
				hj.breakTorque=5000;
			}
			
			
			//Luukku
			if(collision.contacts[0].thisCollider.gameObject.name=="bogaj" &&
			   have_joint[4]){
				// The two panels taken from the struck collider have no speed trigger: they
				// release only when hit themselves, and they hinge about the x axis.
				have_joint[4]=false;
				collision.contacts[0].thisCollider.transform.parent = null;
				collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(Rigidbody));
				collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(HingeJoint));
				hj = collision.contacts[0].thisCollider.gameObject.GetComponent<HingeJoint>();
				hj.connectedBody = GetComponent<Rigidbody>();
				hj.anchor = new Vector3(0,-0.56f,0.54f);
				hj.autoConfigureConnectedAnchor = true;
				hj.connectedAnchor = new Vector3(0.03f, 1.67f, 3.02f);
				hj.axis = new Vector3 (1,0,0);
				hj.useLimits = true;
				
				var limits = hj.limits;
				limits.min = 0;
				hj.limits = limits;
				limits = hj.limits;
				limits.max = 90;
				hj.limits = limits;
				
				hj.breakForce=5000;
				hj.breakTorque=5000;
			}
						
			
			//Konepelti
			if(collision.contacts[0].thisCollider.gameObject.name=="kapot" &&
			   have_joint[5]){
				have_joint[5]=false;
				collision.contacts[0].thisCollider.transform.parent = null;
				collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(Rigidbody));
				collision.contacts[0].thisCollider.gameObject.AddComponent(typeof(HingeJoint));
				hj = collision.contacts[0].thisCollider.gameObject.GetComponent<HingeJoint>();
				hj.connectedBody = GetComponent<Rigidbody>();
				hj.anchor = new Vector3(0,0.81f,0.07f);
				hj.autoConfigureConnectedAnchor = true;
				hj.connectedAnchor = new Vector3(-1.94f, 0.6f, -1.63f);
				hj.axis = new Vector3 (1,0,0);
				hj.useLimits = true;
				
				var limits = hj.limits;
				limits.min = -90;
				hj.limits = limits;
				
				limits = hj.limits;
				limits.max = 0;
				hj.limits = limits;
				
				hj.breakForce=5000;
				hj.breakTorque=5000;
			}
			
			
			
			
		}
	}
	
	/// <summary>
	/// Rest arrays are indexed by the current vertex arrays, so stored meshes must keep their
	/// vertex count.
	/// </summary>
	public virtual void  Update (){
		if (sleep == false && bounceBackSpeed > 0f){
			// Set true up front and cleared below if any vertex is still far from rest, so Update
			// stops by itself once all parts have settled.
			sleep=true;
			// Every part dented so far springs back toward its own rest shape.
			foreach (var part in restShapes) {
				mesh = part.Key;
				permaVerts = part.Value;
				var verts = mesh.vertices;
				for(int i=0;i<verts.Length;i++){
					// Closes deltaTime × bounceBackSpeed of the remaining gap; at speed 2 and a
					// 0.02 s frame that is 4% per frame, an approach that never quite arrives,
					// which is why there is a sleep cap.
					verts[i] += (permaVerts[i]-verts[i])*(Time.deltaTime*bounceBackSpeed);
					if ((permaVerts[i]-verts[i]).magnitude >= bounceBackSleepCap)
					sleep=false;
				}
				mesh.vertices = verts;
				mesh.RecalculateNormals();
				mesh.RecalculateBounds();
			}
		}
	}
	
	/// <summary>
	/// Returns the heavier Rigidbody's mass, the only one's mass if just one exists, or 1 if
	/// neither does; for example, a car of 1200 hit by 800 gives 1200.
	/// </summary>
	public virtual float  UsedMass ( Collision  collision  ){
		if(collision.rigidbody == null){
			if (GetComponent<Rigidbody>() == null){
				return 1;
			}else{
				return GetComponent<Rigidbody>().mass;
			}
		}else{
			if (GetComponent<Rigidbody>() == null){
				return collision.rigidbody.mass;
			}else{
				if (collision.rigidbody.mass <= GetComponent<Rigidbody>().mass){
					return GetComponent<Rigidbody>().mass;
				}else{
					return collision.rigidbody.mass;
				}
			}
		}
	}
}
