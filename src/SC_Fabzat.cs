/*
 * Prepares every potatoy for printing through the Fabzat service, then hands control to its
 * overlay. Set, or a passed parental check, starts Load_fabzat. Load_fabzat waits for the load
 * screen, shows the loading animation and runs Create_resources. For each potatoy,
 * Create_resources copies its mesh files out of Resources, writes its texture next to them, zips
 * them, makes a masked preview PNG and registers it with Fabzat under a unique name. After
 * Fabzat.Show, Update counts down a short unscaled delay, then Call_clean cleans the main manager
 * and loads the menu level, while Fabzat callbacks arrive through the listener interface.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Prime31;
using SharpCompress.Archives;
using SharpCompress.Archives.Zip;
using SharpCompress.Common;

public class SC_Fabzat : MonoBehaviour, IFabzatListener
{
    private SC_potatoy_main_manager _sc_main;
    private SC_translation _sc_translation;
    public Image _I_white;
    public GameObject _GO_block;
    private bool _b_enabled = false;
    /// <summary>
    /// Set in Start; every file path in this class is built from it.
    /// </summary>
    private string _s_persistentDataPath;
    public Texture2D _T2D_shape;
    /// <summary>
    /// Pixels of _T2D_shape, read in Create_resources and indexed by Generate_preview in step with
    /// a 512 by 512 block, so the shape needs at least 262,144 pixels.
    /// </summary>
    private Color[] _AC_col_shape;
    public Camera _Cam_fabzat;
    public Canvas _Canvas;
    public Text _Text_print;
    public Text _Text_mail;
    public Text _Text_mail_placeholder;
    public Text _Text_mail_newsletter;
    public Text _Text_clic_valid;
    public Text _Text_check_spam;
    /// <summary>
    /// Joined to persistentDataPath and a three-digit slot index, e.g. index 3 gives
    /// &lt;persistentDataPath&gt;/Mesh_dir003.
    /// </summary>
    private string _s_mesh_dir_path = "/Mesh_dir";
    public string _s_level_menu = "01_Menu";
    public GameObject _GO_pota_print;
    /// <summary>
    /// Seconds counted down by Update once _b_exit is set, before cleaning up and returning to the
    /// menu.
    /// </summary>
    private float _f_exit_time = 0.3f;
    private bool _b_exit = false;

    // Use this for initialization
    IEnumerator Start()
    {
        FlurryAnalytics.logEvent("Fabzat : Drop de pota");
        _s_persistentDataPath = Application.persistentDataPath;
        // Both this manager and the translation component must sit on the object tagged
        // Main_manager.
        _sc_main = GameObject.FindGameObjectWithTag("Main_manager").GetComponent<SC_potatoy_main_manager>();
        _sc_translation = GameObject.FindGameObjectWithTag("Main_manager").GetComponent<SC_translation>();
        _Text_mail.text = _sc_translation.Get_line("PRINT_MAIL");
        _Text_print.text = _sc_translation.Get_line("PRINT_FABZAT");
        _Text_clic_valid.text = _sc_translation.Get_line("CLIC_TO_SEND");
        _Text_check_spam.text = _sc_translation.Get_line("CHECK_SPAM");
        _Text_mail_placeholder.text = _sc_translation.Get_line("EMAIL_PLACEHOLDER");
        _Text_mail_newsletter.text = _sc_translation.Get_line("PRINT_MAIL_NEWSLETTER");

        // The translated texts are set first; the coroutine then yields one frame at a time until
        // the main manager reports its potatoys loaded.
        while ( !_sc_main._b_potatoy_loaded )
        {
            yield return null;
        }

        yield return null;
    }
    void Update ( )
    {
        if (_b_exit)
        {
            if (_f_exit_time > 0f)
            {
                // Unscaled time keeps the countdown running even if the time scale is zero.
                _f_exit_time -= Time.unscaledDeltaTime;
            }
            else
            {
                // Cleared before the clean-up so it runs only once.
                _b_exit = false;
                Debug.Log("HUUUUUUUUUUUUUURRRRRRRRRPPPPPPPP");
                Call_clean();
            }
        }
    }
    public void Set()
    {
        _I_white.gameObject.SetActive(true);
        _I_white.color = Color.white;
        _Cam_fabzat.gameObject.SetActive(true);
        StartCoroutine(Load_fabzat());
    }

    IEnumerator Fade_in()
    {
        float _f = 0f;
        float __f = 0.5f;
        Color target = new Color(1f, 1f, 1f, 0f);
        // Fades the white overlay to transparent over 0.5 scaled seconds, e.g. at _f = 0.25 the
        // alpha is 0.5, then hides it and re-enables input.
        while (_f < __f)
        {
            _I_white.color = Color.Lerp(Color.white, target, _f / __f);
            _f += Time.deltaTime;
            yield return null;
        }

        _I_white.gameObject.SetActive(false);
        _b_enabled = true;
    }
    void Exit()
    {
        _b_enabled = false;
        _sc_main.Load_level(_s_level_menu, string.Empty, true);
    }

    void Create_pota()
    {
        // Copies the bundled .obj and .mtl into one numbered folder per slot up to
        // i_nb_potatoys_max; a folder that already exists is left untouched.
        for ( int i = 0 ; i < _sc_main.i_nb_potatoys_max ; i++ )
        {
            TextAsset T;

            string s_folder_path = string.Format("{0}{1}{2:000}", _s_persistentDataPath, _s_mesh_dir_path, i);
            if ( !Directory.Exists ( s_folder_path ) )
            {
                Directory.CreateDirectory(s_folder_path);

                T = (TextAsset) Resources.Load( string.Format("Mesh_dir/POTA_MOD_Maps_OK_obj{0:000}", i));
                File.WriteAllBytes(string.Format("{0}/POTA_MOD_Maps_OK{1:000}.obj", s_folder_path, i), T.bytes);
                T = (TextAsset)Resources.Load(string.Format("Mesh_dir/POTA_MOD_Maps_OK_mtl{0:000}", i));
                File.WriteAllBytes(string.Format("{0}/POTA_MOD_Maps_OK{1:000}.mtl", s_folder_path, i), T.bytes);
            }
        }
    }

    IEnumerator Create_resources()
    {
        _sc_main.Clean();
        // Must be read before any Generate_preview call, since every preview is masked with these
        // pixels.
        _AC_col_shape = _T2D_shape.GetPixels();
        List<string> _Ls_names = new List<string>();

        Create_pota();
        string s_zip = _s_persistentDataPath + "/" + _sc_main._s_t2dActiveName + ".zip";
        string s_preview = _s_persistentDataPath + "/" + _sc_main._s_t2dActiveName + "_preview.png";
        Texture2D t2d = _sc_main.Get_pota_texture(_sc_main._s_t2dActiveName, false);
        // The active potatoy always uses folder 0 and the others take 1, 2 and so on in list
        // order; only folders below i_nb_potatoys_max are created by Create_pota.
        int mesh_dir_index = 0;
        Archive(t2d, mesh_dir_index);
        Generate_preview(t2d);
        // The active name is recorded first, so it is registered unchanged and any duplicate among
        // the others is the one renamed.
        _Ls_names.Add ( _sc_main._Dss_pota_names [ t2d.name ] );
        Fabzat.Add3DResource( _sc_main._Dss_pota_names[t2d.name], s_zip, s_preview);

        for ( int i = 0 ; i < _sc_main._LT2D_potatoys.Count ; i++ )
        {

            if ( _sc_main._LT2D_potatoys[i].name != _sc_main._s_t2dActiveName )
            {
                s_zip = _s_persistentDataPath + "/" + _sc_main._LT2D_potatoys[i].name + ".zip";
                s_preview = _s_persistentDataPath + "/" + _sc_main._LT2D_potatoys[i].name + "_preview.png";
                t2d = _sc_main.Get_pota_texture(_sc_main._LT2D_potatoys[i].name, false);
                mesh_dir_index++;
                Archive(t2d, mesh_dir_index);
                Generate_preview(t2d);
                string name = _sc_main._Dss_pota_names[t2d.name];
                // Pads a repeated name with a space on each side until it is unique, e.g. a second
                // "Spud" becomes " Spud " and a third "  Spud  ".
                while ( _Ls_names.Contains(name) )
                {
                    name = string.Format(" {0} ", name);
                }
                Fabzat.Add3DResource( name , s_zip, s_preview);
                _Ls_names.Add(name);

            }
            // Yields once per list entry, including the skipped active one, spreading the zipping
            // over frames.
            yield return null;
        }
        Debug.Log("Resources ready");
    }
    IEnumerator Load_fabzat()
    {
        _b_enabled = false;
        // Waits for any running load screen to close before showing its own loading animation.
        while ( _sc_main._GO_load_screen.activeInHierarchy)
        {
            yield return null;
        }
        _sc_main.Call_load().SetActive(true);
        _sc_main.Start_load_anim(true);
        yield return new WaitForSeconds(0.8f);

        Fabzat.InitIds("YOUR_FABZAT_APP_ID", "YOUR_FABZAT_APP_SECRET");
        // All archives and previews are registered before the overlay is shown.
        yield return StartCoroutine ( Create_resources ( ) );
        _I_white.gameObject.SetActive(true);
        _I_white.color = Color.white;
        _sc_main.Stop_clock_rotate();
        yield return null;
        FlurryAnalytics.logEvent("Fabzat : confirmation parentale");

        yield return null;
        InitFabzat();
        _b_enabled = true;
        // Starts the Update countdown, so the menu is loaded about _f_exit_time seconds after this
        // point.
        _b_exit = true;
        yield return null;
        Fabzat.Show();
    }

    private void InitFabzat()
    {
        // 1. Set the name of the AndroidCallback gameobject so its messages will arrive in the OnFabzatListener methods below
        Fabzat.RegisterListener(this.gameObject.name);
    }

    private void PresetUser()
    {
    }
    public void OnGameHidden(string msg) { Debug.Log("OnGameHidden"); }

    public void OnGameShown(string msg) { Debug.Log("OnGameShown"); }

    /// <summary>
    /// Sends Fabzat's message as a parameter of the analytics event.
    /// </summary>
    public void OnPaymentCanceled(string msg) 
    { 
        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
        flurryParams.Add("Message fabzat", msg);
        FlurryAnalytics.logEvent("Fabzat, annulation de l'achat", flurryParams);
        Debug.Log("OnPaymentCanceled");
    }

    public void OnPaymentCompleted(string msg) 
    { 
        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
        flurryParams.Add("Message fabzat", msg);
        FlurryAnalytics.logEvent("Fabzat, finalisation de l'achat", flurryParams);
        Debug.Log("OnPaymentCompleted");
    }

    public void OnPresetUserFailed(string msg) { Debug.Log("OnPresetUserFailed"); }

    public void OnPresetUserSucceed(string msg) { Debug.Log("OnPresetUserSucceed"); }

    void Call_clean()
    {
        // Cleaning runs before Exit loads the menu level.
        _sc_main.Clean();
        Exit();
    }

    void Archive(Texture2D T2D , int index)
    {
        // Writes the texture as Pota<NNN>_Text.png into its slot folder, replacing any earlier
        // file, e.g. index 2 gives .../Mesh_dir002/Pota002_Text.png.
        string s_path = string.Format("{0}{1}{2:000}/Pota{2:000}_Text.png",
            _s_persistentDataPath, _s_mesh_dir_path, index);

        if ( File.Exists ( s_path ) )
        {
            File.Delete ( s_path );
        }
        File.WriteAllBytes(s_path, T2D.EncodeToPNG());

        string s_source = string.Format("{0}{1}{2:000}", _s_persistentDataPath, _s_mesh_dir_path, index);
        string zipTo = _s_persistentDataPath + "/" + T2D.name + ".zip";

        // Zips everything in the slot folder, subfolders included, into <texture name>.zip with
        // Deflate, the same path Create_resources passes to Fabzat.
        using (var archive = ZipArchive.Create())
        {
            archive.AddAllFromDirectory(s_source, "*.*", SearchOption.AllDirectories);
            archive.SaveTo(zipTo, CompressionType.Deflate);
        }
    }

    void Generate_preview ( Texture2D T2D )
    {
        Texture2D T2D_preview = new Texture2D ( 512, 512 );
        // Reads the 512 by 512 block that starts at row 512, so the texture must be at least 512
        // wide and 1024 high; a pixel whose shape alpha is below 0.9, e.g. 0.5, becomes
        // transparent.
        Color[] C = T2D.GetPixels ( 0, 512, 512, 512 );
        for ( int i = 0 ; i < C.Length ; i++ )
        {
            if ( _AC_col_shape[i].a < 0.9f )
            {
                C[i] = Color.clear;
            }
        }

        T2D_preview.SetPixels ( C );
        T2D_preview.Apply ( );
        byte[] data = T2D_preview.EncodeToPNG ( );
        // Saved under the same <name>_preview.png path Create_resources hands to Fabzat.
        File.WriteAllBytes ( _s_persistentDataPath + "/" + T2D.name + "_preview.png", data );
    }

    void Parent_safety_print(bool success)
    {
        Debug.Log("Menu_safety_print : " + success);
        if (success)
        {
            StartCoroutine(Load_fabzat());
        }

        // Unsubscribes after the first result, whether or not the check passed.
        SC_parent_safety.sec_end -= Parent_safety_print;
    }

    void OnApplicationQuit()
    {
        _sc_main.Clean();
    }

}
