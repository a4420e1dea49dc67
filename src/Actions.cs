/*
 * Static coroutine helpers that callers start with StartCoroutine on some MonoBehaviour: one-frame
 * animator pulses and delayed actions.
 */
using UnityEngine;
using System.Collections;
using System;

public class Actions : MonoBehaviour
{
	public static IEnumerator AnimateOnce(Animator anim, int animId)
	{
		// Holding the bool for one frame lets the animator see it as a trigger; it is then cleared
		// so the animation does not repeat.
		anim.SetBool(animId, true);
		yield return new WaitForEndOfFrame();
		anim.SetBool(animId, false);
	}

	public static IEnumerator AnimateOnce(Animator anim, int animId, float delay)
	{
		yield return new WaitForSeconds(delay);
		anim.SetBool(animId, true);
		yield return new WaitForEndOfFrame();
		anim.SetBool(animId, false);
	}

	public static IEnumerator AnimateOnceFloat(Animator anim, int animId, float value)
	{
        anim.SetFloat(animId, value);
        yield return new WaitForEndOfFrame();
		// The float is reset to 0 after one frame rather than to its earlier value.
		anim.SetFloat(animId, 0);
	}

	public static IEnumerator SetBool(Animator anim, int animId, bool value, float delay)
	{
		yield return new WaitForSeconds(delay);
		anim.SetBool(animId, value);
	}

	public static IEnumerator DelayCall(Action action, float delay)
	{
		yield return new WaitForSeconds(delay);
		action();
	}
	public static IEnumerator DelayCall<T>(Action<T> action, T value, float delay)
	{
		yield return new WaitForSeconds(delay);
		action(value);
	}
}
