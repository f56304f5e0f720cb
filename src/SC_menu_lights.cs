/*
 * Tracks non-kinematic "Potatoy" rigidbodies inside this trigger. The first one to enter switches
 * to the lit state and plays a sound. When the last one leaves, the unlit state returns with its
 * own sound. Start forces the unlit state.
 */
using UnityEngine;
using System.Collections.Generic;

public class SC_menu_lights : MonoBehaviour {

	[SerializeField] private GameObject[] _AGO_activate;
	[SerializeField] private GameObject[] _AGO_deactivate;

	private AudioSource _AS_source;

	private List<Rigidbody> _LRb = new List<Rigidbody>();

	void Start() {

		_AS_source = GameObject.FindGameObjectWithTag("Audio_source").GetComponent<AudioSource>();

		for(int i=0; i<_AGO_activate.Length; i++){
			_AGO_activate[i].SetActive(false);
		}
		for(int i=0; i<_AGO_deactivate.Length; i++){
			_AGO_deactivate[i].SetActive(true);
		}
	}

	void OnEnable(){
		// Drops rigidbodies destroyed while disabled; i-- keeps the next entry from being skipped.
		for(int i=0; i<_LRb.Count; i++){
			if(!_LRb[i]){
				_LRb.RemoveAt(i);
				i--;
				continue;
			}
		}
	}

	void OnTriggerEnter(Collider col){

		Rigidbody r = col.GetComponent<Rigidbody>();
		// Kinematic bodies are never counted.
		if(col.CompareTag("Potatoy") && !r.isKinematic){
			
			// Only the first body to enter turns the light on; Contains keeps duplicates out.
			if(_LRb.Count==0){
				Light_on();
				_LRb.Add(r);
			}
			else {
				if(!_LRb.Contains(r)){
					_LRb.Add(r);
				}
			}
		}
	}

	void OnTriggerExit(Collider col){

		Rigidbody r = col.GetComponent<Rigidbody>();
		// Exit checks membership rather than kinematic state, so only counted bodies can turn the
		// light off.
		if(col.CompareTag("Potatoy") && _LRb.Contains(r)){

			_LRb.Remove(r);
			if(_LRb.Count==0){
				Light_off();
			}
		}
	}
	void Light_on(){
		for(int i=0; i<_AGO_activate.Length; i++){
			_AGO_activate[i].SetActive(true);
		}
		for(int i=0; i<_AGO_deactivate.Length; i++){
			_AGO_deactivate[i].SetActive(false);
		}
		_AS_source.PlayOneShot(SC_menu_sounds.INSTANCE.LIGHT_ON, _AS_source.volume);
	}
	void Light_off(){
		for(int i=0; i<_AGO_activate.Length; i++){
			_AGO_activate[i].SetActive(false);
		}
		for(int i=0; i<_AGO_deactivate.Length; i++){
			_AGO_deactivate[i].SetActive(true);
		}
		_AS_source.PlayOneShot(SC_menu_sounds.INSTANCE.LIGHT_OFF, _AS_source.volume);
	}
}
