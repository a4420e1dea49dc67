/*
 * Keeps one target NPC near the player. A coroutine periodically spawns it from a pool filtered by
 * account level, and the pool is rebuilt whenever the level changes. OnTargetSpawned announces
 * each spawn, and PlayerController reads targetNpc for its stealth checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NpcSpawnController : MonoBehaviour
{
	public event Action OnTargetSpawned;
	public float spawnDelayMin;
	public float spawnDelayMax;
	public GameObject[] npcs;
	private List<GameObject> npcsList = new List<GameObject>();

	private PlayerController player;

	public GameObject targetNpc;
	public float maxDistance = 85f;

	void Start ()
	{
		player = GetComponentInChildren<PlayerController>();
		Account.OnLevelChanged += UpdateSpawnList;
		UpdateSpawnList(0);
		StartCoroutine(SpawnTargetNpc());
	}

	void OnDestroy()
	{
		Account.OnLevelChanged -= UpdateSpawnList;
	}

	private void UpdateSpawnList(int obj)
	{
		npcsList.Clear();
		// The tiers overlap: level 7 gets indices 0, 1, 2 and 6; level 12 gets 2, 6, 3, 4 and 7;
		// level 25 gets 3, 4, 7 and 5.
		if (Account.Level < 10)
		{
			npcsList.Add(npcs[0]);
			npcsList.Add(npcs[1]);
		}

		if (Account.Level >= 5 && Account.Level <= 15)
		{
			npcsList.Add(npcs[2]);
			npcsList.Add(npcs[6]);
		}

		if (Account.Level >= 10)
		{
			npcsList.Add(npcs[3]);
			npcsList.Add(npcs[4]);
			npcsList.Add(npcs[7]);
		}

		if (Account.Level > 20)
		{
			npcsList.Add(npcs[5]);
		}
	}

	IEnumerator SpawnTargetNpc()
	{
		while (true)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(spawnDelayMin, spawnDelayMax));
			if (targetNpc != null && Vector3.Distance(player.transform.position, targetNpc.transform.position) > maxDistance)
				Destroy(targetNpc, 1f);
			if (targetNpc == null)
			{
				int xMin = 85;
				int xMax = 565;
				// The NPC spawns 30 to 39 units ahead or behind and up to 20 units sideways, with
				// x and z then clamped into 85..565.
				var sign = UnityEngine.Random.Range(0, 2) > 0 ? -1 : 1;
				var position = transform.position + transform.forward*UnityEngine.Random.Range(30, 40)*sign +
				               transform.right*UnityEngine.Random.Range(-20, 20);
				position.y = 1.5f;

				position = new Vector3(Mathf.Clamp(position.x, xMin, xMax), position.y, Mathf.Clamp(position.z, xMin, xMax));
				targetNpc = Instantiate(npcsList[UnityEngine.Random.Range(0, npcsList.Count)], position,
					Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0));
				if (OnTargetSpawned != null)
				{
					OnTargetSpawned();
				}
			}
		}
	}
}
