/*
 * Runs the startup splash sequence, then acts as a persistent manager that keeps per-box "pota"
 * textures and their display names in step with files under Application.persistentDataPath. Start
 * fades the splash, restores the saved box index, seeds Pota.def and Potas.nam, keeps itself and
 * the load screen across scenes and loads the intro scene. Scene changes go through Load_level,
 * which fades the load screen in, destroys the current textures, loads the scene asynchronously
 * and reloads the textures of the current box before fading out. Add_new_tex, Remove_tex,
 * Replace_tex and Write_names keep the texture list, the .toy files and the Potas.nam index
 * consistent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Prime31;

public class SC_potatoy_main_manager : MonoBehaviour {

	public SC_purchase_manager _sc_purchase;
	
	public SC_translation _sc_translation;

	/// <summary>
	/// Current box, written into file names as two digits ("D2") and saved under the "box_index"
	/// PlayerPrefs key.
	/// </summary>
	private int _i_box_index = 0;
	
	/// <summary>
	/// Cap on textures per box: Load_potatoys stops at it, Add_new_tex refuses past it and
	/// Write_names only indexes pota numbers 00 to 05.
	/// </summary>
	private int _i_nb_potatoys_max = 6;
	
	/// <summary>
	/// Indexed by box number; sized to match the defaults in Start and filled by Load_boxes.
	/// </summary>
	public Texture2D[] _AT2D_boxes_images;
	public Texture2D[] _AT2D_boxes_images_default;
	
	public Texture2D _T2D_default;
	
	public List<Texture2D> _LT2D_potatoys = new List<Texture2D>();
	
	/// <summary>
	/// Maps a 17-character file name such as "potatoyb02p03.toy" to its display name; persisted in
	/// Potas.nam by Write_names.
	/// </summary>
	public Dictionary<string, string> _Dss_pota_names = new Dictionary<string, string>();
	
	public string _s_t2dActiveName = string.Empty;
	
	/// <summary>
	/// False while textures are being destroyed and reloaded; set true only at the end of
	/// Load_potatoys.
	/// </summary>
	public bool _b_potatoy_loaded = false;
	
	public bool _b_video_low = false;
	
	public int _i_ground_index = 0;
	
	private string _s_tex_name = "potatoy";
	
	private string _s_pota_extension = ".toy";
	
	private string _s_box_extension = ".box";
	
	public bool _b_edit_help_sticker = true;
	
	public GameObject _GO_load_screen;
	
	public Transform _T_clock;
	public Transform _T_clock_hand;
	public Transform _T_clock_hand_visual;
	public Transform _T_back;
	public Transform _T_clock_text;
	
	public string _s_level_intro = string.Empty;
	public string _s_level_menu = string.Empty;
	
	/// <summary>
	/// Makes Load_level ignore calls while a load coroutine is running, rather than queueing them.
	/// </summary>
	private bool _b_loading = false;
	
	/// <summary>
	/// Lets the first Load_level call load the box images and release the splash once.
	/// </summary>
	private bool _b_game_loaded = false;
	
	public Transform _T_splash_pota_ipad;
	public Transform _T_splash_renmezo_ipad;
	public Texture2D _T2D_splash_pota_panScreen;
	
	[Range(0.0f, 1.0f)]
	public float _f_volume = 1.0f;
	
	public AnimationCurve _AC_bounce;
	public AnimationCurve _AC_bounce2;
	
	public AudioClip _AC_change_scene;
	
	public int i_nb_potatoys_max
	{
		get{return _i_nb_potatoys_max;}
	}
	public int i_box_index
	{
		get{return _i_box_index;}
	}
	public bool b_loading
	{
		get{return _b_loading;}
	}
	public bool b_game_loaded
	{
		get{return _b_game_loaded;}
	}
	
	IEnumerator Start()
	{
		Clean();
		Application.targetFrameRate = 60;
		SC_Maths._AC_bounce = _AC_bounce;
		SC_Maths._AC_bounce2 = _AC_bounce2;
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		FlurryAnalytics.startSession("YOUR_FLURRY_API_KEY", false);
		
		yield return null;
		
		// Reading renderer.material gives this renderer its own material instance, so later
		// sharedMaterial.color edits fade only this object and not the shared asset.
		_T_splash_renmezo_ipad.GetComponent<Renderer>().material = _T_splash_renmezo_ipad.GetComponent<Renderer>().material;
		// The splash image is chosen by language, from Resources path Translation/<lang>/SPLASH.
		_T2D_splash_pota_panScreen = Resources.Load<Texture2D>("Translation/"+_sc_translation.Get_lang()+"/SPLASH");
		_T_splash_pota_ipad.GetComponent<Renderer>().material.mainTexture = _T2D_splash_pota_panScreen;
		
		yield return null;
		
		yield return null;
		
		float _f = 0.0f;
		float __f = 0.5f;
		
		Color col = Color.white;
		Color col_border = Color.clear;
		
		// Fades the splash over 0.5 s with alpha 1 - _f/0.5, so 0.25 s in gives alpha 0.5.
		while(_f < __f)
		{
			col = new Color(1.0f, 1.0f, 1.0f, 1.0f-(_f / __f));
			col_border = new Color(col_border.r, col_border.g, col_border.b, _f / __f);
			
			_T_splash_renmezo_ipad.GetComponent<Renderer>().sharedMaterial.color = col;
			
			_f += Time.deltaTime;
			yield return null;
		}
		
		// The last loop frame can leave some alpha, so fully clear is set once more before
		// destroying.
		col = Color.clear;
		col_border = new Color(col_border.r, col_border.g, col_border.b, 1f);
		
		_T_splash_renmezo_ipad.GetComponent<Renderer>().sharedMaterial.color = col;
		
		Destroy(_T_splash_renmezo_ipad.gameObject);
		
		yield return new WaitForSeconds(2f);
		
		_i_box_index = PlayerPrefs.GetInt("box_index", 0);
		
		yield return null;
		
		// A box the purchase manager reports as locked, keyed by the two-digit index such as "03",
		// falls back to box 0 and that is saved.
		if(_sc_purchase.Is_obj_locked(_i_box_index.ToString("D2")))
		{
			_i_box_index = 0;
			PlayerPrefs.SetInt("box_index", 0);
		}

		// Pota.def holds the default texture as PNG; Add_new_tex copies it to create each new pota
		// file.
		if(!File.Exists(Application.persistentDataPath+"/Pota.def"))
			File.WriteAllBytes(Application.persistentDataPath+"/Pota.def", _T2D_default.EncodeToPNG());
		
		// Potas.nam is "name|name|..." where each entry's first 17 characters are the file name
		// and the rest the display name; the trailing '|' leaves an empty last element, hence
		// Length - 1. "potatoyb00p01.toyRed|" gives key "potatoyb00p01.toy", value "Red".
		if(!File.Exists(Application.persistentDataPath+"/Potas.nam"))
		{
			File.WriteAllText(Application.persistentDataPath+"/Potas.nam", string.Empty);
		}
		else
		{
			string name_file = File.ReadAllText(Application.persistentDataPath+"/Potas.nam");
			
			string[] names = name_file.Split('|');
			
			for(int i = 0 ; i < names.Length - 1 ; i ++)
			{
				if(names[i].Length > 17)
					_Dss_pota_names.Add(names[i].Substring(0, 17), names[i].Substring(17));
				else
					_Dss_pota_names.Add(names[i].Substring(0, 17), string.Empty);
			}
		}
		
		DontDestroyOnLoad(gameObject);
		DontDestroyOnLoad(_GO_load_screen);
		
		yield return null;
		
		// Same material instancing for the loading-screen parts that Fade_in and Fade_out recolor
		// through sharedMaterial.
		_T_back.GetComponent<Renderer>().material = _T_back.GetComponent<Renderer>().material;
		_T_clock.GetComponent<Renderer>().material = _T_clock.GetComponent<Renderer>().material;
		_T_clock_hand_visual.GetComponent<Renderer>().material = _T_clock_hand_visual.GetComponent<Renderer>().material;
		_T_clock_text.GetComponent<Renderer>().material = _T_clock_text.GetComponent<Renderer>().material;
		
		// Slots stay null here; Load_boxes fills them on the first Load_level.
		_AT2D_boxes_images = new Texture2D[_AT2D_boxes_images_default.Length];
		
		Application.LoadLevel(_s_level_intro);
	}
	
	/// <summary>
	/// Scans every pota file; Load_one_pota hands back a 2x2 placeholder for files of other boxes,
	/// recognised by width 2 and destroyed. Yields once per matching file to spread decoding across
	/// frames, and creates six defaults when the current box has none.
	/// </summary>
	private IEnumerator Load_potatoys()
	{
		string[] names = Directory.GetFiles(Application.persistentDataPath);
		
		for(int i = 0 ; i < names.Length ; i ++)
		{
			if(names[i].Contains(_s_tex_name) && names[i].Contains(_s_pota_extension) && !names[i].Contains(".zip") && !names[i].Contains(".png"))
			{
				Texture2D _t = Load_one_pota(names[i]);
				
				if(_t.width != 2)
					_LT2D_potatoys.Add(_t);
				else
					Destroy(_t);
				
				if(_LT2D_potatoys.Count >= _i_nb_potatoys_max)
					break;
				
				yield return null;
			}
		}
		
		if(_LT2D_potatoys.Count == 0)
		{
			Add_new_tex();
			Add_new_tex();
			Add_new_tex();
			Add_new_tex();
			Add_new_tex();
			Add_new_tex();
		}
		
		_b_potatoy_loaded = true;
	}
	
	/// <summary>
	/// Only a file whose characters 8-9 equal the current box is decoded: "potatoyb02p03.toy" gives
	/// "02". Unknown names are registered with an empty display name and Potas.nam is rewritten.
	/// Apply(false, true) drops the CPU copy, so these textures cannot be read back or encoded.
	/// </summary>
	private Texture2D Load_one_pota(string name)
	{
		Texture2D tmp_t2d = new Texture2D(2, 2);
		
		string file = name.Substring(Mathf.Max(name.LastIndexOf("/"), name.LastIndexOf("\\"))+1);
		
		if(file.Contains(_s_tex_name) && file.Contains(_s_pota_extension) 
			&& file.Substring(8, 2) == _i_box_index.ToString("D2"))
		{
			if(!_Dss_pota_names.ContainsKey(file))
			{
				_Dss_pota_names.Add(file, string.Empty);
				Write_names();
			}
			
			byte[] bytes = File.ReadAllBytes(name);
			
			Destroy(tmp_t2d);
			tmp_t2d = new Texture2D(2, 2, TextureFormat.ARGB32, false, true);
			tmp_t2d.LoadImage(bytes);
			tmp_t2d.name = file;
			tmp_t2d.Apply(false, true);
		}
		
		return tmp_t2d;
	}
	
	/// <summary>
	/// Box files are named "boxNN.box", and characters 3-4 give the slot: "box02.box" goes to index
	/// 2.
	/// </summary>
	public void Load_boxes()
	{
		string[] names = Directory.GetFiles(Application.persistentDataPath);
		
		for(int i = 0 ; i < names.Length ; i ++)
		{
			if(names[i].Contains("box") && names[i].Contains(_s_box_extension))
			{
				Texture2D _t = Load_box_image(names[i]);
				if(_t.width != 2)
					_AT2D_boxes_images[int.Parse(_t.name.Substring(3, 2))] = _t;
				else
					Destroy(_t);
			}
		}
		
		// Empty slots get a 128x128 copy of the default image named like its file, so
		// Replace_box_tex can save under that name; SetPixels needs the default to be readable and
		// of matching size.
		for(int i = 0 ; i < _AT2D_boxes_images.Length ; i ++)
		{
			if(_AT2D_boxes_images[i] == null)
			{
				_AT2D_boxes_images[i] = new Texture2D(128, 128, TextureFormat.RGBA32, false);
				Color[] cols = _AT2D_boxes_images_default[i].GetPixels();
				_AT2D_boxes_images[i].SetPixels(cols);
				_AT2D_boxes_images[i].Apply();
				_AT2D_boxes_images[i].name = "box"+i.ToString("D2")+_s_box_extension;
			}
		}
	}
	
	private Texture2D Load_box_image(string name)
	{
		Texture2D tmp_t2d = new Texture2D(2, 2);
		
		string file = name.Substring(Mathf.Max(name.LastIndexOf("/"), name.LastIndexOf("\\"))+1);
		
		if(file.Contains("box") && file.Contains(_s_box_extension))
		{
			byte[] bytes = File.ReadAllBytes(name);
			
			Destroy(tmp_t2d);
			tmp_t2d = new Texture2D(2, 2, TextureFormat.ARGB32, false, true);
			tmp_t2d.LoadImage(bytes);
			tmp_t2d.name = file;
			// Unlike pota textures, box images stay readable after Apply(false).
			tmp_t2d.Apply(false);
		}
		
		return tmp_t2d;
	}
	
	public void Load_level(string _s_level, string _s_pota_name = "", bool _b_play_sound_menu = true)
	{
		Debug.Log("Load scene : "+_s_level+" at Time : "+Time.time+" -> game_loaded = "+_b_game_loaded+" -> loading = "+_b_loading);
		
		if(!b_game_loaded)
		{
			Load_boxes();
			_b_game_loaded = true;
			
			_T2D_splash_pota_panScreen = null;

			// With the splash reference cleared, unloading unused assets lets its texture be
			// freed.
			Resources.UnloadUnusedAssets();
		}
		
		if(!_b_loading)
			StartCoroutine(Load_level_coroutine(_s_level, _s_pota_name, _b_play_sound_menu));
	}
	
	private IEnumerator Load_level_coroutine(string _s_level, string _s_pota_name = "", bool _b_play_sound_menu = true)
	{
		_b_loading = true;
		
		// The change sound and music fade only play when leaving the menu scene.
		if(Application.loadedLevelName == _s_level_menu && _b_play_sound_menu)
		{
			AudioSource AS = GameObject.FindGameObjectWithTag("Audio_source").GetComponent<AudioSource>();
			AS.PlayOneShot(_AC_change_scene, AS.volume * 0.5f);
			
			yield return StartCoroutine(GameObject.FindGameObjectWithTag("Music_loop").GetComponent<SC_music_fade_start>().Fade(0f));
		}
		
		_T_back.gameObject.SetActive(true);

		_GO_load_screen.SetActive(true);

		yield return StartCoroutine(Fade_out(Color.white));
		
		bool _b_menu_to_fabzat;
		
		if(Application.loadedLevelName == _s_level_menu && _s_level == "02_3D" 
			|| Application.loadedLevelName == "02_3D" && _s_level == _s_level_menu)
			_b_menu_to_fabzat = true;
		else
			_b_menu_to_fabzat = false;
		
		Debug.Log("Clear_potas");
		
		// Textures are destroyed before the new scene loads, and Load_potatoys rebuilds them
		// afterwards for the current box.
		for(int i = 0 ; i < _LT2D_potatoys.Count ; i ++)
		{
			Destroy( _LT2D_potatoys[i] );
		}
		_LT2D_potatoys.Clear();
		
		_b_potatoy_loaded = false;
		
		if(_s_pota_name != string.Empty)
			_s_t2dActiveName = _s_pota_name;
		
		// Started by name so StopCoroutine("Rotate_clock") can end it later.
		StartCoroutine("Rotate_clock");
		
		AsyncOperation load = Application.LoadLevelAsync(_s_level);
		
		while(!load.isDone)
			yield return null;
		
		yield return StartCoroutine(Load_potatoys());
		
		// Waits ten frames so the new scene settles before the fade reveals it.
		for(int i = 10 ; i > 0 ; i --)
			yield return null;
		
		yield return StartCoroutine(Fade_in(Color.white));
		
		StopCoroutine("Rotate_clock");
		
		_b_loading = false;

		_GO_load_screen.SetActive(false);
	}
	
	/// <summary>
	/// Spins the hand clockwise at 150 degrees per second until stopped by name; it never ends by
	/// itself.
	/// </summary>
	private IEnumerator Rotate_clock()
	{
		_T_clock_hand.eulerAngles = Vector3.zero;
		
		yield return null;
		
		while(true)
		{
			_T_clock_hand.Rotate(-Vector3.forward*150f*Time.deltaTime);
			yield return null;
		}
	}
	
	/// <summary>
	/// Finds the lowest number not used by a loaded texture (characters 11-12), restarting the scan
	/// after each match. With p00, p02, p01 loaded: "00" matches, becomes "01", restart; "01"
	/// matches, becomes "02"; "02" matches, becomes "03"; a full pass without a match keeps "03".
	/// Returns false at the cap.
	/// </summary>
	public bool Add_new_tex()
	{
		if(_LT2D_potatoys.Count < _i_nb_potatoys_max)
		{
			string s_pota_number = "00";
			
			int i = -1;
			while(++i < _LT2D_potatoys.Count)
			{
				if(s_pota_number == _LT2D_potatoys[i].name.Substring(11,2))
				{
					s_pota_number = int.Parse(s_pota_number) + 1 < 10 ? (int.Parse(s_pota_number) + 1).ToString("0#") : (int.Parse(s_pota_number) + 1).ToString();
					i = -1;
				}
			}
			
			string s_box = "b"+_i_box_index.ToString("D2")+"p";
			
			string name = _s_tex_name+s_box+s_pota_number+_s_pota_extension;
			
			Texture2D t2d = (Texture2D)Instantiate(_T2D_default);
			
			t2d.name = name;
			
			_LT2D_potatoys.Add(t2d);
			
			t2d.Apply(false, true);
			
			if(!File.Exists(Application.persistentDataPath+"/Pota.def"))
				File.WriteAllBytes(Application.persistentDataPath+"/Pota.def", _T2D_default.EncodeToPNG());
			
			// File.Copy without overwrite throws if a file of that name already exists, as does
			// Dictionary.Add with an existing key.
			File.Copy(Application.persistentDataPath+"/Pota.def", Application.persistentDataPath+"/"+name);
		
			_Dss_pota_names.Add(name, string.Empty);
			
			Write_names();
			
			FlurryAnalytics.logEvent("Ajout d'un pota", false);
		}
		else
			return false;
		
		return true;
	}
	
	public void Remove_tex(Texture2D tex)
	{
		Dictionary<string, string> flurryParams = new Dictionary<string, string>();
		// The count is logged before the texture is removed.
		flurryParams.Add("Nombre de potas", _LT2D_potatoys.Count.ToString());
		FlurryAnalytics.logEvent("Suppression d'un pota", flurryParams, false);
		
		_LT2D_potatoys.Remove(tex);
		
		Debug.Log("Delete : "+tex.name);
		
		File.Delete(Application.persistentDataPath+"/"+tex.name);
		
		_Dss_pota_names.Remove(tex.name);
		
		Write_names();
		
		Destroy(tex);
	}
	
	/// <summary>
	/// The PNG goes under tex_name and the display name is set or added, but the loaded texture
	/// list is left unchanged; the active name becomes new_tex.name.
	/// </summary>
	public void Replace_tex(string tex_name, Texture2D new_tex, string pota_name)
	{
		byte[] bytes = new_tex.EncodeToPNG();
		
		File.Delete(Application.persistentDataPath+"/"+tex_name);
		
		File.WriteAllBytes(Application.persistentDataPath+"/"+tex_name, bytes);
		
		_Dss_pota_names[tex_name] = pota_name;
		
		Write_names();
		
		_s_t2dActiveName = new_tex.name;
	}
	
	/// <summary>
	/// Only the file moves; the name dictionary and Potas.nam keep the old name.
	/// </summary>
	public void Rename_tex(string old_name, string new_name)
	{
		File.Move(Application.persistentDataPath+"/"+old_name, Application.persistentDataPath+"/"+new_name);
	}
	
	/// <summary>
	/// The new texture takes over the current box's name so the file is overwritten in place; it
	/// must be readable for EncodeToPNG.
	/// </summary>
	public void Replace_box_tex(Texture2D tex)
	{
		string name = _AT2D_boxes_images[_i_box_index].name;
		
		Destroy(_AT2D_boxes_images[_i_box_index]);
		
		_AT2D_boxes_images[_i_box_index] = tex;
		
		tex.name = name;
		
		byte[] bytes = tex.EncodeToPNG();
		
		File.Delete(Application.persistentDataPath+"/"+name);
		
		File.WriteAllBytes(Application.persistentDataPath+"/"+name, bytes);
	}
	
	public bool Tex_exists(string name)
	{
		return File.Exists(Application.persistentDataPath+"/"+name);
	}
	
	/// <summary>
	/// Switches box, saves it and reloads asynchronously; _b_potatoy_loaded stays false until
	/// Load_potatoys finishes.
	/// </summary>
	public void Load_new_box(int index)
	{
		_b_potatoy_loaded = false;
		for(int i = 0 ; i < _LT2D_potatoys.Count ; i ++)
		{
			Destroy(_LT2D_potatoys[i]);
		}
		_LT2D_potatoys.Clear();
		
		_i_box_index = index;
		
		PlayerPrefs.SetInt("box_index", index);
		
		StartCoroutine(Load_potatoys());
	}
	
	/// <summary>
	/// Rebuilds the whole index in box order, then number order, so dictionary entries outside
	/// boxes 0..N-1 or numbers 00-05 are not written.
	/// </summary>
	private void Write_names()
	{
		string s_names = string.Empty;
		string s_file = string.Empty;
		
		for(int i = 0 ; i < _AT2D_boxes_images_default.Length ; i ++)
		{
			for(int j = 0 ; j < _i_nb_potatoys_max ; j ++)
			{
				s_file = _s_tex_name+"b"+i.ToString("D2")+"p"+j.ToString("D2")+_s_pota_extension;
				
				if(_Dss_pota_names.ContainsKey(s_file) == true)
				{
					s_names += s_file + _Dss_pota_names[s_file] + "|";
				}
			}
		}
		
		File.Delete(Application.persistentDataPath+"/Potas.nam");
		
		File.WriteAllText(Application.persistentDataPath+"/Potas.nam", s_names);
	}
	
	public GameObject Call_load()
	{
		return _GO_load_screen;
	}
	
	public Transform Call_clock()
	{
		return _T_clock;
	}
	
	public Transform Call_clock_hand()
	{
		return _T_clock_hand;
	}
	
	/// <summary>
	/// Coroutines are started and stopped by name so these two methods can interrupt each other's
	/// fades.
	/// </summary>
	public void Start_load_anim(bool use_back = true)
	{
		_T_back.gameObject.SetActive(use_back);
		
		StopCoroutine("Fade_in");
		StartCoroutine("Fade_out", Color.white);
		StartCoroutine("Rotate_clock");
	}
	
	public void Stop_load_anim(bool use_back = true)
	{
		_T_back.gameObject.SetActive(use_back);
		
		StopCoroutine("Fade_out");
		StartCoroutine("Fade_in", Color.white);
		StopCoroutine("Rotate_clock");
	}
	
	public void Stop_clock_rotate()
	{
		StopCoroutine("Rotate_clock");
	}
	
	/// <summary>
	/// Passing true for NolongerReadWrite frees the CPU copy, so the result cannot be read or
	/// encoded afterwards.
	/// </summary>
	public Texture2D Get_pota_texture(string name, bool NolongerReadWrite)
	{
		byte[] bytes = File.ReadAllBytes(Application.persistentDataPath+"/"+name);
		
		Texture2D tmp_t2d = new Texture2D(2, 2, TextureFormat.ARGB32, false, true);
		tmp_t2d.LoadImage(bytes);
		tmp_t2d.name = name;
		tmp_t2d.Apply(false, NolongerReadWrite);
		
		return tmp_t2d;
	}
	
	/// <summary>
	/// Starts from the current alpha so an interrupted fade resumes: alpha 0.4 gives _f = 0.42,
	/// leaving 0.28 s, and the first Lerp yields 0.4. Also hides the load screen at the end.
	/// </summary>
	private IEnumerator Fade_in(Color col)
	{
		float _alpha = _T_back.GetComponent<Renderer>().sharedMaterial.color.a;
		
		float _f = 0.7f * (1.0f-_alpha);
		float __f = 0.7f;
		
		Color col_alpha;
		
		while(_f < __f)
		{
			_alpha = Mathf.Lerp(1.0f, 0.0f, _f / __f);
			col_alpha = new Color(col.r, col.g, col.b, _alpha);
			
			_T_back.GetComponent<Renderer>().sharedMaterial.color = col_alpha;
			_T_clock.GetComponent<Renderer>().sharedMaterial.color = col_alpha;
			
			_T_clock_hand_visual.GetComponent<Renderer>().sharedMaterial.color = col_alpha;
			
			_T_clock_text.GetComponent<Renderer>().sharedMaterial.color = col_alpha;
			
			_f += Time.deltaTime;
			yield return null;
		}
		
		col_alpha = new Color(col.r, col.g, col.b, 0f);
		_T_back.GetComponent<Renderer>().sharedMaterial.color = col_alpha;
		_T_clock.GetComponent<Renderer>().sharedMaterial.color = col_alpha;
		_T_clock_hand_visual.GetComponent<Renderer>().sharedMaterial.color = col_alpha;
		
		_T_clock_text.GetComponent<Renderer>().sharedMaterial.color = col_alpha;
		
		_GO_load_screen.SetActive(false);
	}
	
	/// <summary>
	/// Mirror of Fade_in: alpha 0.4 gives _f = 0.28 and the first Lerp yields 0.4, rising to fully
	/// opaque over the rest of 0.7 s.
	/// </summary>
	private IEnumerator Fade_out(Color col)
	{
		float _alpha = _T_back.GetComponent<Renderer>().sharedMaterial.color.a;
		
		float _f = 0.7f * (_alpha);
		float __f = 0.7f;
		
		Color col_alpha;
		
		while(_f < __f)
		{
			_alpha = Mathf.Lerp(0.0f, 1.0f, _f / __f);
			col_alpha = new Color(col.r, col.g, col.b, _alpha);
			
			_T_back.GetComponent<Renderer>().sharedMaterial.color = col_alpha;
			_T_clock.GetComponent<Renderer>().sharedMaterial.color = col_alpha;
			
			_T_clock_hand_visual.GetComponent<Renderer>().sharedMaterial.color = col_alpha;
			
			_T_clock_text.GetComponent<Renderer>().sharedMaterial.color = col_alpha;
			
			_f += Time.deltaTime;
			yield return null;
		}
		
		col_alpha = new Color(col.r, col.g, col.b, 1f);
		_T_back.GetComponent<Renderer>().sharedMaterial.color = col_alpha;
		_T_clock.GetComponent<Renderer>().sharedMaterial.color = col_alpha;
		
		_T_clock_hand_visual.GetComponent<Renderer>().sharedMaterial.color = col_alpha;
		
		_T_clock_text.GetComponent<Renderer>().sharedMaterial.color = col_alpha;
	}
	
	void OnApplicationQuit()
	{
		Clean();
		
		Dictionary<string, string> flurryParams = new Dictionary<string, string>();
		flurryParams.Add("Scene", Application.loadedLevelName);
		FlurryAnalytics.logEvent("Fermeture de l'app", flurryParams, false);
	}
	
	/// <summary>
	/// Deletes every subfolder and every file except .toy, .box, .def and .nam files and names
	/// containing "potaphoto"; run at startup and on quit.
	/// </summary>
	public void Clean()
	{
		string[] dirs = Directory.GetDirectories(Application.persistentDataPath);
		
		string[] files = Directory.GetFiles(Application.persistentDataPath);
		
		for(int i = 0 ; i < dirs.Length ; i ++)
		{
			Directory.Delete(dirs[i], true);
		}
		
		for(int i = 0 ; i < files.Length ; i ++)
		{
			if(!files[i].EndsWith(_s_pota_extension) && !files[i].EndsWith(_s_box_extension) && !files[i].EndsWith(".def") && !files[i].EndsWith(".nam") && !files[i].Contains("potaphoto"))
				File.Delete(files[i]);
		}
	}
}
