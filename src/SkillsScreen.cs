/*
 * Skills panel that marks items unlocked by account level, applied on Start and on every level
 * change until the panel is destroyed.
 */
using UnityEngine;

public class SkillsScreen : MonoBehaviour {

    public SkillsScreenItem[] items;

    // Use this for initialization
    void Start () {
        Account.OnLevelChanged += OnLevelChanged;
        OnLevelChanged(Account.Level);

    }

    void OnDestroy()
    {
        Account.OnLevelChanged -= OnLevelChanged;
    }

    void OnLevelChanged(int value)
    {
        foreach(SkillsScreenItem item in items)
        {
            // For example, level 5 unlocks UnlockLvl 5 but not 6.
            item.SetUnlocked(item.UnlockLvl <= value);
        }
    }

    void CloseButton()
    {
        gameObject.SetActive(false);
    }
}
