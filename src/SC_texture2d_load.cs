/*
 * At start, sets the renderer material's main texture to the translated texture for _s_key, loaded
 * from Resources as "Textures/<key>_<LANGUAGE>".
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class SC_texture2d_load : MonoBehaviour
{
    public string   _s_key;
    SC_translation  _sc_translation;

    // Use this for initialization
    void Start()
    {
        _sc_translation = GameObject.FindGameObjectWithTag("Main_manager").GetComponent<SC_translation>();
        transform.GetComponent<Renderer>().material.mainTexture = _sc_translation.Load_texture(_s_key);
    }
}
