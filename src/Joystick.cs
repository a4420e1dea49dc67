/*
 * Floating on-screen stick: a press moves both the background and the knob to the touch point, and
 * dragging moves the knob up to maxDist away. Only the touch that began the press is followed.
 */
using UnityEngine;

public class Joystick : MonoBehaviour
{
	private const int NO_TOUCH = -1;

	private int touchIndex = NO_TOUCH;
	private bool isPressed;
	private float maxDist;
	private float minHeight;
	private Vector3 initialPos;
	
	public GameObject joystickImage;
	public GameObject joystickBG;
	
	void Awake ()
	{
		minHeight = GameObject.Find("UI Root").GetComponent<UIRoot>().minimumHeight;
		joystickImage = GameObject.Find("joystickImage");
		joystickBG = GameObject.Find("joystickBG");
		// Screen.height/7 is integer division; a height of 1080 with minimumHeight 720 gives
		// 154*0.667 ≈ 102.7 UI units.
		maxDist = Screen.height/7*(minHeight/Screen.height);
		joystickBG.GetComponent<UITexture>().SetDimensions((int)(maxDist*0.75f), (int)(maxDist*0.75f));
	}
	
	void OnDrag (Vector2 delta)
	{
		if (touchIndex != NO_TOUCH && touchIndex != UICamera.currentTouchID)
			return;
		if (isPressed)
		{
			joystickImage.transform.localPosition = initialPos - Vector3.ClampMagnitude( initialPos - ((new Vector3(UICamera.currentTouch.pos.x, UICamera.currentTouch.pos.y) - new Vector3(Screen.width*0.5f,Screen.height*0.5f)) *(minHeight/Screen.height)),maxDist);
		}
	}
	
	void OnPress (bool value)
	{
		if (touchIndex != NO_TOUCH && touchIndex != UICamera.currentTouchID)
			return;
		isPressed = value;
		if (value == true)
		{
			touchIndex = UICamera.currentTouchID;
			var bg = joystickBG.transform; 
			// Converts pixels into UI units measured from the screen centre.
			initialPos = (UICamera.currentTouch.pos - new Vector2(Screen.width*0.5f,Screen.height*0.5f))*(minHeight/Screen.height);
			joystickImage.transform.localPosition = bg.localPosition = initialPos;
		}
		else
		{
			touchIndex = NO_TOUCH;
			joystickImage.transform.localPosition = initialPos;
		}
	}
	
	public Vector2 GetDirection()
	{
		if (!isPressed)
			return Vector2.zero;
		// Divides the knob-to-press-point offset by maxDist, so the length is at most 1.
		return Vector2.ClampMagnitude((Vector2)(initialPos - joystickImage.transform.localPosition),maxDist) / maxDist;
	}
	
	public void Reset()
	{
		isPressed = false;
		touchIndex = NO_TOUCH;
		joystickImage.transform.localPosition = initialPos;
	}
}
