/*
 * Drives the menus from the mode choice through the level selector, gunsmith, options and help
 * pages, checking saved prefs, quality, volume and the printed screens. Runs with keepData reuse
 * the previous run's folder to check what was kept.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void ModeChoiceSetsQualityAndOpensOnlyTheOfflineSelector()
	{
		// The tap at 0.5 asks for a scene 'start' that is not registered, so only the log line
		// appears; the tap at 1.2 opens the offline selector.
		string output = Game.Run("0.5 tap 1000 360\n1.2 tap 300 360\n2 quit", prefs: "i graphicQuality 0");
		Assert.Equal(QualityLevel.Fastest, QualitySettings.currentLevel);
		Assert.Contains("Level 'start' (-1) couldn't be loaded", output);
		Assert.Equal("LevelSelector_single", Application.loadedLevelName);
	}

	[Fact]
	public void LevelSelectorPicksALevelShowsRecordsAndRankAndPlaysIt()
	{
		GUITexture bg = null;
		float alphaAfterPick = -1;
		// 150 total kills give rank 12 and 10 / 20: 50 past 100 is two bands of 20 with 10 over.
		string output = Game.Run(Game.ToSelector + "2.5 tap 380 390\n4 tap 640 100\n5 quit",
			prefs: "i kills_all 150\ni plays_all 3\ni arena_2_record_kill 12\ni arena_2_record_wave 3",
			steps: new (float, System.Action)[] {
				(2.5f, () => { bg = GameObject.Find("BackGround(Clone)").guiTexture; alphaAfterPick = bg.color.a; }) });
		string screen = Game.ScreenAt(output, 3.9f);
		Assert.Contains("box \"Streets\"", screen);
		Assert.Contains("box \"waves : 3\"", screen);
		Assert.Contains("box \"kills : 12\"", screen);
		Assert.Contains("box \"12\"", screen);
		Assert.Contains("box \"10 / 20\"", screen);
		Assert.Contains("box \"plays : 3\"", screen);
		Assert.Equal("bg_1", bg.texture.name);
		// The background's alpha is 0 in the frame the level is picked and above 0.4 by the end.
		Assert.Equal(0, alphaAfterPick);
		Assert.True(bg.color.a > 0.4f);
		Assert.Equal("arena_2", Application.loadedLevelName);
	}

	[Fact]
	public void RankAndProgressFollowTheKillBands()
	{
		// Bands are 10 kills below 100, 20 from 100, and 100 near 5499 (rank 99, 99 / 100); at
		// 5500 progress is not checked.
		foreach (var (kills, rank, progress) in new[] { (99, 9, "9 / 10"), (100, 10, "0 / 20"), (299, 19, "19 / 20"), (5499, 99, "99 / 100"), (5500, 100, "") })
		{
			Game.Run(Game.ToSelector + "2 quit", prefs: "i kills_all " + kills);
			var selector = Game.Script<LevelSelector_single>("LevelSelector");
			Assert.Equal(rank, selector.rank);
			if (progress != "") Assert.Equal(progress, selector.rankRemKill + " / " + selector.rankPerKill);
		}
	}

	[Fact]
	public void GunsmithUpgradeIsPaidWithSavedMoneyAndKept()
	{
		string output = Game.Run(Game.ToSelector + "2 tap 1000 143\n2.5 tap 150 504\n3 tap 1088 36\n3.5 quit", prefs: "i currentCash 2000");
		// Upgrading from 2000 leaves 600; a second run on the same data loads gunModBool[1] back.
		Assert.Equal("1", Game.Prefs("gunModBool_1"));
		Assert.Equal("600", Game.Prefs("currentCash"));
		Assert.Contains("button \"UpGraded\"", Game.ScreenAt(output, 3.4f));
		Game.Run(Game.ToSelector + "2.5 quit", keepData: true);
		Assert.True(LevelSelector_single.gunModBool[1]);
	}

	[Fact]
	public void GunsmithRefusesWhenMoneyIsShortAndAfterAnUpgrade()
	{
		string output = Game.Run(Game.ToSelector + "2 tap 1000 143\n2.5 tap 150 72\n3 tap 1088 36\n3.5 tap 150 504\n4 tap 1088 36\n5 quit",
			prefs: "i currentCash 1500\ni gunModBool_1 1");
		Assert.Contains("button \"Not enough money\"", Game.ScreenAt(output, 2.9f));
		Assert.Contains("button \"UpGraded\"", Game.ScreenAt(output, 4.9f));
		// Neither tap spends: cash stays 1500 and gunModBool_4 is never written.
		Assert.Equal("1500", Game.Prefs("currentCash"));
		Assert.Null(Game.Prefs("gunModBool_4"));
	}

	[Fact]
	public void OptionsSetSensitivityAimModeVolumeQualityAndLanguage()
	{
		string output = Game.Run(Game.ToSelector + "2 tap 1000 57\n2.2 tap 660 577\n2.3 tap 660 460\n2.5 tap 660 381\n2.6 tap 946 258\n3 tap 1180 396\n3.5 tap 1000 57\n4 tap 500 143\n5 quit");
		// The slider taps at x 660 must land about halfway, giving about 50 and 0.5.
		Assert.InRange(float.Parse(Game.Prefs("aimSensi"), System.Globalization.CultureInfo.InvariantCulture), 45, 55);
		Assert.Equal("1", Game.Prefs("aimMode"));
		Assert.InRange(AudioListener.volume, 0.45f, 0.55f);
		Assert.Equal("2", Game.Prefs("graphicQuality"));
		// Quality 2 is set as QualityLevel.Simple; language 1 titles the options box '設定'.
		Assert.Equal(QualityLevel.Simple, QualitySettings.currentLevel);
		Assert.Equal("1", Game.Prefs("Language"));
		Assert.Contains("box \"設定\"", Game.ScreenAt(output, 3.9f));
		Assert.Contains("button \"options\"", Game.ScreenAt(output, 4.9f));
	}

	[Fact]
	public void ButtonPositionsAreDraggedSavedUsedInTheArenaAndReset()
	{
		// Finger 1 drags the fire button 60 left and 30 up; the saved 896 246 becomes its inset in
		// the arena.
		string drag = "3 down 1 1020 280\n3.1 move 1 1000 290\n3.2 move 1 980 300\n3.3 move 1 960 310\n3.4 up 1\n";
		Game.Run(Game.ToSelector + "2 tap 1000 57\n2.5 tap 1180 540\n" + drag + "4 tap 640 360\n4.5 tap 500 143\n5 tap 640 100\n6 quit");
		Assert.Equal("896", Game.Prefs("FireBtnX"));
		Assert.Equal("246", Game.Prefs("FireBtnY"));
		Assert.Equal("(896, 246, 128, 128)", GameObject.Find("fireBtn(Clone)").guiTexture.pixelInset.ToString());
		Game.Run(Game.ToSelector + "2 tap 1000 57\n2.5 tap 1180 540\n3 tap 640 144\n3.5 quit", keepData: true);
		// After the reset tap the saved x reads 0 and the button is back at its default inset.
		Assert.Equal("0", Game.Prefs("FireBtnX"));
		Assert.Equal("(960, 216, 128, 128)", GameObject.Find("fireBtn(Clone)").guiTexture.pixelInset.ToString());
	}

	[Fact]
	public void ControlHelpDownloadsThePagesOnceAndShowsThemPageByPage()
	{
		string output = Game.Run(Game.ToSelector + "2 tap 250 57\n2.5 tap 640 360\n3 tap 640 360\n3.5 quit");
		// Both pages are saved in the data folder; the first, an unnamed 16x8 texture, is a
		// full-screen button, and two taps bring back 'play'.
		Assert.True(File.Exists(Path.Combine(Game.Data, "help_0.png")) && File.Exists(Path.Combine(Game.Data, "help_1.png")));
		Assert.Contains("button \"[16x8]\" (0, 0, 1280, 720)", Game.ScreenAt(output, 2.9f));
		Assert.Contains("button \"play\"", Game.ScreenAt(output, 3.4f));
		// With a bad URL but the saved pages kept, the first page still shows.
		output = Game.Run(Game.ToSelector + "2 tap 250 57\n2.5 quit", helpUrl: "file:///nowhere/", keepData: true);
		Assert.Contains("button \"[16x8]\"", Game.ScreenAt(output, 2.4f));
	}

	[Fact]
	public void ControlHelpSaysItCannotConnectFor3Seconds()
	{
		string output = Game.Run(Game.ToSelector + "2 tap 250 57\n6 quit", helpUrl: "file:///nowhere/");
		// The message is up at 4.9 and gone by 5.5 after the tap at 2, and nothing is saved.
		Assert.Contains("can't connect network", Game.ScreenAt(output, 4.9f));
		Assert.Contains("button \"play\"", Game.ScreenAt(output, 5.5f));
		Assert.False(File.Exists(Path.Combine(Game.Data, "help_0.png")));

		// A page that cannot be read is an error too, though the page after it loads.
		File.WriteAllText(Path.Combine(Game.Data, "help_0.png"), "not a png");
		output = Game.Run(Game.ToSelector + "2 tap 250 57\n6 quit", keepData: true);
		Assert.Contains("can't connect network", Game.ScreenAt(output, 4.9f));
	}

	[Fact]
	public void LeaderBoardFromTheSelectorShowsTheLevelsBoardWithTheAd()
	{
		// The tap at 380 390 picks arena_2, whose board is shown with an ad.
		string output = Game.Run(Game.ToSelector + "2 tap 380 390\n2.5 tap 250 130\n3 quit");
		Assert.Contains("leaderboard: show board_arena_2", output);
		Assert.Contains("ad: loadInterstitial", output);
		Assert.Contains("ad: displayInterstitial", output);
	}
}
