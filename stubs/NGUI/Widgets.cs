// Stand-in for NGUI's widgets, root, button colour and camera: plain state the game sets and the screen shows.
using System.Globalization;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public float alpha = 1;
	public int width, height;
	public Vector2 localSize => new Vector2(width, height);
	public void SetDimensions(int w, int h) { width = w; height = h; }
	protected string With(string s) => alpha == 1 ? s : (s == null ? "" : s + " ") + "alpha " + alpha.ToString(CultureInfo.InvariantCulture);
	internal override string Shows() => With(null);
}

public class UILabel : UIWidget
{
	public string text = "";
	public Font trueTypeFont;
	internal override string Shows() => With("\"" + text + "\"" + (trueTypeFont != null ? " font " + trueTypeFont.name : ""));
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
	internal override string Shows() => With(mainTexture != null ? "texture " + mainTexture.name : null);
}

public class UIProgressBar : MonoBehaviour
{
	public float value;
	internal override string Shows() => "value " + value.ToString("0.00", CultureInfo.InvariantCulture);
}

public class UIRoot : MonoBehaviour
{
	public int minimumHeight;
}

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }
	public State state;
	internal override string Shows() => state == State.Normal ? null : "[" + state + "]";
}

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch { public Vector2 pos; }
	public static int currentTouchID;
	public static MouseOrTouch currentTouch = new MouseOrTouch();
}
