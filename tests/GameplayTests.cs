/*
 * Drives whole levels end to end through the engine loop. Play seeds the random generator, starts
 * the scenes, opens the map and plays a level from its dialog. Each test then steers the game with
 * touches, key presses and button clicks, stepping EngineLoop one frame at a time or for set spans
 * of game time. Cells and Diff turn the board into "column:row=code" words and report which ones
 * went or came, and most tests compare that report with an expected string. Every test ends with
 * NoErrors, which asserts that EngineLoop.Errors is empty.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Levels played on the game scene the host builds, through touches, buttons and keys.
public class GameplayTests : GameTest
{
	/// <summary>
	/// Each finder searches again on every access, so it reflects whichever scene is loaded at that
	/// moment.
	/// </summary>
	internal static BubbleBoard Board => Object.FindObjectOfType<BubbleBoard>();
	internal static ShootController Shooter => Object.FindObjectOfType<ShootController>();
	internal static GameplayController Gameplay => Object.FindObjectOfType<GameplayController>();
	internal static Game Game => Object.FindObjectOfType<Game>();
	internal static GameHUDComponent Hud => Object.FindObjectOfType<GameHUDComponent>();

	// The player opens the app, goes to the map and plays the level from its play dialog.
	internal static void Play(int level, Action before = null)
	{
		// A fixed seed makes dealt colours and other random picks repeat on every run, and the
		// expected colours and cells in these tests rely on it.
		UnityEngine.Random.InitState(7);
		Scenes.Start();
		// Gives the first scene time to finish starting up before navigating away from it.
		EngineLoop.Run(0.2f);
		Navigate.LevelSelect();
		EngineLoop.Run(0.5f);
		// before runs with the map loaded but the level not yet opened, so coins or boosters given
		// there already count when play begins.
		before?.Invoke();
		LevelSelectController.ShowPlayDialog(level);
		Object.FindObjectOfType<LevelSelectController>()._Play();
		// 1.5 seconds of game time let the game scene load and the board and first bullets come
		// in.
		EngineLoop.Run(1.5f);
	}

	// Column from 0, row from the top as in the level file.
	internal static Vector3 Cell(int column, int row) => Board.CalculateLocalPosition(new Position(column, -row));

	/// <summary>
	/// Uses the same negated row as Cell; First throws when no bubble sits in that cell, which
	/// fails the test.
	/// </summary>
	internal static BubbleHolder At(int column, int row) => Board._bubbleList.First(h => h.Position.Equals(column, -row));

	// A finger on a world point: down one frame, then lifted (or held).
	internal static void Touch(Vector3 world, bool lift = true)
	{
		Camera cam = Camera.main;
		float h = cam.orthographicSize, w = h * cam.aspect;
		Vector3 d = world - cam.transform.position;
		// Inverts Camera.ScreenToWorldPoint: an offset d from the camera becomes d/(2w)+0.5 of the
		// screen width, and likewise for height. A point at the camera's own position gives (360,
		// 640) on the 720 by 1280 screen.
		var screen = new Vector3((d.x / (2 * w) + 0.5f) * Screen.width, (d.y / (2 * h) + 0.5f) * Screen.height, 0);
		// The first frame presses and holds, so GetMouseButtonDown is seen once.
		Input.SetMouse(screen, true, true, false);
		EngineLoop.Frame();
		// The second frame clears down and either lifts or keeps holding; holding leaves an aim
		// line drawn without shooting.
		Input.SetMouse(screen, false, !lift, lift);
		EngineLoop.Frame();
	}

	// Waits for a loaded bullet that may fly, shoots it at the point and lets the board settle.
	internal static void Shoot(Vector3 world, float settle = 3f)
	{
		// Steps at most 300 frames until a bullet is loaded, standing still and allowed to fly.
		// After that it touches anyway, so a bullet that never gets ready fails a later assertion
		// instead of hanging.
		for (int i = 0; i < 300 && (Shooter.GetLoadedBubble() == null || Shooter.GetLoadedBubble().isMoving || !Shooter.CanShoot); i++)
			EngineLoop.Frame();
		Touch(world);
		// settle is game time for the shot to fly, stick and resolve its pops and drops;
		// SpecialBubbles passes 0 and steps the frames itself.
		EngineLoop.Run(settle);
	}

	/// <summary>
	/// Finds the id whose code matches in BubbleFactory.IdDict and puts it on the loaded bullet;
	/// First throws if no id has that code.
	/// </summary>
	internal static void LoadBullet(string code) =>
		Shooter.GetLoadedBubble().SetBubble(BubbleFactory.IdDict.First(p => p.Value == code).Key);

	// The board as "column:row=code" cells.
	internal static string Cells() => string.Join(" ", Board._bubbleList.Select(h => h.Position.GetX() + ":" + -h.Position.GetY() + "=" + BubbleFactory.IdDict[h.ID]));

	internal static string Diff(string before, string after)
	{
		string[] a = before.Split(' '), b = after.Split(' ');
		// Except works on sets, so repeated words collapse and order is lost. Removed words come
		// first with "-", then added ones with "+". Example: before "1:0=r 2:0=b" and after "2:0=b
		// 3:0=y" give "-1:0=r +3:0=y". An unchanged board gives the empty string.
		return string.Join(" ", a.Except(b).Select(c => "-" + c).Concat(b.Except(a).Select(c => "+" + c)));
	}

	/// <summary>
	/// The fill counts of the god buttons, in the order the HUD keeps its buttons.
	/// </summary>
	internal static int[] Meters() => Hud.buttons.OfType<GodButton>().Select(g => g.currentFillCount).ToArray();

	internal static void NoErrors() => Assert.Empty(EngineLoop.Errors);

	[Fact]
	public void LevelFile_IsLaidOutRowByRow_WithItsShots()
	{
		Play(1);
		// Blank lines are dropped. The first line's first space-separated number is the shot
		// count, and each later line is one row of tab-separated codes.
		string[] lines = File.ReadAllLines(Path.Combine(Resources.Root, "MapData/L1.txt")).Where(l => l.Trim() != "").ToArray();
		// The SelectMany index gives the row and the Select index the column, so each code becomes
		// "col:row=code", the same form that Cells uses.
		var cells = lines.Skip(1).SelectMany((line, row) => line.Split('\t').Select((code, col) => col + ":" + row + "=" + code.Trim()));
		// X marks a cell with no bubble. Both sides are sorted so that only the set of cells is
		// compared.
		Assert.Equal(cells.Where(c => !c.EndsWith("=X")).OrderBy(c => c), Cells().Split(' ').OrderBy(c => c));
		Assert.Equal(int.Parse(lines[0].Split(' ')[0]), Game.RemainShoot);
		Assert.Equal(Game.RemainShoot.ToString(), Hud.shotsText.text);
		// Rows are 0.425 apart from the top limit down; odd rows sit half a cell to the right.
		Vector3 top = Cell(0, 0), odd = Cell(0, 1);
		Assert.Equal(GameplayController.TopLimit, top.y, 3);
		Assert.Equal(0.2125f, odd.x - top.x, 3);
		Assert.Equal(-0.425f, odd.y - top.y, 3);
		// Every bubble stands exactly at the position computed from its cell.
		Assert.All(Board._bubbleList, h => Assert.Equal(Board.CalculateLocalPosition(h.Position), h.transform.position));
		Assert.True(Gameplay.gameStarted);
		Assert.Equal(Shooter.LoadedPosition.position, Shooter.GetLoadedBubble().transform.position);
		NoErrors();
	}

	[Fact]
	public void Shot_BouncesOffTheWall_SticksToTheNearestCellOrTheCeiling_AndTheNextBulletLoads()
	{
		Play(1);
		BubbleHolder bullet = Shooter.GetLoadedBubble(), next = Shooter._waitingBubble;
		Touch(new Vector3(-2.5f, -1.05f, 0));
		// A shot is counted as soon as it is fired: level 1 starts with 6.
		Assert.Equal(5, Game.RemainShoot);
		bool left = false, bounced = false;
		// Runs up to 200 frames while the bullet still carries the flyingbubble tag; x velocity
		// that turns from negative to positive marks the bounce off the left wall.
		for (int i = 0; i < 200 && bullet.CompareTag("flyingbubble"); i++)
		{
			EngineLoop.Frame();
			float vx = bullet.GetComponent<Rigidbody2D>().velocity.x;
			left |= vx < 0;
			bounced |= left && vx > 0;
		}
		Assert.True(bounced);
		// It meets the column's lower half and takes the free cell nearest to where it touched.
		Assert.True(bullet.Position.Equals(6, -3));
		Assert.Contains(bullet, Board._bubbleList);
		// Row 3 is odd, so its upper and lower neighbours are columns 6 and 7; the occupied ones,
		// with 7:3 beside it, are all in column 7.
		Assert.Equal(new[] { "7:-2", "7:-3", "7:-4" }, bullet.linkedBubbles.Select(h => h.Position.GetX() + ":" + h.Position.GetY()).OrderBy(c => c));
		Assert.Contains(bullet, At(7, 3).linkedBubbles);
		EngineLoop.Run(1f);
		// A second later the waiting bullet has become the loaded one, and a new waiting bullet
		// exists.
		Assert.Same(next, Shooter.GetLoadedBubble());
		Assert.NotNull(Shooter._waitingBubble);

		// Off both walls and up past the column: it sticks to the top row under the ceiling.
		string before = Cells();
		Shoot(new Vector3(2.5f, -2f, 0));
		// Exactly one cell is added, in row 0, with the code of the former waiting bullet, and
		// none is removed.
		Assert.Matches("^\\+\\d+:0=" + BubbleFactory.IdDict[next.ID] + "$", Diff(before, Cells()));
		Assert.Equal(4, Game.RemainShoot);
		NoErrors();
	}

	[Fact]
	public void SwapArea_ExchangesTheBullets_AndTheExtraSwapBooster_RotatesThree()
	{
		Play(1, () => CreditsManager.Instance.GivePowerUp("Gift", "Test", Power.SWAP, 1));
		BubbleHolder first = Shooter.GetLoadedBubble(), second = Shooter._waitingBubble;
		int clicks = 0;
		Gameplay.OnClickSwapArea += () => clicks++;
		// Touching the waiting bullet's spot swaps the two instead of shooting, so the shot count
		// stays at 6.
		Touch(Shooter.WaitingPosition.position);
		EngineLoop.Run(0.5f);
		Assert.Equal(1, clicks);
		Assert.Same(second, Shooter.GetLoadedBubble());
		Assert.Same(first, Shooter._waitingBubble);
		Assert.Equal(Shooter.LoadedPosition.position, second.transform.position);
		Assert.Equal(6, Game.RemainShoot);

		Hud.FindButton((int)PowerType.SWAP).ButtonClick();
		// The booster adds a third bullet at the extra position and takes the booster out of the
		// inventory at once.
		BubbleHolder third = Shooter.getExtraBubble();
		Assert.NotNull(third);
		Assert.Equal(0, CreditsManager.Instance.GetItemBalance(Power.SWAP));
		EngineLoop.Run(0.5f);
		Touch(Shooter.WaitingPosition.position);
		EngineLoop.Run(0.5f);
		// With three bullets a swap rotates them: waiting goes to loaded, extra to waiting and
		// loaded to extra.
		Assert.Same(first, Shooter.GetLoadedBubble());
		Assert.Same(third, Shooter._waitingBubble);
		Assert.Same(second, Shooter.getExtraBubble());
		Assert.Equal(Shooter.ExtraBubblePosition.position, second.transform.position);
		NoErrors();
	}

	[Fact]
	public void ThreeOfAColour_PopOneByOne_ScoreTheirRewards_AndTheUnsupportedDrop()
	{
		Play(1);
		int[,] reward = GlobalData.PointReward;
		BubbleHolder bullet = Shooter.GetLoadedBubble();
		Assert.Equal(Colored.Color.RED, bullet.TheBubble.GetColor());
		// Straight up beside the column: it meets no bubble and sticks to the ceiling next to the red pair.
		Touch(new Vector3(0, 3, 0));
		// Stops as soon as the bullet is marked to die, before the pops play out.
		for (int i = 0; i < 200 && !bullet.markedToKill; i++) EngineLoop.Frame();
		Assert.True(bullet.Position.Equals(6, 0));
		BubbleHolder[] reds = { bullet, At(7, 0), At(8, 0) };
		// The delay counts give each popped bubble its turn, so the three pop one after another.
		Assert.Equal(new[] { 0, 1, 2 }, reds.Select(h => h.dieDelayCount));
		EngineLoop.Run(0.05f);
		// After 0.05 seconds the three kills and the first combo's reward (row 0) are already
		// scored, but only the first bubble plays Kill; the third has no state until its delay
		// passes.
		Assert.Equal(3 * Game.BUBBLE_KILL_POINTS + reward[0, 1], Game.Score);
		Assert.Equal("Kill", reds[0].TheBubble.Animator.State);
		Assert.Null(reds[2].TheBubble.Animator.State);
		EngineLoop.Run(0.2f);
		Assert.All(reds, h => Assert.Equal("Kill", h.TheBubble.Animator.State));

		// Nothing hangs from the top row any more: the other nine drop, scored by the drop table.
		BubbleHolder low = At(7, 6);
		float y = low.transform.position.y;
		EngineLoop.Run(0.8f);
		// Drops are scored by their size as the row of the drop column: 9 dropped bubbles give 9 ×
		// reward[9, 2], plus 9 kills.
		Assert.Equal(3 * Game.BUBBLE_KILL_POINTS + reward[0, 1] + 9 * reward[9, 2] + 9 * Game.BUBBLE_KILL_POINTS, Game.Score);
		Assert.True(low.transform.position.y < y);
		Assert.Empty(Board._bubbleList);
		Assert.True(Gameplay.levelWon);
		EngineLoop.Run(1.5f);
		// Compared with == so that the engine's destroyed-object equality applies; it is true once
		// the dropped bubble is gone.
		Assert.True(low == null);
		NoErrors();
	}

	[Fact]
	public void CollectingEveryGem_DropsTheRest_Wins_AndSavesTheResult()
	{
		Play(2, () => LevelPrefs.NextLvlInit());
		int coins = CreditsManager.Instance.Coins;
		// The bullets take the lowest row's colours, blue and yellow: each is shot at its gem.
		for (int i = 0; i < 2; i++)
		{
			Colored.Color color = Shooter.GetLoadedBubble().TheBubble.GetColor();
			// Each loaded bullet is aimed at the gem of its own colour, found on the board.
			Shoot(Board._bubbleList.First(h => h.TheBubble is Gem && h.TheBubble.GetColor() == color).transform.position);
		}
		Assert.Equal(2, Game.CollectedGems);
		Assert.Empty(Board._bubbleList);
		Assert.True(Gameplay.levelWon);
		LevelData result = LevelPrefs.GetLevel(2);
		Assert.True(result.Completed);
		Assert.Equal(Game.Score, result.Score);
		// Short of the second target: one star, one coin.
		Assert.InRange(Game.Score, 1, LevelEntity.LoadLevel(2).StarTargets[1] - 1);
		Assert.Equal(1, result.Stars);
		Assert.Equal(coins + 1, CreditsManager.Instance.Coins);

		// Back on the map the next level opens; all of it is on disk.
		EngineLoop.Run(3.5f);
		Assert.Equal("LevelSelectScene", Application.loadedLevelName);
		// Dropping the cached prefs and the level list leaves nothing in memory from the run, so
		// the level count and stars asserted next are read again.
		PlayerPrefs.Reload();
		ResetStatic(typeof(LevelPrefs), "_levelList", new System.Collections.Generic.List<LevelData>());
		Assert.Equal(3, LevelPrefs.LevelList.Count);
		Assert.Equal(1, LevelPrefs.GetLevel(2).Stars);
		NoErrors();
	}

	[Fact]
	public void ShotsRunOut_OfferTenStones_ThenTheBoosterPack_AndDecliningLoses()
	{
		// 100 coins pay for both offers.
		Play(1, () => CreditsManager.Instance.GiveCurrency("Gift", "Test", 100));
		LosePopupShowScript offer = Gameplay.losePopup;
		int coins = CreditsManager.Instance.Coins;
		// Six shots aimed at the upper left pop nothing and use up level 1's six shots, which
		// brings up the offer.
		for (int i = 0; i < 6; i++) Shoot(new Vector3(-2.4f, 3, 0));
		Assert.True(offer.gameObject.activeSelf);
		Assert.True(Gameplay.gamePaused);
		Assert.Equal("+10 stones", offer.extraStones.text);

		offer.OnBuyButtonClick();
		Assert.Equal(10, Game.RemainShoot);
		// The ten stones cost 12 coins.
		Assert.Equal(coins - 12, CreditsManager.Instance.Coins);
		Assert.False(offer.gameObject.activeSelf);
		Assert.False(Gameplay.gamePaused);

		// The ten bought shots run out too, and the second offer shows the booster pack at 65.
		for (int i = 0; i < 10; i++) Shoot(new Vector3(-2.4f, 3, 0));
		Assert.True(offer.gameObject.activeSelf);
		Assert.Equal("65", offer.priceBackPack.text);
		// Only the analytics events raised from this point on are searched.
		int events = GameAnalyticsSDK.GameAnalytics.Events.Count;
		// The back key declines the offer, which ends the level as lost.
		Input.PressKey(KeyCode.Escape);
		EngineLoop.Frame();
		Assert.False(offer.gameObject.activeSelf);
		Assert.True(Gameplay.gameEnded);
		Assert.False(Gameplay.levelWon);
		Assert.Contains("lose", Gameplay.lose.GetComponent<Animator>().Triggers);
		Assert.Contains(GameAnalyticsSDK.GameAnalytics.Events.Skip(events), e => string.Join("|", e).Contains("Fail"));
		// 3.5 seconds let the lose sequence finish and return to the map.
		EngineLoop.Run(3.5f);
		Assert.Equal("LevelSelectScene", Application.loadedLevelName);
		NoErrors();
	}

	// Each kind as the code names it, met by a shot: the cells that changed, and what else it did.
	[Theory]
	[InlineData("Morph turns, Gem counts", 2, "b", 1, 3, "-0:2=b -2:2=rm -4:2=gm -6:2=bm -8:2=ym -0:3=b -1:3=bg +2:2=bm +4:2=ym +6:2=gm +8:2=rm", "gems 1")]
	[InlineData("Titanium takes the shot", 3, "b", 2, 2, "", "shots 14")]
	[InlineData("Solid stays", 3, "y", 4, 2, "-4:2=y -5:2=y -5:3=sr", "shots 14")]
	[InlineData("Chameleon takes the colour", 3, "b", 8, 2, "-7:2=sc -9:2=b -10:2=b -9:3=b -10:3=g +7:2=b", "shots 14")]
	[InlineData("Rainbow shot", 3, "sr", 10, 3, "-9:2=b -10:2=b -9:3=b -10:3=g", "shots 14")]
	[InlineData("White, Black touched", 4, "b", 0, 2, "-0:2=bw -1:3=bz", "shots 14")]
	[InlineData("White beside a pop", 23, "b", 4, 0, "-2:0=b -3:0=b -1:1=bw", "shots 14")]
	[InlineData("Bounce sends the shot back", 23, "b", 6, 1, "", "shot back True")]
	[InlineData("Flask fill dropped", 23, "r", 11, 0, "-9:0=r -10:0=r -9:1=bp", "meters 6,0,3,0")]
	[InlineData("Death costs two", 4, "b", 4, 2, "-4:2=dh", "shots 12")]
	[InlineData("Hydra drains", 4, "b", 9, 2, "-9:2=hi", "meters 0,0,0,0", 10)]
	[InlineData("Flask deplete; fill in a combo skipped", 5, "g", 2, 2, "-2:0=g -3:0=g -1:1=g -2:1=gp -2:2=gd -3:2=g", "meters 0,1,0,0")]
	[InlineData("Caged: closed not matched, all turn", 6, "b", 1, 2, "-0:1=bk -1:1=b -2:1=gk -4:1=yo -6:1=ro -1:2=b +0:1=bo +2:1=go +4:1=yk +6:1=rk", "shots 14")]
	[InlineData("Lock opens the chains", 7, "r", 4, 2, "-4:0=r -5:0=r -3:1=r -4:1=rj -5:1=r -4:2=r -5:2=r", "open chains 4")]
	[InlineData("Sun", 8, "b", 6, 2, "-6:0=g -5:1=b -6:1=b -4:2=g -5:2=g -6:2=su", "shots 14")]
	[InlineData("Fireball chains Suns and Plazma", 8, "b", 2, 3, "-2:0=r -3:0=r -4:0=b -5:0=b -0:1=g -1:1=g -2:1=su -3:1=sv -4:1=su -5:1=b -6:1=b -7:1=r -8:1=r -9:1=y -10:1=y -0:2=b -1:2=b -2:2=r -3:2=r -4:2=g -5:2=g -6:2=su -2:3=sf", "shots 14")]
	[InlineData("Plus gift", 9, "y", 11, 2, "-9:1=_PlusGift -10:1=y -10:2=y -11:2=y", "shots 16")]
	[InlineData("Fire gift, Random gift", 9, "b", 7, 1, "-5:1=_FireGift -6:1=b -7:1=_RandomGift -6:2=b -7:2=b", "shots 16 gems 0 meters 4,0,0,0 bullet sf")]
	[InlineData("Sun gift, Plazma gift", 9, "y", 2, 2, "-1:1=_SunGift -2:1=y -3:1=_PlazmaGift -2:2=y -3:2=y", "bullet sv")]
	[InlineData("Sun gift", 9, "r", 0, 2, "-0:1=r -1:1=_SunGift -0:2=r -1:2=r", "bullet su")]
	public void SpecialBubbles_ActAsTheirKind(string kind, int level, string bullet, int column, int row, string changed, string effect, int meters = 0)
	{
		Play(level);
		// When meters is set, each of the four god meters gets that many before the shot, so the
		// Hydra case can show them drained to zero.
		foreach (PowerType god in new[] { PowerType.BLUE_GOD, PowerType.GREEN_GOD, PowerType.RED_GOD, PowerType.YELLOW_GOD })
			if (meters > 0) PowerManager.Instance.ApplyGodCombo(god, meters);
		// The case's own code replaces the dealt bullet, so the outcome does not depend on the
		// colour dealt.
		LoadBullet(bullet);
		BubbleHolder shot = Shooter.GetLoadedBubble();
		// start and lowest follow the shot's height, so a shot that is sent back down below its
		// start is noticed.
		float start = shot.transform.position.y, lowest = start;
		string before = Cells();
		// With settle 0, the loop below steps 300 frames itself and records the lowest point the
		// shot reaches.
		Shoot(Cell(column, row), 0f);
		for (int i = 0; i < 300; i++)
		{
			EngineLoop.Frame();
			// The test checks that the shot still exists before it is read, so frames after its
			// destruction are skipped.
			if (shot) lowest = System.Math.Min(lowest, shot.transform.position.y);
		}
		// The match must be exact, with the kind and the actual diff as the failure message. An
		// empty expectation means no cell changed, as with Titanium or Bounce.
		Assert.True(changed == Diff(before, Cells()), kind + ": " + Diff(before, Cells()));
		BubbleHolder loaded = Shooter.GetLoadedBubble();
		// Builds one line from shots left, gems, meters, the next bullet's code, opened chains and
		// whether the shot dipped below its start. The case passes when its effect is a substring
		// of that line, e.g. "shots 14" matches a line that begins "shots 14 gems 0".
		string state = "shots " + Game.RemainShoot + " gems " + Game.CollectedGems + " meters " + string.Join(",", Meters())
			+ " bullet " + BubbleFactory.IdDict[loaded.ID] + " open chains " + Board._bubbleList.Count(h => h.TheBubble is Chain c && c.state == CageState.OPENED)
			+ " shot back " + (lowest < start);
		Assert.True(state.Contains(effect), kind + ": " + state);
		NoErrors();
	}

	// A full meter's power rides the next shot, here off the left wall into the column's third row.
	[Theory]
	[InlineData(PowerType.BLUE_GOD, "-7:3=b -7:4=y -8:4=g -7:5=y -7:6=r -8:6=r")]
	[InlineData(PowerType.GREEN_GOD, "-7:1=b -7:2=g +7:1=r +7:2=r")]
	[InlineData(PowerType.RED_GOD, "-7:1=b -7:2=g -8:2=y -7:3=b -7:4=y -8:4=g -7:5=y -7:6=r -8:6=r")]
	[InlineData(PowerType.YELLOW_GOD, "-7:2=g -8:4=g")]
	public void CombosFillAGodMeter_AndItsPowerIsShot(PowerType god, string changed)
	{
		Play(1);
		var button = (GodButton)Hud.FindButton((int)god);
		// 16 of the 17 needed leaves the meter unusable; 3 more take it past seventeen and make it
		// available.
		PowerManager.Instance.ApplyGodCombo(god, 16);
		Assert.False(button.IsAvaiable());
		PowerManager.Instance.ApplyGodCombo(god, 3);
		Assert.True(button.IsAvaiable());
		button.ButtonClick();
		// A fill of 1 is the empty look, as in the rules test where the fill is 1 minus count over
		// 17; clicking empties the meter and moves the power onto the bullet.
		Assert.Equal(1f, button.image.fillAmount);
		Assert.True(PowerManager.Instance.IsPowerSelected);
		Assert.True(Shooter.GetLoadedBubble().TheBubble.HasPower());
		string before = Cells();
		// The same aim as the first shot of the bounce test, with 5 seconds for the power's effect
		// to finish.
		Shoot(new Vector3(-2.5f, -1.05f, 0), 5f);
		Assert.Equal(changed, Diff(before, Cells()));
		// The power is spent by that one shot.
		Assert.False(PowerManager.Instance.IsPowerSelected);
		NoErrors();
	}

	[Fact]
	public void Boosters_BoughtWithCoinsWhenNoneLeft_OrTakenFromTheInventory()
	{
		Play(1, () =>
		{
			CreditsManager.Instance.GiveCurrency("Gift", "Test", 40);
			CreditsManager.Instance.GivePowerUp("Gift", "Test", Power.HAMMER, 1);
		});
		// No rainbow: the button offers one for coins; bought, it is in the inventory to use.
		PowerUpButton rainbow = Hud.FindButton((int)PowerType.RAINBOW);
		// With none in stock, the button opens the buy dialog and pauses play.
		rainbow.ButtonClick();
		Assert.True(Hud.powerUpDialog.gameObject.activeSelf);
		Assert.True(Gameplay.gamePaused);
		Hud.powerUpDialog.OnButtonBuyClick();
		// 40 coins less 20 for the rainbow.
		Assert.Equal(20, CreditsManager.Instance.Coins);
		Assert.Equal(1, rainbow.Amount());
		Hud.powerUpDialog.GetComponent<FadeMenuScript>()._CloseDialog();
		Assert.False(Gameplay.gamePaused);
		// Now there is one in the inventory, so the click uses it and turns the loaded bullet into
		// a Rainbow.
		rainbow.ButtonClick();
		Assert.Equal(0, CreditsManager.Instance.GetItemBalance(Power.RAINBOW));
		Assert.IsType<Rainbow>(Shooter.GetLoadedBubble().TheBubble);
		string before = Cells();
		Shoot(Cell(7, 7));
		// Shot at the bottom cell, the rainbow takes only the red pair above it.
		Assert.Equal("-7:6=r -8:6=r", Diff(before, Cells()));

		// +10 stones, offered once ten or fewer are left, bought the same way.
		Assert.True(Hud.plusTenStones.gameObject.activeSelf);
		Hud.plusTenStones.ButtonClick();
		Hud.powerUpDialog.OnButtonBuyClick();
		// 6 shots less the one fired plus 10 bought gives 15.
		Assert.Equal(15, Game.RemainShoot);
		// 20 - 12 = 8 coins, the same 12 as the lose popup's offer.
		Assert.Equal(8, CreditsManager.Instance.Coins);
		Hud.powerUpDialog.GetComponent<FadeMenuScript>()._CloseDialog();

		// The hammer from the inventory: every bubble on screen goes.
		Hud.FindButton((int)PowerType.HAMMER).ButtonClick();
		Assert.Equal(0, CreditsManager.Instance.GetItemBalance(Power.HAMMER));
		Shoot(Cell(7, 6), 5f);
		Assert.Empty(Board._bubbleList);
		Assert.True(Gameplay.levelWon);
		NoErrors();
	}

	[Fact]
	public void AimLine_BouncesToTheFirstBubble_AndSuperAimPreviewsTheTake()
	{
		Play(1, () => CreditsManager.Instance.GivePowerUp("Gift", "Test", Power.AIM, 1));
		ArrowController arrow = Gameplay._shootArrow;
		// Held, not lifted, so only the aim line is drawn.
		Touch(new Vector3(-2.5f, -3f, 0), false);
		EngineLoop.Frame();
		// The short line: from the bullet to the left wall and on, four units in all.
		Assert.Equal(3, arrow.points.Count);
		Assert.Equal(Shooter.GetLoadedBubble().transform.position, arrow.points[0]);
		Assert.Equal(arrow.minX, arrow.points[1].x, 3);
		Assert.Equal(arrow.lineLength, Vector3.Distance(arrow.points[0], arrow.points[1]) + Vector3.Distance(arrow.points[1], arrow.points[2]), 1);
		// One dot is active for each dotSpacing along the line, plus the first; a length of 4 with
		// a spacing of 0.5 would show 9.
		Assert.Equal((int)(arrow.lineLength / arrow.dotSpacing) + 1, arrow.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
		// Lifted below the bullet: no shot, the line goes.
		Input.SetMouse(Input.mousePosition - new Vector3(0, 400, 0), false, false, true);
		EngineLoop.Frame();
		Assert.Empty(arrow.points);
		Assert.Equal(6, Game.RemainShoot);

		// Super aim: the long line reaches the first bubble, and shows what the shot would take.
		Hud.FindButton((int)PowerType.AIM).ButtonClick();
		Assert.True(arrow.isAim);
		Touch(new Vector3(-2.5f, -1f, 0), false);
		EngineLoop.Frame();
		Assert.Equal(3, arrow.points.Count);
		// The long line ends on a bubble instead of at a fixed length.
		Assert.True(Board.MeetAnyBubble(arrow.points[2]));
		// This aim takes nothing yet, so there is no preview.
		Assert.Empty(arrow.previewBubbles);
		Touch(Cell(7, 7), false);
		EngineLoop.Frame();
		// The red bullet would land under the red pair and take it.
		Assert.Equal(new[] { At(7, 6), At(8, 6) }, arrow.previewBubbles.OrderBy(h => h.Position.GetX()));
		NoErrors();
	}

	[Fact]
	public void SuperAimWithAGodPower_PreviewsTheSameChainedSunsEachTime()
	{
		Play(8, () => CreditsManager.Instance.GivePowerUp("Gift", "Test", Power.AIM, 1));
		Hud.FindButton((int)PowerType.AIM).ButtonClick();
		// 17 fills the red meter, so its button can be used together with the super aim.
		PowerManager.Instance.ApplyGodCombo(PowerType.RED_GOD, 17);
		Hud.FindButton((int)PowerType.RED_GOD).ButtonClick();
		ArrowController arrow = Gameplay._shootArrow;
		Touch(Cell(3, 3), false);
		EngineLoop.Frame();
		var first = arrow.previewBubbles.ToList();
		// The red blast reaches the suns, and their blasts reach on along the row.
		Assert.Contains(At(0, 1), first);
		Assert.Contains(At(10, 1), first);
		Touch(Cell(3, 3), false);
		EngineLoop.Frame();
		// Aiming again at the same cell gives the same bubbles in the same order.
		Assert.Equal(first, arrow.previewBubbles);
		NoErrors();
	}

	[Fact]
	public void BackKey_PausesPlay_ClosesTheTopDialog_GoesBackAScene_AndQuitsAtTheRoot()
	{
		Play(1);
		// The first back press in play opens the pause dialog; the second closes it and resumes,
		// staying in the game scene.
		Input.PressKey(KeyCode.Escape);
		EngineLoop.Frame();
		var pause = Object.FindObjectOfType<GameSceneController>().pauseDialog;
		Assert.True(Gameplay.gamePaused);
		Assert.True(pause.gameObject.activeSelf);
		Input.PressKey(KeyCode.Escape);
		EngineLoop.Frame();
		Assert.False(pause.gameObject.activeSelf);
		Assert.False(Gameplay.gamePaused);
		Assert.Equal("GameScene", Application.loadedLevelName);

		Input.PressKey(KeyCode.Escape);
		EngineLoop.Frame();
		Assert.True(pause.gameObject.activeSelf);
		// Leaving from the pause dialog returns to the map.
		Object.FindObjectOfType<GameSceneController>().ExitLevel();
		EngineLoop.Run(0.5f);
		Assert.Equal("LevelSelectScene", Application.loadedLevelName);
		// On the map back goes to the menu scene; at the menu it requests quitting.
		Input.PressKey(KeyCode.Escape);
		EngineLoop.Run(0.5f);
		Assert.Equal("MenusScene", Application.loadedLevelName);
		Input.PressKey(KeyCode.Escape);
		EngineLoop.Frame();
		Assert.True(Application.QuitRequested);
		NoErrors();
	}

	// The tutorial gift arrives with the level's first bullet; the window pauses, then the arrow lifts
	// the button until it is used.
	[Theory]
	[InlineData(12, PowerType.RAINBOW, 3)]
	[InlineData(13, PowerType.AIM, 1)]
	[InlineData(14, PowerType.SWAP, 1)]
	[InlineData(22, PowerType.HAMMER, 1)]
	public void Tutorial_PausesPlay_LiftsTheButton_AndGivesItsGift(int level, PowerType power, int gift)
	{
		Play(level);
		// Single throws unless exactly one tutorial belongs to the level.
		BaseTutorial tutorial = Object.FindObjectOfType<TutorialController>().tutorials.Single(t => t.level == level);
		PowerUpButton button = Hud.FindButton((int)power);
		// The gift is in the inventory and on the button as soon as the level opens: three
		// rainbows on level 12, one booster on each of the others.
		Assert.Equal(gift, CreditsManager.Instance.GetItemBalance(Power.Get(power)));
		Assert.Equal(gift, button.Amount());
		Assert.True(tutorial.transform.GetChild(0).gameObject.activeSelf);
		Assert.True(Gameplay.gamePaused);

		// After DoAction the first child closes, and half a second later the second shows while
		// play stays paused.
		tutorial.DoAction();
		Assert.False(tutorial.transform.GetChild(0).gameObject.activeSelf);
		EngineLoop.Run(0.5f);
		Assert.True(tutorial.transform.GetChild(1).gameObject.activeSelf);
		Assert.True(Gameplay.gamePaused);
		// Override sorting on the button's canvas draws it above the rest of the UI until the
		// button is used.
		Assert.True(button.GetComponent<Canvas>().overrideSorting);

		button.ButtonClick();
		EngineLoop.Frame();
		Assert.False(Gameplay.gamePaused);
		Assert.False(button.GetComponent<Canvas>().overrideSorting);
		// Compared with == for the engine's destroyed-object test: the tutorial is removed once
		// its button is used.
		Assert.True(tutorial == null);
		Assert.Equal(gift - 1, CreditsManager.Instance.GetItemBalance(Power.Get(power)));
		NoErrors();
	}

	// A booster used before the hint shows leaves the hint waiting: shown later, it pauses play until
	// its own button is used.
	[Theory]
	[InlineData(16, PowerType.BLUE_GOD)]
	[InlineData(17, PowerType.RAINBOW)]
	public void ArrowHint_ShownAfterAnEarlyBooster_StillResumesPlay(int level, PowerType power)
	{
		Play(level, () =>
		{
			CreditsManager.Instance.GivePowerUp("Gift", "Test", Power.AIM, 1);
			CreditsManager.Instance.GivePowerUp("Gift", "Test", Power.RAINBOW, 1);
		});
		BaseTutorial tutorial = Object.FindObjectOfType<TutorialController>().tutorials.Single(t => t.level == level);
		// AIM is used before the hint appears.
		Hud.FindButton((int)PowerType.AIM).ButtonClick();
		if (level == 16) PowerManager.Instance.ApplyGodCombo(power, 17);
		// Level 16 fills the blue meter at once; level 17 instead plays ten shots at cell (11, 9),
		// one second each, before the hint window is checked.
		for (int shot = 0; level == 17 && shot < 10; shot++) Shoot(Cell(11, 9), 1f);
		Assert.True(tutorial.transform.GetChild(0).gameObject.activeSelf);
		tutorial.DoAction();
		EngineLoop.Run(0.5f);
		Assert.True(Gameplay.gamePaused);
		// Only the hint's own button resumes play.
		Hud.FindButton((int)power).ButtonClick();
		EngineLoop.Frame();
		Assert.False(Gameplay.gamePaused);
		Assert.True(tutorial == null);
		NoErrors();
	}
}
