// The start: does Unity's part (scenes, frames, input) and prints what the screen shows as text.
using System;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Debug.Muted = Environment.GetEnvironmentVariable("GAME_LOG") == null;
		Scenes.Register();
		Scenes.Start();
		EngineLoop.Run(2f);
		Console.WriteLine("Data folder: " + PlayerPrefs.DataFolder);
		Console.Write(Screen());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0) continue;
			if (a[0] == "quit") break;
			try { Command(a); }
			catch (Exception e) { Console.WriteLine("? " + e.Message); continue; }
			Settle();
			Console.Write(Screen());
		}
		PlayerPrefs.Save();
	}

	static void Command(string[] a)
	{
		switch (a[0])
		{
			case "play":
				if (Application.loadedLevelName != "LevelSelectScene")
				{
					Navigate.LevelSelect();
					EngineLoop.Run(1f);
				}
				LevelSelectController.ShowPlayDialog(int.Parse(a[1]));
				UnityEngine.Object.FindObjectOfType<LevelSelectController>()._Play();
				EngineLoop.Run(3f);
				break;
			case "tap":
				Tap(Board().CalculateLocalPosition(new Position(int.Parse(a[1]) - 1, -int.Parse(a[2]))));
				break;
			case "swap":
				Tap(UnityEngine.Object.FindObjectOfType<ShootController>().WaitingPosition.position);
				break;
			case "power":
				var type = (PowerType)Enum.Parse(typeof(PowerType), a[1], true);
				UnityEngine.Object.FindObjectOfType<GameHUDComponent>().FindButton((int)type).ButtonClick();
				break;
			case "back":
				Input.PressKey(KeyCode.Escape);
				EngineLoop.Frame();
				break;
			case "wait":
				EngineLoop.Run(float.Parse(a[1], System.Globalization.CultureInfo.InvariantCulture));
				break;
			case "show":
				break;
			default:
				throw new ArgumentException("commands: play N, tap COLUMN ROW, swap, power NAME, back, wait SECONDS, show, quit");
		}
	}

	// A touch: pressed on the point one frame, held, released the next.
	static void Tap(Vector3 world)
	{
		Camera cam = Camera.main;
		float size = cam.orthographicSize, aspect = (float)UnityEngine.Screen.width / UnityEngine.Screen.height;
		Vector3 d = world - cam.transform.position;
		var screen = new Vector3((d.x / (2 * size * aspect) + 0.5f) * UnityEngine.Screen.width, (d.y / (2 * size) + 0.5f) * UnityEngine.Screen.height, 0);
		Input.SetMouse(screen, true, true, false);
		EngineLoop.Frame();
		Input.SetMouse(screen, false, false, true);
		EngineLoop.Frame();
	}

	static BubbleBoard Board()
	{
		return UnityEngine.Object.FindObjectOfType<BubbleBoard>();
	}

	// Runs frames until the board has been still for a second, or the level has ended (at most 15 seconds).
	static void Settle()
	{
		string last = null;
		for (int still = 0, i = 0; still < 10 && i < 150; i++)
		{
			EngineLoop.Run(0.1f);
			GameplayController play = UnityEngine.Object.FindObjectOfType<GameplayController>();
			if (play != null && play.gameEnded) return;
			string now = Snapshot();
			still = now == last ? still + 1 : 0;
			last = now;
		}
	}

	static string Snapshot()
	{
		var s = new StringBuilder(Application.loadedLevelName);
		foreach (BubbleHolder b in UnityEngine.Object.FindObjectsOfType<BubbleHolder>())
			s.Append(b.transform.position.ToString()).Append(b.markedToKill);
		return s.ToString();
	}

	static string Code(BubbleHolder b)
	{
		return b == null ? "-" : BubbleFactory.IdDict.TryGetValue(b.ID, out string code) ? code : b.ID.ToString();
	}

	static string Screen()
	{
		var s = new StringBuilder();
		s.AppendLine("== " + Application.loadedLevelName);
		BubbleBoard board = Board();
		Game game = UnityEngine.Object.FindObjectOfType<Game>();
		if (board != null && board._bubbleList != null)
		{
			var cells = board._bubbleList.Where(b => b != null && b.Position != null).ToList();
			int rows = cells.Count == 0 ? 0 : cells.Max(b => -b.Position.GetY()) + 1;
			for (int y = 0; y < rows; y++)
			{
				s.Append(y.ToString().PadLeft(3)).Append(new Position(0, -y).Displacement() == 1 ? "   " : " ");
				for (int x = 0; x < MapData.LEVEL_LENGTH; x++)
				{
					BubbleHolder b = cells.FirstOrDefault(c => c.Position.GetX() == x && c.Position.GetY() == -y);
					s.Append((b == null ? "." : Code(b)).PadRight(4));
				}
				s.AppendLine();
			}
		}
		ShootController shooter = UnityEngine.Object.FindObjectOfType<ShootController>();
		if (shooter != null)
			s.AppendLine("bullet " + Code(shooter._loadedBubble) + "  next " + Code(shooter._waitingBubble) + (shooter._extraBubble != null ? "  extra " + Code(shooter._extraBubble) : ""));
		if (game != null)
			s.AppendLine("shots " + game.RemainShoot + "  score " + game.Score + (game.RequiredGems < int.MaxValue ? "  gems " + game.CollectedGems + "/" + game.RequiredGems : ""));
		if (Application.loadedLevelName != "GameScene" && LevelPrefs.LevelList != null)
			s.AppendLine("levels " + string.Join(" ", LevelPrefs.LevelList.Select(l => l.Number + (l.Completed ? ":" + new string('*', l.Stars) : ":open"))));
		if (LifeManager.instance != null && CreditsManager.Instance != null)
			s.AppendLine("lives " + LifeManager.instance.getCurrentLife() + "  coins " + CreditsManager.Instance.Coins);
		NaviDialog dialog = Navigate.HasOpenedDialog() ? Navigate.GetLastDialog() : null;
		if (dialog != null) s.AppendLine("dialog: " + dialog);
		GameplayController play = UnityEngine.Object.FindObjectOfType<GameplayController>();
		if (play != null && play.gameEnded) s.AppendLine(play.levelWon ? "RESULT: WON" : "RESULT: LOST");
		return s.ToString();
	}
}
