/*
 * xUnit tests that each build a fresh scene with Scenes, step it with Frame, play the server
 * through Connection.Receive and check what the game sent in Connection.Sent. The scene,
 * PlayerPrefs, Connection.Last and the Console output are all static, so parallel runs are
 * switched off and each test sets the prefs it reads.
 */
using System.IO;
using System.Linq;
using System.Threading;
using PlayerIOClient;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;
using static UnityEngine.Object;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class GameTests
{
	PlayerIOController io;
	PlayerController pc;
	StringWriter output = new StringWriter ();

	/// <summary>
	/// Captures Console output for later asserts. It places the player before the first frame
	/// because that frame runs Start, whose join data the test checks; Connection.Last is then this
	/// scene's connection.
	/// </summary>
	Connection StartMultiplayer (Vector3 at = default)
	{
		System.Console.SetOut (output);
		PlayerPrefs.SetInt ("isDeathMatch", 1);
		io = Scenes.Game ();
		pc = FindObjectOfType<PlayerController> ();
		pc.transform.position = at;
		Frame (0.1f);
		return Connection.Last;
	}

	/// <summary>
	/// A frame runs Start before the click; the result tells whether the loading panel became
	/// active.
	/// </summary>
	static bool Click (RoomConnecter room)
	{
		Frame (0.1f);
		room.GetComponent<Button> ().onClick.Invoke ();
		return GameObject.Find ("Canvas").transform.Find ("PanelLoading").gameObject.activeSelf;
	}

	[Fact]
	public void RoomButtonJoinsUnlessRoomIsFull ()
	{
		Application.loadedLevelName = null;
		Assert.False (Click (Scenes.Menu ("Full", 8, 0)));
		Assert.Null (Application.loadedLevelName);
		Assert.True (Click (Scenes.Menu ("Jungle", 3, 1)));
		Assert.Equal (("Jungle", 1, "game2"), (PlayerPrefs.GetString ("RoomName"), PlayerPrefs.GetInt ("Location"), Application.loadedLevelName));
	}

	[Fact]
	public void SinglePlayerHidesItsUiAndConnectsNowhere ()
	{
		// If the same reference is still there afterwards, single player made no new connection.
		Connection before = Connection.Last;
		PlayerPrefs.SetInt ("isDeathMatch", 0);
		io = Scenes.Game ();
		Frame (0.1f);
		Assert.Equal ((false, true), (io.hidenUISP [0].activeSelf, io.ReplayBtn.activeSelf));
		Assert.Same (before, Connection.Last);
	}

	[Fact]
	public void MultiplayerJoinsAndSendsPositionOnlyWhenActive ()
	{
		PlayerPrefs.SetString ("PlayerNick", "Hunter");
		PlayerPrefs.SetString ("RoomName", "Jungle");
		Connection c = StartMultiplayer (new Vector3 (4.7f, 1f, -2f));
		Assert.False (io.ReplayBtn.activeSelf || io.hidenUIMP [0].activeSelf);
		Assert.Equal (("Jungle", "4", true), (c.RoomId, c.JoinData ["posx"], c.UserId.StartsWith ("Hunter")));
		Assert.Contains ("Multiplayer Enter in Game", output.ToString ());
		// A second of frames with no input must send nothing; after that, one moving frame must
		// send exactly one pos message.
		Frame (1f);
		Assert.Empty (c.Sent);
		CrossPlatformInputManager.SetAxis ("Horizontal", 1);
		Frame (0.3f);
		CrossPlatformInputManager.SetAxis ("Horizontal", 0);
		Message m = Assert.Single (c.Sent);
		Assert.Equal (("pos", 4.7f, -2f, 0, false), (m.Type, m.GetFloat (0), m.GetFloat (2), m.GetInt (4), m.GetBoolean (5)));
	}

	[Fact]
	public void OtherPlayersSpawnMoveDieAndLeave ()
	{
		Connection c = StartMultiplayer ();
		// A pos carrying this user's own id must spawn no copy, which the null check after Viper
		// leaves confirms.
		c.Receive (Message.Create ("pos", c.UserId, 1f, 1f, 1f, 0f, 0, false));
		c.Receive (Message.Create ("pos", "Viper", 5f, 0f, 8f, 90f, 2, true));
		Frame (0.1f);
		c.Receive (Message.Create ("pos", "Viper", 6f, 0f, 9f, 180f, 1, false));
		// A kill by someone else must mark Viper dead but leave money at 300; a later kill
		// credited to this user raises it to 400.
		c.Receive (Message.Create ("death", "Viper", "Cobra"));
		Frame (0.1f);
		GameObject viper = GameObject.Find ("Enemy(Clone)");
		MultiPlayerController mpc = viper.GetComponent<MultiPlayerController> ();
		Assert.Equal ((new Vector3 (6f, 0f, 9f), 180f), (viper.transform.position, viper.transform.eulerAngles.y));
		Assert.Equal (("Viper", 1, false, true, 300), (mpc.PlayerID, mpc.weaponId, mpc.isFire, mpc.isDead, pc.money));
		c.Receive (Message.Create ("death", "Viper", c.UserId));
		Frame (0.1f);
		Assert.Equal ((400, "400"), (pc.money, pc.scoreText.text));
		Frame (3f);
		Assert.False (mpc.isDead);
		c.Receive (Message.Create ("PlayerLeft", "Viper"));
		Frame (0.1f);
		Assert.Null (GameObject.Find ("Enemy(Clone)"));
	}

	[Fact]
	public void HitsAndOwnDeathGoThroughTheServer ()
	{
		Connection c = StartMultiplayer ();
		c.Receive (Message.Create ("shoot", 25, "Viper"));
		// Blood is on 0.05 s after the hit and off by 0.15 s, while health falls from 100 to 75.
		Frame (0.05f);
		Assert.Equal ((75, true), (pc.player.health, io.Blood.activeSelf));
		Frame (0.1f);
		Assert.False (io.Blood.activeSelf);
		io.ReceiveDamage ("Cobra", 40);
		io.Death ();
		Message m = c.Sent [0];
		Assert.Equal (("shoot", "Cobra", 40, c.UserId), (m.Type, m.GetString (0), m.GetInt (1), m.GetString (2)));
		// The death report names Viper, the last to hit this player, and not Cobra.
		Assert.Equal (("death", "Viper"), (c.Sent [1].Type, c.Sent [1].GetString (0)));
	}

	[Fact]
	public void StatsTableIsRebuiltAndLeavingDisconnects ()
	{
		Connection c = StartMultiplayer ();
		io.stats_name.text = "old";
		io.Stats ();
		Assert.Equal (("stats", ""), (c.Sent [0].Type, io.stats_name.text));
		// Another thread delivers 5000 stats rows while the main thread keeps running frames, and
		// every row must reach the texts.
		Thread server = new Thread (() => {
			for (int i = 0; i < 5000; i++) {
				c.Receive (Message.Create ("stats", "Viper", 3, 1));
				Thread.SpinWait (100);
			}
		});
		server.Start ();
		while (server.IsAlive)
			Frame (0f);
		// One more frame handles rows that arrived after the last loop check.
		Frame (0f);
		// Splitting on a row gives one more part than the number of times the row appears.
		Assert.Equal ((5000, 5000), (io.stats_name.text.Split ("\nViper").Length - 1, io.stats_date.text.Split ("\nkills: 3   death: 1").Length - 1));
		io.gameObject.SetActive (false);
		Assert.False (c.Connected);
	}

	[Fact]
	public void ShopShowsSellsSavesAndLoads ()
	{
		StartMultiplayer ();
		Shop shop = FindObjectOfType<Shop> ();
		Weapon[] w = FindObjectOfType<WeaponController> ().weapons;
		w [0].bulletsInMag = 10;
		w [1].bulletsInMag = w [1].bulletsMag = 0;
		w [2].bulletsInMag = 0;
		shop.Open ();
		Assert.Equal (("Pistol", "20"), (shop.btnTxt [0].text, shop.btnTxt2 [0].text));
		Assert.Equal ((new Color (1f, 1f, 1f), new Color (0.75f, 0.25f, 0.25f)), (shop.btnTxt [2].color, shop.btnTxt [3].color));
		// Weapon 4 costs 500 against 300 money, so this purchase changes nothing; weapon 0 then
		// costs 100, which leaves 200.
		shop.Buy (4);
		Assert.Equal ((300, 2), (pc.money, w [4].bulletsMag));
		shop.Buy (0);
		Assert.Equal ((200, 30, 3, "90"), (pc.money, w [0].bulletsInMag, w [0].bulletsMag, shop.btnTxt2 [0].text));
		Assert.Contains ("Buy Item: 0", output.ToString ());
		shop.SaveShopPrefs ();
		Assert.Equal (new[] { "30/3", "0/0", "30/1", "30/2", "30/2" }, pc.weaponText.Select (t => t.text));
		Assert.Equal ("200", pc.scoreText.text);
		PlayerPrefs.SetInt ("w7", 4);
		shop.mags = new int[7];
		shop.GetShopPrefs ();
		Assert.Equal (new[] { 3, 0, 2, 2, 2, 0, 4 }, shop.mags);
	}
}
