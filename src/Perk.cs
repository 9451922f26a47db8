/*
 * Shows a perk card and applies the chosen perk. SetRandomPerk draws a perk and pauses the game.
 * SelectPerk grants it, saves all 21 flags to PlayerPrefs and resumes play.
 */
using UnityEngine;
using UnityEngine.UI;

public class Perk : MonoBehaviour {
	
	public int perkType;
	public Text txtname;
	public Text txt;
	public Image img;
	public string[] strsname;
	public string[] strs;
	public Sprite[] sps;
	public GameManager gm;

	public void SetRandomPerk() {
		// Range excludes 22, so this draws 1 to 21; 16 to 18 become 19 to 21, making those three
		// twice as likely.
		perkType = Random.Range(1,22);
		if (perkType == 16 || perkType == 17 || perkType == 18) {
			perkType += 3;
		}
		GameObject.Find ("soundWin").GetComponent<AudioSource> ().Play ();
		gm.ChangeState ("Pause");
		SetPerk (perkType);
	}

	public void SetPerk(int n) {
		perkType = n;
		// Perk numbers start at 1, so the arrays are indexed n-1.
		txtname.text = strsname [n-1];
		txt.text = strs [n-1];
		img.sprite = sps [n-1];
	}

	public void SelectPerk() {
		if (perkType == 15) {
			gm.playerInfo.XP +=250;
		}
		GameObject.Find ("soundCoin").GetComponent<AudioSource> ().Play ();
		gm.gameObject.GetComponent<PlayerController> ().perks[perkType-1]=true;
		gm.ChangeState ("Play");
		// Stores each flag as perk1 to perk21, 1 if owned and 0 otherwise.
		for (int i=0;i<21;i++) {
			if (gm.gameObject.GetComponent<PlayerController>().perks[i]) {
				PlayerPrefs.SetInt("perk"+(i+1).ToString(),1);
			} else {
				PlayerPrefs.SetInt("perk"+(i+1).ToString(),0);
			}
		}
		GameObject.Find ("PerkMenu").SetActive (false);
	}

}
