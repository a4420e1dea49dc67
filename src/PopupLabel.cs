/*
 * While it holds any text, the label rises 5 units per second and turns toward the camera in the
 * horizontal plane.
 */
using UnityEngine;

public class PopupLabel : MonoBehaviour {

	TextMesh label;
	// Use this for initialization
	void Start () {
		label = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
        if(label.text != string.Empty)
        {
            transform.position = transform.position + Vector3.up * Time.deltaTime * 5;
            transform.LookAt(new Vector3(Camera.main.transform.position.x, transform.position.y, Camera.main.transform.position.z));
            // LookAt aims the forward axis at the camera, which would show the text from behind,
            // so the label is turned 180 degrees.
            transform.Rotate(transform.up, 180.0f);
        }
    }
}
