// Scene builder of the store ("04_Store") and the prefabs it loads from Resources (InApp/CATEGORY, InApp/BUTTON_APP).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Potatoyz.Example
{
	public static partial class Scenes
	{
		// a prefab is an asset: kept under an inactive holder so it never runs; its copies are active
		static GameObject Prefab(string name, bool button)
		{
			var holder = new GameObject("Asset_" + name);
			holder.SetActive(false);
			var go = new GameObject(name, typeof(RectTransform));
			go.transform.SetParent(holder.transform, false);
			if (button) { go.AddComponent<AppButton>(); go.AddComponent<Button>(); go.AddComponent<RawImage>(); }
			Add<Text>("Text", go.transform);
			return go;
		}

		static RectTransform Rect(string name, Transform parent)
		{
			var go = new GameObject(name, typeof(RectTransform));
			// A null parent leaves the object at the scene root.
			if (parent != null) go.transform.SetParent(parent, false);
			return (RectTransform)go.transform;
		}

		// the store: in-app buttons, other apps (shown once the promo file is read), the slideshow, the parent gate before a link opens, back to the menu
		public static void Store()
		{
			// SC_purchase_manager finds this manager through this tag to refresh the buttons after
			// a purchase.
			var root = new GameObject("Store") { tag = "ButtonAppManager" };
			// The root stays inactive while it is wired, so Unity calls Awake and OnEnable on its
			// new components only once every field below is set, at the SetActive(true) at the
			// end.
			root.SetActive(false);
			var bm = root.AddComponent<ButtonsManager>();
			bm._s_menu = "01_Menu";
			bm.rect_panel = Rect("Panel", root.transform);
			bm.rect_InApps = Rect("InApps", bm.rect_panel);
			var others = new GameObject("OtherApps_panel");
			others.transform.SetParent(bm.rect_panel, false);
			// Starts hidden; LoadInfos gets it as go_otherApps_panel.
			others.SetActive(false);
			bm.rect_OtherApps = Rect("OtherApps", others.transform);
			bm.go_blockInputs = new GameObject("Block_inputs");
			bm.go_blockInputs.transform.SetParent(root.transform, false);
			// Starts off, so input is not blocked when the store opens.
			bm.go_blockInputs.SetActive(false);
			bm.title_inapp = Add<Text>("Title_inapp", bm.rect_InApps);
			bm.title_otherapps = Add<Text>("Title_otherapps", bm.rect_OtherApps);
			var dm = bm.sc_diaporama = Add<DiaporamaManager>("Diaporama", bm.rect_panel);
			dm.sc_buttons = bm;
			dm.img_diaporama_1 = Add<Image>("Diaporama_1", dm.transform);
			dm.img_diaporama_2 = Add<Image>("Diaporama_2", dm.transform);
			dm.f_TimeBetweenSwap = 1f;
			dm.curve_fill = Line();
			Set(dm, "_Ls_images", new List<string> { "diaporama_1" });
			bm.go_parentSafety = Gate(UiCamera());
			var li = Add<LoadInfos>("LoadInfos", root.transform);
			li.sc_buttons = bm;
			li.go_otherApps_panel = others;
			root.SetActive(true);
		}
	}
}
