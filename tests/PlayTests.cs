/*
 * Plays the game itself through the same scripted Run commands. Play starts a new game and caches
 * the PlayerController and NpcSpawnController, both on the Player object, so every test calls it
 * first. Before replaces the spawner's target with a fresh animal in front of the wolf, and Pack
 * reads the private pack list by reflection. Together they let tests check attacks, stealth,
 * eating, respawn, levelling and the pack against HUD labels and component fields. Account.Level
 * is set directly to reach later content without earning experience.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
	PlayerController player;
	NpcSpawnController spawner;

	void Play(int level = 1)
	{
		// The 0.6 s wait lets play start before the components are read.
		Run("send MainScreen ButtonNewGame", "wait 0.6");
		player = Get<PlayerController>("Player");
		spawner = Get<NpcSpawnController>("Player");
		// The level is raised only after starting, since a new game begins at level 1.
		if (level > 1) Account.Level = level;
	}

	// The target animal, of that kind, close before the wolf, facing away from it (unseen) or towards it.
	NpcAI Before(string kind, bool facing = false, float distance = 2)
	{
		var t = player.transform;
		// The old target is destroyed so the new animal is the only one the spawner tracks. With
		// facing set, the animal is turned to look back along the wolf's forward.
		Object.Destroy(spawner.targetNpc);
		spawner.targetNpc = (GameObject)Object.Instantiate(Resources.Load("NPC/" + kind), t.position + t.forward * distance,
			facing ? Quaternion.LookRotation(-t.forward) : t.rotation);
		// 0.1 s lets the new animal's components start before it is returned.
		Run("wait 0.1");
		return spawner.targetNpc.GetComponent<NpcAI>();
	}

	PackMemberAI[] Pack()
	{
		// packMembers is a private instance field read by reflection, so renaming it breaks every
		// test that uses Pack.
		var members = (System.Collections.Generic.List<GameObject>)typeof(PlayerController)
			.GetField("packMembers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(player);
		return members.Select(m => m.GetComponent<PackMemberAI>()).ToArray();
	}

	[Fact]
	public void HudShowsLevelXpHpAndMap()
	{
		Play();
		Account.Experience += 5;
		player.HpCurrent = 50;
		Assert.Equal("1", Get<UILabel>("AvatarLvl").text);
		// At level 1 the bar needs 10 xp, so 5 xp shows 5/10 and half the bar.
		Assert.Equal("5/10", Get<UILabel>("XpText").text);
		Assert.Equal(0.5f, Get<UIProgressBar>("XpProgress").value);
		// The HP bar fill starts at 0.39 and spans 0.61, so half HP maps to 0.5 * 0.61 + 0.39 =
		// 0.695.
		Assert.Equal(0.5f * 0.61f + 0.39f, Get<UIProgressBar>("HpProgress").value, 3);
		Run("wait 2.5");
		// A target 17 units to the wolf's right lands at 17 / 85 * 90 = 18 on the map dot's local
		// y, with the map pivot turned near 270 degrees.
		spawner.targetNpc.transform.position = player.transform.position + player.transform.right * 17 + Vector3.up * 0.1f;
		Run("wait 0.02");
		Assert.True(Obj("MapDot").activeSelf);
		Assert.Equal(17f / 85 * 90, Obj("MapDot").transform.localPosition.y, 0);
		Assert.InRange(Obj("MapPivot").transform.rotation.eulerAngles.z, 265, 275);
		// At the top level the XP text switches to Max level and the bar is full.
		Account.Level = 30;
		Assert.Equal("Max level", Get<UILabel>("XpText").text);
		Assert.Equal(1, Get<UIProgressBar>("XpProgress").value);
	}

	[Fact]
	public void JoystickKeysAndDashMoveTheWolf()
	{
		Play();
		var start = player.transform.position;
		// Dragging the joystick 100 pixels up for 1 s moves the wolf 8 units along z, matching the
		// base speed of 8.
		Run("touch Joystick 500 200", "drag Joystick 500 300", "wait 1", "lift Joystick", "wait 0.2");
		Assert.Equal(8, (player.transform.position - start).z, 0);
		Run("drag Joystick 560 300", "wait 0.1");
		Assert.Equal(start.x, player.transform.position.x, 3);
		// Holding W climbs to 55 to 58 units in 6 s. After release the height holds, and holding Q
		// brings the wolf back to 0.
		Run("press W", "wait 6");
		Assert.InRange(player.transform.position.y, 55, 58);
		Run("release W", "wait 1");
		var y = player.transform.position.y;
		Run("wait 1");
		Assert.Equal(y, player.transform.position.y, 1);
		Run("press Q", "wait 8", "release Q", "wait 0.1");
		Assert.Equal(0, player.transform.position.y, 1);
		// The action button doubles speed to 16 and widens the field of view; both return to
		// normal within about 4 s.
		Run("send Player OnActionButtonPressed", "wait 0.5");
		Assert.InRange(Camera.main.fieldOfView, 65, 80);
		Assert.Equal(16, player.speed);
		Run("wait 3.5");
		Assert.True(Camera.main.fieldOfView <= 60);
		Assert.Equal(8, player.speed);
	}

	[Fact]
	public void AttackHitsSeenAnimalsPlainAndHiddenOnesWithACrit()
	{
		// Level 5 gives one pack member, so the pack can be checked for joining the attack.
		Play(5);
		// A boar facing the wolf sees it and leaves idle. A hit on it deals between AttackMin and
		// four times AttackMax.
		var boar = Before("Boar", true);
		Run("wait 0.6");
		Assert.False(boar.IsIdle());
		Run("press E", "wait 0.1");
		Assert.InRange(boar.HpMax - boar.HpCurrent, player.AttackMin, player.AttackMax * 4);
		Assert.Contains(Pack(), m => m.targetToAttack == boar.gameObject);
		// A boar facing away stays idle and unseen, so the hit crits x4. Time runs at half speed
		// and the camera sits at the attack anchor for about 1.1 s, after which the boar is no
		// longer idle.
		var hidden = Before("Boar");
		Run("wait 0.4");
		Assert.True(hidden.IsIdle());
		Run("press E", "wait 0.1");
		Assert.Equal(0.5f, Time.timeScale);
		Assert.Equal(player.transform.Find("AttackCamera1Anchor").position.y, Camera.main.transform.position.y, 3);
		Run("wait 1.1");
		Assert.Equal(1, Time.timeScale);
		Assert.InRange(hidden.HpMax - hidden.HpCurrent, player.AttackMin * 4, player.AttackMax * 4);
		Assert.False(hidden.IsIdle());
		Assert.Contains("Crit x4!", Host.Show());
	}

	[Fact]
	public void StealthFollowsDistanceAndSpeed()
	{
		Play();
		// A hare 20 units away and facing away leaves the wolf hidden, and moving makes it
		// visible. With the target gone, the label is empty and the indicator hides.
		var hare = Before("Hare", false, 20);
		Run("wait 0.6");
		Assert.Equal("Hidden", Get<UILabel>("StealthLabel").text);
		Run("touch Joystick 500 200", "drag Joystick 500 300", "wait 0.6");
		Assert.Equal("Visible", Get<UILabel>("StealthLabel").text);
		Run("lift Joystick");
		Object.Destroy(hare.gameObject);
		Object.Destroy(spawner.targetNpc);
		Run("wait 0.6");
		Assert.Equal("", Get<UILabel>("StealthLabel").text);
		Assert.False(Obj("StealthIndicator").activeSelf);
	}

	[Fact]
	public void EatBesideAPreyAndDrinkAtThePond()
	{
		Play(5);
		var hare = Before("Hare");
		// One HP left, so a single level 5 attack kills the hare.
		hare.HpCurrent = 1;
		Run("press E", "wait 1.1");
		Assert.False(hare.IsAlive());
		Assert.Equal("Eat", Obj("EatButton").transform.Find("Label").GetComponent<UILabel>().text);
		player.HpCurrent = 50;
		// Eating locks input while the pack targets the carcass. About 3 s later it heals 20 % of
		// HpMax, cut to an int.
		Run("send HUD EatButtonPressed");
		Assert.False(player.IsInputEnabled);
		Assert.All(Pack(), m => Assert.Equal(hare.gameObject, m.targetToAttack));
		Run("wait 3.1");
		Assert.Equal(50 + (int)(player.HpMax * 0.2f), player.HpCurrent);
		Assert.True(player.IsInputEnabled);
		// Moving the wolf to this point switches the button label to Drink within 8 s.
		player.transform.position = new Vector3(300, 0.1f, 325);
		Run("wait 8");
		Assert.Equal("Drink", Obj("EatButton").transform.Find("Label").GetComponent<UILabel>().text);
		Assert.True(Obj("EatButton").activeSelf);
	}

	[Fact]
	public void HpComesBackEveryTenSeconds()
	{
		Play();
		player.HpCurrent = 50;
		// Play already waited 0.6 s, so 9.5 s more passes ten seconds of play and gives one +5 HP
		// tick.
		Run("wait 9.5");
		Assert.Equal(55, player.HpCurrent);
		Assert.Contains("+5 HP", Host.Show());
	}

	[Fact]
	public void DeadWolfRespawnsWithItsPack()
	{
		Play(5);
		// The wolf is moved away from the spawn point so that the respawn shows in its position.
		player.transform.position = new Vector3(350, 0, 350);
		player.AddDamage(1000, null, false);
		Assert.False(player.IsAlive());
		// About 4 s after death the wolf is back at full HP at SpawnPoint, and every pack member
		// is idle with no target.
		Run("wait 4.1");
		Assert.Equal(player.HpMax, player.HpCurrent);
		Assert.Equal(Obj("SpawnPoint").transform.position, player.transform.position);
		Assert.All(Pack(), m => Assert.True(m.IsIdle() && m.targetToAttack == null));
	}

	[Fact]
	public void LevelUpRefillsGrowsAndEndsTheGameAt30()
	{
		Play();
		// 10 xp at level 1 levels up, which refills HP at once and attaches the power-up effect;
		// the notification follows within 0.9 s.
		player.HpCurrent = 10;
		Account.Experience += 10;
		Assert.Equal(player.HpMax, player.HpCurrent);
		Assert.NotNull(player.transform.Find("powerUpD(Clone)"));
		Run("wait 0.9");
		Assert.Equal("level up", Get<TextMesh>("NotificationLabel").text);
		// At level 30 the wolf grows to 1.5 scale with four pack members, and the game-over text
		// appears within 6.5 s.
		Account.Level = 30;
		Assert.Equal(Vector3.one * 1.5f, player.transform.localScale);
		Assert.Equal(4, Pack().Length);
		Run("wait 6.5");
		Assert.Equal("You are the leader of the pack! Game over", Get<TextMesh>("NotificationLabel").text);
	}

	[Fact]
	public void TargetSpawnsNearTheWolfByLevelAndGoesWhenFar()
	{
		Play();
		var next = Vector3.zero;
		// Records where each new target appears.
		spawner.OnTargetSpawned += () => next = spawner.targetNpc.transform.position;
		Run("wait 2.5");
		var first = spawner.targetNpc;
		Assert.Contains(first.name, new[] { "Hare(Clone)", "Deer(Clone)" });
		// The first target at level 1 is a hare or a deer, placed 29 to 46 units from the wolf.
		Assert.InRange(Vector3.Distance(next, player.transform.position), 29, 46);
		// At level 21, with the wolf moved to (60, 0, 60), the old target is removed. The next one
		// spawns at x 85 and z of at least 85, and is one of the larger animals.
		Account.Level = 21;
		player.transform.position = new Vector3(60, 0, 60);
		Run("wait 5");
		Assert.True(first == null);
		Assert.True(next.x == 85 && next.z >= 85);
		Assert.Contains(spawner.targetNpc.name, new[] { "Boar(Clone)", "Elk(Clone)", "Bison(Clone)", "Bear(Clone)" });
		Assert.True(Obj("MapDot").activeSelf);
	}

	[Fact]
	public void AnimalsWanderSeeHearFleeAttackAndDie()
	{
		Play();
		// A boar 30 units away stays idle but wanders off its start point.
		var boar = Before("Boar", false, 30);
		var start = boar.transform.position;
		Run("wait 3");
		Assert.True(boar.IsIdle() && boar.transform.position != start);
		// A hare 6 units away and facing the wolf sees it at once and flees, so the distance
		// grows.
		var hare = Before("Hare", true, 6);
		Assert.True(hare.IsSeeEnemy);
		Run("wait 0.6");
		Assert.False(hare.IsIdle());
		var d = Vector3.Distance(hare.transform.position, player.transform.position);
		Run("wait 2");
		Assert.True(Vector3.Distance(hare.transform.position, player.transform.position) > d);
		var deer = Before("Deer", false, 4);
		// A deer facing away cannot see the wolf, but moving with the joystick makes it hear it.
		Run("touch Joystick 500 200", "drag Joystick 500 300", "wait 0.3", "lift Joystick");
		Assert.True(deer.IsHearEnemy);
		// A bison that faces the wolf from 3 units attacks and damages it.
		var bison = Before("Bison", true, 3);
		Run("wait 3");
		Assert.True(player.HpCurrent < player.HpMax);
		var fox = Before("Fox", true, 3);
		Run("wait 1");
		Assert.False(fox.IsIdle());
		int xp = 0;
		// OnExpChanged reports the total after the kill. The range check holds because experience
		// is still 0 at level 1 here.
		Account.OnExpChanged += v => xp = v;
		fox.AddDamage(1000, null, false);
		Assert.InRange(xp, fox.MIN_EXP, fox.MAX_EXP - 1);
		// About 9 s after death the fox object is destroyed, so the Unity null comparison passes.
		Run("wait 9.1");
		Assert.True(fox == null);
	}

	[Fact]
	public void PackJoinsByLevelFollowsAndGrows()
	{
		Play();
		// Pack size steps up at levels 5, 11, 25 and 30, and stays at 0 below 5.
		foreach (var (level, count) in new[] { (4, 0), (5, 1), (11, 2), (25, 3), (30, 4) })
		{
			Account.Level = level;
			Assert.Equal(count, Pack().Length);
		}
		Run("wait 3");
		// Member 1 follows about one unit ahead of the wolf and 3.5 to its right. At level 30 its
		// stats come from index 3 of the Account tables.
		var m = Pack().First(x => x.memberNumber == 1);
		Assert.InRange(Vector3.Distance(m.transform.position, player.transform.position + player.transform.forward + player.transform.right * 3.5f), 0, 2);
		Assert.Equal(Account.packMemberCrit[3], m.crit);
		Assert.Equal(Account.packMemberAttackMin[3], m.attackMin);
		Assert.Equal(Vector3.one * Account.packMemberSize[3], m.transform.localScale);
		// After the wolf attacks a bison, the pack keeps damaging it over the next 3 s.
		var bison = Before("Bison", true, 3);
		Run("press E", "wait 0.1");
		var hp = bison.HpCurrent;
		Run("wait 3");
		Assert.True(bison.HpCurrent < hp);
	}
}
