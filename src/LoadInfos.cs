using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/*+-----------------------------------------------------------
**Class : LoadInfos
** <summary>
**
** Will load all the data necessary localy and send it to :
** - Store for in app buttons
** - Diaporama for diaporama data
** - ButtonsManager for other apps data
**
** The XML file is an online one.
** For the moment no security, no security even on loaded images
** 
**+---------------------------------------------------------*/

public class LoadInfos : MonoBehaviour {

	private WWW _www;
	public ButtonsManager sc_buttons;
	public GameObject go_otherApps_panel;
	public bool b_iphone;
	public bool b_loadSucceed;
	public string s_Title_otherapps;
	private List<Sprite> Li_diaporama_img = new List<Sprite>();
	private List<string> Li_diaporama_links = new List<string>();
	private List<SC_purchase_manager.inapp_cat> Li_otherApps = new List<SC_purchase_manager.inapp_cat> ();
	private int processNumber = 1;
	private int processDone = 0;
	// Queue to load images
	private List<string> loadProcessQueue = new List<string>();
	private bool _otherApp_init;

	// Use this for initialization
	void Start () {

		// One config file per language.
		StartCoroutine("LoadXml", "http://dev.studio.example/dev_projects/potatoyz/potatoyz_config_" + sc_buttons.sc_translation.Get_lang() + ".xml");

	}

	IEnumerator LoadXml(string url) {
		this._www = new WWW (url);
		yield return this._www;

		// If failure, nothing neither click changes

		b_loadSucceed = false;

		// b_loadSucceed is true only when the request returns without an error.
		if (!string.IsNullOrEmpty( this._www.error)) {
			Debug.Log("ERROR : "+ this._www.error);
		}else{
			Debug.Log (this._www.text);

			b_loadSucceed = true;
			// GetXmlOnline reads _www.text, so it runs only after a successful request.
			GetXmlOnline ();
		}

	}

	IEnumerator LoadDiapo(string url) {
		WWW www = new WWW(url);

		yield return www;

		if (!string.IsNullOrEmpty( www.error)) {
			// left out with its link: the next one loads
			this.Li_diaporama_links.RemoveAt (this.Li_diaporama_img.Count);
			LoadingDiapoOver ();
		}
		else {

			// The sprite covers the whole texture with a centred pivot.
			Sprite _sprite = Sprite.Create(www.texture, new Rect(0f, 0f, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
			Li_diaporama_img.Add (_sprite);

			LoadingDiapoOver ();

		}

	}

	// When to start
	private void ExecuteDiapoLoading() {

		// With an empty queue this becomes 0. Then nothing loads, and LaunchDiaporama is never
		// called from here.
		if(processNumber >= this.loadProcessQueue.Count) {
			processNumber = loadProcessQueue.Count;
		}

		for (int i = 0; i < processNumber; i++)
		{
			StartCoroutine ("LoadDiapo", this.loadProcessQueue[0]);
			this.loadProcessQueue.RemoveAt(0);
		}

	}

	// Start one other for stability, to avoid gap and to avoid over loading
	private void LoadingDiapoOver () {

		if (this.loadProcessQueue.Count != 0) {
			StartCoroutine ("LoadDiapo", this.loadProcessQueue[0]);
			this.loadProcessQueue.RemoveAt(0);
		} else {
			if (this.processDone < this.processNumber) {
				this.processDone++;
				if (this.processDone == this.processNumber) {
					// The downloaded lists are handed over once, after every slot has finished.
					sc_buttons.sc_diaporama.LaunchDiaporama(this.Li_diaporama_img, this.Li_diaporama_links);
				}
			}
		}

	}

	private void GetXmlOnline() {
		
		XmlDocument _xml = new XmlDocument ();
		// No external resources such as DTDs are fetched while parsing.
		_xml.XmlResolver = null;

		_xml.LoadXml(this._www.text);
		XmlNodeList nodeList = _xml.GetElementsByTagName("cat");

		Li_otherApps.Clear ();

		foreach (XmlNode node in nodeList) {

			// Every cat element needs a tag attribute; without one, GetNamedItem returns null and
			// .Value throws.
			if (node.Attributes.GetNamedItem("tag").Value == "DIAPO") {
				XmlNodeList nodeList_items = node.ChildNodes;
				foreach (XmlNode node_item in nodeList_items) {
					// An item is kept only if it has both a link and an image, added together, so
					// the lists stay aligned.
					if (node_item["link"].InnerText != string.Empty && node_item["image"].InnerText != string.Empty) {
						this.Li_diaporama_links.Add (node_item ["link"].InnerText);
						this.loadProcessQueue.Add(node_item ["image"].InnerText);
					}
				}
			} else if (node.Attributes.GetNamedItem ("tag").Value == "APPS") {
				// node across app
				this.s_Title_otherapps = node ["name"].InnerText;

				// if need more universe or modification, here is where it start
				XmlNodeList nodeList_app = _xml.GetElementsByTagName("universe");
				foreach (XmlNode nodeApp in nodeList_app) {
					// this should be inside, but whatever the loop, since there's no category for now.
					if(nodeApp.Attributes.GetNamedItem ("tag").Value != string.Empty) {

						XmlNodeList nodeList_items = nodeApp.SelectNodes ("app");
						List<SC_purchase_manager.inapp_obj> li_obj_apps = new List<SC_purchase_manager.inapp_obj> ();
						foreach (XmlNode node_item in nodeList_items) {
							if (node_item["link"].InnerText != string.Empty &&  node_item["name"].InnerText != string.Empty
								&& node_item["icon"].InnerText != string.Empty){
								SC_purchase_manager.inapp_obj obj_app = new SC_purchase_manager.inapp_obj(node_item ["link"].InnerText, string.Empty, node_item ["name"].InnerText,
									node_item ["icon"].InnerText, false, true, new string[0]);
								li_obj_apps.Add (obj_app);
								// The panel is shown only if at least one app has a link, a name
								// and an icon.
								if (!this._otherApp_init) {
									this._otherApp_init = true;
								}
							}
						}
						// A universe with an empty name is dropped even if its apps were valid.
						if (nodeApp ["name"].InnerText != string.Empty) {
							SC_purchase_manager.inapp_cat _cat_app = new SC_purchase_manager.inapp_cat(nodeApp ["name"].InnerText, li_obj_apps);
							this.Li_otherApps.Add (_cat_app);

						}

					}

				}

			}
		}

		if (_otherApp_init) {
			this.go_otherApps_panel.SetActive (true);
			sc_buttons.SetUpOtherApps (Li_otherApps);
		}

		// Diaporama loading starts after parsing, whether or not any apps were found.
		this.ExecuteDiapoLoading ();

	}
}
