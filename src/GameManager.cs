/*
 * Holds the game state, the joystick reading and the saved progress. ChangeState switches between
 * GAME and PAUSE by name, while Win and Lose set their own state, save, and show their screen.
 * Progress lives in PlayerInfo and moves to and from PlayerPrefs under the same six keys in
 * LoadPlayerData and SavePlayerData. LoadPlayerData needs to run before the first save, because a
 * new PlayerInfo holds zeros and every save, including the one on quit, writes whatever it holds.
 * JoyUpdate copies the two input axes into JoyPos only when something calls it.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
	public enum GameState {GAME, PAUSE, WIN, LOSE};
	public GameState gameState;
	public GameObject PL;
	public PlayerInfo playerInfo = new PlayerInfo();
	
	//*********************
	//** Screens
	[Header("Screens")]
	public GameObject winScreen;
	public GameObject loseScreen;
	//*********************
	
	//*********************
	//** Joystick
	[HideInInspector]public Vector2 JoyPos;
	public void JoyUpdate()
	{
		JoyPos = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
	}
	//*********************
	
	//*********************
	//** ChangeState
	public void ChangeState(string s)
	{
		// Any other string leaves the state unchanged, so WIN and LOSE are set only by Win and
		// Lose.
		if(s == "Play")
			gameState = GameState.GAME;
		if(s == "Pause")
			gameState = GameState.PAUSE;
	}
	//*********************
	
	//*********************
	//** Player data
	public void LoadPlayerData()
	{
		// With no saved game the player starts fresh on mission 1.
		playerInfo.XP = PlayerPrefs.GetInt("XP", 0);
		playerInfo.PHEALTH = PlayerPrefs.GetInt("PHEALTH", 100);
		playerInfo.PENERGY = PlayerPrefs.GetInt("PENERGY", 100);
		playerInfo.PFOOD = PlayerPrefs.GetInt("PFOOD", 100);
		playerInfo.PLEVEL = PlayerPrefs.GetInt("PLEVEL", 1);
		playerInfo.LevelCurrent = PlayerPrefs.GetInt("LevelCurrent", 1);
	}
	
	void SavePlayerData()
	{
		PlayerPrefs.SetInt("XP", playerInfo.XP);
		PlayerPrefs.SetInt("PHEALTH", playerInfo.PHEALTH);
		PlayerPrefs.SetInt("PENERGY", playerInfo.PENERGY);
		PlayerPrefs.SetInt("PFOOD", playerInfo.PFOOD);
		PlayerPrefs.SetInt("PLEVEL", playerInfo.PLEVEL);
		PlayerPrefs.SetInt("LevelCurrent", playerInfo.LevelCurrent);
	}
	//*********************
	
	//*********************
	//** Win, Lose
	public void Win()
	{
		gameState = GameState.WIN;
		// LoadMission knows missions 1 to 8.
		if(playerInfo.LevelCurrent < 8)
			playerInfo.LevelCurrent++;
		SavePlayerData();
		winScreen.SetActive(true);
	}
	
	public void Lose()
	{
		gameState = GameState.LOSE;
		SavePlayerData();
		loseScreen.SetActive(true);
	}
	//*********************
	
	// BuyXP's upgrades and the XP of an unfinished level are kept for the next load.
	void OnApplicationQuit()
	{
		SavePlayerData();
	}
}

public class PlayerInfo
{
	public int XP;
	public int PHEALTH;
	public int PENERGY;
	public int PFOOD;
	public int PLEVEL;
	public int LevelCurrent;
}
