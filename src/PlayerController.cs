/*
 * Runs the player animal each frame. It reads the joystick position kept on the GameManager, moves
 * and turns the player's Rigidbody object, ticks health, energy, food and air, picks animation
 * clips, and settles attacks and eating against what the PlayerTriggerCollider on trForward
 * reports. Awake loads saved stats, perks and mission text through the GameManager, and LateUpdate
 * then runs the per-frame steps in a fixed order, but only while the game state is GAME. The eatf
 * and attackf countdowns are shared by movement, animation and action methods, and while either is
 * nonzero, new attacks, eating and ground movement are blocked. Perk flags from PlayerPrefs change
 * speed, damage and stat ticks, and XP thresholds in balance trigger level-ups and the perk menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
	/// <summary>
	/// GROUNDANIMAL and ZOMBIE take only the ground paths, and GROUNDWATERANIMAL adds the air and
	/// swim handling. BIRD, FISH and FISHMAMMAL start with gravity off, but PlayerMoveUpd turns
	/// gravity back on for any non-bird above the water line.
	/// </summary>
	public enum AnimalType {GROUNDANIMAL, GROUNDWATERANIMAL, BIRD, FISH, FISHMAMMAL, ZOMBIE};
	[Header("Player Type")]
	public AnimalType animalType;
	public GameObject player;
	public GameObject playerMesh;
	
	// Transform settings
	[Header("Transform Settings")]
	public Transform trForward;
	public Transform trCenter;
	public Transform trJump;
	/// <summary>
	/// The water line is tested as waterHeight-0.5 everywhere: at or below that height the player
	/// counts as submerged for turning, swimming, air and animation.
	/// </summary>
	public float waterHeight;
	
	// Speed settings
	[Header("Speed Settings")]
	[Range(0,30)]public float runSpeed = 4;
	[Range(0,4)]public float turnSpeed = 2.2f;
	[Range(0,10)]public float attackSpeed = 7f;
	
	// Parameters
	[HideInInspector]public int healthMax = 100;
	/// <summary>
	/// Stats are capped at 100 only on UpdateStats ticks, so eating can push them over until the
	/// next tick. Health at or below 0 triggers the loss path in UpdateMissionCheck.
	/// </summary>
	[HideInInspector]public int healthCurrent = 50;
	[HideInInspector]public int energyMax = 100;
	[HideInInspector]public int energyCurrent = 50;
	[HideInInspector]public int foodMax = 100;
	[HideInInspector]public int foodCurrent = 50;
	/// <summary>
	/// Air runs from 0 to 100. PlayerSwimUpd drains it while submerged and refills it at the
	/// surface, and barOO shows it.
	/// </summary>
	[HideInInspector]public int airCurrent = 100;
	
	// Animation
	[Header("Animation")]
	public AnimType animType;
	public enum AnimType{IDLE, WALK, WALKBACK, RUN, ATTACK, SWIM, FLY, JUMP, EAT};
	public string sAnimIdle = "IDLE"; 
	public string sAnimWalk = "WALK"; 
	public string sAnimWalkBack = "WALKBACK"; 
	public string sAnimRun = "RUN"; 
	public string sAnimAttack = "ATTACK"; 
	public string sAnimEat = "EAT"; 
	public string sAnimSwim = "SWIM"; 
	public string sAnimFly = "FLY";
	public string sAnimJump = "JUMP"; 
	private Animation anim;
	
	// Bars
	[Header("Bars")]
	public Bar barHealth;
	public Bar barEnergy;
	public Bar barFood;
	/// <summary>
	/// The GameObject of barOO is shown and hidden together with the swim button.
	/// </summary>
	public Bar barOO;
	//*********************
	//** Evolve bars
	[Header("Envolve Bars")]
	public Bar barHealthE;
	public Bar barEnergyE;
	public Bar barFoodE;
	//*********************
	//** Faders
	[Header("Faders")]
	public GameObject FadeRed;
	public GameObject FadeRedOO;
	
	// Camera
	public SmoothFollow smth;
	//*********************	
	
	//*********************
	//** XP, LEVEL
	[Header("XP and LEVEL")]
	public Text counterXP;
	public Text counterLEVEL;
	public Text winXP;
	public Text evolveXP;
	//*********************	
	
	//*********************
	//** Buttons
	[Header("Buttons")]
	public GameObject swimBtn;
	public GameObject jumpBtn;
	public GameObject flyBtn;
	public GameObject eatBtn;
	//*********************
	
	//*********************
	//** Mission
	[Header("Mission Text")]
	public GameObject textMissionMain;
	public Text textMissionDetail;
	//*********************
	
	//*********************
	//** Counters
	[Header("Counters")]
	public int counterDog;
	public int counterZombie;
	public int counterMan;
	public int counterManW;
	public int counterManWW;
	//*********************
	
	// Counters
	[Header("Counters")]
	public GameObject CDogs;
	public GameObject CPeoples;
	public GameObject CSoldiers;
	public Text ctext;
	
	/// <summary>
	/// Looks up the sound object by name on every call, so the named GameObject must be active and
	/// carry an AudioSource.
	/// </summary>
	public void SoundPlay(string s)
	{
		GameObject.Find(s).GetComponent<AudioSource>().Play();
	}
	
	//*********************
	//** BUYXP
	public void BuyXP(string s)
	{
		// Each branch spends XP only when its evolve bar is below its maximum, then adds 5 to that
		// bar and stores the result in playerInfo. Health and food cost 20 XP, energy costs 10.
		// For example, 25 XP with health at 50 leaves 5 XP and PHEALTH 55. An unknown string
		// spends nothing but still refreshes the label.
		if(s == "health")
			if(gm.playerInfo.XP >= 20)
				if(barHealthE.pcur != barHealthE.pmax)
				{
					gm.playerInfo.XP -= 20;
					barHealthE.SetCurrent(barHealthE.pcur+5);
					gm.playerInfo.PHEALTH = barHealthE.pcur;
				}
		if(s == "energy")
			if(gm.playerInfo.XP >= 10)
				if(barEnergyE.pcur != barEnergyE.pmax)
				{
					gm.playerInfo.XP -= 10;
					barEnergyE.SetCurrent(barEnergyE.pcur+5);
					gm.playerInfo.PENERGY = barEnergyE.pcur;
				}
		if(s == "food")
			if(gm.playerInfo.XP >= 20)
				if(barFoodE.pcur != barFoodE.pmax)
				{
					gm.playerInfo.XP -= 20;
					barFoodE.SetCurrent(barFoodE.pcur+5);
					gm.playerInfo.PFOOD = barFoodE.pcur;
				}
		evolveXP.text = "XP " + gm.playerInfo.XP.ToString();
	}
	//*********************
	//** Game
	private GameObject goBarOO;
	/// <summary>
	/// Holds the scale of trForward captured at load; UpdateStats restores it every frame before
	/// the once-a-second flattening.
	/// </summary>
	private Vector3 trforlocalscale;
	private PlayerTriggerCollider PTC;
	private GameManager gm;
	private Rigidbody rbpl;
	private Transform trcam;
	private Vector3 dv;
	private Vector3 vel;
	private GUITexture joyGUI;
	
	//*********************
	//** LOAD PLAYER
	private float maxspeed;
	private void LoadPlayer()
	{
		//***********
		//** Init components
		maxspeed = runSpeed;
		trforlocalscale = trForward.localScale;
		anim = playerMesh.GetComponent<Animation>();
		rbpl = player.GetComponent<Rigidbody>();
		PTC = trForward.GetComponent<PlayerTriggerCollider>();
		goBarOO = barOO.gameObject;
		// Flying and swimming types need the scene object named Camera, whose transform
		// CameraEffects rolls for birds.
		if(animalType == AnimalType.BIRD ||	animalType == AnimalType.FISH || animalType == AnimalType.FISHMAMMAL)
		{
			trcam = GameObject.Find("Camera").transform;
			rbpl.useGravity = false;
		}
		else
			rbpl.useGravity = true;
		//***********
		
		//***********
		//** Init bars
		barHealth.SetMax(healthMax);
		barEnergy.SetMax(energyMax);
		barFood.SetMax(foodMax);
		// Air has a fixed maximum of 100, matching the refill cap in PlayerSwimUpd.
		barOO.SetMax(100);
		//***********

		gm = GameObject.Find ("GameManager").GetComponent<GameManager>();
		// Stored stats must be loaded before they are copied into the current values below.
		gm.LoadPlayerData();
		
		healthCurrent = gm.playerInfo.PHEALTH;
		energyCurrent = gm.playerInfo.PENERGY;
		foodCurrent = gm.playerInfo.PFOOD;
		airCurrent = 100;
		
		// Level is kept at 1 or more because UpdateLevelUp indexes balance with PLEVEL-1.
		if(gm.playerInfo.PLEVEL < 1)
			gm.playerInfo.PLEVEL = 1;
		
		// A save with no health comes back with 25 in each stat and one level lower, never below
		// 1. For example, level 3 at 0 health reloads as level 2.
		if(healthCurrent <= 0)
		{
			gm.playerInfo.PHEALTH = 25;
			gm.playerInfo.PENERGY = 25;
			gm.playerInfo.PFOOD = 25;
			healthCurrent = gm.playerInfo.PHEALTH;
			energyCurrent = gm.playerInfo.PENERGY;
			foodCurrent = gm.playerInfo.PFOOD;
			gm.playerInfo.PLEVEL--;
			if(gm.playerInfo.PLEVEL < 1)
				gm.playerInfo.PLEVEL = 1;
			
		}
		
		barHealth.SetCurrent(healthCurrent);
		barEnergy.SetCurrent(energyCurrent);
		barFood.SetCurrent(foodCurrent);
		barOO.SetCurrent(airCurrent);
		
		// All clips start at 1.5x speed; movement and AnimUpd later set per-state speeds.
		foreach(AnimationState aState in anim)
		  	aState.speed = 1.5f;
		
		// The joystick backdrop is found by name; UpdateStats fades it according to input.
		joyGUI = GameObject.Find ("SingleJoyBack").GetComponent<GUITexture>();
	}
	//*********************
	
	//*********************
	//** LOAD BALANCE
	int[] balance;
	/// <summary>
	/// Perk flags indexed 0..20; the array needs at least 21 entries because LoadBalance fills that
	/// many.
	/// </summary>
	public bool[] perks;
	/// <summary>
	/// Builds the XP table for UpdateLevelUp, loads the perk flags and sets up the kill counter for
	/// the current level. balance[n] is the XP needed to leave level n+1: 30 at level 1, 68 at
	/// level 2.
	/// </summary>
	void LoadBalance()
	{
		balance = new int[21];
		balance[0] = 30;
		balance[1] = 68;
		balance[2] = 116;
		balance[3] = 176;
		balance[4] = 251;
		balance[5] = 345;
		balance[6] = 463;
		balance[7] = 611;
		balance[8] = 796;
		balance[9] = 1027;
		balance[10] = 1316;
		balance[11] = 1677;
		balance[12] = 2128;
		balance[13] = 2692;
		balance[14] = 3397;
		balance[15] = 4278;
		balance[16] = 5379;
		balance[17] = 6755;
		balance[18] = 8475;
		balance[19] = 10625;
		balance[20] = 99999;

		// Keys perk1..perk21 map to perks[0..20], and a stored 1 means owned. If perk1 exists, the
		// whole set is read. Otherwise every key is written as 0 and perks keeps its inspector
		// values.
		if(PlayerPrefs.HasKey("perk1"))
		{
			for(int i=0; i<21; i++)
			{
				if(PlayerPrefs.GetInt("perk"+(i+1).ToString()) == 1)
					perks[i] = true;
				else
					perks[i] = false;
			}
		}else
		{
			for(int i=0; i<21; i++)
				PlayerPrefs.SetInt("perk"+(i+1).ToString(), 0);
		}
		// Levels 1, 2, 5 and 7 show CPeoples, level 3 shows CDogs, levels 4 and 6 show CSoldiers,
		// and level 8 shows no group.
		if(gm.playerInfo.LevelCurrent == 1) CPeoples.SetActive(true);
		if(gm.playerInfo.LevelCurrent == 2) CPeoples.SetActive(true);
		if(gm.playerInfo.LevelCurrent == 3) CDogs.SetActive(true);
		if(gm.playerInfo.LevelCurrent == 4) CSoldiers.SetActive(true);
		if(gm.playerInfo.LevelCurrent == 5) CPeoples.SetActive(true);
		if(gm.playerInfo.LevelCurrent == 6) CSoldiers.SetActive(true);
		if(gm.playerInfo.LevelCurrent == 7) CPeoples.SetActive(true);
		if(gm.playerInfo.LevelCurrent == 8) {}
		
		// Shows the sum of counterMan, counterManW and counterManWW for levels 1, 2, 5 and 7,
		// counterDog for level 3, and counterManW plus counterManWW for levels 4 and 6.
		// PlayerAttack rebuilds the same text and UpdateMissionCheck holds the same targets, so a
		// change to a target must be made in all three places.
		if(gm.playerInfo.LevelCurrent == 1) ctext.text = (counterMan+counterManW+counterManWW).ToString()+"/3";
		if(gm.playerInfo.LevelCurrent == 2) ctext.text = (counterMan+counterManW+counterManWW).ToString()+"/5";
		if(gm.playerInfo.LevelCurrent == 3) ctext.text = counterDog.ToString()+"/7";
		if(gm.playerInfo.LevelCurrent == 4) ctext.text = (counterManW+counterManWW).ToString()+"/8";
		if(gm.playerInfo.LevelCurrent == 5) ctext.text = (counterMan+counterManW+counterManWW).ToString()+"/20";
		if(gm.playerInfo.LevelCurrent == 6) ctext.text = (counterManW+counterManWW).ToString()+"/30";
		if(gm.playerInfo.LevelCurrent == 7) ctext.text = (counterMan+counterManW+counterManWW).ToString()+"/100";
		if(gm.playerInfo.LevelCurrent == 8) ctext.text = string.Empty;
	}
	
	//*********************
	//** LOAD MISSION
	public GameObject[] animals;
	/// <summary>
	/// Sets the mission text for the current level, then calls LoadBalance, which reads the level
	/// again. It must run after LoadPlayer, which loads the player data read here.
	/// </summary>
	void LoadMission()
	{
		// Takes gm from a GameManager on this same GameObject, replacing the reference found by
		// name in LoadPlayer.
		gm = GetComponent<GameManager>();
		animals = GameObject.FindGameObjectsWithTag("Animal");
		switch(gm.playerInfo.LevelCurrent)
		{
			case 1: 
			{
				// Level 1 opens paused, and only level 1 keeps the TUTOR1 object active.
				gm.ChangeState("Pause"); 
				textMissionMain.GetComponent<Text>().text = "Find and kill 3 peoples" ;
			}break;
			case 2: textMissionMain.GetComponent<Text>().text = "Find and kill 5 peoples" ;break;
			case 3: textMissionMain.GetComponent<Text>().text = "Kill 7 dogs" ;break;
			case 4: textMissionMain.GetComponent<Text>().text = "Kill 8 soldiers" ;break;
			case 5: textMissionMain.GetComponent<Text>().text = "Kill 20 peoples" ;break;
			case 6: textMissionMain.GetComponent<Text>().text = "Kill 30 soldiers" ;break;
			case 7: textMissionMain.GetComponent<Text>().text = "Kill 100 peoples" ;break;
			case 8: textMissionMain.GetComponent<Text>().text = "YOU MUST SURVIVE!" ;break;
		}
		// GameObject.Find returns only active objects, so TUTOR1 must be active in the scene when
		// a later level loads.
		if(gm.playerInfo.LevelCurrent != 1)
		GameObject.Find("TUTOR1").SetActive(false);
		textMissionDetail.text = textMissionMain.GetComponent<Text>().text;
		LoadBalance();
	}
	//*********************
	
	//*********************
	//** UPDATE
	
	//*********************
	//** PlayerRotateUpd
	public void PlayerRotateUpd()
	{
		// Idle or walk is chosen only while no eat or attack timer runs and the stick is near
		// centre vertically. |x| under 0.2 gives IDLE and anything more gives WALK, so turning in
		// place plays the walk clip.
		if(eatf == 0 && attackf == 0 && Mathf.Abs(gm.JoyPos.y) < 0.1f)
		{
			if(Mathf.Abs(gm.JoyPos.x) < 0.2f)
				animType = AnimType.IDLE;
			else
				animType = AnimType.WALK;
		}
		
		// Turning is twice as fast above the water line: turnSpeed 2.2 with x = 1 turns 4.4
		// degrees per frame above and 2.2 below. The turn is per frame and not scaled by
		// deltaTime.
		if(player.transform.position.y > waterHeight-0.5f)
			player.transform.Rotate(new Vector3(0,gm.JoyPos.x*turnSpeed*2,0));
		else
			player.transform.Rotate(new Vector3(0,gm.JoyPos.x*turnSpeed,0));
	}
	//*********************
	
	//*****************
	//** bFly
	[HideInInspector]public bool bFly = false;
	/// <summary>
	/// Set by PlayerSetRun; it picks full speed in PlayerMoveUpd, the run clip in AnimUpd and the
	/// energy drain in UpdateStats.
	/// </summary>
	private bool bRun = false;
	private bool bSwim = false;
	//*****************
	
	//*********************
	//** PlayerFlyUpd
	public void PlayerFlyUpd()
	{
		// With flight on, a bird moves forward at half runSpeed and climbs at 5 percent of
		// runSpeed per second, on top of the PlayerMoveUpd motion.
		if(animalType == AnimalType.BIRD)
		{
			if(bFly)
			{
				player.transform.Translate(transform.forward*runSpeed*Time.deltaTime*0.5f);
				player.transform.Translate(Vector3.up*runSpeed*Time.deltaTime*0.05f);
			}
		}
	}
	//*********************
	
	//*********************
	//** PlayerSetFly
	public void PlayerSetFly(bool b)
	{
		bFly = b;
	}
	//*********************
	
	//*********************
	//** PlayerSetSwim
	public void PlayerSetSwim(bool b)
	{
		bSwim = b;
	}
	//*********************
	
	//*********************
	//** PlayerSetRun
	public void PlayerSetRun(bool b)
	{
		bRun = b;
	}
	//*********************
	
	//*********************
	//** PlayerSwimUpd
	private float oot = 0;
	/// <summary>
	/// Seconds left before the swim button and air bar appear after going under. It is set to 1 on
	/// surfacing, and PlayerMoveUpd allows underwater steering only once it is back to 0.
	/// </summary>
	private float tswmt;
	public void PlayerSwimUpd()
	{
		// oot wraps to 0 once it passes 0.75 s, and air changes only on that frame, so air moves
		// in steps about every 0.75 s.
		if(animalType == AnimalType.FISH || animalType == AnimalType.FISHMAMMAL || animalType == AnimalType.GROUNDWATERANIMAL)
		{
			oot += Time.deltaTime;
			if(oot>0.75f)
				oot = 0;
			
			// Each submerged step costs 2 air. From 100 the red faders start after 41 steps (air
			// 18). After 51 steps air would be -2, so it is clamped to 0, and every later step
			// costs 2 health.
			if(player.transform.position.y <= waterHeight-0.5f)
			{
				if(oot == 0)
				{
					airCurrent -= 2;
					if(airCurrent < 20)
					{
						FadeRedOO.GetComponent<FadeRed>().StartFade();
						FadeRed.GetComponent<FadeRed>().StartFade();
					}
					if(airCurrent < 0)
					{
						airCurrent = 0;
						healthCurrent -= 2;
					}
				}
				
				// Forward swimming is applied only while PlayerSetSwim has set bSwim.
				if(bSwim)
				{
					if(player.transform.position.y <= waterHeight-0.5f)
						player.transform.Translate(transform.forward*runSpeed*Time.deltaTime);	
				}else bSwim = false;
				
				// Submerged movement shows RUN unless eating or attacking, and AnimUpd turns it
				// into the swim clip.
				if(eatf == 0 && attackf == 0)
				animType = AnimType.RUN;
				
				if(!swimBtn.activeSelf)
				{
					tswmt -= Time.deltaTime;
					if(tswmt < 0)
					{
						tswmt = 0;
						goBarOO.SetActive(true);
						swimBtn.SetActive(true);
					}
				}
			}else
			{
				// Each surface step returns 10 air, capped at 100, so an empty bar refills in 10
				// steps.
				if(oot == 0)
				{
					airCurrent += 10;
					if(airCurrent > 100)
					{
						airCurrent = 100;
					}
				}
				if(swimBtn.activeSelf)
				{
					tswmt = 1.0f;
					goBarOO.SetActive(false);
					swimBtn.SetActive(false);
				}
			}
		}
	}
	
	//*********************
	
	//*********************
	//** PlayerMoveUpd
	public void PlayerMoveUpd()
	{
		//////////////////
		////////PERKS
		if(bRun)
		{
			// runSpeed is rebuilt from maxspeed every frame. Running gives 1.0x, or 1.5x with
			// perks[4]; not running gives 0.5x, or 0.75x with perks[3]. perks[18] above 75 food
			// and perks[19] below 25 food each multiply by 1.2, and food under 15 then divides by
			// 1.5. For example, maxspeed 4 while running with perks[4] and perks[19] at food 10
			// gives 4*1.5*1.2/1.5 = 4.8.
			if(perks[4])
				runSpeed = (maxspeed*1.5f);
			else
				runSpeed = maxspeed;
				
			if(perks[18])
				if(foodCurrent>75)
					runSpeed*=1.2f;
				
			if(perks[19])
				if(foodCurrent<25)
					runSpeed*=1.2f;
		}else
		{
			if(perks[3])
				runSpeed = (maxspeed*0.75f);
			else
				runSpeed = (maxspeed*0.5f);
			
			if(perks[18])
				if(foodCurrent>75)
					runSpeed*=1.2f;
				
			if(perks[19])
				if(foodCurrent<25)
					runSpeed*=1.2f;
		}
		
		if(foodCurrent<15)
			runSpeed/=1.5f;
		
		// Birds always drift forward at 2 units per second, even while eating or attacking; the
		// stick only climbs or dives.
		if(animalType == AnimalType.BIRD)
		{
			player.transform.Translate(transform.forward*2*Time.deltaTime);
			if(eatf == 0 && attackf == 0)
			{
				if(gm.JoyPos.y > 0.6f)
					animType = AnimType.RUN;else
				if(gm.JoyPos.y > 0.1f)
					animType = AnimType.WALK;
				
				if(gm.JoyPos.y > 0)
				{
					// Pushing up climbs at 0.4*runSpeed*y per second with a small forward push.
					// Pulling below -0.2 descends and sets the vertical velocity directly to
					// -0.17*runSpeed, which is -0.34 at runSpeed 2.
					player.transform.Translate(Vector3.up*runSpeed*0.4f*Time.deltaTime*gm.JoyPos.y);
					player.transform.Translate(transform.forward*runSpeed*Time.deltaTime*gm.JoyPos.y*0.2f);
				}else if(gm.JoyPos.y < -0.2f)
				{
					animType = AnimType.RUN;
					player.transform.Translate(Vector3.down*runSpeed*0.09f*Time.deltaTime*-gm.JoyPos.y);
					rbpl.velocity = new Vector3(rbpl.velocity.x, runSpeed*-0.17f, rbpl.velocity.z);
					player.transform.Translate(transform.forward*runSpeed*Time.deltaTime*-gm.JoyPos.y*0.2f);
				}
			}
		}
		else if(eatf == 0 && attackf == 0)
		{
			vel = Vector3.zero;
			// Above the water line every non-bird type gets gravity back. Stick y above 0.2 moves
			// forward at runSpeed*y. Below -0.2 it backs up at half that rate and plays clips at
			// -1.5 speed, so they run in reverse.
			if(player.transform.position.y > waterHeight-0.5f)
			{
				rbpl.useGravity = true;
				if(gm.JoyPos.y > 0.2f)
				{
					foreach(AnimationState aState in anim)
					  aState.speed = 1.8f;
						
					player.transform.Translate(transform.forward*runSpeed*Time.deltaTime*gm.JoyPos.y);
				}
				else if(gm.JoyPos.y < -0.2f)
				{
					animType = AnimType.WALK;
					foreach(AnimationState aState in anim)
					  aState.speed = -1.5f;
					
					player.transform.Translate(transform.forward*runSpeed*Time.deltaTime*gm.JoyPos.y/2);
				}
				
				// RUN is chosen above 0.6 and WALK for any other push beyond the 0.2 dead zone.
				if(gm.JoyPos.y > 0.6f)
					animType = AnimType.RUN;else
				if(gm.JoyPos.y > 0.2f || gm.JoyPos.y < -0.2f)
					animType = AnimType.WALK;
			}else
			{
				// Underwater steering waits for tswmt to reach 0. Forward speed uses |y|*5 in both
				// stick directions, vertical speed follows runSpeed*y, and a constant sink of 2
				// units per second pulls the player down when the stick is centred.
				if(tswmt == 0)
				{
					player.transform.Translate(transform.forward*Mathf.Abs(gm.JoyPos.y)*Time.deltaTime*5);
					player.transform.Translate(Vector3.up*runSpeed*gm.JoyPos.y*Time.deltaTime*1);
					player.transform.Translate(Vector3.down*Time.deltaTime*2);
				}
				rbpl.useGravity = false;
			}
		}
	}
	//*********************
	
	//*********************
	//** PlayerAttack
	private float attackf = 0;
	/// <summary>
	/// Length of the attack lock in seconds; AnimUpd counts attackf down from it.
	/// </summary>
	private float attacktimer = 0.8f;
	/// <summary>
	/// An attack starts only when no eat or attack timer runs. It costs 5 energy (never below 0),
	/// locks actions for attacktimer seconds and launches the Rigidbody forward at attackSpeed.
	/// </summary>
	public void PlayerAttack()
	{
		if(eatf == 0 && attackf == 0)
		{
			SoundPlay("soundPlayerAttack");
			energyCurrent -= 5;
			if(energyCurrent < 0)
				energyCurrent = 0;
			attackf = attacktimer;
			if(attackf > 0.2)
				if(PTC.coltag == "Animal")
				{
					if(PTC.colobj != null)
					{
						if(perks[2])
							PTC.colobj.GetComponent<BotController>().healthCurrent -= 10;
						else
							PTC.colobj.GetComponent<BotController>().healthCurrent -= 15;
						
						if(perks[18])
							if(foodCurrent>75)
								PTC.colobj.GetComponent<BotController>().healthCurrent -= 5;
							
						if(perks[19])
							if(foodCurrent<25)
								PTC.colobj.GetComponent<BotController>().healthCurrent -= 5;
						
						if(gm.playerInfo.LevelCurrent == 1) ctext.text = (counterMan+counterManW+counterManWW).ToString()+"/3";
						if(gm.playerInfo.LevelCurrent == 2) ctext.text = (counterMan+counterManW+counterManWW).ToString()+"/5";
						if(gm.playerInfo.LevelCurrent == 3) ctext.text = counterDog.ToString()+"/7";
						if(gm.playerInfo.LevelCurrent == 4) ctext.text = (counterManW+counterManWW).ToString()+"/8";
						if(gm.playerInfo.LevelCurrent == 5) ctext.text = (counterMan+counterManW+counterManWW).ToString()+"/20";
						if(gm.playerInfo.LevelCurrent == 6) ctext.text = (counterManW+counterManWW).ToString()+"/30";
						if(gm.playerInfo.LevelCurrent == 7) ctext.text = (counterMan+counterManW+counterManWW).ToString()+"/100";
						if(gm.playerInfo.LevelCurrent == 8) ctext.text = string.Empty;
					}
					SoundPlay("soundPunch");
				}
			animType = AnimType.ATTACK;
			player.GetComponent<Rigidbody>().velocity = player.transform.forward*attackSpeed;
		}
	}
	//*********************
	
	//*********************
	//** PlayerFood
	private float eatf = 0;
	/// <summary>
	/// Length of the eat lock in seconds, counted down by AnimUpd.
	/// </summary>
	private float eattimer = 1.0f;
	public void PlayerFood()
	{
		// Eating starts only while the eat button is visible; AnimalEvents shows that button while
		// the trigger touches food.
		if(eatBtn.activeSelf && eatf == 0 && attackf == 0)
		{
			animType = AnimType.EAT;
			eatf = eattimer;
		}
	}
	//*********************
	
	//*********************
	//** AnimalEvents
	public void AnimalEvents()
	{
		// While the trigger touches food, the eat button shows. Once PlayerFood sets eatf above
		// 0.2, the next call consumes the food: +8 health, +10 food, energy set to 100, and the
		// object destroyed. Because eatf starts at 1.0, this happens on the first LateUpdate after
		// PlayerFood if contact remains.
		if(PTC.coltag == "food" && PTC.colobj != null)
		{
			eatBtn.SetActive(true);
			if(eatf > 0.2f)
			{
				healthCurrent += 8;
				energyCurrent = 100;
				foodCurrent += 10;
				Destroy(PTC.colobj);
				eatBtn.SetActive(false);
				SoundPlay("soundEat");
			}
		}else eatBtn.SetActive(false);
	}
	//*********************
	
	//*********************
	//** AnimUpd
	private float tenergy;
	/// <summary>
	/// t builds up time for stat ticks in UpdateStats; trft does the same for the once-a-second
	/// flattening of trForward.
	/// </summary>
	private float t = 0;
	private int lvl = 0;
	private float trft = 0;
	public void AnimUpd()
	{
		// Timers count down here, after movement each frame, and a running attack timer forces
		// ATTACK over whatever movement chose.
		if(gm.JoyPos.y == 0 && gm.JoyPos.x == 0 && eatf == 0)
			animType = AnimType.IDLE;
		
		eatf -= Time.deltaTime;
		if(eatf < 0)
			eatf = 0;
		
		attackf -= Time.deltaTime;
		if(attackf < 0)
			attackf = 0;
		else
			animType = AnimType.ATTACK;
		
		
		
		
		// Birds map every state to the fly clip and fish types map every state to the swim clip,
		// changing only playback speed. WALK has no branch for them, so the clip already playing
		// continues.
		if(animalType == AnimalType.BIRD)
		{
			foreach(AnimationState aState in anim)
			  aState.speed = 1f;
			
			if(animType == AnimType.IDLE)
				anim.CrossFade(sAnimFly);else
			if(animType == AnimType.RUN)
				{
					anim.CrossFade(sAnimFly);
					foreach(AnimationState aState in anim)
					  aState.speed = 1.3f;
				}else
			if(animType == AnimType.JUMP)
				anim.CrossFade(sAnimFly);else
			if(animType == AnimType.EAT)
				{
					foreach(AnimationState aState in anim)
					  aState.speed = 2.5f;
					anim.CrossFade(sAnimFly);
				}else
			if(animType == AnimType.ATTACK)
				{
					foreach(AnimationState aState in anim)
					  aState.speed = 2f;
					anim.CrossFade(sAnimFly);
				}else
			if(animType == AnimType.WALKBACK)
				anim.CrossFade(sAnimFly);
		}else
		if( animalType == AnimalType.FISH ||
			animalType == AnimalType.FISHMAMMAL)
		{
			foreach(AnimationState aState in anim)
			  aState.speed = 1f;
			
			if(animType == AnimType.IDLE)
				anim.CrossFade(sAnimSwim);else
			if(animType == AnimType.RUN)
				{
					anim.CrossFade(sAnimSwim);
					foreach(AnimationState aState in anim)
					  aState.speed = 1.3f;
				}else
			if(animType == AnimType.JUMP)
				anim.CrossFade(sAnimSwim);else
			if(animType == AnimType.EAT)
				{
					foreach(AnimationState aState in anim)
					  aState.speed = 2.5f;
					anim.CrossFade(sAnimSwim);
				}else
			if(animType == AnimType.ATTACK)
				{
					foreach(AnimationState aState in anim)
					  aState.speed = 2f;
					anim.CrossFade(sAnimSwim);
				}else
			if(animType == AnimType.WALKBACK)
				anim.CrossFade(sAnimSwim);
		}
		else if(player.transform.position.y <= waterHeight-0.5f)
			anim.CrossFade(sAnimSwim);else
		
		if(animType == AnimType.IDLE)
			anim.CrossFade(sAnimIdle);else
		if(animType == AnimType.RUN)
		{
			// RUN plays the run clip only while bRun is set. Submerged non-fish types never reach
			// here because the underwater test above comes first.
			if(bRun)
				anim.CrossFade(sAnimRun);
			else
				anim.CrossFade(sAnimWalk);
		}else
		if(animType == AnimType.JUMP)
			anim.CrossFade(sAnimJump);else
		if(animType == AnimType.WALK)
			anim.CrossFade(sAnimWalk);else
		if(animType == AnimType.EAT)
			anim.CrossFade(sAnimEat);else
		if(animType == AnimType.ATTACK)
			anim.CrossFade(sAnimAttack);else
		if(animType == AnimType.WALKBACK)
			anim.CrossFade(sAnimWalkBack);
	}
	
	/// <summary>
	/// Copies the play bars into the evolve bars and playerInfo, so BuyXP starts from the ending
	/// stats. It then hides the perk menu and the object named GameMenu, refreshes both XP labels
	/// and hands over to gm.Win. GameMenu is found by name, so it must be active at that moment.
	/// </summary>
	public void Win()
	{
		perkMenu.SetActive(false);
		barHealthE.SetCurrent(barHealth.pcur);
		barEnergyE.SetCurrent(barEnergy.pcur);
		barFoodE.SetCurrent(barFood.pcur);
		gm.playerInfo.PHEALTH = barHealth.pcur;
		gm.playerInfo.PENERGY = barEnergy.pcur;
		gm.playerInfo.PFOOD = barFood.pcur;
		SoundPlay("soundWin");
		GameObject.Find("GameMenu").SetActive(false);
		winXP.text = "XP " + gm.playerInfo.XP.ToString();
		evolveXP.text = "XP " + gm.playerInfo.XP.ToString();
		gm.Win();
	}
	
	private void UpdateMissionCheck()
	{
		// Death resets both stored and current stats to 25 before gm.Lose, so playerInfo no longer
		// holds zero health.
		if(healthCurrent <= 0)
		{
			gm.playerInfo.PHEALTH = 25;
			gm.playerInfo.PENERGY = 25;
			gm.playerInfo.PFOOD = 25;
			healthCurrent = 25;
			foodCurrent = 25;
			energyCurrent = 25;
			SoundPlay("soundPlayerDamage");
			gm.Lose();
		}
		
		// Level 8 compares counterDog with 1000. Win is called on every frame the target holds
		// while the state stays GAME.
		if(gm.playerInfo.LevelCurrent == 1)
		{
			if(counterMan+counterManW+counterManWW >= 3)	{Win();}
		}
		else if(gm.playerInfo.LevelCurrent == 2)
		{
			if(counterMan+counterManW+counterManWW >= 5)	{Win();}
		}
		else if(gm.playerInfo.LevelCurrent == 3)
		{
			if(counterDog >= 7)			{Win();}
		}
		else if(gm.playerInfo.LevelCurrent == 4)
		{
			if(counterManW+counterManWW >= 8)
			{
				Win();
			}
		}
		else if(gm.playerInfo.LevelCurrent == 5)
		{
			if(counterMan+counterManW+counterManWW >= 20)
			{
				Win();
			}
		}
		else if(gm.playerInfo.LevelCurrent == 6)
		{
			if(counterManW+counterManWW >= 30)
			{
				Win();
			}
		}
		else if(gm.playerInfo.LevelCurrent == 7)
		{
			if(counterMan+counterManW+counterManWW >= 100)
			{
				Win();
			}
		}
		else if(gm.playerInfo.LevelCurrent == 8)
		{
			if(counterDog >= 1000)
			{
				Win();
			}
		}
	}
	
	/// <summary>
	/// Raises PLEVEL without spending XP and shows the perk menu with three random picks.
	/// </summary>
	private void LevelUp()
	{
		gm.playerInfo.PLEVEL++;
		perkMenu.SetActive(true);
		perk1.SetRandomPerk();
		perk2.SetRandomPerk();
		perk3.SetRandomPerk();
	}
	
	private void UpdateLevelUp()
	{
		// XP is compared with balance[PLEVEL-1]. At level 1 with 70 XP, the 30 threshold passes
		// and PLEVEL becomes 2; the next frame checks 68, which also passes. A large XP total
		// therefore climbs one level per frame.
		if(gm.playerInfo.XP >= balance[gm.playerInfo.PLEVEL-1])
		{
			LevelUp();
		}
	}
	
	//*********************
	//** UpdateStats
	void UpdateStats()
	{
		// trForward gets its saved scale back every frame, and for one frame each second its z
		// scale is set to 0.01.
		trForward.localScale = trforlocalscale;
		trft += Time.deltaTime;
		if(trft>1)
		{
			trft = 0;
			trForward.localScale = new Vector3(trforlocalscale.x, trforlocalscale.y, 0.01f);
		}
		
		UpdateLevelUp();
		t += Time.deltaTime;
		
		
		// Stat ticks come every 1 s with perks[0] and every 0.7 s without. Integer Random.Range
		// excludes its upper bound, so bonus rolls succeed 1 in 3 with perks[0] and 1 in 4
		// without.
		if(perks[0])
		{
			if(t>1)
			{
				t = 0;
				
				if(perks[13])
					if(UnityEngine.Random.Range(1,4) == 2)
						foodCurrent++;
				// Each tick costs 1 food, so 50 food with no bonuses lasts 50 ticks (35 s at 0.7
				// s). At 0 food, every tick costs 1 health.
				foodCurrent--;
				
				if(perks[9])
					if(UnityEngine.Random.Range(1,4) == 2)
						healthCurrent++;
				if(perks[10])
					if(UnityEngine.Random.Range(1,4) == 2)
						healthCurrent++;
				if(foodCurrent <= 0)
				{
					if(perks[12])
						if(UnityEngine.Random.Range(1,4) == 2)
							energyCurrent++;
					healthCurrent--;
					foodCurrent = 0;
				}
				// Running costs 2 energy per tick. With perks[11], dropping below 0 resets energy
				// to 10 at a cost of 1 health.
				if(bRun)
				{
					energyCurrent-=2;
					if(perks[11])
						if(energyCurrent < 0)
						{
							energyCurrent = 10;
							healthCurrent--;
						}
				}
				
				// Only the upper bound of 100 is enforced here.
				if(energyCurrent > 100)
					energyCurrent = 100;
				if(foodCurrent > 100)
					foodCurrent = 100;
				if(healthCurrent > 100)
					healthCurrent = 100;
			}
		}else
		{
			if(t>0.7f)
			{
				t = 0;
				
				if(perks[13])
					if(UnityEngine.Random.Range(1,5) == 2)
						foodCurrent++;
				foodCurrent--;
				
				if(perks[9])
					if(UnityEngine.Random.Range(1,5) == 2)
						healthCurrent++;
				if(perks[10])
					if(UnityEngine.Random.Range(1,5) == 2)
						healthCurrent++;
				if(foodCurrent <= 0)
				{
					if(perks[12])
						if(UnityEngine.Random.Range(1,5) == 2)
							energyCurrent++;
					healthCurrent--;
					foodCurrent = 0;
				}
				if(bRun)
				{
					energyCurrent-=2;
					if(perks[11])
						if(energyCurrent < 0)
						{
							energyCurrent = 10;
							healthCurrent--;
						}
				}
				
				if(energyCurrent > 100)
					energyCurrent = 100;
				if(foodCurrent > 100)
					foodCurrent = 100;
				if(healthCurrent > 100)
					healthCurrent = 100;
			}
		}
		
		// Bars are set from the current values every frame, so eating and attacks show before the
		// next tick.
		barHealth.SetCurrent(healthCurrent);
		barEnergy.SetCurrent(energyCurrent);
		barFood.SetCurrent(foodCurrent);
		barOO.SetCurrent(airCurrent);
		
		counterXP.text = gm.playerInfo.XP.ToString();
		counterLEVEL.text = gm.playerInfo.PLEVEL.ToString();
		
		// The joystick backdrop is invisible at rest and faintly shown while the stick moves.
		if(gm.JoyPos.x == 0 && gm.JoyPos.y == 0)
			joyGUI.color = new Color(1,1,1,0);
		else
			joyGUI.color = new Color(1,1,1,0.1f);
	}
	//*********************
	
	//*********************
	//** Camera Trans
	void CameraEffects()
	{
		// The bird camera rolls -10 degrees per unit of stick x. With no input, the current roll
		// is scaled by 0.95 each frame; eulerAngles.z reads 0..360, so over 180 is a negative roll.
		if(animalType == AnimalType.BIRD)
		{
			if(gm.JoyPos.x != 0)
				trcam.rotation = Quaternion.Euler(
					trcam.rotation.eulerAngles.x, 
					trcam.rotation.eulerAngles.y,
					-10*gm.JoyPos.x);
			else
			trcam.rotation = Quaternion.Euler(
					trcam.rotation.eulerAngles.x, 
					trcam.rotation.eulerAngles.y,
					(trcam.rotation.eulerAngles.z > 180 ? trcam.rotation.eulerAngles.z-360 : trcam.rotation.eulerAngles.z)*0.95f);
		}
	}
	//*********************
	
	//*********************
	//** Update Movement
	void UpdateMovement()
	{
		// Order matters: rotation and movement pick animType before PlayerSwimUpd may override it.
		// Movement also reads the tswmt left by the previous frame's swim step.
		PlayerRotateUpd();
		PlayerFlyUpd();
		PlayerMoveUpd();
		PlayerSwimUpd();
	}
	//*********************
	
	//*********************
	//** Zombie Perks
	[Header("Zombie Sim Perks")]
	public GameObject perkMenu;
	public GameObject partsofman;
	/// <summary>
	/// The three perk slots that LevelUp fills with random perks.
	/// </summary>
	public Perk perk1, perk2, perk3;
	//*********************
	
	//*********************
	//** Debug
	void UpdateDebug()
	{
	}
	//*********************
	
	void Awake()
	{
			// LoadPlayer must run first, because it loads the player data that LoadMission and
			// LoadBalance read.
			LoadPlayer();
			LoadMission();
	}

	void Start ()
	{
	}
	
	void Update ()
	{		
	}
	
	void LateUpdate ()
	{
		// JoyUpdate runs first so every step this frame sees the same JoyPos. Gameplay steps run
		// only in the GAME state, while the camera roll runs in every state.
		if(gm.gameState == GameManager.GameState.GAME)
		{
			gm.JoyUpdate();
			UpdateStats();
			AnimalEvents();
			UpdateMovement();
			AnimUpd();
			UpdateMissionCheck();
			UpdateDebug();
		}
		CameraEffects();
	}

}
