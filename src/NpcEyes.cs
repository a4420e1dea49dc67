/*
 * A trigger on a child object sets the parent NPC's sight flag when a living player enters, and
 * clears it when the player leaves.
 */
using UnityEngine;

public class NpcEyes : MonoBehaviour {

		private NpcAI ai;

		void Start() {           
				ai = transform.parent.GetComponent<NpcAI>();
		}

		void OnTriggerEnter(Collider other) {
				if (other.tag == Tags.Player && other.gameObject.GetComponent<ICharacter>().IsAlive()) {
						ai.IsSeeEnemy = true;
				}
		}

		void OnTriggerExit(Collider other) {
				if (other.tag == Tags.Player) {
						ai.IsSeeEnemy = false;
				}
		}

}
