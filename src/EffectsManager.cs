/*
 * Spawns particle prefabs loaded from Resources for level-up, slash and blood effects, with a
 * random angle for slashes and blood.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class EffectsManager : MonoBehaviour
{
	public static void LevelUp(Vector3 position, Transform parent)
	{
		// Facing -Vector3.up points the effect downward, and parenting makes it follow the given
		// transform.
		GameObject explosion = Instantiate(Resources.Load("Effects/powerUpD") as GameObject, position, Quaternion.LookRotation(-Vector3.up));
		explosion.transform.parent = parent;
	}

	public static void Slash(Vector3 position, Quaternion rotation)
	{
		// The integer overload gives 10–59 degrees, converted to radians because the particle
		// start rotation is in radians.
		float startRotZ = Random.Range(10, 60);
		GameObject explosion = Instantiate(Resources.Load("Effects/slash") as GameObject, position, rotation);
		explosion.GetComponent<ParticleSystem>().startRotation = startRotZ * Mathf.Deg2Rad;
	}

	public static void Blood(Vector3 position, Transform parent)
	{
		// The random yaw of 0–359 degrees varies the splatter; the slash, by contrast, is not
		// parented.
		float rot = Random.Range(0, 360);
		GameObject explosion = Instantiate(Resources.Load("Effects/blood") as GameObject, position, Quaternion.Euler(new Vector3(0, rot)));
		explosion.transform.parent = parent;
	}
}
