// The start: does Unity's part (scenes, frames, input) and prints what the screen shows as text.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	static int requests;

	// An argument starts the app as a tap on the notification with that id does.
	public static void Main(string[] args)
	{
		Debug.Muted = Environment.GetEnvironmentVariable("GAME_LOG") == null;
		string published = Environment.GetEnvironmentVariable("LEVELS_SERVER_DIR");
		if (published != null) LevelsServer.Start(published);
		Scenes.Register();
		Scenes.Start();
		if (args.Length > 0) NotificationManager.Instance.StartFromNotification(args[0]);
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
			catch (Exception e) { Console.WriteLine("? " + (e.InnerException ?? e).Message); continue; }
			if (!Application.QuitRequested) Settle();
			if (Application.QuitRequested)
			{
				Console.WriteLine("(the game quit)");
				break;
			}
			Console.Write(Screen());
		}
		PlayerPrefs.Save();
	}

	static void Command(string[] a)
	{
		switch (a[0])
		{
			case "play":
				Play(a[1]);
				break;
			case "tap":
				Tap(Cell(a[1], a[2]));
				break;
			case "aim":
				Input.SetMouse(ScreenPoint(Cell(a[1], a[2])), true, true, false);
				EngineLoop.Frame();
				break;
			case "swap":
				Tap(UnityEngine.Object.FindObjectOfType<ShootController>().WaitingPosition.position);
				break;
			case "power":
				var type = (PowerType)Enum.Parse(typeof(PowerType), a[1], true);
				GameHUDComponent hud = UnityEngine.Object.FindObjectOfType<GameHUDComponent>();
				if (type == PowerType.BAG_STONES) hud.plusTenStones.ButtonClick();
				else hud.FindButton((int)type).ButtonClick();
				break;
			case "press":
				Press(a[1], a[2], a.Length > 3 ? a[3] : null);
				break;
			case "friend":
				FakeGraph.AddFriend(a[1], a[2], a.Length > 3 && a[3] == "app");
				break;
			case "request":
				if (a[2] != "send" && a[2] != "askfor") throw new ArgumentException("request FROM send|askfor");
				string id = (++requests).ToString();
				FakeGraph.Requests.Add(new FakeGraph.Request { Id = id + "_" + FakeGraph.PlayerId, RequestId = id, FromId = a[1], ToId = FakeGraph.PlayerId, ActionType = a[2], ObjectId = "life" });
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
				throw new ArgumentException("commands: play N, tap COLUMN ROW, aim COLUMN ROW, swap, power NAME, press OBJECT METHOD [ARG], "
					+ "friend ID NAME [app], request FROM send|askfor, back, wait SECONDS, show, quit");
		}
	}

	// The map: touches level N's icon, then the play dialog's Play (a locked level opens no dialog).
	static void Play(string arg)
	{
		if (!int.TryParse(arg, out int n) || n < 1 || n > MapScene.Branches * MapScene.LevelsPerGate)
			throw new ArgumentException("no level " + arg + " on the map");
		if (Application.loadedLevelName != "LevelSelectScene")
		{
			Navigate.LevelSelect();
			EngineLoop.Run(1f);
		}
		LevelSelectController map = UnityEngine.Object.FindObjectOfType<LevelSelectController>();
		map.branches[(n - 1) / MapScene.LevelsPerGate]._OnLevelClick((n - 1) % MapScene.LevelsPerGate);
		if (!map.playDialog.gameObject.activeSelf)
		{
			Console.WriteLine("level " + n + " is locked");
			return;
		}
		map._Play();
		EngineLoop.Run(3f);
	}

	// A button's onClick or a device message: a public method of a component on the named object
	// (active or not; NAME#K the K-th of that name), else a static method of the class NAME.
	static void Press(string target, string method, string arg)
	{
		string[] p = target.Split('#');
		int k = p.Length > 1 ? int.Parse(p[1]) : 1;
		GameObject[] named = Resources.FindObjectsOfTypeAll<GameObject>().Where(g => g.name == p[0] && g.transform.root.name != "Prefabs").ToArray();
		if (named.Length > 0)
		{
			if (k < 1 || k > named.Length) throw new ArgumentException(named.Length + " objects are named " + p[0]);
			GameObject go = named[k - 1];
			foreach (object c in go.GetComponents<Component>().Prepend<object>(go))
			{
				MethodInfo m = Method(c.GetType(), method, BindingFlags.Public | BindingFlags.Instance, arg);
				if (m != null)
				{
					m.Invoke(c, Arguments(m, arg));
					return;
				}
			}
			throw new ArgumentException(p[0] + " has no public method " + method + (arg == null ? "()" : "(ARG)"));
		}
		Type type = typeof(Navigate).Assembly.GetType(p[0]);
		if (type == null) throw new ArgumentException("no object or class " + p[0]);
		MethodInfo s = Method(type, method, BindingFlags.Public | BindingFlags.Static, arg);
		if (s == null) throw new ArgumentException(p[0] + " has no public static method " + method + (arg == null ? "()" : "(ARG)"));
		s.Invoke(null, Arguments(s, arg));
	}

	// A method of that name whose parameters past the argument given are optional.
	static MethodInfo Method(Type type, string name, BindingFlags flags, string arg)
	{
		int given = arg == null ? 0 : 1;
		return type.GetMethods(flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length >= given
			&& m.GetParameters().Skip(given).All(x => x.IsOptional));
	}

	static object[] Arguments(MethodInfo m, string arg)
	{
		ParameterInfo[] ps = m.GetParameters();
		var values = ps.Select(x => x.IsOptional ? x.DefaultValue : null).ToArray();
		if (arg != null)
		{
			Type t = ps[0].ParameterType;
			values[0] = t.IsEnum ? Enum.Parse(t, arg, true) : t == typeof(string) ? arg : Convert.ChangeType(arg, t, CultureInfo.InvariantCulture);
		}
		return values;
	}

	static Vector3 Cell(string column, string row)
	{
		return Board().CalculateLocalPosition(new Position(int.Parse(column) - 1, -int.Parse(row)));
	}

	static Vector3 ScreenPoint(Vector3 world)
	{
		Camera cam = Camera.main;
		float size = cam.orthographicSize, aspect = (float)UnityEngine.Screen.width / UnityEngine.Screen.height;
		Vector3 d = world - cam.transform.position;
		return new Vector3((d.x / (2 * size * aspect) + 0.5f) * UnityEngine.Screen.width, (d.y / (2 * size) + 0.5f) * UnityEngine.Screen.height, 0);
	}

	// A touch: pressed on the point one frame, held, released the next.
	static void Tap(Vector3 world)
	{
		Vector3 screen = ScreenPoint(world);
		Input.SetMouse(screen, true, true, false);
		EngineLoop.Frame();
		Input.SetMouse(screen, false, false, true);
		EngineLoop.Frame();
	}

	static BubbleBoard Board()
	{
		return UnityEngine.Object.FindObjectOfType<BubbleBoard>();
	}

	// Runs frames until the board has been still for a second and a shot can be taken, or the level has ended (at most 15 seconds).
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
			// A shot must be possible again (the shooter waits a moment after a pop) unless play is held.
			ShootController shooter = UnityEngine.Object.FindObjectOfType<ShootController>();
			if (still == 10 && shooter != null && !shooter.CanShoot && shooter._loadedBubble != null && !Navigate.HasOpenedDialog() && !play.gamePaused) still--;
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

	static string Notice(string id)
	{
		var type = (NotificationType)int.Parse(id);
		return Enum.IsDefined(type) ? type.ToString() : id;
	}

	static string Name(Position cell)
	{
		return (cell.GetX() + 1) + " " + -cell.GetY();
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
			int width = Math.Max(4, cells.Select(c => Code(c).Length + 1).DefaultIfEmpty(0).Max());
			for (int y = 0; y < rows; y++)
			{
				s.Append(y.ToString().PadLeft(3)).Append(' ', new Position(0, -y).Displacement() == 1 ? 1 + width / 2 : 1);
				for (int x = 0; x < MapData.LEVEL_LENGTH; x++)
				{
					BubbleHolder b = cells.FirstOrDefault(c => c.Position.GetX() == x && c.Position.GetY() == -y);
					s.Append((b == null ? "." : Code(b)).PadRight(width));
				}
				s.AppendLine();
			}
			ArrowController arrow = UnityEngine.Object.FindObjectOfType<ArrowController>();
			if (Input.GetMouseButton(0) && arrow != null && arrow.points.Count > 0)
			{
				Vector3 end = arrow.points[arrow.points.Count - 1];
				Position cell = Enumerable.Range(0, rows + 2).SelectMany(y => Enumerable.Range(0, MapData.LEVEL_LENGTH).Select(x => new Position(x, -y)))
					.OrderBy(c => Vector3.Distance(board.CalculateLocalPosition(c), end)).First();
				s.AppendLine("aim ends at " + Name(cell) + (arrow.previewBubbles.Count > 0 ? "  takes " + string.Join(", ", arrow.previewBubbles.Select(b => Name(b.Position))) : ""));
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
		{
			s.AppendLine("lives " + LifeManager.instance.getCurrentLife() + "  coins " + CreditsManager.Instance.Coins);
			var goods = Enum.GetValues<PowerType>().Select(t => (t, n: CreditsManager.Instance.GetItemBalance(Power.Get(t)))).Where(g => g.n > 0).ToList();
			if (goods.Count > 0) s.AppendLine("goods " + string.Join(" ", goods.Select(g => g.t + ":" + g.n)));
		}
		BottomLeftCanvas badges = UnityEngine.Object.FindObjectOfType<BottomLeftCanvas>();
		if (badges != null) s.AppendLine("badges: messages " + badges.messagesCountText.text + "  achievements " + badges.achievementsText.text);
		NaviDialog dialog = Navigate.HasOpenedDialog() ? Navigate.GetLastDialog() : null;
		if (dialog != null)
		{
			s.AppendLine("dialog: " + dialog);
			foreach (Component c in dialog.Dialog().gameObject.GetComponentsInChildren<Component>())
			{
				if (c is Text text && !string.IsNullOrEmpty(text.text)) s.AppendLine("  " + text.name + ": " + text.text.Replace("\n", " / "));
				if (c is Toggle toggle) s.AppendLine("  " + toggle.name + ": " + (toggle.isOn ? "on" : "off"));
			}
		}
		// What the device did since the last screen: notifications, sounds, links opened.
		var set = AndroidJavaObject.Calls.Where(c => c[1].StartsWith("Set") && c[1].EndsWith("Notification")).Select(c => Notice(c[2])).Distinct().ToList();
		var cancelled = AndroidJavaObject.Calls.Where(c => c[1] == "CancelNotification").Select(c => Notice(c[2])).Distinct().ToList();
		if (set.Count > 0) s.AppendLine("notifications set: " + string.Join(" ", set));
		if (cancelled.Count > 0) s.AppendLine("notifications cancelled: " + string.Join(" ", cancelled));
		if (AudioSource.Played.Count > 0) s.AppendLine("sounds: " + string.Join(" ", AudioSource.Played.Distinct()));
		foreach (string url in Application.OpenedUrls) s.AppendLine("opened: " + url);
		AndroidJavaObject.Calls.Clear();
		AudioSource.Played.Clear();
		Application.OpenedUrls.Clear();
		foreach (BaseTutorial tutorial in UnityEngine.Object.FindObjectsOfType<BaseTutorial>())
			if (tutorial.transform.GetChild(0).gameObject.activeSelf) s.AppendLine("tutorial: " + tutorial.name + " (its button: press " + tutorial.name + " DoAction)");
		GameplayController play = UnityEngine.Object.FindObjectOfType<GameplayController>();
		if (play != null && play.gameEnded) s.AppendLine(play.levelWon ? "RESULT: WON" : "RESULT: LOST");
		return s.ToString();
	}
}
