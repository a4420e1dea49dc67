/*
 * Skill entry drawn fully opaque when unlocked and at 40% alpha when locked.
 */
using UnityEngine;

public class SkillsScreenItem : MonoBehaviour {

    public int UnlockLvl;

    public void SetUnlocked(bool value)
    {
        UIWidget widget = GetComponent<UIWidget>();
        widget.alpha = value ? 1f : 0.4f;
    }
}
