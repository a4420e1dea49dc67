// Stand-in for NGUI's widgets, root, button colour and camera: plain state the game sets and the screen shows.
using System.Globalization;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public float alpha = 1;
	public int width, height;
	public Vector2 localSize { get { return new Vector2(width, height); } }
	public void SetDimensions(int w, int h) { width = w; height = h; }
	// What the widget shows, then where it stands and turns on the screen and its alpha, when not the defaults.
	protected string With(string s)
	{
		var z = (int)System.Math.Round(transform.rotation.eulerAngles.z) % 360;
		var p = (Vector2)transform.localPosition;
		s = (s == null ? "" : s + " ") + (p.magnitude > 0.05f ? "at " + p + " " : "") + (z != 0 ? "turned " + (z > 180 ? z - 360 : z) + " " : "")
			+ (alpha != 1 ? "alpha " + alpha.ToString(CultureInfo.InvariantCulture) : "");
		return s == "" ? null : s.TrimEnd();
	}
	internal override string Shows() { return With(null); }
}

public class UILabel : UIWidget
{
	public string text = "";
	public Font trueTypeFont;
	internal override string Shows() { return With("\"" + text + "\"" + (trueTypeFont != null ? " font " + trueTypeFont.name : "")); }
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
	internal override string Shows() { return With(mainTexture != null ? "texture " + mainTexture.name : null); }
}

public class UIProgressBar : MonoBehaviour
{
	public float value;
	internal override string Shows() { return "value " + value.ToString("0.00", CultureInfo.InvariantCulture); }
}

public class UIRoot : MonoBehaviour
{
	public int minimumHeight;
}

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }
	public State state;
	internal override string Shows() { return state == State.Normal ? null : "[" + state + "]"; }
}

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch { public Vector2 pos; }
	public static int currentTouchID;
	public static MouseOrTouch currentTouch = new MouseOrTouch();
}
