using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameplayTests;

// The rules of play: rewards, stars, bullet colours, neighbours, god meters.
public class GameplayRulesTests : GameTest
{
	// Combos score by their count (row count - 1), drops by their size times the row's rate; past the
	// table each step adds a flat bonus.
	[Theory]
	[InlineData(14, false, 13, 0)]
	[InlineData(16, false, 14, 2 * 2000)]
	[InlineData(14, true, 14, 0)]
	[InlineData(17, true, 14, 3 * 1000)]
	public void Rewards_FollowThePointTable(int count, bool drop, int row, int bonus)
	{
		Game game = new GameObject("Game").AddComponent<Game>();
		game.ComboCount = count;
		int points = drop ? GlobalData.PointReward[row, 2] * System.Math.Min(count, 14) : GlobalData.PointReward[row, 1];
		Assert.Equal(points + bonus, game.GiveCombo(count, drop));
		Assert.Equal(points + bonus, game.Score);
	}

	// The built-in levels reach the first gate; the ones after it come from the levels server.
	[Fact]
	public void BuiltInLevels_ReachTheFirstGate()
	{
		for (int n = 1; n <= 25; n++)
		{
			Assert.NotEmpty(LevelEntity.LoadLevel(n).Bubbles);
		}
	}

	// In play: each shot that pops raises the combo, a shot that pops nothing resets it.
	[Fact]
	public void Combo_GrowsWithEachPoppingShot_AndAMissResetsIt()
	{
		Play(1);
		Shoot(Cell(7, 7));
		Assert.Equal(1, GameplayTests.Game.ComboCount);
		// The next bullet is yellow, and the yellow pair is now the lowest.
		Shoot(Cell(7, 6));
		Assert.Equal(2, GameplayTests.Game.ComboCount);
		Assert.Equal(2 * (3 * 10) + GlobalData.PointReward[0, 1] + GlobalData.PointReward[1, 1], GameplayTests.Game.Score);
		Shoot(new Vector3(-2.4f, 3, 0));
		Assert.Equal(0, GameplayTests.Game.ComboCount);
		NoErrors();
	}

	// Stars by the level's second and third targets, a coin per new star, the best score kept.
	[Fact]
	public void Results_GiveStarsByTargets_CoinsOnlyForNewStars_AndKeepTheBestScore()
	{
		Scenes.Start();
		EngineLoop.Run(0.2f);
		GlobalData.SetCurrentLevel(1);
		Game game = new GameObject("Game").AddComponent<Game>();
		int[] targets = { 100, 300, 500 };
		int coins = CreditsManager.Instance.Coins;
		foreach (var run in new[] { new[] { 50, 1, 1, 50 }, new[] { 310, 2, 2, 310 }, new[] { 120, 2, 2, 310 }, new[] { 900, 3, 3, 900 } })
		{
			game.Score = run[0];
			LevelData result = game.CalculateResults(targets);
			Assert.Equal(run[1], result.Stars);
			Assert.Equal(coins + run[2], CreditsManager.Instance.Coins);
			Assert.Equal(run[3], result.Score);
			Assert.True(result.Completed);
		}
		NoErrors();
	}

	// The first bullet takes a colour of the lowest row; then an easy level prefers the lowest pair
	// of another colour, and never deals one colour three times running.
	[Fact]
	public void BulletColours_OfAnEasyLevel()
	{
		Play(1);
		Assert.Equal(3, LevelEntity.LoadLevel(1).DificultLevel);
		Assert.Equal((int)Colored.Color.RED, Board.GetRandomColor(Colored.NONE));
		Assert.Equal((int)Colored.Color.YELLOW, Board.GetRandomColor(Colored.Color.RED));
		var onBoard = Board._bubbleList.Select(h => (int)h.TheBubble.GetColor()).ToHashSet();
		var dealt = new List<int> { (int)Colored.Color.RED };
		for (int i = 0; i < 200; i++)
			dealt.Add(Board.GetRandomColor((Colored.Color)dealt[dealt.Count - 1]));
		Assert.All(dealt, c => Assert.Contains(c, onBoard));
		Assert.DoesNotContain(Enumerable.Range(2, dealt.Count - 2), i => dealt[i] == dealt[i - 1] && dealt[i] == dealt[i - 2]);
		Assert.True(dealt.Distinct().Count() > 1);
	}

	// Odd rows sit half a cell right, so their upper and lower neighbours are the cell's own column
	// and the next; even rows take the previous column and their own. Columns stop at 0 and 11.
	[Theory]
	[InlineData(3, 2, "2:2 4:2 2:1 3:1 2:3 3:3")]
	[InlineData(3, 1, "2:1 4:1 3:0 4:0 3:2 4:2")]
	[InlineData(0, 2, "1:2 0:1 0:3")]
	[InlineData(11, 1, "10:1 11:0 11:2")]
	public void Neighbours_OfEvenAndOddRows(int column, int row, string expected)
	{
		Assert.Equal(expected, string.Join(" ", new Position(column, -row).AllAround().Select(p => p.GetX() + ":" + -p.GetY())));
	}

	// On the board the links follow the same rule: level 1's column zigzags through odd and even rows.
	[Fact]
	public void BoardLinks_FollowTheNeighbourRule()
	{
		Play(1);
		string Links(int c, int r) => string.Join(" ", At(c, r).linkedBubbles.Select(h => h.Position.GetX() + ":" + -h.Position.GetY()).OrderBy(s => s));
		Assert.Equal("7:0 7:2 8:0 8:2", Links(7, 1));
		Assert.Equal("7:1 7:3 8:2", Links(7, 2));
		Assert.Equal("7:1 7:2 7:3", Links(8, 2));
		NoErrors();
	}

	// A combo adds its size to its colour's meter, a flask six either way, a hydra takes fifteen; at
	// seventeen the meter is full, holds, and empties when its power is taken.
	[Fact]
	public void GodMeter_FillsByCombosAndFlasks_AndEmptiesWhenUsed()
	{
		Play(1);
		var red = (GodButton)Hud.FindButton((int)PowerType.RED_GOD);
		Shoot(Cell(7, 7));
		Assert.Equal(3, red.currentFillCount);
		Assert.Equal(1 - 3 / 17f, red.image.fillAmount, 4);
		Assert.Equal(new[] { 0, 0, 3, 0 }, Meters());
		red.AddFlask();
		Assert.Equal(9, red.currentFillCount);
		red.TakeFlask();
		red.SetEmpty();
		Assert.Equal(0, red.currentFillCount);
		Assert.Equal(1f, red.image.fillAmount);
		NoErrors();
	}
}
