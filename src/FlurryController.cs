/*
 * Lazily creates an analytics session object, starts its session on creation and on resume, and
 * logs named game events through it. Instance() finds this component on the GameController object
 * and runs Init, which the Log methods need before use.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlurryController : MonoBehaviour
{
	private NerdFlurry mNerdFlurry;
	private int protectionsUsed = 0;
	private int headstartsUsed = 0;
	
	private string FLURRY_API_KEY = "YOUR_FLURRY_API_KEY";
	
	/// <summary>
	/// The null check makes repeated Instance() calls reuse one object and start the session only
	/// once.
	/// </summary>
	private void Init() {
		if (mNerdFlurry == null) {
			mNerdFlurry = new NerdFlurry();	
			StartSession();
		}
	}
	
	private void StartSession() {
		mNerdFlurry.StartSession(FLURRY_API_KEY);
	}
	
	private void EndSession() {
		mNerdFlurry.EndSession();	
	}
	
	/// <summary>
	/// Pausing logs the end event and then ends the session; resuming only starts a new one on the
	/// existing object.
	/// </summary>
	private void OnApplicationPause(bool value) {
		if (value) {
			Instance().LogEndSession();
			Instance().EndSession();
		} else {
			StartSession();	
		}
	}
	
	public static FlurryController Instance() {
		FlurryController flurryController = GameObject.Find("GameController").GetComponent<FlurryController>();
		flurryController.Init();
		return flurryController;
	}
	
	public void LogNewGame() {
		mNerdFlurry.LogEvent ("NewGame", false);
	}
	
	public void LogWatchMenuAds() {
		mNerdFlurry.LogEvent ("WatchMenuAds", false);
	}
	
	public void LogWatchXpAds() {
		mNerdFlurry.LogEvent ("WatchXpAds", false);
	}
	
	public void LogEndSession() {
		mNerdFlurry.EndTimedEvent("GameStarted");
		Dictionary<string, string> eventParams = new Dictionary<string, string>();
		eventParams.Add("Level", Account.Level.ToString());
		mNerdFlurry.LogEvent("EndSession", eventParams, false);
	}
}
