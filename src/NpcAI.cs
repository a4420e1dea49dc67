/*
 * Drives an NPC by splitting decisions from movement: a coroutine picks a state every half second
 * and sets targetPosition, while FixedUpdate steers the rigidbody toward that target on each
 * physics step. The state depends on the IsSeeEnemy and IsHearEnemy flags, which the eye and ear
 * triggers set, and on attackPattern. Attacks run as a locked coroutine that animates, spawns a
 * slash effect and then hits the target. On death the NPC grants experience and is removed after a
 * delay.
 */
using UnityEngine;
using System.Collections;
using System;


public class NpcAI : ICharacter {

		protected enum AiState {
				Idle,
				Attack,
				Escape,
				Eat
		}

		public enum AttackPattern {
				Escape,
				AttackOrEscape,
				Attack
		}

		/// <summary>
		/// Seconds between AI decisions, and also the step added to attackEscapeTime on each tick.
		/// </summary>
		private float UPDATE_AI_DELAY = 0.5f;

		public static float ESCAPE_DISTANCE = 30f;

		/// <summary>
		/// Arrival radius for targetPosition: FixedUpdate slows inside it and stops within half of
		/// it, and attacks start within twice it.
		/// </summary>
		public float STOP_DISTANCE = 2f;

		/// <summary>
		/// Seconds spent in the current Attack or Escape choice under AttackOrEscape; past 10 the
		/// choice is rerolled.
		/// </summary>
		private float attackEscapeTime;

		public AttackPattern attackPattern;

		public bool isFlying = false;

		public int MIN_EXP;

		public int MAX_EXP;

		protected AiState aiState;

		protected Transform playerTransform;

		protected Vector3 targetPosition;

		protected Rigidbody cachedRigidbody;

		protected Transform cachedTransform;

		/// <summary>
		/// Counts AI ticks, not seconds, of standing still before a new wander point is picked; 12
		/// to 29 ticks is about 6 to 15 seconds.
		/// </summary>
		protected float idleDelay = 0f;

		/// <summary>
		/// Held for the whole Attack coroutine so that only one attack runs at a time.
		/// </summary>
		protected bool isAttackLocked;

		protected void Start() {
				HpCurrent = HpMax;
				playerTransform = GameObject.FindWithTag(Tags.Player).transform;
				cachedRigidbody = GetComponent<Rigidbody>();
				cachedTransform = transform;
				anim = GetComponentInChildren<Animator>();
				hash = HashIDs.Instance();
				aiState = AiState.Idle;
				targetPosition = cachedTransform.position;
				StartCoroutine(UpdateAI());
				StartCoroutine(UpdateWalkSound());
		}

		protected virtual IEnumerator UpdateAI() {
				while (true) {
						yield return new WaitForSeconds(UPDATE_AI_DELAY);
						if (IsAlive()) {				
								SelectState();
								// Matching the target's height to the NPC keeps the idle distance
								// checks horizontal; targets set below may carry the player's
								// height.
								targetPosition.y = cachedTransform.position.y;
								switch(aiState) {
										case AiState.Idle:
												if (Vector3.Distance(cachedTransform.position, targetPosition) < STOP_DISTANCE) { 
														if (idleDelay <= 0f) {
																// Each axis gets a random sign and a 5 to 19 unit
																// offset, so the new point lies at least 5 units
																// away on both axes.
																int zDir = UnityEngine.Random.Range(0, 2) < 1 ? -1 : 1;
																int xDir = UnityEngine.Random.Range(0, 2) < 1 ? -1 : 1;
																targetPosition = cachedTransform.position + new Vector3(UnityEngine.Random.Range(5, 20) * zDir, 0, UnityEngine.Random.Range(5, 20) * xDir);
																idleDelay = UnityEngine.Random.Range(12, 30);
														} else {
																// Pinning the target to the current position keeps
																// the NPC still while idleDelay counts down.
																targetPosition = cachedTransform.position;
																idleDelay--;
														}
												}
												break;
										case AiState.Attack:						
												targetPosition = playerTransform.position;
												// Needs targetToAttack to be set and closer than
												// twice STOP_DISTANCE, which is under 4 units with
												// the default of 2.
												if (!isAttackLocked && targetToAttack != null && Vector3.Distance(cachedTransform.position, targetToAttack.transform.position) < STOP_DISTANCE * 2) {
														StartCoroutine(Attack());
												}
												break;
										case AiState.Escape:
												if (Vector3.Distance(cachedTransform.position, targetPosition) < STOP_DISTANCE) {
														// Picks a point 30 to 39 units ahead of the player
														// and up to about 20 to either side; a new point is
														// chosen only after the last one is reached.
														targetPosition = playerTransform.position + playerTransform.forward * UnityEngine.Random.Range(30, 40) + playerTransform.right * UnityEngine.Random.Range(-20, 20);
												}
												break;
								}
						}
				}

		}

		/// <summary>
		/// Only a sensed enemy moves the NPC out of Idle. Without one, the NPC returns to Idle only
		/// when it is farther than ESCAPE_DISTANCE from the player, so it keeps chasing or fleeing
		/// until then.
		/// </summary>
		protected virtual void SelectState() {
				if (IsHearEnemy || IsSeeEnemy) {
						switch (attackPattern) {
								case AttackPattern.Escape:
										aiState = AiState.Escape;
										break;
								case AttackPattern.AttackOrEscape:
										if (aiState == AiState.Idle) {
												aiState = UnityEngine.Random.Range(0, 2) < 1 ? AiState.Escape : AiState.Attack;						
												attackEscapeTime = 0f;
										} else {
												// With the 0.5 second tick, 21 ticks push the timer
												// past 10 and reroll Attack or Escape, which may
												// pick the same state again.
												attackEscapeTime += UPDATE_AI_DELAY;
												if (attackEscapeTime > 10f) {							
														aiState = UnityEngine.Random.Range(0, 2) < 1 ? AiState.Escape : AiState.Attack;
														attackEscapeTime = 0f;
												}
										}
										break;
								case AttackPattern.Attack:
										aiState = AiState.Attack;
										break;			
						}
				} else {
						if (Vector3.Distance(cachedTransform.position, playerTransform.position) > ESCAPE_DISTANCE) {
								aiState = AiState.Idle;
						}
				}
		}

		/// <summary>
		/// Speed is full beyond STOP_DISTANCE, a fifth between half and full STOP_DISTANCE, and
		/// zero inside half, eased by a 0.25 lerp on each step.
		/// </summary>
		protected void FixedUpdate() {
				if (!IsAlive()) {
						return;
				}
				// Halves any upward velocity above 3 on each step, damping upward launches.
				if (cachedRigidbody.velocity.y > 3) {
						cachedRigidbody.velocity = new Vector3(cachedRigidbody.velocity.x, cachedRigidbody.velocity.y / 2, cachedRigidbody.velocity.z);
				}
				Vector3 direction = Vector3.zero;
				float currentSpeed = 0f;
				if (Vector3.Distance(cachedTransform.position, targetPosition) > STOP_DISTANCE) {
						Vector2 movement2D = Vector2.zero;		
						direction = (targetPosition - cachedTransform.position).normalized;				
						movement2D = new Vector2(direction.x, direction.z);
						currentSpeed = movement2D.magnitude;
				} else if (Vector3.Distance(cachedTransform.position, targetPosition) > STOP_DISTANCE * 0.5f) {
						Vector2 movement2D = Vector2.zero;
						direction = (targetPosition - cachedTransform.position).normalized;				
						movement2D = new Vector2(direction.x, direction.z);
						currentSpeed = movement2D.magnitude * 0.2f;
				}
				this.currentSpeed = Mathf.Lerp(this.currentSpeed, currentSpeed, 0.25f);
				if (Vector3.Distance(cachedTransform.position, targetPosition) > STOP_DISTANCE * 0.5f) {
						direction = targetPosition - cachedTransform.position;
						direction = new Vector3(direction.x, 0, direction.z);
				}
				// Moves along the current facing, not the target direction, and keeps the existing
				// vertical velocity; the rotation below turns that facing toward the target.
				cachedRigidbody.velocity = cachedTransform.forward * this.currentSpeed * Speed + new Vector3(0, cachedRigidbody.velocity.y, 0);
				if (direction != Vector3.zero) {
						cachedRigidbody.rotation = Quaternion.Slerp(cachedRigidbody.rotation, Quaternion.LookRotation(direction), Time.deltaTime * rotationSpeed);
				}
				anim.SetFloat(hash.speedFloat, this.currentSpeed);
				if (isFlying) {
						// A flying NPC counts as grounded when a 1-unit downward ray from just
						// ahead of and above it hits something, and it eases its height toward the
						// target's.
						IsGrounded = Physics.Raycast(cachedTransform.forward * 2f + cachedTransform.position + Vector3.up, -Vector3.up, 1f);
						cachedTransform.position = Vector3.Lerp(cachedTransform.position, new Vector3(cachedTransform.position.x, targetPosition.y, cachedTransform.position.z), 0.1f);
				}
		}

		public override bool CanAttack {
				get {
						return base.CanAttack;
				}
				set {
						base.CanAttack = value;
				}
		}

		/// <summary>
		/// Damage lands one second after the attack starts, and the final wait keeps isAttackLocked
		/// set for two seconds overall.
		/// </summary>
		protected virtual IEnumerator Attack() {
				isAttackLocked = true;
				anim.SetBool(hash.attack, true);
				yield return new WaitForSeconds(0.5f);
				EffectsManager.Slash(cachedTransform.position + cachedTransform.forward, cachedTransform.rotation);
				yield return new WaitForSeconds(0.5f);
				anim.SetBool(hash.attack, false);
				if (IsAlive()) {
						HitTarget();
				}
				// A dead target clears both senses and forces Idle, which stops further attacks on
				// it.
				if (targetToAttack != null && !targetToAttack.GetComponent<ICharacter>().IsAlive()) {
						IsSeeEnemy = false;
						IsHearEnemy = false;
						aiState = AiState.Idle;
				}
				yield return new WaitForSeconds(1f);
				isAttackLocked = false;
		}

		public override void AddDamage(float damage, GameObject sender, bool isCritical) {
				base.AddDamage(damage, sender, isCritical);
				// A hit taken while seeing no one runs one state choice as if the attacker were
				// seen, then clears the flag; the chosen state persists.
				if (!IsSeeEnemy) {
						IsSeeEnemy = true;
						SelectState();
						IsSeeEnemy = false;
				}
		}

		public override void Die() {
				base.Die();
				targetPosition = transform.position;
				// Removing the rigidbody and making the collider a trigger stops physics on the
				// corpse and stops it blocking others.
				Destroy(cachedRigidbody);
				GetComponent<CapsuleCollider>().isTrigger = true;
				// Integer Random.Range excludes MAX_EXP, so the reward runs from MIN_EXP to
				// MAX_EXP minus one.
				Account.Experience += UnityEngine.Random.Range(MIN_EXP, MAX_EXP);
				// After 7 seconds the body is moved 300 units up and destroyed 2 seconds later.
				StartCoroutine(Actions.DelayCall(() => {
						transform.position = transform.position + new Vector3(0f, 300f, 0f);
						Destroy(gameObject, 2f);
				}, 7f));
		}

		public bool IsIdle() {
				return aiState == AiState.Idle;
		}
}
