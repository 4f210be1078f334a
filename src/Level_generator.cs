/*
 * Builds an endless track from prefab segments that run toward negative x, and scatters scenery on
 * each one. Awake applies the per-world look (skybox, ambient light, weather), tints the scene's
 * starting segment, decorates it and calls build. build chains four new segments, each placed so
 * its "end" marker meets the previous segment's "start" marker, then calls inst_coin and
 * create_detals for each. Those two read the shared fields cur_sigment and rnd that build has just
 * set, so they must run after it. Update requests the next batch once the car passes the first
 * segment of the last batch, and destroys segments left far behind.
 */
using UnityEngine;

public class Level_generator : MonoBehaviour
{   
    public GameObject coin;
  	public GameObject[] small_s;
    public GameObject[] medium_s;
    public GameObject[] big_s;
  	public GameObject[] woods;
  	public GameObject[] rocks;
  	private float rocks_z;
   	public GameObject[] grass;
	public GameObject[] elki;
	public GameObject[] kaktus;
	public GameObject[] big_woods;
  	
  	private GameObject inst_sigmet;
  	private Vector3 old_end_pos;
  	private GameObject car;
  	private Vector3 temp_sigment_pos;
  	/// <summary>
  	/// Must be set to the segment already in the scene; after build it holds the newest segment,
  	/// whose "start" marker anchors the next one.
  	/// </summary>
  	public GameObject cur_sigment;
  	/// <summary>
  	/// First segment of the latest batch; Update calls build when the car's x drops below this
  	/// segment's pivot x.
  	/// </summary>
  	private GameObject cur_sigment_dist;
  	/// <summary>
  	/// Roll made in build for the current segment, also read by inst_coin.
  	/// </summary>
  	int rnd;
  	/// <summary>
  	/// Selects the lighting in Awake and the scenery set in create_detals; there are branches for
  	/// values 1 to 5.
  	/// </summary>
  	int world;
  	
  	/// <summary>
  	/// Indexed by world minus one, so world 1 uses materials[0].
  	/// </summary>
  	public Material[] materials;
  	Material cur_material;
  	
  	
  	private int detail_size;
  	
  	public float start_z;
  	public float end_z;
  	
  	public float start_x;
  	public float end_x;
  	
  	public float start_z2;
  	public float end_z2;
  	
  	GameObject temp_obj;
  	RaycastHit hit;
  	
  	public Material[] skyes;
  	GameObject cam;
  	Light lit;
  	
  	
  	

  	/// <summary>
  	/// Moved onto the "start" marker of each segment that Update destroys.
  	/// </summary>
  	public GameObject end_collider;
  
  
  
    void  Awake ()
    {
    	PlayerPrefs.SetInt("WorldUnlimLevel", 1);
    
    	// car, cam and lit are looked up first because the world branches below use them.
    	car = GameObject.FindGameObjectWithTag("Player");
    	
    	cam = GameObject.FindGameObjectWithTag("MainCamera");
  		lit = GameObject.FindGameObjectWithTag("light").GetComponent<Light>();
    	
    	world = PlayerPrefs.GetInt("WorldUnlimLevel");
    	
    	cur_material = materials[world-1];
    	if (world == 1)
    	{
    		RenderSettings.skybox = skyes[0];
    	}
    	
    	if (world == 2)
    	{
    		RenderSettings.skybox = skyes[1];
    		// Second skybox, the camera's child named rain enabled, dim grey ambient, and fariOn
    		// sent to the car, which is ignored if nothing handles it.
    		cam.transform.Find("rain").gameObject.SetActive(true);
    		RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f, 1);
    		car.SendMessage("fariOn", SendMessageOptions.DontRequireReceiver);
    	}
    	
    	if (world == 3)
    	{
    		RenderSettings.skybox =  skyes[1];
    		cam.transform.Find("snow").gameObject.SetActive(true);
    		RenderSettings.ambientLight = new Color(0.2f, 0.2f, 1f, 1);
    	}
    	if (world == 4)
    	{
     		RenderSettings.skybox = skyes[2];
    	}
    	
    	if (world == 5)
    	{
    		RenderSettings.skybox = skyes[1];
    		RenderSettings.ambientIntensity = 0.13f;
    		// Fog rises from none at 0 units to full at 68 units, and the tagged light is switched
    		// off.
    		RenderSettings.fog = true;
			RenderSettings.fogColor = new Color(0.5f, 0.5f, 0.5f, 1);
			RenderSettings.fogStartDistance = 0;
			RenderSettings.fogEndDistance = 68;
    		lit.gameObject.SetActive(false);
    		car.SendMessage("fariOn", SendMessageOptions.DontRequireReceiver);
    	}
    	
    
    	// The starting segment is the first trigger point and is decorated before build moves
    	// cur_sigment on.
    	cur_sigment_dist = cur_sigment;
    	cur_sigment.GetComponent<Renderer>().material = cur_material;
    	old_end_pos = cur_sigment.transform.Find("end").position;
    	create_detals();
    	build();
    }
 
 	private void build()
 	{
 		for(int i=0; i < 4; i++)
    	{
    		// The int overload of Random.Range excludes its max, so rnd is 0 to 30. Rolls 0–10 (11
    		// of 31) pick a small segment, 11–20 a medium one and 21–30 a big one.
    		rnd=Random.Range(0,31);
 			print(rnd);
 			
 			if (rnd <=10){
 			    inst_sigmet = small_s[Random.Range(0, small_s.Length)];
 			}
 			
 			if (rnd >10 && rnd <=20){
 			    inst_sigmet = medium_s[Random.Range(0, medium_s.Length)];
 			}
 			
 			if (rnd>20){
 			    inst_sigmet = big_s[Random.Range(0, big_s.Length)];
 			}
 			
 			// The new segment is anchored at the previous segment's start marker, which is where
 			// the new segment's end will go.
 			old_end_pos = cur_sigment.transform.Find("start").position;
 			
 			
 			cur_sigment = Instantiate( inst_sigmet, old_end_pos, Quaternion.Euler(270, 0, 0)) as GameObject;
 			cur_sigment.GetComponent<Renderer>().material = cur_material;
 			
 			
 			// Shifts the pivot by its offset from the end marker so that marker lands on the
 			// anchor. Example: spawned at x -100 with its end marker at -60, the offset is -40, so
 			// the pivot moves to -140 and the end sits at -100.
 			temp_sigment_pos = old_end_pos + (cur_sigment.transform.position - cur_sigment.transform.Find("end").position);

 			
 			cur_sigment.transform.position = temp_sigment_pos;
 			
 			// Only the first of the four becomes the trigger point, which leaves three built
 			// segments ahead when the next batch is requested.
 			if (i == 0)
 			{
 				cur_sigment_dist = cur_sigment;
 			}
 			// Parenting lets Update's distance check find and destroy the segment, along with the
 			// scenery create_detals parents to it.
 			cur_sigment.transform.parent = transform;
 			
 			
 			//инстанциация монет
 			inst_coin();
 			 
 			//инстанциация детеалей
 			create_detals();
 		}
 
 	}
 	
 
  	
  	
 	private void inst_coin()
 	{
 		// Uses rnd from the segment just built, so a coin appears for rolls 0 to 5, about 6
 		// segments in 31. The ray starts at y 500 above the segment pivot's x at a fixed z of 5.41
 		// and casts 1000 units down; the coin goes 2 units above the hit. Coins are not parented,
 		// so Update's cleanup does not reach them.
 		if (rnd<6)
 		{
 		 	Physics.Raycast(new Vector3(cur_sigment.transform.position.x, 500, 5.41f),-Vector3.up, out hit, 1000);
 		 	Instantiate(coin, hit.point + new Vector3(0,2,0), Quaternion.identity);
 		 
 		}
 	    
 	}
  	
  	private void create_detals()
  	{
  		// Segment length along x, divided by 5 with integer division and then made positive.
  		// Example: start at -140 and end at -100 gives -40, then -8, then 8.
  		detail_size = Mathf.CeilToInt(cur_sigment.transform.Find("start").position.x - (cur_sigment.transform.Find("end").position.x));
  		detail_size = detail_size/5;
  		detail_size = Mathf.Abs(detail_size);
  		
  		// Scenery x is drawn between the two markers, and z over the 15 units past the end
  		// marker's z.
  		start_x = cur_sigment.transform.Find("end").position.x;
  		end_x = cur_sigment.transform.Find("start").position.x;
  		
  		start_z = cur_sigment.transform.Find("end").position.z;
  		end_z = start_z + 15;
  		
  
  		if (world ==1  || world == 2)
  		{
  			// Worlds 1 and 2 place detail_size/5 rocks, the same number of woods and detail_size*5
  			// grass. With detail_size 8 that is 1, 1 and 40; segments shorter than 25 units get no
  			// rocks or woods.
  			for (int i=0; i < detail_size/5; i++)
  			{
  				// Each item casts down from 500 above the segment pivot. Rocks are lifted 1.5
  				// units off the hit point, and every item is parented to the segment so it goes
  				// when the segment is destroyed.
  				Physics.Raycast(new Vector3(Random.Range(start_x,end_x), cur_sigment.transform.position.y+500, Random.Range(start_z, end_z)),-Vector3.up, out hit, 1000);
  				temp_obj = Instantiate(rocks[Random.Range(0, rocks.Length)],hit.point + new Vector3(0,1.5f,0), Quaternion.Euler(0, 0, 0)) as GameObject;
				temp_obj.transform.parent = cur_sigment.transform;
  			}
  			  	
  			for (int i=0; i < detail_size/5; i++)
  			{
  				Physics.Raycast(new Vector3(Random.Range(start_x,end_x), cur_sigment.transform.position.y+500, Random.Range(start_z, end_z)),-Vector3.up, out hit, 1000);
  				temp_obj = Instantiate(woods[Random.Range(0, woods.Length)],hit.point , Quaternion.Euler(0, 0, 0)) as GameObject;
				temp_obj.transform.parent = cur_sigment.transform;

  			}
  			
  			for (int i=0; i < detail_size*5; i++)
  			{
  				Physics.Raycast(new Vector3(Random.Range(start_x,end_x), cur_sigment.transform.position.y+500, Random.Range(start_z, end_z)),-Vector3.up, out hit, 1000);
  				temp_obj = Instantiate(grass[Random.Range(0, grass.Length)],hit.point , Quaternion.Euler(270, 180, 270)) as GameObject;
				temp_obj.transform.parent = cur_sigment.transform;

  			}
  		}
  		
  		if (world == 3)
  		{
  			for (int i=0; i < detail_size/5; i++)
  			{
  				Physics.Raycast(new Vector3(Random.Range(start_x,end_x), cur_sigment.transform.position.y+500, Random.Range(start_z, end_z)),-Vector3.up, out hit, 1000);
  				temp_obj = Instantiate(rocks[Random.Range(0, rocks.Length)],hit.point + new Vector3(0,1.5f,0), Quaternion.Euler(0, 0, 0)) as GameObject;
				temp_obj.transform.parent = cur_sigment.transform;

  			}
  			  	
  			// World 3 places detail_size items from elki, for example 8 on a 40-unit segment.
  			for (int i=0; i < detail_size; i++)
  			{
  				Physics.Raycast(new Vector3(Random.Range(start_x,end_x), cur_sigment.transform.position.y+500, Random.Range(start_z, end_z)),-Vector3.up, out hit, 1000);
  				temp_obj = Instantiate(elki[Random.Range(0, elki.Length)],hit.point , Quaternion.Euler(0, 0, 0)) as GameObject;
				temp_obj.transform.parent = cur_sigment.transform;

  			}
  		}
  		
  		if (world == 4)
  		{
  			for (int i=0; i < detail_size/5; i++)
  			{
  				Physics.Raycast(new Vector3(Random.Range(start_x,end_x), cur_sigment.transform.position.y+500, Random.Range(start_z, end_z)),-Vector3.up, out hit, 1000);
  				temp_obj = Instantiate(rocks[Random.Range(0, rocks.Length)],hit.point + new Vector3(0,1.5f,0), Quaternion.Euler(0, 0, 0)) as GameObject;
				temp_obj.transform.parent = cur_sigment.transform;
  			}
  			
  			// detail_size/3 with integer division, so a detail_size of 8 gives 2 items from
  			// kaktus.
  			for (int i=0; i < detail_size/3; i++)
  			{
  				Physics.Raycast(new Vector3(Random.Range(start_x,end_x), cur_sigment.transform.position.y+500, Random.Range(start_z, end_z)),-Vector3.up, out hit, 1000);
  				temp_obj = Instantiate(kaktus[Random.Range(0, kaktus.Length)],hit.point , Quaternion.Euler(0, 0, 0)) as GameObject;
				temp_obj.transform.parent = cur_sigment.transform;
  			}
  		}
  		
  		
  		if (world == 5)
  		{
  			for (int i=0; i < detail_size; i++)
  			{
  				Physics.Raycast(new Vector3(Random.Range(start_x,end_x), cur_sigment.transform.position.y+500, Random.Range(start_z, end_z)),-Vector3.up, out hit, 1000);
  				// World 5 places detail_size items from big_woods, each sunk 0.5 units below the
  				// hit point.
  				temp_obj = Instantiate(big_woods[Random.Range(0, big_woods.Length)],hit.point - new Vector3(0,0.5f,0), Quaternion.Euler(0, 0, 0)) as GameObject;
				temp_obj.transform.parent = cur_sigment.transform;
  			}
  		}
  	}
 
 
 
	void  Update ()
	{

		// After build runs, cur_sigment_dist is a segment farther along negative x, so this test
		// starts one batch per crossing.
		if (car.transform.position.x < cur_sigment_dist.transform.position.x)
		{ 
			build();
		}
		
		// A child is removed once the car is more than 700 units past it toward negative x.
		// Destroy takes effect at the end of the frame, so childCount and the indices stay valid
		// through the loop, and end_collider ends on the start marker of the last matching child.
		for (int i=0; i < transform.childCount; i++)
		{
			
			if (car.transform.position.x < transform.GetChild(i).position.x - 700)
			{
				end_collider.transform.position = transform.GetChild(i).Find("start").position;
				Destroy(transform.GetChild(i).gameObject);			
			}
		}
	}

	

	}
