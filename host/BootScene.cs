// The boot scene: the managers that live across scenes, then the boot object that opens the first screen.
using System.Reflection;
using UnityEngine;
using B = Build;

public static class BootScene
{
	public static void Build()
	{
		var bm = B.Add<BaseManager>("BaseManager");
		// Every sound the code plays: a blank clip named after its field.
		foreach (FieldInfo f in typeof(BaseManager).GetFields())
		{
			if (f.FieldType == typeof(AudioClip)) f.SetValue(bm, new AudioClip { name = f.Name });
			if (f.FieldType == typeof(AudioClip[])) f.SetValue(bm, new[] { new AudioClip { name = f.Name } });
		}
		B.Add<CreditsManager>("CreditsManager");
		B.Add<AnalyticsManager>("AnalyticsManager");
		B.Add<LifeManager>("LifeManager");
		B.Add<NotificationManager>("NotificationManager");
		B.Add<SocialManager>("SocialManager");
		B.Add<PlatformManager>("PlatformManager");
		var net = B.Add<NoInternetConnectionDialog>("NoInternetConnectionDialog");
		net.dialog = B.Hidden("NoInternetDialog", net.transform).AddComponent<FadeMenuScript>();
		B.Add<GameBoot>("GameBoot");
		B.Wake();
	}
}
