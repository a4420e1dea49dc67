/*
 * Dragging rotates the camera by an amount scaled to screen width and pauses its tween. After
 * restorePosDelay seconds without dragging, the tween replays from the start.
 */
using UnityEngine;

public class TouchCamera : MonoBehaviour {

	private float dragSpeed = 0.005f;
	public Transform camera;
	private float restoreTimer = 0;
	public float restorePosDelay = 3.0f;
	public TweenTransform tween;
    void OnDrag(Vector2 delta)
    {
        // At a screen width of 1000 the divisor is 5, so a 10-pixel drag turns the camera 2
        // degrees.
        Vector2 v = delta / (Screen.width * dragSpeed);
        camera.rotation = Quaternion.Euler(camera.rotation.eulerAngles + new Vector3(-v.y , v.x, 0));
		restoreTimer = restorePosDelay;
		tween.enabled = false;
    }
	
	void Update()
	{
		if (restoreTimer > 0) {
			restoreTimer -= Time.deltaTime;
			if(restoreTimer < 0)
			{
				tween.ResetToBeginning();
				tween.PlayForward();
			}
		}
	}
}
