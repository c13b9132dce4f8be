/*
 * Keeps the local player's health, money and HUD texts. UpdateScore writes money into scoreText.
 * The private coroutine UpdateWGUIALL writes each weapon's bulletsInMag/bulletsMag and needs at
 * least as many weapons as weaponText entries.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Player
{
	public int health = 100;
}

public class PlayerController : MonoBehaviour
{
	public Player player = new Player ();
	public int money;
	public Text scoreText;
	public Text[] weaponText; //Патроны каждого оружия

	public void UpdateScore ()
	{
		scoreText.text = money.ToString ();
	}

	IEnumerator UpdateWGUIALL ()
	{
		Weapon[] weapons = GetComponent<WeaponController> ().weapons;
		for (int i = 0; i < weaponText.Length; i++) {
			weaponText [i].text = weapons [i].bulletsInMag + "/" + weapons [i].bulletsMag;
		}
		yield break;
	}
}
