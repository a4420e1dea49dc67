/*
 * Holds the health, damage and feedback logic shared by the player and NPCs. Damage flows from the
 * attacker's HitTarget into the target's AddDamage. AddDamage scales critical hits, lowers
 * HpCurrent (which raises OnHpChanged), calls Die at zero and shows a floating popup through
 * ShowPopup. Subclasses must set anim and hash before IsGrounded or Die is used. They may override
 * the stat properties and IsCrit to scale the values.
 */
using System;
using System.Collections;
using UnityEngine;

public class ICharacter : MonoBehaviour
{
	/// <summary>
	/// Critical hits deal four times the rolled damage, so a roll of 12.5 becomes 50.
	/// </summary>
	private const int CRIT_MULTIPLIER = 4;
	public float JUMP_FORCE = 15f;
	protected const int MAX_HEIGHT = 55;
	protected const float CAN_JUMP = 1f;

	public event Action<float> OnHpChanged;
	protected HashIDs hash;
	protected Animator anim;

	private float hpCurrent;
	public bool isPlayer;
	public GameObject targetToAttack;
	public float crit;
	public float attackMin;
	public float attackMax;

	public float hpMax;
	public float hpRegen;
	public float currentSpeed, speed, rotationSpeed;

	public float HpCurrent
	{
		get
		{
			return hpCurrent;
		}
		set
		{
			// Every assignment raises OnHpChanged. A lethal hit in AddDamage therefore fires it
			// twice: at 5 HP, a 10-point hit sends -5 and then 0.
			hpCurrent = value;
			if (OnHpChanged != null)
			{
				OnHpChanged(hpCurrent);
			}
		}
	}

	public virtual float HpMax { get { return hpMax; } }
	public virtual float AttackMin { get { return attackMin; } }
	public virtual float AttackMax { get { return attackMax; } }
	public virtual float Speed { get { return speed; } }
	public virtual bool CanAttack { get; set; }
	public virtual bool CanEat { get; set; }
	public bool IsSeeEnemy { get; set; }
	public bool IsHearEnemy { get; set; }

	private bool isGrounded;
	protected bool IsGrounded
	{
		get
		{
			return isGrounded;
		}
		set
		{
			isGrounded = value;
			anim.SetBool(hash.isGrounded, value);
		}
	}

	public bool IsAlive()
	{
		return HpCurrent > 0;
	}

	public virtual void Die()
	{
		EffectsManager.Blood(transform.position + Vector3.up, transform);
		GetComponent<Rigidbody>().useGravity = true;
		anim.SetBool(hash.deadBool, true);
	}

	protected virtual bool IsCrit()
	{
		// The int overload of Random.Range returns 0 to 99, so crit is a percent chance: crit 25
		// succeeds on 25 of 100 rolls.
		return UnityEngine.Random.Range(0, 100) < crit;
	}

	public virtual void AddDamage(float damage, GameObject sender, bool isCritical)
	{
		// A dead character ignores further hits, so Die runs once per death even if more damage
		// arrives.
		if (!IsAlive())
			return;
		damage = isCritical ? damage*CRIT_MULTIPLIER : damage;
		HpCurrent -= damage;
		if (HpCurrent <= 0)
		{
			HpCurrent = 0;
			Die();
		}


		//show popup
		Color popupColor = new Color();

		// Hits on NPCs use blue-violet tones and hits on the player use red tones, with a stronger
		// hue for crits. The popup shows the damage truncated to an int.
		if (!isPlayer)
			popupColor = isCritical ? new Color(170f/255, 0, 1f) : new Color(170f/255, 170f/255, 1f);
		else
			popupColor = isCritical ? new Color(1f, 0, 0) : new Color(1f, 170f/255, 170f/255);
		ShowPopup(
			isCritical
				? string.Format(I18n.GetString("ui.crit_hit"), CRIT_MULTIPLIER, (int) damage)
				: string.Format(I18n.GetString("ui.damage_popup"), (int) damage),
			popupColor, 2f);

		if (isCritical)
		{
			EffectsManager.Blood(transform.position + Vector3.up, transform);
			EffectsManager.Blood(transform.position + Vector3.up, transform);
		}
	}

	public void HitTarget()
	{
		if (targetToAttack == null)
			return;
		var damage = UnityEngine.Random.Range(AttackMin, AttackMax);
		var targetIcharacter = targetToAttack.GetComponent<ICharacter>();
		targetIcharacter.AddDamage(damage, gameObject, IsCrit());
	}

	protected void ShowPopup(string text, Color color, float destroyTime = 2, float yOffset = 2)
	{
		// Clones the child named Popup and places it 9 units in front of the main camera, raised
		// by yOffset. The text is therefore in view wherever the character stands, and it is
		// destroyed after destroyTime seconds.
		var popup = Instantiate(transform.Find("Popup").gameObject);
		var cameraTransform = Camera.main.transform;
		popup.transform.position = cameraTransform.position + cameraTransform.forward * 9 + cameraTransform.up * yOffset;
		var popupTextMesh = popup.GetComponent<TextMesh>();
		popupTextMesh.text = text;
		popupTextMesh.color = color;
		Destroy(popup, destroyTime);
	}

	protected IEnumerator UpdateWalkSound()
	{
		while (true)
		{
			// The step interval shrinks with speed: 0.5 s when still and 0.15 s at speed 1. A
			// sound plays only while moving and when ground lies within 1 unit below a point 2
			// units ahead.
			var delayTime = (0.5f - 0.35f * currentSpeed);
			yield return new WaitForSeconds(delayTime);
			if (currentSpeed > 0 && Physics.Raycast(transform.forward * 2 + transform.position + Vector3.up, -Vector3.up, 1f))
			{
				AudioSource.PlayClipAtPoint(SoundController.Instance().stepSounds[UnityEngine.Random.Range(0, SoundController.Instance().stepSounds.Length)], transform.position);
			}
		}
	}
}
