// The start, in the engine's and the server's place: Scenes builds the scenes, Main plays one game.
using System.Linq;
using PlayerIOClient;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using static UnityEngine.Object;

public static class Scenes
{
	/// <summary>
	/// Clears the scene and builds a menu: an inactive PanelLoading under Canvas, and a RoomButton
	/// holding a Button and a RoomConnecter set to the given room, player count and map number.
	/// Clicking that button is how the caller joins.
	/// </summary>
	public static RoomConnecter Menu (string roomName, int playersCount, int mapNumber)
	{
		NewScene ();
		GameObject panel = new GameObject ("PanelLoading");
		// Parenting the panel to Canvas lets Canvas's Transform.Find ("PanelLoading") reach it
		// even while the panel is inactive.
		panel.transform.parent = new GameObject ("Canvas").transform;
		panel.SetActive (false);
		GameObject button = new GameObject ("RoomButton");
		button.AddComponent<Button> ();
		RoomConnecter room = button.AddComponent<RoomConnecter> ();
		room.RoomName = roomName;
		room.PlayersCount = playersCount;
		room.mapNumber = mapNumber;
		return room;
	}

	/// <summary>
	/// Texts ("Ammo", 5) gives Text components on new objects named Ammo0 to Ammo4.
	/// </summary>
	static Text[] Texts (string name, int count)
	{
		return Enumerable.Range (0, count).Select (i => new GameObject (name + i).AddComponent<Text> ()).ToArray ();
	}

	public static PlayerIOController Game ()
	{
		NewScene ();
		GameObject fps = new GameObject ("FPSController") { tag = "Player" };
		// Each of the five weapons starts with a full 30-round magazine and 2 spare magazines, so
		// each ammo text starts as 30/2.
		fps.AddComponent<WeaponController> ().weapons = Enumerable.Range (0, 5).Select (i => {
			Weapon w = new GameObject ("Weapon" + i).AddComponent<Weapon> ();
			w.bulletsInMag = w.bulletsMagSize = 30;
			w.bulletsMag = 2;
			return w;
		}).ToArray ();
		PlayerController pc = fps.AddComponent<PlayerController> ();
		pc.money = 300;
		pc.scoreText = Texts ("Score", 1) [0];
		pc.weaponText = Texts ("Bullets", 5);
		new GameObject ("Flurry").AddComponent<LANRIDORFlurry> ();
		Shop shop = new GameObject ("Shop").AddComponent<Shop> ();
		shop.weaponName = new[] { "Pistol", "Shotgun", "Rifle", "Sniper", "Machine gun" };
		shop.btnTxt = Texts ("Name", 5);
		shop.btnTxt2 = Texts ("Ammo", 5);
		shop.mags = new int[7];
		shop.price = new[] { 100, 200, 300, 400, 500 };
		PlayerIOController io = new GameObject ("PlayerIO").AddComponent<PlayerIOController> ();
		// This one Enemy object is the template; the tests look for copies named Enemy(Clone), the
		// name Instantiate gives them.
		io.mp = new[] { new GameObject ("Enemy") };
		io.mp [0].AddComponent<MultiPlayerController> ();
		io.ReplayBtn = new GameObject ("ReplayBtn");
		io.Blood = new GameObject ("Blood");
		io.Blood.SetActive (false);
		io.stats_name = Texts ("StatsName", 1) [0];
		io.stats_date = Texts ("StatsDate", 1) [0];
		io.hidenUIMP = new[] { new GameObject ("MPHidden") };
		io.hidenUISP = new[] { new GameObject ("SPHidden") };
		return io;
	}
}

public static class Program
{
	public static void Main ()
	{
		PlayerPrefs.SetString ("PlayerNick", "Hunter");
		RoomConnecter room = Scenes.Menu ("Jungle", 3, 1);
		// Runs Start on the new behaviours before the button is clicked.
		Frame (0.1f);
		room.GetComponent<Button> ().onClick.Invoke ();
		print ("room " + PlayerPrefs.GetString ("RoomName") + ", loading shown: " + (GameObject.Find ("PanelLoading") != null));

		// This pref has to be set before Scenes.Game and the first frame. The tests expect 0 to
		// mean single player with no connection.
		PlayerPrefs.SetInt ("isDeathMatch", 1);
		PlayerIOController io = Scenes.Game ();
		PlayerController pc = FindObjectOfType<PlayerController> ();
		// Holds forward for two frames (0.4 s) so the player moves; the tests expect a position to
		// be sent only while moving.
		CrossPlatformInputManager.SetAxis ("Vertical", 1);
		Frame (0.1f);
		Frame (0.3f);
		CrossPlatformInputManager.SetAxis ("Vertical", 0);
		// Connection.Last is the connection made while the first game frame ran.
		Connection server = Connection.Last;
		// The arguments are player id, x, y, z, rotation about y, weapon id and the firing flag,
		// in the order the tests read them back.
		server.Receive (Message.Create ("pos", "Viper", 5f, 0f, 8f, 90f, 2, true));
		server.Receive (Message.Create ("shoot", 25, "Viper"));
		Frame (0.05f);
		print ("Viper at " + GameObject.Find ("Enemy(Clone)").transform.position + ", health " + pc.player.health + ", blood " + io.Blood.activeSelf);
		Frame (0.1f);
		io.Death ();
		io.ReceiveDamage ("Viper", 40);
		// A death that names this user as the killer; the tests expect money to rise by 100.
		server.Receive (Message.Create ("death", "Viper", server.UserId));
		io.Stats ();
		server.Receive (Message.Create ("stats", server.UserId, 1, 0));
		server.Receive (Message.Create ("stats", "Viper", 0, 1));
		Frame (0.1f);
		print ("blood " + io.Blood.activeSelf + ", money " + pc.scoreText.text + ", stats" + (io.stats_name.text + io.stats_date.text).Replace ("\n", " | "));
		server.Receive (Message.Create ("PlayerLeft", "Viper"));
		Frame (0.1f);
		print ("Viper gone: " + (GameObject.Find ("Enemy(Clone)") == null));

		Shop shop = FindObjectOfType<Shop> ();
		FindObjectOfType<WeaponController> ().weapons [0].bulletsInMag = 0;
		shop.Open ();
		for (int i = 0; i < 5; i++)
			print (shop.btnTxt [i].text + ": " + shop.btnTxt2 [i].text + " " + shop.btnTxt [i].color);
		shop.Buy (1);
		shop.Buy (4);
		shop.SaveShopPrefs ();
		print ("ammo " + shop.btnTxt2 [1].text + ", " + shop.btnTxt2 [4].text + ", money " + pc.scoreText.text + ", bullets " + string.Join (" ", pc.weaponText.Select (t => t.text)));
		// The tests expect disabling the controller's object to end the connection.
		io.gameObject.SetActive (false);
		print ("connected: " + server.Connected);
	}
}
