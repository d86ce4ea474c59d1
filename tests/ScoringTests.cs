using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The scoring rules of stage play (Game.getTotalScore, checkPinState, saveTemp/loadTemp), read off the board.</summary>
public class ScoringTests : LanePlay
{
	[Fact]
	public void TotalCountsStrikeAndSpareBonusesAndLastFrameBonusBall()
	{
		Enter();
		Throw(All);
		Intro();
		Throw(1, 2, 3, 4, 5, 6, 7);
		Throw(8, 9, 10);
		Intro();
		Throw(1, 2, 3, 4);
		Throw(5, 6);
		Intro();
		Throw(All);
		Intro();
		Throw(1, 2, 3, 4, 5, 6);
		Throw(7, 8, 9, 10);
		// After the spare in the last frame the rack is reset for the bonus ball, which ends the game.
		string screen = Throw(1, 2, 3, 4, 5);
		Assert.Equal("X=20|7/=34|42=40|X=60|6/5=75", Board(screen));
		Assert.Contains("MyScore/Total: 75", screen);
		Assert.Contains("StageResult/TotalScore: 75", screen);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void StrikeChainsNameDoubleTurkeyAndPerfectGame()
	{
		Enter();
		string[] notices = new string[7];
		string screen = "";
		for (int i = 0; i < 7; i++) {
			if (i > 0 && i < 5) {
				Intro();
			}
			screen = Throw(All);
			notices[i] = notice;
		}
		Assert.Equal(new[] { "Strike", "Double", "Turkey", "InARow4", "InARow5", "InARow6", "PerfectGame" }, notices);
		Assert.Equal("X=30|X=60|X=90|X=120|XXX=150", Board(screen));
		// A perfect game pays the perfect reward (3000 gold on stage 1) and counts as three stars.
		Assert.Contains("StageResult/TotalScore: 150", screen);
		Assert.Contains("Reward/Reward: + 3<size=30>K</size>", screen);
		Assert.Contains("TotalStar: 3/3000", Do("click Main", "wait 0.5"));
		NewHost();
		host.Start();
		Assert.Equal(8000, PlayerInfo.Instance.Gold);
		Assert.Equal(1, PlayerInfo.Instance.stagePerfectCount);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void NoticesNameSplitsSparesMissesAndGutters()
	{
		Enter();
		Throw(All);
		Assert.Equal("Strike", notice);
		Intro();
		// 7 and 10 left standing is the bedpost split; picking both up is a split made, and ends the strike chain.
		Throw(1, 2, 3, 4, 5, 6, 8, 9);
		Assert.Equal("BeadPost", notice);
		Throw(7, 10);
		Assert.Equal("SplitMade", notice);
		Intro();
		Throw(All);
		Assert.Equal("Strike", notice);
		Intro();
		Roll("gutter");
		Assert.Equal("Gutter", notice);
		string screen = Throw();
		Assert.Equal("Miss", notice);
		Assert.Equal("X=20|8/=40|X=50|00=50|", Board(screen));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void TempSaveKeepsScoresBonusPointsAndStrikeChainAcrossRestart()
	{
		host.Start();
		Do("click Stage", "click Stage1", "click ItemBox", "click Item2");
		Intro();
		Throw(All);
		Intro();
		Throw(All);
		NewHost();
		host.Start();
		string screen = Do("click Stage", "click Ok");
		Assert.Equal("X|X|||", Board(screen));
		Assert.Contains("MyScore/Total: 30<size=20>+1</size>", screen);
		Assert.Contains("Stage/StageNumber: 1 STAGE", screen);
		Intro();
		screen = Throw(All);
		Assert.Equal("Turkey", notice);
		Assert.Equal("X=30|X|X||", Board(screen));
		Assert.Empty(Engine.errors);
	}
}
