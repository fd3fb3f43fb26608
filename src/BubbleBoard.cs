/*
 * Keeps the level's bubble grid: it creates bubbles from the loaded MapData a batch per frame,
 * links each bubble to its grid neighbours, snaps shot bubbles to free cells and picks the colour
 * of the next bullet. Other objects raise needUpdateBoard (the out-of-screen collider, the
 * destroyer's completion callback, a shot that destroys nothing). Update consumes that flag once:
 * it re-checks win or loss, re-enables shooting after 0.5 s and starts camera scrolling through
 * needUpdateMoving. InitBubbleBoard must run before loading can progress, because UpdateLoadingMap
 * reads mapData and currentLoadState. Grid Y is 0 on the top row and negative below it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class BubbleBoard : IBubbleBoard
{
	/// <summary>
	/// Starts as an empty delegate, so UpdateWinLose can invoke it with no subscribers without a
	/// null check.
	/// </summary>
	public static Action OnBubbleEnd = delegate
	{
	};
	public GameplayController _gameplayController;
	public BubbleFactory bubbleFactory;
	public MapData mapData;
	private Camera boardCamera;
	private bool didFinishLoading;
	private int currentLoadState;
	public List<BubbleHolder> _bubbleList;
	public bool needUpdateBoard = true;
	public bool needUpdateMoving = true;
	/// <summary>
	/// Caps the number of bubbles UpdateLoadingMap creates per frame. At 9999, any level with fewer
	/// entries loads in a single frame.
	/// </summary>
	private int bubbleCreatePerFrame = 9999;
	public float movingspeed = 0.03f;
	public float lowestBubblePos;
	public float lowestBubbleY;
	public float highestBubblePos;
	public BubbleDestroyer destroyer;
	private ShootController _shootController;
	/// <summary>
	/// Counts colour picks in a row that equal the previous bullet's colour. At 2 the pickers
	/// switch to a different source and reset it.
	/// </summary>
	private int _sameColorsCount;
	/// <summary>
	/// Counts shots in a row that destroyed nothing. At 4, GetRandomColor picks from the lowest row
	/// instead.
	/// </summary>
	private int _failShootsCount;
	private Vector3 ballHitPosition = Vector3.zero;
	public float radiusMinus = 0.06f;
	/// <summary>
	/// Added to the row spacing in CalculateLocalPosition and to the vertical hit tolerance in
	/// MeetBubble.
	/// </summary>
	private float reduceY;
	public bool UpdateBoardOnWin;

	public override bool isDoneLoading()
	{
		return didFinishLoading;
	}

	public override MapData getMapData()
	{
		return mapData;
	}

	public override List<BubbleHolder> getBubbleList()
	{
		return _bubbleList;
	}

	private void Awake()
	{
		boardCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		_sameColorsCount = 0;
		_shootController = UnityEngine.Object.FindObjectOfType<ShootController>();
		// Assigning the static callback replaces any earlier handler, so only the most recently
		// awakened board gets notified.
		OutOfSceneCollider.OnBubbleOutOfScreen = delegate
		{
			needUpdateBoard = true;
		};
	}

	private void Start()
	{
		needUpdateBoard = true;
		needUpdateMoving = true;
		destroyer = UnityEngine.Object.FindObjectOfType<BubbleDestroyer>();
		destroyer.SetBoardList(_bubbleList);
		destroyer.OnDestroyComplete = delegate
		{
			needUpdateBoard = true;
		};
		_gameplayController = UnityEngine.Object.FindObjectOfType<GameplayController>();
	}

	/// <summary>
	/// Places the board so its lowest row sits at BotLimit, but never below TopLimit, then sets the
	/// camera Y to (board Y − TopLimit), floored at 0. For example, with rowStep 0.44, 11 rows and
	/// BotLimit −3, board Y = 10 × 0.44 − 3 = 1.4; if TopLimit were 2, the board is clamped to 2
	/// and the camera to 0.
	/// </summary>
	public override void InitBubbleBoard()
	{
		didFinishLoading = false;
		mapData = new MapData();
		mapData.LoadData(GlobalData.GetCurrentLevel());
		float rowStep = BubbleHolder.BUBBLE_RADIUS - radiusMinus;
		float boardY = (mapData.MapSizeY - 1) * rowStep + GameplayController.BotLimit;
		if (boardY < GameplayController.TopLimit)
		{
			boardY = GameplayController.TopLimit;
		}
		base.transform.position = new Vector3(base.transform.position.x, boardY, base.transform.position.z);
		Camera mainCamera = Camera.main;
		float cameraY = base.transform.position.y - GameplayController.TopLimit;
		if (cameraY < 0f)
		{
			cameraY = 0f;
		}
		mainCamera.transform.position = new Vector3(mainCamera.transform.position.x, cameraY, mainCamera.transform.position.z);
		// Restarts the batched loading at index 0 of BubbleData. didFinishLoading is now false, so
		// Update begins calling UpdateLoadingMap.
		currentLoadState = 0;
	}

	public BubbleHolder CreateBubbleAt(Position position)
	{
		BubbleHolder bubbleHolder = bubbleFactory.CreateBubbleAt(position, base.transform);
		// A flying bubble that hits this one is attached through AddFlyingBubble.
		bubbleHolder.OnFlyingBubbleCollision = AddFlyingBubble;
		// The bubble is added before SetBubbleLinks runs, and it relies on the list when searching
		// for neighbours.
		_bubbleList.Add(bubbleHolder);
		SetBubbleLinks(bubbleHolder);
		bubbleHolder.board = this;
		return bubbleHolder;
	}

	/// <summary>
	/// Picks the neighbour cell of connectionBall whose world position is nearest the hit point.
	/// Cells already held by one of its linked bubbles are skipped. For a ball in row 0, the ball's
	/// own cell and any cell above the ceiling (Y &gt; 0) are also skipped. If every cell is
	/// skipped, the result stays (0, 0).
	/// </summary>
	public Position GetNearestBallPosition(Vector3 hitPosition, BubbleHolder connectionBall)
	{
		float nearestDistance = float.PositiveInfinity;
		ballHitPosition = hitPosition;
		Position result = new Position(0, 0);
		List<Position> aroundPositions = connectionBall.Position.AllAround();
		List<Position> linkedPositions = new List<Position>();
		foreach (BubbleHolder linkedBubble in connectionBall.linkedBubbles)
		{
			linkedPositions.Add(linkedBubble.Position);
		}
		foreach (Position candidate in aroundPositions)
		{
			bool isLinked = false;
			foreach (Position linkedPosition in linkedPositions)
			{
				if (linkedPosition.Equals(candidate))
				{
					isLinked = true;
				}
			}
			if (!isLinked)
			{
				if (connectionBall.Position.GetY() == 0 && (candidate.GetY() > 0 || candidate.Equals(connectionBall.Position)))
				{
					continue;
				}
				float distance = Vector3.Distance(ballHitPosition, CalculateLocalPosition(candidate));
				if (nearestDistance > distance)
				{
					nearestDistance = distance;
					result = candidate;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Returns world coordinates, because TransformPoint applies the board's transform. Rows are
	/// shifted sideways by Displacement() half-radius steps. For example, with radius 0.5, X = 3
	/// and Displacement() = 1, local x = 1.5 + 0.25 = 1.75. Every cell uses z = −0.5.
	/// </summary>
	public Vector3 CalculateLocalPosition(Position pos)
	{
		Vector3 result = Vector3.zero;
		float x = pos.GetX() * BubbleHolder.BUBBLE_RADIUS + pos.Displacement() * BubbleHolder.BUBBLE_RADIUS / 2f;
		float y = pos.GetY() * (BubbleHolder.BUBBLE_RADIUS + reduceY);
		result = base.transform.TransformPoint(new Vector3(x, y, -0.5f));
		return result;
	}

	/// <summary>
	/// Reparents b under the board, then returns the free row-0 column nearest b's position. If no
	/// column qualifies, the result stays (0, 0).
	/// </summary>
	public Position GetTopPosition(BubbleHolder b)
	{
		b.transform.parent = base.transform;
		Position result = new Position(0, 0);
		float nearestDistance = float.PositiveInfinity;
		Vector3 position = b.transform.position;
		position.z = -0.5f;
		// Collects the X of each row-0 bubble whose X lies in 0..LEVEL_LENGTH − 1.
		List<int> occupiedColumns = new List<int>();
		foreach (BubbleHolder bubble in _bubbleList)
		{
			if (bubble.Position.GetY() != 0)
			{
				continue;
			}
			for (int i = 0; i < MapData.LEVEL_LENGTH; i++)
			{
				if (bubble.Position.GetX() == i)
				{
					occupiedColumns.Add(i);
				}
			}
		}
		for (int j = 0; j < MapData.LEVEL_LENGTH; j++)
		{
			if (!occupiedColumns.Contains(j))
			{
				float distance = Vector3.Distance(position, CalculateLocalPosition(new Position(j, 0)));
				if (distance < nearestDistance)
				{
					nearestDistance = distance;
					// nearestDistance is updated before the free check, so a nearer occupied column still
					// raises the bar for the columns after it.
					if (isFreePositionX(j))
					{
						result = new Position(j, 0);
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// True when no bubble in row 0 has this X.
	/// </summary>
	public bool isFreePositionX(int checkedPos)
	{
		foreach (BubbleHolder bubble in _bubbleList)
		{
			if (bubble.Position.GetY() == 0 && bubble.Position.GetX() == checkedPos)
			{
				return false;
			}
		}
		return true;
	}

	public void AddFlyingBubbleToTop(BubbleHolder b)
	{
		// The bubble's grid position must be set before AddFlyingBubble attaches it.
		b.Position = GetTopPosition(b);
		AddFlyingBubble(b);
	}

	/// <summary>
	/// Waits 0.02 s, then asks ShootImpact for the bubbles to kill. An empty result counts as a
	/// failed shot and re-checks the board at once. A non-empty result resets the fail streak; the
	/// destroyer's OnDestroyComplete sets needUpdateBoard later.
	/// </summary>
	private IEnumerator ShootImpact(BubbleHolder b)
	{
		yield return new WaitForSeconds(0.02f);
		ShootImpact shootImpact = new ShootImpact(b, _bubbleList);
		DestroyRange destroyRange = shootImpact.KillList();
		if (destroyRange.Bubbles.Count == 0)
		{
			needUpdateBoard = true;
			_failShootsCount++;
		}
		else
		{
			_failShootsCount = 0;
			destroyer.AddRange(destroyRange);
		}
		// OnShootEnd runs only on bubbles that survive this shot.
		_bubbleList.FindAll((BubbleHolder holder) => !holder.markedToKill).ForEach(delegate(BubbleHolder bubble)
		{
			bubble.TheBubble.OnShootEnd();
		});
	}

	/// <summary>
	/// Rebuilds the bubble's neighbour list from the occupied cells around it. It also adds the
	/// bubble to each neighbour's list if missing, so links stay two-way. Links that neighbours
	/// already hold are not removed.
	/// </summary>
	public void SetBubbleLinks(BubbleHolder bubble)
	{
		bubble.linkedBubbles = new List<BubbleHolder>();
		foreach (Position aroundPosition in bubble.Position.AllAround())
		{
			BubbleHolder bubbleAtGrid = GetBubbleAtGrid(aroundPosition);
			if (!(bubbleAtGrid == null))
			{
				bubble.linkedBubbles.Add(bubbleAtGrid);
				if (!bubbleAtGrid.linkedBubbles.Contains(bubble))
				{
					bubbleAtGrid.linkedBubbles.Add(bubble);
				}
			}
		}
	}

	/// <summary>
	/// Returns −1 when the board is empty. Otherwise it loops until the code is within 1..4.
	/// Difficulty 1 uses the hard rule, 2 the medium rule and 3 the easy rule. A first bullet
	/// (NONE), or four failed shots without a colour streak, takes a colour from the lowest row and
	/// clears the fail count.
	/// </summary>
	public override int GetRandomColor(Colored.Color lastBulletColor)
	{
		int colorCode = -1;
		if (_bubbleList.Count > 0)
		{
			while (colorCode <= 0 || colorCode > 4)
			{
				if (lastBulletColor == Colored.Color.NONE || (_failShootsCount == 4 && _sameColorsCount < 2))
				{
					colorCode = (int)GetRandomColorFromRows();
					_failShootsCount = 0;
					UpdateColorsCount((Colored.Color)colorCode, lastBulletColor);
					continue;
				}
				int dificultLevel = LevelEntity.LoadLevel(GlobalData.GetCurrentLevel()).DificultLevel;
				if (1 == dificultLevel)
				{
					colorCode = (int)GetRandomColorHard(lastBulletColor);
				}
				else if (2 == dificultLevel)
				{
					colorCode = (int)GetRandomColorMedium(lastBulletColor);
				}
				else
				{
					if (dificultLevel != 3)
					{
						continue;
					}
					colorCode = (int)GetRandomColorEasy(lastBulletColor);
				}
			}
		}
		return colorCode;
	}

	/// <summary>
	/// Picks the colour of any random bubble. For example, if the last bullet was red and red is
	/// picked on two calls in a row, the second call returns a non-red board colour instead and
	/// resets the streak.
	/// </summary>
	private Colored.Color GetRandomColorHard(Colored.Color lastBulletColor)
	{
		Colored.Color color = _bubbleList[UnityEngine.Random.Range(0, _bubbleList.Count)].TheBubble.GetColor();
		UpdateColorsCount(color, lastBulletColor);
		if (_sameColorsCount >= 2)
		{
			color = GetRandomColorFromBoard(lastBulletColor);
			_sameColorsCount = 0;
		}
		return color;
	}

	/// <summary>
	/// Like the hard rule, but the first pick is limited to bubbles whose renderer is visible.
	/// </summary>
	private Colored.Color GetRandomColorMedium(Colored.Color lastBulletColor)
	{
		Colored.Color randomColorFromScreen = GetRandomColorFromScreen(lastBulletColor);
		UpdateColorsCount(randomColorFromScreen, lastBulletColor);
		if (_sameColorsCount >= 2)
		{
			randomColorFromScreen = GetRandomColorFromBoard(lastBulletColor);
			_sameColorsCount = 0;
		}
		return randomColorFromScreen;
	}

	/// <summary>
	/// Prefers the lowest visible bubble that touches a neighbour of its own colour. If there is
	/// none, it falls back to the hard rule. On a streak, it picks from the lowest row.
	/// </summary>
	private Colored.Color GetRandomColorEasy(Colored.Color lastBulletColor)
	{
		Colored.Color randomMatchedColorFromScreen = GetRandomMatchedColorFromScreen(lastBulletColor);
		if (randomMatchedColorFromScreen == Colored.Color.NONE)
		{
			return GetRandomColorHard(lastBulletColor);
		}
		UpdateColorsCount(randomMatchedColorFromScreen, lastBulletColor);
		if (_sameColorsCount >= 2)
		{
			randomMatchedColorFromScreen = GetRandomColorFromRows();
			_sameColorsCount = 0;
		}
		return randomMatchedColorFromScreen;
	}

	private void UpdateColorsCount(Colored.Color color, Colored.Color lastBulletColor)
	{
		// A NONE pick leaves the streak unchanged.
		if (color == Colored.Color.NONE)
		{
			return;
		}
		if (color == lastBulletColor)
		{
			_sameColorsCount++;
			return;
		}
		_sameColorsCount = 0;
	}

	/// <summary>
	/// Picks a random bubble from the lowest row that GetRow finds.
	/// </summary>
	private Colored.Color GetRandomColorFromRows()
	{
		List<BubbleHolder> row = GetRow(0);
		return row[UnityEngine.Random.Range(0, row.Count)].TheBubble.GetColor();
	}

	/// <summary>
	/// Skips the excluded colour and NONE. If nothing is left, it returns the excluded colour
	/// itself.
	/// </summary>
	private Colored.Color GetRandomColorFromBoard(Colored.Color excludeColor)
	{
		List<BubbleHolder> candidates = new List<BubbleHolder>();
		foreach (BubbleHolder bubble in _bubbleList)
		{
			if (bubble.TheBubble.GetColor() != excludeColor && bubble.TheBubble.GetColor() != Colored.Color.NONE)
			{
				candidates.Add(bubble);
			}
		}
		if (candidates.Count > 0)
		{
			return candidates[UnityEngine.Random.Range(0, candidates.Count)].TheBubble.GetColor();
		}
		return excludeColor;
	}

	private Colored.Color GetRandomColorFromScreen(Colored.Color excludeColor)
	{
		List<BubbleHolder> candidates = new List<BubbleHolder>();
		foreach (BubbleHolder bubble in _bubbleList)
		{
			// Renderer.isVisible is true when any camera renders the object.
			if (bubble.TheBubble.GetComponent<Renderer>().isVisible && bubble.TheBubble.GetColor() != excludeColor)
			{
				candidates.Add(bubble);
			}
		}
		if (candidates.Count > 0)
		{
			return candidates[UnityEngine.Random.Range(0, candidates.Count)].TheBubble.GetColor();
		}
		return excludeColor;
	}

	private Colored.Color GetRandomMatchedColorFromScreen(Colored.Color excludeColor)
	{
		List<BubbleHolder> candidates = new List<BubbleHolder>();
		foreach (BubbleHolder bubble in _bubbleList)
		{
			if (bubble.TheBubble.GetComponent<Renderer>().isVisible && bubble.TheBubble.GetColor() != excludeColor && BubbleHasColorLink(bubble))
			{
				candidates.Add(bubble);
			}
		}
		// Y is negative downwards, so ascending order puts the lowest bubble first.
		List<BubbleHolder> orderedByY = candidates.OrderBy((BubbleHolder b) => b.Position.GetY()).ToList();
		if (orderedByY.Count > 0)
		{
			return orderedByY[0].TheBubble.GetColor();
		}
		return Colored.Color.NONE;
	}

	/// <summary>
	/// Finds the most negative Y among Colored bubbles below minBubbleY, then returns every bubble
	/// in that row. If no Colored bubble lies below it, the row at minBubbleY itself is returned.
	/// </summary>
	private List<BubbleHolder> GetRow(int minBubbleY)
	{
		List<BubbleHolder> rowBubbles = new List<BubbleHolder>();
		foreach (BubbleHolder bubble in _bubbleList)
		{
			if (bubble.Position.GetY() < minBubbleY && bubble.TheBubble is Colored)
			{
				minBubbleY = bubble.Position.GetY();
			}
		}
		foreach (BubbleHolder bubble in _bubbleList)
		{
			if (bubble.Position.GetY() == minBubbleY)
			{
				rowBubbles.Add(bubble);
			}
		}
		return rowBubbles;
	}

	/// <summary>
	/// True when at least one linked bubble shares this bubble's colour and that colour is not
	/// NONE.
	/// </summary>
	private bool BubbleHasColorLink(BubbleHolder bubble)
	{
		foreach (BubbleHolder linkedBubble in bubble.linkedBubbles)
		{
			if (linkedBubble.TheBubble.GetColor() == bubble.TheBubble.GetColor() && bubble.TheBubble.GetColor() != Colored.Color.NONE)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Board checks and scrolling run only while a game is in progress. Loading, and scrolling
	/// after a win, run regardless of that.
	/// </summary>
	private void Update()
	{
		if (_gameplayController.gameStarted && !_gameplayController.gameEnded)
		{
			if (needUpdateBoard)
			{
				needUpdateBoard = false;
				needUpdateMoving = true;
				// Shooting is re-enabled 0.5 s after each board re-check.
				Invoke("UpdateCanShoot", 0.5f);
				UpdateWinLose();
			}
			if (needUpdateMoving)
			{
				// This call must come first, because it refreshes lowestBubbleY, which
				// UpdateBoardCameraMoving then reads.
				UpdateBoardedBubbles();
				UpdateBoardCameraMoving();
				_gameplayController.needUpdateArrowPosition = true;
			}
		}
		if (!didFinishLoading)
		{
			UpdateLoadingMap();
		}
		if (UpdateBoardOnWin)
		{
			UpdateBoardCameraMoving();
		}
	}

	private void UpdateCanShoot()
	{
		_shootController.CanShoot = true;
	}

	/// <summary>
	/// An empty bubble list means victory. Otherwise, OnBubbleEnd fires when the gameplay
	/// controller reports no chance left.
	/// </summary>
	private void UpdateWinLose()
	{
		if (_bubbleList.Count == 0)
		{
			_gameplayController.AnnounceVictory();
		}
		else if (!_gameplayController.HasAnyChance())
		{
			OnBubbleEnd();
		}
	}

	/// <summary>
	/// Creates entries starting at currentLoadState and marks loading finished after the last one.
	/// For example, with 30 entries, i runs from 0 to 29; after i = 29, currentLoadState is 30,
	/// which is greater than 29, so didFinishLoading becomes true.
	/// </summary>
	private void UpdateLoadingMap()
	{
		int firstIndex = currentLoadState;
		for (int i = 0; i < bubbleCreatePerFrame; i++)
		{
			Position pos = mapData.BubbleData[firstIndex + i];
			CreateBubbleAt(pos);
			currentLoadState = firstIndex + i + 1;
			if (currentLoadState > mapData.BubbleData.Count - 1)
			{
				didFinishLoading = true;
				break;
			}
		}
	}

	/// <summary>
	/// Scans every live bubble for the lowest and highest world Y and the most negative grid row.
	/// The lowest world Y starts at the board's own Y, the highest at BotWall, and the row at 0.
	/// </summary>
	private void UpdateBoardedBubbles()
	{
		lowestBubblePos = base.transform.position.y;
		highestBubblePos = GameplayController.BotWall;
		lowestBubbleY = 0f;
		foreach (BubbleHolder bubble in _bubbleList)
		{
			// Entries whose objects were destroyed compare equal to null and are skipped.
			if (bubble == null)
			{
				continue;
			}
			if (lowestBubbleY > bubble.Position.GetY())
			{
				lowestBubbleY = bubble.Position.GetY();
			}
			if (bubble.transform.position.y < lowestBubblePos)
			{
				lowestBubblePos = bubble.transform.position.y;
			}
			if (bubble.transform.position.y > highestBubblePos)
			{
				highestBubblePos = bubble.transform.position.y;
			}
		}
		_gameplayController.LowestBubblePos = lowestBubblePos;
	}

	private BubbleHolder GetBubbleAtGrid(Position position)
	{
		return GetBubbleFromList(position, _bubbleList);
	}

	private BubbleHolder GetBubbleFromList(Position position, List<BubbleHolder> bubbleList)
	{
		foreach (BubbleHolder bubble in bubbleList)
		{
			if (!(bubble == null) && bubble.Position.Equals(position))
			{
				return bubble;
			}
		}
		return null;
	}

	private void UpdateMoving()
	{
		float rowStep = BubbleHolder.BUBBLE_RADIUS - radiusMinus;
		float targetY = (-lowestBubbleY * rowStep >= GameplayController.TopLimit - GameplayController.BotLimit) ? (-lowestBubbleY * rowStep + GameplayController.BotLimit) : GameplayController.TopLimit;
		float offset = base.transform.position.y - targetY;
		if (Mathf.Abs(offset) > movingspeed)
		{
			float step = (!(offset > 0f)) ? movingspeed : (0f - movingspeed);
			base.transform.position = new Vector3(base.transform.position.x, base.transform.position.y + step, base.transform.position.z);
		}
		else
		{
			base.transform.position = new Vector3(base.transform.position.x, targetY, base.transform.position.z);
			needUpdateMoving = false;
		}
	}

	/// <summary>
	/// If the rows below the top span at least TopLimit − BotLimit, the target is −lowestBubbleY ×
	/// rowStep + BotLimit; otherwise it is TopLimit. A lowest row of −9 always uses TopLimit. The
	/// camera moves movingspeed per frame towards (board Y − target), then snaps there and clears
	/// needUpdateMoving. For example, with board Y 5, camera 0 and target 2, the offset is 3, so
	/// the camera rises 0.03 per frame.
	/// </summary>
	private void UpdateBoardCameraMoving()
	{
		float rowStep = BubbleHolder.BUBBLE_RADIUS - radiusMinus;
		float targetY = (-lowestBubbleY * rowStep >= GameplayController.TopLimit - GameplayController.BotLimit && lowestBubbleY != -9f) ? (-lowestBubbleY * rowStep + GameplayController.BotLimit) : GameplayController.TopLimit;
		float offset = 0f - boardCamera.transform.position.y + base.transform.position.y - targetY;
		if (Mathf.Abs(offset) > movingspeed)
		{
			float step = (!(offset > 0f)) ? (0f - movingspeed) : movingspeed;
			boardCamera.transform.position = new Vector3(boardCamera.transform.position.x, boardCamera.transform.position.y + step, boardCamera.transform.position.z);
		}
		else
		{
			boardCamera.transform.position = new Vector3(boardCamera.transform.position.x, boardCamera.transform.position.y + offset, boardCamera.transform.position.z);
			needUpdateMoving = false;
		}
	}

	/// <summary>
	/// Skips null entries, Bounce bubbles unless matchBounce is set, and bubbles that already have
	/// six or more links.
	/// </summary>
	public bool MeetAnyBubble(Vector3 pos, bool matchBounce = false)
	{
		foreach (BubbleHolder bubble in _bubbleList)
		{
			if (bubble == null || (!matchBounce && bubble.TheBubble is Bounce))
			{
				continue;
			}
			if (bubble.linkedBubbles.Count >= 6)
			{
				continue;
			}
			if (MeetBubble(pos, bubble) != null)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Axis-aligned box test with strict comparisons: half-width 0.2, half-height 0.2 + reduceY.
	/// </summary>
	private BubbleHolder MeetBubble(Vector3 pos, BubbleHolder b)
	{
		float hitHalfSize = 0.2f;
		if (Mathf.Abs(b.transform.position.y - pos.y) < hitHalfSize + reduceY && Mathf.Abs(b.transform.position.x - pos.x) < hitHalfSize)
		{
			return b;
		}
		return null;
	}
}
