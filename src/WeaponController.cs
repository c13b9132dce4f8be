using UnityEngine;

public class WeaponController : MonoBehaviour
{
	/// <summary>
	/// PlayerController reads this by the index of its bullet texts.
	/// </summary>
	public Weapon[] weapons;
	public int currentWeaponId;
	public bool isActive; //Оружие выстрелило или сменилось
}
