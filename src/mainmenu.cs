/*
 * Runs the game's main menu as a string-named state machine. Awake looks up the interface nodes by
 * hierarchy path, loads the saved coins, car choice, unlocks and music setting from PlayerPrefs,
 * applies the text for the device language and may grant a daily reward. Update then routes each
 * touch to the branch for the current state: title screen, car browsing and buying, slot machine,
 * coin purchase and video windows, episode and level pickers. Other objects are reached only
 * through SendMessage with DontRequireReceiver, so a missing receiver is silently ignored. Leaving
 * the menu goes through the LoadLevel fade.
 */
using UnityEngine;
using System.Collections;
using System.Text;

[System.Serializable]
public class mainmenu : MonoBehaviour {
	
	GUITexture black_splash;
	GUITexture play_button;
	GUIText play_button_text;

	Transform game_tupe_obj_root;
	GUITexture levels_select_button;
	GUITexture endless_select_button;

	GUITexture[] 	worlds_buttons = new GUITexture[5];

	GameObject episodes_root;
	GUITexture bridge_episode_button;
	GUITexture city_episode_button;
	GUITexture city_episode_lock;
	Transform levels_root;
	public GUITexture[] 	levels = new GUITexture[20];
	Transform levels_city_root;
	public GUITexture[] 	levels_city = new GUITexture[20];
	bool unlock_city;
	
	GameObject update_window;
	GUIText update_window_text;
	GUITexture updates_ok_button;
	
	GUITexture red_button;
	GUITexture blue_button;
	GUITexture white_blue_button;
	GUITexture green_button;
	GUITexture white_green_button;
	GUITexture yelow_button;
	GUITexture purple_button;
	GUITexture black_button;

	GameObject car;
	GameObject biling;

	/// <summary>
	/// Current menu screen. Update compares it to literals such as "title", "automat",
	/// "automat_win", "wait_biiling_connect", "addmoney", "nomoney", "reward", "episodes",
	/// "levels", "levels_city", "day_reward" and "updates". "load" and "wait_biling" have no
	/// branch, so touches are ignored until code outside Update changes the state.
	/// </summary>
	string state = "title";

	/// <summary>
	/// Scene name passed to Application.LoadLevel. It is copied from the tapped level button's
	/// name, which OpenLevelsBrige and OpenLevelsCity rewrite.
	/// </summary>
	string level_for_load;
	string nextstate = "title";
	 
	public AudioClip button_sound;

	AudioSource aud;
	GameObject analitics;

	public Texture[] coins_textures;

	Transform car_changer_root;
	GUIText money;
	GUITexture left_arrov;
	GUITexture right_arrov;
	GUITexture bay_button;
	GUIText bay_button_text;
	GUITexture select_button;
	GUIText select_button_text;
	public Transform selected_texture;
	Transform lock_texture;
	GUIText lock_car_cost;

	/// <summary>
	/// Index into cars of the car being browsed. It can differ from cur_car, which is the car that
	/// is selected and saved.
	/// </summary>
	int car_index;
	string car_index_string;
	/// <summary>
	/// Last browsed index that Update passed to ChangeCar. It starts at 0, so with a saved car
	/// other than index 0 the first title touch triggers one ChangeCar for the same car.
	/// </summary>
	int temp_car_index;
	string temp_car_index_string;

	public GameObject cur_car_obj;
	int cur_car_cost;
	GUIText caoins_text;
	string car_state;

	public Transform no_money_window;
	GUIText no_money_window_text;
	GUITexture on_money_ok_button;
	GUITexture on_money_video_button;
	GUIText no_money_video_text;

	Transform reward_window;
	GUIText reward_window_text;
	GUITexture reward_ok_button;

	GUITexture pluse_money_button;

	Transform add_money_window;
	GUIText add_money_text;
	GUITexture add_money_ok_button;
	GUITexture biling_10_button;
	GUIText biling_10_button_text;
	GUITexture biling_50_button;
	GUIText biling_50_button_text;
	GUITexture biling_150_button;
	GUIText biling_150_button_text;
	GUITexture biling_300_button;
	GUIText biling_300_button_text;
	GUITexture biling_500_button;
	GUIText biling_500_button_text;
	GUITexture biling_1000_button;
	GUIText biling_1000_button_text;
	GUITexture biling_3000_button;
	GUIText biling_3000_button_text;

	Transform wait_billing_message;
	GUIText wait_biiling_text;
	GUITexture wait_billing_close;


	public GameObject goole_biling;

	/// <summary>
	/// Mirror of the PlayerPrefs "coins" value. Some paths change this field and then save it.
	/// Others change PlayerPrefs and then reload it through UpdateCoins.
	/// </summary>
	public int coins;


	/// <summary>
	/// Car prefabs, matched against saved names through GameObject.name. Element order sets the
	/// order the arrows step through.
	/// </summary>
	public GameObject[] cars;
	public int cur_car;
	string cur_car_string;

	public AudioClip spend_money_sound;

	GUITexture vk_button;

	public bool unityAds;
	public bool adColony;

	Transform 	cam;
	/// <summary>
	/// Fixed camera pose for the slot machine view. OpenAutomat applies it, and CloseAutomat
	/// restores the cam_norm values captured in Awake.
	/// </summary>
	Vector3 	automat_cam_pos = new Vector3(-3.98f,8.07f,-19.7f);
	Vector3 	automat_cam_rot = new Vector3(12.9f,202f,-1.5f);
	Vector3 	cam_norm_pos;
	Vector3 	cam_norm_rot;
	Transform 	automat_gui;
	GUIText 	money_text;
	GUITexture 	pluse_button_automat;

	GUITexture 	back_button_automat;
	GUIText 	back_automat_text;
	/// <summary>
	/// State to go back to when the billing wait window is closed or reports a connection error.
	/// </summary>
	string 		prev_state;

	GameObject 	automat;

	Transform 	automat_win_window;
	GUIText 	automat_win_text;
	GUIText 	automat_win_coins;
	GUITexture	automat_win_coin;
	GUITexture 	automat_win_car;
	GUITexture 	autonat_win_ok_button;

	int 		day_reward;
	int 		year_reward;
	int 		time_reward;
	Transform 	day_reward_window;
	GUIText 	day_reward_first_text;
	GUIText 	day_reward_second_text;
	GUIText 	day_reward_days_text;
	string 		day_reward_days_word;
	GUIText 	day_reward_coins_text;
	GUITexture 	day_reward_ok_button;


	GUITexture 	music_control;
	Texture 	music_on_texture;
	public Texture 	music_off_texture;
	GameObject 	music_manager;

	/// <summary>
	/// Makes one touch on the music icon flip the setting only once. Without it, the second check
	/// would see the value the first check just saved and switch it back.
	/// </summary>
	bool can_press = true;
	/// <summary>
	/// Must run before the first Update: Update dereferences the cached GUITextures, coins and cars
	/// without null checks.
	/// </summary>
	public virtual void Awake (){
		music_control = transform.Find("music").GetComponent<GUITexture>();
		music_manager = GameObject.FindGameObjectWithTag("music");
		music_on_texture = music_control.texture;

		// "music" 0 means on and 1 means off. A missing key reads as 0, so a first launch plays
		// music. Writing the value back stores the key explicitly.
		if(PlayerPrefs.GetInt("music") == 0){
			music_control.texture = music_on_texture;
			if(music_manager!=null)music_manager.SendMessage("MusicPlay",SendMessageOptions.DontRequireReceiver);
			PlayerPrefs.SetInt("music",0);
		}
		if(PlayerPrefs.GetInt("music") == 1){
			music_control.texture= music_off_texture;
			if(music_manager!=null)music_manager.SendMessage("MusicStop",SendMessageOptions.DontRequireReceiver);
			PlayerPrefs.SetInt("music",1);
		}


		// In the editor, every bridge and city level and the city episode are unlocked so they can
		// be tested without progress.
		if(Application.isEditor){
			
			PlayerPrefs.SetInt("City",1);
			for(int g=0;g<levels.Length;g++)PlayerPrefs.SetInt("level"+g,1);
			for(int g=0;g<levels_city.Length;g++)PlayerPrefs.SetInt("desert"+(g+1),1);
		}
		// Captures the menu camera pose once, so CloseAutomat can return to it after the slot
		// machine view.
		cam = GameObject.FindGameObjectWithTag("MainCamera").transform;
		cam_norm_pos = cam.position;
		cam_norm_rot = cam.eulerAngles;

	
		// One-time starting gift: the first launch without the "StartReward" key adds 20 coins,
		// and the key then stops it from repeating.
		if(!PlayerPrefs.HasKey("StartReward")){
			PlayerPrefs.SetInt("StartReward",1);
			PlayerPrefs.SetInt("coins",PlayerPrefs.GetInt("coins")+20);
		}
		coins = PlayerPrefs.GetInt("coins");
		cur_car = PlayerPrefs.GetInt("CurCar");
		// Older saves may hold only the numeric "CurCar". The ifs map indices 0 to 6 to a name and
		// save it. Any other index leaves cur_car_string null, so no prefab matches below.
		if(PlayerPrefs.HasKey("CurCarString"))cur_car_string = PlayerPrefs.GetString("CurCarString");
		else{
			if(cur_car == 0){
				cur_car_string = "oka";
				PlayerPrefs.SetString("CurCarString",cur_car_string);
			}
			if(cur_car == 1){
				cur_car_string = "bux";
				PlayerPrefs.SetString("CurCarString",cur_car_string);
			}
			if(cur_car == 2){
				cur_car_string = "pirojok";
				PlayerPrefs.SetString("CurCarString",cur_car_string);
			}
			if(cur_car == 3){
				cur_car_string = "niva";
				PlayerPrefs.SetString("CurCarString",cur_car_string);
			}
			if(cur_car == 4){
				cur_car_string = "hilux";
				PlayerPrefs.SetString("CurCarString",cur_car_string);
			}
			if(cur_car == 5){
				cur_car_string = "landrov";
				PlayerPrefs.SetString("CurCarString",cur_car_string);
			}
			if(cur_car == 6){
				cur_car_string = "nitro";
				PlayerPrefs.SetString("CurCarString",cur_car_string);
			}
		}
		// cur_car is reset to the prefab's position in cars, so the index follows the array order
		// rather than the saved number. The instance made here keeps Unity's "(Clone)" name, and
		// ChangeCar at the end of Awake replaces it.
		for(int i =0; i < cars.Length; i++){
			if(cur_car_string == cars[i].name){
				cur_car = i;
				cur_car_obj = Instantiate(cars[i],Vector3.zero,Quaternion.identity) as GameObject;
			}
		}
		car_index = cur_car;
		car_index_string = cur_car_string;



		aud = GetComponent<AudioSource>();

		// The first level of each episode is always unlocked, because the pickers read keys
		// "level0" and "desert0" for the first button.
		PlayerPrefs.SetInt("level0",1);
		PlayerPrefs.SetInt("desert0",1);
		
	
		black_splash = transform.Find("black_splash").GetComponent<GUITexture>();

		play_button = transform.Find("play_button").GetComponent<GUITexture>();

		game_tupe_obj_root = transform.Find("game_tupe");
		levels_select_button = transform.Find("game_tupe/levels").GetComponent<GUITexture>();
		endless_select_button = transform.Find("game_tupe/endless").GetComponent<GUITexture>();

		play_button_text = play_button.transform.Find("text").GetComponent<GUIText>();

		episodes_root = transform.Find("episodes").gameObject;
		bridge_episode_button = episodes_root.transform.Find("episod_bridge").GetComponent<GUITexture>();
		city_episode_button = episodes_root.transform.Find("episod_city").GetComponent<GUITexture>();
		city_episode_lock = episodes_root.transform.Find("episod_city/lock").GetComponent<GUITexture>();

		levels_root = this.transform.Find("levels");
		levels_city_root = this.transform.Find("levels_desert");
		
		update_window = transform.Find("updates").gameObject;
		update_window_text = update_window.transform.Find("text").GetComponent<GUIText>();
		updates_ok_button = update_window.transform.Find("ok").GetComponent<GUITexture>();

		red_button		= transform.Find("color_button_red").GetComponent<GUITexture>();
		blue_button		= transform.Find("color_button_blue").GetComponent<GUITexture>();
		white_blue_button	= transform.Find("color_button_blue_white").GetComponent<GUITexture>();
		green_button	= transform.Find("color_button_green").GetComponent<GUITexture>();
		white_green_button	= transform.Find("color_button_green_white").GetComponent<GUITexture>();
		yelow_button	= transform.Find("color_button_yelow").GetComponent<GUITexture>();
		purple_button	= transform.Find("color_button_purple").GetComponent<GUITexture>();
		black_button	= transform.Find("color_button_black").GetComponent<GUITexture>();

		car_changer_root = transform.Find("car_changer");
		money = car_changer_root.Find("money_box/coins").GetComponent<GUIText>();
		left_arrov = car_changer_root.Find("arrov_left").GetComponent<GUITexture>();
		right_arrov = car_changer_root.Find("arrov_right").GetComponent<GUITexture>();
		bay_button = car_changer_root.Find("bay").GetComponent<GUITexture>();
		select_button = car_changer_root.Find("select").GetComponent<GUITexture>();

		selected_texture = car_changer_root.Find("selected");
		lock_texture = car_changer_root.Find("lock");
		lock_car_cost = lock_texture.Find("text").GetComponent<GUIText>();

		// Same GUIText as money. Update writes the balance into it every frame.
		caoins_text = car_changer_root.Find("money_box/coins").GetComponent<GUIText>();

		bay_button_text = bay_button.transform.Find("text").GetComponent<GUIText>();
		select_button_text= select_button.transform.Find("text").GetComponent<GUIText>();

		no_money_window = this.transform.Find("no_money_message"); 
		no_money_window_text = no_money_window.Find("text").GetComponent<GUIText>();
		on_money_ok_button = no_money_window.Find("ok").GetComponent<GUITexture>();
		on_money_video_button = no_money_window.Find("get").GetComponent<GUITexture>();
		no_money_video_text = on_money_video_button.transform.Find("text").GetComponent<GUIText>();

		reward_window = this.transform.Find("revarded_money_message"); 
		reward_window_text = reward_window.Find("text").GetComponent<GUIText>();
		reward_ok_button = reward_window.Find("ok").GetComponent<GUITexture>();

		pluse_money_button = car_changer_root.Find("money_box/pluse").GetComponent<GUITexture>();
		add_money_window = this.transform.Find("add_money_message"); 
		add_money_text = add_money_window.Find("text").GetComponent<GUIText>();
		add_money_ok_button = add_money_window.Find("ok").GetComponent<GUITexture>();
		biling_10_button = add_money_window.Find("10").GetComponent<GUITexture>();
		biling_10_button_text = biling_10_button.transform.Find("text").GetComponent<GUIText>();
		biling_50_button = add_money_window.Find("50").GetComponent<GUITexture>();
		biling_50_button_text = biling_50_button.transform.Find("text").GetComponent<GUIText>();
		biling_150_button = add_money_window.Find("150").GetComponent<GUITexture>();
		biling_150_button_text = biling_150_button.transform.Find("text").GetComponent<GUIText>();
		biling_300_button = add_money_window.Find("300").GetComponent<GUITexture>();
		biling_300_button_text = biling_300_button.transform.Find("text").GetComponent<GUIText>();
		biling_500_button = add_money_window.Find("500").GetComponent<GUITexture>();
		biling_500_button_text = biling_500_button.transform.Find("text").GetComponent<GUIText>();
		biling_1000_button = add_money_window.Find("1000").GetComponent<GUITexture>();
		biling_1000_button_text = biling_1000_button.transform.Find("text").GetComponent<GUIText>();
		biling_3000_button = add_money_window.Find("3000").GetComponent<GUITexture>();
		biling_3000_button_text = biling_3000_button.transform.Find("text").GetComponent<GUIText>();

		wait_billing_message = this.transform.Find("wait_billing_message");
		wait_biiling_text = wait_billing_message.Find("text").GetComponent<GUIText>();
		wait_billing_close = wait_billing_message.Find("close").GetComponent<GUITexture>();

		vk_button = transform.Find("vk_button").GetComponent<GUITexture>();
		
		day_reward_window = this.transform.Find("day_reward");
		day_reward_first_text = day_reward_window.Find("text1").GetComponent<GUIText>();
		day_reward_second_text = day_reward_window.Find("text2").GetComponent<GUIText>();
		day_reward_days_text = day_reward_window.Find("days").GetComponent<GUIText>();
		day_reward_coins_text = day_reward_window.Find("reward").GetComponent<GUIText>();
		day_reward_ok_button = day_reward_window.Find("ok").GetComponent<GUITexture>();

		automat_gui = transform.Find("automat");
		money_text = automat_gui.Find("money_box/coins").GetComponent<GUIText>();
		pluse_button_automat = automat_gui.Find("money_box/pluse").GetComponent<GUITexture>();
		back_button_automat= automat_gui.Find("back_button").GetComponent<GUITexture>();
		back_automat_text = back_button_automat.transform.Find("text").GetComponent<GUIText>();

		automat_win_window = automat_gui.Find("win");
		automat_win_text = automat_win_window.Find("text").GetComponent<GUIText>();
		automat_win_coins = automat_win_window.Find("coins").GetComponent<GUIText>();
		automat_win_coin = automat_win_window.Find("coin").GetComponent<GUITexture>();
		automat_win_car = automat_win_window.Find("car").GetComponent<GUITexture>();
		autonat_win_ok_button = automat_win_window.Find("ok").GetComponent<GUITexture>();

		automat = GameObject.FindGameObjectWithTag("automat");

		car = GameObject.FindGameObjectWithTag("Player");
		print("find car ixvitor");
		analitics = GameObject.FindGameObjectWithTag("analit");
		goole_biling = GameObject.FindGameObjectWithTag("billing");
		print("find analitics ixvitor");
		
		if(PlayerPrefs.GetInt("City") == 1){
			unlock_city = true;
			city_episode_lock.gameObject.SetActive(false);
		}

		// Fills indices 0 to 19 from children named "1" to "20", replacing whatever the inspector
		// assigned. Child i goes to index i-1.
		for(int i =1; i < 21;i++)levels[i-1] = transform.Find("levels/"+i).GetComponent<GUITexture>();
		for(int i =1; i < 21;i++)levels_city[i-1] = transform.Find("levels_desert/"+i).GetComponent<GUITexture>();
		// Endless world buttons are taken by child order under "endless_worlds", not by name.
		for(int i =0; i < worlds_buttons.Length; i++)worlds_buttons[i] = transform.Find("endless_worlds").GetChild(i).GetComponent<GUITexture>();

		biling = GameObject.FindGameObjectWithTag("ads");

		// English text is assigned first as the default. Each language block below overwrites it,
		// and an unmatched system language keeps English.
		play_button_text.text = "Play";
		update_window_text.text = "Watch for updates."+System.Environment.NewLine+"More levels coming soon.";
		bay_button_text.text = "Buy";
		select_button_text.text = "Select";
		no_money_window_text.text = "You do not"+System.Environment.NewLine+"have coins";
		no_money_video_text.text = "Get";
		reward_window_text.text = "Сongratulations"+System.Environment.NewLine+"you've earned";
		add_money_text.text = "Not enough coins?";
		wait_biiling_text.text = "Please wait ...";
		biling_10_button_text.text = "Video";
		automat_win_text.text = "Congratulations"+System.Environment.NewLine+" You Win";
		back_automat_text.text = "Back";
		day_reward_first_text.text = "Back in a few days"+System.Environment.NewLine+" for biggest reward";
		day_reward_second_text.text = "Your reward";
		day_reward_days_word = "days";
		print(day_reward_days_word);

		if(Application.systemLanguage == SystemLanguage.Russian){
			play_button_text.text = "Играть";
			update_window_text.text = "Следите за обновлениями."+System.Environment.NewLine+"Скоро будут новые уровни";
			bay_button_text.text = "Купить";
			select_button_text.text = "Выбрать";
			no_money_window_text.text = "У вас не"+System.Environment.NewLine+"хватает монет";
			no_money_video_text.text = "Получить";
			reward_window_text.text = "Поздравляем"+System.Environment.NewLine+"вы заработали";
			add_money_text.text = "Не хватает монет?";
			wait_biiling_text.text = "Пожалуйста подождите ...";
			biling_10_button_text.text = "Видео";
			automat_win_text.text = "ПОЗДРАВЛЯЕМ"+System.Environment.NewLine+"Вы Выйграли";
			back_automat_text.text = "Назад";
			day_reward_first_text.text = "Возвращайтесь через несколько"+System.Environment.NewLine+"дней за большой наградой";
			day_reward_second_text.text = "Ваша награда";
			day_reward_days_word = "дней";
			print(day_reward_days_word);
		}

		if(Application.systemLanguage == SystemLanguage.Italian){
			play_button_text.text = "Giocare";
			update_window_text.text = "Seguite gli aggiornamenti."+System.Environment.NewLine+"Preso saranno disponibili"+System.Environment.NewLine+"nuovi livelli.";
			bay_button_text.text = "Acquistare";
			select_button_text.text = "Selezionare";
			no_money_window_text.text = "Non"+System.Environment.NewLine+"abbastanza monete";
			no_money_video_text.text = "Ricevere";
			reward_window_text.text = "Congratulazioni"+System.Environment.NewLine+"hai guadagnato";
			add_money_text.text = "Non abbastanza"+System.Environment.NewLine+"monete?";
			wait_biiling_text.text = "Attendere prego ...";
			biling_10_button_text.text = "Video";
			automat_win_text.text = "Congratulazioni"+System.Environment.NewLine+"Si vince";
			back_automat_text.text = "fa";
			day_reward_first_text.text = "Tornate in pochi giorni"+System.Environment.NewLine+" per una grande ricompensa";
			day_reward_second_text.text = "La vostra ricompensa";
			day_reward_days_word = "giorni";
		}

		if(Application.systemLanguage == SystemLanguage.French){
			play_button_text.text = "Jouer";
			update_window_text.text = "Suivez les mises à jour."+System.Environment.NewLine+"De nouveaux niveaux "+System.Environment.NewLine+"sont à venir.";
			bay_button_text.text = "Acheter";
			select_button_text.text = "Sélectionner";
			no_money_window_text.text = "Pas assez "+System.Environment.NewLine+"de pièces";
			no_money_video_text.text = "Ricevere";
			reward_window_text.text = "Félicitations"+System.Environment.NewLine+"vous gagnez de";
			add_money_text.text = "Pas assez de "+System.Environment.NewLine+"pièces de monnaie?";
			wait_biiling_text.text = "S'il vous plaît patientero ...";
			biling_10_button_text.text = "Vidéo";
			automat_win_text.text = "Félicitations"+System.Environment.NewLine+"vous gagnez";
			back_automat_text.text = "Il ya";
			day_reward_first_text.text = "Revenez dans quelques jours pour"+System.Environment.NewLine+" une grande récompense";
			day_reward_second_text.text = "votre récompense";
			day_reward_days_word = "journées";
		}

		if(Application.systemLanguage == SystemLanguage.Spanish){
			play_button_text.text = "Jugar";
			update_window_text.text = "Mantente informado sobre "+System.Environment.NewLine+" las actualizaciones."+System.Environment.NewLine+"Pronto habrá nuevos niveles.";
			bay_button_text.text = "Comprar";
			select_button_text.text = "Elija";
			no_money_window_text.text = "No hay "+System.Environment.NewLine+"suficientes monedas";
			no_money_video_text.text = "Conseguir";
			reward_window_text.text = "¡Felicidades"+System.Environment.NewLine+"que ganas";
			add_money_text.text = "No hay suficientes "+System.Environment.NewLine+"monedas?";
			wait_biiling_text.text = "Gracias por esperar ...";
			biling_10_button_text.text = "Video";
			automat_win_text.text = "¡Felicidades"+System.Environment.NewLine+"Usted gana";
			back_automat_text.text = "hace";
			day_reward_first_text.text = "Vuelve en unos pocos días"+System.Environment.NewLine+" para una gran recompensa";
			day_reward_second_text.text = "Tu recompensa";
			day_reward_days_word = "día";
		}

		if(Application.systemLanguage == SystemLanguage.German){
			play_button_text.text = "Spielen";
			update_window_text.text = "Bleiben Sie über Updates "+System.Environment.NewLine+" auf dem Laufenden."+System.Environment.NewLine+"Bald kommen weitere Level hinzu.";
			bay_button_text.text = "Kaufen";
			select_button_text.text = "Auswählen";
			no_money_window_text.text = "Genügend"+System.Environment.NewLine+"Münzen";
			no_money_video_text.text = "Erhalten";
			reward_window_text.text = "Glückwünsche"+System.Environment.NewLine+"Sie verdienen";
			add_money_text.text = "Zu wenig Coins!";
			wait_biiling_text.text = "Bitte warten ...";
			biling_10_button_text.text = "Video";
			automat_win_text.text = "¡Glückwünsche"+System.Environment.NewLine+"Sie gewinnen";
			back_automat_text.text = "zurück";
			day_reward_first_text.text = "Kommen Sie zurück in ein paar Tagen"+System.Environment.NewLine+" für eine große Belohnung";
			day_reward_second_text.text = "Ihre Belohnung";
			day_reward_days_word = "Tage";
		}
		if(Application.systemLanguage == SystemLanguage.Chinese){
			play_button_text.text = "玩游戏";
			update_window_text.text = "注意更新。"+System.Environment.NewLine+"新关卡马上要出现了。";
			bay_button_text.text = "买";
			select_button_text.text = "选择";
			no_money_window_text.text = "不够"+System.Environment.NewLine+"投币式";
			no_money_video_text.text = "收到";
			reward_window_text.text = "祝贺您"+System.Environment.NewLine+"你赚";
			add_money_text.text = "没有足够的硬币？";
			wait_biiling_text.text = "请稍候 ...";
			biling_10_button_text.text = "视频";
			automat_win_text.text = "祝贺您"+System.Environment.NewLine+"你赢了";
			back_automat_text.text = "前";
			day_reward_first_text.text = "回来在几天"+System.Environment.NewLine+"为一个伟大的奖励";
			day_reward_second_text.text = "你的回报";
			day_reward_days_word = "天";
		}
		if(Application.systemLanguage == SystemLanguage.Portuguese){
			play_button_text.text = "Jogar";
			update_window_text.text = "Fique de olho em atualizações."+System.Environment.NewLine+"Mais níveis em breve.";
			bay_button_text.text = "Comprar";
			select_button_text.text = "Selecionar";
			no_money_window_text.text = "Carente"+System.Environment.NewLine+"Coin";
			no_money_video_text.text = "Receber";
			reward_window_text.text = "Parabéns"+System.Environment.NewLine+"você ganha";
			add_money_text.text = "Moedas não é suficiente?";
			wait_biiling_text.text = "espere por favor ...";
			biling_10_button_text.text = "vídeo";
			automat_win_text.text = "Parabéns"+System.Environment.NewLine+"você ganhar";
			back_automat_text.text = "atrás";
			day_reward_first_text.text = "Volte em alguns dias"+System.Environment.NewLine+" para uma grande recompensa";
			day_reward_second_text.text = "a tua recompensa";
			day_reward_days_word = "dias";
		}
		
		// Daily reward. Same year and a later day: stored day 100 and today 103 give 3 days. Same
		// or earlier day: no reward, and state stays "title".
		if(PlayerPrefs.HasKey("day_reward")){
			day_reward = PlayerPrefs.GetInt("day_reward");
			year_reward = PlayerPrefs.GetInt("year_reward");
			if(System.DateTime.Today.DayOfYear > day_reward && System.DateTime.Today.Year == year_reward){
				time_reward = System.DateTime.Today.DayOfYear - day_reward;
				state = "day_reward";
				PlayerPrefs.SetInt("day_reward",System.DateTime.Today.DayOfYear);
				PlayerPrefs.SetInt("year_reward",System.DateTime.Today.Year);
				DayReward();
			}else{
				// Year change: stored day 360 and today day 5 give 365 - 360 + 5 = 10 days, so 100
				// coins.
				if(System.DateTime.Today.Year > year_reward){
					time_reward = 365 - day_reward + System.DateTime.Today.DayOfYear;
					state = "day_reward";
					PlayerPrefs.SetInt("day_reward",System.DateTime.Today.DayOfYear);
					PlayerPrefs.SetInt("year_reward",System.DateTime.Today.Year);
					DayReward();
				}
			}
		}else{
			// No saved reward date means a first launch: today is recorded and one day (10 coins)
			// is paid at once.
			state = "day_reward";
			PlayerPrefs.SetInt("day_reward",System.DateTime.Today.DayOfYear);
			PlayerPrefs.SetInt("year_reward",System.DateTime.Today.Year);
			time_reward = 1;
			DayReward();
		}
		print(time_reward);

		// Builds the browsed car and its buttons before any touch. StartSplash then fades the
		// black cover out.
		ChangeCar();
		StartCoroutine("StartSplash");
		print("ixvitor coroutine start");
	}

	/// <summary>
	/// Rebuilds the preview car from car_index_string and sets car_state, which the Select and Buy
	/// handlers check. "selected" is the saved car, "no_selected" is owned but not chosen, and
	/// "no_bayed" is not owned. A car is owned when PlayerPrefs holds 1 under its name; "oka" and
	/// "mini" count as owned without a key.
	/// </summary>
	public virtual void  ChangeCar (){
		temp_car_index_string = car_index_string;
		// The previous preview is destroyed before a new one is made, so only one preview car
		// exists. If no prefab name matches, cur_car_obj still refers to the destroyed object.
		GameObject.Destroy(cur_car_obj);
		foreach(GameObject c in cars){
			if(car_index_string == c.name){
				cur_car_obj = Instantiate(c,Vector3.zero,Quaternion.identity) as GameObject;
				// Renamed to the prefab name so the name checks below, and the PlayerPrefs key
				// written on purchase, match without the "(Clone)" suffix.
				cur_car_obj.name = c.name;
			}
		}
		// Everything is hidden first, and exactly one matching branch re-enables its controls. A
		// name not listed below leaves all four hidden and car_state unchanged.
		bay_button.gameObject.SetActive(false);
		lock_texture.gameObject.SetActive(false);
		selected_texture.gameObject.SetActive(false);
		select_button.gameObject.SetActive(false);
		if(cur_car_obj.name == "oka")if(cur_car_string == car_index_string){car_state = "selected";selected_texture.gameObject.SetActive(true);select_button.gameObject.SetActive(false);}else{car_state = "no_selected";selected_texture.gameObject.SetActive(false);select_button.gameObject.SetActive(true);}

		if(cur_car_obj.name == "mini")if(cur_car_string == car_index_string){car_state = "selected";selected_texture.gameObject.SetActive(true);select_button.gameObject.SetActive(false);}else{car_state = "no_selected";selected_texture.gameObject.SetActive(false);select_button.gameObject.SetActive(true);}

		// Locked cars show the lock and price, and set cur_car_cost, which the Buy handler
		// compares with coins. For example, "jiga" costs 50.
		if(cur_car_obj.name == "jiga")if(PlayerPrefs.GetInt("jiga") == 1)if(cur_car_string == car_index_string){car_state = "selected";selected_texture.gameObject.SetActive(true);select_button.gameObject.SetActive(false);}else{car_state = "no_selected";selected_texture.gameObject.SetActive(false);select_button.gameObject.SetActive(true);}else{car_state = "no_bayed";cur_car_cost = 50;bay_button.gameObject.SetActive(true);lock_texture.gameObject.SetActive(true);lock_car_cost.text = cur_car_cost.ToString();}

		if(cur_car_obj.name == "gorb")if(PlayerPrefs.GetInt("gorb") == 1)if(cur_car_string == car_index_string){car_state = "selected";selected_texture.gameObject.SetActive(true);select_button.gameObject.SetActive(false);}else{car_state = "no_selected";selected_texture.gameObject.SetActive(false);select_button.gameObject.SetActive(true);}else{car_state = "no_bayed";cur_car_cost = 60;bay_button.gameObject.SetActive(true);lock_texture.gameObject.SetActive(true);lock_car_cost.text = cur_car_cost.ToString();}

		if(cur_car_obj.name == "gazz")if(PlayerPrefs.GetInt("gazz") == 1)if(cur_car_string == car_index_string){car_state = "selected";selected_texture.gameObject.SetActive(true);select_button.gameObject.SetActive(false);}else{car_state = "no_selected";selected_texture.gameObject.SetActive(false);select_button.gameObject.SetActive(true);}else{car_state = "no_bayed";cur_car_cost = 75;bay_button.gameObject.SetActive(true);lock_texture.gameObject.SetActive(true);lock_car_cost.text = cur_car_cost.ToString();}

		if(cur_car_obj.name == "ice")if(PlayerPrefs.GetInt("ice") == 1)if(cur_car_string == car_index_string){car_state = "selected";selected_texture.gameObject.SetActive(true);select_button.gameObject.SetActive(false);}else{car_state = "no_selected";selected_texture.gameObject.SetActive(false);select_button.gameObject.SetActive(true);}else{car_state = "no_bayed";cur_car_cost = 75;bay_button.gameObject.SetActive(true);lock_texture.gameObject.SetActive(true);lock_car_cost.text = cur_car_cost.ToString();}

		if(cur_car_obj.name == "priora")if(PlayerPrefs.GetInt("priora") == 1)if(cur_car_string == car_index_string){car_state = "selected";selected_texture.gameObject.SetActive(true);select_button.gameObject.SetActive(false);}else{car_state = "no_selected";selected_texture.gameObject.SetActive(false);select_button.gameObject.SetActive(true);}else{car_state = "no_bayed";cur_car_cost = 100;bay_button.gameObject.SetActive(true);lock_texture.gameObject.SetActive(true);lock_car_cost.text = cur_car_cost.ToString();}

		if(cur_car_obj.name == "bux")if(PlayerPrefs.GetInt("bux") == 1)if(cur_car_string == car_index_string){car_state = "selected";selected_texture.gameObject.SetActive(true);select_button.gameObject.SetActive(false);}else{car_state = "no_selected";selected_texture.gameObject.SetActive(false);select_button.gameObject.SetActive(true);}else{car_state = "no_bayed";cur_car_cost = 80;bay_button.gameObject.SetActive(true);lock_texture.gameObject.SetActive(true);lock_car_cost.text = cur_car_cost.ToString();}

		if(cur_car_obj.name == "rasta")if(PlayerPrefs.GetInt("rasta") == 1)if(cur_car_string == car_index_string){car_state = "selected";selected_texture.gameObject.SetActive(true);select_button.gameObject.SetActive(false);}else{car_state = "no_selected";selected_texture.gameObject.SetActive(false);select_button.gameObject.SetActive(true);}else{car_state = "no_bayed";cur_car_cost = 85;bay_button.gameObject.SetActive(true);lock_texture.gameObject.SetActive(true);lock_car_cost.text = cur_car_cost.ToString();}

		if(cur_car_obj.name == "patrik")if(PlayerPrefs.GetInt("patrik") == 1)if(cur_car_string == car_index_string){car_state = "selected";selected_texture.gameObject.SetActive(true);select_button.gameObject.SetActive(false);}else{car_state = "no_selected";selected_texture.gameObject.SetActive(false);select_button.gameObject.SetActive(true);}else{car_state = "no_bayed";cur_car_cost = 120;bay_button.gameObject.SetActive(true);lock_texture.gameObject.SetActive(true);lock_car_cost.text = cur_car_cost.ToString();}

		if(cur_car_obj.name == "ram")if(PlayerPrefs.GetInt("ram") == 1)if(cur_car_string == car_index_string){car_state = "selected";selected_texture.gameObject.SetActive(true);select_button.gameObject.SetActive(false);}else{car_state = "no_selected";selected_texture.gameObject.SetActive(false);select_button.gameObject.SetActive(true);}else{car_state = "no_bayed";cur_car_cost = 500;bay_button.gameObject.SetActive(true);lock_texture.gameObject.SetActive(true);lock_car_cost.text = cur_car_cost.ToString();}

		if(cur_car_obj.name == "pirojok")if(PlayerPrefs.GetInt("pirojok") == 1)if(cur_car_string == car_index_string){car_state = "selected";selected_texture.gameObject.SetActive(true);select_button.gameObject.SetActive(false);}else{car_state = "no_selected";selected_texture.gameObject.SetActive(false);select_button.gameObject.SetActive(true);}else{car_state = "no_bayed";cur_car_cost = 130;bay_button.gameObject.SetActive(true);lock_texture.gameObject.SetActive(true);lock_car_cost.text = cur_car_cost.ToString();}

		if(cur_car_obj.name == "niva")if(PlayerPrefs.GetInt("niva") == 1)if(cur_car_string == car_index_string){car_state = "selected";selected_texture.gameObject.SetActive(true);select_button.gameObject.SetActive(false);}else{car_state = "no_selected";selected_texture.gameObject.SetActive(false);select_button.gameObject.SetActive(true);}else{car_state = "no_bayed";cur_car_cost = 150;bay_button.gameObject.SetActive(true);lock_texture.gameObject.SetActive(true);lock_car_cost.text = cur_car_cost.ToString();}

		if(cur_car_obj.name == "buggy")if(PlayerPrefs.GetInt("buggy") == 1)if(cur_car_string == car_index_string){car_state = "selected";selected_texture.gameObject.SetActive(true);select_button.gameObject.SetActive(false);}else{car_state = "no_selected";selected_texture.gameObject.SetActive(false);select_button.gameObject.SetActive(true);}else{car_state = "no_bayed";cur_car_cost = 300;bay_button.gameObject.SetActive(true);lock_texture.gameObject.SetActive(true);lock_car_cost.text = cur_car_cost.ToString();}

		if(cur_car_obj.name == "hilux")if(PlayerPrefs.GetInt("hilux") == 1)if(cur_car_string == car_index_string){car_state = "selected";selected_texture.gameObject.SetActive(true);select_button.gameObject.SetActive(false);}else{car_state = "no_selected";selected_texture.gameObject.SetActive(false);select_button.gameObject.SetActive(true);}else{car_state = "no_bayed";cur_car_cost = 1200;bay_button.gameObject.SetActive(true);lock_texture.gameObject.SetActive(true);lock_car_cost.text = cur_car_cost.ToString();}

		if(cur_car_obj.name == "landrov")if(PlayerPrefs.GetInt("landrov") == 1)if(cur_car_string == car_index_string){car_state = "selected";selected_texture.gameObject.SetActive(true);select_button.gameObject.SetActive(false);}else{car_state = "no_selected";selected_texture.gameObject.SetActive(false);select_button.gameObject.SetActive(true);}else{car_state = "no_bayed";cur_car_cost = 1700;bay_button.gameObject.SetActive(true);lock_texture.gameObject.SetActive(true);lock_car_cost.text = cur_car_cost.ToString();}

		if(cur_car_obj.name == "escalade")if(PlayerPrefs.GetInt("escalade") == 1)if(cur_car_string == car_index_string){car_state = "selected";selected_texture.gameObject.SetActive(true);select_button.gameObject.SetActive(false);}else{car_state = "no_selected";selected_texture.gameObject.SetActive(false);select_button.gameObject.SetActive(true);}else{car_state = "no_bayed";cur_car_cost = 2000;bay_button.gameObject.SetActive(true);lock_texture.gameObject.SetActive(true);lock_car_cost.text = cur_car_cost.ToString();}

		if(cur_car_obj.name == "nitro")if(PlayerPrefs.GetInt("nitro") == 1)if(cur_car_string == car_index_string){car_state = "selected";selected_texture.gameObject.SetActive(true);select_button.gameObject.SetActive(false);}else{car_state = "no_selected";selected_texture.gameObject.SetActive(false);select_button.gameObject.SetActive(true);}else{car_state = "no_bayed";cur_car_cost = 2000;bay_button.gameObject.SetActive(true);lock_texture.gameObject.SetActive(true);lock_car_cost.text = cur_car_cost.ToString();}
	}

	/// <summary>
	/// Handles each touch every frame. The state branches are plain ifs in order, so a state set by
	/// an earlier branch is seen by later branches for the same touch.
	/// </summary>
	public virtual  void  Update (){

		if(Input.GetKeyDown(KeyCode.Space)){
		}
		// Keeps the car changer's balance in step with coins even when coins changes outside a
		// touch.
		caoins_text.text = coins.ToString();
		foreach(Touch touch in Input.touches){

			if(state == "title"){
				
				// Only TouchPhase.Began counts, so a held finger does not repeat the action on
				// later frames.
				if( music_control.HitTest(touch.position) && touch.phase == TouchPhase.Began ){
					if(PlayerPrefs.GetInt("music") == 0 && can_press){
						can_press = false;
						music_control.texture = music_off_texture;
						if(music_manager!=null)music_manager.SendMessage("MusicStop",SendMessageOptions.DontRequireReceiver);
						PlayerPrefs.SetInt("music",1);
					}	
					if(PlayerPrefs.GetInt("music") == 1 && can_press){
						can_press = false;
						music_control.texture = music_on_texture;
						if(music_manager!=null)music_manager.SendMessage("MusicPlay",SendMessageOptions.DontRequireReceiver);
						PlayerPrefs.SetInt("music",0);		
					}
					can_press = true;
				}

				// Play hides the title controls and opens the episode picker directly. The
				// "game_tupe" screen is reached by no path shown here.
				if(play_button.HitTest(touch.position) && touch.phase == TouchPhase.Began  ){
					
					aud.PlayOneShot(button_sound);
				
					vk_button.gameObject.SetActive(false);
					play_button.gameObject.SetActive(false);
					car_changer_root.gameObject.SetActive(false);
					music_control.gameObject.SetActive(false);
					OpenEpisodes();
				}

				if(vk_button.HitTest(touch.position) && touch.phase == TouchPhase.Began ){
					if(analitics != null){
						analitics.SendMessage("SetCategory", "VK", SendMessageOptions.DontRequireReceiver);
						analitics.SendMessage("SendEventMy", "Button", SendMessageOptions.DontRequireReceiver);
					}
					// Sends "login" to this same GameObject, so any receiver must be another
					// component on it.
					gameObject.SendMessage("login",SendMessageOptions.DontRequireReceiver);
				}


				
				// The plus button does not open the coin shop directly. It waits for billing
				// prices in "wait_biiling_connect" and remembers "title" to return to.
				if(pluse_money_button.HitTest(touch.position) && touch.phase == TouchPhase.Began ){
					prev_state = state;
					state = "wait_biiling_connect";
					goole_biling = GameObject.FindGameObjectWithTag("billing");
					wait_billing_message.gameObject.SetActive(true);
					if(analitics != null){
						analitics.SendMessage("SetCategory", "Add Money", SendMessageOptions.DontRequireReceiver);
						analitics.SendMessage("SendEventMy", "Button", SendMessageOptions.DontRequireReceiver);
					}
				}


				// Wraps left. With 19 cars, stepping left from index 0 gives 18.
				if(left_arrov.HitTest(touch.position) && touch.phase == TouchPhase.Began  ){
					print(car_index);
					car_index--;
					if(car_index < 0)car_index = cars.Length - 1 ;
				}

				if(right_arrov.HitTest(touch.position) && touch.phase == TouchPhase.Began  ){
					car_index++;
					if(car_index > cars.Length -1)  car_index = 0;
				}

				// Runs for every title touch, after the arrows. Any change of car_index rebuilds
				// the preview once.
				if(temp_car_index != car_index){
					temp_car_index = car_index;
					car_index_string = cars[car_index].name;
					ChangeCar();
				}

				// Select saves only the name ("CurCarString"). The numeric "CurCar" is not updated
				// here.
				if(select_button.HitTest(touch.position) && touch.phase == TouchPhase.Began && car_state == "no_selected"  ){
					cur_car_string = car_index_string;
					PlayerPrefs.SetString("CurCarString",car_index_string);
					ChangeCar();
				}

				// Buying also selects the car. With 120 coins, buying "patrik" at 120 leaves 0,
				// saves the balance, saves the "patrik" flag and saves the selection.
				if(bay_button.HitTest(touch.position) && touch.phase == TouchPhase.Began && car_state == "no_bayed"  ){
					print("bay button");
					if(coins >= cur_car_cost){
						if(analitics != null){
							analitics.SendMessage("SetCategory", "MenuBayCar", SendMessageOptions.DontRequireReceiver);
							analitics.SendMessage("SendEventMy", cur_car_obj.name, SendMessageOptions.DontRequireReceiver);
						}
						aud.PlayOneShot(spend_money_sound,1.0f);	


						coins -= cur_car_cost;
						PlayerPrefs.SetInt("coins",coins);
						PlayerPrefs.SetInt(cur_car_obj.name,1);
						cur_car_string = car_index_string;
						PlayerPrefs.SetString("CurCarString",car_index_string);
						ChangeCar();
					}else{
						if(analitics != null){
							analitics.SendMessage("SetCategory", "MenuNoMoney", SendMessageOptions.DontRequireReceiver);
							analitics.SendMessage("SendEventMy", cur_car_obj.name, SendMessageOptions.DontRequireReceiver);
						}
						prev_state = state;
						state = "wait_biiling_connect";
						goole_biling = GameObject.FindGameObjectWithTag("billing");
						wait_billing_message.gameObject.SetActive(true);
					}
				}

				// Hidden slot machine hotspot. Touch y counts from the bottom, so this is the left
				// quarter above the bottom third. On 1080x1920 that is x < 270 and y > 640
				// (integer division). It can fire together with other title buttons located there.
				if(touch.phase == TouchPhase.Began && touch.position.x < Screen.width / 4 && touch.position.y > Screen.height / 3){
					print("automat");
					OpenAutomat();
				}
			}


			if(state == "automat"){
				if( pluse_button_automat.HitTest(touch.position) && touch.phase == TouchPhase.Began){
					prev_state = state;
					state = "wait_biiling_connect";
					goole_biling = GameObject.FindGameObjectWithTag("billing");
					wait_billing_message.gameObject.SetActive(true);
				}

				if( back_button_automat.HitTest(touch.position) && touch.phase == TouchPhase.Began  ){
					CloseAutomat();
				}

				// Any other tap spins the machine. The back tap is excluded because CloseAutomat
				// has already changed the state but this block is still running.
				if(!pluse_button_automat.HitTest(touch.position) && !back_button_automat.HitTest(touch.position) && touch.phase == TouchPhase.Began){
					automat.SendMessage("spin",SendMessageOptions.DontRequireReceiver);

				}
				// Results come back through AutomatWin, which moves the state to "automat_win"
				// until its OK button is tapped.
				print(coins);
			}

			if(state == "automat_win"){
				if(autonat_win_ok_button.HitTest(touch.position) && touch.phase == TouchPhase.Began ){
					automat_win_window.gameObject.SetActive(false);
					state = "automat";
				}
			}



			if(state == "game_tupe"){
				if( levels_select_button.HitTest(touch.position) && touch.phase == TouchPhase.Began  ){
					game_tupe_obj_root.gameObject.SetActive(false);
					OpenEpisodes();
				}
				if( endless_select_button.HitTest(touch.position) && touch.phase == TouchPhase.Began  ){
					game_tupe_obj_root.gameObject.SetActive(false);
					OpenLevelsWorld();
				}
			}

			if(state == "select_world_endless"){
				for(var h =0; h < worlds_buttons.Length; h++){
					if( worlds_buttons[h].HitTest(touch.position) && touch.phase == TouchPhase.Began  ){
					}
				}
			}

			// Polls PlayerPrefs that the billing object is expected to fill. Because the checks
			// sit inside the touch loop, they only run on frames with at least one touch.
			if(state == "wait_biiling_connect"){
				if( wait_billing_close.HitTest(touch.position) && touch.phase == TouchPhase.Began  ){
					wait_billing_message.gameObject.SetActive(false);
					state =	prev_state;
				}
				// Once the "50cost" key holds something other than "0", GetCosts fills the price
				// labels and opens the coin shop.
				if( PlayerPrefs.GetString("50cost") != "0" ){
					GetCosts();
				}
				// "ConError" set to "1" closes the wait window and returns to the saved state,
				// without an error message.
				if( PlayerPrefs.GetString("ConError") == "1" ){
					wait_billing_message.gameObject.SetActive(false);
					state =	prev_state;
				}
			}

			if(state == "addmoney"){
				if( add_money_ok_button.HitTest(touch.position) && touch.phase == TouchPhase.Began  ){
					add_money_window.gameObject.SetActive(false);
					state =	prev_state;
					if(analitics != null){
						analitics.SendMessage("SetCategory", "AddMoney", SendMessageOptions.DontRequireReceiver);
						analitics.SendMessage("SendEventMy", "Ok", SendMessageOptions.DontRequireReceiver);
					}
				}
				if( biling_10_button.HitTest(touch.position) && touch.phase == TouchPhase.Began  ){
					// Both flags are checked independently. If both are true, both ad requests are
					// sent. The reward arrives through BilingResultVideo.
					if(unityAds)biling.SendMessage("ShowUnityAds","repair",SendMessageOptions.DontRequireReceiver);
					if(adColony)biling.SendMessage("ShowAdColony","repair",SendMessageOptions.DontRequireReceiver);
					if(analitics != null){
						analitics.SendMessage("SetCategory", "AddMoney", SendMessageOptions.DontRequireReceiver);
						analitics.SendMessage("SendEventMy", "10", SendMessageOptions.DontRequireReceiver);
					}

				}
				if( biling_50_button.HitTest(touch.position) && touch.phase == TouchPhase.Began  ){
					print("ixvitor billling");
					// Purchases are requested by coin amount as a string. This class does not
					// credit coins for them; the balance changes only when PlayerPrefs "coins"
					// changes and UpdateCoins or Awake reloads it.
					goole_biling.SendMessage("purchase","50",SendMessageOptions.DontRequireReceiver);
					print(goole_biling);
					if(analitics != null){
						analitics.SendMessage("SetCategory", "AddMoney", SendMessageOptions.DontRequireReceiver);
						analitics.SendMessage("SendEventMy", "50", SendMessageOptions.DontRequireReceiver);
					}
				}
				if( biling_150_button.HitTest(touch.position) && touch.phase == TouchPhase.Began  ){
					goole_biling.SendMessage("purchase","150",SendMessageOptions.DontRequireReceiver);
					if(analitics != null){
						analitics.SendMessage("SetCategory", "AddMoney", SendMessageOptions.DontRequireReceiver);
						analitics.SendMessage("SendEventMy", "150", SendMessageOptions.DontRequireReceiver);
					}
				}
				if( biling_300_button.HitTest(touch.position) && touch.phase == TouchPhase.Began  ){
					goole_biling.SendMessage("purchase","300",SendMessageOptions.DontRequireReceiver);
					if(analitics != null){
						analitics.SendMessage("SetCategory", "AddMoney", SendMessageOptions.DontRequireReceiver);
						analitics.SendMessage("SendEventMy", "300", SendMessageOptions.DontRequireReceiver);
					}
				}
				if( biling_500_button.HitTest(touch.position) && touch.phase == TouchPhase.Began  ){
					goole_biling.SendMessage("purchase","500",SendMessageOptions.DontRequireReceiver);
					if(analitics != null){
						analitics.SendMessage("SetCategory", "AddMoney", SendMessageOptions.DontRequireReceiver);
						analitics.SendMessage("SendEventMy", "500", SendMessageOptions.DontRequireReceiver);
					}
				}
				if( biling_1000_button.HitTest(touch.position) && touch.phase == TouchPhase.Began  ){
					goole_biling.SendMessage("purchase","1000",SendMessageOptions.DontRequireReceiver);
					if(analitics != null){
						analitics.SendMessage("SetCategory", "AddMoney", SendMessageOptions.DontRequireReceiver);
						analitics.SendMessage("SendEventMy", "1000", SendMessageOptions.DontRequireReceiver);
					}
				}
				if( biling_3000_button.HitTest(touch.position) && touch.phase == TouchPhase.Began  ){
					goole_biling.SendMessage("purchase","3000",SendMessageOptions.DontRequireReceiver);
					if(analitics != null){
						analitics.SendMessage("SetCategory", "AddMoney", SendMessageOptions.DontRequireReceiver);
						analitics.SendMessage("SendEventMy", "3000", SendMessageOptions.DontRequireReceiver);
					}
				}
			}

			if(state == "nomoney"){
				if( on_money_ok_button.HitTest(touch.position) && touch.phase == TouchPhase.Began  ){
					no_money_window.gameObject.SetActive(false);
					if(analitics != null){
						analitics.SendMessage("SetCategory", "MenuOk", SendMessageOptions.DontRequireReceiver);
						analitics.SendMessage("SendEventMy", "VodeoOff", SendMessageOptions.DontRequireReceiver);
					}
					state = "title";
				}
				// Enters "wait_biling", which Update ignores, until BilingResultVideo changes the
				// state. The ad is requested here even when unityAds is false.
				if( on_money_video_button.HitTest(touch.position) && touch.phase == TouchPhase.Began  ){
					state = "wait_biling";
					if(analitics != null){
						analitics.SendMessage("SetCategory", "MenuGet", SendMessageOptions.DontRequireReceiver);
						analitics.SendMessage("SendEventMy", "VodeoOff", SendMessageOptions.DontRequireReceiver);
					}
					no_money_window.gameObject.SetActive(false);
					
					biling.SendMessage("ShowUnityAds","repair",SendMessageOptions.DontRequireReceiver);
				}
			}

			if(state == "reward"){
				if( reward_ok_button.HitTest(touch.position) && touch.phase == TouchPhase.Began  ){
					reward_window.gameObject.SetActive(false);
					if(analitics != null){
						analitics.SendMessage("SetCategory", "MenuGet", SendMessageOptions.DontRequireReceiver);
						analitics.SendMessage("SendEventMy", "Reward", SendMessageOptions.DontRequireReceiver);
					}
					// Closing the reward message returns to the coin shop state, not to the title.
					state = "addmoney";
				}
			}

			if(state == "episodes"){
				if( bridge_episode_button.HitTest(touch.position) && touch.phase == TouchPhase.Began  ){
					
					bridge_episode_button.gameObject.SetActive(false);
					city_episode_button.gameObject.SetActive(false);
					OpenLevelsBrige();
				}

				if( city_episode_button.HitTest(touch.position) && touch.phase == TouchPhase.Began  ){

					// unlock_city is read from PlayerPrefs only in Awake. While it is false, a tap
					// only sends an analytics event and nothing opens.
					if(unlock_city){
						bridge_episode_button.gameObject.SetActive(false);
						city_episode_button.gameObject.SetActive(false);
						OpenLevelsCity();
					}else{
						if(analitics != null){
							analitics.SendMessage("SetCategory", "Main Menu offer", SendMessageOptions.DontRequireReceiver);
							analitics.SendMessage("SendEventMy", "offer bay premium", SendMessageOptions.DontRequireReceiver);
						}

					}
				}
			}

			if(state == "levels"){
				for(var h =0; h < levels.Length; h++){
					// Locked buttons were renamed "lock" by OpenLevelsBrige, so the name doubles
					// as the lock check and as the scene name to load.
					if( levels[h].HitTest(touch.position) && touch.phase == TouchPhase.Began && levels[h].name != "lock" ){
						
						if(analitics != null){
							analitics.SendMessage("SetCategory", "Main Menu load level", SendMessageOptions.DontRequireReceiver);
							analitics.SendMessage("SendEventMy", levels[h].ToString(), SendMessageOptions.DontRequireReceiver);
						}


						aud.PlayOneShot(button_sound);
						// "load" has no branch in Update, so further touches are ignored while
						// LoadLevel fades out.
						state = "load";
						level_for_load = levels[h].name;
						StartCoroutine("LoadLevel");
					}
				}
			}
			
			if(state == "levels_city"){
				for(var h =0; h < levels_city.Length; h++){
					if( levels_city[h].HitTest(touch.position) && touch.phase == TouchPhase.Began && levels_city[h].name != "lock" ){
						
						if(analitics != null){
							analitics.SendMessage("SetCategory", "Main Menu load level", SendMessageOptions.DontRequireReceiver);
							analitics.SendMessage("SendEventMy", levels_city[h].ToString(), SendMessageOptions.DontRequireReceiver);
						}
						
						aud.PlayOneShot(button_sound);
						state = "load";
						level_for_load = levels_city[h].name;
						StartCoroutine("LoadLevel");
					}
				}
			}

			if(state == "day_reward"){
				if(day_reward_ok_button.HitTest(touch.position) && touch.phase == TouchPhase.Began ){
					if(analitics != null){
						analitics.SendMessage("SetCategory", "Reward", SendMessageOptions.DontRequireReceiver);
						analitics.SendMessage("SendEventMy", "ok Button", SendMessageOptions.DontRequireReceiver);
					}
					aud.PlayOneShot(button_sound);
					state = "title";
					day_reward_window.gameObject.SetActive(false);
				}
			}

			if(state == "updates"){
				if(updates_ok_button.HitTest(touch.position) && touch.phase == TouchPhase.Began ){
					if(analitics != null){
						analitics.SendMessage("SetCategory", "Updates", SendMessageOptions.DontRequireReceiver);
						analitics.SendMessage("SendEventMy", "ok Button", SendMessageOptions.DontRequireReceiver);
					}
					aud.PlayOneShot(button_sound);
					state = "title";
					update_window.SetActive(false);
				}
			}
		}
	}


	/// <summary>
	/// Reloads coins from PlayerPrefs and shows it on the slot machine balance. Callers that want a
	/// change shown must save it under "coins" first.
	/// </summary>
	public virtual void  UpdateCoins (){
		coins = PlayerPrefs.GetInt("coins");
		money_text.text = coins.ToString();
	}

	/// <summary>
	/// Switches to the slot machine: hides the title controls, moves the camera to the fixed pose,
	/// tells the machine it may play and shows the current balance.
	/// </summary>
	public virtual void  OpenAutomat (){
		play_button.gameObject.SetActive(false);
		music_control.gameObject.SetActive(false);
		vk_button.gameObject.SetActive(false);
		car_changer_root.gameObject.SetActive(false);
		automat_gui.gameObject.SetActive(true);
		
		cam.position = automat_cam_pos;
		cam.eulerAngles = automat_cam_rot;

		automat.SendMessage("CanPlay",SendMessageOptions.DontRequireReceiver);

		money_text.text = coins.ToString();

		state = "automat";
	}

	/// <summary>
	/// Called with the prize. A negative prise shows the car prize. Zero or more shows the coin
	/// amount and reloads the balance from PlayerPrefs, so the shown total only changes if the new
	/// total is already saved there.
	/// </summary>
	public virtual void AutomatWin(int prise){
		automat_win_window.gameObject.SetActive(true);
		state = "automat_win";
		if(prise < 0){
			automat_win_coins.gameObject.SetActive(false);
			automat_win_coin.gameObject.SetActive(false);
			automat_win_car.gameObject.SetActive(true);
		}else{
			automat_win_coins.gameObject.SetActive(true);
			automat_win_coin.gameObject.SetActive(true);
			automat_win_car.gameObject.SetActive(false);
			automat_win_coins.text = prise.ToString();
			UpdateCoins();
		}
	}

	/// <summary>
	/// Same entry into the billing wait as the plus buttons, for callers outside this class, with
	/// the current state kept for the return.
	/// </summary>
	public virtual void needCoins(){
		prev_state = state;
		state = "wait_biiling_connect";
		goole_biling = GameObject.FindGameObjectWithTag("billing");
		wait_billing_message.gameObject.SetActive(true);
	}

	/// <summary>
	/// Reverses OpenAutomat. The camera returns to the pose captured in Awake, and the state is
	/// always "title" regardless of where the machine was opened from.
	/// </summary>
	public virtual void  CloseAutomat (){
		print("closeautomat");
		automat_gui.gameObject.SetActive(false);
		play_button.gameObject.SetActive(true);
		vk_button.gameObject.SetActive(true);
		music_control.gameObject.SetActive(true);
		car_changer_root.gameObject.SetActive(true);

		cam.position = cam_norm_pos;
		cam.eulerAngles = cam_norm_rot;
		automat.SendMessage("Close",SendMessageOptions.DontRequireReceiver);
		state = "title";
	}

	/// <summary>
	/// The state guard makes calls outside the billing wait do nothing, so prices arriving late do
	/// not pop the shop over another screen.
	/// </summary>
	public virtual void GetCosts(){
		if(state == "wait_biiling_connect"){
			biling_50_button_text.text = PlayerPrefs.GetString("50cost");
			biling_150_button_text.text = PlayerPrefs.GetString("150cost");
			biling_300_button_text.text = PlayerPrefs.GetString("300cost");
			biling_500_button_text.text = PlayerPrefs.GetString("500cost");
			biling_1000_button_text.text = PlayerPrefs.GetString("1000cost");
			biling_3000_button_text.text = PlayerPrefs.GetString("3000cost");
			wait_billing_message.gameObject.SetActive(false);
			add_money_window.gameObject.SetActive(true);
			state = "addmoney";
		}
	}

	/// <summary>
	/// Shows or hides the video button in the no-money window, depending on whether an ad is ready.
	/// </summary>
	public virtual void BilingReady ( bool r  ){
		if(r){
			
			on_money_video_button.gameObject.SetActive(true);
		}else{
			on_money_video_button.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A watched video pays 10 coins and shows the reward message. A failed one goes back to the
	/// coin shop state.
	/// </summary>
	public virtual void BilingResultVideo( bool res ){
		if(res){
			state = "reward";
			reward_window.gameObject.SetActive(true);
			coins = coins + 10;
			PlayerPrefs.SetInt("coins",coins);
			UpdateCoins();
		}else{
			state = "addmoney";
		}
	}

	/// <summary>
	/// Records the current state into nextstate after a scene load.
	/// </summary>
	public virtual void OnLevelWasLoaded (){
		nextstate = state;
	}

	/// <summary>
	/// Shows the daily reward window and pays time_reward × 10 coins into PlayerPrefs and the
	/// balance. Example: 3 days shows "3" followed by the word for days and pays 30 coins. The days
	/// number and the word are joined with no space.
	/// </summary>
	public virtual void DayReward(){
		// Called from Awake before the language text is needed only for the days word, which Awake
		// sets earlier.
		day_reward_window.gameObject.SetActive(true);
		print(day_reward_days_word);
		day_reward_days_text.text = time_reward + day_reward_days_word;
		day_reward_coins_text.text = (time_reward * 10).ToString();
		state = "day_reward";
		// Adds the coins to the saved value, and UpdateCoins copies it into coins. This comes
		// after the Awake line that loads coins, so the field is refreshed here.
		PlayerPrefs.SetInt("coins",PlayerPrefs.GetInt("coins")+ time_reward *10);
		UpdateCoins();
	}

	/// <summary>
	/// Fades the black cover in over 100 steps of +0.01 alpha, then loads level_for_load by name.
	/// Each step waits at least 0.01 s and at least one frame, so the fade lasts about one second
	/// or longer.
	/// </summary>
	public virtual  IEnumerator  LoadLevel (){
		var i = 0;
		while( i<100  ){
			float a = black_splash.color.a +0.01f;
			Color c = black_splash.color;
			c.a = a;
			black_splash.color = c;
			yield return new WaitForSeconds(0.01f);
			i++;
		}
		Application.LoadLevel(level_for_load);
	}

	public virtual void OpenEpisodes(){
		state = "episodes";
		nextstate = state;
		episodes_root.SetActive(true);
		

	}

	/// <summary>
	/// A world's lock is hidden when PlayerPrefs holds 1 under the button's name. Element g is then
	/// fetched again from the child at the same index.
	/// </summary>
	public virtual void OpenLevelsWorld(){
		
		state = "select_world_endless";
		for(var g = 0; g < worlds_buttons.Length;g++){
			if(PlayerPrefs.GetInt(worlds_buttons[g].name)== 1){
				worlds_buttons[g].transform.Find("lock").gameObject.SetActive(false);
			}
			worlds_buttons[g] = transform.Find("endless_worlds").GetChild(g).GetComponent<GUITexture>();
		}
	}

	/// <summary>
	/// Prepares the bridge level buttons each time the picker opens. An unlocked index h shows its
	/// number, is renamed to the scene name h+1 and shows its coin texture. A locked one shows the
	/// lock and is renamed "lock".
	/// </summary>
	public virtual void OpenLevelsBrige(){
		for(var h =0; h < levels.Length; h++){
			if(PlayerPrefs.GetInt("level"+h)== 1){
				levels[h].transform.Find("num").gameObject.SetActive(true);
				levels[h].name = (h+1).ToString();
				// The coin score is stored per level under index + "coins", for example "2coins"
				// for the third level. Values of 7 or more leave the texture unchanged.
				if(PlayerPrefs.GetInt(h+"coins") < 7) levels[h].transform.Find("coins").gameObject.GetComponent<GUITexture>().texture = coins_textures[PlayerPrefs.GetInt(h+"coins")] ;
			}else{
				levels[h].transform.Find("coins").gameObject.SetActive(false);
				levels[h].transform.Find("lock").gameObject.SetActive(true);
				levels[h].name = "lock";
			}
		}

		state = "levels";
		nextstate = state;
		levels_root = this.transform.Find("levels");
		levels_root.gameObject.SetActive(true);
	}

	/// <summary>
	/// Same as OpenLevelsBrige for the city levels. Unlock keys are "desert" + h, and scene names
	/// become "desert1" to "desert20".
	/// </summary>
	public virtual void OpenLevelsCity(){
		for(var h =0; h < levels_city.Length; h++){
			if(PlayerPrefs.GetInt("desert"+h)== 1){
				levels_city[h].transform.Find("num").gameObject.SetActive(true);
				levels_city[h].name = "desert" + (h+1);
				
				// Coin score key for index h, for example "desert2coins_desert"; as with the
				// bridge levels, values of 7 or more leave the texture unchanged.
				if(PlayerPrefs.GetInt("desert"+h+"coins_desert") < 7) levels_city[h].transform.Find("coins").gameObject.GetComponent<GUITexture>().texture = coins_textures[PlayerPrefs.GetInt("desert"+h+"coins_desert")] ;
			}else{
				levels_city[h].transform.Find("coins").gameObject.SetActive(false);
				levels_city[h].transform.Find("lock").gameObject.SetActive(true);
				levels_city[h].name = "lock";
			}
		}
		
		state = "levels_city";
		nextstate = state;
		levels_city_root = this.transform.Find("levels_desert");
		levels_city_root.gameObject.SetActive(true);
	}


	/// <summary>
	/// Reverse of the LoadLevel fade: lowers alpha by 1.0 in total over 100 steps, so a cover
	/// starting at alpha 1 ends near 0. It then sends "Anim" to the play button.
	/// </summary>
	public virtual IEnumerator  StartSplash (){
		print("ixvitor coroutine start");
		var i = 0;
		while( i<100){
			float a = black_splash.color.a -0.01f;
			Color c = black_splash.color;
			c.a = a;
			black_splash.color = c;
			yield return new WaitForSeconds(0.01f);
			i++;
		}
		play_button.gameObject.SendMessage("Anim",SendMessageOptions.DontRequireReceiver);
	}

	public virtual  void  lightsplash (){}
	
	public virtual void  Main () {
			
	}
}
