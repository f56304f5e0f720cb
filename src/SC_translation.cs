/*
 * Loads the localized text table from a Resources XML file in Awake and picks the language from
 * the system language, defaulting to ENGLISH. The table is filled in Awake, so scripts that read
 * it in Start find it ready.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class SC_translation : MonoBehaviour
{
    Dictionary<string,string>   _Dss_lines   = new Dictionary<string,string>();
    string                      _s_lang     = "ENGLISH";

    // Use this for initialization
    void Awake()
    {
        // The file must exist in Resources at "XML/Potatoyz_lang".
        TextAsset   file        = (TextAsset)Resources.Load("XML/Potatoyz_lang");
        XmlDocument Xml_doc     = new XmlDocument();

        Xml_doc.LoadXml(file.text);

        XmlNodeList list_lines  = Xml_doc.GetElementsByTagName("LINE");

        // Ukrainian and Belarusian also map to RUSSIAN, and any language not listed keeps ENGLISH.
        if(Application.systemLanguage == SystemLanguage.French){

            _s_lang = "FRENCH";

        }else if(Application.systemLanguage == SystemLanguage.Dutch){

            _s_lang = "DUTCH";

        }else if(Application.systemLanguage == SystemLanguage.Portuguese){

            _s_lang = "PORTUGUESE";

        }else if(Application.systemLanguage == SystemLanguage.German){

            _s_lang = "GERMAN";

        }else if(Application.systemLanguage == SystemLanguage.Italian){

            _s_lang = "ITALIAN";

        }else if(Application.systemLanguage == SystemLanguage.Spanish){

            _s_lang = "SPANISH";

        }else if(Application.systemLanguage == SystemLanguage.Russian    || 
            Application.systemLanguage == SystemLanguage.Ukrainian       || 
            Application.systemLanguage == SystemLanguage.Belarusian      ){

            _s_lang = "RUSSIAN";


        }else if(Application.systemLanguage == SystemLanguage.Polish ){

            _s_lang = "POLISH";

        }

        // Each LINE element needs a VAR child and a child named after the chosen language. A
        // repeated VAR value makes Dictionary.Add throw.
        foreach(XmlNode node in list_lines)
            _Dss_lines.Add(node["VAR"].InnerText,node[_s_lang].InnerText);


    }

    /// <summary>
    /// Returns the stored line, an empty string for a null value, or "No Key Found !! -&gt; " plus
    /// the key when the key is absent.
    /// </summary>
    public string Get_line(string key){

        if(_Dss_lines.ContainsKey(key)){

            if(_Dss_lines[key] != null)
                return _Dss_lines[key];
            else 
                return string.Empty;

        }else
            return "No Key Found !! -> " + key;

        
    }

    public Texture2D Load_texture(string key){

        // For example, key "logo" with language FRENCH loads "Textures/logo_FRENCH". If no such
        // texture exists, the result is null.
        return (Texture2D)Resources.Load("Textures/" + key + "_" + _s_lang);

    }

    public string Get_lang(){
        return _s_lang;
    }

}
