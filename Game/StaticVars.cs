/*
 * Holds session settings that last across scene loads: game mode, platform label, Photon room
 * name, nickname and version. On Start it marks its object persistent, draws a random default room
 * name and sets PLATFORM from Application.platform.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StaticVars : MonoBehaviour {
	public bool dbugMessage = false;
	public string gameMode = "SinglePlayer";
	public string PLATFORM = "editor";
	public string PhotonRoomName = string.Empty;
	public string roomNameCreateNew = "new game...";
	public string playerNickName = "mickey";
	public string gameVersion = "1.1";

	void Start(){
		DontDestroyOnLoad (transform.gameObject);
		roomNameCreateNew = RandRoomName ();


		// A platform with no case keeps whatever PLATFORM already held.
		switch (Application.platform) {
		case RuntimePlatform.WindowsEditor:
			PLATFORM="editor";
			break;
		case RuntimePlatform.WindowsPlayer:
			PLATFORM = "windows";
			break;
		case RuntimePlatform.Android:
			PLATFORM = "android";
			break;
		case RuntimePlatform.IPhonePlayer:
			PLATFORM = "android";
			break;
		}

	}

	/// <summary>
	/// Joins one of 24 first words and one of 21 second words with a space, 504 combinations. The
	/// int overload of Random.Range excludes its upper bound, so indices stay within each array;
	/// indices 18 and 13 give "Okhotsk Sea".
	/// </summary>
	public string RandRoomName(){
		string[] names = new string[24];
		names [0] = "Kronotsky";
		names [1] = "Polevskoy";
		names [2] = "Vasilev";
		names [3] = "Western";
		names [4] = "Laptev";
		names [5] = "Golovin";
		names [6] = "Norilsk";
		names [7] = "North";
		names [8] = "Tumanskaya";
		names [9] = "East";
		names [10] = "West";
		names [11] = "Karamazov";
		names [12] = "Manchurian";
		names [13] = "Black";
		names [14] = "Sakhalin";
		names [15] = "Keta";
		names [16] = "Siberian";
		names [17] = "Russian";
		names [18] = "Okhotsk";
		names [19] = "Pacific";
		names [20] = "Rocky";
		names [21] = "Ulyanovsk";
		names [22] = "Dobryanka";
		names [23] = "Igarka";
		string[] names2 = new string[21];
		names2 [0] = "Fathoms";
		names2 [1] = "Divide";
		names2 [2] = "Reach";
		names2 [3] = "Deep";
		names2 [4] = "Basin";
		names2 [5] = "Bay";
		names2 [6] = "Channel";
		names2 [7] = "Fjord";
		names2 [8] = "Gulf";
		names2 [9] = "Harbor";
		names2 [10] = "Inlet ";
		names2 [11] = "Ocean";
		names2 [12] = "Run";
		names2 [13] = "Sea";
		names2 [14] = "Sound";
		names2 [15] = "Strait";
		names2 [16] = "Tide";
		names2 [17] = "Passage";
		names2 [18] = "Range";
		names2 [19] = "Trench";
		names2 [20] = "Waters";
		return names [Random.Range (0, names.Length)] + " " + names2[Random.Range(0, names2.Length)];

	}
}
