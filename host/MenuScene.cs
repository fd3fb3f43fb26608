// The main menu: its music, and the settings panel (notifications on or off). Its play button is Navigate.LevelSelect().
using UnityEngine;
using UnityEngine.UI;
using B = Build;

public static class MenuScene
{
	public static void Build()
	{
		B.Add<MainMenuMusicStarter>("MainMenuMusic");
		var canvas = B.Obj("MenuCanvas");
		var settings = B.Hidden("SettingsDialog", canvas.transform);
		settings.AddComponent<FadeMenuScript>();
		settings.AddComponent<SettingsScript>().notificationsToggle = B.Add<Toggle>("NotificationsToggle", settings.transform);
		B.Wake();
	}
}
