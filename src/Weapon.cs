using UnityEngine;

public class Weapon : MonoBehaviour
{
	public int bulletsInMag; //Патроны в магазине
	public int bulletsMagSize; //Размер магазина
	public int bulletsMag; //Запасные магазины
	public bool canFire;

	//Перезарядка из запасного магазина
	public void WeaponRechargeNow ()
	{
		// With no spare magazine nothing changes, canFire included.
		if (bulletsMag > 0) {
			bulletsMag--;
			bulletsInMag = bulletsMagSize;
			canFire = true;
		}
	}
}
