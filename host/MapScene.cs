// The level map: segments of level icons, the gates, the dialog manager and the dialogs the map opens
// (children of the manager, which finds a notification's target dialog among them by name).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using B = Build;

public static class MapScene
{
	public const int Branches = 3, Gates = 10, LevelsPerGate = 25;
	static Transform ui;

	static Text T(string name, Component parent)
	{
		return B.Add<Text>(name, parent.transform);
	}

	static FadeMenuScript Dialog(string name)
	{
		return B.Hidden(name, ui).AddComponent<FadeMenuScript>();
	}

	static C Dialog<C>(string name) where C : Component
	{
		return Dialog(name).gameObject.AddComponent<C>();
	}

	static FadeMenuScript Fade(Component c)
	{
		return c.GetComponent<FadeMenuScript>();
	}

	// Serialized private fields, set as the inspector would.
	static void Set(object o, params object[] pairs)
	{
		for (int i = 0; i < pairs.Length; i += 2)
			o.GetType().GetField((string)pairs[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, pairs[i + 1]);
	}

	static CoinPurchaseItemScript CoinItem(GameObject go)
	{
		var item = go.AddComponent<CoinPurchaseItemScript>();
		item.coinText = T("Coins", item);
		item.priceText = T("Price", item);
		return item;
	}

	static Sprite[] Sprites(int n)
	{
		var s = new Sprite[n];
		for (int i = 0; i < n; i++) s[i] = B.Blank();
		return s;
	}

	public static void Build()
	{
		// Made first, so its Start unlocks a newly won level before the dialog manager's Start reads the list.
		var map = B.Add<LevelSelectController>("LevelSelect");
		var pdm = B.Add<PromptDialogManager>("Dialogs");
		ui = pdm.transform;
		var ads = B.Add<UnityAdsManager>("UnityAdsManager");

		var confirm = Dialog<PurchaseConfirmedScript>("PurchaseConfirmed");
		confirm.messageText = T("Message", confirm);

		var money = Dialog<MonetisationDialogScript>("MonetisationDialog");
		money.storeButton = B.Add<Button>("StoreTab", money.transform);
		money.earnButton = B.Add<Button>("EarnTab", money.transform);
		money.moneyCountText = T("Coins", money);
		var store = B.Add<StorePanelScript>("StorePanel", money.transform);
		store.itemPrefab = CoinItem(B.Prefab("CoinItem")).gameObject;
		Set(store, "purchaseConfirm", confirm);
		money.storePanel = store.gameObject;
		var earn = B.Add<EarnPanelScript>("EarnPanel", money.transform);
		Set(earn, "adsManager", ads);
		earn.adsPanel = B.Obj("Ads", earn.transform);
		earn.fbPanel = B.Obj("FacebookLike", earn.transform);
		earn.twitterConnectPanel = B.Obj("TwitterConnect", earn.transform);
		earn.youtubePanel = B.Obj("Youtube", earn.transform);
		earn.googlePanel = B.Obj("GoogleLike", earn.transform);
		earn.twitterFollowPanel = B.Obj("TwitterFollow", earn.transform);
		money.earnPanel = earn.gameObject;

		var discounts = new FadeMenuScript[3];
		for (int i = 0; i < 3; i++)
		{
			var d = Dialog<DiscountDialog>("Discount" + (i == 0 ? 30 : i == 1 ? 40 : 50) + "Dialog");
			d.discount = (DiscountDialog.DiscountType)i;
			Set(d, "purchaseNewItem", CoinItem(B.Obj("NewPack", d.transform)), "purchaseOldItem", CoinItem(B.Obj("OldPack", d.transform)),
				"purchaseConfirm", confirm);
			discounts[i] = Fade(d);
		}

		var powerUp = Dialog<PowerUpDialog>("PowerUpDialog");
		string[] powers = Enum.GetNames(typeof(PowerType));
		powerUp.icon = B.Add<Image>("Icon", powerUp.transform);
		powerUp.sprites = Sprites(powers.Length);
		powerUp.name = T("Name", powerUp);
		powerUp.nameOfElemnt = powers;
		powerUp.nameDiscription = T("Description", powerUp);
		powerUp.nameOfDescription = powers;
		powerUp.price = T("Price", powerUp);
		powerUp.currentBalance = T("Coins", powerUp);

		var immortal = Dialog("ImmortalDialog");
		var maxLives = Dialog<MaxLivesDialog>("MaxLivesDialog");
		maxLives.text = T("Text", maxLives);
		maxLives.dialog = Fade(maxLives);
		var askFriends = Dialog<AskFriendsDialog>("AskFriendsDialog");
		askFriends.buttonTextAsk = T("Ask", askFriends);
		askFriends.buttonTextConnect = T("Connect", askFriends);
		var lives = Dialog<LifeDialog>("LifeDialog");
		Set(lives, "moreLives", Fade(lives), "askFriends", Fade(askFriends), "purchaseConfirmed", confirm, "currentBalance", T("Coins", lives));

		var sendItem = B.Prefab("SendLivesItem").AddComponent<FBSendLivesItem>();
		sendItem.nameText = T("Name", sendItem);
		sendItem.avatarImage = B.Add<RawImage>("Avatar", sendItem.transform);
		sendItem.selectToggle = B.Add<Toggle>("Toggle", sendItem.transform);
		var send = Dialog<FBSendLivesDialog>("FBSendLivesDialog");
		send.prefab = sendItem.gameObject;
		send.panel = B.Obj("Friends", send.transform).transform;
		send.livesCountText = T("Lives", send);
		send.sendButton = B.Add<Button>("Send", send.transform);

		var msgItem = B.Prefab("MessageItem").AddComponent<MessagesItemSript>();
		msgItem.avatarImage = B.Add<RawImage>("Avatar", msgItem.transform);
		msgItem.messageText = T("Message", msgItem);
		msgItem.buttonText = T("Button", msgItem);
		var messages = Dialog<MessagesDialogScript>("MessagesDialog");
		var view = B.Add<GridLayoutGroup>("Messages", messages.transform).gameObject.AddComponent<MessagesViewScript>();
		view.gameObject.AddComponent<RectTransform>();
		view.itemPref = msgItem.gameObject;
		view.maxLivesDialog = maxLives;
		view.immortal = immortal;
		messages.view = view;
		messages.messagesCountText = T("Count", messages);
		messages.sendLivesDialog = Fade(send);
		messages.immortal = immortal;

		var inviteItem = B.Prefab("InviteItem").AddComponent<InviteFriendItemScript>();
		inviteItem.nameText = T("Name", inviteItem);
		inviteItem.avatarImage = B.Add<RawImage>("Avatar", inviteItem.transform);
		inviteItem.selectToggle = B.Add<Toggle>("Toggle", inviteItem.transform);
		var invite = Dialog<InviteFriendsScript>("InviteFriendsDialog");
		var friends = B.Add<GridLayoutGroup>("Friends", invite.transform).gameObject;
		friends.AddComponent<RectTransform>();
		friends.AddComponent<SelectFriendsToInviteScript>().selectAllToggle = B.Add<Toggle>("SelectAll", invite.transform);
		invite.view = friends.AddComponent<InviteFriendsView>();
		invite.view.itemPref = inviteItem.gameObject;
		invite.sendInvitesButton = B.Add<Button>("Invite", invite.transform);
		invite.inviteButton = B.Add<FBInviteFriendsButtonSetActive>("InviteButton", invite.transform);
		invite.invitePowerupsItems = new List<InviteFriendPowerupItemView>();
		int[] goals = { 3, 5 };
		for (int i = 0; i < goals.Length; i++)
		{
			var reward = B.Add<InviteFriendPowerupItemView>("Reward" + goals[i], invite.transform);
			reward.name = "InviteReward" + goals[i];
			reward.countToGet = goals[i];
			reward.addCount = i + 1;
			reward.powerType = i == 0 ? PowerType.AIM : PowerType.HAMMER;
			reward.countText = T("Count", reward);
			invite.invitePowerupsItems.Add(reward);
		}

		var connect = Dialog<FacebookConnectDialog>("FacebookConnectDialog");
		Set(connect, "inviteFriends", invite);

		var achievements = Dialog("AchievementsDialog");
		for (int i = 0; i < AchievementsPrefs.AchievementList.Count; i++)
		{
			var row = B.Add<AchievementsItemScript>("Achievement" + i, achievements.transform);
			row.index = i;
			row.missionText = T("Mission", row);
			row.progressText = T("Progress", row);
			row.claimButton = B.Add<Button>("Claim", row.transform);
			row.claimedMark = B.Obj("Claimed", row.transform);
		}

		var bottom = B.Add<BottomLeftCanvas>("BottomLeftCanvas");
		bottom.messagesCountText = T("Messages", bottom);
		bottom.achievementsText = T("Achievements", bottom);
		bottom.messages = messages;
		bottom.achievements = achievements;
		bottom.FaceBookConnect = Fade(connect);
		messages.bottomLeftCanvas = bottom;

		var rate = Dialog<RateUsDialog>("RateUsDialog");
		rate.dialog = Fade(rate);
		var video = Dialog("WatchVideoDialog");
		Set(ads, "dialogForClose", video);
		Set(pdm, "watchVideoDialog", video, "gPlusDialog", Dialog("GooglePlusDialog"), "fBLikeDialog", Dialog("FacebookLikeDialog"),
			"tWFollowDialog", Dialog("TwitterFollowDialog"), "loginReminderPanel", Fade(connect), "promoDialog", Dialog("PromoDialog"),
			"rateUs", rate.dialog, "adsManager", ads, "inviteFriends", invite);
		pdm.discount30Dialog = discounts[0];
		pdm.discount40Dialog = discounts[1];
		pdm.discount50Dialog = discounts[2];
		pdm.monetizationDialog = Fade(money);
		pdm.monetizationDialogScript = money;
		pdm.achievmentDialog = achievements;

		var gateDialog = Dialog("OpenGateDialog");
		var open = B.Add<OpenGateScript>("OpenGate", gateDialog.transform);
		open.starsToOpenGateText = T("Stars", open);
		open.starsMissingText = T("Missing", open);
		open.timer = T("Timer", open);
		open.priceText = T("Price", open);
		Set(open, "dialog", gateDialog, "monetization", Fade(money));
		var gateInvite = Dialog<InviteFriendsForOpenGate>("GateInviteDialog");
		Set(gateInvite, "openGateScript", open);

		var play = Dialog("PlayDialog");
		map.playDialog = play;
		map.playLevelText = T("Level", play);
		map.livesDialog = Fade(lives);
		map.branches = new BranchPairSetup[Branches];
		for (int b = 0; b < Branches; b++)
		{
			var branch = map.branches[b] = B.Add<BranchPairSetup>("Branch" + b, map.transform);
			branch.firstLevel = 1 + b * LevelsPerGate;
			branch.lockedSprite = B.Blank();
			branch.starSprites = Sprites(4);
			branch.levelIcons = new Image[LevelsPerGate];
			for (int i = 0; i < LevelsPerGate; i++)
				branch.levelIcons[i] = B.Add<Image>("Level" + (branch.firstLevel + i), branch.transform);
			branch.theifDwarf = B.Obj("Dwarf", branch.transform).transform;
		}
		map.gates = new GatesScript[Gates];
		for (int g = 0; g < Gates; g++)
		{
			var gate = map.gates[g] = B.Add<GatesScript>("Gate" + (g + 1), map.transform);
			gate.gameObject.AddComponent<Image>();
			gate.gameObject.AddComponent<Button>();
			gate.gameObject.AddComponent<Animator>().enabled = false;
			T("Stars", gate);
			B.Obj("Lock", gate.transform);
			gate.lastLevelNumber = (g + 1) * LevelsPerGate;
			gate.starsToContinue = (g + 1) * 50;
			gate.openGateDialog = open;
			gate.branchSetup = map.branches[Math.Min(g + 1, Branches - 1)];
			gate.unlockedSprite = B.Blank();
		}
		B.Wake();
	}
}
