using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/*+-----------------------------------------------------------
**Class : DiaporamaManager
** <summary>
**
** Recieves data from LoadInfos, create the diaporama
** 
**+---------------------------------------------------------*/

public class DiaporamaManager : MonoBehaviour {

	[SerializeField]
	private List<string> _Ls_images;
	private float f_currentFill;
	private int i_index = 0;

	#region SETTINGS
	public ButtonsManager sc_buttons;
	public Image img_diaporama_1;
	public Image img_diaporama_2;
	public float f_TimeBetweenSwap = 10f;
	private float f_TimeToFill = 1f;
	public AnimationCurve curve_fill;

	public string s_TESTLANGUAGE;
	private Sprite defaultImage;

	public float f_nbPictureToRemoveDefault;
	#endregion

	private List<diaporama_obj> list_img = new List<diaporama_obj>();
	private bool b_diaporama_loaded = false;

	void Start () {

		// The default image is loaded from the folder of the current language.
		this.defaultImage = Resources.Load ("Translation/" + sc_buttons.sc_translation.Get_lang() + "/defaultDiaporama", typeof(Sprite)) as Sprite;

		// Load Default images
		List<Sprite> li_default_images = new List<Sprite> ();
		List<string> li_default_links = new List<string> ();
		for(int i = 0; i < _Ls_images.Count; i++) {
			li_default_images.Add(Resources.Load ("Translation/" + sc_buttons.sc_translation.Get_lang() + "/" + _Ls_images[i], typeof(Sprite)) as Sprite);
			// Local images get empty links, so clicking them opens nothing.
			li_default_links.Add (string.Empty);
		}

		// Setting-up images
		img_diaporama_1.sprite = defaultImage;
		img_diaporama_2.sprite = defaultImage;

		// Fill set to 0
		this.img_diaporama_1.fillAmount = 0f;

		// Later calls from LoadInfos append the downloaded images to the same list.
		LaunchDiaporama (li_default_images, li_default_links);

	}

	public void LaunchDiaporama (List<Sprite> _list_img, List<string> _list_links) {


		this.b_diaporama_loaded = true;

		// _list_links needs at least as many entries as _list_img.
		for (int i = 0; i < _list_img.Count; i++)
			this.list_img.Add (new diaporama_obj (_list_links[i], _list_img[i]));

		// the default will stay
		this.list_img.Insert(0, new diaporama_obj(null, this.defaultImage));

		// Start diaporama
		StopCoroutine("Diaporama");
		StartCoroutine("Diaporama", false);

	}

	public void ClickOnPicture() {
		if (this.b_diaporama_loaded) {
			// i_index is the picture shown now, so the click opens that picture's link.
			sc_buttons.OpenLink (this.list_img [i_index].link);
		}
	}

	// This should be the only necessary coroutine
	IEnumerator Diaporama(bool _firstSwitchInstant) {
		if (_firstSwitchInstant) {

			// at the first launch coroutine create coroutine to prevent empty diapo if launch is late
			StopCoroutine("ShowPicture");
			StartCoroutine("ShowPicture", true);

		}
		// wait to switch
		yield return new WaitForSeconds (this.f_TimeBetweenSwap);

		// Launch animation
		StopCoroutine ("ShowPicture");
		StartCoroutine ("ShowPicture", false);

		// Restart diaporama
		StartCoroutine("Diaporama", false);

	}

	// Animates switch
	IEnumerator ShowPicture(bool _firstSwitchInstant) {

		// Wraps around: with 3 entries the index runs 0, 1, 2, 0.
		if (!_firstSwitchInstant) {
			// Change image
			if (i_index < this.list_img.Count -1)
				i_index++;
			else
				i_index = 0;
		}

		// set image one to first img and second to 0
		this.img_diaporama_1.fillAmount = 0f;

		this.img_diaporama_1.sprite = this.list_img[i_index].img;

		// run animation
		float timer = 0f;
		// The curve is sampled from 0 to 1 over f_TimeToFill seconds, and its value drives the
		// fill of image 1.
		while (timer <= this.f_TimeToFill) {

			f_currentFill = Mathf.Lerp (0, 1, curve_fill.Evaluate (timer / this.f_TimeToFill));
			this.img_diaporama_1.fillAmount = f_currentFill;

			timer += Time.deltaTime;
			yield return null;
		}

		// set image 2
		this.img_diaporama_2.sprite = this.list_img[i_index].img;
		this.f_currentFill = 0f;
	}

	[System.Serializable]
	public class diaporama_obj {
		public string link = string.Empty;
		public Sprite img;

		public diaporama_obj (string _link, Sprite _img) {
			this.link = _link;
			this.img = _img;
		}
	}
}
