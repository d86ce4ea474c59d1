using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Stage play as a player does it: enter a stage, skip the camera, throw, read the board.</summary>
public abstract class LanePlay : Play
{
	protected string notice = "";

	/// <summary>From the main menu into stage 1; returns the screen once the ball can be thrown.</summary>
	protected string Enter()
	{
		host.Start();
		Do("click Stage", "click Stage1");
		return Intro();
	}

	/// <summary>The camera fly-over before a frame, skipped; the ball is offered after the frame notice.</summary>
	protected string Intro()
	{
		return Do("wait 1.1", "click CamSkip", "wait 1.1");
	}

	/// <summary>A throw: backswing, push, the pins named fall, the ball reaches the pit; the game counts
	/// (its notice kept in notice) and offers the next ball. Returns the screen.</summary>
	protected string Throw(params int[] pins)
	{
		return Roll(pins.Length > 0 ? "fall " + string.Join(" ", pins) : "");
	}

	/// <summary>A throw with the outcome given as a host command ("gutter", "fall …", "" for nothing hit).</summary>
	protected string Roll(string outcome)
	{
		Do("drag 0 -0.1", "drag 0 0.3");
		if (outcome != "") {
			Do(outcome);
		}
		Do("pit", "wait 2.1");
		notice = Notice();
		return Do("wait 1");
	}

	protected static int[] All = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };

	/// <summary>The PinStateNotice shown: its word (the sprite's name), "InARow" and the count for four
	/// strikes and more, "" for none.</summary>
	protected static string Notice()
	{
		Transform n = GameObject.Find("PinStateNotice").transform;
		Image text = n.Find("noticeText").GetComponent<Image>();
		if (text.enabled) {
			return text.sprite.name.Replace("_sprite", "");
		}
		Image count = n.Find("strikeNum0x").GetComponent<Image>();
		return n.Find("noticeTextStrike").GetComponent<Image>().enabled ? "InARow" + count.sprite.name.Trim(']').Split('[')[1] : "";
	}

	/// <summary>The score board as printed: each frame's marks and "=score", frames split by "|".</summary>
	protected static string Board(string screen)
	{
		List<string> frames = new List<string>();
		foreach (string line in screen.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("FrameBox"))) {
			string[] kv = line.Substring(line.IndexOf('/') + 1).Split(": ");
			if (kv[0] == "Frame") {
				frames.Add("");
			} else {
				frames[frames.Count - 1] += (kv[0] == "FrameScore" ? "=" : "") + kv[1];
			}
		}
		return string.Join("|", frames);
	}
}

public class StageTests : LanePlay
{
	private string TempSave { get { return Path.Combine(saves, "temp_stage.dat"); } }

	[Fact]
	public void DragThrowsAndFallenPinsScoreOnBoard()
	{
		Enter();
		// The backswing alone, or a push too short, does not throw.
		Assert.Contains("no throw in play", Do("drag 0 -0.1", "fall 1"));
		Assert.Contains("no throw in play", Do("drag 0 0.15", "fall 1"));
		string screen = Roll("fall 1 2 3 4 5 6 7 8 9 10");
		Assert.Equal("Strike", notice);
		Assert.Equal("X||||", Board(screen));
		Intro();
		// 3 and 10 left standing: the baby split.
		Throw(1, 2, 4, 5, 6, 7, 8, 9);
		Assert.Equal("BabySplit", notice);
		screen = Throw(3);
		Assert.Equal("X=19|81=28|||", Board(screen));
		Intro();
		Throw(1, 2, 3, 4, 5, 6);
		screen = Throw(7, 8, 9, 10);
		Assert.Equal("Spare", notice);
		Assert.Equal("X=19|81=28|6/||", Board(screen));
		Assert.Contains("MyScore/Total: 38", screen);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void ClearedStagePaysAndSavesGradeRewardBestAndNextOpensStage2()
	{
		Enter();
		for (int i = 0; i < 4; i++) {
			Throw(All);
			Intro();
		}
		Throw();
		string screen = Throw();
		Assert.Equal("X=30|X=60|X=80|X=90|00=90", Board(screen));
		Assert.Contains("StageResult/StageResult: 1 STAGE CLEAR", screen);
		Assert.Contains("StageResult/BestScore: BEST 90", screen);
		Assert.Contains("Reward/Reward: + 1.5<size=30>K</size>", screen);
		Assert.Contains("buttons: Share RewardAd(off) Retry Main Next", screen);
		Do("wait 2.5");
		Assert.Equal(3, StarsShown());
		Assert.False(File.Exists(TempSave));
		screen = Do("click Next", "wait 0.5");
		Assert.Contains("scene: GameScene", screen);
		Assert.Contains("Stage/StageNumber: 2 STAGE", screen);
		NewHost();
		host.Start();
		Assert.Equal(6500, PlayerInfo.Instance.Gold);
		Assert.Equal(1, PlayerInfo.Instance.clearLevel);
		Assert.Equal(3, PlayerInfo.Instance.getClearGrade(1));
		Assert.Equal(90, PlayerInfo.Instance.getBestScore(1));
		screen = Do("click Stage");
		Assert.Contains("TotalStar: 3/3000", screen);
		Assert.Contains(" Stage2 ", screen);
		Assert.Empty(Engine.errors);
	}

	/// <summary>How many of the result's star images show.</summary>
	private static int StarsShown()
	{
		Transform result = GameObject.Find("StageResult").transform;
		return new[] { "Star1", "Star2", "Star3" }.Count(s => result.Find(s + "/Image").GetComponent<Image>().enabled);
	}

	[Fact]
	public void ContinueAddsFrameForDiamondsElseSendsToShop()
	{
		Enter();
		Throw(All);
		Intro();
		Throw();
		Throw();
		Intro();
		Throw(All);
		Intro();
		Throw();
		Throw();
		Intro();
		Throw();
		string screen = Throw();
		Assert.Equal("X=10|00=10|X=20|00=20|00=20", Board(screen));
		Assert.Contains("popup: ContinuePopup", screen);
		Assert.Contains("Price: 5", screen);
		// No diamonds: the offer to go to the shop, whose Ok opens the diamond shop.
		Assert.Contains("Not enough diamonds", Do("click Yes"));
		Assert.Contains("popup: DiamondPopup", Do("click Ok"));
		Do("click Close");
		PlayerInfo.Instance.Diamond = 7;
		screen = Do("click Yes");
		Assert.DoesNotContain("ContinuePopup", screen);
		Assert.Contains("FrameBoxLast(Clone)/Frame: 6", screen);
		Assert.Equal(2, PlayerInfo.Instance.Diamond);
		Intro();
		Throw();
		screen = Throw();
		Assert.Equal("X=10|00=10|X=20|00=20|00=20|00=20", Board(screen));
		// The second continue costs one more.
		Assert.Contains("Price: 6", screen);
		screen = Do("click No");
		Assert.Contains("StageResult/StageResult: 1 STAGE FAILURE", screen);
		Assert.Contains("RequireScore: CLEAR 30", screen);
		Assert.Contains("Next(off)", screen);
		screen = Do("click Retry", "wait 0.5");
		Assert.Contains("scene: GameScene", screen);
		Assert.Contains("MyScore/Total: 0", screen);
		NewHost();
		host.Start();
		Assert.Equal(2, PlayerInfo.Instance.Diamond);
		Assert.Equal(0, PlayerInfo.Instance.clearLevel);
		Assert.Equal(5000, PlayerInfo.Instance.Gold);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void StoppedStageIsOfferedAgainAndResumes()
	{
		Enter();
		Throw(All);
		Intro();
		Throw(1, 2, 3);
		Throw(4, 5, 6, 7, 8, 9, 10);
		Assert.True(File.Exists(TempSave));
		NewHost();
		host.Start();
		string screen = Do("click Stage");
		Assert.Contains("popup: ChoicePopup", screen);
		Assert.Contains("Do you want to continue your saved game?", screen);
		screen = Do("click Ok");
		Assert.Contains("scene: GameScene", screen);
		Assert.Equal("X=20|3/|||", Board(screen));
		Intro();
		screen = Throw(1, 2, 3, 4, 5, 6, 7, 8, 9);
		Assert.Equal("X=20|3/=39|9||", Board(screen));
		// Declining the saved game deletes it; the stage map opens, and the next Stage goes there directly.
		NewHost();
		host.Start();
		Do("click Stage");
		screen = Do("click Cancel", "wait 0.5");
		Assert.Contains("scene: StageScene", screen);
		Assert.False(File.Exists(TempSave));
		Do("click Main", "wait 0.5");
		Assert.Contains("scene: StageScene", Do("click Stage", "wait 0.5"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void EachItemTakesOneFromStockAndActs()
	{
		host.Start();
		Do("click Stage", "click Stage1");
		Assert.Contains("Item0/Count: 2", Do("click ItemBox"));
		string screen = Do("click Item0", "click Item1", "click Item2", "click Item3", "click Item4");
		for (int i = 0; i < 5; i++) {
			Assert.Contains("Item" + i + "/Count: 1", screen);
			Assert.Contains(" Item" + i + "(off) ", screen);
		}
		MoveBall ball = Game.Instance._ball;
		Assert.Equal(1.5f, ball.transform.localScale.x);
		Assert.True(ball._twinBall.gameObject.activeSelf);
		Assert.Equal(LayerMask.NameToLayer("GhostBall"), ball.gameObject.layer);
		Assert.True(ball.GetComponent<MeshRenderer>().material.color.a < 1f);
		// One pin, picked at random, is the bonus pin.
		int bonus = BonusPin();
		Intro();
		Do("drag 0 -0.1", "drag 0 0.3");
		Assert.Contains("the gutter blocker keeps the ball out", Do("gutter"));
		screen = Do("fall " + bonus, "pit", "wait 3.1");
		// The bonus pin down is a point more.
		Assert.Contains("MyScore/Total: 1<size=20>+1</size>", screen);
		// Items are for a ball at rest: not while the second ball is offered.
		Assert.Contains("no button ItemBox on screen", Do("click ItemBox"));
		NewHost();
		host.Start();
		PlayerInfo p = PlayerInfo.Instance;
		Assert.Equal(new[] { 1, 1, 1, 1, 1 }, new[] { p.Item_SizeUp, p.Item_NoGutter, p.Item_BonusPin, p.Item_TwinBall, p.Item_GhostBall });
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void ItemWithNoneLeftIsBoughtWithDiamonds()
	{
		host.Start();
		PlayerInfo.Instance.Item_TwinBall = 0;
		Do("click Stage", "click Stage1");
		Assert.Contains("Item3/Count: 5", Do("click ItemBox"));
		Assert.Contains("ItemPurchase/Price: 5", Do("click Item3"));
		Assert.Contains("Not enough diamonds", Do("click Buy"));
		Assert.Contains("popup: DiamondPopup", Do("click Ok"));
		Do("click Close");
		Assert.False(Game.Instance._ball._twinBall.gameObject.activeSelf);
		PlayerInfo.Instance.Diamond = 12;
		string screen = Do("click Buy");
		Assert.DoesNotContain("ItemPurchase", screen);
		Assert.Contains(" Item3(off) ", screen);
		Assert.True(Game.Instance._ball._twinBall.gameObject.activeSelf);
		NewHost();
		host.Start();
		Assert.Equal(7, PlayerInfo.Instance.Diamond);
		Assert.Equal(0, PlayerInfo.Instance.Item_TwinBall);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void PauseStopsTimeAndBackKeyPauses()
	{
		Enter();
		Do("drag 0 -0.1", "drag 0 0.3", "fall 1 2 3 4", "pit");
		string screen = Do("back");
		Assert.Contains("popup: PausePopup", screen);
		Assert.Equal(0f, Time.timeScale);
		// Paused, the throw is not counted however long it waits.
		Assert.Contains("MyScore/Total: 0", Do("wait 5"));
		screen = Do("click Continue");
		Assert.DoesNotContain("PausePopup", screen);
		Assert.Equal(1f, Time.timeScale);
		Assert.Contains("MyScore/Total: 4", Do("wait 3.1"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void PauseRetryRestartsAndMainLeavesTheStage()
	{
		Enter();
		Throw(All);
		Intro();
		Assert.True(File.Exists(TempSave));
		Assert.Contains("Do you want to start over?", Do("click Pause", "click Retry"));
		string screen = Do("click Ok", "wait 0.5");
		Assert.Contains("scene: GameScene", screen);
		Assert.Contains("MyScore/Total: 0", screen);
		Assert.False(File.Exists(TempSave));
		Intro();
		Throw(All);
		Intro();
		Assert.True(File.Exists(TempSave));
		Do("click Pause", "click Main");
		screen = Do("click Ok", "wait 0.5");
		Assert.Contains("scene: StageScene", screen);
		Assert.False(File.Exists(TempSave));
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void FirstStageShowsTutorialSteps()
	{
		Enter();
		Transform tutorial = Game.Instance.ingameUI._tutorialPopup.transform;
		// The ball offered: the touch hint.
		Assert.True(tutorial.gameObject.activeSelf);
		Assert.True(tutorial.Find("_imgHand").gameObject.activeSelf);
		// Thrown: the tilt hint, gone once the ball is well down the lane.
		Do("drag 0 -0.1", "drag 0 0.3");
		Assert.True(tutorial.Find("_tilt").gameObject.activeSelf);
		Assert.False(tutorial.Find("_imgHand").gameObject.activeSelf);
		Do("wait 3.2");
		Assert.False(tutorial.gameObject.activeSelf);
		Do("fall 1 2 3 4 5 6 7 8 9 10", "pit", "wait 3.1");
		// Shown once: not again for the next frame.
		Intro();
		Assert.False(tutorial.gameObject.activeSelf);
		Assert.Empty(Engine.errors);
	}
}
