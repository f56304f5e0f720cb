/*
 * Boots the game in a chosen system language and checks that SC_translation picks the matching
 * table. It also checks that the table returns its lines and that textures load for that language,
 * including through components that look up a key on their objects. Start wraps a fresh host, the
 * language, Scenes.Boot and one frame.
 */
using UnityEngine;
using Potatoyz.Example;
using Xunit;

namespace Potatoyz.Tests
{
	public class TranslationTests
	{
		static SC_translation Start(SystemLanguage lang)
		{
			Host.Fresh();
			Engine.Language = lang;
			// The language is set before Boot because the table is chosen from it.
			var main = Scenes.Boot();
			Engine.Frame();
			return main._sc_translation;
		}

		[Fact]
		public void In_French_the_lines_and_pictures_are_French()
		{
			Host.Fresh();
			Engine.Language = SystemLanguage.French;
			var tr = Scenes.Boot()._sc_translation;
			// a line of the boot scene itself, loaded with the table
			var text = new GameObject("Text");
			// The object stays inactive while its key is set, so the line component is enabled
			// only once the key is there.
			text.SetActive(false);
			var mesh = text.AddComponent<TextMesh>();
			text.AddComponent<SC_text3d_line>()._s_key = "CLIC_TO_SEND";
			text.SetActive(true);
			Engine.Frame();
			Assert.Equal("FRENCH", tr.Get_lang());
			Assert.Equal("Entrez votre adresse e-mail :", tr.Get_line("PRINT_MAIL"));
			// An unknown key returns a marker text holding the key rather than throwing.
			Assert.Equal("No Key Found !! -> NOPE", tr.Get_line("NOPE"));
			Assert.Equal("LOGO_FRENCH", tr.Load_texture("LOGO").name);

			var pic = Scenes.Quad("Picture");
			pic.AddComponent<SC_texture_translation>()._s_key = "SPLASH";
			var logo = Scenes.Quad("Logo");
			logo.AddComponent<SC_texture2d_load>()._s_key = "LOGO";
			Engine.Frame();
			Assert.Equal("Touche pour envoyer", mesh.text);
			Assert.Same(Resources.Load<Texture2D>("Translation/FRENCH/SPLASH"), pic.GetComponent<Renderer>().material.mainTexture);
			Assert.Equal("LOGO_FRENCH", logo.GetComponent<Renderer>().material.mainTexture.name);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void Every_system_language_gets_its_table_with_every_key_the_game_names()
		{
			// Japanese has no table of its own and falls back to ENGLISH, while Ukrainian and
			// Belarusian share RUSSIAN.
			var langs = new (SystemLanguage, string)[] { (SystemLanguage.Japanese, "ENGLISH"), (SystemLanguage.Dutch, "DUTCH"),
				(SystemLanguage.Portuguese, "PORTUGUESE"), (SystemLanguage.German, "GERMAN"),
				(SystemLanguage.Italian, "ITALIAN"), (SystemLanguage.Spanish, "SPANISH"), (SystemLanguage.Russian, "RUSSIAN"),
				(SystemLanguage.Ukrainian, "RUSSIAN"), (SystemLanguage.Belarusian, "RUSSIAN"), (SystemLanguage.Polish, "POLISH") };
			string[] keys = { "PRINT_MAIL", "PRINT_FABZAT", "CLIC_TO_SEND", "CHECK_SPAM", "EMAIL_PLACEHOLDER", "PRINT_MAIL_NEWSLETTER",
				"PARENT_RULE", "PARENT_WARNING", "Plain_NAME", "00_NAME" };
			foreach (var (lang, name) in langs)
			{
				// Each language gets a fresh host and boot, and its logo texture must be named
				// LOGO_ plus the table name.
				var tr = Start(lang);
				Assert.Equal(name, tr.Get_lang());
				foreach (string k in keys) Assert.DoesNotContain("No Key", tr.Get_line(k));
				Assert.NotNull(tr.GetComponent<SC_potatoy_main_manager>()._T_splash_pota_ipad.GetComponent<Renderer>().material.mainTexture);
				Assert.Equal("LOGO_" + name, tr.Load_texture("LOGO").name);
				Assert.Empty(Engine.Exceptions);
			}
		}
	}
}
