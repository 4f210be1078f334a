using UnityEngine;
using System.Collections;
using System;
[Serializable]
public class car_control : MonoBehaviour
{
 
	// массив колес и колесной мешки
	private WheelCollider[] wheels = new WheelCollider[4];
	private GameObject[] WellMesh = new GameObject[4];
	
	private WheelHit grhit;
	
	// обнуляем контроллер мыши и клавиатуры	
	public bool mouseTest;
	// max speed
	public float max_speed=1500;
	// передаем ускорение
	private float axel;
	// передаем торможение
	private float breake;
	// контроллер касания
	private int fing;
	// меш машинки 
	private Transform car_mesh_root;
	// частицы пыли 
	private ParticleEmitter dust;
	// массив звуков соударения маленького размера
	private AudioSource aud;
	public AudioClip[] small_hits;
	// массив звуков соударения большого размера
	public AudioClip[] big_hits;
	// звуковой клип
	private AudioClip hitclip;
	// логическая переменная проигрывания звука
	private bool can_hit_audio=true;
	// звук скрипа
	public AudioClip skveak_sound;
	// звук начала скрипа
	public AudioClip skveak_sound_start;
	// ригидбоди
	private Rigidbody body;
	// позиция колеса для мешки колеса
	private Vector3 wheel_pos;
	// угол поворота колеса для мешки колеса
	private Quaternion wheel_rot;
	// повреждения
	public float damage;
	// повреждения
	private int rel_damage;
	// плучение повреждения
	private bool can_rel_damage=true;
	// топ скорости
	public int top_speed;
	// координаты порлжения по оси z
	private float car_pos_z;
	// логика игры
	private GameObject logik;
	// камера
	private GameObject cam;
	// объект сонарного датчика
	private GameObject jam_ind_obj;
	// рендер асокиэйшена сонарного датчика
	private Renderer jam_ind_rend;
	// логика попадания в ловушку
	private bool can_jam = true;
	// обнаружения колеса опорой
	private WheelHit grhit_jam;
	// индекс обнаружения колеса опорой
	private int jan_wheel_ind;
	// клип звука попадания в ловушку
	public AudioClip jam_sound;
	// логичекая разрешения управления
	public bool can_controll = true;
	// логическая переменная проигрывания класса при демо
	public bool demo;
	// точка центра масс
	private Transform center_of_mass;
	// объект фары
	private GameObject fari;
	// максимально возможная скорость машины
	public float maximum_speed;
	 
	/// <summary>
	/// Wheels and meshes pair by index: Update copies the pose of wheels[n] to WellMesh[n], so
	/// these child names must stay. wheels[3] alone decides ground contact for dust.
	/// </summary>
	public void Awake () {
		// держим его позицию z возле лееры
		car_pos_z = transform.position.z;
		// присвоение фар в машине
		fari = transform.Find("fari").gameObject;
		//если это билд то на обычные входы мы не реагируем, это сделано потому что удобнее тестирвоать когда задейсвтована мышь или до 2 пальцев
		if(!Application.isEditor)mouseTest=false;
		// присваиваем колеса
		wheels[0] = transform.Find("wheel1").GetComponent<WheelCollider>();
		wheels[1] = transform.Find("wheel2").GetComponent<WheelCollider>();
		wheels[2] = transform.Find("wheel3").GetComponent<WheelCollider>();
		wheels[3] = transform.Find("wheel4").GetComponent<WheelCollider>();
		
		// присваиваем колесные мешки 
		WellMesh[0] = transform.Find("wheel1m").gameObject;
		WellMesh[1] = transform.Find("wheel2m").gameObject;
		WellMesh[2] = transform.Find("wheel3m").gameObject;
		WellMesh[3] = transform.Find("wheel4m").gameObject;
		
		// The GUI, camera and jam indicator are found only when control is on at wake. Otherwise
		// they stay null, and the jam and stop methods use them.
		if(can_controll==true)
		{
		// поиск логики
		logik = GameObject.FindGameObjectWithTag("GUI");
		// поиск камеры
		cam = GameObject.FindGameObjectWithTag("MainCamera");
		// поиск оюбъекта сонарного дачтика
		jam_ind_obj = cam.transform.Find("jam").gameObject;
		// присвоение рендера ассоциации объекта сонарного датчика
		jam_ind_rend = jam_ind_obj.transform.Find("jam_ind").GetComponent<Renderer>();
		}
		// присваиваем аудиоисточник
		aud = GetComponent<AudioSource>();
		// присваиваем ригидбоди
		body = GetComponent<Rigidbody>();
		// присваиваем объект партиклов пыли
		dust = GetComponentInChildren<ParticleEmitter>();
		// присваиваем корень машины
		car_mesh_root = transform.Find("MeshCar");
		// присваиваем точку центра масс
		center_of_mass = transform.Find("center_of_mass");
	}
	public virtual void fariOn () {
		// включаем фары
		fari.SetActive(true);
	}
	/// <summary>
	/// Level 0 is taken as the main menu, so control is never changed there.
	/// </summary>
	public virtual void banerOffer ( bool c ) {
		// если это не главное меню, то управление от конфигурации после оффера
		if(Application.loadedLevel>0)can_controll=c;
	}
	public virtual void Update () {
		// Applied every frame, so moving the center_of_mass child takes effect at once.
		if(center_of_mass!=null)
		// присваиваем точку центра масс
		body.centerOfMass=center_of_mass.localPosition;
		
		// если демо
		if(demo)
		{
			// блокируем колесва
			foreach(WheelCollider tworile in wheels)
			{
				// In demo all wheels are held with brake 10000 and the meshes are not moved to the
				// colliders.
				tworile.brakeTorque=10000;
			}
		}
		else
		{
			for(var n=0;n<4;n++)
			{
				// передаем позицию колеса
				wheels[n].GetWorldPose(out wheel_pos,out wheel_rot);
				// передаем позицию колесной мешки
				WellMesh[n].transform.position=wheel_pos;
				// передаем повороит колесной мешки
				WellMesh[n].transform.rotation=wheel_rot;
			}
		}
		
		
		// Keeps the whole-number part of the peak speed, so 14.9 records as 14.
		if(can_controll==true)
		{
			// если топ скорости меньше абсолютной скорости, то передаем абсолютную скорость в топ скорости
			if(top_speed<body.velocity.magnitude)top_speed = (int)body.velocity.magnitude;
		
			if(mouseTest==false)
			{
		
				// Touch acts only with exactly one finger down; with more, the last input stays.
				// The right half drives forward, the left reverses, and the exact centre does
				// neither.
				for(var i=0;i<=Input.touches.Length-1;i++)
				{
				
					// если это только одно касание
					if(Input.touchCount==1)
					{
					
						// если правая часть экрана
						if(Input.touches[i].position.x>Screen.width/2)
						{
							// передаем текущую сенсорную точку
							fing = Input.touches[i].fingerId;
							// даем газ
							axel=max_speed;
							// тормоз - 0 
							breake=0;
						}
						// если левая часть экрана
						if(Input.touches[i].position.x<Screen.width/2)
						{
							// передаем текущую сенсорную точку
							fing = Input.touches[i].fingerId;
							// даем назад
							axel=-max_speed;
							// тормоз - 0 
							breake=0;
						}
						// если контроллер касания равен стадии окончания или отмены 
						if(Input.GetTouch(i).phase==TouchPhase.Ended||Input.GetTouch(i).phase==TouchPhase.Canceled)
						{
							// выключаем эмиттер пыли
							dust.emit=false;
							// если источник воспроизводит звук
							if(aud.isPlaying)
							{
							}
							// даем газ - 0
							axel=0;
							// включаем тормоз
							breake=100;
						
						}
					}
				}
			}
		
			// Reached only in the editor, since Awake clears mouseTest in builds. Releasing the
			// mouse brakes at 150, releasing a touch at 100.
			if(mouseTest==true)
			{
			
				// если зажата левая кнопка мыши
				if(Input.GetMouseButtonDown(0))
				{
					// даем газ
					axel=max_speed;
					// тормоз - 0 
					breake=0;
				
				}
				// если отжата левая кнопка мыши
				if(Input.GetMouseButtonUp(0))
				{	
					// даем газ - 0
					axel=0;
					// включаем тормоз
					breake=150;
					// выключаем эмиттер пыли
					dust.emit=false;
					// если источник воспроизводит звук
					if(aud.isPlaying)
					{
					}
				}
				
				// если зажата правая кнопка мыши
				if(Input.GetMouseButtonDown(1))
				{
					// даем газ
					axel=-max_speed;
					// тормоз - 0 
					breake=0;
				}
				// если отжата правая кнопка мыши
				if(Input.GetMouseButtonUp(1))
				{	
					// даем газ - 0
					axel=0;
					// включаем тормоз
					breake=150;
					// выключаем эмиттер пыли
					dust.emit=false;
					// если источник воспроизводит звук
					if(aud.isPlaying)
					{
					}
				}
			}
		
			// для каждого колеса
			foreach(WheelCollider tworile in wheels)
			{		
				// передаем для колес ускорение
				tworile.motorTorque = axel;
				// передаем для колес торможение
				tworile.brakeTorque = breake;
			}
		
		}
		// если последнее колесо получает контакт с поверхностью
		if(wheels[3].GetGroundHit(out grhit))
		{
			// Dust needs grip on the last wheel (forward slip under 0.5) and throttle beyond 10
			// either way. Reverse also needs a speed under 20. A magnitude is never negative, so
			// forward throttle needs only grip.
			if(Mathf.Abs(grhit.forwardSlip)<0.5f&&body.velocity.magnitude<20&&axel<-10||Mathf.Abs(grhit.forwardSlip)<0.5f&&body.velocity.magnitude>-20&&axel>10)
			{
				// включаем эмиттер пыли
				dust.emit=true;
			
				// если источник не воспроизводит звук
				if(!aud.isPlaying)
				{
				}
			}
			// если нет условий для заноса
			else
			{
				// выключаем эмиттер пыли
				dust.emit=false;
				// если источник воспроизводит звук
				if(aud.isPlaying)
				{
				}
			}
			
			
			// With zero throttle dust always stops, even when the slip test above turned it on.
			if(axel==0)
			{
				// выкоючаем эмиттер пыли
				dust.emit=false;
				// если источник воспроизодит звук
				if(aud.isPlaying)
				{
				}
				
			}
		}
		// если колесо не получает контакт с поверхностью
		else
		{
			// выключаем эмиттер пыли
			dust.emit=false;
			// если исчочник воспроизводит звук
			if(aud.isPlaying)
			{
			}
			
		}
		// ограничение наклона машины
		if(transform.eulerAngles.x<50&&transform.eulerAngles.x>0||transform.eulerAngles.x>310&&transform.eulerAngles.x<360)if(transform.eulerAngles.z<50||transform.eulerAngles.z>310)
		{
		// выравниваем поворот машины
			transform.eulerAngles=new Vector3(transform.eulerAngles.x,
														Mathf.Lerp(body.rotation.eulerAngles.y,90,0.5f),
														0);
		}
		// обновляем координаты по оси z, позиции
		transform.position=new Vector3(transform.position.x,
												transform.position.y,
												car_pos_z);
		
		print(body.velocity);
		
		// Zero or less turns the cap off. Clamping keeps the direction and only shortens the
		// velocity.
		if(maximum_speed>0)
		{
			//контроллируем максимальную скорость
			if(body.velocity.magnitude>maximum_speed)body.velocity =Vector3.ClampMagnitude(body.velocity,maximum_speed);
		}

	}
	/// <summary>
	/// The torque set here reaches the wheels only if control comes back, because Update copies
	/// axel and breake only while can_controll is true.
	/// </summary>
	public virtual void StopControl () {
		// выходим из корутины анти ловушки
		StopCoroutine("Jam");
		// выключаем объект ожидания появления сонара
		jam_ind_obj.SetActive(false);
		// обнуляем сонарный датчик
		jam_ind_rend.material.SetFloat("_Cutoff",1);
		// выключаем контроллер управления
		can_controll=false;
		
		// выключаем эмиттер пыли
		dust.emit=false;
		// если источнкк воспроизводит звук
		if(aud.isPlaying)
		{
		}
		
		// даем газ 0
		axel=0;
		// включаем тормоз
		breake=100;
	}
	/// <summary>
	/// Runs on every physics step while touching something. can_jam stops a second countdown from
	/// starting until OnCollisionExit re-arms it. A speed below 2 counts as stuck.
	/// </summary>
	public virtual void OnCollisionStay () {
		
		// если можно управлять и можно попасть в ловушку
		if(can_controll==true && can_jam == true)if(body.velocity.magnitude<2)
		{
			// выключаем логику попадания в ловушку
			can_jam = false;
			// запускаем корутину 
			StartCoroutine("Jam");
		}
	}
	/// <summary>
	/// This leaves can_jam false, so no new countdown starts until a contact ends.
	/// </summary>
	public virtual void StopJam () {
		print("Stop Jam");
		// вывхоидм из корутины попадания в ловушку
		StopCoroutine("Jam");
		// выключаем объект сонарного датчика
		jam_ind_obj.SetActive(false);
		// обнуляем сонарный объект
		jam_ind_rend.material.SetFloat("_Cutoff",1);
	}
	/// <summary>
	/// Any contact that ends cancels the countdown and hides replay, so bouncing free of an
	/// obstacle resets the jam.
	/// </summary>
	public virtual void OnCollisionExit () {
		// если можно управлять
		if(can_controll==true)
		{
			// выходим из корутины попадания в ловушку
			StopCoroutine("Jam");
			// включем логику попадания в ловушку
			can_jam = true;
			// выключаем кнопку replay
			logik.SendMessage("HideReplayButton",SendMessageOptions.DontRequireReceiver);
			// выключаем объект сонарного датчика
			jam_ind_obj.SetActive(false);
			// обнуляем сонарный открут
			jam_ind_rend.material.SetFloat("_Cutoff",1);
		}
	}
	/// <summary>
	/// Started and stopped by the name "Jam". After 3 s stuck it shows the replay button, then
	/// fades the cutoff from 1.00 to 0.02 in 99 steps of 0.02 s, about 2 s more, and then sends
	/// Dead.
	/// </summary>
	public virtual IEnumerator Jam () {
		// ожидаем 3 секунды
		yield return new WaitForSeconds(3);
		// даем сообщение о включении кнопки replay
		logik.SendMessage("ReplayButton",SendMessageOptions.DontRequireReceiver);
		// включаем объект сонарного датчика
		jam_ind_obj.SetActive(true);
		// проигрываем звук попадания в ловую
		aud.PlayOneShot(jam_sound);
		//  задаем число 100
		float c = 100;
		// пока c больше 1 делать
		while(c>1)
		{
			// передавать числовую позицию в рендер сонарного датчика
			jam_ind_rend.material.SetFloat("_Cutoff",c/100f);
			// ожидать 0.02 секунды
			yield return new WaitForSeconds(0.02f);
			// c -= 1
			c-=1;
		}
		
		print("dead");
		// даем сообщение конечная ловушки
		logik.SendMessage("Dead",SendMessageOptions.DontRequireReceiver);
		
	}
	/// <summary>
	/// The 0.2 s lock, set here and cleared in RelDemage, lets only the first contact of a burst
	/// count. Damage is a quarter of the impact speed, so a hit at 42 adds 10. Glass breaks above
	/// 20 on the "body" collider or above 35 on any collider. A hit at exactly 35 picks no sound.
	/// </summary>
	public virtual void OnCollisionEnter ( Collision col ) {
		
		// если можно получать урон
		if(can_rel_damage == true)
		{	
			// запрещаем получать урон
			can_rel_damage = false;
			
			// передаем сообщение о соударении с расчётом урона
			col.contacts[0].thisCollider.gameObject.SendMessage("CollisionEnter",col.relativeVelocity.magnitude,SendMessageOptions.DontRequireReceiver);
		
			// смотрим имя objecta соударения и если это 'body', то передаем сообщение в BroadcastMessage, для разбитого стекла
			if(col.contacts[0].thisCollider.gameObject.name=="body"&&col.relativeVelocity.magnitude>20||col.relativeVelocity.magnitude>35)car_mesh_root.gameObject.BroadcastMessage("BreakeGlass",SendMessageOptions.DontRequireReceiver);
			
			// если относительная скорость соударения меньше 35
			if(col.relativeVelocity.magnitude<35)
			{
				// берем рандумный звук для соударения небольшой силы
				hitclip = small_hits[UnityEngine.Random.Range(0,small_hits.Length)];
				// запускаем корутину проигрывания соударения
				StartCoroutine("PlayAudioHit");
			}
			// если относительная скорость соударения больше 35
			if(col.relativeVelocity.magnitude>35)
			{
				// берем рандумный звук для соударения сильной силы
				hitclip = big_hits[UnityEngine.Random.Range(0,big_hits.Length)];
				// запускаем корутину проигрывания соударения
				StartCoroutine("PlayAudioHit");
			}
			
			// переменная урона
			rel_damage = (int)(col.relativeVelocity.magnitude/4);
			// стартуем корутину получения урона
			StartCoroutine("RelDemage");
		}
	}
	/// <summary>
	/// Damage is added at once; only the re-enable waits, so contacts within 0.2 s add nothing.
	/// </summary>
	public virtual IEnumerator RelDemage () {
		// увеличиваем поврежедения
		damage+=rel_damage;
		// ожидание в 0.2 секунды
		yield return new WaitForSeconds(0.2f);
		// разрешаем получение поведений
		can_rel_damage = true;
	}
	public virtual void AddDamage () {
		// повреждения увеличиваются на 10
		damage+=10;
	}
	/// <summary>
	/// Hits that overlap are dropped, not queued: a new clip plays only after the previous clip's
	/// full length has passed.
	/// </summary>
	public virtual IEnumerator PlayAudioHit () {
		// если можно проигрывать звдк соуадрения
		if(can_hit_audio)
		{
			// запрещаем проигрывать сруд соудлнеия
			can_hit_audio = false;
			// проигрываем звук соударения
			aud.PlayOneShot(hitclip);
			// ожидание длительности клипа
			yield return new WaitForSeconds(hitclip.length);
			// разрешаем проигрывать звук соударения
			can_hit_audio = true;
		}
	}
	public virtual void Main () {
	}
}
