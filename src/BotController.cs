/*
 * Controls one bot: wandering, chasing and hitting the player, a companion mode that hunts human
 * bots, and death with rewards. Awake caches the GameManager, the player's transform and the
 * PlayerController, squares the follow and attack distances, and takes the bot type from the
 * object name. Update runs only in the GAME state; while health is positive it moves the bot,
 * rolls random state changes and, for Animal-tagged bots, attacks the player. Once health reaches
 * zero the death branch runs once, then the object is destroyed, either at once or after a timer.
 * ChangeState switches animation and turn rate.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BotController : MonoBehaviour
{
	private void Awake()
	{
		// Requires a scene object named GameManager that carries both the GameManager and
		// PlayerController components; both are looked up once here and reused every frame.
		this.gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		this.trPlayer = this.gm.PL.transform;
		this.trThis = base.transform;
		this.plc = GameObject.Find("GameManager").GetComponent<PlayerController>();
		// A set perk entry 6 slows this bot's base speed by a fifth, so 10 becomes 8.
		if (this.plc.perks[6])
		{
			this.speedAnimal *= 0.8f;
		}
		this.dedtimer = DEADTIMER;
		this.healthCurrent = this.healthMax;
		// Both distances are squared here so that Update can compare them with sqrMagnitude
		// without square roots; an inspector value of 10 becomes 100.
		this.distToFollow *= this.distToFollow;
		this.distToAttack *= this.distToAttack;
		// Birds and fish ignore gravity, so their height stays wherever movement leaves it.
		if (this.isBird || this.isFish)
		{
			base.GetComponent<Rigidbody>().useGravity = false;
		}
		// isAnimator picks which of the two animation systems this bot uses, and later playback
		// goes through anim or animator to match.
		if (!this.isAnimator)
		{
			this.anim = base.GetComponent<Animation>();
			this.anim.Play(this.sARUN);
		}
		else
		{
			this.animator = base.GetComponent<Animator>();
			this.animator.Play(this.sARUN);
		}
		// The bot type comes from the object name, with or without the suffix Unity adds to
		// instantiated copies; any other name keeps the botType set in the inspector.
		if (base.name == "BotDogZ" || base.name == "BotDogZ(Clone)")
		{
			this.botType = ZDOG;
		}
		else if (base.name == "BotZ1" || base.name == "BotZ1(Clone)")
		{
			this.botType = ZBOT;
			// Both zombie variants play every legacy clip at 1.7 times speed.
			foreach (AnimationState animationState in this.anim)
			{
				animationState.speed = 1.7f;
			}
		}
		else if (base.name == "BotZ2" || base.name == "BotZ2(Clone)")
		{
			this.botType = ZBOT;
			foreach (AnimationState animationState in this.anim)
			{
				animationState.speed = 1.7f;
			}
		}
		else if (base.name == "BotManW" || base.name == "BotManW(Clone)")
		{
			this.botType = MANW;
		}
		else if (base.name == "BotManWW" || base.name == "BotManWW(Clone)")
		{
			this.botType = MANWW;
		}
		else if (base.name == "BotMan" || base.name == "BotMan(Clone)")
		{
			this.botType = MAN;
		}
	}

	private void OnEnable()
	{
		// Each time the object is enabled it restarts in the run state.
		this.state = ARUN;
		if (!this.isAnimator)
		{
			this.anim.Play(this.sARUN);
		}
		else
		{
			this.animator.Play(this.sARUN);
		}
	}

	/// <summary>
	/// Stores the new state and, for non-birds, plays the matching clip; run and walk also pick a
	/// new random turn rate from -40 to 39 degrees per second, which Update adds to the yaw each
	/// frame.
	/// </summary>
	private void ChangeState(int a)
	{
		this.state = a;
		// Birds keep their current clip and only change the playback speed of all clips per state.
		if (this.isBird)
		{
			if (this.state == AIDLE)
			{
				foreach (AnimationState animationState in this.anim)
				{
					animationState.speed = 1.3f;
				}
			}
			else if (this.state == ARUN)
			{
				foreach (AnimationState animationState in this.anim)
				{
					animationState.speed = 1f;
				}
			}
			else if (this.state == AWALK)
			{
				foreach (AnimationState animationState in this.anim)
				{
					animationState.speed = 1.7f;
				}
			}
			else if (this.state == AATTACK)
			{
				foreach (AnimationState animationState in this.anim)
				{
					animationState.speed = 2.5f;
				}
			}
		}
		else if (!this.isAnimator)
		{
			if (this.state == AIDLE)
			{
				this.anim.Play(this.sAIDLE);
			}
			else if (this.state == ARUN)
			{
				this.anim.Play(this.sARUN);
				this.turnSpeed = UnityEngine.Random.Range(-40, 40);
			}
			else if (this.state == AWALK)
			{
				this.anim.Play(this.sAWALK);
				this.turnSpeed = UnityEngine.Random.Range(-40, 40);
			}
			else if (this.state == AATTACK)
			{
				this.anim.Play(this.sAATTACK);
			}
		}
		else if (this.state == AIDLE)
		{
			this.animator.Play(this.sAIDLE);
		}
		else if (this.state == ARUN)
		{
			this.animator.Play(this.sARUN);
			this.turnSpeed = UnityEngine.Random.Range(-40, 40);
		}
		else if (this.state == AWALK)
		{
			this.animator.Play(this.sAWALK);
			this.turnSpeed = UnityEngine.Random.Range(-40, 40);
		}
		else if (this.state == AATTACK)
		{
			this.animator.Play(this.sAATTACK);
		}
	}

	private void Update()
	{
		// Nothing moves or ticks outside the GAME state, including the death timer.
		if (this.gm.gameState == GameManager.GameState.GAME)
		{
			if (!this.isded)
			{
				if (this.healthCurrent > 0)
				{
					// Once health drops below maximum, non-companion bots other than MAN become
					// aggressive; only a BotBorder trigger clears the flag, and it also sets
					// healthMax to the current health so this check does not fire again at once.
					if (!this.isCompanion && this.botType != MAN && this.healthCurrent < this.healthMax)
					{
						this.agressive = true;
					}
					if (!this.isCompanion)
					{
						// Wandering turns at turnSpeed and moves along forward, at five times
						// runSpeed when running and three times when walking; moveback reverses
						// the direction of travel.
						if (this.state == ARUN)
						{
							base.transform.rotation = Quaternion.Euler(0f, base.transform.rotation.eulerAngles.y + this.turnSpeed * Time.deltaTime, 0f);
							if (!this.moveback)
							{
								base.transform.position += base.transform.forward * this.runSpeed * 5f * Time.deltaTime;
							}
							else
							{
								base.transform.position -= base.transform.forward * this.runSpeed * 5f * Time.deltaTime;
							}
						}
						else if (this.state == AWALK)
						{
							base.transform.rotation = Quaternion.Euler(0f, base.transform.rotation.eulerAngles.y + this.turnSpeed * Time.deltaTime, 0f);
							if (!this.moveback)
							{
								base.transform.position += base.transform.forward * this.runSpeed * 3f * Time.deltaTime;
							}
							else
							{
								base.transform.position -= base.transform.forward * this.runSpeed * 3f * Time.deltaTime;
							}
						}
					}
					else
					{
						// Companions rescan for targets on every 11th frame, because icmp must
						// exceed 10 before the scan runs.
						this.icmp++;
						if (this.icmp > 10)
						{
							this.icmp = 0;
							// Finds the nearest MAN, MANW or MANWW bot in the player's animals
							// array within follow range, skipping anything within a squared
							// distance of 0.2.
							this.mddd = 99999f;
							this.indmddd = -1;
							for (int i = 0; i < this.plc.animals.Length; i++)
							{
								if (this.plc.animals[i] != null)
								{
									this.bt = this.plc.animals[i].GetComponent<BotController>().botType;
									if (this.bt == MAN || this.bt == MANW || this.bt == MANWW)
									{
										this.ddd = (this.trThis.position - this.plc.animals[i].transform.position).sqrMagnitude;
										if (this.ddd > 0.2f && this.ddd < this.mddd && this.ddd < this.distToFollow)
										{
											this.mddd = this.ddd;
											this.indmddd = i;
										}
									}
								}
							}
							if (this.indmddd != -1)
							{
								this.target = this.plc.animals[this.indmddd].transform;
								// In attack range the companion deals 2 damage to its target once
								// per scan, not once per frame.
								if (this.mddd < this.distToAttack)
								{
									this.ChangeState(AATTACK);
									this.runSpeed = this.speedAnimal;
									this.target.gameObject.GetComponent<BotController>().healthCurrent -= 2;
								}
								else if (this.mddd < this.distToFollow)
								{
									this.ChangeState(ARUN);
									this.runSpeed = this.speedAnimal;
								}
							}
						}
						// Turns to face the target, keeping only the yaw so the bot stays upright.
						if (this.target != null)
						{
							base.transform.rotation = Quaternion.Euler(0f, this.tq.eulerAngles.y, 0f);
							base.transform.rotation = Quaternion.LookRotation(this.target.transform.position - base.transform.position, Vector3.up);
							this.tq = base.transform.rotation;
							base.transform.rotation = Quaternion.Euler(0f, this.tq.eulerAngles.y, 0f);
						}
						if (this.state == ARUN)
						{
							base.transform.rotation = Quaternion.Euler(0f, base.transform.rotation.eulerAngles.y + this.turnSpeed * Time.deltaTime, 0f);
							base.transform.position += base.transform.forward * this.runSpeed * 5f * Time.deltaTime;
						}
						else if (this.state == AWALK)
						{
							base.transform.rotation = Quaternion.Euler(0f, base.transform.rotation.eulerAngles.y + this.turnSpeed * Time.deltaTime, 0f);
							base.transform.position += base.transform.forward * this.runSpeed * 3f * Time.deltaTime;
						}
					}
					// Every 12th frame non-MAN bots roll 0 to 79, and 1, 2 and 3 switch to idle,
					// run and walk, so each has a 1 in 80 chance; MAN bots are put back into run.
					if (Time.frameCount % 12 == 0)
					{
						if (this.botType != MAN)
						{
							this.tmp_s = UnityEngine.Random.Range(0, 80);
							if (this.tmp_s == 1)
							{
								this.ChangeState(AIDLE);
							}
							else if (this.tmp_s == 2)
							{
								this.ChangeState(ARUN);
							}
							else if (this.tmp_s == 3)
							{
								this.ChangeState(AWALK);
							}
						}
						else
						{
							this.ChangeState(ARUN);
						}
					}
					// Animal-tagged bots chase and attack the player.
					if (base.gameObject.CompareTag("Animal"))
					{
						// ddd is the full 3D squared distance, while dddxy ignores height and is
						// used only for the despawn check.
						this.ddd = (this.trThis.position - this.trPlayer.position).sqrMagnitude;
						this.dddxy = (new Vector3(this.trThis.position.x, 0f, this.trThis.position.z) - new Vector3(this.trPlayer.position.x, 0f, this.trPlayer.position.z)).sqrMagnitude;
						// DISTTODESTROYSQR is the square of 60, so animals more than 60 units from the
						// player horizontally are destroyed.
						if (this.dddxy > DISTTODESTROYSQR)
						{
							UnityEngine.Object.Destroy(base.gameObject);
						}
						Debug.DrawLine(base.transform.position, base.transform.position + base.transform.forward * Mathf.Sqrt(this.distToFollow), Color.green);
						Debug.DrawLine(base.transform.position + new Vector3(0f, 1f, 0f), base.transform.position + base.transform.forward * Mathf.Sqrt(this.distToAttack), Color.red);
						// Chasing needs the player within follow range, less than 1.6 units apart
						// vertically, and the bot to be aggressive.
						if (this.ddd < this.distToFollow && Mathf.Abs(this.trThis.position.y - this.trPlayer.position.y) < 1.6f && this.agressive)
						{
							this.runSpeed = this.speedAnimal;
							// Looks at the player and keeps only the yaw; with moveback the bot
							// faces away, and since it then travels backward, it still moves
							// toward the player.
							base.transform.rotation = Quaternion.Euler(0f, this.tq.eulerAngles.y, 0f);
							base.transform.rotation = Quaternion.LookRotation(this.gm.PL.transform.position - base.transform.position, Vector3.up);
							this.tq = base.transform.rotation;
							if (!this.moveback)
							{
								base.transform.rotation = Quaternion.Euler(0f, this.tq.eulerAngles.y, 0f);
							}
							else
							{
								base.transform.rotation = Quaternion.Euler(0f, this.tq.eulerAngles.y + 180f, 0f);
							}
							// With distToAttack 2 (squared 4), the bot idles once the squared
							// distance is under 3, about 1.73 units, unless it is already
							// attacking.
							if (this.ddd < this.distToAttack * 0.75f && this.state != AATTACK)
							{
								this.ChangeState(AIDLE);
							}
							// attt accumulates time, and an attack attempt happens each time it
							// passes attackTimer, so hits come at most once per attackTimer
							// seconds.
							this.attt += Time.deltaTime;
							if (this.attt > this.attackTimer)
							{
								this.attt = 0f;
								// Hit range is measured from the head object, not from the body,
								// against the squared attack distance.
								if ((this.head.transform.position - this.trPlayer.position).sqrMagnitude < this.distToAttack)
								{
									// MANWW bots land only half of their hits, because
									// Random.Range(1, 3) returns 1 or 2. Perk entry 7 lowers such
									// a hit from 5 to 3 damage; for other bots perk entry 8 does
									// the same.
									if (this.botType == MANWW)
									{
										if (UnityEngine.Random.Range(1, 3) == 2)
										{
											if (this.plc.perks[7])
											{
												this.plc.healthCurrent -= 3;
											}
											else
											{
												this.plc.healthCurrent -= 5;
											}
											GameObject.Find("FadeRed").GetComponent<FadeRed>().StartFade();
										}
									}
									else
									{
										if (this.plc.perks[8])
										{
											this.plc.healthCurrent -= 3;
										}
										else
										{
											this.plc.healthCurrent -= 5;
										}
										GameObject.Find("FadeRed").GetComponent<FadeRed>().StartFade();
									}
									if (this.botType == ZDOG)
									{
										this.plc.SoundPlay("soundBotDog");
									}
									else if (this.botType == ZBOT)
									{
										this.plc.SoundPlay("soundBotZ");
									}
									else if (this.botType == MANWW)
									{
										this.fire.SetActive(true);
										this.plc.SoundPlay("soundBotManWW");
									}
									else if (this.botType == MANW)
									{
										this.plc.SoundPlay("soundBotManW");
									}
									this.ChangeState(AATTACK);
								}
								else if (this.tmp_s == 1 && this.ddd < this.distToAttack * 2f)
								{
									this.ChangeState(AWALK);
								}
								// Beyond twice the squared attack range the bot goes back to
								// running to close the gap.
								if (this.ddd > this.distToAttack * 2f)
								{
									this.ChangeState(ARUN);
								}
							}
							// Near the player the speed drops to a quarter, so 8 becomes 2.
							if (this.ddd < this.distToAttack * 0.75f)
							{
								this.runSpeed = this.speedAnimal / 4f;
							}
							else
							{
								this.runSpeed = this.speedAnimal;
							}
						}
						else
						{
							this.runSpeed = this.speedAnimal;
						}
					}
					else if (base.gameObject.CompareTag("food"))
					{
						this.ddd = (this.trThis.position - this.trPlayer.position).sqrMagnitude;
						// Food-tagged objects despawn beyond a squared distance of 9000, about 95
						// units.
						if (this.ddd > 9000f)
						{
							UnityEngine.Object.Destroy(base.gameObject);
						}
						this.runSpeed = this.speedAnimal;
					}
				}
				else if (!base.gameObject.CompareTag("Comp"))
				{
					this.isded = true;
					// Medkit drop chance: Range(0, 100) <= 10 gives 11 in 100 with perk entry 20
					// set, otherwise <= 5 gives 6 in 100.
					if (this.withMedKit)
					{
						if (this.plc.perks[20])
						{
							if (UnityEngine.Random.Range(0, 100) <= 10)
							{
								UnityEngine.Object.Instantiate(Resources.Load("MedKit"), base.transform.position + new Vector3(1.3f, 2.1f, 0.5f), base.transform.rotation);
							}
						}
						else if (UnityEngine.Random.Range(0, 100) <= 5)
						{
							UnityEngine.Object.Instantiate(Resources.Load("MedKit"), base.transform.position + new Vector3(1.3f, 2.1f, 0.5f), base.transform.rotation);
						}
					}
					// Each bot type adds to its own kill counter, sets food to 100 and grants XP,
					// more when perk entry 1 or 5 is set; dog, MANW and MANWW bodies are retagged
					// food and stay until the death timer ends.
					if (this.botType == ZDOG)
					{
						this.plc.counterDog++;
						this.plc.foodCurrent = 100;
						if (this.plc.perks[1] || this.plc.perks[5])
						{
							this.gm.playerInfo.XP += 30;
						}
						else
						{
							this.gm.playerInfo.XP += 20;
						}
						this.anim.Play(this.sADEATH);
						base.gameObject.tag = "food";
						this.plc.SoundPlay("soundDogDie");
					}
					else if (this.botType == ZBOT)
					{
						this.plc.counterZombie++;
						this.plc.foodCurrent = 100;
						if (this.plc.perks[1] || this.plc.perks[5])
						{
							this.gm.playerInfo.XP += 10;
						}
						else
						{
							this.gm.playerInfo.XP += 5;
						}
						this.anim.Play(this.sADEATH);
						this.plc.SoundPlay("soundZDie");
					}
					else if (this.botType == MAN)
					{
						// Human bots reward the player only if they die within a squared distance
						// of 1.7, about 1.3 units; MAN bots then spawn partsofman and are removed
						// at once instead of waiting for the timer.
						if ((base.transform.position - this.trPlayer.position).sqrMagnitude < 1.7f)
						{
							this.plc.counterMan++;
							this.plc.foodCurrent = 100;
							if (this.plc.perks[1] || this.plc.perks[5])
							{
								this.gm.playerInfo.XP += 15;
							}
							else
							{
								this.gm.playerInfo.XP += 10;
							}
						}
						this.plc.SoundPlay("soundManDie");
						UnityEngine.Object.Instantiate(this.plc.partsofman, base.transform.position + new Vector3(0f, 1f, 0f), base.transform.rotation);
						UnityEngine.Object.Destroy(base.gameObject);
					}
					else if (this.botType == MANW)
					{
						if ((base.transform.position - this.trPlayer.position).sqrMagnitude < 1.7f)
						{
							this.plc.counterManW++;
							this.plc.foodCurrent = 100;
							if (this.plc.perks[1] || this.plc.perks[5])
							{
								this.gm.playerInfo.XP += 45;
							}
							else
							{
								this.gm.playerInfo.XP += 30;
							}
						}
						this.animator.Play(this.sADEATH);
						base.gameObject.tag = "food";
						this.plc.SoundPlay("soundManDie");
					}
					else if (this.botType == MANWW)
					{
						if ((base.transform.position - this.trPlayer.position).sqrMagnitude < 1.7f)
						{
							this.plc.counterManWW++;
							this.plc.foodCurrent = 100;
							if (this.plc.perks[1] || this.plc.perks[5])
							{
								this.gm.playerInfo.XP += 70;
							}
							else
							{
								this.gm.playerInfo.XP += 50;
							}
						}
						this.animator.Play(this.sADEATH);
						base.gameObject.tag = "food";
						this.plc.SoundPlay("soundManDie");
					}
				}
			}
			else
			{
				// After death the object lingers for 30 seconds, the DEADTIMER value set in Awake,
				// or for 3 seconds when a DeadForAnimal trigger killed it.
				this.dedtimer -= Time.deltaTime;
				if (this.dedtimer < 0f)
				{
					UnityEngine.Object.Destroy(base.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Hitting a BotBorder turns the bot around and calms it: healthMax becomes the current health,
	/// so the damage check in Update does not make it aggressive again until it is hurt. Food
	/// objects ignore borders.
	/// </summary>
	private void OnTriggerEnter(Collider col)
	{
		if (!base.gameObject.CompareTag("food") && col.gameObject.CompareTag("BotBorder"))
		{
			this.tq = base.transform.rotation;
			base.transform.rotation = Quaternion.Euler(0f, this.tq.eulerAngles.y + 180f, 0f);
			this.healthMax = this.healthCurrent;
			this.agressive = false;
		}
		// Marks the bot dead without running the reward branch, since Update then goes straight to
		// the removal timer.
		if (col.gameObject.CompareTag("DeadForAnimal"))
		{
			this.isded = true;
			this.dedtimer = 3f;
		}
	}

	/// <summary>
	/// State values held in state and passed to ChangeState.
	/// </summary>
	private const int AIDLE = 0;

	private const int ARUN = 1;

	private const int AWALK = 2;

	private const int AATTACK = 7;

	/// <summary>
	/// Bot type codes compared against botType.
	/// </summary>
	private const int ZDOG = 1;

	private const int ZBOT = 2;

	private const int MAN = 3;

	private const int MANW = 4;

	private const int MANWW = 5;

	private const int DISTTODESTROYSQR = 3600;

	private const float DEADTIMER = 30f;

	public bool isCompanion;

	public bool isFish;

	public bool isBird;

	public Transform target;

	public int botType;

	/// <summary>
	/// Entered as plain distances in the inspector but squared in Awake, so they hold squared
	/// values at run time.
	/// </summary>
	public float distToFollow;

	public float distToAttack;

	/// <summary>
	/// Seconds between attack attempts, counted up in attt.
	/// </summary>
	public float attackTimer;

	public float speedAnimal;

	/// <summary>
	/// Companion bots lower this on their targets; at zero or below, the next Update runs the death
	/// branch.
	/// </summary>
	public int healthCurrent;

	public int healthMax;

	public bool agressive;

	public int state;

	public GameObject head;

	/// <summary>
	/// Makes the bot travel backward and, while chasing, face away from the player.
	/// </summary>
	public bool moveback;

	public bool withMedKit;

	public bool isAnimator;

	private float runSpeed;

	private float turnSpeed;

	private bool isded;

	private Animation anim;

	private Animator animator;

	private bool rt;

	private GameManager gm;

	private Vector3 tv;

	private Quaternion tq;

	private bool fly;

	public float ddd;

	public float mddd;

	private float dddxy;

	private int indmddd;

	public float attt;

	private Transform trPlayer;

	private Transform trThis;

	private PlayerController plc;

	[Header("Anim")]
	public string sAIDLE;

	public string sAWALK;

	public string sARUN;

	public string sAATTACK;

	public string sADEATH;

	/// <summary>
	/// Last roll of the 12-frame random state change, reused by the attack branch.
	/// </summary>
	private int tmp_s;

	private float dedtimer;

	private int icmp;

	private int bt;

	[Header("WeaponFire")]
	public GameObject fire;
}
