// Stand-in for the Fabzat 3D-print SDK and its server (not Fabzat's code): keeps what the game hands it, takes no payment.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Fabzat
{
	public class Resource { public string name, zipPath, previewPath; }

	public static string AppId { get; private set; }
	public static string AppSecret { get; private set; }
	public static string ListenerName { get; private set; }
	public static int ShowCount { get; private set; }
	public static readonly List<Resource> Added = new List<Resource>();

	static Fabzat()
	{
		Engine.ResetHooks += () => { AppId = AppSecret = ListenerName = null; ShowCount = 0; Added.Clear(); };
	}

	public static void InitIds(string id, string secret) { AppId = id; AppSecret = secret; }

	public static void Add3DResource(string name, string zipPath, string previewPath)
	{
		foreach (string f in new[] { zipPath, previewPath })
			if (!File.Exists(f)) { Debug.LogError("Fabzat: no file " + f + " for " + name); return; }
		Added.Add(new Resource { name = name, zipPath = zipPath, previewPath = previewPath });
	}

	public static void RegisterListener(string gameObjectName) { ListenerName = gameObjectName; }

	// no payment: OnPaymentCompleted is never sent
	public static void Show()
	{
		ShowCount++;
		GameObject go = ListenerName == null ? null : GameObject.Find(ListenerName);
		if (go != null) go.SendMessage("OnGameShown", string.Join(", ", Added.ConvertAll(r => r.name)));
	}
}
