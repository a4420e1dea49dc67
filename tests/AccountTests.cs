/*
 * Checks that experience carries into new levels and survives restarts, that an unreadable save
 * starts a fresh account, that stat bonuses and pack sizes step up at set levels, and that
 * Russian, Ukrainian and Belarusian system languages all get Russian text while unknown keys come
 * back as themselves.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AccountTests : GameTest
{
	[Fact]
	public void ExperienceCarriesThroughLevelsAndIsSaved()
	{
		Account.Experience = 5;
		Account.Experience += 300;
		// 5 plus 300 lands on level 8 with no experience left over.
		Assert.Equal((8, 0), (Account.Level, Account.Experience));
		Restart();
		Assert.False(Account.IsNewGame);
		Assert.Equal((8, 0), (Account.Level, Account.Experience));
		Account.Level = 30;
		Restart();
		// At level 30 the added experience stays as experience instead of raising the level, and
		// it still does after another restart.
		Account.Experience += 1000;
		Restart();
		Assert.Equal((30, 1000), (Account.Level, Account.Experience));
	}

	[Fact]
	public void CorruptSaveStartsNewAccount()
	{
		Account.Level = 9;
		File.WriteAllText(SaveFile, "not a save");
		Restart();
		Assert.True(Account.IsNewGame);
		Assert.Equal((1, 0), (Account.Level, Account.Experience));
	}

	/// <summary>
	/// Sets Account.Level to each given level in turn and reads the stat there, leaving the last
	/// level set.
	/// </summary>
	static float[] AtLevels(Func<float> stat, params int[] levels)
	{
		return levels.Select(l => { Account.Level = l; return stat(); }).ToArray();
	}

	[Fact]
	public void StatBonusesRiseAtTheirLevels()
	{
		Assert.Equal(new[] { 1f, 1.25f, 1.25f, 1.5f, 1.5f, 2f }, AtLevels(() => Account.HPOnLvl, 2, 3, 8, 9, 14, 15));
		Assert.Equal(new[] { 1f, 1.1f, 1.1f, 1.2f, 1.2f, 1.5f }, AtLevels(() => Account.DamageOnLvl, 1, 2, 7, 8, 13, 14));
		Assert.Equal(new[] { 1f, 1.05f, 1.05f, 1.1f, 1.1f, 1.15f }, AtLevels(() => Account.SpeedOnLvl, 3, 4, 9, 10, 15, 16));
		Assert.Equal(new[] { 10f, 15f, 15f, 25f }, AtLevels(() => Account.CritsOnLvl, 6, 7, 12, 13));
	}

	[Fact]
	public void PackGrowsAtItsLevels()
	{
		Assert.Equal(new[] { 0f, 1, 1, 2, 2, 3, 3, 4 }, AtLevels(() => Account.PackMembersOnLvl, 4, 5, 10, 11, 24, 25, 29, 30));
		Assert.Equal(new[] { 0f, 1, 1, 2, 2, 3 }, AtLevels(() => Account.PackMembersGrowOnLvl, 5, 6, 11, 12, 19, 20));
	}

	[Fact]
	public void StringsFollowSystemLanguage()
	{
		Assert.False(I18n.IsRussian());
		Assert.Equal("Quit the game?", I18n.GetString("ui.confirm_exit"));
		Assert.Equal("ui.no_such_key", I18n.GetString("ui.no_such_key"));
		foreach (var language in new[] { SystemLanguage.Russian, SystemLanguage.Ukrainian, SystemLanguage.Belarusian })
		{
			Application.systemLanguage = language;
			I18n.LoadText();
			Assert.True(I18n.IsRussian());
			Assert.Equal("Выйти из игры?", I18n.GetString("ui.confirm_exit"));
			Assert.Equal("ui.no_such_key", I18n.GetString("ui.no_such_key"));
		}
	}
}
