// Stand-in for NGUI's tweens: move, turn or colour their object over duration (unscaled time) once played.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1;
	float factor;
	bool forward = true;
	/// <summary>
	/// Unlike NGUI, where an enabled tween plays from its Start, a tween here stays idle until
	/// PlayForward or PlayReverse.
	/// </summary>
	public UITweener() { enabled = false; }
	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }
	protected virtual void Play(bool f) { forward = f; enabled = true; }
	public void ResetToBeginning() { factor = forward ? 0 : 1; }
	protected abstract void Sample(float f);
	void Update()
	{
		float d = duration > 0 ? Time.unscaledDeltaTime / duration : 1;
		factor = Mathf.Clamp01(factor + (forward ? d : -d));
		Sample(factor);
		if (factor == (forward ? 1 : 0)) enabled = false;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	protected override void Sample(float f) { transform.localPosition = Vector3.Lerp(from, to, f); }
}

public class TweenRotation : UITweener
{
	public Vector3 from, to;
	protected override void Sample(float f) { transform.localRotation = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), f); }
}

public class TweenTransform : UITweener
{
	public Transform from, to;
	Vector3 pos;
	Quaternion rot;
	protected override void Play(bool f)
	{
		var t = from != null ? from : transform;
		pos = t.position;
		rot = t.rotation;
		base.Play(f);
	}
	protected override void Sample(float f)
	{
		if (to == null) return;
		transform.position = Vector3.Lerp(pos, to.position, f);
		transform.rotation = Quaternion.Slerp(rot, to.rotation, f);
	}
}

public class TweenColor : UITweener
{
	public Color from, to;
	protected override void Sample(float f) { GetComponent<Light>().color = Color.Lerp(from, to, f); }
}
