using System.Collections;
using UnityEngine;

public class MultiPlayerController : MonoBehaviour
{
	public string PlayerID;
	public bool isDead;
	public int weaponId; //Оружие в руках игрока
	public bool isFire;

	//Перемещение и поворот игрока
	public void SetDate (Vector3 position, Vector3 rotation, int weaponId, bool fire)
	{
		transform.position = position;
		transform.eulerAngles = rotation;
		this.weaponId = weaponId;
		isFire = fire;
	}

	public void Destroyer ()
	{
		Destroy (gameObject);
	}

	//Игрок мертв 3 секунды, затем возрождается
	IEnumerator Death ()
	{
		yield return new WaitForSeconds (3f);
		isDead = false;
	}
}
