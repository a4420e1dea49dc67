/*
 * Types a message into this object's TextMesh one letter every 0.1 seconds, or all at once, and
 * can clear it after a delay. Two scene objects are reached through the static finders.
 */
using UnityEngine;
using System.Collections;

public class NotificationLabel : MonoBehaviour {

	private TextMesh label;
	/// <summary>
	/// True while a Type coroutine runs; low-priority requests are dropped while it is set.
	/// </summary>
	private bool isBusy = false;

	public static NotificationLabel GetLabel1() {
		return GameObject.Find("NotificationLabel").GetComponent<NotificationLabel>();
	}

	public static NotificationLabel GetLabel2() {
		return GameObject.Find("NotificationLabel2").GetComponent<NotificationLabel>();
	}
	
	void Start() {
		label = GetComponent<TextMesh>();
	}

	public void SetText(string text, float autoClearDelay = 0f, bool isHighPriority = true) {
		if (isHighPriority || !isBusy) {
			label.text = string.Empty;
			// Stops an earlier message mid-typing so that two coroutines never append to the same
			// text.
			StopAllCoroutines();
			StartCoroutine(Type(text, autoClearDelay));
		}
	}

	public void SetTextFast(string text, float autoClearDelay = 0f, bool isHighPriority = true) {
		if (isHighPriority || !isBusy) {
			label.text = string.Empty;
			StopAllCoroutines();
			StartCoroutine(Type(text, autoClearDelay, true));
		}
	}

	IEnumerator Type(string text, float autoClearDelay = 0f, bool fast = false) {
		isBusy = true;
		if (fast) {
			label.text = text;
		} else {
			foreach (char letter in text) {
				label.text += letter;
				yield return new WaitForSeconds(0.1f);
			}
		}
		// The default delay of 0 leaves the text shown; a delay of 2 clears it two seconds after
		// typing ends.
		if (autoClearDelay > 0f) {
			yield return new WaitForSeconds(autoClearDelay);
			label.text = string.Empty;
		}
		isBusy = false;
	}

}
