/*
 * Main menu panel. Continue resumes the saved game, and New Game starts a fresh account, asking
 * first when a save exists. Quit asks before exiting, and other buttons show ads or open social
 * pages. Both confirmations share one DialogScreen, so each flow subscribes its handlers when it
 * opens the dialog and removes them on both outcomes. This keeps a later dialog from firing an
 * earlier flow's action. Entering play hides the menu wolf, menu camera and this panel, and shows
 * the HUD and game wolf.
 */
using UnityEngine;

public class MainScreen : MonoBehaviour {

	bool isDialogShown = false;
	int dialogClosedFrame = -1;
	public DialogScreen dialogScreen;
    public GameObject createCharacterScreen;
	public TweenTransform mainMenuCamera;
	public Transform mainMenuCameraAnchor1;
	public Transform mainMenuCameraAnchor2;
    public GameObject menuWolf;
    public GameObject hudScreen;
    public GameObject gameWolf;

    public UIButtonColor buttonContinue;

    // Use this for initialization
    void Start () {
        // A new game has nothing to continue, so the button is drawn disabled and its collider is
        // switched off so that it ignores clicks.
        buttonContinue.state = Account.IsNewGame ? UIButtonColor.State.Disabled : UIButtonColor.State.Normal;
        buttonContinue.gameObject.GetComponent<BoxCollider>().enabled = !Account.IsNewGame;
    }

    void ButtonContinue()
    {
        menuWolf.SetActive(false);
        mainMenuCamera.gameObject.SetActive(false);
        hudScreen.SetActive(true);
        gameWolf.SetActive(true);
        gameObject.SetActive(false);
    }

    void ButtonNewGame()
    {
        if (!Account.IsNewGame)
        {
            hudScreen.GetComponent<HudScreen>().ShowDialogScreen(I18n.GetString("ui.confirm_new_game"));
            dialogScreen.OnCanceled += NewGameOnCanceled;
            dialogScreen.OnConfirmed += NewGameOnConfirmed;
        }
        else {
            StartNewGame();
        }
    }
    void StartNewGame()
    {
        Account.CreateNew();
        Account.Save();
        menuWolf.SetActive(false);
        mainMenuCamera.gameObject.SetActive(false);
        hudScreen.SetActive(true);
        gameWolf.SetActive(true);
        gameObject.SetActive(false);
        CaveWithPuppies.UpdateCave();
    }
    void NewGameOnConfirmed()
    {
        StartNewGame();
        dialogScreen.OnCanceled -= NewGameOnCanceled;
        dialogScreen.OnConfirmed -= NewGameOnConfirmed;
        // DialogScreen hides itself only on cancel, so the confirm path hides it here while
        // NewGameOnCanceled only unsubscribes.
        dialogScreen.gameObject.SetActive(false);
    }
    void NewGameOnCanceled()
    {
        dialogScreen.OnCanceled -= NewGameOnCanceled;
        dialogScreen.OnConfirmed -= NewGameOnConfirmed;
    }

    void ButtonWatchAds()
    {
        AdsController.ShowAds(true);
    }
	void ButtonQuit()
	{
        dialogScreen.gameObject.SetActive(true);
        dialogScreen.SetText(I18n.GetString("ui.confirm_exit"));
        isDialogShown = true;

        dialogScreen.OnCanceled += OnCanceled;
        dialogScreen.OnConfirmed += OnConfirmed;
    }

    private void OnConfirmed()
    {
        dialogScreen.OnCanceled -= OnCanceled;
        dialogScreen.OnConfirmed -= OnConfirmed;
        Application.Quit();
    }

    private void OnCanceled()
    {
        isDialogShown = false;
        dialogClosedFrame = Time.frameCount;
        dialogScreen.OnCanceled -= OnCanceled;
        dialogScreen.OnConfirmed -= OnConfirmed;
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // isDialogShown keeps repeated Escape presses from adding the handlers twice; the Escape
            // that closed the dialog does not open it again.
            if (!isDialogShown && Time.frameCount != dialogClosedFrame)
            {
                ButtonQuit();
            }
        }
    }

    void ButtonFB()
    {
        Application.OpenURL("https://www.facebook.com/Sample.Studio");
    }

    void ButtonVK()
    {
        Application.OpenURL("https://vk.com/sample_studio");
    }

  
}
