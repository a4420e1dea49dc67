/*
 * Character-creation menu panel. Starting creates and saves a new account, then swaps the menu
 * wolf and menu camera for the in-game wolf and HUD. Going back hides this panel, tweens the menu
 * camera over three seconds to the first anchor and shows the main screen.
 */
using UnityEngine;

public class CreateCharacterScreen : MonoBehaviour {

    public GameObject menuWolf;
    public GameObject gameWolf;
    public GameObject hudScreen;
    public GameObject mainScreen;
    public Texture[] skinTextures;
	public TweenTransform mainMenuCamera;
	public Transform mainMenuCameraAnchor1;
	public Transform mainMenuCameraAnchor2;

	// Use this for initialization
	void Start () {
        
    }

    void ButtonColor(GameObject sender) { 
    }
    void ButtonStart()
    {
        Account.CreateNew();
        Account.Save();
        menuWolf.SetActive(false);
		mainMenuCamera.gameObject.SetActive(false);
        hudScreen.SetActive(true);
        gameWolf.SetActive(true);
        gameObject.SetActive(false);
    }

    void ButtonBack()
    {
        gameObject.SetActive(false);
		mainMenuCamera.from = mainMenuCamera.transform;
		mainMenuCamera.to = mainMenuCameraAnchor1;
		mainMenuCamera.duration = 3;
		mainMenuCamera.ResetToBeginning();
		mainMenuCamera.PlayForward();
        mainScreen.SetActive(true);
    }
    void Update()
    {
        // Update runs only while this panel is active, and ButtonBack deactivates it, so one
        // Escape goes back once and is not handled again here.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            ButtonBack();
        }
    }
}
