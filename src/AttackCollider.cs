/*
 * Sits on a child trigger collider and reports to the parent character whether an opposing
 * character is in reach, and whether to attack it or eat it.
 */
using UnityEngine;

public class AttackCollider : MonoBehaviour
{
    private ICharacter character;

    void Start()
    {
        character = transform.parent.GetComponent<ICharacter>();
    }

    void OnTriggerStay(Collider other)
    {
        // Players look for NPC-tagged colliders and NPCs look for the player, so allies never
        // count as targets.
        if (other.tag == (character.isPlayer ? Tags.NPC : Tags.Player))
        {
            bool targetIsAlive = other.gameObject.GetComponent<ICharacter>().IsAlive();
            // A living target allows an attack and a dead one allows eating; the two flags are
            // always opposite while a target stays inside.
            character.CanAttack = targetIsAlive;
            character.CanEat = !targetIsAlive;
            character.targetToAttack = other.gameObject;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == (character.isPlayer ? Tags.NPC : Tags.Player))
        {
            // targetToAttack is kept after exit; only the permission flags are cleared.
            character.CanAttack = false;
            character.CanEat = false;
        }
    }
}
