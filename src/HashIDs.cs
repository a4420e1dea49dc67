/*
 * Caches animator parameter hashes so callers can drive animators by int id, for example through
 * the Actions helpers.
 */
using UnityEngine;

public class HashIDs : MonoBehaviour
{
    public int deadBool;
    public int speedFloat;
    public int attack;
    public int attack2;
    public int eat;
    public int isGrounded;

    void Awake()
    {
        // The fields stay 0 until Awake runs, so they should not be read earlier.
        deadBool = Animator.StringToHash("Dead");
        speedFloat = Animator.StringToHash("Speed");
        attack = Animator.StringToHash("Attack");
        attack2 = Animator.StringToHash("Attack2");
        eat = Animator.StringToHash("Eat");
        isGrounded = Animator.StringToHash("IsGrounded");
    }

    public static HashIDs Instance()
    {
        // Searches by tag on every call; the GameController-tagged object must carry this
        // component.
        return GameObject.FindWithTag(Tags.GameController).GetComponent<HashIDs>();
    }
}
