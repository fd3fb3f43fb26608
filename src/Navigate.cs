/*
 * Static facade over a single navigation stack: Go pushes a scene or dialog entry, CloseThenGo
 * pushes with the second Add argument true, and Back pops. Dialogs are wrapped in NaviDialog
 * before pushing. Initialize must run first, since every other method uses the stack it creates.
 */
using System;
using UniRx;
using UnityEngine;

public class Navigate
{
    public static readonly NaviScene MainScreen = new NaviScene("MenusScene");
    public static readonly NaviScene LevelScreen = new NaviScene("LevelSelectScene");
    public static readonly NaviScene GameScreen = new GameScene();
    private static NavigationStack stack;

    public static void Go(Naviable place)
    {
        stack.Add(place, false);
    }

    /// <summary>
    /// Returns the wrapper so callers can later Close or Back that exact entry.
    /// </summary>
    public static Naviable Go(TPDialog dialog)
    {
        var navi = new NaviDialog(dialog);
        Go(navi);
        return navi;
    }

    public static void CloseThenGo(Naviable place)
    {
        stack.Add(place, true);
    }

    public static Naviable CloseThenGo(TPDialog dialog)
    {
        NaviDialog navi = new NaviDialog(dialog);
        CloseThenGo(navi);
        return navi;
    }

    /// <summary>
    /// Pops qty times; a qty of zero or less does nothing.
    /// </summary>
    public static void Back(int qty = 1)
    {
        while (qty > 0)
        {
            stack.Pop();
            qty--;
        }
    }

    public static void Close(Naviable place)
    {
        stack.Remove(place);
    }

    public static void Back(Naviable place)
    {
        stack.Pop(place);
    }

    public static void Remove(Naviable place)
    {
        stack.RemoveSilently(place);
    }

    public static void MainMenu()
    {
        Go(MainScreen);
    }

    public static void LevelSelect()
    {
        Go(LevelScreen);
    }

    public static void Gameplay()
    {
        Go(GameScreen);
    }

    public static void ClearStack()
    {
        stack.ClearStack();
    }

    public static bool HasOpenedDialog()
    {
        return stack.Last() != null && stack.Last() is NaviDialog;
    }

    public static NaviDialog GetLastDialog()
    {
        return stack.Last() as NaviDialog;
    }	

    public static void Initialize()
    {
		// Repeat calls return early, so the stack and the Escape subscription are created only
		// once.
		if (stack != null) {
			return;
		}
        NaviScene start = NotificationManager.Instance.StartScreen();
        stack = new NavigationStack(start);
        // On each frame where Escape goes down, one entry is popped.
        Observable.EveryUpdate().Where(_ => Input.GetKeyDown(KeyCode.Escape)).Subscribe(_ =>
        {
            Back();
        });
    }
}
