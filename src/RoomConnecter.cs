using UnityEngine;
using UnityEngine.UI;

public class RoomConnecter : MonoBehaviour
{
	public string RoomName; //Название комнаты 
	public int PlayersCount; //Количество игроков 
	public int mapNumber; //Номер карты

	void Start ()
	{
		GetComponent<Button> ().onClick.AddListener (() => {
			ConnectToTheRoom ();
		});
	}

	void Update ()
	{

	}

	//Сохранение идентификаторов и присоединение к комнате 
	public void ConnectToTheRoom ()
	{
		// Joining is allowed only while the room has fewer than 8 players.
		if (PlayersCount < 8) {//Проверка на количество игроков комнаты
			PlayerPrefs.SetString ("RoomName", RoomName);
			PlayerPrefs.SetInt ("Location", mapNumber);

			// Map numbers count from 0, so map 0 loads "game1".
			Application.LoadLevel ("game" + (mapNumber + 1));

			GameObject.Find ("Canvas").transform.Find ("PanelLoading").gameObject.SetActive (true);
		}
	}
}
