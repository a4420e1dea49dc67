/*
 * Sets a UILabel's text from the localized string for key when the object wakes.
 */
using UnityEngine;


public class LabelI18n : MonoBehaviour {

    public string key;

    private static Font arial;

    void Awake() {
        UILabel label = GetComponent<UILabel>();
        if (label != null) {
            label.text = I18n.GetString(key);
            // For Russian text, the named custom font is swapped for built-in Arial, which is
            // loaded once and shared by all labels.
            if (label.trueTypeFont.name == "Darkwoman" && I18n.IsRussian()) {
                if (arial == null) {
                    arial = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
                }
                label.trueTypeFont = arial;
            }
        }
    }

}
