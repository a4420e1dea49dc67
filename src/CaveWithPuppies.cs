/*
 * Shows the puppies that have not yet joined the pack, and refreshes them on every level change or
 * when UpdateCave is called.
 */
using UnityEngine;
using System;

public class CaveWithPuppies : MonoBehaviour
{
    public GameObject[] puppies;

    private void Start()
    {
        Account.OnLevelChanged += LevelChanged;
        // The argument is ignored, so 0 just forces an initial refresh.
        LevelChanged(0);
    }

    private void OnDestroy()
    {
        Account.OnLevelChanged -= LevelChanged;
    }

    public static void UpdateCave()
    {
        GameObject.Find("Cave-Rock").GetComponent<CaveWithPuppies>().LevelChanged(0);
    }

    private void LevelChanged(int value)
    {
        foreach (var item in puppies)
        {
            item.SetActive(false);
        }
        // With 4 puppies at level 11, two pack members are taken away, so only puppies[0] and
        // puppies[1] are shown. If the count reaches the array length, none are shown.
        for (int i = 0; i < puppies.Length - Account.PackMembersOnLvl; i++)
        {
            puppies[i].SetActive(true);
            // Advancing each animator by a random 0–3 s keeps the visible puppies out of sync.
            puppies[i].GetComponent<Animator>().Update(UnityEngine.Random.Range(.0f, 3.0f));
        }
    }
}
