/*
 * Drives a pack companion that follows the player and copies the player's actions.
 * PlayerController events switch aiState: when the player attacks, members fight the same target,
 * and when the player eats a dead target, they eat it too. UpdateAI ticks twice a second and sets
 * targetPosition for the base class to move toward. It falls back to Idle when the target is gone
 * or dead.
 */
using System.Collections;
using UnityEngine;

public class PackMemberAI : NpcAI
{
	private const float attackTime = 10f;
	private bool isEating;
	private float attackTimer;
	private PlayerController playerController;
	public int memberNumber;

	private const float HEIGHT_MAX_DELTA = 10f;
	private PlayerController.HeightDirection heightDirection;
	void Start ()
	{
		// Requires a GameObject named Player. memberNumber must be 1 to 4, because
		// UpdateIdleTargetPosition indexes four-entry arrays with it.
		playerController = GameObject.Find("Player").GetComponent<PlayerController>();
		playerController.OnPlayerAttacked += OnPlayerAttacked;
		playerController.OnPlayerStartedEat += OnPlayerStartedEat;
		UpdateIdleTargetPosition();

		base.Start();
		// Assigned after base.Start so that Idle is the state in place when the AI loop begins.
		aiState = AiState.Idle;
	}

	private void OnPlayerStartedEat(GameObject target)
	{
		targetToAttack = target;
		aiState = AiState.Eat;
	}

	private void OnPlayerAttacked(GameObject target)
	{
		targetToAttack = target;
		aiState = AiState.Attack;
		attackTimer = attackTime;
	}

	public void SetIdleState()
	{
		targetToAttack = null;
		aiState = AiState.Idle;
	}

	protected override IEnumerator UpdateAI()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.5f);
			if (!IsAlive())
			{
				continue;
			}
			targetPosition.y = cachedTransform.position.y;

			switch (aiState)
			{
				case AiState.Idle:
					if (Vector3.Distance(cachedTransform.position, playerController.transform.position) > STOP_DISTANCE)
					{
						UpdateIdleTargetPosition();
						continue;
					}
					continue;
				case AiState.Attack:
					if (targetToAttack != null)
					{
						if (targetToAttack.GetComponent<ICharacter>().IsAlive())
						{
							// Member 1 takes a spot 0.5 units to the target's right and every
							// other member 0.5 units to its left, each one unit in front.
							targetPosition = targetToAttack.transform.position +
											 targetToAttack.transform.right*(0.5f*(memberNumber == 1 ? 1:-1)) + targetToAttack.transform.forward;
						}
						else
						{
							targetToAttack = null;
							aiState = AiState.Idle;
							continue;
						}
						// isAttackLocked stays set for the whole Attack coroutine, so only one
						// swing runs at a time.
						if (!isAttackLocked &&
							Vector3.Distance(cachedTransform.position, targetToAttack.transform.position) <
							STOP_DISTANCE*2)
						{
							StartCoroutine(Attack());
						}
						continue;
					}
					aiState = AiState.Idle;
					continue;
				case AiState.Eat:
					if (targetToAttack != null)
					{
						targetPosition = targetToAttack.transform.position;
						if (Vector3.Distance(cachedTransform.position, targetToAttack.transform.position) <
							STOP_DISTANCE*2 && !isEating)
						{
							// Stopping in place and clearing the target keeps later ticks from
							// restarting the meal. The delayed call returns the member to Idle
							// after 3 s.
							targetPosition = cachedTransform.position;
							isEating = true;
							targetToAttack = null;
							StartCoroutine(Actions.SetBool(anim, hash.eat, true, 0f));
							StartCoroutine(Actions.SetBool(anim, hash.eat, false, 1f));
							StartCoroutine(Actions.DelayCall(() =>
							{
								isEating = false;
								aiState = AiState.Idle;
							}, 3f));
						}
						continue;
					}
					aiState = AiState.Idle;
					continue;
			}
		}
	}

	private void UpdateIdleTargetPosition()
	{
		// Slots around the player, all one unit forward: member 1 sits 3.5 units right and member
		// 2 sits 3.5 units left. Members 3 and 4 sit 7 units right and left, one unit further
		// forward.
		var directionX = new[] {1, -1, 2, -2};
		var directionZ = new[] {0, 0, 1, 1};
		targetPosition = playerController.cachedTransform.position + playerController.cachedTransform.forward +
		                 playerController.cachedTransform.right*directionX[memberNumber - 1]*3.5f +
		                 playerController.cachedTransform.forward*directionZ[memberNumber - 1];
	}

	protected override IEnumerator Attack()
	{
		isAttackLocked = true;
		anim.SetBool(hash.attack, true);

		// Each wait is 0.3 or 0.6 s because the int Range returns 1 or 2. A swing therefore lasts
		// 1.6 to 2.2 s, including the 1 s lock at the end.
		yield return new WaitForSeconds(0.3f * UnityEngine.Random.Range(1,3));
		EffectsManager.Slash(cachedTransform.position + cachedTransform.forward, cachedTransform.rotation);

		yield return new WaitForSeconds(0.3f * UnityEngine.Random.Range(1,3));

		anim.SetBool(hash.attack, false);
		// A member killed mid-swing does no damage and plays no hit sound.
		if (IsAlive())
		{
			HitTarget();
			AudioSource.PlayClipAtPoint(SoundController.Instance().hitSounds[UnityEngine.Random.Range(0, SoundController.Instance().hitSounds.Length)], cachedTransform.position);
		}

		yield return new WaitForSeconds(1f);
		isAttackLocked = false;
	}

	void FixedUpdate ()
	{
		base.FixedUpdate();
	}
}
