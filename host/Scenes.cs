// The host's part of Unity's scene loading: each scene of the build, in build order, made in code.
using UnityEngine;

public static class Scenes
{
	public const string Boot = "Boot";

	public static void Register()
	{
		EngineLoop.RegisterScene(Boot, BootScene.Build);
		EngineLoop.RegisterScene("MenusScene", MenuScene.Build);
		EngineLoop.RegisterScene("LevelSelectScene", MapScene.Build);
		EngineLoop.RegisterScene("GameScene", GameSceneBuilder.Build);
	}

	// The player starts the app: the boot scene loads, its managers wake, the boot object navigates.
	public static void Start()
	{
		Application.LoadLevel(Boot);
		EngineLoop.Frame();
	}
}
