// What the scene builders share: a scene's objects are made asleep, filled in, then woken together,
// as Unity sets every serialized field before the first Awake of a loaded scene.
using System.Collections.Generic;
using UnityEngine;

public static class Build
{
	static readonly List<GameObject> roots = new List<GameObject>();
	static GameObject prefabs;

	// A root object waits asleep for Wake(); a child wakes with its parent.
	public static GameObject Obj(string name, Transform parent = null, string tag = null)
	{
		var go = new GameObject(name);
		if (tag != null) go.tag = tag;
		if (parent != null) go.transform.SetParent(parent, false);
		else { go.SetActive(false); roots.Add(go); }
		return go;
	}

	public static T Add<T>(string name, Transform parent = null, string tag = null) where T : Component
	{
		return Obj(name, parent, tag).AddComponent<T>();
	}

	// A dialog or panel that the code shows later: built under its parent, left inactive.
	public static GameObject Hidden(string name, Transform parent)
	{
		var go = Obj(name, parent);
		go.SetActive(false);
		return go;
	}

	// A prefab template: kept under one inactive root, never woken; Instantiate makes woken copies.
	public static GameObject Prefab(string name)
	{
		if (prefabs == null) prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		return Obj(name, prefabs.transform);
	}

	public static Sprite Blank()
	{
		return new Sprite();
	}

	// Wakes every root made since the last call, in the order they were made.
	public static void Wake()
	{
		var list = roots.ToArray();
		roots.Clear();
		prefabs = null;
		foreach (var go in list) go.SetActive(true);
	}
}
