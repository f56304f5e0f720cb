// Scene builder of the print level ("02_3D"): SC_Fabzat with its texts, white image, camera, canvas and the pota's shape mask.
using UnityEngine;
using UnityEngine.UI;

namespace Potatoyz.Example
{
	public static partial class Scenes
	{
		public static void Print()
		{
			var go = new GameObject("Fabzat");
			// SC_Fabzat is added while its object is inactive, so its Awake and OnEnable wait for
			// the SetActive(true) at the end, when every reference below is already filled in.
			go.SetActive(false);
			var fab = go.AddComponent<SC_Fabzat>();
			fab._Canvas = Add<Canvas>("Canvas");
			fab._I_white = Add<Image>("White", fab._Canvas.transform);
			// The white image and the fabzat camera start inactive and are left that way here.
			fab._I_white.gameObject.SetActive(false);
			fab._GO_block = new GameObject("Block");
			fab._Text_print = Add<Text>("Print", fab._Canvas.transform);
			fab._Text_mail = Add<Text>("Mail", fab._Canvas.transform);
			fab._Text_mail_placeholder = Add<Text>("Mail_placeholder", fab._Canvas.transform);
			fab._Text_mail_newsletter = Add<Text>("Mail_newsletter", fab._Canvas.transform);
			fab._Text_clic_valid = Add<Text>("Clic_valid", fab._Canvas.transform);
			fab._Text_check_spam = Add<Text>("Check_spam", fab._Canvas.transform);
			fab._Cam_fabzat = Add<Camera>("Cam_fabzat");
			fab._Cam_fabzat.gameObject.SetActive(false);
			fab._T2D_shape = Blank(512, 512, "Shape");
			go.SetActive(true);
		}
	}
}
