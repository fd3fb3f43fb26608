using System;
using System.IO;
using System.Reflection;
using DG.Tweening;
using Facebook.Unity;
using Soomla.Store;
using UniRx;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the app afresh, as a new install: an empty data folder, no objects, the game's
// static state as at launch.
public abstract class GameTest : IDisposable
{
	static bool registered;
	protected readonly string dataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		if (!registered) { Scenes.Register(); registered = true; }
		Debug.Muted = true;
		PlayerPrefs.DataFolder = dataFolder;
		EngineLoop.Reset();
		DOTween.Clear();
		Observable.Clear();
		SoomlaStore.Reset();
		FakeGraph.Clear();
		ResetStatic(typeof(Navigate), "stack");
		LevelEntity.ClearLevelEntity();
		GameStatics.Reset();
	}

	protected static void ResetStatic(Type type, string field, object value = null)
	{
		type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		try { Directory.Delete(dataFolder, true); } catch (IOException) { }
	}
}
