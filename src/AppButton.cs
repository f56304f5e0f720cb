/*
 * Fills a button's picture, label and id from an SC_purchase_manager.inapp_obj record and sends
 * clicks to the ButtonsManager found by tag. A non-InApp button downloads its picture from the
 * record's path and becomes clickable only if the download succeeds. An InApp button loads its
 * picture from Resources, and its bought state sets whether it can be clicked. Start must run
 * before LoadValues, because LoadValues uses the components and manager that Start looks up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AppButton : MonoBehaviour {

	public bool InApp;
	public Texture2D t2D_defaultPicture;
	public bool b_loaded;

	public string _id;

	public bool b_bought;

	RawImage _picture;
	Text _text;
	ButtonsManager sc_buttonManager;
	Button _thisButton;

	SC_purchase_manager.inapp_obj values;


	// Use this for initialization
	void Start () {

		// Needs one scene object tagged "ButtonAppManager" that carries a ButtonsManager.
		sc_buttonManager = GameObject.FindWithTag("ButtonAppManager").GetComponent<ButtonsManager>();

		_thisButton = GetComponent<Button>();
		_picture	= GetComponent<RawImage>();
		_text 		= GetComponentInChildren<Text>();

		_picture.texture = t2D_defaultPicture;
		// The button stays disabled until LoadValues succeeds or applies the bought state.
		_thisButton.interactable = false;

	}

	void Update () {

	}

	public IEnumerator LoadValues(SC_purchase_manager.inapp_obj _values){

		values = _values;

		if(!InApp){

			WWW www = new WWW(values.path);
			yield return(www);

			b_loaded = false;
			// The manager is told loading is over before the error check, so it hears even when
			// the download fails.
			sc_buttonManager.LoadingOver();

			if(string.IsNullOrEmpty(www.error)){

				_picture.texture = www.texture;
				yield return(null);

				_id = values.id;

				_text.text = values.name;
				_thisButton.interactable = true;

			}
			www.Dispose();
		}else{
		
			yield return(null);
			
			_picture.texture = Resources.Load(values.path, typeof(Texture2D)) as Texture2D;
			_text.text = values.name;
			_id = values.id;
			b_bought = values.bought;

			ActualizeBoughtValues();
       
		}
	}


	public void OnClic(){

		// InApp buttons pass their id to the manager's OnClic, and the others pass it to OpenLink.
		if(InApp)
			sc_buttonManager.OnClic(_id);
		else
			sc_buttonManager.OpenLink(_id);

	}

	public void ActualizeBoughtValues(){

		// A bought item is disabled and tinted gray, and an unbought one is enabled and white.
		_thisButton.interactable = !b_bought;

		if(_thisButton.interactable)
			_thisButton.GetComponent<RawImage>().color = Color.white;
		else
			_thisButton.GetComponent<RawImage>().color = Color.gray;


	}
}
