/*
 * Copies the player's money and each weapon's magazine count from components on the FPSController
 * object into local arrays, then refreshes one button per weapon. Open has to run before Buy,
 * because Buy calls UpdateBtn, which reads the weapon controller that only Open assigns. A
 * purchase updates the local arrays and the weapon, then pushes money back to PlayerController.
 * SaveShopPrefs writes the counts to PlayerPrefs and reloads any empty weapon.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shop : MonoBehaviour
{
	public string[] weaponName; //Массив, хранит названия оружий 

	public Image[] btnImg;
	public Text[] btnTxt; //Названия оружия 
	public Text[] btnTxt2; //Количество магазинов
	public int[] mags; //Количество патронов
	public int[] price; //Цена за магазины с патроннами
	/// <summary>
	/// Local copy of the player's money, loaded in Open and written back to PlayerController after
	/// each purchase.
	/// </summary>
	public int money;
	private WeaponController wc;

	public void Open ()
	{
		wc = GameObject.Find ("FPSController").GetComponent<WeaponController> ();
		money = GameObject.Find ("FPSController").GetComponent<PlayerController> ().money;
		mags [0] = wc.weapons [0].bulletsMag;
		mags [1] = wc.weapons [1].bulletsMag;
		mags [2] = wc.weapons [2].bulletsMag;
		mags [3] = wc.weapons [3].bulletsMag;
		mags [4] = wc.weapons [4].bulletsMag;

		UpdateBtn (0);
		UpdateBtn (1);
		UpdateBtn (2);
		UpdateBtn (3);
		UpdateBtn (4);
	}


	public void GetShopPrefs ()
	{
		// Reads seven keys into mags[0] to mags[6], so mags needs at least seven entries; a
		// missing key gives 0.
		mags [0] = PlayerPrefs.GetInt ("w1");
		mags [1] = PlayerPrefs.GetInt ("w2");
		mags [2] = PlayerPrefs.GetInt ("w3");
		mags [3] = PlayerPrefs.GetInt ("w4");
		mags [4] = PlayerPrefs.GetInt ("w5");
		mags [5] = PlayerPrefs.GetInt ("w6");
		mags [6] = PlayerPrefs.GetInt ("w7");
	}

	public void SaveShopPrefs ()
	{
		PlayerPrefs.SetInt ("w1", mags [0]);
		PlayerPrefs.SetInt ("w2", mags [1]);
		PlayerPrefs.SetInt ("w3", mags [2]);
		PlayerPrefs.SetInt ("w4", mags [3]);
		PlayerPrefs.SetInt ("w5", mags [4]);
		WeaponController w = GameObject.Find ("FPSController").GetComponent<WeaponController> ();
		for (int i = 0; i < w.weapons.Length; i++) {
			if (w.weapons [i].bulletsInMag == 0 && w.weapons [i] != null) {
				w.weapons [i].WeaponRechargeNow ();
			}
		}
		GameObject.Find ("FPSController").GetComponent<PlayerController> ().StartCoroutine ("UpdateWGUIALL");
		GameObject.Find ("FPSController").GetComponent<PlayerController> ().UpdateScore ();
	}

	public void Buy (int id)
	{
		// Equal money and price still buys, so 100 against a price of 100 leaves 0.
		if (money >= price [id]) {
			LANRIDORFlurry.Instance.pSetEventKeyVal ("Buy Item", id.ToString ());
			WeaponController w = GameObject.Find ("FPSController").GetComponent<WeaponController> ();
			// Refills the loaded magazine only when it is short, then adds one spare magazine.
			if (w.weapons [id].bulletsInMag < w.weapons [id].bulletsMagSize) {
				w.weapons [id].bulletsInMag = w.weapons [id].bulletsMagSize;
			}
			mags [id]++;
			money -= price [id];
			GameObject.Find ("FPSController").GetComponent<PlayerController> ().money = money;
			UpdateBtn (id);
			w.weapons [id].bulletsMag = mags [id];
			w.weapons [id].canFire = true;
		}
	}

	private void UpdateBtn (int id)
	{
		btnTxt [id].text = weaponName [id];
		// Shows loaded rounds times magazine count, so 30 and 2 shows "60".
		btnTxt2 [id].text = (wc.weapons [id].bulletsInMag * mags [id]).ToString ();
		// White text when affordable, reddish otherwise.
		if (money >= price [id]) {
			btnTxt [id].color = new Color (1f, 1f, 1f);
		} else {
			btnTxt [id].color = new Color (0.75f, 0.25f, 0.25f);
		}
	}
}
