/*
 * Keeps the in-app catalogue, grouped in categories, and connects it to Unity IAP. Start registers
 * every buyable entry as a non-consumable product. OnInitialized copies each product's receipt
 * into its entry's bought flag. Buy_item starts one purchase at a time, and ProcessPurchase or
 * OnPurchaseFailed ends it. After init and after a completed purchase, the ButtonsManager on the
 * object tagged ButtonAppManager is refreshed. Is_obj_locked tells callers whether an object id is
 * named by some product that none of its owners has bought.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;

public class SC_purchase_manager : MonoBehaviour, IStoreListener {

	[System.Serializable]
	public class inapp_obj {
		public string id;
		public string price;
		public string name;
		public string path;
		public bool bought;
		public bool buyable;
		public string[] objs;

		public inapp_obj(string _id, string _price, string _name, string _path, bool _bought, bool _buyable, string[] _objs) {
			id = _id;
			price = _price;
			name = _name;
			path = _path;
			bought = _bought;
			buyable = _buyable;
			objs = _objs;
		}
	}

	[System.Serializable]
	public class inapp_cat {
		public string name;
		public List<inapp_obj> list_obj;

		public inapp_cat(string _name, List<inapp_obj> _list_obj) {
			name = _name;
			list_obj = _list_obj;
		}
	}

	public List<inapp_cat> _Lic_all = new List<inapp_cat>();

	public string _s_inside_app = string.Empty;

	private IStoreController _sc_store;

	private bool _b_locked = false;

	public bool b_locked
	{
		get{return _b_locked;}
	}

	void Start()
	{
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		foreach(inapp_cat cat in _Lic_all)
			foreach(inapp_obj obj in cat.list_obj)
				if(obj.buyable)
					builder.AddProduct(obj.id, ProductType.NonConsumable);

		UnityPurchasing.Initialize(this, builder);
	}

	/// <summary>
	/// Returns true only if the id appears in some entry's objs and no entry listing it is bought.
	/// For example, an id listed by two products, one of them bought, gives false. An id listed by
	/// no product also gives false, so unlisted objects count as free.
	/// </summary>
	public bool Is_obj_locked(string obj_id)
	{
		bool _b_named = false;

		foreach(inapp_cat cat in _Lic_all)
		{
			foreach(inapp_obj obj in cat.list_obj)
			{
				if(System.Array.IndexOf(obj.objs, obj_id) >= 0)
				{
					if(obj.bought)
						return false;
					_b_named = true;
				}
			}
		}

		return _b_named;
	}

	public void Buy_item(string id)
	{
		// _sc_store stays null until OnInitialized runs, and after a failed init it never becomes
		// set. A purchase still pending holds _b_locked, so a second call during it only logs.
		if(_sc_store == null || _b_locked)
		{
			Debug.Log("Store not ready : " + id);
			return;
		}

		_b_locked = true;
		_sc_store.InitiatePurchase(id);
	}

	void Refresh_buttons()
	{
		GameObject _GO_buttons = GameObject.FindWithTag("ButtonAppManager");

		if(_GO_buttons != null && _GO_buttons.GetComponent<ButtonsManager>() != null)
			_GO_buttons.GetComponent<ButtonsManager>().RefreshAfterOperation();
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		_sc_store = controller;

		foreach(inapp_cat cat in _Lic_all)
		{
			foreach(inapp_obj obj in cat.list_obj)
			{
				// Entries that are not buyable were never registered in Start and keep their
				// serialized bought value.
				Product _product = obj.buyable ? controller.products.WithID(obj.id) : null;
				if(_product != null)
					obj.bought = _product.hasReceipt;
			}
		}

		Refresh_buttons();
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("Store init failed : " + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		foreach(inapp_cat cat in _Lic_all)
			foreach(inapp_obj obj in cat.list_obj)
				if(obj.id == e.purchasedProduct.definition.id)
					obj.bought = true;

		// The lock is released before the refresh, so buttons redrawn by RefreshAfterOperation can
		// start a new purchase.
		_b_locked = false;
		Refresh_buttons();

		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		Debug.Log("Purchase failed : " + reason);
		_b_locked = false;
	}
}
