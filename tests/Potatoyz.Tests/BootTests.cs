/*
 * Boots the game through Host on fresh or prepared data and checks what the boot leaves behind. It
 * checks the data folder cleaned of unknown entries but keeping photos, and the default pota files
 * written. It checks that a locked box choice falls back to box 0. It checks that the box picked
 * in one run comes back when a second run reuses the same data folder and prefs file.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Potatoyz.Tests
{
	public class BootTests
	{
		[Fact]
		public void Boot_writes_default_files_keeps_the_manager_and_reaches_the_menu()
		{
			Host.Fresh();
			File.WriteAllText(Host.Data("leftover.tmp"), "x");
			Directory.CreateDirectory(Host.Data("leftover_dir"));
			File.WriteAllText(Host.Data("potaphoto1.png"), "x");
			var main = Host.Boot();
			// The unknown file and folder are deleted, while the potaphoto PNG is kept.
			Assert.False(File.Exists(Host.Data("leftover.tmp")));
			Assert.False(Directory.Exists(Host.Data("leftover_dir")));
			Assert.True(File.Exists(Host.Data("potaphoto1.png")));
			// Pota.def must be a PNG 1024 pixels wide, and six potatoys are loaded by the time the
			// menu is reached.
			var def = new Texture2D(2, 2);
			Assert.True(def.LoadImage(File.ReadAllBytes(Host.Data("Pota.def"))));
			Assert.Equal(1024, def.width);
			Assert.True(main);
			Assert.Equal("01_Menu", Application.loadedLevelName);
			Assert.Equal(6, main._LT2D_potatoys.Count);
			Assert.True(File.Exists(Host.Data("potatoyb00p00.toy")));
			Assert.StartsWith("potatoyb00p00.toy|", File.ReadAllText(Host.Data("Potas.nam")));
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void A_locked_box_falls_back_to_box_0()
		{
			Host.Fresh();
			// On fresh data box 1 is not unlocked, so the boot resets both the field and the pref
			// to 0.
			PlayerPrefs.SetInt("box_index", 1);
			var main = Host.Boot();
			Assert.Equal(0, main.i_box_index);
			Assert.Equal(0, PlayerPrefs.GetInt("box_index"));
		}

		[Fact]
		public void A_second_start_on_the_same_data_folder_and_prefs_file_comes_back_on_the_box_chosen_before()
		{
			string dir = Path.Combine(Path.GetTempPath(), "potatoyz-prefs-" + System.Guid.NewGuid().ToString("N"));
			// Each call resets the engine but points it at the same folder and prefs file, so the
			// second run reads what the first left. show_tuto_start is set to 0 only on the first
			// run.
			SC_potatoy_main_manager Start(bool first)
			{
				Host.Fresh();
				Directory.CreateDirectory(dir);
				Engine.PersistentDataPath = dir;
				Engine.PlayerPrefsPath = dir + ".prefs";
				if (first) PlayerPrefs.SetInt("show_tuto_start", 0);
				return Host.Boot();
			}
			try
			{
				Start(true);
				var menu = GameObject.FindGameObjectWithTag("Menu_manager").GetComponent<SC_main_menu>();
				// Tapping the third box button picks box 2; the following three seconds run before
				// the restart.
				Host.Tap(Host.ScreenOf(menu._AT_box_buttons[2].position));
				Engine.Seconds(3f);
				var main = Start(false);
				Assert.Equal(2, main.i_box_index);
				Assert.Equal(0, PlayerPrefs.GetInt("show_tuto_start", 1));
				Assert.Empty(Engine.Exceptions);
			}
			finally { Directory.Delete(dir, true); File.Delete(dir + ".prefs"); }
		}
	}
}
