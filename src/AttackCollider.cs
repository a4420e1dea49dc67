using UnityEngine;

public class AttackCollider : MonoBehaviour
{
    private ICharacter player;

    void Start()
    {
        // Expects to sit on a child of an object that has an ICharacter.
        player = transform.parent.GetComponent<ICharacter>();
    }

    void OnTriggerStay(Collider other)
    {
        // Player characters hit objects tagged "NPC"; everything else hits "Player".
        if (other.tag == (player.isPlayer ? Tags.NPC : Tags.Player))
        {
            // A living target enables attack; a dead one enables eating.
            bool targetIsAlive = other.gameObject.GetComponent<ICharacter>().IsAlive();
            player.CanAttack = targetIsAlive;
            player.CanEat = !targetIsAlive;
            player.targetToAttack = other.gameObject;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == (player.isPlayer ? Tags.NPC : Tags.Player))
        {
            // The flags are cleared, but targetToAttack keeps pointing at the last target.
            player.CanAttack = false;
            player.CanEat = false;
        }
    }
}
