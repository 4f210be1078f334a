/*
 * Runs one driving level as a string-keyed state machine. Awake spawns the selected car at
 * start_pos, places the coins not yet banked between the start and finish markers, looks up every
 * GUI child under this object and sets its labels for the system language. Update polls touches
 * each frame and runs only the blocks matching the current state or the two repair flags. Other
 * objects move the state by sending StartGame, SavePos, ReplayButton, Dead, Finish and the billing
 * callbacks. Coins picked up in the run are counted in level_coins and added to the PlayerPrefs
 * totals when the run ends, and most scene changes go through LoadLevel's fade.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class main_logic : MonoBehaviour
{
	public bool endless_level = false;
	public bool city = false;
	public bool endeppisode = false;
	/// <summary>
	/// Update runs only the blocks whose string equals this value, so an unknown value leaves every
	/// state-keyed touch block idle. It stays "start_game" until StartGame switches it to "game",
	/// which lets the Timer and the distance counter run.
	/// </summary>
	private string state = "start_game";
	private GameObject car;
	private GameObject cam;
	private Transform car_chron;
	/// <summary>
	/// Run clock fed by Timer: time_game_milisec counts ticks and rolls over into time_game_sec at
	/// 60. Update shows both as "sec.ticks" while the state is "game".
	/// </summary>
	private float time_game_milisec;
	private float time_game_sec;
	private float time_game_min;
	private float deltatime;
	private GameObject timer_gui;
	private GUIText timer_gui_text;
	private GameObject menu_win;
	private GUIText menu_win_time;
	private GUIText manu_win_topspeed;
	private GUITexture menu_win_replay;
	private GUIText replay_text;
	private GUITexture menu_win_mainmenu;
	private GUIText mainmenu_text;
	private GUITexture menu_win_continue;
	private GUIText continue_text;
	private string level_time_text;
	private string car_damage_text;
	private string top_speed_text;
	private GameObject menu_win_endless;
	private GUIText menu_win_endless_kilo;
	private string kilo_text_text;
	private GUIText manu_win_endless_topspeed;
	private GUITexture menu_win_endless_replay;
	private GUIText replay_endess_text;
	private GUITexture menu_win_endless_mainmenu;
	private GUIText mainmenu_endless_text;
	private GUITexture double_button_endless;
	private GUIText coins_endless_text;
	private GameObject kilo;
	private GUIText kilo_text;
	private GameObject menu_dead;
	private GUITexture menu_dead_replay;
	private GUITexture menu_dead_mainmenu;
	private GUITexture replay_button;
	/// <summary>
	/// Set by ReplayButton and cleared by HideReplayButton and Dead. While it is true, Update
	/// hit-tests the replay button whatever the state is.
	/// </summary>
	private bool can_replay_button;
	private int car_damage;
	private GUITexture black_splash;
	/// <summary>
	/// Build index that LoadLevel loads after its fade. Each button sets it just before starting
	/// LoadLevel, and end_level replaces it with 1 at load time. Until something sets it, it holds
	/// the int default of 0.
	/// </summary>
	private int level_for_load;
	private GameObject rate_window;
	private GUIText rate_text;
	private GUITexture rate_5stars;
	private GUIText rate_5text;
	private GUITexture rate_poor;
	private GUIText rate_poor_text;
	private GUITexture rate_close;
	private string tema_mail;
	private string mail_mail;
	public AudioClip button_sound;
	private AudioSource aud;
	public bool end_level = false;
	private GameObject analitics;
	public bool offer = false;
	private GameObject billing;
	private GameObject start;
	private GameObject finish;
	public GameObject coin;
	/// <summary>
	/// Count of this level's six coins banked on earlier runs. Awake spawns only the remainder.
	/// </summary>
	private int collected_coins_at_level;
	public int level_coins;
	private float inst_dist_coin;
	private RaycastHit hit;
	public AudioClip coin_colect_sound;
	private Transform coins_root;
	/// <summary>
	/// Six win-menu icon slots, filled from children menu_win_coin1 to menu_win_coin6. coins_guis_x
	/// holds the matching "x" icons for a doubled reward. Finish and DoubleVideoComplete index
	/// these by level_coins, so on normal levels the count has to stay within six.
	/// </summary>
	private GUITexture[] coins_guis = new GUITexture[6];
	private GUITexture[] coins_guis_x = new GUITexture[6];
	private GUITexture double_button;
	public GameObject[] cars;
	private Transform start_pos;
	private GUITexture pause_button;
	private Transform pause_window;
	private GUITexture pause_mainmenu_button;
	private GUITexture pause_replay_button;
	private GUITexture pause_play_button;
	private Rigidbody body_car;
	private Vector3 car_speed;
	/// <summary>
	/// State restored when Play is tapped in the pause window. Only the "start_game" and "game"
	/// blocks write it.
	/// </summary>
	private string prev_state;
	public bool night = false;
	/// <summary>
	/// Respawn point used by Repair. SavePos records it 6 units above the reported position, on z =
	/// 0.
	/// </summary>
	private Vector3 saved_pos;
	/// <summary>
	/// Becomes true only once SavePos has recorded a checkpoint. ReplayButton offers repair only
	/// after that.
	/// </summary>
	private bool start_can_repair;
	private bool can_repair;
	private int coins;
	private GUITexture repair_button;
	private GUIText repair_button_text;
	private GUIText caoins_text;
	private bool video_ready;
	private Transform no_money_window;
	private GUIText no_money_window_text;
	private GUITexture on_money_ok_button;
	private GUITexture on_money_video_button;
	private GUIText no_money_video_text;
	private Transform reward_window;
	private GUIText reward_window_text;
	private GUITexture reward_ok_button;
	private Transform double_help_window;
	private GUITexture double_ok_button;
	private GUIText double_button_text;
	private GUIText double_text;
	/// <summary>
	/// Read from "DoubleTutor" in Awake. A value of 0 makes Finish show the double-coins help
	/// window. Both buttons in that window store 1, so the help is not shown on later levels.
	/// </summary>
	private int double_tutor;
	private GUITexture double_hand;
	public Texture[] hand_textures;
	public AudioClip spend_money_sound;
	public bool unityAds = false;
	public bool adColony = false;
	/// <summary>
	/// Name of the selected car prefab. Awake and Repair both match it against the names in cars.
	/// </summary>
	private string cur_car_string;
	
	public virtual void Awake()
	{
		// Coin progress keys differ by mode and are indexed one below the level's number, the keys
		// Finish writes and the menu reads: level "3" reads "2coins" and city level "desert3"
		// reads "desert2coins_desert". The endless level has no number and places no coins here.
		if ( !( city ) )
		{
			if ( Application.loadedLevelName == "1" )
			{
				collected_coins_at_level = PlayerPrefs.GetInt( "0coins" );
			}
			else if ( !( endless_level ) )
			{
				collected_coins_at_level = PlayerPrefs.GetInt( ( int.Parse( Application.loadedLevelName ) - 1 ) + "coins" );
			}
		}
		else
		{
			if ( Application.loadedLevelName == "desert1" )
			{
				collected_coins_at_level = PlayerPrefs.GetInt( "desert0coins_desert" );
			}
			else
			{
				collected_coins_at_level = PlayerPrefs.GetInt( "desert" + ( int.Parse( Application.loadedLevelName.Substring( 6 ) ) - 1 ) + "coins_desert" );
			}
		}
		if ( PlayerPrefs.HasKey( "DoubleTutor" ) )
		{
			double_tutor = PlayerPrefs.GetInt( "DoubleTutor" );
		}
		else
		{
			double_tutor = 0;
		}
		// A car is spawned only from the entries of cars whose name equals the saved string: every
		// matching entry is spawned, and with no match none is. The car is then fetched by its
		// "Player" tag rather than kept from Instantiate.
		start_pos = this.transform.Find( "start_pos" );
		cur_car_string = PlayerPrefs.GetString( "CurCarString" );
		foreach ( GameObject cr in cars )
		{
			if ( cur_car_string == cr.name )
			{
				UnityEngine.Object.Instantiate( cr, start_pos.position, Quaternion.Euler( 0, 90, 0 ) );
			}
		}
		if ( !( endless_level ) )
		{
			start = GameObject.FindGameObjectWithTag( "start" );
			finish = GameObject.FindGameObjectWithTag( "finish" );
			// The remaining coins split the start-to-finish distance into equal gaps, with one gap
			// left before the finish. Example: start x 0, finish x 500 and 2 coins banked give 500
			// / (6 - 2 + 1) = 100. The loop below then runs s = 1 to 4 and places 4 coins at x =
			// 100, 200, 300 and 400. With all 6 banked, the loop runs zero times.
			inst_dist_coin = ( ( finish.transform.position.x - start.transform.position.x ) / ( 6 - collected_coins_at_level + 1 ) );
			for ( int s = 1; s < ( 7 - collected_coins_at_level ); s++ )
			{
				// Each ray starts at height 500 on the z = 0 lane and is cast straight down for up
				// to 1000 units. The coin is placed 2 units above the surface it hits.
				Physics.Raycast( new Vector3( ( start.transform.position.x + ( inst_dist_coin * s ) ), 500, 0 ), Vector3.down, out hit, 1000 );
				UnityEngine.Object.Instantiate( coin, ( hit.point + new Vector3( 0, 2, 0 ) ), Quaternion.identity );
			}
		}
		aud = this.GetComponent<AudioSource>();
		car = GameObject.FindGameObjectWithTag( "Player" );
		cam = GameObject.FindGameObjectWithTag( "MainCamera" );
		// From here the camera follows the car. Repair, Finish and Dead later stop or restart this
		// tracking with StopTrack and StartTrack.
		cam.gameObject.SendMessage( "StartTrack", car, SendMessageOptions.DontRequireReceiver );
		// Progress marker on the camera's level bar, moved in Update along local x from 0 to 0.76.
		car_chron = cam.transform.Find( "car_root/car" );
		body_car = car.GetComponent<Rigidbody>();
		if ( night )
		{
			car.gameObject.SendMessage( "fariOn", SendMessageOptions.DontRequireReceiver );
		}
		analitics = GameObject.FindGameObjectWithTag( "analit" );
		// Each lookup below chains .gameObject or GetComponent onto Transform.Find. Every named
		// child path must therefore exist under this object, or Awake throws a
		// NullReferenceException and the rest of the setup is skipped.
		menu_win = this.transform.Find( "menu_win" ).gameObject;
		menu_win_time = menu_win.transform.Find( "menu_win_time/text" ).GetComponent<GUIText>();
		manu_win_topspeed = menu_win.transform.Find( "menu_win_topspeed/text" ).GetComponent<GUIText>();
		menu_win_replay = menu_win.transform.Find( "menu_win_replay" ).GetComponent<GUITexture>();
		replay_text = menu_win_replay.transform.Find( "text" ).GetComponent<GUIText>();
		menu_win_mainmenu = menu_win.transform.Find( "menu_win_menu" ).GetComponent<GUITexture>();
		mainmenu_text = menu_win_mainmenu.transform.Find( "text" ).GetComponent<GUIText>();
		menu_win_continue = menu_win.transform.Find( "menu_win_continue" ).GetComponent<GUITexture>();
		continue_text = menu_win_continue.transform.Find( "text" ).GetComponent<GUIText>();
		double_button = menu_win.transform.Find( "menu_win_double" ).GetComponent<GUITexture>();
		coins_root = menu_win.transform.Find( "coins" );
		if ( endless_level )
		{
			// These endless-only objects are looked up only when endless_level is set. The code
			// that uses them (the distance counter, Dead's endless branch and the "dead" touch
			// block) checks endless_level first.
			menu_win_endless = this.transform.Find( "menu_win_endless" ).gameObject;
			menu_win_endless_kilo = menu_win_endless.transform.Find( "menu_win_kilo/text" ).GetComponent<GUIText>();
			manu_win_endless_topspeed = menu_win_endless.transform.Find( "menu_win_topspeed/text" ).GetComponent<GUIText>();
			menu_win_endless_replay = menu_win_endless.transform.Find( "menu_win_replay" ).GetComponent<GUITexture>();
			replay_endess_text = menu_win_endless_replay.transform.Find( "text" ).GetComponent<GUIText>();
			menu_win_endless_mainmenu = menu_win_endless.transform.Find( "menu_win_menu" ).GetComponent<GUITexture>();
			mainmenu_endless_text = menu_win_endless_mainmenu.transform.Find( "text" ).GetComponent<GUIText>();
			double_button_endless = menu_win_endless.transform.Find( "menu_win_double" ).GetComponent<GUITexture>();
			coins_endless_text = menu_win_endless.transform.Find( "menu_win_coin/text" ).GetComponent<GUIText>();
			kilo = this.transform.Find( "kilo" ).gameObject;
			kilo_text = kilo.transform.Find( "text" ).GetComponent<GUIText>();
		}
		double_help_window = this.transform.Find( "double_money_message" );
		double_ok_button = double_help_window.Find( "ok" ).GetComponent<GUITexture>();
		double_button_text = double_ok_button.transform.Find( "text" ).GetComponent<GUIText>();
		double_text = double_help_window.Find( "text" ).GetComponent<GUIText>();
		double_hand = double_help_window.Find( "hand" ).GetComponent<GUITexture>();
		// The icons are found by numbered name: menu_win_coin1 to menu_win_coin6, then the same
		// names with an "x" suffix for the doubled set.
		for ( int i = 0; i < coins_guis.Length; i++ )
		{
			coins_guis[i] = coins_root.Find( "menu_win_coin" + ( i + 1 ).ToString() ).GetComponent<GUITexture>();
		}
		for ( int j = 0; j < coins_guis_x.Length; j++ )
		{
			coins_guis_x[j] = coins_root.Find( "menu_win_coin" + ( j + 1 ).ToString() + "x" ).GetComponent<GUITexture>();
		}
		repair_button = this.transform.Find( "repair_button" ).GetComponent<GUITexture>();
		repair_button_text = repair_button.transform.Find( "text" ).GetComponent<GUIText>();
		caoins_text = this.transform.Find( "money_box/coins" ).GetComponent<GUIText>();
		no_money_window = this.transform.Find( "no_money_message" );
		no_money_window_text = no_money_window.Find( "text" ).GetComponent<GUIText>();
		on_money_ok_button = no_money_window.Find( "ok" ).GetComponent<GUITexture>();
		on_money_video_button = no_money_window.Find( "get" ).GetComponent<GUITexture>();
		no_money_video_text = on_money_video_button.transform.Find( "text" ).GetComponent<GUIText>();
		reward_window = this.transform.Find( "revarded_money_message" );
		reward_window_text = reward_window.Find( "text" ).GetComponent<GUIText>();
		reward_ok_button = reward_window.Find( "ok" ).GetComponent<GUITexture>();
		rate_window = this.transform.Find( "rate_offer" ).gameObject;
		rate_text = rate_window.transform.Find( "text" ).GetComponent<GUIText>();
		rate_5stars = rate_window.transform.Find( "5stars" ).GetComponent<GUITexture>();
		rate_5text = rate_5stars.transform.Find( "text" ).GetComponent<GUIText>();
		rate_poor = rate_window.transform.Find( "poor" ).GetComponent<GUITexture>();
		rate_poor_text = rate_poor.transform.Find( "text" ).GetComponent<GUIText>();
		rate_close = rate_window.transform.Find( "close" ).GetComponent<GUITexture>();
		menu_dead = this.transform.Find( "menu_dead" ).gameObject;
		menu_dead_replay = menu_dead.transform.Find( "menu_dead_replay" ).GetComponent<GUITexture>();
		menu_dead_mainmenu = menu_dead.transform.Find( "menu_dead_menu" ).GetComponent<GUITexture>();
		replay_button = this.transform.Find( "replay_button" ).GetComponent<GUITexture>();
		black_splash = this.transform.Find( "black_splash" ).GetComponent<GUITexture>();
		pause_button = this.transform.Find( "pause_button" ).GetComponent<GUITexture>();
		pause_window = this.transform.Find( "menu_pause" );
		pause_mainmenu_button = pause_window.Find( "menu_pause_menu" ).GetComponent<GUITexture>();
		pause_replay_button = pause_window.Find( "menu_pause_replay" ).GetComponent<GUITexture>();
		pause_play_button = pause_window.Find( "menu_pause_play" ).GetComponent<GUITexture>();
		timer_gui = this.transform.Find( "timer" ).gameObject;
		timer_gui_text = timer_gui.transform.Find( "text" ).GetComponent<GUIText>();
		// The English texts are set first, and each language block below overwrites them. A system
		// language without a block keeps English. The endless menu copies its two labels from the
		// normal ones, so each block copies them only after assigning them.
		replay_text.text = "Replay";
		mainmenu_text.text = "Main Menu";
		if ( endless_level )
		{
			replay_endess_text.text = replay_text.text;
			mainmenu_endless_text.text = mainmenu_text.text;
		}
		continue_text.text = "Continue";
		level_time_text = "Level Time";
		car_damage_text = "Damage";
		top_speed_text = "Top Speed";
		no_money_window_text.text = "You do not" + System.Environment.NewLine + "have coins";
		no_money_video_text.text = "Get";
		reward_window_text.text = "Сongratulations" + System.Environment.NewLine + "you've earned";
		repair_button_text.text = "Repair";
		rate_text.text = "Rate the game";
		rate_5text.text = "Very well!!!";
		rate_poor_text.text = "Bad";
		tema_mail = "Crazy Russian Crash Test";
		mail_mail = "I do not like:";
		double_button_text.text = "Good";
		double_text.text = "Watch the video" + System.Environment.NewLine + "to double coins";
		kilo_text_text = "Distance: ";
		// The checks are independent ifs rather than else-ifs. Only the block matching
		// Application.systemLanguage changes anything, because it holds a single value.
		if ( Application.systemLanguage == SystemLanguage.Russian )
		{
			replay_text.text = "Переиграть";
			mainmenu_text.text = "Главное меню";
			if ( endless_level )
			{
				replay_endess_text.text = replay_text.text;
				mainmenu_endless_text.text = mainmenu_text.text;
			}
			continue_text.text = "Далее";
			level_time_text = "Время заезда";
			car_damage_text = "Повреждение";
			top_speed_text = "Скорость";
			no_money_window_text.text = "У вас не" + System.Environment.NewLine + "хватает монет";
			no_money_video_text.text = "Получить";
			reward_window_text.text = "Поздравляем" + System.Environment.NewLine + "вы заработали";
			repair_button_text.text = "Починить";
			rate_text.text = "Оцените игру";
			rate_5text.text = "Отлично!!!";
			rate_poor_text.text = "Плохо";
			tema_mail = "Краш Тест ПО-Русски";
			mail_mail = "Мне не нравится:";
			double_button_text.text = "Хорошо";
			double_text.text = "Посмотрите видео" + System.Environment.NewLine + "чтобы удвоить монеты";
			kilo_text_text = "Расстояние : ";
		}
		if ( Application.systemLanguage == SystemLanguage.Italian )
		{
			replay_text.text = "Вi nuovo";
			mainmenu_text.text = "Menu principale";
			if ( endless_level )
			{
				replay_endess_text.text = replay_text.text;
				mainmenu_endless_text.text = mainmenu_text.text;
			}
			continue_text.text = "Ulteriormente";
			level_time_text = "Tempo";
			car_damage_text = "Danno";
			top_speed_text = "Velocità";
			no_money_window_text.text = "Non" + System.Environment.NewLine + "abbastanza monete";
			no_money_video_text.text = "Ricevere";
			reward_window_text.text = "Congratulazioni" + System.Environment.NewLine + "hai guadagnato";
			repair_button_text.text = "Riparazione";
			rate_text.text = "Vota il gioco";
			rate_5text.text = "eccellente!!!";
			rate_poor_text.text = "male";
			tema_mail = "Crazy Russian Crash Test";
			mail_mail = "Non mi piace:";
			double_button_text.text = "buono";
			double_text.text = "Guarda il video" + System.Environment.NewLine + " di doppi monete";
			kilo_text_text = "spaziatura : ";
		}
		if ( Application.systemLanguage == SystemLanguage.French )
		{
			replay_text.text = "Rejouer";
			mainmenu_text.text = "Menu principal";
			if ( endless_level )
			{
				replay_endess_text.text = replay_text.text;
				mainmenu_endless_text.text = mainmenu_text.text;
			}
			continue_text.text = "Plus loin";
			level_time_text = "Temps";
			car_damage_text = "Dommage";
			top_speed_text = "Vitesse";
			no_money_window_text.text = "Pas assez " + System.Environment.NewLine + "de pièces";
			no_money_video_text.text = "Ricevere";
			reward_window_text.text = "Félicitations" + System.Environment.NewLine + "vous gagnez de";
			repair_button_text.text = "Réparation";
			tema_mail = "Crazy Russian Crash Test";
			mail_mail = "Je ne l\'aime pas:";
			double_button_text.text = "bon";
			double_text.text = "Regardez la vidéo pour" + System.Environment.NewLine + " les pièces doubles";
			rate_text.text = "Vote de le jeu";
			rate_5text.text = "excellent!!!";
			rate_poor_text.text = "pauvrement";
			kilo_text_text = "espacement : ";
		}
		if ( Application.systemLanguage == SystemLanguage.Spanish )
		{
			replay_text.text = "Repetición";
			mainmenu_text.text = "Menú principal";
			if ( endless_level )
			{
				replay_endess_text.text = replay_text.text;
				mainmenu_endless_text.text = mainmenu_text.text;
			}
			continue_text.text = "Continuar";
			level_time_text = "Tiempo";
			car_damage_text = "Daño";
			top_speed_text = "Velocidad";
			no_money_window_text.text = "No hay " + System.Environment.NewLine + "suficientes monedas";
			no_money_video_text.text = "Conseguir";
			reward_window_text.text = "¡Felicidades" + System.Environment.NewLine + "que ganas";
			repair_button_text.text = "Reparación";
			tema_mail = "Crazy Russian Crash Test";
			mail_mail = "No me gusta:";
			double_button_text.text = "Buena";
			double_text.text = "Vea el video para " + System.Environment.NewLine + " monedas dobles";
			rate_text.text = "Valorar el juego";
			rate_5text.text = "Excelente!!!";
			rate_poor_text.text = "mal";
			kilo_text_text = "Espaciado : ";
		}
		if ( Application.systemLanguage == SystemLanguage.German )
		{
			replay_text.text = "Wiederholung";
			mainmenu_text.text = "Hauptmenüsl";
			if ( endless_level )
			{
				replay_endess_text.text = replay_text.text;
				mainmenu_endless_text.text = mainmenu_text.text;
			}
			continue_text.text = "Weiter";
			level_time_text = "Zeit";
			car_damage_text = "Schaden";
			top_speed_text = "Geschwindigkeit";
			no_money_window_text.text = "Genügend" + System.Environment.NewLine + "Münzen";
			no_money_video_text.text = "Erhalten";
			reward_window_text.text = "Glückwünsche" + System.Environment.NewLine + "Sie verdienen";
			repair_button_text.text = "Reparatur";
			tema_mail = "Crazy Russian Crash Test";
			mail_mail = "Gefällt mir nicht:";
			double_button_text.text = "Gut";
			double_text.text = "Sehen Sie das Video," + System.Environment.NewLine + " um Doppel Münzen";
			rate_text.text = "bewerten Sie das Spiel";
			rate_5text.text = "Ausgezeichnet!!!";
			rate_poor_text.text = "schlecht";
			kilo_text_text = "Abstand : ";
		}
		if ( Application.systemLanguage == SystemLanguage.Chinese )
		{
			replay_text.text = "重播";
			mainmenu_text.text = "主菜单";
			if ( endless_level )
			{
				replay_endess_text.text = replay_text.text;
				mainmenu_endless_text.text = mainmenu_text.text;
			}
			continue_text.text = "进一步";
			level_time_text = "时间";
			car_damage_text = "破坏";
			top_speed_text = "速度";
			no_money_window_text.text = "不够" + System.Environment.NewLine + "投币式";
			no_money_video_text.text = "收到";
			reward_window_text.text = "祝贺您" + System.Environment.NewLine + "你赚";
			repair_button_text.text = "修复";
			tema_mail = "Crazy Russian Crash Test";
			mail_mail = "我不喜欢：";
			double_button_text.text = "善";
			double_text.text = "观看视频，双币";
			rate_text.text = "速度";
			rate_5text.text = "优秀的!!!";
			rate_poor_text.text = "不良";
			kilo_text_text = "空隙 : ";
		}
		if ( Application.systemLanguage == SystemLanguage.Portuguese )
		{
			replay_text.text = "Repetição";
			mainmenu_text.text = "Menu principal";
			if ( endless_level )
			{
				replay_endess_text.text = replay_text.text;
				mainmenu_endless_text.text = mainmenu_text.text;
			}
			continue_text.text = "ainda mais";
			level_time_text = "Tempo";
			car_damage_text = "Dano";
			top_speed_text = "Velocidade";
			no_money_window_text.text = "Carente" + System.Environment.NewLine + "Coin";
			no_money_video_text.text = "Receber";
			reward_window_text.text = "Parabéns" + System.Environment.NewLine + "você ganha";
			repair_button_text.text = "Reparação";
			tema_mail = "Crazy Russian Crash Test";
			mail_mail = "Eu não gosto:";
			double_button_text.text = "bom";
			double_text.text = "Assista ao vídeo para" + System.Environment.NewLine + " moedas de casal";
			rate_text.text = "Avalie o jogo";
			rate_5text.text = "excelente!!!";
			rate_poor_text.text = "pobremente";
			kilo_text_text = "espaçamento : ";
		}
		// The ad object is found by tag and may be absent. Finish and Dead skip the double-coins
		// request when it is null.
		billing = GameObject.FindGameObjectWithTag( "ads" );
		// Awake ends by fading the black overlay out over the freshly built level.
		StartCoroutine( StartFade() );
	}
	
	public virtual void Update()
	{
		// Editor-only shortcut: Space saves a screenshot named after a random number from 0 to
		// 998. A repeated number overwrites the earlier file.
		if ( Input.GetKeyDown( KeyCode.Space ) && Application.isEditor )
		{
			Application.CaptureScreenshot( ( Random.Range( 0, 999 ).ToString() + ".png" ) );
		}
		if ( car != null && !endless_level )
		{
			if ( !( car.transform.position.x >= start.transform.position.x ) )
			{
				Vector3 pos = car_chron.localPosition;
				// The car's distance from the start is converted to a percentage of the
				// start-to-finish span, then scaled by 0.0076 so that 100% lands at 0.76. Example:
				// start 0, finish 1000, car at 250 gives 25% and x = 0.19.
				pos.x = ( 0.0076f * ( ( car.transform.position.x - start.transform.position.x ) / ( ( ( finish.transform.position.x - start.transform.position.x ) / 100 ) ) ) );
				car_chron.localPosition = pos;
			}
			// The marker's x is then held within 0 to 0.76, so that a car behind the start or past
			// the finish does not push the marker off the bar.
			if ( !( car_chron.localPosition.x >= 0 ) )
			{
				Vector3 pos = car_chron.localPosition;
				pos.x = 0;
				car_chron.localPosition = pos;
			}
			if ( !( car_chron.localPosition.x <= 0.76f ) )
			{
				Vector3 pos = car_chron.localPosition;
				pos.x = 0.76f;
				car_chron.localPosition = pos;
			}
		}
		// Win-menu buttons act only in normal levels. The endless result screen is handled in the
		// "dead" block, the state Dead sets on endless levels.
		if ( state == "win" )
		{
			foreach ( Touch touch in Input.touches )
			{
				if ( !endless_level )
				{
					if ( menu_win_replay.HitTest( touch.position ) && touch.phase == TouchPhase.Began )
					{
						if ( analitics != null )
						{
							analitics.SendMessage( "SetCategory", "Win", SendMessageOptions.DontRequireReceiver );
							analitics.SendMessage( "SendEventMy", ( Application.loadedLevelName + " Replay Button" ), SendMessageOptions.DontRequireReceiver );
						}
						aud.PlayOneShot( button_sound );
						// Replay reloads the current build index through the fade.
						level_for_load = Application.loadedLevel;
						StartCoroutine( LoadLevel() );
					}
					if ( menu_win_mainmenu.HitTest( touch.position ) && touch.phase == TouchPhase.Began )
					{
						if ( analitics != null )
						{
							analitics.SendMessage( "SetCategory", "Win", SendMessageOptions.DontRequireReceiver );
							analitics.SendMessage( "SendEventMy", ( Application.loadedLevelName + " Main Menu Button" ), SendMessageOptions.DontRequireReceiver );
						}
						aud.PlayOneShot( button_sound );
						// Build index 1 is the target of every Main Menu button in this class.
						level_for_load = 1;
						StartCoroutine( LoadLevel() );
					}
					if ( menu_win_continue.HitTest( touch.position ) && touch.phase == TouchPhase.Began )
					{
						if ( analitics != null )
						{
							analitics.SendMessage( "SetCategory", "Win", SendMessageOptions.DontRequireReceiver );
							analitics.SendMessage( "SendEventMy", ( Application.loadedLevelName + " Continue Button" ), SendMessageOptions.DontRequireReceiver );
						}
						aud.PlayOneShot( button_sound );
						level_for_load = ( Application.loadedLevel + 1 );
						// With offer set, the rate window appears first and the next level loads
						// only from one of its buttons. Each of those buttons sets the next index
						// again.
						if ( !offer )
						{
							StartCoroutine( LoadLevel() );
						}
						else
						{
							rate_window.SetActive( true );
							state = "offer";
						}
					}
					if ( double_button.HitTest( touch.position ) && touch.phase == TouchPhase.Began && double_button.gameObject.activeInHierarchy )
					{
						// Only a shown button takes the tap, and it hides at once so a second tap
						// cannot start another video.
						// Results come back through DoubleVideoComplete.
						double_button.gameObject.SetActive( false );
						if ( unityAds )
						{
							billing.SendMessage( "ShowUnityAds", "double", SendMessageOptions.DontRequireReceiver );
						}
						if ( adColony )
						{
							billing.SendMessage( "ShowAdColony", "double", SendMessageOptions.DontRequireReceiver );
						}
						if ( analitics != null )
						{
							analitics.SendMessage( "SetCategory", "Win", SendMessageOptions.DontRequireReceiver );
							analitics.SendMessage( "SendEventMy", ( Application.loadedLevelName + " Double" ), SendMessageOptions.DontRequireReceiver );
						}
					}
				}
			}
		}
		if ( state == "double_message" )
		{
			foreach ( Touch touch in Input.touches )
			{
				// OK only closes the help and returns to the win menu. Storing DoubleTutor keeps
				// Finish from showing the help in later scenes.
				if ( double_ok_button.HitTest( touch.position ) && touch.phase == TouchPhase.Began )
				{
					double_help_window.gameObject.SetActive( false );
					state = "win";
					PlayerPrefs.SetInt( "DoubleTutor", 1 );
				}
				if ( double_button.HitTest( touch.position ) && touch.phase == TouchPhase.Began )
				{
					double_help_window.gameObject.SetActive( false );
					// The button hides here too, as in the "win" block, so a second tap cannot
					// start another video.
					double_button.gameObject.SetActive( false );
					state = "win";
					if ( unityAds )
					{
						billing.SendMessage( "ShowUnityAds", "double", SendMessageOptions.DontRequireReceiver );
					}
					if ( adColony )
					{
						billing.SendMessage( "ShowAdColony", "double", SendMessageOptions.DontRequireReceiver );
					}
					if ( analitics != null )
					{
						analitics.SendMessage( "SetCategory", "WinHelp", SendMessageOptions.DontRequireReceiver );
						analitics.SendMessage( "SendEventMy", ( Application.loadedLevelName + " Double" ), SendMessageOptions.DontRequireReceiver );
					}
					PlayerPrefs.SetInt( "DoubleTutor", 1 );
				}
			}
		}
		if ( state == "offer" )
		{
			foreach ( Touch touch in Input.touches )
			{
				if ( rate_5stars.HitTest( touch.position ) && touch.phase == TouchPhase.Began )
				{
					// Five stars opens the store page and then moves on to the next level, the
					// same as the other two rate buttons.
					Application.OpenURL( "http://play.google.com/store/apps/details?id=YOUR_PACKAGE_ID" );
					if ( analitics != null )
					{
						analitics.SendMessage( "SetCategory", "Rate ", SendMessageOptions.DontRequireReceiver );
						analitics.SendMessage( "SendEventMy", "5", SendMessageOptions.DontRequireReceiver );
					}
					aud.PlayOneShot( button_sound );
					level_for_load = ( Application.loadedLevel + 1 );
					StartCoroutine( LoadLevel() );
				}
				if ( rate_poor.HitTest( touch.position ) && touch.phase == TouchPhase.Began )
				{
					tema_mail = WWW.EscapeURL( tema_mail ).Replace( "+", "%20" );
					mail_mail = WWW.EscapeURL( mail_mail ).Replace( "+", "%20" );
					Application.OpenURL( ( "mailto:" + "feedback@crashtest.example" + "?subject=" + tema_mail + "&body=" + mail_mail ) );
					if ( analitics != null )
					{
						analitics.SendMessage( "SetCategory", "Rate ", SendMessageOptions.DontRequireReceiver );
						analitics.SendMessage( "SendEventMy", "poor", SendMessageOptions.DontRequireReceiver );
					}
					aud.PlayOneShot( button_sound );
					level_for_load = ( Application.loadedLevel + 1 );
					StartCoroutine( LoadLevel() );
				}
				if ( rate_close.HitTest( touch.position ) && touch.phase == TouchPhase.Began )
				{
					// Close also advances to the next level. The "win" set here is replaced by
					// "loading" once LoadLevel starts.
					state = "win";
					if ( analitics != null )
					{
						analitics.SendMessage( "SetCategory", "Rate ", SendMessageOptions.DontRequireReceiver );
						analitics.SendMessage( "SendEventMy", "Close", SendMessageOptions.DontRequireReceiver );
					}
					aud.PlayOneShot( button_sound );
					level_for_load = ( Application.loadedLevel + 1 );
					StartCoroutine( LoadLevel() );
				}
			}
		}
		if ( can_replay_button )
		{
			foreach ( Touch touch in Input.touches )
			{
				// This reload is immediate and skips the LoadLevel fade and its end_level
				// redirect.
				if ( replay_button.HitTest( touch.position ) && touch.phase == TouchPhase.Began )
				{
					Application.LoadLevel( Application.loadedLevel );
					if ( analitics != null )
					{
						analitics.SendMessage( "SetCategory", "Jam", SendMessageOptions.DontRequireReceiver );
						analitics.SendMessage( "SendEventMy", "Replay", SendMessageOptions.DontRequireReceiver );
					}
				}
			}
		}
		if ( can_repair )
		{
			foreach ( Touch touch in Input.touches )
			{
				if ( repair_button.HitTest( touch.position ) && touch.phase == TouchPhase.Began )
				{
					// StopJam goes to the car before the rewarded video is requested. This button
					// always uses ShowUnityAds with "repair", and the outcome comes back through
					// BilingResultVideo.
					car.SendMessage( "StopJam", SendMessageOptions.DontRequireReceiver );
					state = "wait_biling";
					HideReplayButton();
					if ( analitics != null )
					{
						analitics.SendMessage( "SetCategory", "RepairForVideo", SendMessageOptions.DontRequireReceiver );
						analitics.SendMessage( "SendEventMy", "Video", SendMessageOptions.DontRequireReceiver );
					}
					no_money_window.gameObject.SetActive( false );
					billing.SendMessage( "ShowUnityAds", "repair", SendMessageOptions.DontRequireReceiver );
				}
			}
		}
		if ( state == "nomoney" )
		{
			foreach ( Touch touch in Input.touches )
			{
				// Declining the video ends the run: HideReplayButton clears the repair flags, then
				// Dead shows the death menu.
				if ( on_money_ok_button.HitTest( touch.position ) && touch.phase == TouchPhase.Began )
				{
					no_money_window.gameObject.SetActive( false );
					if ( analitics != null )
					{
						analitics.SendMessage( "SetCategory", "JamNoMoney", SendMessageOptions.DontRequireReceiver );
						analitics.SendMessage( "SendEventMy", "Ok", SendMessageOptions.DontRequireReceiver );
					}
					HideReplayButton();
					Dead();
				}
				if ( on_money_video_button.HitTest( touch.position ) && touch.phase == TouchPhase.Began )
				{
					state = "wait_biling";
					HideReplayButton();
					if ( analitics != null )
					{
						analitics.SendMessage( "SetCategory", "JamNoMoney", SendMessageOptions.DontRequireReceiver );
						analitics.SendMessage( "SendEventMy", "Video", SendMessageOptions.DontRequireReceiver );
					}
					no_money_window.gameObject.SetActive( false );
					billing.SendMessage( "ShowUnityAds", "repair", SendMessageOptions.DontRequireReceiver );
				}
			}
		}
		if ( state == "reward" )
		{
			foreach ( Touch touch in Input.touches )
			{
				if ( reward_ok_button.HitTest( touch.position ) && touch.phase == TouchPhase.Began )
				{
					if ( analitics != null )
					{
						analitics.SendMessage( "SetCategory", "JamNoMoney", SendMessageOptions.DontRequireReceiver );
						analitics.SendMessage( "SendEventMy", "Reward", SendMessageOptions.DontRequireReceiver );
					}
					reward_window.gameObject.SetActive( false );
					// Closing the reward window starts the same Repair path that a successful
					// video starts.
					aud.PlayOneShot( spend_money_sound, 1 );
					can_repair = false;
					HideReplayButton();
					StartCoroutine( Repair() );
				}
			}
		}
		if ( state == "game" )
		{
			Timer();
			if ( endless_level )
			{
				// The distance shown is the car's x offset by 53, made positive and rounded up.
				// Example: x = 147.2 gives 200.2, which shows as 201.
				kilo_text.text = Mathf.CeilToInt( Mathf.Abs( ( car.transform.position.x + 53 ) ) ).ToString();
			}
			// The label is rebuilt every frame from the two Timer counters. Finish copies its
			// final text into the win menu.
			timer_gui_text.text = ( time_game_sec.ToString() + "." + time_game_milisec.ToString() );
			foreach ( Touch touch in Input.touches )
			{
				if ( pause_button.HitTest( touch.position ) && touch.phase == TouchPhase.Began )
				{
					// Pausing saves the velocity and makes the body kinematic, which freezes it in
					// place. Play restores both.
					car_speed = body_car.velocity;
					body_car.isKinematic = true;
					pause_window.gameObject.SetActive( true );
					prev_state = state;
					state = "pause";
				}
			}
		}
		// The car can also be paused before StartGame, while the timer is not yet running.
		// prev_state then returns play to "start_game".
		if ( state == "start_game" )
		{
			foreach ( Touch touch in Input.touches )
			{
				if ( pause_button.HitTest( touch.position ) && touch.phase == TouchPhase.Began )
				{
					car_speed = body_car.velocity;
					body_car.isKinematic = true;
					pause_window.gameObject.SetActive( true );
					prev_state = state;
					state = "pause";
				}
			}
		}
		if ( state == "pause" )
		{
			foreach ( Touch touch in Input.touches )
			{
				if ( pause_play_button.HitTest( touch.position ) && touch.phase == TouchPhase.Began )
				{
					// isKinematic is cleared before the saved velocity is assigned, because a
					// kinematic body ignores velocity.
					pause_window.gameObject.BroadcastMessage( "AnimBack", SendMessageOptions.DontRequireReceiver );
					body_car.isKinematic = false;
					body_car.velocity = car_speed;
					state = prev_state;
					if ( analitics != null )
					{
						analitics.SendMessage( "SetCategory", "pause", SendMessageOptions.DontRequireReceiver );
						analitics.SendMessage( "SendEventMy", ( Application.loadedLevelName + " Pause Play Button" ), SendMessageOptions.DontRequireReceiver );
					}
				}
				if ( pause_mainmenu_button.HitTest( touch.position ) && touch.phase == TouchPhase.Began )
				{
					aud.PlayOneShot( button_sound );
					if ( analitics != null )
					{
						analitics.SendMessage( "SetCategory", "pause", SendMessageOptions.DontRequireReceiver );
						analitics.SendMessage( "SendEventMy", ( Application.loadedLevelName + " Pause MainMenu Button" ), SendMessageOptions.DontRequireReceiver );
					}
					level_for_load = 1;
					StartCoroutine( LoadLevel() );
				}
				if ( pause_replay_button.HitTest( touch.position ) && touch.phase == TouchPhase.Began )
				{
					if ( analitics != null )
					{
						analitics.SendMessage( "SetCategory", "pause", SendMessageOptions.DontRequireReceiver );
						analitics.SendMessage( "SendEventMy", ( Application.loadedLevelName + " Pause Replay Button" ), SendMessageOptions.DontRequireReceiver );
					}
					// Pause Replay reloads the current level through the fade, like the win and
					// death Replay buttons.
					level_for_load = Application.loadedLevel;
					StartCoroutine( LoadLevel() );
				}
			}
		}
		if ( state == "dead" )
		{
			foreach ( Touch touch in Input.touches )
			{
				if ( !endless_level )
				{
					if ( menu_dead_mainmenu.HitTest( touch.position ) && touch.phase == TouchPhase.Began )
					{
						if ( analitics != null )
						{
							analitics.SendMessage( "SetCategory", "dead", SendMessageOptions.DontRequireReceiver );
							analitics.SendMessage( "SendEventMy", ( Application.loadedLevelName + " Main Menu Button" ), SendMessageOptions.DontRequireReceiver );
						}
						aud.PlayOneShot( button_sound );
						level_for_load = 1;
						StartCoroutine( LoadLevel() );
					}
					if ( menu_dead_replay.HitTest( touch.position ) && touch.phase == TouchPhase.Began )
					{
						if ( analitics != null )
						{
							analitics.SendMessage( "SetCategory", "dead", SendMessageOptions.DontRequireReceiver );
							analitics.SendMessage( "SendEventMy", ( Application.loadedLevelName + " Replay Button" ), SendMessageOptions.DontRequireReceiver );
						}
						aud.PlayOneShot( button_sound );
						level_for_load = Application.loadedLevel;
						StartCoroutine( LoadLevel() );
					}
				}
				else
				{
					if ( menu_win_endless_replay.HitTest( touch.position ) && touch.phase == TouchPhase.Began )
					{
						if ( analitics != null )
						{
							analitics.SendMessage( "SetCategory", "WinEndless", SendMessageOptions.DontRequireReceiver );
							analitics.SendMessage( "SendEventMy", ( Application.loadedLevelName + " Replay Button" ), SendMessageOptions.DontRequireReceiver );
						}
						aud.PlayOneShot( button_sound );
						level_for_load = Application.loadedLevel;
						StartCoroutine( LoadLevel() );
					}
					if ( menu_win_endless_mainmenu.HitTest( touch.position ) && touch.phase == TouchPhase.Began )
					{
						if ( analitics != null )
						{
							analitics.SendMessage( "SetCategory", "WinEndless", SendMessageOptions.DontRequireReceiver );
							analitics.SendMessage( "SendEventMy", ( Application.loadedLevelName + " Main Menu Button" ), SendMessageOptions.DontRequireReceiver );
						}
						aud.PlayOneShot( button_sound );
						level_for_load = 1;
						StartCoroutine( LoadLevel() );
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Each call adds one coin to this run's count and plays the pickup sound. The count is banked
	/// only by Finish, by Dead on endless levels, and again by DoubleVideoComplete.
	/// </summary>
	public virtual void coin_c()
	{
		level_coins++;
		aud.PlayOneShot( coin_colect_sound );
	}
	
	/// <summary>
	/// Acts only while the win menu is up. It loads whatever level_for_load holds, or 1 when
	/// end_level is set.
	/// </summary>
	public virtual void BilingResult()
	{
		if ( state == "win" )
		{
			StartCoroutine( LoadLevel() );
		}
	}
	
	/// <summary>
	/// Switches the level into the "jamed" state and shows the replay button. Both touch flags are
	/// raised. The repair offer (button plus coin balance read from "coins") appears only when
	/// three things hold: SavePos has recorded a checkpoint, the level is not endless, and
	/// BilingReady reported a video.
	/// </summary>
	public virtual void ReplayButton()
	{
		print( "ReplayButton" );
		pause_window.gameObject.BroadcastMessage( "AnimBack", SendMessageOptions.DontRequireReceiver );
		state = "jamed";
		can_replay_button = true;
		can_repair = true;
		replay_button.gameObject.SetActive( true );
		replay_button.gameObject.SendMessage( "Anim", SendMessageOptions.DontRequireReceiver );
		if ( start_can_repair && !endless_level && video_ready )
		{
			repair_button.gameObject.SetActive( true );
			repair_button.gameObject.SendMessage( "Anim", SendMessageOptions.DontRequireReceiver );
			caoins_text.transform.parent.gameObject.SetActive( true );
			caoins_text.transform.parent.SendMessage( "Anim", SendMessageOptions.DontRequireReceiver );
			coins = PlayerPrefs.GetInt( "coins" );
			caoins_text.text = coins.ToString();
		}
	}
	
	/// <summary>
	/// Returns the level to "game" and lowers both touch flags, so that Update stops testing the
	/// replay and repair buttons. Endless levels never show the repair widgets, so they are not
	/// animated back there.
	/// </summary>
	public virtual void HideReplayButton()
	{
		state = "game";
		can_replay_button = false;
		can_repair = false;
		replay_button.gameObject.SendMessage( "AnimBack", SendMessageOptions.DontRequireReceiver );
		if ( !endless_level )
		{
			repair_button.gameObject.SendMessage( "AnimBack", SendMessageOptions.DontRequireReceiver );
			caoins_text.transform.parent.SendMessage( "AnimBack", SendMessageOptions.DontRequireReceiver );
		}
	}
	
	/// <summary>
	/// Fades the overlay out in 99 steps of at least 0.01 s each, with alpha going from 1.00 down
	/// to 0.02. The loop exits once val reaches 1, so the last alpha written is 0.02.
	/// </summary>
	public virtual IEnumerator StartFade()
	{
		float val = 100;
		while ( val > 1 )
		{
			Color color = black_splash.color;
			color.a = ( val / 100 );
			black_splash.color = color;
			yield return new WaitForSeconds(0.01f);
			--val;
		}
	}
	
	/// <summary>
	/// Setting "loading" first means that no state-keyed block in Update answers further taps
	/// during the fade. The alpha rises from 0 to 0.99 over 100 steps before the scene load.
	/// </summary>
	public virtual IEnumerator LoadLevel()
	{
		state = "loading";
		float val = 0;
		while ( val < 100 )
		{
			Color color = black_splash.color;
			color.a = ( val / 100 );
			black_splash.color = color;
			yield return new WaitForSeconds(0.01f);
			++val;
		}
		if ( end_level )
		{
			level_for_load = 1;
		}
		Application.LoadLevel(level_for_load);
	}
	
	/// <summary>
	/// Adds frame time and, once 0.01 s has built up, counts one tick and resets the remainder to
	/// 0. A frame therefore adds at most one tick. Example: at 60 fps every frame ticks, so 60
	/// ticks and one second-count arrive per real second. At 30 fps the same takes two seconds.
	/// </summary>
	public virtual void Timer()
	{
		deltatime += Time.deltaTime;
		if ( !( deltatime < 0.01f ) )
		{
			time_game_milisec += 1;
			deltatime = 0;
		}
		if ( !( time_game_milisec < 60 ) )
		{
			time_game_sec += 1;
			time_game_milisec = 0;
		}
	}
	
	/// <summary>
	/// Records a checkpoint 6 units above p on the z = 0 lane and enables the repair offer in
	/// ReplayButton.
	/// </summary>
	public virtual void SavePos( Vector3 p )
	{
		saved_pos.x = p.x;
		saved_pos.y = p.y + 6;
		saved_pos.z = 0;
		start_can_repair = true;
	}
	
	/// <summary>
	/// Shows or hides the no-money window's video button. It also stores whether a video is
	/// available, which ReplayButton requires before offering repair.
	/// </summary>
	public virtual void BilingReady( bool r )
	{
		if ( r )
		{
			on_money_video_button.gameObject.SetActive( true );
			video_ready = true;
		}
		else
		{
			on_money_video_button.gameObject.SetActive( false );
			video_ready = false;
		}
	}
	
	/// <summary>
	/// Outcome of the repair video. On success, the replay UI is hidden and the car is rebuilt at
	/// the checkpoint. On failure, the run ends through Dead.
	/// </summary>
	public virtual void BilingResultVideo( bool res )
	{
		print( ( "Billing Result " + res.ToString() ) );
		if ( res )
		{
			can_repair = false;
			HideReplayButton();
			StartCoroutine( Repair() );
		}
		else
		{
			Dead();
		}
	}
	
	/// <summary>
	/// Replaces the car: starts the overlay flash, stops the camera, destroys the old car and
	/// spawns the selected prefab at saved_pos with the same 90-degree yaw used in Awake.
	/// </summary>
	public virtual IEnumerator Repair()
	{
		StartCoroutine( FadeOut() );
		cam.SendMessage( "StopTrack", SendMessageOptions.DontRequireReceiver );
		UnityEngine.Object.Destroy( car );
		foreach ( GameObject cr in cars )
		{
			if ( cur_car_string == cr.name )
			{
				UnityEngine.Object.Instantiate( cr, saved_pos, Quaternion.Euler( 0, 90, 0 ) );
			}
		}
		// Destroy takes effect at the end of the frame, so the wait lets the old car disappear
		// before the "Player" tag lookup. Without it, the lookup could return the destroyed car.
		yield return new WaitForSeconds(0.5f);
		car = GameObject.FindGameObjectWithTag( "Player" );
		print( car );
		cam.gameObject.SendMessage( "StartTrack", car, SendMessageOptions.DontRequireReceiver );
		body_car = car.GetComponent<Rigidbody>();
		state = "game";
		if ( night )
		{
			car.gameObject.SendMessage( "fariOn", SendMessageOptions.DontRequireReceiver );
		}
	}
	
	/// <summary>
	/// Flashes the overlay to hide the respawn. Alpha rises 0 to 0.98 over 50 steps, then falls
	/// 1.00 to 0.04 over 49 steps, each step at least 0.01 s.
	/// </summary>
	public virtual IEnumerator FadeOut()
	{
		float w = 0;
		while ( w < 50 )
		{
			Color color = black_splash.color;
			color.a = ( w / 50 );
			black_splash.color = color;
			yield return new WaitForSeconds(0.01f);
			++w;
		}
		float val = 50;
		while ( val > 1 )
		{
			Color color = black_splash.color;
			color.a = ( val / 50 );
			black_splash.color = color;
			yield return new WaitForSeconds(0.01f);
			--val;
		}
	}
	
	public virtual void Dead()
	{
		// On normal levels a crash after the finish is ignored, so the win menu stays up. The
		// repair widgets are animated away before the death menu appears.
		if ( state != "win" && !endless_level )
		{
			can_replay_button = false;
			can_repair = false;
			replay_button.gameObject.SendMessage( "AnimBack", SendMessageOptions.DontRequireReceiver );
			repair_button.gameObject.SendMessage( "AnimBack", SendMessageOptions.DontRequireReceiver );
			caoins_text.transform.parent.SendMessage( "AnimBack", SendMessageOptions.DontRequireReceiver );
			state = "dead";
			pause_window.gameObject.BroadcastMessage( "AnimBack", SendMessageOptions.DontRequireReceiver );
			cam.SendMessage( "StopTrack", SendMessageOptions.DontRequireReceiver );
			car.BroadcastMessage( "StopControl", SendMessageOptions.DontRequireReceiver );
			menu_dead.SetActive( true );
		}
		// Endless runs have no death screen. A crash ends the run with the endless result menu,
		// whose buttons the "dead" block reads, shows distance and speed, and banks the coins.
		if ( endless_level )
		{
			state = "dead";
			menu_win_endless.SetActive( true );
			pause_window.gameObject.BroadcastMessage( "AnimBack", SendMessageOptions.DontRequireReceiver );
			cam.SendMessage( "StopTrack", SendMessageOptions.DontRequireReceiver );
			car.SendMessage( "StopControl", SendMessageOptions.DontRequireReceiver );
			menu_win_endless_kilo.text = ( kilo_text_text + kilo_text.text + "M" );
			coins_endless_text.text = level_coins.ToString();
			// The run's coins are added to the global "coins" total at the moment the endless
			// result appears.
			PlayerPrefs.SetInt( "coins", ( PlayerPrefs.GetInt( "coins" ) + level_coins ) );
			manu_win_endless_topspeed.text = ( top_speed_text + " : " + car.GetComponent<car_control>().top_speed + "KM/H" );
			if ( billing != null && level_coins > 0 )
			{
				billing.SendMessage( "GetDoubleButton", SendMessageOptions.DontRequireReceiver );
			}
		}
	}
	
	/// <summary>
	/// Ends a normal level. It shows the win menu, stops the camera and car, and asks the ad object
	/// for the double button when any coin was collected. It then banks the coins, animates them,
	/// and only after that fills in the time and top-speed texts.
	/// </summary>
	public virtual IEnumerator Finish()
	{
		state = "win";
		menu_win.SetActive( true );
		pause_window.gameObject.BroadcastMessage( "AnimBack", SendMessageOptions.DontRequireReceiver );
		cam.SendMessage( "StopTrack", SendMessageOptions.DontRequireReceiver );
		car.SendMessage( "StopControl", SendMessageOptions.DontRequireReceiver );
		if ( billing != null && level_coins > 0 )
		{
			billing.SendMessage( "GetDoubleButton", SendMessageOptions.DontRequireReceiver );
		}
		if ( !( city ) )
		{
			// Finishing a level flagged endeppisode stores City = 1.
			if ( endeppisode )
			{
				PlayerPrefs.SetInt( "City", 1 );
			}
			// Only levels named "1" to "20" record progress. Example: level "3" gives lev = 2, so
			// "2coins" grows by level_coins and "level3" is set to 1.
			for ( int lev = 0; lev < 20; lev++ )
			{
				if ( Application.loadedLevelName == ( lev + 1 ).ToString() )
				{
					if ( level_coins > 0 )
					{
						print( ( "patyukkk " + PlayerPrefs.GetInt( lev.ToString() + "coins" ) ) );
						PlayerPrefs.SetInt( ( lev.ToString() + "coins" ), ( PlayerPrefs.GetInt( lev.ToString() + "coins" ) + level_coins ) );
					}
					PlayerPrefs.SetInt( ( "level" + ( lev + 1 ).ToString() ), 1 );
				}
			}
			// The global total receives the same coins whether or not the level matched the loop.
			PlayerPrefs.SetInt( "coins", ( PlayerPrefs.GetInt( "coins" ) + level_coins ) );
		}
		else
		{
			for ( int des = 0; des < 20; des++ )
			{
				print( ( Application.loadedLevelName + " and " + "desert" + ( des + 1 ).ToString() ) );
				// City levels "desert1" to "desert20" add this run's coins to their coin key. The
				// key index is again one less than the name.
				if ( Application.loadedLevelName == ( "desert" + ( des + 1 ) ) )
				{
					print( "CODE ENABLE" );
					PlayerPrefs.SetInt( ( "desert" + des.ToString() + "coins_desert" ), ( PlayerPrefs.GetInt( "desert" + des.ToString() + "coins_desert" ) + level_coins ) );
					PlayerPrefs.SetInt( ( "desert" + ( des + 1 ).ToString() ), 1 );
				}
			}
			PlayerPrefs.SetInt( "coins", ( PlayerPrefs.GetInt( "coins" ) + level_coins ) );
		}
		// One icon is animated every 0.2 s per coin collected. The help window and the result
		// texts wait until this finishes.
		int c = 0;
		while ( c < level_coins )
		{
			coins_guis[c].gameObject.SendMessage( "Anim", SendMessageOptions.DontRequireReceiver );
			yield return new WaitForSeconds(0.2f);
			++c;
		}
		// The help window appears only on the first qualifying win: the double button is already
		// showing, the tutorial has not been dismissed, and at least one coin was earned. It moves
		// the state to "double_message".
		if ( ( double_button.gameObject.activeInHierarchy && double_tutor == 0 ) && level_coins > 0 )
		{
			double_help_window.gameObject.SetActive( true );
			state = "double_message";
			StartCoroutine( hand() );
		}
		// The clock stopped advancing when the state left "game", so the timer label still holds
		// the finishing time.
		menu_win_time.text = ( level_time_text + " : " + timer_gui_text.text );
		manu_win_topspeed.text = ( top_speed_text + " : " + car.GetComponent<car_control>().top_speed + "KM/H" );
	}
	
	/// <summary>
	/// Alternates the help hand between the first two hand_textures every 0.3 s with no exit. It
	/// runs until the scene unloads.
	/// </summary>
	public virtual IEnumerator hand()
	{
		while ( true )
		{
			double_hand.texture = hand_textures[0];
			yield return new WaitForSeconds(0.3f);
			double_hand.texture = hand_textures[1];
			yield return new WaitForSeconds(0.3f);
		}
	}
	
	/// <summary>
	/// Starts the run: normal levels show the timer, endless levels show the distance counter.
	/// Switching to "game" starts Timer and enables the in-run pause button.
	/// </summary>
	public virtual void StartGame()
	{
		if ( !endless_level )
		{
			timer_gui.SetActive( true );
			state = "game";
		}
		else
		{
			kilo.gameObject.SetActive( true );
			state = "game";
		}
	}
	
	/// <summary>
	/// Shows the win menu's double button. The win-state touch block and Finish's help check both
	/// depend on this button being active.
	/// </summary>
	public virtual void EnableDouble()
	{
		double_button.gameObject.SetActive( true );
	}
	
	/// <summary>
	/// On a successful video, normal levels animate the "x" icons one per coin. The run's coins are
	/// then added to "coins" a second time. Example: 4 coins bank +4 in Finish or Dead and +4 here.
	/// The per-level coin keys are not doubled.
	/// </summary>
	public virtual IEnumerator DoubleVideoComplete( bool r )
	{
		if ( r )
		{
			if ( !endless_level )
			{
				int c = 0;
				while ( c < level_coins )
				{
					coins_guis_x[c].gameObject.SendMessage( "Anim", SendMessageOptions.DontRequireReceiver );
					yield return new WaitForSeconds(0.2f);
					++c;
				}
			}
			PlayerPrefs.SetInt( "coins", ( PlayerPrefs.GetInt( "coins" ) + level_coins ) );
		}
	}
	
	public virtual void Main()
	{
	}
	
}
