using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using GameAnalyticsSDK;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class MetaRulesTests : MetaTest
{
	// The first launch was this many days ago.
	static void FirstRunDaysAgo(double days)
	{
		new TimeTrigger("DAY_STATUS_TO_SHOW_WINDOWS").SaveTime(DateTime.Now.AddDays(-days));
		GameStatics.Reset();
	}

	[Theory]
	[InlineData("timer")]
	[InlineData("coins")]
	[InlineData("invites")]
	public void Gate_HoldsTheNextLevelsUntilOpenedByItsTimerCoinsOrInvites(string way)
	{
		Progress(25, 3, false);
		LevelSelectController.NewUnlockedLevel = 26;
		ToMap();
		Assert.Equal(25, LevelPrefs.LevelList.Count);
		Find<LevelSelectController>().gates[0]._OnClicked();
		Assert.Equal("OpenGateDialog", TopDialog());
		Assert.True(Scheduled(NotificationType.GatesOpened));
		var open = Find<OpenGateScript>();
		if (way == "timer")
			GatePrefs.trigger.SaveTime(DateTime.Now.AddSeconds(-1));
		if (way == "coins")
		{
			Give(30);
			open._BuyOpenGate();
			Assert.Equal("MonetisationDialog", TopDialog());
			Assert.Equal(30, Coins);
			Give(5);
			open._BuyOpenGate();
			Assert.Equal(0, Coins);
		}
		if (way == "invites")
		{
			for (int i = 0; i < 10; i++) FakeGraph.AddFriend("40" + i, "Friend " + i, false);
			SocialManager.GetInstance().LoginToFacebook(result => { });
			Show("GateInviteDialog");
			Dialog<InviteFriendsForOpenGate>("GateInviteDialog")._InviteFriends();
		}
		Run(4f);
		Assert.Equal(26, LevelPrefs.LevelList.Count);
		Assert.Equal(GatesScript.COMPLETED, GatePrefs.GetCurrentGate(1).State);
		Assert.Equal("PlayDialog", TopDialog());
		Assert.Contains(Notifications("CancelNotification"), c => c[2] == "13");
		NoErrors();
	}

	[Fact]
	public void Discounts_OfferedFromTheirDay_DeclinedStayListed_BoughtGoBackToFullPrice()
	{
		FirstRunDaysAgo(6.5);
		SettingsScript.Discount40 = 2;
		ToMap();
		Assert.Equal(new[] { 1, 2, 0 }, new[] { SettingsScript.Discount30, SettingsScript.Discount40, SettingsScript.Discount50 });
		var items = OpenStore();
		Assert.Equal(new[] { "50 $0.99", "120 $1.99", "1400 $19.99", "3750 $49.99", "300 $3.49", "650 $5.99" }, Packs(items));
		SoomlaStore.BillingPays = true;
		items[5]._Buy();
		Assert.Equal(3, SettingsScript.Discount40);
		Assert.Equal(650, Coins);
		Dialog<FadeMenuScript>("MonetisationDialog")._CloseDialog();
		Assert.Equal(new[] { "50 $0.99", "120 $1.99", "650 $9.99", "1400 $19.99", "3750 $49.99", "300 $3.49" }, Packs(OpenStore()));
		Show("Discount40Dialog");
		Assert.Equal(new[] { "650 $5.99", "650 $9.99" }, Packs(Children<CoinPurchaseItemScript>(Dialog<DiscountDialog>("Discount40Dialog"))));
		NoErrors();
	}

	[Fact]
	public void Billing_AnswersUnpaid_NothingIsGiven()
	{
		ToMap();
		OpenStore()[2]._Buy();
		Assert.Equal(0, Coins);
		Assert.True(ImmortalLives.Instance.ShouldDie());
		Assert.Equal("MonetisationDialog", TopDialog());
		Assert.DoesNotContain(GameAnalytics.Events, e => e[0].StartsWith("Business"));
		NoErrors();
	}

	[Fact]
	public void Lives_ComeBackOneEveryHalfHourWhileAway_UpToFive()
	{
		Launch();
		LifeManager.instance.TakeLife(4, "Test", "Spent");
		Run(0.1f);
		Assert.Equal(1, Lives);
		Assert.True(Scheduled(NotificationType.RestoreLifes));
		new TimeTrigger("LifeRestoreTime").SaveTime(DateTime.Now.AddMinutes(-65));
		Relaunch();
		Assert.Equal(4, Lives);
		new TimeTrigger("LifeRestoreTime").SaveTime(DateTime.Now.AddHours(-10));
		Relaunch();
		Assert.Equal(5, Lives);
		Assert.False(PlayerPrefs.HasKey("LifeRestoreTime"));
		Assert.Contains(Notifications("CancelNotification"), c => c[2] == "5");
		NoErrors();
	}

	[Fact]
	public void UnlimitedLives_AfterMilestoneLevel_FirstShotFree_RegenerationBackWhenOver()
	{
		Progress(75);
		Launch();
		LifeManager.instance.TakeLife(2, "Test", "Spent");
		Navigate.LevelSelect();
		Run();
		Assert.False(ImmortalLives.Instance.ShouldDie());
		Assert.False(LifeManager.instance.isTimerEnabled);
		LifeManager.instance.TakeLife(EventLifeTake.Levels);
		Assert.Equal(5, Lives);
		new TimeTrigger("immortal_due_date").SaveTime(DateTime.Now.AddSeconds(-1));
		Relaunch();
		LifeManager.instance.TakeLife(EventLifeTake.Levels);
		Assert.Equal(4, Lives);
		Assert.True(LifeManager.instance.isTimerEnabled);
		NoErrors();
	}

	[Fact]
	public void NotificationsOff_NothingScheduled_TurnedOnSchedulesAgain()
	{
		SettingsScript.isNotificationsEnabled = false;
		Launch();
		LifeManager.instance.TakeLife(1, "Test", "Spent");
		Run(0.1f);
		Assert.Empty(Notifications("SetNotification"));
		Assert.Empty(Notifications("SetRepeatingNotification"));
		Settings()._SetNotifications(true);
		Assert.True(Scheduled(NotificationType.Activity21hour));
		Assert.True(Scheduled(NotificationType.DailyVideo));
		NoErrors();
	}

	[Fact]
	public void BackKey_ClosesTheTopDialog_AndStaysInTheScene()
	{
		ToMap();
		var connect = Find<FacebookConnectDialog>();
		Back();
		Assert.False(connect.gameObject.activeSelf);
		Assert.Null(TopDialog());
		Assert.Equal("LevelSelectScene", Application.loadedLevelName);
		NoErrors();
	}

	[Fact]
	public void RateUs_AfterLevel10_AgainWhenTheReminderIsDue()
	{
		Progress(9);
		ToMap();
		Play(10);
		Find<GameplayController>().AnnounceVictory();
		Run(4f);
		Assert.Equal("RateUsDialog", TopDialog());
		Find<RateUsDialog>()._RemindLater();
		Relaunch();
		Navigate.LevelSelect();
		Run();
		Assert.NotEqual("RateUsDialog", TopDialog());
		new TimeTrigger("REMIND_DATE").SaveTime(DateTime.Now.AddMinutes(-1));
		Relaunch();
		Navigate.LevelSelect();
		Run();
		Assert.Equal("RateUsDialog", TopDialog());
		NoErrors();
	}

	[Fact]
	public void Facebook_SendLivesToPickedFriends_AskForLives_InviteMilestonesRewardOnce()
	{
		FakeGraph.AddFriend("200", "Ann", true);
		FakeGraph.AddFriend("300", "Bob", true);
		for (int i = 1; i <= 5; i++) FakeGraph.AddFriend("40" + i, "Friend " + i, false);
		ToMap();
		Find<FacebookConnectDialog>()._LoginToFacebook();
		Show("FBSendLivesDialog");
		var send = Find<FBSendLivesDialog>();
		var rows = Children<FBSendLivesItem>(send.panel);
		Assert.Equal(2, rows.Count);
		rows[0]._SetChecked(true);
		Assert.Equal("4", send.livesCountText.text);
		send.SendLives();
		Assert.Equal(4, Lives);
		Assert.Single(FakeGraph.Sent, r => r.ActionType == "send");
		// Opened again: each friend listed once, unpicked.
		Show("FBSendLivesDialog");
		Assert.Equal(new[] { "Ann", "Bob" }, Children<FBSendLivesItem>(send.panel).Select(r => r.nameText.text + (r.selectToggle.isOn ? " picked" : "")));
		Dialog<AskFriendsDialog>("AskFriendsDialog")._AskFriendsALife();
		Assert.Equal(2, FakeGraph.Sent.Count(r => r.ActionType == "askfor"));
		Show("InviteFriendsDialog");
		var invite = Find<InviteFriendsScript>();
		FakeGraph.DialogPicks = new List<string> { "401", "402", "403" };
		invite._InviteFriends();
		Assert.Equal(3, Balance("AIM_good_game"));
		FakeGraph.DialogPicks = null;
		invite._InviteFriends();
		Run(0.1f);
		Assert.Equal(new[] { 3, 2 }, new[] { Balance("AIM_good_game"), Balance("HAMMER_good_game") });
		Assert.False(invite.gameObject.activeSelf);
		NoErrors();
	}
}
