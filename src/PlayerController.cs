/*
 * Controls the player character from the on-screen joystick and HUD buttons. FixedUpdate turns
 * input into velocity, yaw, body tilt and vertical flight, while coroutines handle health regen,
 * stealth reporting, drinking near water, ads and walking sounds. Attacking while hidden near an
 * idle target NPC triggers a slow-motion sequence that always crits. Account level scales HP,
 * damage, speed, crit chance, body size, and the number and strength of spawned pack members.
 * OnPlayerAttacked and OnPlayerStartedEat tell those members what to do, and death respawns the
 * player and pack at spawnPoint after a delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class PlayerController : ICharacter
{
	public enum HeightDirection
	{
		None,
		Up,
		Down
	}

	public enum StealthState
	{
		NoStealth,
		Hidden,
		Visible
	}

	public enum EatDrinkState
	{
		None,
		Eat,
		Drink
	}
	public event Action<StealthState> OnStealthChanged;
	public event Action<EatDrinkState> OnEatDrinkStateChanged;
	public event Action<bool> OnCanAttack;
	public event Action<GameObject> OnPlayerAttacked;
	public event Action<GameObject> OnPlayerStartedEat;
	private List<GameObject> packMembers = new List<GameObject>();

	public TweenRotation tweenRotation;
	private const float rotationAngle = 25;
	public float dashSpeed;
	public bool IsInputEnabled { get; set; }
	public GameObject spawnPoint;

	private int DASH_FOV = 80;
	private int FOV = 60;

	private bool isAttackInProgress;
	private Joystick joystick;
	private Rigidbody cachedRigidbody;
	public Transform cachedTransform;
	private NpcSpawnController npcSpawnController;
	/// <summary>
	/// Each stat getter multiplies the inspector base value by a per-level factor from Account, so
	/// a level-up changes the stats without writing the fields.
	/// </summary>
	public override float HpMax { get { return hpMax * Account.HPOnLvl; } }
	public override float AttackMin { get { return attackMin * Account.DamageOnLvl; } }
	public override float AttackMax { get { return attackMax * Account.DamageOnLvl; } }
	public override float Speed { get { return speed * Account.SpeedOnLvl; } }

	void Start ()
	{
		// HP is filled first, from the level-scaled HpMax. anim and hash must be set before
		// anything writes IsGrounded.
		HpCurrent = HpMax;
		IsInputEnabled = true;
		anim = GetComponentInChildren<Animator>();
		hash = HashIDs.Instance();
		cachedRigidbody = GetComponent<Rigidbody>();
		cachedTransform = transform;
		joystick = GameObject.Find("Joystick").GetComponent<Joystick>();
		HudScreen.Instance().OnButtonDownPressed += HeightDown;
		HudScreen.Instance().OnButtonUpPressed += HeightUp;
		HudScreen.Instance().OnButtonUpDownReleased += HeightSame;
		HudScreen.Instance().OnAttackButtonPressed += OnAttackButtonPressed;
		HudScreen.Instance().OnEatButtonPressed += EatDrink;
		// The Account events are static, hence the matching removal in OnDestroy.
		Account.OnExpChanged += OnExpChanged;
		Account.OnLevelChanged += OnLevelChanged;
		npcSpawnController = GetComponent<NpcSpawnController>();
		StartCoroutine(HpRegen());
		StartCoroutine(NoiseLevel());
		StartCoroutine(ShowAds(3));
		StartCoroutine(UpdateWalkSound());
		StartCoroutine(CheckIsNearWater());
		ScheduleNotification();
		// Runs last because it needs cachedTransform, and it spawns pack members up to the current
		// level's count.
		UpdateSkills();
	}

	void OnDestroy()
	{
		Account.OnExpChanged -= OnExpChanged;
		Account.OnLevelChanged -= OnLevelChanged;
	}

	void FixedUpdate ()
	{
		// Stick magnitude scales speed and the vertical axis sets the sign. Direction (0,1) gives
		// forward * -Speed and (0,-1) gives forward * Speed, while the existing vertical velocity
		// is kept.
		var direction = (IsInputEnabled && IsAlive()) ? joystick.GetDirection() : Vector2.zero;
		currentSpeed = direction.magnitude;
		cachedRigidbody.velocity = cachedTransform.forward*(currentSpeed*Speed*-Vector2.Dot(direction, Vector2.up)) +
		                           new Vector3(0, cachedRigidbody.velocity.y, 0);

		// Yaw per physics step is -x * rotationSpeed degrees. For x = 1 the visual tilt targets
		// (0, -25, 12.5).
		cachedRigidbody.rotation *= Quaternion.Euler(-Vector2.Dot(direction, Vector2.right) * rotationSpeed * Vector3.up);

		var tweenRotationAngle = -Vector2.Dot(direction, Vector2.right) * rotationAngle;
		tweenRotation.to = new Vector3(0, tweenRotationAngle, -tweenRotationAngle*0.5f);
		// The player counts as grounded when ground lies within 1 unit below a point 1 unit up and
		// 2 units ahead. The same probe gates walk sounds.
		IsGrounded = Physics.Raycast(cachedTransform.forward * 2 + cachedTransform.position + Vector3.up, -Vector3.up, 1f);
		
		anim.SetFloat(hash.speedFloat, currentSpeed);

		if (IsAlive())
		{
		// Each branch moves vertical velocity 25% of the way toward 0, JUMP_FORCE or -JUMP_FORCE
		// per step and sets body pitch to 0, -40 or 40. Climbing switches itself to None once y
		// reaches MAX_HEIGHT (55).
		switch (heightDirection)
		{
			case HeightDirection.None:
				cachedRigidbody.velocity = Vector3.Lerp(cachedRigidbody.velocity,
					new Vector3(cachedRigidbody.velocity.x, 0, cachedRigidbody.velocity.z), 0.25f);
				tweenRotation.to = new Vector3(0, tweenRotation.to.y, tweenRotation.to.z);
				break;
			case HeightDirection.Up:
				heightDirection = cachedTransform.position.y < MAX_HEIGHT ? HeightDirection.Up : HeightDirection.None;
				cachedRigidbody.velocity = Vector3.Lerp(cachedRigidbody.velocity,
					new Vector3(cachedRigidbody.velocity.x, JUMP_FORCE, cachedRigidbody.velocity.z), 0.25f);
				tweenRotation.to = new Vector3(-40, tweenRotation.to.y, tweenRotation.to.z);
				break;
			case HeightDirection.Down:
				cachedRigidbody.velocity = Vector3.Lerp(cachedRigidbody.velocity,
					new Vector3(cachedRigidbody.velocity.x, -JUMP_FORCE, cachedRigidbody.velocity.z), 0.25f);
				tweenRotation.to = new Vector3(40, tweenRotation.to.y, tweenRotation.to.z);
				break;
		}
		}
	}

	public override bool CanAttack
	{
		get { return base.CanAttack; }
		set
		{
			// Forwards every change to the OnCanAttack listeners.
			base.CanAttack = value;
			if (OnCanAttack != null)
			{
				OnCanAttack(value);
			}
		}
	}

	private HeightDirection heightDirection;

	private IEnumerator CheckIsNearWater()
	{
		while (true)
		{
			yield return new WaitForSeconds(1);
			RaycastHit ray;
			// Once a second, probes 2 units down from a point 1 unit up and 2 units ahead. Water
			// under that point offers Drink unless eating is available.
			Physics.Raycast(new Ray(cachedTransform.position + Vector3.up + cachedTransform.forward*2, Vector3.up*-1),
				out ray, 2);
			isNearWater = ray.collider != null && ray.collider.gameObject.layer == Tags.LayerWater;
			if (!CanEat)
			{
				EatDrinkStateProp = isNearWater ? EatDrinkState.Drink : EatDrinkState.None;
			}
		}
	}

	public override bool CanEat
	{
		get { return base.CanEat; }
		set
		{
			base.CanEat = value;
			if (OnEatDrinkStateChanged != null)
			{
				// Eat outranks Drink, which outranks None.
				EatDrinkStateProp = value ? EatDrinkState.Eat : isNearWater ? EatDrinkState.Drink : EatDrinkState.None;
			}
		}
	}

	private void HeightUp()
	{
		if (IsInputEnabled && IsAlive())
		{
			heightDirection = HeightDirection.Up;
		}
	}

	private void HeightDown()
	{
		if (IsInputEnabled && IsAlive())
		{
			heightDirection = HeightDirection.Down;
		}
	}

	private void HeightSame()
	{
		// Unlike up and down, the release is not gated by input or life, so letting go always
		// stops climbing or diving.
		heightDirection = HeightDirection.None;
	}

	private void OnActionButtonPressed()
	{
		if (IsInputEnabled && IsAlive() && !isDashLocked)
		{
			StartCoroutine(Dash());
		}
	}

	private void OnAttackButtonPressed()
	{
		if (IsInputEnabled && IsAlive() && !isAttackInProgress)
		{
			isAttackInProgress = true;
			// Debounces the attack button for 0.5 s.
			StartCoroutine(Actions.DelayCall(() => { isAttackInProgress = false; }, 0.5f));
			StartCoroutine(Attack());
		}
	}

	private bool isDashLocked;

	private IEnumerator Dash()
	{
		isDashLocked = true;
		// Adds dashSpeed and widens the main camera's field of view at 20 per second up to 80,
		// then narrows it at 10 per second to 60 before removing the boost. Starting from 60, that
		// is about 2 s out and 4 s back. NoiseLevel also reads isDashLocked as noise.
		speed += dashSpeed;
		while (Camera.main.fieldOfView < DASH_FOV)
		{
			Camera.main.fieldOfView += 20*Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		while (Camera.main.fieldOfView > FOV)
		{
			Camera.main.fieldOfView -= 10*Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		speed -= dashSpeed;
		isDashLocked = false;
	}


	private IEnumerator Attack()
	{
		if (CanAttack)
		{
			// The stealth attack needs the spawned target NPC to be near, idle and alive, plus a
			// current target.
			if (IsHidden() && targetToAttack != null)
			{
				// The delay is computed while timeScale still holds its prior value, before it
				// drops to 0.5 below.
				StartCoroutine(Actions.DelayCall(() =>
				{
					EffectsManager.Slash(cachedTransform.position + cachedTransform.forward*4, cachedTransform.rotation);
					EffectsManager.Slash(cachedTransform.position + cachedTransform.forward*4, cachedTransform.rotation);
				}, Time.timeScale * 0.25f));
				IsInputEnabled = false;
				cachedRigidbody.velocity = Vector3.zero;
				// Input is cut and time halved while the camera jumps to one of two random anchors
				// and a position tween carries the player onto the target.
				Time.timeScale = 0.5f;
				var anchorAttack = transform.Find(UnityEngine.Random.Range(0, 2) < 1 ? "AttackCamera1Anchor" : "AttackCamera2Anchor");
				var anchorDefault = transform.Find("CameraAnchor");
				Camera.main.transform.position = anchorAttack.position;
				Camera.main.transform.rotation = anchorAttack.rotation;

				anim.SetBool(hash.attack, true);

				cachedTransform.LookAt(new Vector3(targetToAttack.transform.position.x, cachedTransform.position.y, targetToAttack.transform.position.z));
				var tween = GetComponent<TweenPosition>();
				tween.from = cachedTransform.position;
				tween.to = targetToAttack.transform.position;
				tween.ResetToBeginning();
				tween.PlayForward();
				// timeScale reads 0.5 here, and WaitForSeconds uses scaled time, so about one real
				// second passes before time, camera and input are restored.
				yield return new WaitForSeconds(Time.timeScale);
				anim.SetBool(hash.attack, false);
				Time.timeScale = 1f;
				Camera.main.transform.position = anchorDefault.position;
				Camera.main.transform.rotation = anchorDefault.rotation;
				IsInputEnabled = true;
			}
			else
			{
				EffectsManager.Slash(cachedTransform.position + cachedTransform.forward * 4,
					cachedTransform.rotation);
				StartCoroutine(Actions.AnimateOnce(anim, hash.attack2));
			}

			// Damage lands after any slow-motion sequence. The IsCrit override makes it critical
			// if IsHidden still holds at that point, and OnPlayerAttacked then sends the pack
			// members after the same target.
			if (targetToAttack != null)
			{
				HitTarget();
				if (OnPlayerAttacked != null)
				{
					OnPlayerAttacked(targetToAttack);
				}
				AudioSource.PlayClipAtPoint(SoundController.Instance().hitSounds[UnityEngine.Random.Range(0, SoundController.Instance().hitSounds.Length)],
					cachedTransform.position);
			}
		}
		else
		{
			// Without CanAttack the swing is only visual and hits nothing.
			EffectsManager.Slash(cachedTransform.position + cachedTransform.forward * 4, cachedTransform.rotation);
			StartCoroutine(Actions.AnimateOnce(anim, hash.attack2));
		}
	}

	private void OnExpChanged(int value)
	{
		Color color = new Color(230f/255, 200f/255, 110f/255);
		// A yOffset of 0 places the popup at camera height.
		ShowPopup(string.Format(I18n.GetString("ui.exp_received"), value), color, 2, 0);
	}

	public override void Die()
	{
		base.Die();
		CanAttack = false;
		// base.Die turned gravity on. The respawn, scheduled with a delay of 4, turns it off
		// again, refills HP, moves the player to spawnPoint and puts each pack member 2 units
		// behind in Idle.
		StartCoroutine(Actions.DelayCall(() =>
		{
			HpCurrent = HpMax;
			GetComponent<Rigidbody>().useGravity = false;
			cachedTransform.position = spawnPoint.transform.position;
			cachedTransform.rotation = spawnPoint.transform.rotation;
			foreach (var member in packMembers)
			{
				member.transform.position = cachedTransform.position + cachedTransform.forward*-2;
				member.GetComponent<PackMemberAI>().SetIdleState();
			}
			anim.SetBool(hash.deadBool, false);
		}, 4));
	}

	private IEnumerator HpRegen()
	{
		while (true)
		{
			yield return new WaitForSeconds(10);
			// A dead player does not regenerate while waiting for respawn.
			if (!IsAlive())
				continue;
			if (HpCurrent < HpMax)
			{
				// Heals only up to HpMax: with HpMax 100, HpCurrent 95 and hpRegen 10, Clamp gives
				// 100, so regenValue is 5 and the popup shows 5.
				var regenValue = Mathf.Clamp(HpCurrent + hpRegen, 0, HpMax) - HpCurrent;
				if (regenValue != 0)
				{
					HpCurrent += regenValue;
					var regenColor = Color.green;
					ShowPopup(string.Format(I18n.GetString("ui.regen_popup"), (int) regenValue), regenColor, 2, 0);
				}
			}
		}
	}

	private void OnLevelChanged(int value)
	{
		EffectsManager.LevelUp(cachedTransform.position, cachedTransform);
		NotificationLabel.GetLabel1().SetText(I18n.GetString("ui.levelup"), 3, true);
		// At max level, a second message follows 2 later.
		if (value == Account.MAX_LEVEL)
		{
			StartCoroutine(Actions.DelayCall(() =>
			{
				NotificationLabel.GetLabel1().SetText(String.Format(I18n.GetString("ui.game_over")), 5, true);
			}, 2));
		}
		UpdateSkills();
		// The full heal uses the new level's HpMax.
		HpCurrent = HpMax;
	}

	private void UpdateSkills()
	{
		// Body size tracks the HP factor, so a factor of 2 gives a scale of 1.5.
		cachedTransform.localScale = new Vector3(Account.HPOnLvl, Account.HPOnLvl, Account.HPOnLvl) * 0.75f;

		// Only adds members. If the level count is below the list size, the loop runs zero times
		// and no member is removed.
		var newMembers = Account.PackMembersOnLvl - packMembers.Count;
		for (int i = 0; i < newMembers; i++)
		{
			packMembers.Add((GameObject) Instantiate(Resources.Load("NPC-PackMember"),
				cachedTransform.position + cachedTransform.forward*-4, cachedTransform.rotation));
		}

		for (int i = 0; i < packMembers.Count; i++)
		{
			var member = packMembers[i].GetComponent<PackMemberAI>();
			UpdatePackMemberGrow(member);
			// Numbers are 1-based in list order, matching the four slot arrays in PackMemberAI.
			member.memberNumber = i + 1;
		}
	}

	private void UpdatePackMemberGrow(PackMemberAI member)
	{
		// PackMembersGrowOnLvl indexes four parallel Account tables, so each of them needs an
		// entry at that index.
		member.attackMin = Account.packMemberAttackMin[Account.PackMembersGrowOnLvl];
		member.attackMax = Account.packMemberAttackMax[Account.PackMembersGrowOnLvl];
		member.crit = Account.packMemberCrit[Account.PackMembersGrowOnLvl];
		member.transform.localScale = new Vector3(Account.packMemberSize[Account.PackMembersGrowOnLvl], Account.packMemberSize[Account.PackMembersGrowOnLvl], Account.packMemberSize[Account.PackMembersGrowOnLvl]);
	}

	private IEnumerator NoiseLevel()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.5f);
			if (IsHidden())
			{
				if (OnStealthChanged != null)
				{
					// While hidden, dashing or moving faster than the NPC hearing threshold
					// reports Visible, and anything slower reports Hidden. Outside those
					// conditions, NoStealth is sent every 0.5 s.
					OnStealthChanged(isDashLocked || currentSpeed > NpcEars.hearSpeedThreshold
						? StealthState.Visible
						: StealthState.Hidden);
				}
			}
			else
			{
				if (OnStealthChanged != null)
				{
					OnStealthChanged(StealthState.NoStealth);
				}
			}
		}
	}
	private bool isNearWater;

	private EatDrinkState eatDrinkState;
	
	private bool IsHidden()
	{
		// The player counts as hidden when the spawned target NPC exists, is closer than
		// NpcAI.ESCAPE_DISTANCE, and is both idle and alive.
		return npcSpawnController.targetNpc != null && Vector3.Distance(cachedTransform.position, npcSpawnController.targetNpc.transform.position) < NpcAI.ESCAPE_DISTANCE &&
		       npcSpawnController.targetNpc.GetComponent<NpcAI>().IsIdle() &&
			   npcSpawnController.targetNpc.GetComponent<NpcAI>().IsAlive();
	}

	private IEnumerator ShowAds(float delay)
	{
		yield return new WaitForSeconds(delay);
		// Retries every 5 s until ShowAds returns true, then ends the coroutine.
		while (true)
		{
			Debug.Log("*** Calling show ads ***");
			if (AdsController.ShowAds(true))
			{
				Debug.Log("SHOWN");
				break;
			}
			yield return new WaitForSeconds(5);
		}
	}

	private void ScheduleNotification()
	{
		var id = 1488;
		// Cancelling the same id first leaves only one pending notification. The subtitle key
		// depends on whether max level is reached.
		Prime31.EtceteraAndroid.cancelNotification(id);
		Prime31.EtceteraAndroid.scheduleNotification(Account.notificationDelay, I18n.GetString("ui.notification_title"), I18n.GetString(Account.Level < Account.MAX_LEVEL ? "ui.notification_subtitle_no_max_lvl": "ui.notification_subtitle_max_lvl"), "", "", id);
	}

	protected override bool IsCrit()
	{
		// Hidden attacks always crit. Otherwise the crit chance is Account.CritsOnLvl percent of
		// the 0-99 roll.
		return IsHidden() || UnityEngine.Random.Range(0, 100) < Account.CritsOnLvl;
	}

	private EatDrinkState EatDrinkStateProp
	{
		get
		{
			return eatDrinkState;
		}
		set
		{
			eatDrinkState = value;
			// Raises OnEatDrinkStateChanged on every set, even when the value is unchanged.
			OnEatDrinkStateChanged(value);
		}
	}

	private void EatDrink()
	{
		if (IsInputEnabled)
		{
			// Locks input for 3 s while the eat animation plays for 1 s.
			IsInputEnabled = false;
			StartCoroutine(Actions.SetBool(anim, hash.eat, true, 0f));
			StartCoroutine(Actions.SetBool(anim, hash.eat, false, 1f));
			StartCoroutine(Actions.DelayCall(() => { IsInputEnabled = true; }, 3f));
			// The heal amount is fixed at press time. With HpMax 200 it is 40, and at 180 HP Clamp
			// cuts it to 20 when it lands 3 s later.
			int HP_RESTORE = (int) (HpMax*0.2f);
			StartCoroutine(Actions.DelayCall(() =>
			{
				if (IsAlive())
				{
					var hpDiff = Mathf.Clamp(HP_RESTORE, 0, HpMax - HpCurrent);
					var regenColor = Color.green;
					ShowPopup(string.Format(I18n.GetString("ui.regen_popup"), (int) hpDiff), regenColor, 2, 0);
					HpCurrent += hpDiff;
				}
			}, 3f));
			// Pack members are only sent to eat a target that is already dead.
			if (OnPlayerStartedEat != null && targetToAttack != null && !targetToAttack.GetComponent<ICharacter>().IsAlive())
			{
				OnPlayerStartedEat(targetToAttack);
			}
		}
	}
}
