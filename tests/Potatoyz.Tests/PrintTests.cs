// Print (job 22): SC_Fabzat exports every pota of the box, hands them to the Fabzat stand-in and goes back to the menu.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Potatoyz.Tests
{
	public class PrintTests
	{
		// a shape mask in checks of 128 px, alpha 0.95 and 0.85 (around the 0.9 cut)
		static Texture2D Mask()
		{
			// A checkerboard of 128 px squares: (x / 128 + y / 128) even gives 0.95, odd gives
			// 0.85; x = 130, y = 10 gives 1 + 0, odd, so 0.85.
			var t = new Texture2D(512, 512);
			for (int y = 0; y < 512; y++)
				for (int x = 0; x < 512; x++)
					t.SetPixel(x, y, new Color(1f, 1f, 1f, (x / 128 + y / 128) % 2 == 0 ? 0.95f : 0.85f));
			return t;
		}

		static readonly string[] Potas = { "potatoyb00p00.toy", "potatoyb00p01.toy", "potatoyb00p02.toy" };

		// 1024 x 1024, each quarter of each pota its own colour
		static Color Colour(int p, int x, int y) { return new Color((p + 1) * 60 / 255f, (x < 512 ? 40 : 200) / 255f, (y < 512 ? 80 : 160) / 255f, 1f); }

		static void Write_pota(int p)
		{
			var t = new Texture2D(1024, 1024);
			var px = new Color[1024 * 1024];
			// Row-major order: i % 1024 is x and i / 1024 is y.
			for (int i = 0; i < px.Length; i++) px[i] = Colour(p, i % 1024, i / 1024);
			t.SetPixels(px);
			File.WriteAllBytes(Host.Data(Potas[p]), t.EncodeToPNG());
		}

		[Fact]
		public void Print_exports_every_pota_to_Fabzat_logs_its_answers_cleans_and_returns_to_the_menu()
		{
			Host.Fresh();
			for (int p = 0; p < 3; p++) Write_pota(p);
			File.WriteAllText(Host.Data("Potas.nam"), Potas[0] + "Spud|" + Potas[1] + "Spud|" + Potas[2] + "Tater|");
			var main = Host.Boot();
			// Opens 02_3D with Potas[1] as the active pota and waits at most 900 frames for the
			// load.
			main.Load_level("02_3D", Potas[1]);
			for (int i = 0; i < 900 && (Application.loadedLevelName != "02_3D" || main.b_loading); i++) Engine.Frame();
			var fab = GameObject.Find("Fabzat").GetComponent<SC_Fabzat>();
			// The shape mask is replaced before Set, so the previews are cut by this checkerboard.
			fab._T2D_shape = Mask();
			fab.Set();
			for (int i = 0; i < 600 && Fabzat.ShowCount == 0; i++) Engine.Frame();

			Assert.Equal(1, Fabzat.ShowCount);
			Assert.Equal("YOUR_FABZAT_APP_ID", Fabzat.AppId);
			Assert.Equal("Fabzat", Fabzat.ListenerName);
			Assert.Contains("OnGameShown", Engine.Logs);
			// the active pota first (Mesh_dir000), then the others; the second "Spud" kept apart by spaces
			Assert.Equal(3, Fabzat.Added.Count);
			// The active pota is added first, so it is the one exported to Mesh_dir000.
			Assert.Equal(Potas[1], Path.GetFileName(Fabzat.Added[0].zipPath).Replace(".zip", ""));
			Texture2D mask = fab._T2D_shape;
			for (int n = 0; n < 3; n++)
			{
				var r = Fabzat.Added[n];
				string pota = Path.GetFileName(r.zipPath).Replace(".zip", "");
				Assert.Equal(Potas[1] == pota ? "Spud" : Potas[0] == pota ? " Spud " : "Tater", r.name);
				Assert.Equal(Host.Data(pota + ".zip"), r.zipPath);
				Assert.Equal(Host.Data(pota + "_preview.png"), r.previewPath);
				// Export n goes to Mesh_dir00n with its files numbered n, matching the order of
				// Added.
				string dir = Host.Data("Mesh_dir00" + n), png = "Pota00" + n + "_Text.png";
				string[] files = { "POTA_MOD_Maps_OK00" + n + ".obj", "POTA_MOD_Maps_OK00" + n + ".mtl", png };
				Assert.Equal(File.ReadAllBytes(Host.Data(pota)), File.ReadAllBytes(Path.Combine(dir, png))); // same pixels, same encoder
				Assert.Contains("map_Kd " + png, File.ReadAllText(Path.Combine(dir, files[1])));
				using (var zip = ZipFile.OpenRead(r.zipPath))
				{
					// The zip holds just the obj, the mtl and the texture, each byte-equal to its
					// file in the export folder.
					Assert.Equal(files.OrderBy(f => f), zip.Entries.Select(e => e.FullName).OrderBy(f => f));
					foreach (var e in zip.Entries)
						using (var s = e.Open()) using (var m = new MemoryStream()) { s.CopyTo(m); Assert.Equal(File.ReadAllBytes(Path.Combine(dir, e.FullName)), m.ToArray()); }
				}
				// the front quarter (top left: green 40, blue 160), clear where the mask is under 0.9
				var pre = new Texture2D(2, 2);
				Assert.True(pre.LoadImage(File.ReadAllBytes(r.previewPath)));
				Assert.Equal(512, pre.width);
				Assert.Equal(512, pre.height);
				// Colour(p, 0, 1023): x 0 gives green 40, y 1023 gives blue 160.
				Color front = Colour(Array.IndexOf(Potas, pota), 0, 1023);
				Color[] got = pre.GetPixels(), a = mask.GetPixels();
				// Preview and mask are matched index by index, so both are 512 x 512.
				for (int i = 0; i < got.Length; i++)
					if (!(got[i] == (a[i].a < 0.9f ? Color.clear : front))) Assert.Fail("preview of " + pota + " wrong at " + (i % 512) + "," + (i / 512) + ": " + got[i]);
			}

			GameObject listener = GameObject.Find(Fabzat.ListenerName);
			// Both payment messages go to the listener, which logs each with its text.
			listener.SendMessage("OnPaymentCanceled", "no card");
			listener.SendMessage("OnPaymentCompleted", "paid");
			Assert.Contains("FlurryAnalytics.logEvent(Fabzat, annulation de l'achat, {Message fabzat: no card}, False)", Engine.Logs);
			Assert.Contains("FlurryAnalytics.logEvent(Fabzat, finalisation de l'achat, {Message fabzat: paid}, False)", Engine.Logs);

			// 0.4 s later the export folders, zips and previews are gone while the pota files
			// stay, and the menu loads.
			Engine.Seconds(0.4f);
			Assert.Empty(Directory.GetDirectories(Application.persistentDataPath));
			Assert.DoesNotContain(Directory.GetFiles(Application.persistentDataPath), f => f.EndsWith(".zip") || f.EndsWith("_preview.png"));
			Assert.All(Potas, f => Assert.True(File.Exists(Host.Data(f))));
			for (int i = 0; i < 900 && (Application.loadedLevelName != "01_Menu" || main.b_loading); i++) Engine.Frame();
			Assert.Equal("01_Menu", Application.loadedLevelName);
			Assert.Empty(Engine.Exceptions);
		}
	}
}
