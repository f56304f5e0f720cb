// The start: plays the host's part for Potatoyz on the Unity stand-in. Serves the promo server stand-in to the run,
// builds the boot scene in the machine's language, runs about ten seconds of frames, quits, and prints the data folder
// and the potas' names.
using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using UnityEngine;

namespace Potatoyz.Example
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Engine.Reset();
			// the machine's language, as a device gives it: the UI culture's language (LANG), English where it names none
			var culture = CultureInfo.CurrentUICulture;
			while (culture.Parent.Name != "") culture = culture.Parent;
			Engine.Language = Enum.TryParse(culture.EnglishName, out SystemLanguage lang) ? lang : SystemLanguage.English;
			var promo = new Stubs.PromoServer();
			promo.Start();
			HttpClient.DefaultProxy = promo.Proxy;
			if (args.Length > 0) { Engine.PersistentDataPath = Path.GetFullPath(args[0]); Directory.CreateDirectory(args[0]); }
			// PlayerPrefs beside the data folder, not in it: the game deletes the files there that it does not know
			if (args.Length > 0) Engine.PlayerPrefsPath = Path.TrimEndingDirectorySeparator(Engine.PersistentDataPath) + ".prefs";
			Scenes.Register();
			Scenes.Boot();
			Engine.Seconds(10f);
			Engine.Quit();

			Console.WriteLine("Data folder: " + Engine.PersistentDataPath);
			foreach (string f in Directory.GetFiles(Engine.PersistentDataPath))
				Console.WriteLine("  " + Path.GetFileName(f) + "  " + new FileInfo(f).Length + " bytes");
			var main = GameObject.FindGameObjectWithTag("Main_manager").GetComponent<SC_potatoy_main_manager>();
			Console.WriteLine("Level: " + Application.loadedLevelName + ", box " + main.i_box_index + ", potas in the menu: " + GameObject.FindGameObjectsWithTag("Potatoy").Length
				+ ", language: " + main.GetComponent<SC_translation>().Get_lang());
			foreach (var t in main._LT2D_potatoys)
				Console.WriteLine("  pota " + t.name + " \"" + main._Dss_pota_names[t.name] + "\"");
			return Engine.Exceptions.Count == 0 ? 0 : 1;
		}
	}
}
