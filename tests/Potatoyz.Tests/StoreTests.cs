/*
 * Drives the booted game through its store level and its parent gate frame by frame, then checks
 * what reaches the screen, the logs and the opened links. Each test starts from Host.Fresh and
 * ends by requiring Engine.Exceptions to be empty. Four of the five tests run inside WithPromo,
 * which points HttpClient.DefaultProxy at a local promo server and restores the old proxy
 * afterwards. Until polls frames against a real-time limit because downloads finish outside the
 * frame loop. Sum reads the gate's question, so Opens and the gate test can drag the right answer
 * onto its target.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Potatoyz.Tests
{
	public class StoreTests
	{
		// frames until done, within a real-time limit (WWW works on its own thread)
		static bool Until(Func<bool> done, double seconds = 60)
		{
			// The last call to done decides the result, so a condition met on the final frame
			// still counts. With seconds at or below zero, no frame runs.
			var sw = Stopwatch.StartNew();
			while (!done() && sw.Elapsed.TotalSeconds < seconds) Engine.Frame();
			return done();
		}

		// the store level over the boot's main manager
		static ButtonsManager OpenStore()
		{
			Application.LoadLevel("04_Store");
			// One frame lets the level load before the manager is looked up by its tag.
			Engine.Frame();
			return GameObject.FindWithTag("ButtonAppManager").GetComponent<ButtonsManager>();
		}

		// the promo server stand-in as the proxy of the run, running or stopped, serving its files or those of root; the proxy setting is restored
		static void WithPromo(bool running, Action body, string root = null)
		{
			var promo = new Stubs.PromoServer();
			var old = HttpClient.DefaultProxy;
			promo.Root = root ?? promo.Root;
			// The server is started even when running is false and stopped only after its proxy is
			// installed, so requests meet a proxy that no longer answers.
			promo.Start();
			try
			{
				HttpClient.DefaultProxy = promo.Proxy;
				if (!running) promo.Stop();
				body();
			}
			finally { HttpClient.DefaultProxy = old; promo.Stop(); }
		}

		// the sum the gate asks
		static int Sum(SC_parent_safety g)
		{
			// The question must be exactly one digit, " x ", one digit, a plus or minus sign, one
			// digit and " = ". For example, "3 x 4 - 2 = " gives 3*4-2 = 10. A text that doesn't
			// match fails with the text as the message.
			var m = Regex.Match(g._TM_question.text, @"^(\d) x (\d) ([+-]) (\d) = $");
			Assert.True(m.Success, g._TM_question.text);
			// Group 4 is the last operand, and it is negated when the sign is minus.
			int c = int.Parse(m.Groups[4].Value);
			return int.Parse(m.Groups[1].Value) * int.Parse(m.Groups[2].Value) + (m.Groups[3].Value == "+" ? c : -c);
		}

		// a click on a link of the store opens the parent gate; the link opens once the right answer is dragged on its target
		static void Opens(ButtonsManager bm, Action click, string url)
		{
			var g = bm.go_parentSafety.GetComponent<SC_parent_safety>();
			// LastURL is cleared so the null check and the wait below refer to this click only.
			Engine.LastURL = null;
			click();
			// After 0.7 s of frames the gate must be shown and no link opened yet.
			Engine.Seconds(0.7f);
			Assert.True(g.gameObject.activeSelf);
			Assert.Null(Engine.LastURL);
			// The slot whose text equals the sum is dragged from its screen point to the target's
			// screen point. FindIndex gives -1 if no slot holds the sum, and the index then fails.
			int i = Array.FindIndex(g._ATM_answers, t => t.text == Sum(g).ToString());
			Host.Drag(Host.ScreenOf(g._AT_answers[i].position, g._Cam), Host.ScreenOf(g._T_answer_target_pos.position, g._Cam));
			Assert.True(Until(() => Engine.LastURL != null, 5));
			Assert.Equal(url, Engine.LastURL);
		}

		[Fact]
		public void Parent_gate_asks_a_sum_and_announces_right_wrong_and_cancel()
		{
			Host.Fresh();
			PlayerPrefs.SetInt("show_tuto_start", 0);
			Host.Boot();
			var g = GameObject.FindWithTag("Menu_manager").GetComponent<SC_main_menu>()._GO_parent_safety.GetComponent<SC_parent_safety>();
			var cam = g._Cam;
			var source = g.GetComponent<AudioSource>();
			bool? result = null;
			// sec_end is static, so the finally block clears it to keep later tests from writing
			// into this test's result.
			SC_parent_safety.sec_end = s => result = s;
			Vector2 At(Transform t) => Host.ScreenOf(t.position, cam);
			// Ask clears result, shows the gate and waits 0.7 s. It then requires five distinct
			// answers with exactly one equal to the sum, and returns that one's index.
			int Ask()
			{
				result = null;
				g.gameObject.SetActive(true);
				Engine.Seconds(0.7f);
				int right = Sum(g);
				int[] answers = g._ATM_answers.Select(t => int.Parse(t.text)).ToArray();
				Assert.Equal(5, answers.Distinct().Count());
				Assert.Single(answers, x => x == right);
				return Array.IndexOf(answers, right);
			}
			try
			{
				int right = Ask();
				Assert.DoesNotContain("No Key Found", g._TM_info.text + g._TM_warning.text);
				Vector3 start = g._AT_answers[right].position;
				// The right answer is dropped a quarter of the way away from the target: start
				// (100,0) and target (200,0) give (75,0). Off target, it must decide nothing and
				// return to its start.
				Host.Drag(At(g._AT_answers[right]), At(g._AT_answers[right]) + (At(g._AT_answers[right]) - At(g._T_answer_target_pos)) / 4f);
				Engine.Seconds(0.5f);
				Assert.Null(result);
				Assert.Equal(start, g._AT_answers[right].position);
				// Cancel reports false, hides the gate and plays gate_clic.
				Host.Tap(At(g._T_cancel));
				Engine.Seconds(0.8f);
				Assert.False(result);
				Assert.False(g.gameObject.activeSelf);
				Assert.Equal("gate_clic", source.lastPlayed.name);

				right = Ask();
				float maxX = 0f;
				// (right + 1) % 5 picks a wrong answer, wrapping index 4 to 0. Because the answers
				// are distinct, it never holds the sum.
				Host.Drag(At(g._AT_answers[(right + 1) % 5]), At(g._T_answer_target_pos));
				// The largest local x of _T_anim_parent is kept while waiting; a peak above 0.1
				// shows the panel moved before the false result came.
				Until(() => { maxX = Math.Max(maxX, g._T_anim_parent.localPosition.x); return result != null; });
				Assert.False(result);
				Assert.True(maxX > 0.1f);
				Assert.Equal("gate_negative", source.lastPlayed.name);

				right = Ask();
				Host.Drag(At(g._AT_answers[right]), At(g._T_answer_target_pos));
				Until(() => result != null);
				Assert.True(result);
				Assert.False(g.gameObject.activeSelf);
				Assert.Equal("gate_positive", source.lastPlayed.name);
				Assert.Empty(Engine.Exceptions);
			}
			finally { SC_parent_safety.sec_end = null; }
		}

		[Fact]
		public void Store_buys_through_the_stand_in_refreshes_goes_back_and_works_offline()
		{
			Host.Fresh();
			// With the promo server stopped, the in-app button still fills from Resources while
			// the other-apps load fails.
			WithPromo(false, () =>
			{
				var main = Host.Boot();
				var purchase = main._sc_purchase;
				var bm = OpenStore();
				var b = Assert.Single(bm.rect_InApps.GetComponentsInChildren<AppButton>());
				Assert.True(Until(() => b.GetComponentInChildren<Text>().text == "Box 01"));
				Assert.Equal("Potatoyz", bm.title_inapp.text);
				Assert.Same(Resources.Load<Texture2D>("InApp/Icons/box01"), b.GetComponent<RawImage>().texture);
				Assert.True(b.GetComponent<Button>().interactable);
				Assert.True(purchase.Is_obj_locked("01"));
				Assert.False(purchase.Is_obj_locked("00"));

				// The first click blocks input. A second click while blocked logs "Store not
				// ready", and after 0.6 s the purchase fails, the block lifts and box 01 stays
				// locked.
				b.OnClic();
				Engine.Frame();
				Assert.True(bm.go_blockInputs.activeSelf);
				b.OnClic();
				Assert.Contains("Store not ready : com.potatoyz.box01", Engine.Logs);
				Engine.Seconds(0.6f);
				Assert.False(bm.go_blockInputs.activeSelf);
				Assert.Contains("Purchase failed : PaymentDeclined", Engine.Logs);
				Assert.True(purchase.Is_obj_locked("01"));
				Assert.True(b.GetComponent<Button>().interactable);

				// Once the product is marked paid, the same click unlocks 01 and leaves its button
				// disabled and gray.
				StoreStandIn.MarkPaid("com.potatoyz.box01");
				b.OnClic();
				Engine.Seconds(0.6f);
				Assert.False(purchase.Is_obj_locked("01"));
				Assert.False(b.GetComponent<Button>().interactable);
				Assert.Equal(Color.gray, b.GetComponent<RawImage>().color);

				var li = GameObject.Find("LoadInfos").GetComponent<LoadInfos>();
				// LoadInfos logs an error, reports no success, keeps its panel hidden and creates
				// no app buttons, counting inactive ones.
				Assert.True(Until(() => Engine.Logs.Any(l => l.StartsWith("ERROR : "))));
				Assert.False(li.b_loadSucceed);
				Assert.False(li.go_otherApps_panel.activeSelf);
				Assert.Empty(bm.rect_OtherApps.GetComponentsInChildren<AppButton>(true));

				bm.BackButton();
				// The back button returns to 01_Menu, and the wait lasts until the main manager is
				// no longer loading.
				Assert.True(Until(() => Application.loadedLevelName == "01_Menu" && !main.b_loading));
				Assert.Empty(Engine.Exceptions);
			});
		}

		[Fact]
		public void In_German_the_tutorial_slideshow_and_other_apps_have_their_German_pictures_and_promo_file()
		{
			Host.Fresh();
			// The language is set before Boot so that German content is picked.
			Engine.Language = SystemLanguage.German;
			WithPromo(true, () =>
			{
				Host.Boot();
				var tuto = GameObject.FindWithTag("Menu_manager").GetComponent<SC_main_menu>()._sc_tuto;
				// Every collider under the tutorial panels, inactive ones included, needs a
				// renderer with a texture.
				Assert.All(tuto._T_panels_parent.GetComponentsInChildren<Collider>(true), p => Assert.NotNull(p.GetComponent<Renderer>().sharedMaterial.mainTexture));
				var bm = OpenStore();
				Assert.NotNull(bm.sc_diaporama.img_diaporama_1.sprite);
				AppButton[] apps = null;
				// Buttons can exist before their labels arrive, so the wait needs two buttons with
				// filled labels. apps keeps the last array read.
				Assert.True(Until(() => (apps = bm.rect_OtherApps.GetComponentsInChildren<AppButton>()).Length == 2 && apps.All(a => a.GetComponentInChildren<Text>().text != "")));
				Assert.Equal(new[] { "App Eins", "App Zwei" }, apps.Select(a => a.GetComponentInChildren<Text>().text));
				Assert.Empty(Engine.Exceptions);
			});
		}

		[Fact]
		public void Other_apps_and_slideshow_come_from_the_promo_server()
		{
			Host.Fresh();
			WithPromo(true, () =>
			{
				Host.Boot();
				var bm = OpenStore();
				var li = GameObject.Find("LoadInfos").GetComponent<LoadInfos>();
				AppButton[] apps = null;
				Assert.True(Until(() => (apps = bm.rect_OtherApps.GetComponentsInChildren<AppButton>()).Length == 2 && apps.All(a => a.GetComponentInChildren<Text>().text != "")));
				Assert.True(li.b_loadSucceed);
				Assert.All(apps, a => Assert.True(a.GetComponent<Button>().interactable));
				Assert.True(li.go_otherApps_panel.activeSelf);
				Assert.Equal(new[] { "App One", "App Two" }, apps.Select(a => a.GetComponentInChildren<Text>().text));
				// The two icons are told apart by their widths, 6 and 7 pixels.
				Assert.Equal(new[] { 6, 7 }, apps.Select(a => a.GetComponent<RawImage>().texture.width));
				Opens(bm, apps[0].OnClic, "http://dev.studio.example/apps/one");

				var dm = bm.sc_diaporama;
				Sprite Shown() => dm.img_diaporama_1.sprite;
				// The first picture is recognised by its 8x4 size and the second by its height of
				// 5.
				bool First() => Shown() != null && Shown().texture.width == 8 && Shown().texture.height == 4;
				Assert.True(Until(First));
				var first = Shown();
				float t0 = Time.time;
				Assert.True(Until(() => Shown() != first));
				// The first swap must come within f_TimeBetweenSwap, plus 0.02 s of frame slack,
				// from when the first picture was seen.
				Assert.InRange(Time.time - t0, 0f, dm.f_TimeBetweenSwap + 0.02f);
				Assert.Equal(5, Shown().texture.height);
				// one slideshow at a time: a picture stays its whole swap time
				var turns = new List<float> { Time.time };
				for (var s = Shown(); Time.time - t0 < 6f; Engine.Frame()) if (Shown() != s) { s = Shown(); turns.Add(Time.time); }
				// Every gap between picture changes during six seconds must lie between
				// f_TimeBetweenSwap minus 0.02 s and 3 s. Swaps at shorter gaps would fail this.
				Assert.All(turns.Zip(turns.Skip(1), (a, b) => b - a), gap => Assert.InRange(gap, dm.f_TimeBetweenSwap - 0.02f, 3f));
				Assert.True(Until(First));
				// A click goes through the gate and opens the link of the picture shown at that
				// moment: the first picture's link, then the second's.
				Opens(bm, dm.ClickOnPicture, "http://dev.studio.example/potatoyz/news");
				Assert.True(Until(() => Shown().texture.height == 5));
				Opens(bm, dm.ClickOnPicture, "http://dev.studio.example/potatoyz/print");
				Assert.Empty(Engine.Exceptions);
			});
		}

		[Fact]
		public void A_slideshow_picture_that_fails_to_load_is_left_out_and_the_others_keep_their_links()
		{
			Host.Fresh();
			// root is served in place of the server's default folder. After boot it receives only
			// the config file and the second picture, so the first picture cannot load.
			string root = Host.Data("promo");
			WithPromo(true, () =>
			{
				Host.Boot();
				// the promo file and the second picture only
				string from = Path.Combine(new Stubs.PromoServer().Root, "dev_projects", "potatoyz"), to = Path.Combine(root, "dev_projects", "potatoyz");
				Directory.CreateDirectory(to);
				foreach (string f in new[] { "potatoyz_config_ENGLISH.xml", "diapo_2.png" }) File.Copy(Path.Combine(from, f), Path.Combine(to, f));
				var bm = OpenStore();
				var dm = bm.sc_diaporama;
				// The slideshow must settle on the height-5 picture within 10 s, and clicking it
				// must still open that picture's own link.
				Assert.True(Until(() => dm.img_diaporama_1.sprite.texture.height == 5, 10));
				Opens(bm, dm.ClickOnPicture, "http://dev.studio.example/potatoyz/print");
				Assert.Empty(Engine.Exceptions);
			}, root);
		}
	}
}
