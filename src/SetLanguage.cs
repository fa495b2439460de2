/*
 * Shows either the russian or the english string on this object's Text, depending on
 * Settings.language from the object named Settings. The choice is refreshed on each enable and
 * whenever OnLanguage is called.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("TorteTec/Other/Language")]
public class SetLanguage : MonoBehaviour {

    public string russian;
    public string english;
    public Text text;
    Settings settings;

    void Awake()
    {
        // Requires the Settings object to exist at Awake; OnEnable reads it right after.
        settings = GameObject.Find("Settings").gameObject.GetComponent<Settings>();
        text = transform.gameObject.GetComponent<Text>();
	}

	void Start () 
    {

    }

    public void OnLanguage()
    {
        // Any language other than these two leaves the text as it was.
        if (settings.language == "Russian")
        {
            text.text = russian;
        }
        else if (settings.language == "English")
        {
            text.text = english;
        }
    }

    void OnEnable()
    {
        if (settings.language == "Russian")
        {
            text.text = russian;
        }
        else if (settings.language == "English")
        {
            text.text = english;
        }
    }
}
