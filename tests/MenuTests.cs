/*
 * Drives the main menu through scripted commands (send, open, press, release, wait) passed to the
 * inherited Run helper. Each check looks at which objects are active, what the dialog says and
 * what Account holds. Tests that need earlier progress set Account fields and then call Restart,
 * so the menu is rebuilt from that state. AssertInGame is the common end check for every path into
 * play: the menu pieces are hidden and the HUD and Player are shown.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// Results come back in the order the names were given, so assertions compare positional
	/// arrays; activeSelf ignores whether parents are active.
	/// </summary>
	static bool[] Active(params string[] names) { return names.Select(n => Obj(n).activeSelf).ToArray(); }
	static string DialogText() { return Get<DialogScreen>("DialogScreen").textLabel.text; }

	static void AssertInGame()
	{
		// The order matches the names: the three menu objects are off, and the HUD and Player are
		// on.
		Assert.Equal(new[] { false, false, false, true, true }, Active("MainScreen", "MenuWolf", "MenuCamera", "HUD", "Player"));
	}

	[Fact]
	public void ContinueNeedsASave()
	{
		// In the starting account state, Continue is drawn disabled and its collider is off, so it
		// cannot be clicked.
		Assert.Equal(UIButtonColor.State.Disabled, Get<UIButtonColor>("ButtonContinue").state);
		Assert.False(Get<BoxCollider>("ButtonContinue").enabled);
		// Any nonzero experience is enough to enable Continue. Restart reloads so the menu is
		// built from the changed account.
		Account.Experience = 5;
		Restart();
		Assert.Equal(UIButtonColor.State.Normal, Get<UIButtonColor>("ButtonContinue").state);
		Assert.True(Get<BoxCollider>("ButtonContinue").enabled);
		Run("send MainScreen ButtonContinue", "wait 0.1");
		AssertInGame();
	}

	[Fact]
	public void NewGameAsksBeforeOverwritingASave()
	{
		Account.Level = 6;
		Restart();
		// With a level above 1 stored, New game opens the confirm dialog instead of starting play.
		Run("send MainScreen ButtonNewGame");
		Assert.True(Obj("DialogScreen").activeSelf);
		Assert.Equal("Start a new game? Your progress will be lost.", DialogText());
		// Cancelling leaves the account untouched and returns to the main screen.
		Run("send DialogScreen Canceled");
		Assert.Equal(6, Account.Level);
		Assert.Equal(new[] { false, true }, Active("DialogScreen", "MainScreen"));
		// Confirming resets the level to 1. The 0.1 s wait lets the switch into play finish before
		// AssertInGame runs.
		Run("send MainScreen ButtonNewGame", "send DialogScreen Confirmed", "wait 0.1");
		Assert.Equal(1, Account.Level);
		Assert.False(Obj("DialogScreen").activeSelf);
		AssertInGame();
	}

	[Fact]
	public void NewGameWithoutSaveStartsAtOnce()
	{
		Run("send MainScreen ButtonNewGame", "wait 0.1");
		Assert.False(Obj("DialogScreen").activeSelf);
		AssertInGame();
	}

	[Fact]
	public void CreateCharacterStartMakesFreshAccount()
	{
		Account.Level = 7;
		// The start button resets level and experience without going through the New game dialog.
		Run("open CreateCharacterScreen", "send CreateCharacterScreen ButtonStart", "wait 0.1");
		Assert.Equal((1, 0), (Account.Level, Account.Experience));
		Assert.False(Obj("CreateCharacterScreen").activeSelf);
		AssertInGame();
	}

	/// <summary>
	/// Shared by both ways of leaving character creation. The camera is first pushed 30 units above
	/// the first anchor so the return tween has a distance to measure. After 1 s it should be 15 to
	/// 25 units away, and after 3.1 s in total within 0.01, so the tween takes roughly 3 s.
	/// </summary>
	static void BackTweensCameraToAnchor(params string[] back)
	{
		var camera = Obj("MenuCamera").transform;
		var anchor = Obj("MenuCameraAnchor1").transform.position;
		camera.position = anchor + new Vector3(0, 30, 0);
		Run("open CreateCharacterScreen");
		Run(back);
		// The screens switch at once; only the camera moves over time.
		Assert.Equal(new[] { false, true }, Active("CreateCharacterScreen", "MainScreen"));
		Run("wait 1");
		Assert.InRange(Vector3.Distance(camera.position, anchor), 15, 25);
		Run("wait 2.1");
		Assert.InRange(Vector3.Distance(camera.position, anchor), 0, 0.01f);
	}

	[Fact]
	public void CreateCharacterBackOrEscapeReturnsToMenu()
	{
		BackTweensCameraToAnchor("send CreateCharacterScreen ButtonBack");
		// Called twice in one test, so the second call starts from the main screen the first one
		// left.
		BackTweensCameraToAnchor("press Escape", "release Escape", "wait 0.1");
	}

	[Fact]
	public void QuitAsksFirst()
	{
		// On the main screen Escape asks to quit rather than quitting.
		Run("press Escape", "release Escape", "wait 0.1");
		Assert.True(Obj("DialogScreen").activeSelf);
		Assert.Equal("Quit the game?", DialogText());
		// Run returns the log printed during its commands, so the missing quit line shows that
		// cancelling does not quit.
		Assert.DoesNotContain("[Application] quit", Run("send DialogScreen Canceled", "wait 0.1"));
		Assert.False(Obj("DialogScreen").activeSelf);
		Assert.False(Host.QuitRequested);
		Run("press Escape", "release Escape", "wait 0.1");
		Assert.True(Obj("DialogScreen").activeSelf);
		// The menu behind the open dialog comes back after it, so it updates after the dialog.
		Run("open CreateCharacterScreen", "send CreateCharacterScreen ButtonBack", "press Escape", "release Escape", "wait 0.1");
		Assert.False(Obj("DialogScreen").activeSelf);
		Run("send MainScreen ButtonQuit");
		Assert.True(Obj("DialogScreen").activeSelf);
		// Confirming both logs the quit and sets the host flag.
		Assert.Contains("[Application] quit", Run("send DialogScreen Confirmed"));
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void SocialButtonsOpenTheirPages()
	{
		Assert.Contains("[OpenURL] https://www.facebook.com/Sample.Studio", Run("send MainScreen ButtonFB"));
		Assert.Contains("[OpenURL] https://vk.com/sample_studio", Run("send MainScreen ButtonVK"));
	}

	[Fact]
	public void WatchAdsShowsInterstitial()
	{
		// The button is pressed only after a 3 s wait, and the interstitial is logged on that
		// press.
		Assert.Contains("[Ad] interstitial shown", Run("wait 3", "send MainScreen ButtonWatchAds"));
	}

	[Fact]
	public void LabelsFollowSystemLanguage()
	{
		Assert.Equal("Quit", Get<UILabel>("ButtonQuit").text);
		// I18n.LoadText reloads the strings for the new language, and Restart rebuilds the labels
		// from them.
		Application.systemLanguage = SystemLanguage.Russian;
		I18n.LoadText();
		Restart();
		Assert.Equal("Выход", Get<UILabel>("ButtonQuit").text);
		// Fonts differ per label under this language: the button and the level label use different
		// faces.
		Assert.Equal("Arial", Get<UILabel>("ButtonQuit").trueTypeFont.name);
		Assert.Equal("Darkwoman", Get<UILabel>("AvatarLvl").trueTypeFont.name);
	}

	/// <summary>
	/// Counts how many of the four puppy objects are active.
	/// </summary>
	static int Puppies() { return Enumerable.Range(1, 4).Count(i => Obj("Puppy" + i).activeSelf); }

	[Fact]
	public void CaveShowsPuppiesNotInThePack()
	{
		Assert.Equal(4, Puppies());
		// At level 11 two puppies are hidden, matching the two pack members PlayTests expects at
		// that level. The count follows Account.Level without a restart.
		Run("send MainScreen ButtonNewGame", "wait 1");
		Account.Level = 11;
		Assert.Equal(2, Puppies());
		Restart();
		// After Restart the level 11 counts as progress, so New game needs the dialog. Confirming
		// resets the level and all four puppies return.
		Run("send MainScreen ButtonNewGame", "send DialogScreen Confirmed");
		Assert.Equal(4, Puppies());
	}

	/// <summary>
	/// Alpha of the six skill icons, in order.
	/// </summary>
	static float[] SkillAlphas() { return Enumerable.Range(1, 6).Select(i => Get<UIWidget>("Skill" + i).alpha).ToArray(); }

	[Fact]
	public void SkillsScreenDimsLockedItems()
	{
		Run("send MainScreen ButtonNewGame", "wait 0.1", "send HUD SkillsButton", "wait 0.1");
		Assert.True(Obj("SkillsScreen").activeSelf);
		// At level 1 only the first skill is at full alpha; locked ones are drawn at 0.4.
		Assert.Equal(new[] { 1, 0.4f, 0.4f, 0.4f, 0.4f, 0.4f }, SkillAlphas());
		// Raising the level to 11 unlocks the second and third skills while the screen is open, so
		// alphas follow Account changes live.
		Account.Level = 11;
		Assert.Equal(new[] { 1, 1, 1, 0.4f, 0.4f, 0.4f }, SkillAlphas());
		Run("send SkillsScreen CloseButton");
		Assert.False(Obj("SkillsScreen").activeSelf);
	}

	[Fact]
	public void EscapeInPlayPausesAndAsksToLeave()
	{
		// Escape in play opens the exit dialog and pauses by setting timeScale to 0.
		Run("send MainScreen ButtonNewGame", "wait 1", "press Escape", "release Escape", "wait 0.1");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("Exit to the menu?", DialogText());
		Run("send DialogScreen Canceled", "wait 0.1");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Obj("DialogScreen").activeSelf);
		// Two Escapes in a row open and then close the dialog, leaving time running.
		Run("press Escape", "release Escape", "wait 0.1", "press Escape", "release Escape", "wait 0.1");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Obj("DialogScreen").activeSelf);
		Run("press Escape", "release Escape", "wait 0.1");
		Assert.Equal(0, Time.timeScale);
		// The save file is deleted so that finding it afterwards shows that confirming exit writes
		// a save.
		File.Delete(SaveFile);
		Run("send DialogScreen Confirmed", "wait 0.1");
		Assert.True(File.Exists(SaveFile));
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(new[] { true, false }, Active("MainScreen", "Player"));
		// The HUD, shown while the dialog is open, updates after it: the Escape that cancels does not pause again.
		Run("send MainScreen ButtonQuit", "send MainScreen ButtonNewGame", "send HUD PauseButton", "press Escape", "release Escape", "wait 0.1");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Obj("DialogScreen").activeSelf);
	}
}
