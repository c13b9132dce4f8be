using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PlayerIOClient;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.UI;

/// <summary>
/// Bridges the scene and the PlayerIO room: sends this player's state, and turns queued server
/// messages into remote players, damage, kills and stats.
/// </summary>
public class PlayerIOController : MonoBehaviour
{
	private Client _client;
	private Connection _conn;

	/// <summary>
	/// Filled by the connection's message handler and drained in FixedUpdate, so every access goes
	/// through lock(mess).
	/// </summary>
	private List<Message> mess = new List<Message>();
	private Dictionary<string, MultiPlayerController> mpController = new Dictionary<string, MultiPlayerController>();
	public GameObject[] mp;

	private WeaponController WC;

	[Header ("Задержка в отправлении пакетов")]
	public float delay = 0.3f; //Задержка в отправлении пакетов

	private string PlayerID;
	private Transform player;
	public bool isActive1, isActive2, isActive3, isActive4;
	public bool isFire; //Определяет, нажата ли кнопка выстрела

	private PlayerController PC;
	public Text stats_name;
	public Text stats_date;

	private string EnemyID; //Идентификатор игрока противника, слишком жирный код если его будет отдавать сервер 
	public GameObject ReplayBtn; //Кнопка "Перематывания"
	public GameObject Blood;

	[Header ("HidenUI in Multiplayer")]
	public GameObject[] hidenUIMP;

	[Header ("HidenUI in Singleplayer")]
	public GameObject[] hidenUISP;

	private float horizontal, vertical;

	void Start ()
	{
		player = GameObject.FindGameObjectWithTag ("Player").transform;
		WC = FindObjectOfType<WeaponController> ();
		PC = FindObjectOfType<PlayerController> (); 

		// Nick plus a number from 0 to 999, e.g. "Bob" and 42 give "Bob42".
		PlayerID = PlayerPrefs.GetString ("PlayerNick") + Random.Range (0, 1000).ToString ();

		//Проверяем, что игра мультиплеерная
		if (PlayerPrefs.GetInt ("isDeathMatch") == 1) {
			ReplayBtn.SetActive (false);
			CloseUIInMp (hidenUIMP);

			//Подключение контроллера игрока к серверу Jungle Operations
			PlayerIO.Connect("YOUR_GAME_ID", "public", PlayerID, null, null, null, delegate(Client client) {
				_client = client;
				print("Server Connect");

				//Создаем/присоединяемся к комнаты
				_client.Multiplayer.CreateJoinRoom (PlayerPrefs.GetString("RoomName"), "test", true, null, new Dictionary<string, string> {
					{"posx", ((int)player.transform.position.x).ToString()},
					{"posy", ((int)player.transform.position.y).ToString()},
					{"posz", ((int)player.transform.position.z).ToString()},
					{"rot", ((int)player.transform.eulerAngles.y).ToString()}
				}, delegate(Connection conn) {
					_conn = conn;

					print("Room Connect");
					_conn.OnMessage += _conn_OnMessage;
					StartCoroutine ("Positioner");
					FindObjectOfType<LANRIDORFlurry> ().pSetEventStr ("Multiplayer Enter in Game");
				});
			});
		} else {
			CloseUIInMp (hidenUISP);
		}
	}

	void Update ()
	{
		//Если кнопки передвижения не нажаты, то не отправляем
		horizontal = CrossPlatformInputManager.GetAxis ("Horizontal");
		vertical = CrossPlatformInputManager.GetAxis ("Vertical");

		// Any non-zero movement axis marks this player as moving.
		if(horizontal == 0 && vertical == 0){
			isActive1 = false;
		} else {
			isActive1 = true;
		}

		// Mirrors the weapon flag, which Positioner clears after a send, so one change causes one
		// send.
		isActive4 = WC.isActive;
	}


	public void SetActive(bool i){
		isActive2 = i;
	}
		
	void _conn_OnMessage(object sender, Message e)
	{
		//Если пришло сообщение о передвижении игрока, то добавляем его в список
		lock (mess)
			mess.Add (e);
	}

	void FixedUpdate ()
	{
		Message[] list;
		// Works on a snapshot so messages can keep arriving while this loop runs.
		lock (mess)
			list = mess.ToArray ();
		foreach (Message m in list) {
			//Сообщение состоит из типа и данных
			//Типы: ping, shoot, pos, PlayerLeft, death, stats
			switch (m.Type) {
			case "ping":
				break;
			//Если входное сообщение oт игрока, обрабатываем 
			case "pos":
				// Fields are id, x, y, z, yaw, weapon id and flag; this player's own echoes are
				// ignored.
				if (m.GetString (0) != PlayerID) {
					if (mpController.ContainsKey (m.GetString (0))) {
					//позиция, поворот и др. данные игрока
						mpController [m.GetString (0)].SetDate (new Vector3 (m.GetFloat (1), m.GetFloat (2), m.GetFloat (3)), new Vector3 (0, m.GetFloat (4), 0), m.GetInt (5), m.GetBoolean (6));
					} else {
						//Добавление игрока на поле боя
						GameObject pl = Instantiate (mp [0], new Vector3 (m.GetFloat (1), m.GetFloat (2), m.GetFloat (3)), Quaternion.Euler (new Vector3 (0, m.GetFloat (4), 0))) as GameObject;
						mpController.Add (m.GetString (0), pl.GetComponent<MultiPlayerController> ());
						mpController [m.GetString (0)].PlayerID = m.GetString (0);
						mpController [m.GetString (0)].SetDate (new Vector3 (m.GetFloat (1), m.GetFloat (2), m.GetFloat (3)), new Vector3 (0, m.GetFloat (4), 0), m.GetInt (5), m.GetBoolean (6));
					}
				}
				break;
			//Если пришло сообщение "Shoot", то ведем расчет нанесеннного урона
			case "shoot":
				PC.player.health -= m.GetInt (0);
				// Remembered so that Death can tell the server who killed this player.
				EnemyID = m.GetString (1);
				StartCoroutine ("DamageReceive");
				break;
			//Сообщении "PlayerLeft", игрок отключился 
			case "PlayerLeft":
				if (mpController.ContainsKey (m.GetString (0))) {
					mpController [m.GetString (0)].Destroyer ();
					mpController.Remove (m.GetString (0));
				}
				break;
			//Смерть игрока
			case "death":
				if (m.GetString (0) != PlayerID) {
					if (mpController.ContainsKey (m.GetString (0))) {
						mpController [m.GetString (0)].isDead = true;
						mpController [m.GetString (0)].StartCoroutine ("Death");
					} 
					//Награда за убийство игрока
					if (m.GetString (1) == PlayerID) {
						PC.money += 100;
						PC.UpdateScore ();
					}
				}
				break;
			//Вывод статистики игроков
			case "stats":
				// Each reply adds one line, and Stats clears both texts before asking.
				stats_name.text = stats_name.text + "\n" + m.GetString (0);
				stats_date.text += "\nkills: " + m.GetInt(1) + "   death: " + m.GetInt(2);
				break;

			default:
				break;
			}
		}

		//Выполнив все свои задачи, обходимся от сообщений
		lock (mess)
			mess.RemoveRange (0, list.Length);
	}

	//Когда в нас попали, зажигаем экран и выключаем спустя 0.1 секунду
	IEnumerator DamageReceive(){
		Blood.SetActive (true);
		yield return new WaitForSeconds (0.1f);
		Blood.SetActive (false);
	}

	//Отправка позиции, с задержкой 0.3 секунды
	IEnumerator Positioner ()
	{
		//Если кнопки передвижения не нажаты, то не отправляем
		if (isActive1 || isActive2 || isActive3 || isActive4) {
			_conn.Send ("pos", player.transform.position.x, player.transform.position.y, player.transform.position.z, player.transform.eulerAngles.y, WC.currentWeaponId, isActive3);

			WC.isActive = false;
			isActive3 = false;
			isActive4 = false;
		}
		yield return new WaitForSeconds (delay);
		// Each pass starts the next one after the delay, so sending repeats until the object is
		// disabled.
		StartCoroutine ("Positioner");
	}

	//Отключаемся от сервера
	void OnDisable ()
	{
		// No connection exists in singleplayer or before the room join.
		if (_conn != null)
			_conn.Disconnect ();
	}

	/// <summary>
	/// Функции отправки сообщений
	/// 
	/// ReceiveDamage - сообщение о выстрела, где ID атакуемого, ID атаковавшего, Сила урона
	/// Death - отправка сообщения о убийсте игрока
	/// Stats - запрос на получение списка игроков
	/// </summary>
	public void ReceiveDamage(string PlayerID, int Damage){
		_conn.Send ("shoot", PlayerID, Damage, this.PlayerID);
	}

	public void Death(){
		_conn.Send ("death", EnemyID);
	}

	public void Stats(){
		if (_conn != null) {
			_conn.Send ("stats");
			stats_name.text = string.Empty;
			stats_date.text = string.Empty;
		}
	}

	/// <summary>
	/// Turns off every entry in the array, so no entry may be null.
	/// </summary>
	public void CloseUIInMp(GameObject[] go){
		for (int i = 0; i < go.Length; i++) {
			go [i].SetActive (false);
		}
	}
}
