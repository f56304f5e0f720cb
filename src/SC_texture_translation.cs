/*
 * Sets the renderer's main texture from Resources path "Translation/<LANGUAGE>/<key>". This folder
 * layout differs from SC_translation.Load_texture.
 */
using UnityEngine;

public class SC_texture_translation : MonoBehaviour
{
    public string   _s_key;
    public Renderer _Render;
    SC_translation  _sc_translation;

    // Use this for initialization
    void Start()
    {
        if(_Render == null)
            _Render = GetComponent<Renderer>();

        _sc_translation = GameObject.FindGameObjectWithTag("Main_manager").GetComponent<SC_translation>();
        _Render.material.mainTexture = Resources.Load<Texture2D>("Translation/" + _sc_translation.Get_lang() + "/" + _s_key);
    }
}
