using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/*+-----------------------------------------------------------
**Class : ButtonsManager
** <summary>
** 
** Creates in-app buttons with a dynamic menu.
**
** INPUT : 
** - rect_inapps : main panel
** - rect_otherApps : other apps panel
**
** USES : Menu_Store_inApp / Menu_otherApps
** </summary>
**+---------------------------------------------------------*/

public class ButtonsManager : MonoBehaviour {

	#region SETTINGS
	/// <summary>
	/// Number of buttons per row; each category is split into this many equal-width cells.
	/// </summary>
	public int i_columnNumberApp = 5;
	/// <summary>
	/// Height of one button row, in the same units as anchoredPosition.
	/// </summary>
	private int i_heightLine = 320;
	#endregion

	private float _column;
	private float _line;
	/// <summary>
	/// Half a cell, so buttons sit at the centre of their cell: with 5 columns, x runs 0.5, 1.5,
	/// 2.5, 3.5, 4.5 times the cell width.
	/// </summary>
	private float _columnDefault = 0.5f;
	/// <summary>
	/// The first row sits 0.4 of a row below the category top: -0.4 * 320 = -128.
	/// </summary>
	private float _lineDefault = -0.4f;
	private int _numberLineInApp;
	private int _numberLineOtherApps;
	private int i_heightBetweenCat = 80;
	private float _heightTotalInApp;
	private float _heightTotalOtherApps;
	private float _widthTotal;
	private float _heightCat;
	private int i_categoryNumberInApp;
	private int i_categoryNumberOtherApps;
	private float f_verticalPosition;
	private string _idToStock;
	private bool _action_inapp;
	private SC_purchase_manager sc_purchase;
	private SC_potatoy_main_manager sc_main;

	#region PUBLIC
	/// <summary>
	/// The name of the main menu ("Menu_old")
	/// </summary>
	public string _s_menu = string.Empty;
	/// <summary>
	/// In app SC_translation component
	/// </summary>
	[HideInInspector]
	public SC_translation sc_translation;
	/// <summary>
	/// Diaporama Prefab
	/// </summary>
	public DiaporamaManager sc_diaporama;
	/// <summary>
	/// the main background panel, all other panels will be nested in it
	/// </summary>
	public RectTransform rect_panel;
	/// <summary>
	/// the In-App panel will be nested in it
	/// </summary>
	public RectTransform rect_InApps;
	/// <summary>
	/// the Other Apps panel will be nested in it
	/// </summary>
	public RectTransform rect_OtherApps;
	/// <summary>
	/// In order to lock the access by a padlock
	/// </summary>
	public GameObject go_blockInputs;
	/// <summary>
	/// the text area for the title of In-App menu
	/// </summary>
	public Text title_inapp;
	/// <summary>
	/// The text area for the title of other apps menu
	/// </summary>
	public Text title_otherapps;
	/// <summary>
	/// The parent gate, answered before a link opens
	/// </summary>
	public GameObject go_parentSafety;
	#endregion

	private List<bool> stored_bought_values = new List<bool>();
	private List<AppButton> stored_inapp_buttons = new List<AppButton>();
	private float f_heightDiaporama = 0f;

	// Queue to load the other apps buttons
	private int processNumber = 5;
	private int processDone;
	private List<RectTransform> loadProcessQueue = new List<RectTransform>();
	private List<SC_purchase_manager.inapp_obj> loadValuesQueue = new List<SC_purchase_manager.inapp_obj>();

	void Awake() {

		// Grabbing externatl components necessary
		this.sc_purchase = GameObject.FindWithTag ("Main_manager").GetComponent<SC_purchase_manager> ();
		this.sc_main = GameObject.FindWithTag ("Main_manager").GetComponent<SC_potatoy_main_manager> ();
		this.sc_translation = GameObject.FindWithTag ("Main_manager").GetComponent<SC_translation> ();

	}

	// Use this for initialization
	void Start ()
	{

		// The list comes from sc_purchase, which is looked up in Awake, so it is set before Start
		// runs.
		this.SetUpInApp (sc_purchase._Lic_all);

	}
	
	void OnDestroy() {

		// Drops the gate callback in case a gate was opened and never answered before this object
		// went away.
		SC_parent_safety.sec_end -= this.Parent_safety_print;

	}

	// Update is called once per frame
	void Update ()
	{

		// Checking if the SC_purchase_manager is busy with a purchase, so we can lock buttons and stop asking for purchase
		if (this.sc_purchase.b_locked && !this.go_blockInputs.activeSelf) {
			this.go_blockInputs.SetActive (true);
		} else if (!this.sc_purchase.b_locked && this.go_blockInputs.activeSelf) {
			this.go_blockInputs.SetActive (false);
		}

	}

	/// <summary>
	/// Set up the In-app buttons, creating panels and nesting them into the main panel,
	/// calculating position etc...
	/// </summary>
	/// <param name="_list_inApps">_list_inApps contains all the objects that will be created, and their types</param>
	private void SetUpInApp (List<SC_purchase_manager.inapp_cat> _list_inApps) {

		// SET TITLE
		this.title_inapp.text = this.sc_purchase._s_inside_app;

		// Creating the category panel
		this.i_categoryNumberInApp = _list_inApps.Count;
		this.f_verticalPosition = 0f;

		// The panel height is read before any resize and kept as the diaporama height. It must
		// stay ahead of the rect_panel resize at the end, which adds it back.
		this.f_heightDiaporama = rect_panel.rect.height;

		for (int i = 0; i < this.i_categoryNumberInApp; i++) {

			// Put category lower
			this.f_verticalPosition += i_heightBetweenCat;

			// Instantiate
			RectTransform rect_category = Instantiate (Resources.Load ("InApp/CATEGORY", typeof(RectTransform))) as RectTransform;
			rect_category.name = "Category" + i;
			rect_category.SetParent (rect_InApps, false);

			// change name
			rect_category.gameObject.GetComponentInChildren<Text> ().text = _list_inApps [i].name;

			// Rearrange position
			_numberLineInApp = Mathf.CeilToInt ((float)_list_inApps [i].list_obj.Count / i_columnNumberApp);
			_heightCat = _numberLineInApp * i_heightLine;
			Debug.Log (_numberLineInApp);

			// Negative y moves each category further down from the top of the panel.
			rect_category.anchoredPosition = new Vector2 (0f, -f_verticalPosition);
			rect_category.sizeDelta = new Vector2 (rect_InApps.sizeDelta.x, _heightCat);

			// Calculating the width of one sub-window
			_widthTotal = rect_category.rect.width;
			float _widthSubCategory = _widthTotal / i_columnNumberApp;

			// Moves past this category so the next one starts below it.
			f_verticalPosition += _heightCat;

			// set buttons and num
			this._column = this._columnDefault;
			this._line = this._lineDefault;

			// Create buttons and set
			for (int j = 0; j < _list_inApps[i].list_obj.Count; j++) {

				// Only buyable objects get a button and take a cell.
				if (_list_inApps[i].list_obj[j].buyable) {

					// Instantiate
					RectTransform rect_button = Instantiate (Resources.Load ("InApp/BUTTON_APP", typeof(RectTransform))) as RectTransform;
					rect_button.name = "InApp" + j;
					rect_button.SetParent (rect_category, false);

					// Change value
					AppButton _sc_appButton = rect_button.GetComponent<AppButton> ();
					_sc_appButton.InApp = true;

					// rearrange position
					rect_button.anchoredPosition = new Vector2 (this._column * _widthSubCategory, this._line * this.i_heightLine);

					// Load values
					_sc_appButton.StartCoroutine ("LoadValues", _list_inApps[i].list_obj[j]);

					// store (for refresh operation)
					this.stored_inapp_buttons.Add(_sc_appButton);

					// Line breaker
					if (this._column < this.i_columnNumberApp - 1) {
						this._column++;
					} else {
						this._column = this._columnDefault;
						this._line--;
					}

				}

			}

		}

		// Rearrange size of the main InApp panel to match it's children
		this.rect_InApps.sizeDelta = new Vector2 (this.rect_InApps.sizeDelta.x, this.f_verticalPosition + 200);
		// Rearrange size of the main Background panel to match it's children
		this.rect_panel.sizeDelta = new Vector2 (this.rect_panel.sizeDelta.x, this.rect_InApps.rect.height + this.f_heightDiaporama);

	}

	/// <summary>
	/// Set up the other apps buttons, creating panels and nesting them into the main panel,
	/// calculating position etc...
	/// </summary>
	/// <param name="_list_otherApps">_list_otherApps contains all the objects that will be created, and their types</param>
	public void SetUpOtherApps (List<SC_purchase_manager.inapp_cat> _list_otherApps) {

		// Creating the category panel
		this.i_categoryNumberOtherApps = _list_otherApps.Count;
		// Restarts at 0 so the other-apps panel is laid out from its own top.
		this.f_verticalPosition = 0f;

		for (int i = 0; i < this.i_categoryNumberOtherApps; i++) {

			// Put category lower
			this.f_verticalPosition += i_heightBetweenCat;

			// Instantiate
			RectTransform rect_category = Instantiate (Resources.Load ("InApp/CATEGORY", typeof(RectTransform))) as RectTransform;
			rect_category.name = "Category" + i;
			rect_category.SetParent (rect_OtherApps, false);

			// change name
			rect_category.gameObject.GetComponentInChildren<Text> ().text = _list_otherApps [i].name;

			// Rearrange position
			this._numberLineOtherApps = Mathf.CeilToInt (_list_otherApps [i].list_obj.Count / (float)i_columnNumberApp);
			this._heightCat = this._numberLineOtherApps * this.i_heightLine;

			rect_category.anchoredPosition = new Vector2 (0f, -this.f_verticalPosition);
			rect_category.sizeDelta = new Vector2 (this.rect_OtherApps.sizeDelta.x, this._heightCat);

			// Calculating the width of one sub-window
			this._widthTotal = rect_category.rect.width;
			float _widthSubCategory = this._widthTotal / this.i_columnNumberApp;

			this.f_verticalPosition += this._heightCat;

			// set buttons and num
			this._column = this._columnDefault;
			this._line = this._lineDefault;

			// Create buttons and set
			for (int j = 0; j < _list_otherApps[i].list_obj.Count; j++) {

				// Instantiate
				RectTransform rect_button = Instantiate (Resources.Load ("InApp/BUTTON_APP", typeof(RectTransform))) as RectTransform;
				rect_button.name = "OtherApp" + j;
				rect_button.SetParent (rect_category, false);

				// Change value
				AppButton _sc_appButton = rect_button.GetComponent<AppButton> ();
				_sc_appButton.InApp = false;

				// rearrange position
				rect_button.anchoredPosition = new Vector2 (this._column * _widthSubCategory, this._line * this.i_heightLine);

				// Queue values to load
				this.loadProcessQueue.Add (rect_button);
				this.loadValuesQueue.Add (_list_otherApps[i].list_obj[j]);

				// Line breaker
				if (this._column < this.i_columnNumberApp - 1) {
					this._column++;
				} else {
					this._column = this._columnDefault;
					this._line--;
				}

			}

		}

		// Starts up to processNumber loads. Each finished load then calls LoadingOver, which
		// starts the next one.
		this.ExecuteLoading ();

		// Rearrange size of the main OtherApps panel to match it's children
		this.rect_OtherApps.sizeDelta = new Vector2 (this.rect_OtherApps.sizeDelta.x, this.f_verticalPosition);
		// Rearrange size of the main Background panel to match it's children
		this.rect_panel.sizeDelta = new Vector2 (this.rect_panel.sizeDelta.x, this.rect_OtherApps.rect.height + this.rect_InApps.rect.height + this.f_heightDiaporama);

	}

	// Start loading the first buttons of the queue
	private void ExecuteLoading() {

		// Clamps to the queue size so the loop below never runs past the end. The clamped value
		// stays, and LoadingOver uses it as the number of slots to count down.
		if (this.processNumber >= this.loadProcessQueue.Count) {
			this.processNumber = this.loadProcessQueue.Count;
		}

		for (int i = 0; i < this.processNumber; i++) {
			// Always takes the head of both queues together, so button and values stay paired.
			this.loadProcessQueue[0].GetComponent<AppButton> ().StartCoroutine ("LoadValues", this.loadValuesQueue[0]);
			this.loadProcessQueue.RemoveAt (0);
			this.loadValuesQueue.RemoveAt (0);
		}

	}

	// Start one other button loading each time one is over
	public void LoadingOver () {

		// While items remain, each finished load starts the next one. Once the queue is empty,
		// each slot that finishes counts once. With 3 buttons and a clamped processNumber of 3,
		// "OVER" logs after the third empty-queue call.
		if (this.loadProcessQueue.Count != 0) {
			this.loadProcessQueue[0].GetComponent<AppButton> ().StartCoroutine ("LoadValues", this.loadValuesQueue[0]);
			this.loadProcessQueue.RemoveAt (0);
			this.loadValuesQueue.RemoveAt (0);
		} else {
			if (this.processDone < this.processNumber) {
				this.processDone++;
				if (this.processDone == this.processNumber) {
					Debug.Log ("OVER");
				}
			}
		}

	}

	#region SECURITY & BUTTONS ACTION
	/// <summary>
	/// Receives the parent gate result. OnClic also calls it directly with true.
	/// </summary>
	private void Parent_safety_print(bool success) {

		Debug.Log ("Menu_safety : " + success);

		if (success) {
			if (this._action_inapp)  {
				this.sc_purchase.Buy_item(this._idToStock);
				Debug.Log ("BUY :" + this._idToStock);
			} else {
				Debug.Log ("OPEN : " + this._idToStock);
				Application.OpenURL (this._idToStock);
			}
		} else {
			// A failed gate drops the pending id.
			this._idToStock = string.Empty;
		}

		// Unsubscribes so one answer runs the action once. When reached from OnClic there is no
		// subscription, and removing an absent handler does nothing.
		SC_parent_safety.sec_end -= this.Parent_safety_print;			
	}

	public void OnClic(string _id) {

		this._action_inapp = true;
		this._idToStock = _id;
		// Purchases call the handler at once with success, without showing the gate.
		this.Parent_safety_print (true);

	}

	public void OpenLink(string _link) {

		// A null or empty link opens nothing. Diaporama default images carry such links.
		if (!string.IsNullOrEmpty(_link)) {

			this._action_inapp = false;
			this._idToStock = _link;
			// Subscribes before the gate is shown, so the answer reaches this handler.
			SC_parent_safety.sec_end += this.Parent_safety_print;
			this.go_parentSafety.SetActive (true);

		}

	}

	public void BackButton()
	{
		this.sc_main.Load_level(_s_menu, string.Empty, false);
		Debug.Log ("BackToMenu");
	}
	#endregion

	/// <summary>
	/// Refreshes the bought state of the stored in-app buttons
	/// </summary>
	public void RefreshAfterOperation() {

		// Clear
		this.stored_bought_values.Clear();
		//Getting new values
		for (int i = 0; i < this.sc_purchase._Lic_all.Count; i++) {
			for (int j = 0; j < this.sc_purchase._Lic_all[i].list_obj.Count; j++) {
				if (this.sc_purchase._Lic_all[i].list_obj[j].buyable) {
					this.stored_bought_values.Add(this.sc_purchase._Lic_all[i].list_obj[j].bought);
				}
			}
		}

		// Refreshing
		for (int i = 0; i < this.stored_inapp_buttons.Count && i < this.stored_bought_values.Count; i++) {
			this.stored_inapp_buttons[i].b_bought = this.stored_bought_values[i];
			this.stored_inapp_buttons[i].ActualizeBoughtValues();
		}

	}

}
