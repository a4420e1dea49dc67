/*
 * A trigger on a child object sets the parent NPC's hearing flag while the living player moves
 * faster than a shared threshold. It clears the flag two seconds after the player slows down or
 * leaves.
 */
using UnityEngine;

public class NpcEars : MonoBehaviour {

		public static float hearSpeedThreshold = 0.7f;

		private NpcAI ai;

		private PlayerController player;

		void Start() {
				ai = transform.parent.GetComponent<NpcAI>();
				player = GameObject.FindWithTag(Tags.Player).GetComponent<PlayerController>();
		}

		void OnTriggerStay(Collider other) {
				if (other.tag == Tags.Player) {
						bool canHear = player.currentSpeed > hearSpeedThreshold && other.gameObject.GetComponent<ICharacter>().IsAlive();
						if (canHear) {
								ai.IsHearEnemy = true;
								// Cancels pending clear delays, so a player heard again within two
								// seconds stays heard.
								StopAllCoroutines();
						} else {
								CantHear();
						}
				}
		}

		void OnTriggerExit(Collider other) {
				if (other.tag == Tags.Player) {
						CantHear();
				}
		}

		private void CantHear() {
				StartCoroutine(Actions.DelayCall(() => {
						ai.IsHearEnemy = false;
				}, 2f));
		}

}
