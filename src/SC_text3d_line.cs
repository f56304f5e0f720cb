/*
 * At start, replaces a TextMesh's text with the translated line for _s_key.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class SC_text3d_line : MonoBehaviour
{
    public string       _s_key;
    public TextMesh     _TM;
    SC_translation      _sc_translation;

    // Use this for initialization
    void Start()
    {
        if(_TM == null)
            _TM = gameObject.GetComponent<TextMesh>();

        _sc_translation = GameObject.FindGameObjectWithTag("Main_manager").GetComponent<SC_translation>();

        string s = _sc_translation.Get_line(_s_key);

        // An empty result keeps the mesh's existing text. A missing key returns the "No Key Found"
        // message, and that message is shown.
        if(s != string.Empty)
            _TM.text = s;

    }

}
