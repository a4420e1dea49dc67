/*
 * Checks ads, notifications, analytics, the day-night cycle, camera dragging and howl sounds by
 * reading the log lines the host prints for each service call. Run returns what its commands
 * printed, and Printed captures the output of direct calls. AdsController's private static
 * adsShown counter is set by reflection to put the ad table at a known point.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ServiceTests : GameTest
{
	[Fact]
	public void FreeXpAsksThenRewardsAfterTheVideo()
	{
		// Right after play starts no rewarded video is ready. After 2.5 s more the button asks
		// first, and answering No shows nothing.
		Assert.Contains("[Toast] No videos available, try later", Run("send MainScreen ButtonNewGame", "send HUD FreeXpButtonPressed"));
		Assert.Contains("[Alert] Free experience: Watch a video to get 300 xp? [Yes] [No]", Run("wait 2.5", "send HUD FreeXpButtonPressed"));
		Assert.DoesNotContain("rewarded video", Run("alert No", "wait 1.5"));
		Assert.Equal((1, 0), (Account.Level, Account.Experience));
		// The reward arrives about 1.2 s after Yes, not when the video is shown.
		Assert.Contains("[Ad] rewarded video shown", Run("send HUD FreeXpButtonPressed", "alert Yes", "wait 0.8"));
		Assert.Equal((1, 0), (Account.Level, Account.Experience));
		Run("wait 0.4");
		// 0 xp + 300 passes 10, 20, 30, 40, 50, 70 and stops short of 85.
		Assert.Equal((7, 80), (Account.Level, Account.Experience));
	}

	[Fact]
	public void InterstitialThreeSecondsIntoPlayRetriedEveryFiveSeconds()
	{
		var adsShown = typeof(AdsController).GetField("adsShown", BindingFlags.NonPublic | BindingFlags.Static);
		// With adsShown at 0, none of 100 calls shows an ad.
		adsShown.SetValue(null, 0);
		Printed(() => Assert.All(Enumerable.Range(0, 100), i => Assert.False(AdsController.ShowAds())));
		// At 2, ShowAds(true) returns true 2.9 s into play. The show logged at about 3.2 s finds
		// no interstitial ready, and the retry 5 s later shows it.
		adsShown.SetValue(null, 2);
		Run("send MainScreen ButtonNewGame", "wait 2.9");
		Printed(() => Assert.True(AdsController.ShowAds(true)));
		var output = Run("wait 0.3");
		Assert.Contains("*** Calling show ads ***", output);
		Assert.DoesNotContain("[Ad] interstitial shown", output);
		Assert.DoesNotContain("[Ad] interstitial shown", Run("wait 4.6"));
		Assert.Contains("[Ad] interstitial shown", Run("wait 0.4"));
		// Two more shown: past 100, 70, 70 the table stays at 30.
		int due = 0;
		// Counts calls that return false; 230 to 370 of 1000 is a band around 30 %.
		Printed(() => { for (int i = 0; i < 1000; i++) if (!AdsController.ShowAds()) due++; });
		Assert.InRange(due, 230, 370);
		Assert.DoesNotContain("[Ad] interstitial shown", Run("wait 11"));
	}

	[Fact]
	public void NotificationRescheduledAtPlayStartByMaxLevel()
	{
		// Starting play cancels the notification and then schedules it again, with a message that
		// changes at level 30.
		Assert.Contains("[Notification] #1488 cancelled\n[Notification] #1488 in 86100 s: The wolf is hungry: Come back and lead your pack to new levels!\n",
			Run("send MainScreen ButtonNewGame", "wait 0.1"));
		Account.Level = 30;
		Restart();
		Assert.Contains("[Notification] #1488 in 86100 s: The wolf is hungry: Come back, your pack is waiting for you!\n",
			Run("send MainScreen ButtonContinue", "wait 0.1"));
	}

	[Fact]
	public void AnalyticsSessionsAndEvents()
	{
		Assert.Equal("[Flurry] session started\n[Flurry] event NewGame\n[Flurry] event WatchMenuAds\n[Flurry] event WatchXpAds\n", Printed(() =>
		{
			var flurry = FlurryController.Instance();
			// A second Instance call logs no second session start, so one instance is shared.
			FlurryController.Instance();
			flurry.LogNewGame();
			flurry.LogWatchMenuAds();
			flurry.LogWatchXpAds();
		}));
		Account.Level = 4;
		// Pausing logs EndSession with the current level before ending the session, and resuming
		// starts a new one.
		var paused = Run("pause");
		Assert.EndsWith("[Flurry] event EndSession {Level=4}\n[Flurry] session ended\n", paused);
		Assert.DoesNotContain("session started", paused);
		Assert.Equal("[Flurry] session started\n", Run("resume"));
	}

	[Fact]
	public void DayTurnsToNightAndBack()
	{
		var cycle = Get<DayNightChange>("GameController");
		var sun = Get<Light>("Sun");
		Run("wait 64");
		// At 64 s the night skybox is not yet set. By 66 s the sun has its night colour, the night
		// skybox and grey fog, and 35 s later the day values are back. Colours are compared
		// through ToString, which rounds away small float differences.
		Assert.NotSame(cycle.nightSkyBox, RenderSettings.skybox);
		Run("wait 2");
		Assert.Equal(cycle.light.to.ToString(), sun.color.ToString());
		Assert.Same(cycle.nightSkyBox, RenderSettings.skybox);
		Assert.Equal(new Color(110f / 255, 110f / 255, 110f / 255).ToString(), RenderSettings.fogColor.ToString());
		Run("wait 35");
		Assert.Equal(cycle.light.from.ToString(), sun.color.ToString());
		Assert.Same(cycle.daySkyBox, RenderSettings.skybox);
		Assert.Equal(new Color(138f / 255, 170f / 255, 182f / 255).ToString(), RenderSettings.fogColor.ToString());
	}

	[Fact]
	public void DraggingTurnsTheCameraUntilItTweensBack()
	{
		Run("send MainScreen ButtonNewGame", "wait 1");
		var camera = Obj("GameCamera").transform;
		float yaw = camera.eulerAngles.y;
		Run("touch TouchCamera 500 300", "drag TouchCamera 550 300", "wait 2", "drag TouchCamera 600 300", "lift TouchCamera", "wait 2");
		// A drag of 100 pixels in total turns the camera 20 degrees. The +360 and modulo keep the
		// difference positive when the yaw wraps.
		Assert.InRange((camera.eulerAngles.y - yaw + 360) % 360, 19.9f, 20.1f);
		Run("wait 2.5");
		// 2.5 s after release the camera faces the anchor's forward again.
		Assert.InRange(Vector3.Distance(camera.forward, Obj("CameraAnchor").transform.forward), 0, 0.01f);
	}

	[Fact]
	public void HowlPlaysOneOfTheHowlSounds()
	{
		// Sixty howls each print one line naming one of three sounds, and all three show up among
		// them.
		var lines = Run(Enumerable.Repeat("send MenuWolf HowlAnimation", 60).ToArray()).Split('\n', StringSplitOptions.RemoveEmptyEntries);
		Assert.Equal(60, lines.Length);
		Assert.All(lines, line => Assert.Matches(@"^\[Sound\] howl[123]$", line));
		Assert.Equal(3, lines.Distinct().Count());
	}
}
