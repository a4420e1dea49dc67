/*
 * Drives the in-game HUD: it mirrors player and account state into bars, labels and a map marker,
 * and turns key presses and button handlers into public events. Start hooks the static Account
 * events at once, but finds the player and its NpcSpawnController only inside a call delayed by
 * 0.5 seconds. Until then the player handlers are not attached and the map dot stays hidden.
 * Update polls keys, opens the pause dialog and repositions the map dot every frame.
 */
using UnityEngine;

public class HudScreen : MonoBehaviour {

	public event System.Action OnButtonDownPressed;
	public event System.Action OnButtonUpDownReleased;
	public event System.Action OnButtonUpPressed;
	public event System.Action OnAttackButtonPressed;
	public event System.Action OnEatButtonPressed;

	/// <summary>
	/// Length of the map marker's arm in UI units, set in Start to 45% of the map background
	/// height; for example, a height of 200 gives 90.
	/// </summary>
	float mapSize;
	PlayerController player;
	NpcSpawnController npcSpawnController;

	GameObject mapNpcTarget;
	/// <summary>
	/// Frame on which the pause dialog was last cancelled; -1 means never.
	/// </summary>
	int pauseDialogClosedFrame = -1;

	public UITexture attackButton;
	public UILabel avatarLvl;
	public UILabel xpText;
	public UIProgressBar xpProgress;
	public UIProgressBar hpProgress;
	public UITexture mapBG;
	public GameObject mapDot;
	public GameObject skillsScreen;
	public Texture[] stealthTextures;
	public UITexture stealthIndicator;
	public UILabel stealthLabel;
	public GameObject eatButton;
	public UILabel eatButtonText;
	public DialogScreen dialogScreen;
	public CreateCharacterScreen createCharacterScreen;
	public UITexture portrait;
	public Texture[] portraitTextures;

	public static HudScreen Instance() {
		return GameObject.Find("HUD").GetComponent<HudScreen>();
	}

	private void Start () {
		mapSize = mapBG.localSize.y*0.45f;
		StartCoroutine(Actions.DelayCall(()=>{
			player = GameObject.FindWithTag(Tags.Player).GetComponent<PlayerController>();
			player.OnHpChanged += OnHpChanged;
			player.OnStealthChanged += OnStealthChanged;
			player.OnEatDrinkStateChanged += OnEatDrinkStateChanged;
			npcSpawnController = player.GetComponentInChildren<NpcSpawnController>();
			npcSpawnController.OnTargetSpawned += OnTargetSpawned;
			mapNpcTarget = npcSpawnController.targetNpc;
		},0.5f));
		Account.OnExpChanged += OnExpChanged;
		Account.OnLevelChanged += OnLevelChanged;
		// The arguments are ignored; both handlers read Account directly, so these calls just fill
		// in the initial display.
		OnLevelChanged(0);
		OnExpChanged(0);
	}

	/// <summary>
	/// Account events are static and outlive this component, so they are detached here.
	/// </summary>
	private void OnDestroy() {
		Account.OnExpChanged -= OnExpChanged;
		Account.OnLevelChanged -= OnLevelChanged;
	}
	
	/// <summary>
	/// Hidden and Visible use stealthTextures entries 0 and 1, so that array needs at least two
	/// entries.
	/// </summary>
	void OnStealthChanged(PlayerController.StealthState obj)
	{
		switch (obj)
		{
		case PlayerController.StealthState.NoStealth:
			stealthIndicator.gameObject.SetActive(false);
			stealthLabel.text = string.Empty;
			break;
		case PlayerController.StealthState.Hidden:
			stealthIndicator.gameObject.SetActive(true);
			stealthLabel.text = I18n.GetString("ui.stealth_hidden");
			stealthIndicator.mainTexture = stealthTextures[0];
			break;
		case PlayerController.StealthState.Visible:
			stealthIndicator.mainTexture = stealthTextures[1];
			stealthLabel.text = I18n.GetString("ui.stealth_visible");
			stealthIndicator.gameObject.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// Eat and Drink show the same button and change only its caption.
	/// </summary>
	void OnEatDrinkStateChanged(PlayerController.EatDrinkState value)
	{
		switch(value)
		{
		case PlayerController.EatDrinkState.None:
			eatButton.SetActive(false);
			break;
		case PlayerController.EatDrinkState.Eat:
			eatButton.SetActive(true);
			eatButtonText.text = I18n.GetString("ui.button_eat");
			break;
		case PlayerController.EatDrinkState.Drink:
			eatButton.SetActive(true);
			eatButtonText.text = I18n.GetString("ui.button_drink");
			break;
		}
	}

	void OnHpChanged (float obj)
	{
		// Maps the HP ratio onto 0.39..1: 50 of 100 HP gives 0.5*0.61+0.39 = 0.695, and 0 HP still
		// gives 0.39.
		hpProgress.value = ((player.HpCurrent / player.HpMax) * (1-0.39f) + 0.39f);
	}

	void OnLevelChanged (int obj)
	{
		avatarLvl.text = Account.Level.ToString();
		OnExpChanged(0);
	}

	void OnExpChanged (int value)
	{
		// Below MAX_LEVEL the threshold is levelXpTable[Level-1], so Level must be at least 1; for
		// example, level 3 with 150 of 300 XP shows "150/300" and a bar of 0.5. At max level the
		// bar is full.
		xpText.text = Account.Level != Account.MAX_LEVEL ? string.Format("{0}/{1}",Account.Experience, Account.levelXpTable[Account.Level-1]) : I18n.GetString("ui.maxlvl");
		xpProgress.value = Account.Level != Account.MAX_LEVEL ? (float)Account.Experience/Account.levelXpTable[Account.Level-1] : 1;
	}

	/// <summary>
	/// Each raiser checks for subscribers first, since invoking an event with none attached throws.
	/// </summary>
	void DownButtonPressed()
	{
		if (OnButtonDownPressed != null)
			OnButtonDownPressed();
	}
	
	void UpDownButtonReleased()
	{
		if (OnButtonUpDownReleased != null)
			OnButtonUpDownReleased();
	}
	
	void AttackButtonPressed()
	{
		if (OnAttackButtonPressed != null)
			OnAttackButtonPressed();
	}
	
	void UpButtonPressed()
	{
		if (OnButtonUpPressed != null)
			OnButtonUpPressed();
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Q))
		{
			DownButtonPressed();
		}
		if (Input.GetKeyDown(KeyCode.E))
		{
			AttackButtonPressed();
		}
		if (Input.GetKeyDown(KeyCode.W))
		{
			UpButtonPressed();
		}
		// Releasing either W or Q raises the shared release event, even while the other key is
		// held.
		if (Input.GetKeyUp(KeyCode.W) || Input.GetKeyUp(KeyCode.Q))
		{
			UpDownButtonReleased();
		}
		// Opens only while time runs, so Escape while paused does nothing, and not on the frame
		// the dialog was cancelled.
		if (Input.GetKeyUp(KeyCode.Escape) && Time.timeScale == 1 && Time.frameCount != pauseDialogClosedFrame)
		{
			PauseButton();
		}
		UpdateMap();
	}

	private void FreeXpButtonPressed()
	{
		AdsController.ShowRewardedAds();
	}
	
	void OnTargetSpawned()
	{
		mapNpcTarget = npcSpawnController.targetNpc;
	}
	
	/// <summary>
	/// The dot sits on an arm whose length is the ground-plane distance scaled so that maxDistance
	/// reaches mapSize, and the arm's parent turns toward the target relative to the player's
	/// facing.
	/// </summary>
	void UpdateMap()
	{
		if (mapNpcTarget == null)
		{
			mapDot.SetActive(false);
			return;
		}
		mapDot.SetActive(true);
		Vector2 p1 = new Vector2(mapNpcTarget.transform.position.x,mapNpcTarget.transform.position.z);
		Vector2 p2 = new Vector2(player.transform.position.x,player.transform.position.z);
		float distance = Vector2.Distance(p1,p2);
		// For example, a distance of 25 with maxDistance 50 and mapSize 90 gives 45; anything
		// beyond maxDistance stays at 90.
		mapDot.transform.localPosition = new Vector2(0, Mathf.Clamp(distance/npcSpawnController.maxDistance*mapSize, 0, mapSize));
		Vector2 fwd = new Vector2(player.transform.forward.x, player.transform.forward.z);
		Vector2 right = new Vector2(player.transform.right.x, player.transform.right.z);
		Vector3 targetForward = (mapNpcTarget.transform.position - player.transform.position);
		Vector2 targetRot = new Vector2(targetForward.x, targetForward.z);
		// Vector2.Angle is unsigned, so the dot with the right vector supplies the side; a target
		// on the right gives a negative Z rotation.
		float sign = Mathf.Sign(Vector2.Dot(right, targetRot));
		mapDot.transform.parent.rotation = Quaternion.Euler(new Vector3(0,0,-sign * Vector2.Angle(fwd, targetRot)));
	}
	
	/// <summary>
	/// Handlers are added on each open and removed on either outcome, so they never stack up.
	/// </summary>
	private void PauseButton()
	{
		Time.timeScale = Time.timeScale == 1 ? 0 : 1;
		Instance().ShowDialogScreen(I18n.GetString("ui.confirm_exit_to_menu"));
		dialogScreen.OnCanceled += OnPauseDialogCanceled;
		dialogScreen.OnConfirmed += OnPauseDialogConfirmed;
	}
	
	private void OnPauseDialogConfirmed()
	{
		Account.Save();
		dialogScreen.OnCanceled -= OnPauseDialogCanceled;
		dialogScreen.OnConfirmed -= OnPauseDialogConfirmed;
		// timeScale survives scene loads, so it is restored before loading scene 0.
		Time.timeScale = 1;
		Application.LoadLevel(0);
	}
	
	private void OnPauseDialogCanceled()
	{
		Time.timeScale = Time.timeScale == 1 ? 0 : 1;
		pauseDialogClosedFrame = Time.frameCount;
		dialogScreen.OnCanceled -= OnPauseDialogCanceled;
		dialogScreen.OnConfirmed -= OnPauseDialogConfirmed;
	}
	
	private void SkillsButton()
	{
		skillsScreen.SetActive(true);
	}

	public DialogScreen ShowDialogScreen(string text)
	{
		dialogScreen.gameObject.SetActive(true);
		dialogScreen.SetText(text);
		return dialogScreen;
	}
	private void EatButtonPressed()
	{
		if (OnEatButtonPressed != null)
			OnEatButtonPressed();
	}
}
